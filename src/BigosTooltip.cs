/*
 * Shows a tooltip that follows the mouse and fades in and out under a small state machine. Callers
 * pass text to SubmitString on every frame they want it shown. Each call resets a short cooldown,
 * and once the calls stop the cooldown runs out and Update moves the tooltip from visible to
 * fading out. While the tooltip is invisible, a submission picks a panel by the mouse's screen
 * quadrant, writes the text into every listed Text and starts the fade-in. While it is visible,
 * different text starts a fade-out, and the new text appears only through a later submission once
 * the tooltip is invisible again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BigOS
{
public  class BigosTooltip : MonoBehaviour
{
    public string stashedText;
    public StateOfTooltip _stateOfTooltip;
    /// <summary>
    /// Rates per second for fadeTimer. A value of 2 makes a fade last about half a second.
    /// </summary>
    public float speedOfFadeIn = 2f;
    public float speedOfFadeOut = 2f;  
    public TooltipType tooltipType;
    public GameObject[] alignedPanels;
    [SerializeField] CanvasGroup canvasGroup;
    /// <summary>
    /// Counted down every frame. SubmitString sets it to two frame durations, so the tooltip stays
    /// visible only while submissions keep coming.
    /// </summary>
    public float cooldownTimer;
    /// <summary>
    /// Runs from 0 to past 1 during a fade. It becomes alpha directly during a fade-in and as 1
    /// minus itself during a fade-out.
    /// </summary>
    public float fadeTimer;
    public TooltipAlignment currentAlignment;

    /// <summary>
    /// Screen quadrant of the mouse. Four-way tooltips also use it as an index into alignedPanels.
    /// </summary>
    public enum TooltipAlignment
        {
            upperLeft,
            upperRight,
            lowerLeft,
            lowerRight
        }
    public enum TooltipType
    {
        fourWayTooltip,
        oneWaytooltip
    }
    

    
    public enum StateOfTooltip
    {
        invisible,
        visible,
        fadingOutToInvisibility,
        fadingIn,
        fadingOutToBeingReplacedByAnotherText
    }

    
    public List<Text> textOfTooltips;
    RectTransform rectTransform;
    /// <summary>
    /// Hides every aligned panel and starts invisible. A missing CanvasGroup or RectTransform is
    /// only logged.
    /// </summary>
    private void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        canvasGroup = GetComponent<CanvasGroup>();
        if (canvasGroup == null)
        {
            Debug.LogError("No canvas group on tooltip " + gameObject.name);
        }
        if (rectTransform == null)
        { 
            Debug.LogError("No rectTransform on tooltip " + gameObject.name);   
        }
        foreach (var panel in alignedPanels)
        {
            panel.SetActive(false);
        }
        _stateOfTooltip = StateOfTooltip.invisible;
    }

    void Update()
    {
        cooldownTimer -= Time.deltaTime;
        UpdateStates();
        // The tooltip's pivot follows the mouse in screen coordinates every frame.
        rectTransform.position = Input.mousePosition;
    }
    public void UpdateStates()
    {
        switch (_stateOfTooltip)
        {
            case StateOfTooltip.invisible:
                break;
            case StateOfTooltip.visible:
               // Visible ends only once the cooldown is below zero, that is, after about two
               // frames with no SubmitString call.
               if (cooldownTimer < 0f)
               {
                _stateOfTooltip = StateOfTooltip.fadingOutToInvisibility; 
                fadeTimer = 0f;
               }
               break;
            case StateOfTooltip.fadingIn:
                // At speed 2 and 60 fps, fadeTimer grows by about 0.033 per frame and passes 1
                // after 31 frames. Alpha is then set to exactly 1.
                fadeTimer += Time.deltaTime * speedOfFadeIn;
                canvasGroup.alpha = fadeTimer;
                if (fadeTimer > 1f)
                {
                    _stateOfTooltip = StateOfTooltip.visible;
                    canvasGroup.alpha = 1f;
                }
                break;
            case StateOfTooltip.fadingOutToBeingReplacedByAnotherText:
                break;
            case StateOfTooltip.fadingOutToInvisibility:
                fadeTimer += Time.deltaTime * speedOfFadeOut;
                // Mirrors the fade-in: alpha falls from 1 to 0, and the state becomes invisible
                // once the timer passes 1.
                canvasGroup.alpha = 1f-fadeTimer;
                if (fadeTimer > 1f)
                {
                    _stateOfTooltip = StateOfTooltip.invisible;
                    canvasGroup.alpha = 0f;
                }
                break;
        }
    }

    public void SubmitString(String submitedText)
    { 
        // Compared with the last stored text to detect a change while the tooltip is visible.
        var isNewString = submitedText != stashedText;
        cooldownTimer = Time.deltaTime * 2;
        
        switch (_stateOfTooltip)
        {
            case StateOfTooltip.invisible:
                foreach (var panel in alignedPanels)
                {
                    panel.SetActive(false);
                }
                // Every panel is hidden first, so only the one chosen below is shown.
                fadeTimer = 0f;
                _stateOfTooltip = StateOfTooltip.fadingIn;
                stashedText = submitedText;
                // Covers calls made before Start has fetched the CanvasGroup.
                if (canvasGroup == null)
                {
                        canvasGroup = GetComponent<CanvasGroup>();
                }

                canvasGroup.alpha = 0f;
                currentAlignment = getTooltipAlignment();
                // A four-way tooltip indexes alignedPanels by the TooltipAlignment value, so it needs
                // four entries in enum order; a one-way tooltip always shows its first panel.
                alignedPanels[tooltipType == TooltipType.fourWayTooltip ? (int)currentAlignment : 0].SetActive(true);
                // The same text goes into every listed Text, such as the labels on different
                // aligned panels.
                foreach (Text tooltipText in textOfTooltips)
                {
                    tooltipText.text = submitedText;
                }
                stashedText = submitedText;
                break;
            case StateOfTooltip.visible: 
                if (isNewString)
                {
                    _stateOfTooltip =  StateOfTooltip.fadingOutToInvisibility; 
                    stashedText = submitedText;
                    fadeTimer = 0f;
                } 
                break;
            case StateOfTooltip.fadingIn:
                break;
            case StateOfTooltip.fadingOutToBeingReplacedByAnotherText:
                break;
            case StateOfTooltip.fadingOutToInvisibility:
                break;
        }
    }

    /// <summary>
    /// Compares the mouse with the centre of the main display's rendering size. For example, on a
    /// 1920x1080 display the mouse at (400, 900) gives (-560, 360), which is upperLeft. Points on
    /// either centre line fall through to upperLeft.
    /// </summary>
    public TooltipAlignment getTooltipAlignment()
    {
        var mouseFromCentre = new Vector2(Input.mousePosition.x - Display.main.renderingWidth / 2 , Input.mousePosition.y - Display.main.renderingHeight / 2);
        
        if (mouseFromCentre.x < 0 && mouseFromCentre.y > 0)
        {
            return TooltipAlignment.upperLeft;
        }
        if (mouseFromCentre.x > 0 && mouseFromCentre.y > 0)
        {
            return TooltipAlignment.upperRight;
        }
        if (mouseFromCentre.x < 0 && mouseFromCentre.y < 0)
        {
            return TooltipAlignment.lowerLeft;
        }
        if (mouseFromCentre.x > 0 && mouseFromCentre.y < 0)
        {
            return TooltipAlignment.lowerRight;
        }

        return TooltipAlignment.upperLeft;

    }
}
}
