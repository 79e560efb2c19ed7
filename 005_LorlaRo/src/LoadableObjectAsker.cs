using System;
using UnityEngine;
using UnityEngine.Video;

/// <summary>
/// Component that claims a LoadableObject for as long as it lives and forwards its status changes.
/// </summary>
public class LoadableObjectAsker : MonoBehaviour
{

    [Header("LoadableObjectAsker")]
    public LoadableObjectsManager loadableObjectsManager;

    /// <summary>
    /// Event invoked from LoadableObject with new status
    /// </summary>
    public event Action<LoadableObjectStatus> OnLoadableObjectStatusChangedEvent = delegate (LoadableObjectStatus a) { };

    [SerializeField]
    protected LoadableObject _loadableObject;
    public LoadableObject LoadableObject { get { return _loadableObject; } set { _loadableObject = value; } }

    /// <summary>
    /// Send notification to LoadableObject
    /// then LoadableObject will destroy self if not askers
    /// </summary>
    protected void OnDestroy()
    {
        // Destroying the asker releases its claim, so an asset stays loaded only while some asker
        // component exists.
        LoadableObjectNoLongerNeeded();
    }

    /// <summary>
    /// ask for a loadable object
    /// </summary>
    public void AskForALoadableObject()
    {
        LoadableObject newLoadableObject = loadableObjectsManager.GetLoadableObject(this);
        // The manager returns the shared instance for this Id; adopting it lets all askers of one
        // Id watch the same object.
        if (newLoadableObject.Id == LoadableObject.Id) LoadableObject = newLoadableObject;
        else newLoadableObject.RemoveAsker(this);
        // An object that had already finished raises no further event, so the current final status
        // is passed on here at once.
        if (LoadableObject.Status == LoadableObjectStatus.Loaded || LoadableObject.Status == LoadableObjectStatus.Error) OnLoadableObjectStatusChanged(LoadableObject.Status);
    }
    public void AskForALoadableObject(LoadableObject loadableObject)
    {
        if (LoadableObject != null && LoadableObject.ContainsAsker(this) && LoadableObject.Id != loadableObject.Id) LoadableObjectNoLongerNeeded();
        LoadableObject = loadableObject;
        AskForALoadableObject();
    }

    /// <summary>
    /// receiver of LoadableObject status change
    /// </summary>
    /// <param name="loadableObjectStatus"></param>
    public virtual void OnLoadableObjectStatusChanged(LoadableObjectStatus loadableObjectStatus)
    {
        OnLoadableObjectStatusChangedEvent.Invoke(loadableObjectStatus);
    }

    /// <summary>
    /// notify LoadableObject, this object become dismiss for askers count
    /// </summary>
    public void LoadableObjectNoLongerNeeded()
    {
        // Clears the reference afterwards so a second call, such as the one from OnDestroy, does
        // nothing.
        if (loadableObjectsManager != null) loadableObjectsManager.NotifyLoadableObjectDisuse(this);
        LoadableObject = null;
    }
}
