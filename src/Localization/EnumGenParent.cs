using UnityEngine;

namespace BigOS.Localization
{
    /// <summary>
    /// Class <c>EnumGenParent</c> is one language value, known by its name.
    /// </summary>
    public class EnumGenParent : ScriptableObject
    {
    }
}
