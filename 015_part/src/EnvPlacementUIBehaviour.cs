/*
 * Shows a render texture in a raw image during environment placement, fades the view out while a
 * single touch is held and back in when it ends, and ends placement through the control center
 * when the button is pressed. Touch handlers are added in Start and removed in OnDestroy.
 */
using LorlaRo.Common;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class EnvPlacementUIBehaviour : MonoBehaviour
{
    public RawImage rawImage;
    public Button confirmButton;
    public CanvasFadeView fadeView;
    
    void Start()
    {
        confirmButton.onClick.AddListener(Confirm);
        TouchManager.OneTouchEnter += OnOneTouchEnter;
        TouchManager.OneTouchExit += OnOneTouchExit;
    }

    void OnDestroy()
    {
        // The touch events are reached through the type, so without this removal they would keep
        // calling a destroyed object.
        TouchManager.OneTouchEnter -= OnOneTouchEnter;
        TouchManager.OneTouchExit -= OnOneTouchExit;
    }

    void OnOneTouchEnter(Vector2 new0)
    {
        // Skips when already fading out or hidden, so a repeated touch does not restart the fade.
        if(fadeView.Status == FadeViewStatus.Deactivating || fadeView.Status == FadeViewStatus.Deactive)
            return;
        fadeView.Deactivate(false);
    }

    void OnOneTouchExit(Vector2 new0)
    {
        if(fadeView.Status == FadeViewStatus.Activating || fadeView.Status == FadeViewStatus.Active)
            return;
        fadeView.Activate(false);
    }

    public void SetRenderTexture(ref RenderTexture renderTexture)
    {
        rawImage.texture = renderTexture;
    }
    
    public void Confirm()
    {
        OverInputAndControllerControlCenter.main.DeactivateEnvironmentPlacement();
    }
}
