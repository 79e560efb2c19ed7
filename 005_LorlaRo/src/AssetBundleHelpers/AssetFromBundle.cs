using System;
using UnityEngine;

namespace AssetBundleHelpers
{
    /// <summary>
    /// One asset of a bundle, asked by name.
    /// </summary>
    [Serializable]
    public class AssetFromBundle<T> : AssetFromBundleObject where T : UnityEngine.Object
    {
        [SerializeField]
        string _name;

        [SerializeField]
        T _asset;

        public string Name
        {
            get { return _name; }
        }

        public T Asset
        {
            set { _asset = value; }
            get { return _asset; }
        }

        public AssetFromBundle(string name)
        {
            _name = name;
        }

        /// <summary>
        /// Null when the object loaded is not a T.
        /// </summary>
        public T CastAsset(UnityEngine.Object asset)
        {
            return asset as T;
        }

        public override void Dispose()
        {
            base.Dispose();
            Asset = null;
        }
    }
}
