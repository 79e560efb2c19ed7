/*
 * Statuses for a request asking whether an asset bundle is available.
 */
namespace AssetBundleHelpers
{
    public enum AssetBundleAskStatus
    {
        BundleUnavailable,
        Waiting,
        BundleAvailable
    }
}
