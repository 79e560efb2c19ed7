/*
 * Activation states; each alias shares its value with Deactive, Activating or Deactivating.
 */
namespace LorlaRo.Common
{
    public enum ActivationStatus
    {
        Deactive,
        Active,
        Activating,
        Deactivating,
        Inactive = Deactive,
        ActivationRequest = Activating,
        DeactivationRequest = Deactivating
    }
}
