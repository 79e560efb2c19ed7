/*
 * Camera space manager for gyro-only AR. It registers itself as mainOnlyGyro before the base Awake
 * runs. In Init it sets the gyro camera pivot's transform as transformToMove before the base
 * initialisation.
 */
using UnityEngine;

public class OnlyGyroArCameraSpaceManager : ArCameraSpaceManager
{
    public static OnlyGyroArCameraSpaceManager mainOnlyGyro;

    [Header("ArFoundationArCameraSpaceManager")]
    [SerializeField]
    protected OnlyGyroArManager onlyGyroArManager;
    #region Public_Methods
    protected override void Awake()
    {
        mainOnlyGyro = this; 
        base.Awake();
    }
    public override void Init()
    {
        transformToMove = onlyGyroArManager.onlyGyroArCamera.arGyroCameraPivot.transform ;
        base.Init();
    }
    #endregion
}
