/*
 * Slides a RectTransform along one axis between inAnchoredValue (shown) and outAnchoredValue
 * (hidden), either jumping there or easing with SmoothDamp in a per-frame coroutine. Every Status
 * assignment recomputes Progress from the current position and then raises
 * SlidingViewStatusChange. The slide coroutines also update Progress each frame, which raises
 * SlidingViewProgressChange. Activate switches the GameObject on before moving, and with
 * shotDownOnDeactivate, reaching Deactive switches it off through CanvasView.Deactivate. Inspector
 * checkboxes trigger the same calls from OnValidate.
 */
using System.Collections;
using UnityEngine;

public class SlidingView : CanvasView
{
    /// <summary>
    /// Empty default handlers let both setters raise their events without null checks.
    /// </summary>
    public event System.Action<SlidingViewStatus> SlidingViewStatusChange = _ => { };
    public event System.Action<float> SlidingViewProgressChange = _ => { }; 

    public enum Orientation
    {
        Horizontal,
        Vertical
    }

    [Header("SlidingView")]
    [SerializeField]
    protected SlidingViewStatus _status;
    [SerializeField]
    protected bool shotDownOnDeactivate;
    [SerializeField]
    protected bool deactivateOnDisable;
    
    public SlidingViewStatus startStatus;

    [Header("References")]
    [SerializeField]
    protected RectTransform rectTrans;

    /// <summary>
    /// These four fields act as one-shot Inspector buttons: OnValidate runs the matching call and
    /// then clears the flag.
    /// </summary>
    [Header("Editor")]
    [SerializeField]
    protected bool deactivateSuddenly;
    [SerializeField]
    protected bool activateSuddenly;
    [SerializeField]
    protected bool deactivate;
    [SerializeField]
    protected bool activate;

    [Header("Orientation")]
    public Orientation orientation;

    [Header("Parameters")]
    public float outAnchoredValue;
    /// <summary>
    /// Read only in Start, where they replace outAnchoredValue with the rect's full width or
    /// height. Positive wins when both are set.
    /// </summary>
    public bool setOutFullScreenPositive;
    public bool setOutFullScreenNegative;
    public float inAnchoredValue;

    /// <summary>
    /// smoothTime is roughly how many seconds SmoothDamp takes to reach the target, and maxSpeed
    /// caps the movement in units per second.
    /// </summary>
    public float smoothTimeIn = 0.1f;
    public float maxSpeedIn = 100000f;
    public float smoothTimeOut = 0.1f;
    public float maxSpeedOut = 100000f;

    private float newX;
    private float newY;
    /// <summary>
    /// SmoothDamp updates these velocities by ref each frame; there is one for each direction.
    /// </summary>
    private float velocityRefIn;
    private float velocityRefOut;

    /// <summary>
    /// Cleared only by Activate. Start applies startStatus only while this is still true.
    /// </summary>
    private bool firstActivation = true;

    [SerializeField]
    private float _progress;
    
    public SlidingViewStatus Status
    {
        get => _status;
        protected set
        {
            _status = value;
            OnSlidingViewStatusChange(_status);
            SlidingViewStatusChange(_status);
        }
    }

    public float Progress
    {
        get => _progress;
        set
        {
            _progress = value;
            SlidingViewProgressChange(_progress);
        }
    }

    protected void OnValidate()
    {
        if(rectTrans == null)
        {
            rectTrans = GetComponent<RectTransform>();
        }

        // OnValidate runs when Inspector values change, so each flag fires its call once and is
        // then reset.
        if (activateSuddenly)
        {
            Activate(suddenly: true);
            activateSuddenly = false;
        }

        if (deactivateSuddenly)
        {
            Deactivate(suddenly: true);
            deactivateSuddenly = false;
        }

        if (activate)
        {
            Activate();
            activate = false;
        }

        if (deactivate)
        {
            Deactivate();
            deactivate = false;
        }
    }

    protected void Awake()
    {
        // Always takes the RectTransform from this object, replacing any reference assigned in the
        // Inspector.
        rectTrans = GetComponent<RectTransform>();
    }

	private void OnDisable()
	{
        // Runs while the object is being disabled, so it snaps straight to the out position
        // without a coroutine.
        if (deactivateOnDisable)
        {
            Deactivate(suddenly: true);
        }
	}

	/// <summary>
	/// The full-screen out values are computed before the start status is applied, so a view
	/// that starts Deactive is placed the full width or height away.
	/// </summary>
	protected void Start()
    {
        if (setOutFullScreenPositive)
        {
            if(orientation == Orientation.Vertical)
                outAnchoredValue = this.rectTrans.rect.height;
            if (orientation == Orientation.Horizontal)
                outAnchoredValue = this.rectTrans.rect.width;
        }
        else if(setOutFullScreenNegative)
        {
            if (orientation == Orientation.Vertical)
                outAnchoredValue = -this.rectTrans.rect.height;
            if (orientation == Orientation.Horizontal)
                outAnchoredValue = -this.rectTrans.rect.width;
        }

        // This is false only if Activate ran before Start; in that case startStatus is not
        // applied.
        if (firstActivation)
        {
            if (startStatus == SlidingViewStatus.Active)
            {
                Activate(suddenly: true);
            }
            else if (startStatus == SlidingViewStatus.Deactive)
            {
                Deactivate(suddenly: true);
            }
        }
	}

    public override void Activate(bool suddenly = false)
    {
        base.Activate();
        if (suddenly)
        {
            StopAllCoroutines();
            // Passing through Activating before Active lets listeners see both phases, just as on
            // the animated path.
            Status = SlidingViewStatus.Activating;
            if (orientation == Orientation.Horizontal)
            {
                rectTrans.anchoredPosition = new Vector2(inAnchoredValue, rectTrans.anchoredPosition.y);
            }
            else if (orientation == Orientation.Vertical)
            {
                rectTrans.anchoredPosition = new Vector2(rectTrans.anchoredPosition.x, inAnchoredValue);
            }
            Status = SlidingViewStatus.Active;
        }
        else if (Status != SlidingViewStatus.Active && Status != SlidingViewStatus.Activating)
        {
            // Calls made during a slide-in are ignored. A call made during a slide-out replaces
            // that coroutine and starts from the current position.
            StopAllCoroutines();
            StartCoroutine(SlideIn());
        }
        firstActivation = false;
    }

    public override void Deactivate(bool suddenly = false)
    {
        if (suddenly)
        {
            StopAllCoroutines();
            Status = SlidingViewStatus.Deactivating;
            
            if (orientation == Orientation.Horizontal)
            {
                rectTrans.anchoredPosition = new Vector2(outAnchoredValue, rectTrans.anchoredPosition.y);
            }
            else if (orientation == Orientation.Vertical)
            {
                rectTrans.anchoredPosition = new Vector2(rectTrans.anchoredPosition.x, outAnchoredValue);
            }
            Status = SlidingViewStatus.Deactive;
            if (shotDownOnDeactivate)
            {
                base.Deactivate();
            }
        }
        else if (gameObject.activeSelf && Status != SlidingViewStatus.Deactive && Status != SlidingViewStatus.Deactivating)
        {
            // Starts only while the object is active, because coroutines cannot run on an inactive
            // one. Calls made during a slide-out leave the running coroutine in place.
            StopAllCoroutines();
            StartCoroutine(SlideOut());
        }
    }

    public override void Toggle()
    {
        if (Status == SlidingViewStatus.Active || Status == SlidingViewStatus.Activating)
        {
            Deactivate();
        }
        else if (Status == SlidingViewStatus.Deactive || Status == SlidingViewStatus.Deactivating)
        {
            Activate();
        }
    }

    protected virtual IEnumerator SlideIn()
    {
        Status = SlidingViewStatus.Activating;
        if (orientation == Orientation.Horizontal)
        {
            // Ends once the position is within 1 unit of the target, with no final snap. For
            // example, a target of 0 can leave the position at 0.8.
            while (Mathf.Abs(rectTrans.anchoredPosition.x - inAnchoredValue) > 1f)
            {
                newX = Mathf.SmoothDamp(rectTrans.anchoredPosition.x, inAnchoredValue, ref velocityRefIn, smoothTimeIn, maxSpeedIn);
                rectTrans.anchoredPosition = new Vector2(newX, rectTrans.anchoredPosition.y);
                // Updating Progress after each move makes SlidingViewProgressChange fire on every
                // frame of the slide.
                SetProgress();
                yield return null;
            }
        }
        else if (orientation == Orientation.Vertical)
        {
            while (Mathf.Abs(rectTrans.anchoredPosition.y - inAnchoredValue) > 1f)
            {
                newY = Mathf.SmoothDamp(rectTrans.anchoredPosition.y, inAnchoredValue, ref velocityRefIn, smoothTimeIn, maxSpeedIn);
                rectTrans.anchoredPosition = new Vector2(rectTrans.anchoredPosition.x, newY);
                SetProgress();
                yield return null;
            }
        }
        Status = SlidingViewStatus.Active;
    }

    protected virtual IEnumerator SlideOut()
    {
        Status = SlidingViewStatus.Deactivating;
        if (orientation == Orientation.Horizontal)
        {
            while (Mathf.Abs(rectTrans.anchoredPosition.x - outAnchoredValue) > 1f)
            {
                newX = Mathf.SmoothDamp(rectTrans.anchoredPosition.x, outAnchoredValue, ref velocityRefOut, smoothTimeOut, maxSpeedOut);
                rectTrans.anchoredPosition = new Vector2(newX, rectTrans.anchoredPosition.y);
                SetProgress();
                yield return null;
            }
        }
        else if (orientation == Orientation.Vertical)
        {
            while (Mathf.Abs(rectTrans.anchoredPosition.y - outAnchoredValue) > 1f)
            {
                newY = Mathf.SmoothDamp(rectTrans.anchoredPosition.y, outAnchoredValue, ref velocityRefOut, smoothTimeOut, maxSpeedOut);
                rectTrans.anchoredPosition = new Vector2(rectTrans.anchoredPosition.x, newY);
                SetProgress();
                yield return null;
            }
        }
        Status = SlidingViewStatus.Deactive;
        if (shotDownOnDeactivate)
        {
            base.Deactivate();
        }
    }

    /// <summary>
    /// The base version keeps Progress in step with the position at each phase change, and it runs
    /// before the listeners are notified.
    /// </summary>
    protected virtual void OnSlidingViewStatusChange(SlidingViewStatus status)
    {
        SetProgress();
    }

    protected void SetProgress()
    {
        switch (orientation)
        {
            case Orientation.Horizontal:
                {
                    // Progress is 0 at the out position and 1 at the in position, linear in
                    // between. With out -300 and in 0, a position of -75 gives (-75 + 300) / 300 =
                    // 0.75. Positions beyond either end give values below 0 or above 1, and equal
                    // in and out values make the float division return infinity or NaN.
                    float totalDistance = inAnchoredValue - outAnchoredValue;
                    Progress = (rectTrans.anchoredPosition.x - outAnchoredValue) / totalDistance;
                    break;
                }
            case Orientation.Vertical:
                {
                    float totalDistance = inAnchoredValue - outAnchoredValue;
                    Progress = (rectTrans.anchoredPosition.y - outAnchoredValue) / totalDistance;
                    break;
                }
        }
    }
}
