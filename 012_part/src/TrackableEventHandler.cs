/*
 * Base for components that follow one AR trackable. Subclasses supply its id, name and size,
 * register with their AR system in Start and unregister in OnDestroy. When tracking changes they
 * call OnTrackableFound or OnTrackableLost, which record the status, show or hide the child
 * renderers, colliders and canvases, and raise the matching event. The object's own renderer,
 * collider and canvas are kept off unless ShowMarker is set. If the AR manager asks for it, the
 * object is detached and kept across scene loads. This happens in Awake, or when AR starts if no
 * manager exists yet. The setFound and setLost checkboxes let the editor simulate tracking.
 */
using UnityEngine;
using UnityEngine.UI;

public delegate void TrackableEventDelegate(TrackableEventHandler trackableEventHandler);

public abstract class TrackableEventHandler : MonoBehaviour
{
    /// <summary>
    /// Events start with an empty handler, so they can be raised without a null check.
    /// </summary>
    public event TrackableEventDelegate TrackableFound = q => { };

    public event TrackableEventDelegate TrackableLost = q => { };

    public event System.Action<bool> ChildVisibilityUpdated = q => { };

    [Header("Marker Options")]
    [SerializeField]
    private bool showMarker = false;

    [Header("Status")]
    [SerializeField]
    protected ARTrackableStatus _trackableStatus;

    [Header("Type")]
    [SerializeField]
    protected ArTrackableType _type;

    [Header("Editor")]
    public bool setFound = false;

    public bool setLost = false;

    [SerializeField]
    public bool ShowMarker
    {
        get { return showMarker; }
        set
        {
            showMarker = value;
            // Changing the flag reapplies visibility at once, but only for a Found or Lost status;
            // any other status leaves the components as they are.
            OnShowMarkerChange();
        }
    }

    [SerializeField]
    public string TrackableId
    {
        get
        {
            return GetTrackableId();
        }
    }

    [SerializeField]
    public string TrackableName
    {
        get
        {
            return GetTrackableName();
        }
    }

    public Vector2 Size
    {
        get
        {
            return GetTrackableSize();
        }
    }

    public ARTrackableStatus TrackableStatus { get => _trackableStatus; protected set => _trackableStatus = value; }
    public ArTrackableType ArTrackableType { get => _type; protected set => _type = value; }

    protected abstract void RegisterToTrackableArSystemEvents();

    protected abstract void UnregisterToTrackableArSystemEvents();

    protected abstract string GetTrackableName();

    protected abstract string GetTrackableId();

    protected abstract Vector2 GetTrackableSize();

    public abstract void DestroyTrackableEventHandler();

    protected virtual void OnValidate()
    {
        if (setFound)
        {
            OnTrackableFound();
            setFound = false;
        }

        if (setLost)
        {
            OnTrackableLost();
            setLost = false;
        }
    }

    protected virtual void Awake()
    {
        // With no manager yet, the scene-persistence choice is deferred to OnArStart; the
        // subscription is removed in OnDestroy.
        if (ArManager.main != null)
        {
            if (ArManager.main.dontDestroyOnLoadTrackable)
            {
                transform.SetParent(null);
                DontDestroyOnLoad(this);
            }
        }
        else
        {
            ArManager.ArStart += OnArStart;
        }
    }

    protected virtual void OnDestroy()
    {
        // DestroyTrackableEventHandler is skipped once the status is Dead.
        if (TrackableStatus != ARTrackableStatus.Dead)
        {
            DestroyTrackableEventHandler();
        }

        ArManager.ArStart -= OnArStart;
        UnregisterToTrackableArSystemEvents();
    }

    protected virtual void Start()
    {
        RegisterToTrackableArSystemEvents();
    }

    protected void OnArStart()
    {
        if (ArManager.main.dontDestroyOnLoadTrackable)
        {
            transform.SetParent(null);
            DontDestroyOnLoad(this);
        }
    }

    protected void OnShowMarkerChange()
    {
        if (TrackableStatus == ARTrackableStatus.Found)
        {
            SetVisibility(true);
        }
        else if (TrackableStatus == ARTrackableStatus.Lost)
        {
            SetVisibility(false);
        }
    }

    protected virtual void OnTrackableFound()
    {
        TrackableStatus = ARTrackableStatus.Found;

        SetVisibility(true);

        TrackableFound(this);
    }

    protected virtual void OnTrackableLost()
    {
        TrackableStatus = ARTrackableStatus.Lost;

        SetVisibility(false);

        TrackableLost(this);
    }

    public void UpdateVisibility()
    {
        // Reapplies the current status: anything other than Found hides the content.
        SetVisibility(TrackableStatus == ARTrackableStatus.Found);
    }

    protected void SetVisibility(bool isVisible)
    {
        // Enable rendering:

        Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
        Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);
        Canvas[] canvasComponents = GetComponentsInChildren<Canvas>(true);

        var mainRenderer = GetComponent<Renderer>();

        // With ShowMarker, every renderer follows isVisible. Without it, child renderers follow
        // isVisible while the object's own renderer is forced off. For example, with ShowMarker
        // false and isVisible true, children show and the object's own renderer stays hidden.
        foreach (Renderer component in rendererComponents)
        {
            if (ShowMarker)
                component.enabled = isVisible;
            else if (component != mainRenderer)
                component.enabled = isVisible;
            else if (component != null)
                component.enabled = false;
        }

        var mainCollider = GetComponent<Collider>();

        foreach (Collider component in colliderComponents)
        {
            if (ShowMarker)
                component.enabled = isVisible;
            else if (component != mainCollider)
                component.enabled = isVisible;
            else if (component != null)
                component.enabled = false;
        }

        var mainCanvas = GetComponent<Canvas>();

        foreach (Canvas component in canvasComponents)
        {
            if (ShowMarker)
                component.enabled = isVisible;
            else if (component != mainCanvas)
                component.enabled = isVisible;
            else if (component != null)
                component.enabled = false;

            // Each enabled CanvasScaler is switched off and on again, which runs its disable and
            // enable handling once more.
            var scaler = component.GetComponent<CanvasScaler>();
            if (scaler != null && scaler.enabled)
            {
                scaler.enabled = false;
                scaler.enabled = true;
            }
        }

        // Raised after all components are updated, with the requested visibility even when
        // ShowMarker kept the object's own parts off.
        ChildVisibilityUpdated(isVisible);
    }
}
