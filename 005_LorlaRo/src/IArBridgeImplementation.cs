/*
 * Contract for an AR layer: start status and event, the AR camera, and light attachment.
 */
using UnityEngine;

public interface IArBridgeImplementation
{
    bool IsArStarted();
    void RegisterArStartedEvent(System.Action callback);
    void DeregisterArStartedEvent(System.Action callback);

    Camera ActualArCamera { get; }

    void AttachArLight(GameObject obj, Light light, float arLightCorrection = -1f);
}
