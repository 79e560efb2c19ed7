/*
 * Points a RotationUpdater at the AR camera. transToLook is set to ArManager.main's camera in
 * Start if a manager exists, and again whenever ArStart fires; it is cleared if no manager exists
 * then.
 */
using UnityEngine;

public class FollowArCameraRotator : RotationUpdater
{
    private void Awake()
    {
        ArManager.ArStart += OnArStart;
    }
    
    private void OnDestroy()
    {
        ArManager.ArStart -= OnArStart;
    }
    
    private void Start()
    {
        if (ArManager.main != null)
        {
            SetTrans();
        }
    }

    protected void OnArStart()
    {
        SetTrans();
    }

    private void SetTrans()
    {
        if (ArManager.main != null)
            transToLook = ArManager.main.ArCamera.transform;
        else
            transToLook = null;
    }
}
