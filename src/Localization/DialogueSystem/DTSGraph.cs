using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BigOS.Localization.DialogueSystem
{
    /// <summary>
    /// Class <c>DTSGraph</c> is a graph asset holding nodes such as skill definitions.
    /// </summary>
    public class DTSGraph : ScriptableObject
    {
        public List<ScriptableObject> nodes;

        public List<T> GetAllNodesOfType<T>() => nodes.OfType<T>().ToList();
    }
}
