/*
 * Animates a UI element in and out by moving, scaling or fading it. The public `active` flag holds
 * the target state. `LateUpdate` compares it with `deltaActive`, the last state it handled, and on
 * a change it adjusts the menus manager's pause counter when configured and starts the enter or
 * exit animation. Callers change `active` through `SetEnabled`, `Toggle` or the object's enable
 * and disable events. `InitAnimator` snaps the element to its resting shown or hidden pose.
 * Position or scale coroutines and alpha coroutines run in separate slots, so `transitionFromDown`
 * can move and fade at once. After an exit finishes, `autoDisable` deactivates the object.
 */
using UnityEngine;
using System.Collections;
using BigOS;
using UnityEngine.UI;

namespace BigOS
{
[ExecuteInEditMode]
public class UIAnimator : MonoBehaviour {

    /// <summary>
    /// The enum values are serialized, so their numbers must stay stable.
    /// </summary>
    public enum AnimationType
    {
        scale = 0,
        transitionToRight = 1,
        transitionToLeft = 2,
        alpha = 3,
        transitionFromDown = 4,
        transitionToDown = 5,
    }

    [HideInInspector]

    public AnimationType type;
    [HideInInspector]
    public AnimationType exitType;
    [HideInInspector]
    public float enterTime = 0.5f;
    [HideInInspector]
    public float exitTime = 0.5f;
    [HideInInspector]
    public bool active;
    /// <summary>
    /// Holds the last state `UpdateDelta` handled. Setting it equal to `active` on purpose
    /// suppresses the animation for that change.
    /// </summary>
    private bool deltaActive;

    [HideInInspector]
    public bool autoEnable;
    [HideInInspector]
    public float extent = 1000f;

    [HideInInspector]
    public bool setAlphaInCavasGroupToZero;
    [HideInInspector]
    public bool autoDisable;
    [HideInInspector]
    public bool autoDisableIfInGameMenu;
    [HideInInspector]
    public bool autoDisableOnStart;
    [HideInInspector]
    public bool enabledOnStart;

    [HideInInspector]
    public bool debugLog;

    [HideInInspector]
    public bool activationCausesPause;

    [HideInInspector]
    public int enterCurve;

    [HideInInspector]
    public int exitCurve;

    [HideInInspector]
    public bool differentCurvesForEnterAndExit;
    protected CanvasGroup canvasGroup;
    [HideInInspector]
    public float invisibleTime = 0f;

    protected Image thisImage;
    private RectTransform rectTransform;
    private Coroutine transitionAnim;
    private Coroutine alphaTransitionAnim;

    [HideInInspector]
    public bool advancedDropdown;

    [HideInInspector]
    public float enterDelay;

    private BigOSMenusManager menusManager;

    private void Awake()
    {
        AnimatorMaybeDisable();
    }

    // Use this for initialization
    void Start () {
        InitAnimator();
    }

    public void AnimatorMaybeDisable()
    {
        if (debugLog) Debug.Log("Awake UIAnimator in " + gameObject.name);
        if (setAlphaInCavasGroupToZero)
        {
            GetComponent<CanvasGroup>().alpha = 0f;
        }
        // Both flags are written together, so `LateUpdate` sees no change and plays no exit
        // animation.
        if (autoDisableOnStart)
        {
            active = false;
            this.gameObject.SetActive(false);
            deltaActive = false;

        }
        // Checked after `autoDisableOnStart`, so when both are set the element ends up shown, with
        // no entry animation and full alpha.
        if (enabledOnStart)
        {
            if (debugLog) Debug.Log("enable on start UI Animator: " + gameObject.name);

            active = true;
            this.gameObject.SetActive(true);
            deltaActive = true;
            InitCanvasGroup();
            transitionAnim = null;
            alphaTransitionAnim = null;
        }
    }

    public void SetEnabled(bool activeOutside)
    {
        if (debugLog)
            Debug.Log(
                "UI Animator in " + gameObject.name + " set enabled: " + activeOutside
            );
        bool activeSelf = gameObject.activeSelf;
        if (activeOutside && !gameObject.activeSelf)
        {
            // Cleared before activation because `SetActive(true)` can run `Awake` for the first
            // time, and `Awake` would otherwise hide the object again straight away.
            autoDisableOnStart = false;
            if (debugLog)
                Debug.Log(
                    gameObject.name + " UIAnimator turning on and object setting to enabled"
                );
            gameObject.SetActive(true);
        }

        // When a parent is inactive the object is still not active in the hierarchy, so coroutines
        // cannot run. The target is stored at once, and the change plays once the object becomes
        // active and `LateUpdate` runs.
        if (!gameObject.activeInHierarchy)
        {
            active = activeOutside;
            if (debugLog)
                Debug.Log(gameObject.name + " setactive while object is disabled " + activeOutside);
            if (active)
            {
                gameObject.SetActive(true);
            }
        }
        else
        {
            // In the normal case the new target is applied at the end of the frame.
            StartCoroutine(SetActiveNextFrame(activeOutside));
        }

        if (debugLog)
            Debug.Log(
                gameObject.name +
                " setactive " +
                active +
                " and now currently it is: " +
                gameObject.activeInHierarchy +
                " and " +
                gameObject.activeSelf
            );
    }

    IEnumerator SetActiveNextFrame(bool activeOutside)
    {
        yield return new WaitForEndOfFrame();
        active = activeOutside;
        if (debugLog)
            Debug.Log (
                gameObject.name + " setactive with one frame delay " + active
            );
        // After the deferred update, `InitAnimator` places the element at its resting pose for the
        // new target, and `UpdateDelta` then animates from there.
        InitAnimator();
    }

    /// <summary>
    /// Caches components and places the element at rest. Shown means the zero offset or unit scale.
    /// Hidden means offset by `extent` or zero scale. With `extent` 1000 and `transitionToLeft`, a
    /// hidden element sits at x = 1000.
    /// </summary>
    protected void InitAnimator()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        thisImage = GetComponent<Image>();
        rectTransform = GetComponent<RectTransform>();

        switch (type)
        {
            case AnimationType.transitionToLeft:
                SetPos(Vector2.zero);
                if (!active)
                    SetPos(new Vector2(extent, 0f));
                break;
            case AnimationType.transitionToRight:
                SetPos(Vector2.zero);
                if (!active)
                    SetPos(new Vector2(-extent, 0f));
                break;
            case AnimationType.alpha:
                InitCanvasGroup();
                break;
            case AnimationType.scale:
                if (!active)
                {
                    SetScale(Vector3.zero);
                }
                else
                {
                    SetScale (new Vector3(1f, 1f, 1f));
                }
                break;
            case AnimationType.transitionFromDown:
                SetPos(Vector2.zero);
                if (!active)
                    SetPos(new Vector2(0f, -extent));
                break;
            case AnimationType.transitionToDown:
                SetPos(Vector2.zero);
                if (!active)
                    SetPos(new Vector2(0f, -extent));
                break;
        }
    }

    public void SetPos(Vector2 vec)
    {
        // A `RectTransform` is moved by anchored position, which is relative to its anchors.
        // Anything else is moved by local position.
        if (rectTransform)
            rectTransform.anchoredPosition = vec;
        else
            transform.localPosition = new Vector3(vec.x, vec.y, 0f);
    }

    public void SetScale(Vector3 scale)
    {
        if (rectTransform)
            rectTransform.localScale = scale;
        else
            transform.localScale = scale;
    }

    /// <summary>
    /// Sets the group fully transparent or opaque to match `active`. It does nothing on an object
    /// without a `CanvasGroup`.
    /// </summary>
    public void InitCanvasGroup()
    {
        // Fetches the group when it has not been cached yet, and returns early if there is none.
        if (canvasGroup == null)
        {
            canvasGroup = GetComponent<CanvasGroup>();
            if (canvasGroup == null)
            {
                return;
            }
        }
        if (!active)
        {
            canvasGroup.alpha = 0f;
        }
        else
        {
            canvasGroup.alpha = 1f;
        }
    }

    void OnEnable()
    {
        // With `autoEnable`, enabling the object itself counts as showing it. Clearing
        // `deltaActive` makes the next `LateUpdate` play the enter animation. Objects enabled
        // within the first 0.3 seconds after a level loads skip this.
        if (Time.timeSinceLevelLoad > 0.3f && autoEnable)
        {
            active = true;
            deltaActive = false;
            InitAnimator();

            if (debugLog)
                Debug.Log(gameObject.name + " OnEnable()");
        }
        // A hidden element is snapped to its hidden pose, so it does not flash at its shown
        // position.
        if (!active)
        {
            InitAnimator();
        }
    }

    void OnDisable()
    {
        if (autoEnable)
        {
            if (debugLog)
                Debug.Log(gameObject.name + " OnDisable(), active false");
            active = false;
        }
    }

    protected void StartAnim(IEnumerator anim)
    {
        // Unity cannot start a coroutine on an inactive object, so the request is dropped.
        // Starting a new animation stops the one already in the same slot.
        if (!gameObject.activeSelf)
            return;
        if (transitionAnim != null)
            StopCoroutine(transitionAnim);
        transitionAnim = StartCoroutine(anim);
    }

    protected void StartAnim2(IEnumerator anim)
    {
        if (!gameObject.activeSelf)
            return;
        if (alphaTransitionAnim != null)
            StopCoroutine(alphaTransitionAnim);
        alphaTransitionAnim = StartCoroutine(anim);
    }

    public virtual void RunAnim()
    {
        if (!gameObject.activeSelf)
            return;
        StartCoroutine(RunAnimRoutine());
    }

    IEnumerator RunAnimRoutine()
    {
        AnimationType animationType = type;
        // The exit uses `exitType` only when separate enter and exit settings are enabled.
        // Otherwise both directions use `type`.
        if (!active && differentCurvesForEnterAndExit)
        {
            animationType = exitType;
        }
        // The delay also applies to exits.
        if (enterDelay > 0f)
        {
            Debug.Log("run delayed anim on " + gameObject.name);
            yield return new WaitForSeconds(enterDelay);

        }
        switch (animationType)
        {
            case (AnimationType.transitionToRight):
            {
                Vector2 start = new Vector2(0f, 0f);
                Vector2 end = new Vector3(-extent, 0f);
                // Exiting (`reverse` true) moves from 0 to -`extent`. Entering plays the same path
                // backwards.
                StartAnim(Transition(
                    start,
                    end,
                    !active,
                    active ? enterTime : exitTime
                ));

                break;
            }
            case (AnimationType.transitionToLeft):
            {
                Vector2 start = new Vector2(0f, 0f);
                Vector2 end = new Vector3(extent, 0f);
                StartAnim(Transition(
                    start,
                    end,
                    !active,
                    active ? enterTime : exitTime
                ));

                break;
            }
            case (AnimationType.alpha):
            {
                StartAnim2(AlphaTransition(active, active ? enterTime : exitTime));

                break;
            }
            case (AnimationType.scale):
            {
                StartAnim(ScaleAnim(active ? enterTime : exitTime));

                break;
            }
            case (AnimationType.transitionFromDown):
            {
                StartAnim2(AlphaTransition(active, active ? enterTime : exitTime));

                Vector2 start = new Vector2(0f, 0f);
                Vector2 end = new Vector3(0f, 0f);
                if (!active)
                    end = new Vector3(0f, -extent);
                else
                    end = new Vector3(0f, extent);

                // The position uses a fixed 0.5 seconds, while the fade alongside it uses the
                // enter or exit time.
                StartAnim(Transition(start, end, !active, 0.5f));

                break;
            }

            case (AnimationType.transitionToDown):
                {

                    Vector2 start = new Vector2(0f, 0f);
                    Vector2 end = new Vector3(0f, 0f);
                    if (!active)
                        end = new Vector3(0f, -extent);
                    else
                        end = new Vector3(0f, -extent);

                    StartAnim(Transition(start, end, !active, 0.5f));

                    break;
                }

        }
    }

    public virtual IEnumerator Transition(Vector3 start, Vector3 end, bool reverse, float animTime = 0.5f)
    {
        float t = 0;
        while (t < animTime)
        {
            t += Time.deltaTime;
            // `reverse` runs start to end, and otherwise end to start. The unclamped lerp lets an
            // easing curve overshoot past either endpoint.
            if (reverse)
                SetPos(Vector3.LerpUnclamped(start, end, EvaluateCurve(t, animTime)));
            else
                SetPos(Vector3.LerpUnclamped(end, start, EvaluateCurve(t, animTime)));

            // Only entering transitions toggle the image for `invisibleTime`.
            if (!reverse)
            {
                if (t < invisibleTime)
                {
                    if (thisImage)
                        thisImage.enabled = false;
                }
                else
                {
                    if (thisImage)
                        thisImage.enabled = true;
                }
            }
            yield return null;
        }

        transitionAnim = null;
        if(debugLog)Debug.Log("Alpha transition over and button is active:" + active + " " + gameObject.name);


        // The object is deactivated only if the element is still hidden when the motion ends, so
        // an animation that was re-shown midway stays on.
        if (autoDisable && !active)
        {
            gameObject.SetActive(false);

            if (debugLog)
                Debug.Log("Auto Disable UIAnimator in " + gameObject.name);
        }
    }

    public virtual IEnumerator AlphaTransition(bool fadeIn, float animTime = 0.3f)
    {
        // A `CanvasGroup` is added when missing, so the alpha animation always has something to
        // fade.
        if (canvasGroup == null)
        {
            canvasGroup = GetComponent<CanvasGroup>();

            if (canvasGroup == null)
            {
                canvasGroup = gameObject.AddComponent<CanvasGroup>();
            }
        }
        float t = 0;
        while (t < animTime)
        {
            t += Time.deltaTime;
            // The fade is linear. The last frame can push `t` past `animTime`, so a fade-in is set
            // to exactly 1 afterwards.
            if (fadeIn)
                canvasGroup.alpha = Mathf.LerpUnclamped(0, 1f, t / animTime);
            else
                canvasGroup.alpha = Mathf.LerpUnclamped(1, 0f, t / animTime);
            yield return null;
        }

        if (fadeIn)
        {
            canvasGroup.alpha = 1f;
        }


        alphaTransitionAnim = null;
        if (autoDisable && !active)
            gameObject.SetActive(false);


    }


    public virtual IEnumerator ScaleAnim(float animTime = 1.15f)
    {
        float t = 0;
        Vector3 startScale = new Vector3(0f, 0f, 0f);
        Vector3 endScale = new Vector3(1f, 1f, 1f);
        while (t < animTime)
        {
            t += Time.deltaTime;

            // `active` is read on every frame, so changing the target midway flips the direction
            // of the scale without restarting.
            if (active)
            {
                transform.localScale = Vector3.LerpUnclamped(startScale, endScale, EvaluateCurve(t, animTime));
            }
            else
            {
                transform.localScale = Vector3.LerpUnclamped(endScale, startScale, EvaluateCurve(t, animTime));
            }

            yield return null;
        }
        transitionAnim = null;
        if (autoDisable && !active)
            gameObject.SetActive(false);



    }

    public float EvaluateCurve(float t, float animTime)
    {
        // Normalizes elapsed time. For example, t = 0.25 with animTime = 0.5 gives 0.5, which is
        // then eased by the exit curve while hiding or the enter curve while showing.
        float tParam = t / animTime;
        if (!active)
            return EngineConfig.Curves.Evaluate(exitCurve, tParam);
        else
            return EngineConfig.Curves.Evaluate(enterCurve, tParam);
    }

    [ContextMenu("Toggle")]
    public void Toggle()
    {
        
        
        if (activationCausesPause)
            ToggleWithPause();
        else
        {
            // Only the target flips here. `LateUpdate` notices the change and animates it. Showing
            // also activates the object, so `LateUpdate` can run.
            if (active)
                active = false;
            else
            {
                gameObject.SetActive(true);
                active = true;
            }
        }
    }

    [ContextMenu("Toggle With Pause")]
    public void ToggleWithPause()
    {
        if (active)
            active = false;
        else
        {
            gameObject.SetActive(true);
            active = true;

        }
    }

    void LateUpdate()
    {
        UpdateDelta();
    }

    protected void UpdateDelta()
    {
        if (active != deltaActive)
        {
            // A shown pausing element adds one to the shared pause counter and a hidden one takes
            // one away, so overlapping menus stack. The manager is looked up by object name on
            // first use.
            if (activationCausesPause)
            {
                if (menusManager == null)
                    menusManager = GameObject.Find ("MenusManager").GetComponent<BigOSMenusManager> ();
                if (!active)
                    menusManager.pauseInt--;
                else
                {
                    menusManager.pauseInt++;
                }
            }
            RunAnim();
        }

        deltaActive = active;
    }
}
}
