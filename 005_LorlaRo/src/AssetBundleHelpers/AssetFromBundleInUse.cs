using System;
using LorlaRo.Common;

namespace AssetBundleHelpers
{
    /// <summary>
    /// A loaded item and a coroutine that uses it; the item may be freed once no such pair is left.
    /// </summary>
    [Serializable]
    public class AssetFromBundleInUse
    {
        public AssetFromBundleObject assetFromBundleObject;
        public NestableCoroutine coroutine;

        public AssetFromBundleInUse(AssetFromBundleObject assetFromBundleObject, NestableCoroutine coroutine)
        {
            this.assetFromBundleObject = assetFromBundleObject;
            this.coroutine = coroutine;
        }
    }
}
