/*
 * A trackable for the fake AR system that needs no detection. It can report itself found as soon
 * as it starts and uses a fixed id and name. It registers with FakeTrackableManager only while
 * that is the current main manager.
 */
using UnityEngine;
using UnityEngine.Events;

public class FakeArTrackableEventHandler : TrackableEventHandler
{
    [Header("OnlyGyroTrackableEventHandler")]
    public bool setFoundOnStart = true;

    #region UNITY_METHODS

    /// <summary>
    /// Start this instance. If setFoundOnStart is true calls OnTrackableFound().
    /// </summary>
    private void Start()
    {
        base.Start();

        if (setFoundOnStart)
        {
            OnTrackableFound();
        }
    }
    #endregion
    #region TRACKABLE_LIFECYCLE

    public override void DestroyTrackableEventHandler()
    {
        Destroy(gameObject);
    }
    #endregion
    #region PROTECTED_METHODS

    protected override string GetTrackableId()
    {
        return "FakeArTrackableEventHandler";
    }
    protected override string GetTrackableName()
    {
        return "FakeArTrackableEventHandler";
    }
    protected override Vector2 GetTrackableSize()
    {
        // Size comes from the local x and z scale; for example, a scale of (2, 1, 3) gives (2, 3),
        // and y is ignored.
        return new Vector2(transform.localScale.x, transform.localScale.z);
    }
    protected override void RegisterToTrackableArSystemEvents()
    {
        if(FakeTrackableManager.MainFake != null)
        {
            FakeTrackableManager.MainFake.RegisterTrackableEventHandler(this);
        }
       
    }
    protected override void UnregisterToTrackableArSystemEvents()
    {
        if (FakeTrackableManager.MainFake != null)
        {
            FakeTrackableManager.MainFake.UnregisterTrackableEventHandler(this);
        }
    }
    #endregion
}
