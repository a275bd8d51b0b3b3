/*
 * Holds tooltip settings for one UI element: a tooltip object index, a text index, a plain-text
 * flag and the content. It also has access to the injected BigosTooltipManager.
 */
using System;
using Medicine;

namespace BigOS
{
public class BigosTooltipDisplayer : UnityEngine.MonoBehaviour
{
    [Inject.Single]
    private BigosTooltipManager _bigosTooltipManager => Medicine.RuntimeHelpers.Singleton<BigosTooltipManager>.GetInstance();
    public int tooltipObjectIndex;
    public int tooltipTextIndex;
    public Boolean plainText;
    public string content;
}
}
