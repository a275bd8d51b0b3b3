using System.Collections.Generic;
using UnityEngine;

namespace BigOS.Localization
{
    /// <summary>
    /// Class <c>AvailableLanguages</c> lists the languages the game can be played in, in the order of their indices.
    /// </summary>
    public class AvailableLanguages : ScriptableObject
    {
        public List<EnumGenParent> availableLanguages;
    }
}
