using System.Collections.Generic;
using UnityEngine;

namespace BigOS.Localization.DialogueSystem
{
    /// <summary>
    /// Class <c>SkillDefinition</c> is a skill node: its id, name, icon, the skills it requires, and its name in each language.
    /// </summary>
    public class SkillDefinition : ScriptableObject
    {
        public int skillID;
        public string skillName;
        public Sprite skillIcon;

        /// <summary>
        /// Field <c>requiredSkills</c> holds the ids of the skills that must be owned before this one can be raised.
        /// </summary>
        public List<int> requiredSkills;

        /// <summary>
        /// Field <c>entries</c> holds the skill's name in each language, by language index.
        /// </summary>
        public List<string> entries;

        public string GetSecondEntry() => entries[1];
    }
}
