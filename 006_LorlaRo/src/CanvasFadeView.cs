/*
 * Shows and hides a UI panel by driving its CanvasGroup alpha, either at once or through a
 * per-frame coroutine, and tracks the phase in Status. Activate and Deactivate choose between the
 * instant path and a fade coroutine; when the parent is inactive, Activate instead uses a fallback
 * chosen by ifNotActiveInHierarchyActivationType. Every Status assignment first runs
 * OnStatusChange, which sets interactable and raycast blocking, and then raises
 * FadeViewStatusChange. When shotDownOnDeactivate is set, reaching Deactive also switches the
 * GameObject off through CanvasView.Deactivate. Start applies startStatus instantly unless an
 * earlier Activate or Deactivate call has already cleared firstActivation.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class CanvasFadeView : CanvasView
{
    /// <summary>
    /// Starts with an empty handler, so the Status setter can raise the event without a null check.
    /// </summary>
    public event System.Action<FadeViewStatus> FadeViewStatusChange = _ => { };

    [Header("CanvasFadeView")]
    public CanvasGroup canvasGroup;

    public FadeViewStatus _status;
    /// <summary>
    /// Setting Status is where the side effects happen: OnStatusChange adjusts the CanvasGroup,
    /// then listeners get the new value. Setting the same value again repeats both steps.
    /// </summary>
    public FadeViewStatus Status
    {
        get => _status;
        private set
        {
            _status = value;
            OnStatusChange();
            FadeViewStatusChange(_status);
        }
    }

    [SerializeField]
    protected bool shotDownOnDeactivate = true;
    [SerializeField]
    protected bool destroyOnDeactivate;
    [SerializeField]
    protected bool deactivateOnDisable = true;

    [SerializeField]
    protected LorlaRo.Common.IfNotActiveInHierarchyActivationType ifNotActiveInHierarchyActivationType;
    /// <summary>
    /// Set only by the ActivateOnEnable fallback in Activate, and consumed by OnEnable.
    /// </summary>
    private bool mustActivateOnEnable;
    [SerializeField]
    protected bool blockRaycastsIfDeactive;

    [SerializeField]
    protected bool neverBlockRaycast;
    [SerializeField]
    protected bool forceAlwaysSuddenly;

    public bool setStartStatus = true;
    public FadeViewStatus startStatus;
    /// <summary>
    /// Cleared by the first Activate or Deactivate call. Until then, Start may apply startStatus,
    /// and a fade runs even if Status already matches the target.
    /// </summary>
    private bool firstActivation = true;

    /// <summary>
    /// Units of fade progress per second. At 2, a full fade from 0 to 1, or from 1 to 0, takes
    /// about half a second.
    /// </summary>
    public float defaultFadeSpeed = 2f;
    [SerializeField]
    protected AnimationCurve fadeCurve;

    protected void OnValidate()
    {
        if (canvasGroup == null)
        {
            canvasGroup = GetComponent<CanvasGroup>();
        }

        // Default ease curve: it starts at 0 with slope 2 and ends at 1 with slope 0, so the fade
        // moves fast at first and settles at the end.
        AnimationCurve animationCurve = new AnimationCurve();
        animationCurve.AddKey(new Keyframe(0f, 0f, 0f, 2f));
        animationCurve.AddKey(new Keyframe(1f, 1f, 0f, 0f));
        fadeCurve = animationCurve;
    }

    protected void Awake()
    {
        if (canvasGroup == null)
        {
            canvasGroup = GetComponent<CanvasGroup>();
        }

        // Builds the same default curve as OnValidate, but only when none was serialized.
        if (fadeCurve == null)
        {
            AnimationCurve animationCurve = new AnimationCurve();
            animationCurve.AddKey(new Keyframe(0f, 0f, 0f, 2f));
            animationCurve.AddKey(new Keyframe(1f, 1f, 0f, 0f));
            fadeCurve = animationCurve;
        }
    }

    /// <summary>
    /// This finishes a deferred fade requested while the parent was inactive, as set up by the
    /// ActivateOnEnable case.
    /// </summary>
    protected void OnEnable()
    {
        if (mustActivateOnEnable)
        {
            mustActivateOnEnable = false;
            Activate();
        }
    }

    protected void Start()
    {
        // An explicit Activate or Deactivate made before Start clears firstActivation, and that
        // call then wins over startStatus.
        if (!firstActivation || !setStartStatus)
        {
            return;
        }
        if (startStatus == FadeViewStatus.Active)
        {
            Activate(suddenly: true);
        }
        else if (startStatus == FadeViewStatus.Deactive)
        {
            Deactivate(suddenly: true);
        }
    }

    protected void OnDisable()
    {
        // A fade cut off here is not resumed. With deactivateOnDisable, the view is forced to
        // Deactive at alpha 0; otherwise Status keeps whatever phase it had.
        StopAllCoroutines();
        if (deactivateOnDisable && Status != FadeViewStatus.Deactive)
        {
            canvasGroup.alpha = 0f;
            Status = FadeViewStatus.Deactive;
        }

        if (Status == FadeViewStatus.Deactive)
        {
            canvasGroup.alpha = 0f;
            // activeSelf is still true here only when a parent was disabled. The view then
            // switches itself off too, so it stays hidden when the parent comes back.
            if (shotDownOnDeactivate && gameObject.activeSelf)
            {
                base.Deactivate();
            }
        }

        if (!blockRaycastsIfDeactive && Status == FadeViewStatus.Deactive)
        {
            canvasGroup.blocksRaycasts = false;
        }
    }

    public override void Activate(bool suddenly = false)
    {
        // Fades to full opacity at the default speed.
        Activate(1f, defaultFadeSpeed, suddenly);
    }

    public void Activate(float alphaDestination, float speedFade, bool suddenly = false)
    {
        // The GameObject is switched on first, because StartCoroutine cannot start a coroutine on
        // an inactive object.
        base.Activate();
        if (forceAlwaysSuddenly)
        {
            suddenly = true;
        }

        if (suddenly)
        {
            StopAllCoroutines();
            Status = FadeViewStatus.Activating;
            canvasGroup.alpha = alphaDestination;
            Status = FadeViewStatus.Active;
        }
        else if (transform.parent == null || transform.parent != null && transform.parent.gameObject.activeInHierarchy)
        {
            // Reached when there is no parent or the parent is active. Repeated calls during a
            // fade-in leave the running fade alone, except on the first activation.
            if ((Status != FadeViewStatus.Active && Status != FadeViewStatus.Activating) || firstActivation)
            {
                StopAllCoroutines();
                StartCoroutine(FadeIn(alphaDestination, speedFade));
            }
        }
        else
        {
            // The parent is inactive, so no coroutine can run. The chosen fallback either jumps
            // straight to Active, defers the fade to OnEnable, or only logs.
            switch (ifNotActiveInHierarchyActivationType)
            {
                case LorlaRo.Common.IfNotActiveInHierarchyActivationType.ActivateSuddenly:
                    // The recursive call takes the suddenly path, so it never reaches this switch
                    // again.
                    Activate(suddenly: true);
                    break;
                case LorlaRo.Common.IfNotActiveInHierarchyActivationType.ActivateOnEnable:
                    // Under an inactive parent, OnEnable fires only once the parent becomes
                    // active. The flag then makes OnEnable run the fade.
                    gameObject.SetActive(value: true);
                    mustActivateOnEnable = true;
                    break;
                case LorlaRo.Common.IfNotActiveInHierarchyActivationType.DoNotActivate:
                    Debug.Log("Can't Activate " + base.gameObject.name);
                    break;
            }
        }

        firstActivation = false;
    }

    public override void Deactivate(bool suddenly = false)
    {
        // Fades to full transparency at the default speed.
        Deactivate(0f, defaultFadeSpeed, suddenly);
    }

    public void Deactivate(float alphaDestination, float speedFade, bool suddenly = false)
    {
        if (forceAlwaysSuddenly)
        {
            suddenly = true;
        }

        if (suddenly)
        {
            StopAllCoroutines();
            Status = FadeViewStatus.Deactivating;
            canvasGroup.alpha = alphaDestination;
            Status = FadeViewStatus.Deactive;
            if (shotDownOnDeactivate)
            {
                base.Deactivate();
            }
        }
        else
        {
            // A fade-out starts only while the object is active in the hierarchy and not already
            // heading to Deactive. A second call during a fade-out leaves the running one in
            // place.
            if (base.gameObject.activeSelf && base.gameObject.activeInHierarchy && ((Status != FadeViewStatus.Deactive &&
                Status != FadeViewStatus.Deactivating) || firstActivation))
            {
                StopAllCoroutines();
                StartCoroutine(FadeOut(alphaDestination, speedFade));
            }

            // On the very first call for an inactive object, no coroutine can run, so the final
            // state is applied directly.
            if (!base.gameObject.activeSelf && firstActivation)
            {
                StopAllCoroutines();
                canvasGroup.alpha = alphaDestination;
                Status = FadeViewStatus.Deactive;
                if (shotDownOnDeactivate)
                {
                    base.Deactivate();
                }
            }
        }

        firstActivation = false;
    }

    public override void Toggle()
    {
        // Mid-transition states count toward their destination, so toggling during a fade-in
        // starts a fade-out.
        if (Status == FadeViewStatus.Active || Status == FadeViewStatus.Activating)
        {
            Deactivate();
        }
        else if (Status == FadeViewStatus.Deactive || Status == FadeViewStatus.Deactivating)
        {
            Activate();
        }
    }

    private IEnumerator FadeIn(float alphaDestination, float speedFade)
    {
        // progress runs from 0 to 1 regardless of the starting alpha. A fade-in that interrupts a
        // fade-out therefore restarts the curve from near zero alpha.
        Status = FadeViewStatus.Activating;
        float progress = 0f;
        while (progress < 1f)
        {
            progress += speedFade * Time.deltaTime;
            canvasGroup.alpha = alphaDestination * fadeCurve.Evaluate(progress);
            yield return null;
        }

        // The loop ends with progress at or past 1, so alpha is set exactly to the target.
        canvasGroup.alpha = alphaDestination;
        Status = FadeViewStatus.Active;
    }

    private IEnumerator FadeOut(float alphaDestination, float speedFade)
    {
        Status = FadeViewStatus.Deactivating;
        // Alpha only moves downward. If it is already at or below alphaDestination, the loop is
        // skipped and Status becomes Deactive at once.
        while (canvasGroup.alpha > alphaDestination)
        {
            // MoveTowards never overshoots, so the loop ends on exactly alphaDestination. At speed
            // 2 and 60 fps, alpha drops by about 0.033 per frame.
            canvasGroup.alpha = Mathf.MoveTowards(canvasGroup.alpha, alphaDestination, speedFade * Time.deltaTime);
            yield return null;
        }

        Status = FadeViewStatus.Deactive;
        if (shotDownOnDeactivate)
        {
            base.Deactivate();
        }
    }

    protected virtual void OnStatusChange()
    {
        // Activating blocks raycasts but stays non-interactable, so clicks are swallowed during
        // the fade. Deactivating and Deactive release raycasts unless blockRaycastsIfDeactive is
        // set, and they leave interactable as it was.
        switch (Status)
        {
            case FadeViewStatus.Activating:
                canvasGroup.interactable = false;
                canvasGroup.blocksRaycasts = true;
                break;
            case FadeViewStatus.Active:
                canvasGroup.interactable = true;
                canvasGroup.blocksRaycasts = true;
                break;
            case FadeViewStatus.Deactivating:
                if (!blockRaycastsIfDeactive)
                {
                    canvasGroup.blocksRaycasts = false;
                }
                break;
            case FadeViewStatus.Deactive:
                if (!blockRaycastsIfDeactive)
                {
                    canvasGroup.blocksRaycasts = false;
                }
                if (destroyOnDeactivate)
                {
                    // Destroy takes effect at the end of the frame, so the status listeners raised
                    // after this method still run.
                    UnityEngine.Object.Destroy(base.gameObject);
                }
                break;
        }

        // Applied last, so it overrides every case above.
        if (neverBlockRaycast)
        {
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
        }
    }
}
