/*
 * Defines the result of an AR hit test and the abstract raycaster that produces it. ArHitResult
 * can only be set through its constructors; the parameterless one describes a miss. Subclasses
 * implement the single-hit and all-hits raycasts from a screen point, filtered by hit type. They
 * store the latest outcomes through the protected setters of LastArHitResult and LastArHitResults.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArHitResult
{
    public Vector3 Pos { get; private set; }

    public Quaternion Rot { get; private set; }

    public float Distance { get; private set; }

    public ArTrackableHitType ArTrackableHitType { get; private set; }

    public TrackableEventHandler TrackableEventHandler { get; private set; }

    public ArHitResult()
    {
        // A miss has infinite position and Distance, no hit type and no handler, so callers can
        // detect it from Distance or from ArTrackableHitType being None.
        Pos = Vector3.positiveInfinity;
        Rot = Quaternion.identity;
        Distance = Mathf.Infinity;
        ArTrackableHitType = ArTrackableHitType.None;
        TrackableEventHandler = null;
    }

    public ArHitResult(Vector3 pos, Quaternion rot, float distance, ArTrackableHitType arTrackableHitType, TrackableEventHandler handler)
    {
        Pos = pos;
        Rot = rot;
        Distance = distance;
        ArTrackableHitType = arTrackableHitType;
        TrackableEventHandler = handler;
    }
}

public abstract class ArRaycaster : MonoBehaviour
{
    [Header("ArHitResult")]
    protected ArHitResult _lastArHitResult;

    protected List<ArHitResult> _lastArHitResults;

    public abstract bool Rayacast(Vector2 screenPoint, ArTrackableHitType arTrackableType, out ArHitResult arHitResult, bool forceTrackableHandleCreation = false, TrackableEventHandler trackableToHit = null);

    public abstract bool RayacastAll(Vector2 screenPoint, ArTrackableHitType arTrackableType, out List<ArHitResult> arHitResults, bool forceTrackableHandleCreation = false);

    public ArHitResult LastArHitResult
    {
        get => _lastArHitResult;
        protected set => _lastArHitResult = value;
    }

    public List<ArHitResult> LastArHitResults
    {
        get => _lastArHitResults;
        protected set => _lastArHitResults = value;
    }
}
