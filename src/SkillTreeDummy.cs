using UnityEngine;

namespace BigOS
{
    /// <summary>
    /// Marks where a skill's button goes in the skill tree; BigosSkillTreeManager puts the button there on Start.
    /// </summary>
    public class SkillTreeDummy : MonoBehaviour
    {
        public int skillID;
    }
}
