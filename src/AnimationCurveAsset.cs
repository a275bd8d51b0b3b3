using System.Collections.Generic;
using UnityEngine;

namespace BigOS
{
    /// <summary>
    /// Holds the animation curves that UIAnimators pick by index.
    /// </summary>
    public class AnimationCurveAsset : ScriptableObject
    {
        public List<AnimationCurve> curves;

        public float Evaluate(int curve, float t) => curves[curve].Evaluate(t);
    }
}
