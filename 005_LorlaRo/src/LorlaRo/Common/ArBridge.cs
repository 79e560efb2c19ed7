using System;
using UnityEngine;

/// <summary>
/// Static door to the AR layer. The AR system sets arBridgeImplementation when it starts; until
/// then every call is inert: no camera, AR not started, registrations dropped.
/// </summary>
public static class ArBridge
{
    public static IArBridgeImplementation arBridgeImplementation;

    public static Camera ActualArCamera
    {
        get
        {
            if (arBridgeImplementation != null)
            {
                return arBridgeImplementation.ActualArCamera;
            }
            return null;
        }
    }

    public static bool IsArStarted()
    {
        return arBridgeImplementation != null && arBridgeImplementation.IsArStarted();
    }

    public static void RegisterArStartedEvent(Action callback)
    {
        if (arBridgeImplementation != null)
        {
            arBridgeImplementation.RegisterArStartedEvent(callback);
        }
    }

    public static void DeregisterArStartedEvent(Action callback)
    {
        if (arBridgeImplementation != null)
        {
            arBridgeImplementation.DeregisterArStartedEvent(callback);
        }
    }

    public static void AttachArLight(GameObject obj, Light light, float arLightCorrection = -1f)
    {
        if (arBridgeImplementation != null)
        {
            arBridgeImplementation.AttachArLight(obj, light, arLightCorrection);
        }
    }
}
