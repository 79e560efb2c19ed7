/*
 * Coordinates a teleport to a SelderexTeleportPoint through OverInputAndControllerManager.
 * TeleportTo checks permission, ends any teleport in progress, raises GoingToTeleport and starts a
 * coroutine. Unless the teleport is sudden, the coroutine waits teleportOffsetTime, then checks
 * permission again, raises TeleportStarted and asks the manager to move. The manager's
 * ForcedPositionReached event, subscribed only while a teleport is active, triggers TeleportEnded,
 * and lastTeleportPoint carries the destination between these steps.
 */
using System;
using System.Collections;
using UnityEngine;

public class SelderexTeleporter : MonoBehaviour
{
    public static SelderexTeleporter main;

    [Header("SelderexTeleporter")]
    public float teleportOffsetTime = .2f;

    /// <summary>
    /// The events start with empty handlers so they can be raised without null checks.
    /// </summary>
    public event Action<SelderexTeleportPoint> GoingToTeleport = (SelderexTeleportPoint r) => { };

    /// <summary>
    /// This event must be called when a TP has started. Once completed, TeleportEnded must be called
    /// </summary>
    public event Action<SelderexTeleportPoint> TeleportStarted = (SelderexTeleportPoint r) => { };
    /// <summary>
    /// This event must be called when a TP is completed. Otherwise the user will not be able to do new TPs
    /// </summary>
    public event Action<SelderexTeleportPoint> TeleportEnded = (SelderexTeleportPoint r) => { };

    [Header("Random")]
    public float randomDefaultRadius = 3f;

    protected SelderexTeleportPoint lastTeleportPoint;

    /// <summary>
    /// The instance that woke most recently becomes main; OnDestroy clears main only if it still
    /// points to this instance.
    /// </summary>
    protected void Awake()
    {
        main = this;
    }

    protected void OnDestroy()
    {
        if (main == this)
        {
            main = null;
        }
    }

    protected void Start()
    {
    }

    public void TeleportToSimple(SelderexTeleportPoint travelPortalTeleportPoint)
    {
        TeleportTo(travelPortalTeleportPoint);
    }

    public virtual void TeleportTo(SelderexTeleportPoint travelPortalTeleportPoint, bool suddenly = false, bool setRot = false)
    {
        if (!OverInputAndControllerManager.main.CanTeleport)
        {
            return;
        }

        // Unsubscribing before raising TeleportEnded keeps the old teleport's arrival from also
        // ending the new one.
        if (OverInputAndControllerManager.main.IsTeleporting)
        {
            // Force end of current TP
            OverInputAndControllerManager.ForcedPositionReached -= OnPositionReached;
            TeleportEnded(lastTeleportPoint);
        }

        GoingToTeleport(travelPortalTeleportPoint);

        StartCoroutine(WaitAndTeleport(travelPortalTeleportPoint, suddenly, setRot));
    }

    IEnumerator WaitAndTeleport(SelderexTeleportPoint travelPortalTeleportPoint, bool suddenly = false, bool setRot = false)
    {
        if (!suddenly)
        {
            yield return new WaitForSeconds(teleportOffsetTime);
        }

        // Here lastTeleportPoint still holds the previous destination, so TeleportEnded reports
        // that point and not travelPortalTeleportPoint.
        if (!OverInputAndControllerManager.main.CanTeleport)
        {
            // We had anticipated the TP
            TeleportEnded(lastTeleportPoint);

            yield break;
        }
        OverInputAndControllerManager.ForcedPositionReached += OnPositionReached;
        lastTeleportPoint = travelPortalTeleportPoint;
        TeleportStarted(travelPortalTeleportPoint);

        // Only a sudden teleport can apply TargetRot; a delayed teleport with setRot set ignores
        // rotation.
        if (setRot && suddenly)
        {
            OverInputAndControllerManager.main.ForceMoveAndRotateSuddenly(travelPortalTeleportPoint.TargetPos, travelPortalTeleportPoint.TargetRot);
        }
        else
        {
            OverInputAndControllerManager.main.TeleportTo(travelPortalTeleportPoint.TargetPos, suddenly);
        }
    }

    /// <summary>
    /// The handler removes itself, so each ForcedPositionReached ends at most one teleport.
    /// </summary>
    protected void OnPositionReached()
    {
        OverInputAndControllerManager.ForcedPositionReached -= OnPositionReached;
        TeleportEnded(lastTeleportPoint);
    }
}
