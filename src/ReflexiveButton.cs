/*
 * Animates a UI button on hover. Each frame, a spring-like step eases its scale toward hoverScale
 * while the pointer is over it and back to 1 otherwise. Every configured Image and Text also lerps
 * toward the color for the current state. Pointer enter and exit events from the EventSystem set
 * the hover flag that both parts read. In the Disabled state the scale animation stops, but the
 * colors still move to the disabled color.
 */
using System;
using System.Collections.Generic;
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
    
    /// <summary>
    /// Disabled overrides hover. The owned state uses ownedHover or owned in place of hover or
    /// normal.
    /// </summary>
    public ReflexiveButtonState state;
    /// <summary>
    /// Per-axis stiffness: each frame the scale moves by deltaTime times force times the distance
    /// left.
    /// </summary>
    public Vector2 force = new Vector2(6f,6f);
    public float hoverScale = 1.2f;

    private RectTransform thisRectTransform;
    private float currentScaleTarget = 1f;
    private bool mouseOver = false;
    /// <summary>
    /// Starts at zero, so the button grows in after Start. At 60 fps with force 6, the first frame
    /// sets its scale to about 0.1.
    /// </summary>
    private Vector2 currentScale;
    private Vector2 difference;
    
    public List<ImageColorWorker> colorSetups;

    /// <summary>
    /// One Image and/or Text with a target color for each state. Setting ignoreColor leaves both
    /// untouched.
    /// </summary>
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
        thisRectTransform = GetComponent<RectTransform>();
    }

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
        foreach (var setup in colorSetups)
        {
            if (!setup.ignoreColor)
            {
                if (setup.image != null)
                {
                    // The lerp factor is deltaTime times transitionSpeed, which gives exponential
                    // easing. At 60 fps and speed 1, each frame closes about 1/60 of the remaining
                    // gap.
                    setup.image.color = Color.Lerp(setup.image.color,
                        state == S.Disabled
                            ? setup.disabled
                            : (mouseOver
                                ? state == S.owned ? setup.ownedHover : setup.hover
                                : (state == S.owned ? setup.owned : setup.normal)),
                        Time.deltaTime * setup.transitionSpeed);
                }

                
                if (setup.text != null)
                {
                    setup.text.color = Color.Lerp(setup.text.color,
                        state == S.Disabled
                            ? setup.disabled
                            : (mouseOver
                                ? state == S.owned ? setup.ownedHover : setup.hover
                                : (state == S.owned ? setup.owned : setup.normal)),
                        Time.deltaTime * setup.transitionSpeed);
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
        
        difference = new Vector2(currentScale.x - currentScaleTarget,
            currentScale.y - currentScaleTarget);
        
        // No velocity carries over between frames, so the scale approaches its target without
        // overshoot. With force 6 at 60 fps, each frame closes 10% of the gap, so scale 1 heading
        // to 1.2 becomes 1.02.
        Vector2 velocity = new Vector2(Time.deltaTime * force.x*-difference.x,
            Time.deltaTime * force.y*-difference.y);

        currentScale = new Vector2(currentScale.x+velocity.x, currentScale.y+velocity.y);
        thisRectTransform.localScale = currentScale;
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
    /// Adds one all-white setup, but only when the list is missing or empty. Its image and text
    /// stay null, so UpdateColor changes nothing until one of them is assigned.
    /// </summary>
    public void GenerateWhiteColorScheme()
    {
        if (colorSetups == null)
        {
            colorSetups = new List<ImageColorWorker>();
        }

        if (colorSetups.Count==0)
        {
            var whiteSetup = new ImageColorWorker();
            whiteSetup.normal = Color.white;
            whiteSetup.hover = Color.white;
            whiteSetup.owned = Color.white;
            whiteSetup.disabled = Color.white;
            whiteSetup.ownedHover = Color.white;
            whiteSetup.transitionSpeed = 1f;
            whiteSetup.ignoreColor = false;
            colorSetups.Add(whiteSetup);
        }
    }
}
}
