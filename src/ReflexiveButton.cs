using System;
using System.Collections.Generic;
using System.Security.Principal;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace BigOS
{
using S = ReflexiveButton.ReflexiveButtonState;

public class ReflexiveButton : MonoBehaviour, IPointerEnterHandler,IEventSystemHandler, IPointerExitHandler
{
    public enum ReflexiveButtonState
    {
        normal,
        Disabled,
        owned
            
    }
    
    public ReflexiveButtonState state;
    public Vector2 force = new Vector2(6f,6f);
    public float hoverScale = 1.2f;

    private RectTransform thisRecttransform;
    private float currentScaleTarget = 1f;
    private bool mouseOver = false;
    private Vector2 currentScale;
    private Vector2 difference;
    
    public List<ImageColorWorker> colorSetups;

    [Serializable]
    public class ImageColorWorker
    {
        public Image image;
        public Text text;
        public bool ignoreColor;
        public Color normal = Color.cyan;
        public Color hover = Color.white;
        public Color disabled = Color.gray;
        public Color owned = Color.gray;
        public Color ownedHover = Color.gray;
        public float transitionSpeed = 1f;
        

    }

    void Start()
    {
        thisRecttransform = GetComponent<RectTransform>();
    }

    /// <summary>
    /// Disabled buttons stop changing scale but still blend to the disabled colour.
    /// </summary>
    void Update()
    {
        if (state != ReflexiveButtonState.Disabled)
        {
            UpdateWobble();
        }
        UpdateColor();
    }

    public void UpdateColor()
    {
        foreach (var VARIABLE in colorSetups)
        {
            if (!VARIABLE.ignoreColor)
            {
                if (VARIABLE.image != null)
                {
                    // Priority: disabled colour first, then hover or ownedHover while the mouse is
                    // over, otherwise owned or normal. The colour moves toward the target by
                    // deltaTime*transitionSpeed each frame, so it approaches exponentially and
                    // never quite arrives.
                    VARIABLE.image.color = Color.Lerp(VARIABLE.image.color,
                        state == S.Disabled
                            ? VARIABLE.disabled
                            : (mouseOver
                                ? state == S.owned ? VARIABLE.ownedHover : VARIABLE.hover
                                : (state == S.owned ? VARIABLE.owned : VARIABLE.normal)),
                        Time.deltaTime * VARIABLE.transitionSpeed);
                }

                
                if (VARIABLE.text != null)
                {
                    VARIABLE.text.color = Color.Lerp(VARIABLE.text.color,
                        state == S.Disabled
                            ? VARIABLE.disabled
                            : (mouseOver
                                ? state == S.owned ? VARIABLE.ownedHover : VARIABLE.hover
                                : (state == S.owned ? VARIABLE.owned : VARIABLE.normal)),
                        Time.deltaTime * VARIABLE.transitionSpeed);
                }
            }
        }
    }
    
    public void UpdateWobble()
    {
        if (mouseOver)
        {
            currentScaleTarget = hoverScale;
        }
        else
        {
            currentScaleTarget = 1f;
        }
        
        // This is a proportional pull toward the target scale with no velocity carried between
        // frames, so it eases in without overshoot. At force 6 and 60 fps, about 10% of the
        // remaining gap closes per frame.
        difference = new Vector2(currentScale.x - currentScaleTarget,
            currentScale.y - currentScaleTarget);
        
        // currentScale starts at (0,0), so the button grows from zero size when it first appears.
        Vector2 velocity = new Vector2(Time.deltaTime * force.x*-difference.x,
            Time.deltaTime * force.y*-difference.y);

        currentScale = new Vector2(currentScale.x+velocity.x, currentScale.y+velocity.y);
        thisRecttransform.localScale = currentScale;
    }


    public void OnPointerEnter(PointerEventData eventData)
    {
        mouseOver = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        mouseOver = false;
    }

    /// <summary>
    /// Adds one all-white entry only when the list is empty; an existing scheme is left unchanged.
    /// </summary>
    public void GenerateWhiteColorScheme()
    {
        if (colorSetups == null)
        {
            colorSetups = new List<ImageColorWorker>();
        }

        if (colorSetups.Count==0)
        {
            var setup1 = new ImageColorWorker();
            setup1.normal = Color.white;
            setup1.hover = Color.white;
            setup1.owned = Color.white;
            setup1.disabled = Color.white;
            setup1.ownedHover = Color.white;
            setup1.transitionSpeed = 1f;
            setup1.ignoreColor = false;
            colorSetups.Add(setup1);
        }
    }
}
}
