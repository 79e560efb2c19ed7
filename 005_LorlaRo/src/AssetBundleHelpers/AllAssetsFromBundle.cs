using System;
using UnityEngine;

namespace AssetBundleHelpers
{
    /// <summary>
    /// Every asset of a bundle, whatever its type; empty until loaded.
    /// </summary>
    [Serializable]
    public class AllAssetsFromBundle : AssetFromBundleObject
    {
        [SerializeField]
        UnityEngine.Object[] _allBundleAssets = new UnityEngine.Object[0];

        public UnityEngine.Object[] AllBundleAssets
        {
            set { _allBundleAssets = value; }
            get { return _allBundleAssets; }
        }

        public override void Dispose()
        {
            base.Dispose();
            AllBundleAssets = new UnityEngine.Object[0];
        }
    }
}
