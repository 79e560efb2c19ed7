// Stand-in for the Addressables package's UnityEngine.AddressableAssets: AssetReference and
// AssetReferenceT<T>. The address (the GUID) is looked up with Resources.Load, so an asset the host
// registers or places under Resources/ at that path is found.
using System;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.AddressableAssets
{
    /// <summary>A serializable reference to an addressable asset by GUID.</summary>
    [Serializable]
    public partial class AssetReference
    {
        [SerializeField]
        protected string m_AssetGUID;

        private object operationHandle;

        public AssetReference(string guid)
        {
            m_AssetGUID = guid;
        }

        /// <summary>Loads the asset; one load per reference until ReleaseAsset.</summary>
        public virtual AsyncOperationHandle<TObject> LoadAssetAsync<TObject>()
        {
            if (operationHandle != null)
            {
                Debug.LogError("Attempting to load AssetReference that has already been loaded. Handle is exposed through getter OperationHandle");
                return (AsyncOperationHandle<TObject>)operationHandle;
            }
            TObject asset = default(TObject);
            if (!string.IsNullOrEmpty(m_AssetGUID) && Resources.Load(m_AssetGUID, typeof(TObject)) is TObject loaded)
            {
                asset = loaded;
            }
            AsyncOperationHandle<TObject> handle = new AsyncOperationHandle<TObject>(asset);
            operationHandle = handle;
            return handle;
        }

        /// <summary>Drops the loaded asset; a reference that was not loaded only warns.</summary>
        public virtual void ReleaseAsset()
        {
            if (operationHandle == null)
            {
                Debug.LogWarning("Cannot release a null or unloaded asset.");
                return;
            }
            operationHandle = null;
        }
    }

    /// <summary>An AssetReference restricted to assets of type TObject.</summary>
    [Serializable]
    public partial class AssetReferenceT<TObject> : AssetReference where TObject : Object
    {
        public AssetReferenceT(string guid) : base(guid)
        {
        }
    }
}
