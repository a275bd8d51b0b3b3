/*
 * Exposes a scene EngineConfig's AnimationCurveAsset through a static property. Awake stores the
 * instance, and before Awake has run the getter searches the scene for one instead.
 */
using UnityEngine;

namespace BigOS
{
    public class EngineConfig : MonoBehaviour
    {
        private static EngineConfig instance;
        public static AnimationCurveAsset Curves{
            get
            {
                if(instance == null)
                    return FindObjectOfType<EngineConfig>().curves;
                return instance.curves;
            }
        }

        public AnimationCurveAsset curves;

        private void Awake()
        {
            instance = this;
        }
    }
}
