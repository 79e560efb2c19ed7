using System;
using System.Collections.Generic;
using LorlaRo.Common;
using UnityEngine;

namespace AssetBundleHelpers
{
    /// <summary>
    /// One bundle being loaded for the askers waiting on it. It starts its own load through
    /// AssetBundlesManager.main when created. Once the bundle is loaded it is killed and leaves the
    /// loading list; killed before that, in File mode it goes to the dying list (the file load
    /// cannot be stopped, and a new ask can exhume it), in Stream mode its download is stopped.
    /// </summary>
    [Serializable]
    public class AssetBundleOnLoading
    {
        #region Variables

        [SerializeField]
        string _name;

        [SerializeField]
        LiveStatus _status;

        [SerializeField]
        bool _unloadAll;

        [SerializeField]
        AssetBundlesLoadMode _mode;

        [SerializeField]
        List<AssetBundleAsker> _assetBundleAskersWaiting = new List<AssetBundleAsker>();

        NestableCoroutine _loadingCoroutine;

        AsyncOperation _asyncOperation;

        #region GettersAndSetters

        public string Name
        {
            private set { _name = value; }
            get { return _name; }
        }

        public LiveStatus Status
        {
            private set { _status = value; }
            get { return _status; }
        }

        public bool UnloadAll
        {
            private set { _unloadAll = value; }
            get { return _unloadAll; }
        }

        /// <summary>
        /// Progress of the running load, 0 before it has an operation.
        /// </summary>
        public float Progress
        {
            get { return _asyncOperation != null ? _asyncOperation.progress : 0; }
        }

        public NestableCoroutine LoadingCoroutine
        {
            set { _loadingCoroutine = value; }
            get { return _loadingCoroutine; }
        }

        /// <summary>
        /// A copy, so askers can be served while the list changes.
        /// </summary>
        public List<AssetBundleAsker> AssetBundleAskersWaitingCopy
        {
            get { return new List<AssetBundleAsker>(_assetBundleAskersWaiting); }
        }

        #endregion
        #endregion

        public AssetBundleOnLoading(AssetBundleAsker assetBundleAsker, AssetBundlesLoadMode mode)
        {
            Name = assetBundleAsker.Name;
            UnloadAll = assetBundleAsker.UnloadAll;
            _mode = mode;
            Status = LiveStatus.Alive;

            AddWaitingAssetBundleAsker(assetBundleAsker);

            AssetBundlesManager.main.StartLoadingAssetBundle(this);
        }

        public void AddWaitingAssetBundleAsker(AssetBundleAsker assetBundleAsker)
        {
            if (!_assetBundleAskersWaiting.Contains(assetBundleAsker))
            {
                _assetBundleAskersWaiting.Add(assetBundleAsker);
            }
        }

        /// <summary>
        /// When the last waiting asker leaves, the load is no longer needed and is killed.
        /// </summary>
        public void RemoveWaitingAssetBundleAsker(AssetBundleAsker assetBundleAsker)
        {
            _assetBundleAskersWaiting.Remove(assetBundleAsker);

            if (_assetBundleAskersWaiting.Count == 0 && Status != LiveStatus.Dead)
            {
                Kill(false);
            }
        }

        public void SetAsyncOperationReference(AsyncOperation asyncOperation)
        {
            _asyncOperation = asyncOperation;
        }

        /// <summary>
        /// Marks the load dead and takes it off the manager's loading list. With loaded false the
        /// load is cut short: the waiting askers are dropped, and the load goes to the dying list in
        /// File mode or has its download stopped in Stream mode.
        /// </summary>
        public void Kill(bool loaded)
        {
            // Dead first, so the manager's removal does not call Kill again.
            Status = LiveStatus.Dead;

            AssetBundlesManager.main.RemoveLoadingAssetBundle(this);

            if (loaded == false)
            {
                _assetBundleAskersWaiting.Clear();

                if (_mode == AssetBundlesLoadMode.File)
                {
                    AssetBundlesManager.main.AddToAssetBundlesDying(this);
                }
                else if (LoadingCoroutine != null)
                {
                    AssetBundlesManager.main.StopNestableCoroutine(LoadingCoroutine);
                }
            }
        }

        /// <summary>
        /// Brings a dying load back to life for a new asker, which waits for the file load to end.
        /// </summary>
        public void Exhume(AssetBundleAsker assetBundleAsker)
        {
            Status = LiveStatus.Alive;

            AddWaitingAssetBundleAsker(assetBundleAsker);
        }
    }
}
