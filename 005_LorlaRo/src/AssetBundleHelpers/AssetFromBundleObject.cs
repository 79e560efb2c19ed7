using System;
using UnityEngine;

namespace AssetBundleHelpers
{
    /// <summary>
    /// Something loaded from a bundle for an asker; it reports the progress of its load and drops
    /// what it holds when disposed.
    /// </summary>
    [Serializable]
    public abstract class AssetFromBundleObject
    {
        AssetBundleRequest _assetBundleRequest;

        /// <summary>
        /// Progress of the running load, 0 before it has started.
        /// </summary>
        public float Progress
        {
            get { return _assetBundleRequest != null ? _assetBundleRequest.progress : 0; }
        }

        public void SetAsyncOperationReference(AssetBundleRequest assetBundleRequest)
        {
            _assetBundleRequest = assetBundleRequest;
        }

        public virtual void Dispose()
        {
            _assetBundleRequest = null;
        }
    }
}
