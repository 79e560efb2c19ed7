/*
 * Whether an asset loads asynchronously or immediately, at once.
 */
namespace AssetBundleHelpers
{
    public enum LoadAssetMode
    {
        Async,
        Suddenly
    }
}
