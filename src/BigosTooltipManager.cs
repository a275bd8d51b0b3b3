using Medicine;
using UnityEngine;

namespace BigOS
{
    /// <summary>
    /// The scene's tooltip manager, injected into every BigosTooltipDisplayer.
    /// </summary>
    [Register.Single]
    public class BigosTooltipManager : MonoBehaviour
    {
    }
}
