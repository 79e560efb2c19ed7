/*
 * Points world-space canvases at the AR camera. SelderexArWorldCanvas sets it once on Start.
 * WorldCanvasArCameraUpdater sets it on Start from a Camera under ArManager.main.ArCamera, then
 * follows ArManager.ArCameraChanged and ignores null cameras.
 */
using UnityEngine;
using LorlaRo.Core;

public class SelderexArWorldCanvas : MonoBehaviour
{
    private void Start()
    {
        GetComponent<Canvas>().worldCamera = ArManager.main.ArCamera;
    }
}
public class WorldCanvasArCameraUpdater : MonoBehaviour
{
    [SerializeField] Canvas canvas;
    void OnValidate()
    {
        if (canvas == null)
        {
            canvas = GetComponent<Canvas>();
        }
    }
    void Awake()
    {
        if (canvas == null)
        {
            canvas = GetComponent<Canvas>();
        }
        ArManager.ArCameraChanged += OnArCameraChange;
    }
    void OnDestroy()
    {
        ArManager.ArCameraChanged -= OnArCameraChange;
    }
    void Start()
    {
        if (ArManager.main != null)
        {
            if (ArManager.main.ArCamera != null)
            {
                canvas.worldCamera = ArManager.main.ArCamera.GetComponentInChildren<Camera>();
            }
        }
    }
    void OnArCameraChange(Camera arCamera)
    {
        if (arCamera != null)
        {
            canvas.worldCamera = arCamera;
        }
    }
}
