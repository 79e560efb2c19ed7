/*
 * Places the main plane from the AR camera rather than from a tracked plane's pose. When the
 * status becomes Unsetted, the plane moves `defaultHeight` below the camera and that spot is
 * stored. When it becomes Setted, the plane jumps to `lastPlaneCenterPoint`.
 * PrepareAndStartDetection restarts a coroutine that waits three frames and then takes the most
 * recent tracked plane. It computes a point below the camera and calls SetNewDetectedPlane, which
 * stores the point before setting Setted.
 */
using System.Collections;
using LorlaRo.Common;
using LorlaRo.Core;
using UnityEngine;

public class LightApp_MainPlane : MainPlaneManager
{
    protected NestableCoroutine startDetectCoroutine;

    protected override void OnStatusChange(bool changed)
    {
        // Calls where the status did not change leave the transform untouched.
        if (changed)
        {
            switch (Status)
            {
                case MainPlaneStatus.WaitingForRelocalization:
                case MainPlaneStatus.GoingToBeSetted:
                    {
                        break;
                    }
                case MainPlaneStatus.Unsetted:
                    {
                        // For example, with the camera at y 1.6 and a `defaultHeight` of 1.5, the
                        // plane sits at y 0.1 directly under the camera.
                        if (ArManager.main != null && ArManager.main.ArCamera != null)
                        {
                            transform.position = ArManager.main.ArCamera.transform.position;
                            transform.position -= Vector3.up * defaultHeight;
                        }
                        tempPlaneCenterPoint = Vector3.zero;
                        // Storing the current spot means a later Setted status without a new start
                        // point returns the plane here.
                        lastPlaneCenterPoint = transform.position;
                        
                        break;
                    }
                case MainPlaneStatus.Setted:
                    {
                        transform.position = lastPlaneCenterPoint;
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }
    }

    public override void PrepareAndStartDetection()
    {
        // Stopping the previous run first keeps a single detection coroutine going; a repeated
        // call restarts the three-frame wait.
        if (startDetectCoroutine != null)
        {
            this.StopNestableCoroutine(startDetectCoroutine);
        }

        this.StartNestableCoroutine(PrepareAndStartDetectionCoroutine(), ref startDetectCoroutine);
    }

    protected IEnumerator PrepareAndStartDetectionCoroutine()
    {
        yield return null;
        yield return null;
        yield return null;
        // With no tracked planes, only an error is logged and the status stays as it was.
        if (TrackableManager.main != null && TrackableManager.main.PlanesCount != 0)
        {
            Status = MainPlaneStatus.GoingToBeSetted;
            // The center comes from the camera, not from the chosen plane; the plane handler is
            // passed along only for identification.
            Vector3 center = ArManager.main.ArCamera.transform.position;
            center -= Vector3.up * defaultHeight;
            // The highest index is the newest entry; with three planes, index 2 is used.
            SetNewDetectedPlane(TrackableManager.main.GetPlaneTrackableEventHandlers()[TrackableManager.main.PlanesCount - 1], center);
        }
        else
        {
            Debug.LogError("Why?");
        }
    }

    /// <summary>
    /// Status is set after lastPlaneCenterPoint, because the Setted handler reads
    /// that point.
    /// </summary>
    public virtual void SetNewDetectedPlane(TrackableEventHandler trackableEventHandler, Vector3 planeStartPoint, bool setStartPoint = true)
    {
        // With false, the previously stored point is kept and Setted moves the plane back to it.
        if (setStartPoint)
        {
            lastPlaneCenterPoint = planeStartPoint;
        }
        Status = MainPlaneStatus.Setted;
    }
}
