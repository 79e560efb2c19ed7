/*
 * Choices for when asset bundle disuse is reported without an explicit call.
 */
namespace AssetBundleHelpers
{
    public enum AutomaticallyNotifyAssetBundleDisuseMode
    {
        NotAutomatically,
        NoAssetOnLoad,
        NoAssetInUse
    }
}
