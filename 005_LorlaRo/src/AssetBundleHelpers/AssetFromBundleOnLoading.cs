using System;
using LorlaRo.Common;

namespace AssetBundleHelpers
{
    /// <summary>
    /// An item being loaded and the coroutine that loads it, which later askers of the same item wait on.
    /// </summary>
    [Serializable]
    public class AssetFromBundleOnLoading
    {
        public AssetFromBundleObject assetFromBundleObject;
        public NestableCoroutine coroutine;

        public AssetFromBundleOnLoading(AssetFromBundleObject assetFromBundleObject, NestableCoroutine coroutine)
        {
            this.assetFromBundleObject = assetFromBundleObject;
            this.coroutine = coroutine;
        }
    }
}
