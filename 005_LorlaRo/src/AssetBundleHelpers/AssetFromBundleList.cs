using System;
using System.Collections.Generic;
using UnityEngine;

namespace AssetBundleHelpers
{
    /// <summary>
    /// Every asset of type T in a bundle, each as an AssetFromBundle named after its asset.
    /// </summary>
    [Serializable]
    public class AssetFromBundleList<T> : AssetFromBundleObject where T : UnityEngine.Object
    {
        [SerializeField]
        List<AssetFromBundle<T>> _assetsFromBundle = new List<AssetFromBundle<T>>();

        public List<AssetFromBundle<T>> AssetsFromBundle
        {
            get { return _assetsFromBundle; }
        }

        /// <summary>
        /// Replaces the list with the objects that are a T; null leaves it empty.
        /// </summary>
        public void SetAsset(UnityEngine.Object[] assets)
        {
            _assetsFromBundle.Clear();

            if (assets == null)
            {
                return;
            }

            foreach (UnityEngine.Object asset in assets)
            {
                T typedAsset = asset as T;

                if (typedAsset != null)
                {
                    AssetFromBundle<T> assetFromBundle = new AssetFromBundle<T>(typedAsset.name);
                    assetFromBundle.Asset = typedAsset;
                    _assetsFromBundle.Add(assetFromBundle);
                }
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            _assetsFromBundle.Clear();
        }
    }
}
