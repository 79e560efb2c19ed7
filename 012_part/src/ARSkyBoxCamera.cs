/*
 * Keeps this camera's field of view equal to the AR camera's. If AR has already started it copies
 * the value at once; otherwise it waits for ArStart, copies the value once and unsubscribes. The
 * started flag lets OnEnable repeat this check after Start has run, since OnDisable drops any
 * pending subscription.
 */
using UnityEngine;

public class ARSkyBoxCamera : MonoBehaviour
{
    public Camera camera;

    private bool started;

    private void OnEnable()
    {
        if (started && ArManager.main != null && ArManager.main.IsArStarted)
        {
            UpdateFieldOfView();
        }
        else if (started)
        {
            // Re-enabled before AR started: OnDisable dropped the subscription Start made.
            ArManager.ArStart += OnArStart;
        }
    }

    private void OnDisable()
    {
        ArManager.ArStart -= OnArStart;
    }

    private void Start()
    {
        if (ArManager.main != null && ArManager.main.IsArStarted)
        {
            UpdateFieldOfView();
        }
        else
        {
            ArManager.ArStart += OnArStart;
        }

        started = true;
    }

    protected virtual void OnArStart()
    {
        UpdateFieldOfView();
        ArManager.ArStart -= OnArStart;
    }

    private void UpdateFieldOfView()
    {
        camera.fieldOfView = ArManager.main.ArCamera.fieldOfView;
    }
}
