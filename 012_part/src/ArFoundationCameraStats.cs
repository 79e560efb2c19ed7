/*
 * Measures how fast the AR camera moves and turns, both per update and averaged over a sliding
 * time window. Activate subscribes to ArManager.ArCameraPoseUpdated. Each BeforeRender update
 * computes linear speed and angular speed from the change in local pose since the previous update,
 * then appends both to a time-stamped history. It drops entries older than timeRangeAverage
 * seconds and averages the rest. Deactivate clears the history and unsubscribes, and disabling the
 * component calls it.
 */
using LorlaRo.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ArFoundationCameraStats : MonoBehaviour
{
    public static ArFoundationCameraStats mainArFoundation;

    [SerializeField]
    private ActivationStatus status;

    [Header("Speed")]
    private float currentSpeed;
    private float currentAngleSpeed;
    private Vector3 lastPosition;
    private Quaternion lastRotation;
    private double lastTime;
    public float CurrentSpeed => currentSpeed;
    public float CurrentAngleSpeed => currentAngleSpeed;

    [Header("Averance")]
    private double timeRangeAverage = 1.0;
    public double TimeRangeAverage => timeRangeAverage;
    private LinkedList<KeyValuePair<double, Tuple<float, float>>> history = new LinkedList<KeyValuePair<double, Tuple<float, float>>>();
    private float inRangeAverageSpeed;
    private float inRangeAverageAngleSpeed;

    public float InTimeRangeAverageSpeed => inRangeAverageSpeed;
    public float InTimeRangeAverageAngleSpeed => inRangeAverageAngleSpeed;

    private void Awake()
    {
        status = ActivationStatus.Deactive;

        mainArFoundation = this;
    }

    public void OnDisable()
    {
        Deactivate();
    }

    public void Activate()
    {
        // Removing before adding keeps a repeated Activate from subscribing twice, which would
        // record every pose update twice.
        ArManager.ArCameraPoseUpdated -= OnArCameraPoseUpdated;
        ArManager.ArCameraPoseUpdated += OnArCameraPoseUpdated;

        status = ActivationStatus.Active;
    }

    public void Deactivate()
    {
        // A fresh list discards every stored sample, so the averages restart from the next pose
        // update.
        history = new LinkedList<KeyValuePair<double, Tuple<float, float>>>();

        ArManager.ArCameraPoseUpdated -= OnArCameraPoseUpdated;

        status = ActivationStatus.Deactive;
    }

    private void OnArCameraPoseUpdated(ARUpdatePoseType arUpdatePoseType)
    {
        if (arUpdatePoseType == ARUpdatePoseType.BeforeRender)
        {
            var time = Time.realtimeSinceStartupAsDouble;
            // Seconds since the previous BeforeRender update; for example, moving 0.05 m over 0.02
            // s gives a currentSpeed of 2.5 per second.
            var deltaTime = time - lastTime;

            currentSpeed = (ArManager.main.ArCamera.transform.localPosition - lastPosition).magnitude / (float)deltaTime;
            // Quaternion.Angle returns degrees, so this value is in degrees per second.
            currentAngleSpeed = Quaternion.Angle(lastRotation, ArManager.main.ArCamera.transform.localRotation) / (float)deltaTime;

            lastPosition = ArManager.main.ArCamera.transform.localPosition;
            lastRotation = ArManager.main.ArCamera.transform.localRotation;
            lastTime = time;

            history.AddLast(new KeyValuePair<double, Tuple<float, float>>(lastTime, new Tuple<float, float>(currentSpeed, currentAngleSpeed)));

            // Keeps only samples from the last timeRangeAverage seconds, 1 by default: with
            // lastTime 10.3, entries stamped before 9.3 are removed. The loop cannot empty the
            // list, because the entry just added has key lastTime, which is not below minTime, so
            // First and Average always have data.
            var minTime = lastTime - timeRangeAverage;
            while (history.First.Value.Key < minTime)
            {
                history.RemoveFirst();
            }

            // A plain mean over the kept samples, not weighted by the time each one covers.
            inRangeAverageSpeed = history.Average(entry => entry.Value.Item1);
            inRangeAverageAngleSpeed = history.Average(entry => entry.Value.Item2);
        }
    }
}
