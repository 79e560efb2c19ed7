/*
 * Switches the touch movement and touch rotation components on and off by activating or
 * deactivating their GameObjects, and reports each one's state from activeSelf. Activating the
 * rotation object makes ArCameraScreenTouchBehaviour subscribe to touch events in its OnEnable.
 * Only placement changes raise IsEnvPlacementEnabledChanged, which passes the state read after
 * SetActive.
 */
using UnityEngine;

public class OverInputAndControllerControlCenter : MonoBehaviour
{
    public static OverInputAndControllerControlCenter main;

    public event System.Action<bool> IsEnvPlacementEnabledChanged = x => { };

    [Header("Touch Movement")]
    [SerializeField] protected SelderexExperiencePlayerMovement touchPlayerMovement;

    [Header("Touch Rotation")]
    [SerializeField] protected ArCameraScreenTouchBehaviour touchPlayerRotation;

    public bool IsEnvPlacementEnabled => touchPlayerMovement.gameObject.activeSelf;
    public bool IsTouchRotationEnabled => touchPlayerRotation.gameObject.activeSelf;

    protected void Awake()
    {
        main = this;
    }

    public virtual void ActivateArCameraScreenTouchRotation()
    {
        touchPlayerRotation.gameObject.SetActive(true);
    }

    public virtual void DeactivateArCameraScreenTouchRotation()
    {
        touchPlayerRotation.gameObject.SetActive(false);
    }

    public virtual void ActivateEnvironmentPlacement()
    {
        touchPlayerMovement.gameObject.SetActive(true);
        IsEnvPlacementEnabledChanged(IsEnvPlacementEnabled);
    }

    public virtual void DeactivateEnvironmentPlacement()
    {
        touchPlayerMovement.gameObject.SetActive(false);
        IsEnvPlacementEnabledChanged(IsEnvPlacementEnabled);
    }
}
