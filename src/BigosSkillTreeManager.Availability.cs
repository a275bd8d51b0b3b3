using System.Collections.Generic;
using System.Linq;
using BigOS.Localization.DialogueSystem;
using BigOS.SaveSystem;

namespace BigOS
{
    public partial class BigosSkillTreeManager
    {
        /// <summary>
        /// Pads the level list with zeros to one entry per skill, then returns the ids of the skills whose
        /// required skills all have a level above 0. A skill that requires none is always available.
        /// </summary>
        public static List<int> GetAvailableSkills(DTSGraph graph, PersIntList levels, List<SkillDefinition> definitions)
        {
            var levelList = levels.value;
            while (levelList.Count < definitions.Count)
            {
                levelList.Add(0);
            }
            return definitions.Where(skill => skill.requiredSkills.All(required => levelList[required] > 0))
                .Select(skill => skill.skillID).ToList();
        }
    }
}
