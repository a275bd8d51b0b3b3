/*
 * Shows or hides a group of child `UIAnimator`s together. `Start` collects every child animator,
 * including inactive ones. `Update` watches the `Active` flag and forwards any change to
 * `SetEnabled`, which activates child objects before enabling them when showing, then passes the
 * new state to each one.
 */
using UnityEngine;

namespace BigOS
{
public class UIAnimatorHub : MonoBehaviour
{
    [SerializeField]
    private bool active;

    public bool Active
    {
        get { return active; }
        set { active = value; }
    }

    [SerializeField]
    private bool deltaActive;

    [SerializeField] private bool disableOnLoad = false;

    [HideInInspector] public UIAnimator[] animators;

    [SerializeField]
    private bool hubAcivationContributesToPause;

    // Use this for initialization
    void Start()
    {
        if (disableOnLoad)
        {
            // Marks the hub hidden and deactivates its object.
            active = false;
            gameObject.SetActive(false);
        }

        animators = transform.GetComponentsInChildren<UIAnimator>(true);
    }

    public void Awake()
    {
    }


    public void SetAnimators(bool value)
    {
        foreach (var animator in animators)
        {
            if (value && animator != null)
            {
                // Showing activates the child's object first.
                animator.gameObject.SetActive(true);
            }

            if (animator != null)
            {
                animator.SetEnabled(value);
            }
        }
    }

    private void OnPreRender()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Setting `Active` directly does nothing immediately. The change is applied on the next
        // `Update` through this comparison.
        if (deltaActive != active)
        {
            SetEnabled(active);
        }
        deltaActive = active;
    }

    public void SetEnabled(bool activeOut)
    {
        active = activeOut;
        SetAnimators(active);
    }
}
}
