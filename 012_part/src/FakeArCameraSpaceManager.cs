/*
 * Fake-AR version of the camera space manager. It registers itself as the static mainFakeAr
 * instance, and on Init it makes the fake camera's pivot the transform the base class moves.
 */
using UnityEngine;

public class FakeArCameraSpaceManager : ArCameraSpaceManager
{
    public static FakeArCameraSpaceManager mainFakeAr;

    [Header("ArFoundationArCameraSpaceManager")]
    [SerializeField]
    protected FakeArManager fakeArManager;

    protected override void Awake()
    {
        FakeArCameraSpaceManager.mainFakeAr = this;
        base.Awake();
    }

    protected void Update()
    {
    }

    public override void Init()
    {
        transformToMove = fakeArManager.fakeArCamera.fakeArCameraPivot.transform;
        base.Init();
    }
}
