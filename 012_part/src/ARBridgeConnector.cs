/*
 * Hooks the static ArBridge up to whichever ArManager is main. It installs itself on Awake and, on
 * destroy, clears the slot only if it still holds it. Every query reads ArManager.main at the
 * moment it is called.
 */
using UnityEngine;

public class ArBridgeConnector : MonoBehaviour, IArBridgeImplementation
{
    private void Awake()
    {
        ArBridge.arBridgeImplementation = this;
    }
    private void OnDestroy()
    {
        if (ArBridge.arBridgeImplementation == this)
        {
            ArBridge.arBridgeImplementation = null;
        }
    }
    public Camera ActualArCamera
    {
        get
        {
            if (ArManager.main != null)
            {
                return ArManager.main.ArCamera;
            }
            else
            {
                return null;
            }
        }
    }
    public bool IsArStarted()
    {
        return (ArManager.main != null && ArManager.main.IsArStarted);
    }
    public void RegisterArStartedEvent(System.Action callback)
    {
        // Removing before adding keeps a callback subscribed once, even if it is registered
        // several times.
        ArManager.ArStart -= callback;
        ArManager.ArStart += callback;
    }
    public void DeregisterArStartedEvent(System.Action callback)
    {
        ArManager.ArStart -= callback;
    }
    public void AttachArLight(GameObject obj, Light light, float arLightCorrection = -1f)
    {
        // Reuses an ArLight already on the object; the default correction of -1 is passed through
        // unchanged.
        ArLight arl = obj.GetOrAddComponent<ArLight>();
        arl.Light = light;
        arl.arLightCorrection = arLightCorrection;
    }
}
