/*
 * Makes the follower track the AR camera: target is set at Start and again whenever the AR-started
 * event fires, and is cleared while AR is not running.
 */
using UnityEngine;

public class OverFollowARTarget : OverFollowATarget
{
    [Header("OverFollowARTarget")]
    public bool follorArCamera = true;

    protected override void Awake()
    {
        base.Awake();

        if (follorArCamera)
            ArBridge.RegisterArStartedEvent(OnArStart);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        ArBridge.DeregisterArStartedEvent(OnArStart);
    }

    protected override void Start()
    {
        base.Start();

        if (follorArCamera)
            SetTrans();
    }

    protected void OnArStart()
    {
        SetTrans();
    }

    void SetTrans()
    {
        // Clearing target makes the base LateUpdate stop moving this object.
        if (ArBridge.IsArStarted())
            target = ArBridge.ActualArCamera.transform;
        else
            target = null;
    }
}
