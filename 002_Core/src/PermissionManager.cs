/*
 * Scene-persistent singleton that runs permission checks as coroutines. CheckAndAskPermissions
 * starts a coroutine that sets someOneAsking and, before its first yield, reports true through the
 * local OnPermissionResult. That function clears the flag and invokes the callback, after which
 * the coroutine waits five seconds. Unity runs a coroutine synchronously up to its first yield, so
 * the callback fires before CheckAndAskPermissions returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class PermissionManager : MonoBehaviour
{
    public static PermissionManager main;
    [SerializeField] protected bool someOneAsking;
    public bool IsSomeOneAsking { get => someOneAsking; }
    protected void Awake()
    {
        if (main == null)
        {
            main = this;
            // DontDestroyOnLoad applies only to root objects, so the manager is detached from any
            // parent first.
            transform.SetParent(null); ;
            DontDestroyOnLoad(this);
        }
        else
        {
            // A later duplicate destroys its whole GameObject and returns before touching
            // someOneAsking.
            Destroy(gameObject);
            return;
        }
        someOneAsking = false;
    }
    private void OnDestroy()
    {
        // Only the registered instance clears the static reference, so destroying a duplicate
        // leaves main intact.
        if (main == this)
        {
            main = null;
        }
    }
    public void CheckAndAskPermissions(PermissionsEnum permission, Action<bool> permissionCallback, bool isSoftAsk = false)
    {
        StartCoroutine(CheckAndAskPermissionsCoroutine(permission, permissionCallback, true, isSoftAsk));
    }
    protected IEnumerator CheckAndAskPermissionsCoroutine(PermissionsEnum permission, Action<bool> permissionCallback, bool neededToContinue = true, bool softAsk = false)
    {
        someOneAsking = true;

        OnPermissionResult(true);// If we have legacy permission to continue

        Debug.Log("HasPermisison ALEX 2 softAsk " + softAsk);


        yield return new WaitForSeconds(5);

        void OnPermissionResult(bool result, bool showMessege = true)
        {
            // A false result shows a message when showMessege is set; in every case the flag is
            // cleared and the callback is called.
            if (!result)
            {
                if (showMessege)
                    ShowMessage(permission, neededToContinue);
            }
            someOneAsking = false;
            permissionCallback(result);
        }
    }

    public bool HasPermisison(PermissionsEnum permission)
    {
        Debug.Log("HasPermisison " + permission);
        return true;
    }
    protected string GetPermissionString(PermissionsEnum permission)
    {
        return "";
    }
    protected UnityEngine.UserAuthorization GetPermissionAuthorization(PermissionsEnum permission)
    {
        return default(UnityEngine.UserAuthorization);
    }

    protected string PermissionsEnumToReadableString(PermissionsEnum permissionsEnum)
    {
        switch (permissionsEnum)
        {
            case PermissionsEnum.Camera:
                return "Camera";
            case PermissionsEnum.Microphone:
                return "Microphone";
            case PermissionsEnum.FineLocation:
                return "Location";
            case PermissionsEnum.CoarseLocation:
                return "Location";
            case PermissionsEnum.ExternalStorageRead:
                // On Android API level 33 and above, both storage permissions report the
                // media-images name; below that level, the legacy storage names are used.
                if (AndroidHelper.GetSDKInt() < 33)
                    return "Read Storage";
                return "Read Media Images";
            case PermissionsEnum.ExternalStorageWrite:
                if (AndroidHelper.GetSDKInt() < 33)
                    return "Write Storage";
                return "Read Media Images";
            case PermissionsEnum.MediaImages:
                return "Read Media Images";
            case PermissionsEnum.MediaVideo:
                return "Read Media Video";
        }
        // Values without a case yield an empty string.
        return "";
    }
    protected void ShowMessage(PermissionsEnum permission, bool neededToContinue)
    {

        if (neededToContinue)
        {
            string permissionEssential = "You neeed to accept " + PermissionsEnumToReadableString(permission) + " permission to continue";
            if (permission == PermissionsEnum.FineLocation)
            {
                permissionEssential = (PermissionsEnumToReadableString(permission) + " permission is required to track the position of the device and perform geolocated experiences!");
            }
        }
    }
}
