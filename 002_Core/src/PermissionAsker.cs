/*
 * Requests permissionsEnum through PermissionManager on Start and, if onEnable is set, on every
 * later enable; isStarted keeps OnEnable from asking before Start, which calls it itself.
 */
using UnityEngine;

public class PermissionAsker : MonoBehaviour
{
    public bool onStart = true;
    public bool onEnable;
    public PermissionsEnum permissionsEnum;

    private bool isStarted = false;

    private void OnEnable()
    {
        if (onEnable && isStarted)
        {
            PermissionManager.main.CheckAndAskPermissions(permissionsEnum, OnPermissionCallback);
        }
    }

    private void Start()
    {
        isStarted = true;
        if (onStart)
        {
            PermissionManager.main.CheckAndAskPermissions(permissionsEnum, OnPermissionCallback);
        }
        OnEnable();
    }

    protected virtual void OnPermissionCallback(bool ok)
    {
    }
}
