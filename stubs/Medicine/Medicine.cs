// Stand-in for the Medicine injection package (not Medicine): the Register.Single and Inject.Single
// attributes, and RuntimeHelpers.Singleton<T>.GetInstance() for the live instance of a registered class.
using System;
using UnityEngine;

namespace Medicine
{
    public static class Register
    {
        [AttributeUsage(AttributeTargets.Class)]
        public class Single : Attribute
        {
        }
    }

    public static class Inject
    {
        public class Single : Attribute
        {
        }
    }

    public static class RuntimeHelpers
    {
        public static class Singleton<T> where T : MonoBehaviour
        {
            /// <summary>The active instance of T in the scene, when T carries [Register.Single]; else null.</summary>
            public static T GetInstance() => typeof(T).IsDefined(typeof(Register.Single), true) ? UnityEngine.Object.FindObjectOfType<T>() : null;
        }
    }
}
