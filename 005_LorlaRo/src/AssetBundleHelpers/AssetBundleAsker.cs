/*
 * Base MonoBehaviour for components that request an asset bundle from AssetBundlesManager.main and
 * load assets from it on behalf of coroutines. A subclass calls AskForAssetBundle or one of the
 * Retrieve methods, and the manager answers through SetAssetBundleLoaded, which sets AskStatus and
 * starts CheckBundleUse to decide when the bundle can be released. Each retrieval records the
 * calling NestableCoroutine in the in-use list. It starts a load only when none is pending for
 * that asset object, and the loading list tracks that load until the Load method removes it. When
 * a using coroutine dies, its entry is dropped; if no other coroutine holds that asset, the asset
 * is disposed once pending loads finish. Setting AssetBundleLoaded to null notifies the manager
 * and marks the bundle unavailable.
 */
using System.Collections;
using System.Collections.Generic;
using LorlaRo.Common;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.ResourceManagement.AsyncOperations;


namespace AssetBundleHelpers
{
    /// <summary>
    /// Subclasses supply the three abstract callbacks, which run on every status change and once
    /// per frame while the bundle or assets are pending.
    /// </summary>
    public abstract class AssetBundleAsker : MonoBehaviour
    {
        #region Variables

        [Header("LoadAssetMode")]
        [SerializeField]
        LoadAssetMode _loadAssetMode;

        [Header("AssetBundle")]
        [SerializeField]
        protected string _name;

        /// <summary>
        /// Assigned in this class only through AskStatus, so every change fires OnAskStatusChanged;
        /// Waiting means a request to the manager is outstanding.
        /// </summary>
        [SerializeField]
        AssetBundleAskStatus _askStatus;

        /// <summary>
        /// Bundle shared through the manager; null means this asker currently holds no bundle.
        /// </summary>
        [SerializeField]
        AssetBundleLoaded _assetBundleLoaded;

        [Space(10)]
        [SerializeField]
        bool _unloadAll;

        [Space(10)]
        [SerializeField]
        AutomaticallyNotifyAssetBundleDisuseMode _automaticallyNotifyAssetBundleDisuseMode;

        [Header("UsingAssetList")]
        [SerializeField]
        List<AssetFromBundleInUse> _assetInUseList = new List<AssetFromBundleInUse>();
        /// <summary>
        /// When true, an asset whose last using coroutine dies is disposed by
        /// WaitLoadAndDisposeDispose.
        /// </summary>
        public bool DisposeAssetFromBundleReferenceAutomaticaly = true;

        Coroutine _checkCoroutine;
        Coroutine _waitAsset;

        [Header("LoadingAssetList")]
        [SerializeField]
        List<AssetFromBundleOnLoading> _loadingAssetList = new List<AssetFromBundleOnLoading>();

        #region GettersAndSetters

        public LoadAssetMode LoadAssetMode
        {
            set { _loadAssetMode = value; }
            get { return _loadAssetMode; }
        }

        public string Name
        {
            protected set { _name = value; }
            get { return _name; }
        }

        public AssetBundleAskStatus AskStatus
        {
            get{return _askStatus;}
            // Fires OnAskStatusChanged on every assignment, even when the value does not change.
            private set { _askStatus = value; OnAskStatusChanged(); }
        }

        public AssetBundleLoaded AssetBundleLoaded
        {
            private set
            {
                // Replacing a bundle that has a non-empty name only logs an error; the assignment
                // below still happens.
                if (value != null && _assetBundleLoaded != null)
                {
                    if (_assetBundleLoaded.Name != null && _assetBundleLoaded.Name.Trim() != "")
                    {
                        Debug.LogError("VIDETATO ASSEGNARE UN AssetBundleLoaded SE CE NE GIA UNO, PRIMA NOFIFICARE DISUSO!!!");
                    }
                }

                if (value == null)
                {
                    // Runs before the field is cleared, so the manager is notified while this
                    // asker still holds the old bundle.
                    AssetBundlesManager.main.NotifyAssetBundlesDisuse(this);
                }

                if (value == null)
                {
                    // The status callback also fires before the field is cleared, so it can still
                    // read the old bundle.
                    AskStatus = AssetBundleAskStatus.BundleUnavailable;
                }

                _assetBundleLoaded = value;
            }

            get { return _assetBundleLoaded; }
        }

        public bool UnloadAll
        {
            set { _unloadAll = value; }
            get { return _unloadAll; }
        }

        public AutomaticallyNotifyAssetBundleDisuseMode AutomaticallyNotifyAssetBundleDisuseMode
        {
            set { _automaticallyNotifyAssetBundleDisuseMode =   value; }
            get { return _automaticallyNotifyAssetBundleDisuseMode; }
        }

        Coroutine CheckCoroutine
        {
            // Stopping the stored coroutine first keeps a single tracked CheckBundleUse run;
            // starting a new check cancels the previous one.
            set 
            {
                if(_checkCoroutine != null )
                {
                    StopCoroutine(_checkCoroutine);
                }

                _checkCoroutine = value;
            }
            get 
            {
                return _checkCoroutine;
            }
        }

        Coroutine WaitAssetCoroutine
        {
            // Each new load restarts WaitAsset, so earlier waiting loops are stopped and only the
            // latest is tracked.
            set
            {
                if (_waitAsset != null)
                {
                    StopCoroutine(_waitAsset);
                }

                _waitAsset = value;
            }
            get
            {
                return _waitAsset;
            }
        }

        #endregion
        #endregion

        #region AssetInUse

        bool IsSomeAssetInUse
        {
            get
            {
                return _assetInUseList.Count != 0;
            }
        }

        /// <summary>
        /// Matches by reference across all coroutines; entries with a null asset are skipped.
        /// </summary>
        bool IsAssetInUse(AssetFromBundleObject assetFromBundleObject)
        {
            foreach(AssetFromBundleInUse assetFromBundleInUse in _assetInUseList)
            {
                if(assetFromBundleInUse.assetFromBundleObject != null)
                {
                    if(assetFromBundleInUse.assetFromBundleObject == assetFromBundleObject)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// True only when this exact asset object and coroutine pair is already recorded.
        /// </summary>
        bool IsCoroutineInUsingAsset(NestableCoroutine coroutineUsingAsset, AssetFromBundleObject assetFromBundleObject)
        {
            foreach(AssetFromBundleInUse assetFromBundleInUse in _assetInUseList)
            {
                if(assetFromBundleInUse.assetFromBundleObject != null)
                {
                    if(assetFromBundleInUse.assetFromBundleObject == assetFromBundleObject)
                    {
                        if(assetFromBundleInUse.coroutine == coroutineUsingAsset)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Adds the pair only if absent, then subscribes to the coroutine's death event so the pair
        /// is dropped when the coroutine ends.
        /// </summary>
        void AddInAssetInUseList(NestableCoroutine coroutineUsingAsset, AssetFromBundleObject assetFromBundleObject)
        {
            if(IsCoroutineInUsingAsset(coroutineUsingAsset, assetFromBundleObject) == false)
            {
                _assetInUseList.Add(new AssetFromBundleInUse(assetFromBundleObject, coroutineUsingAsset));
            }
            

            coroutineUsingAsset.coroutineDead += OnUsingAssetCoroutineDead;
        }

        void OnUsingAssetCoroutineDead(NestableCoroutine coroutineDead)
        {
            RemoveUsingAssetList(coroutineDead);
        }

        void RemoveUsingAssetList(NestableCoroutine coroutineDead)
        {
            // Iterates a copy because matching entries are removed from the live list inside the
            // loop. Example: coroutines A and B both use asset X; when A dies, the X and A entry
            // is removed but X is still in use through B, so nothing is disposed; when B dies,
            // disposal of X is scheduled.
            foreach (AssetFromBundleInUse assetInUseMonoBehaviour in new List<AssetFromBundleInUse>(_assetInUseList))
            {
                if(assetInUseMonoBehaviour.coroutine != null)
                {
                    if(assetInUseMonoBehaviour.coroutine == coroutineDead)
                    {
                        _assetInUseList.Remove(assetInUseMonoBehaviour);

                        if(DisposeAssetFromBundleReferenceAutomaticaly == true && IsAssetInUse(assetInUseMonoBehaviour.assetFromBundleObject) == false)
                        {
                            StartCoroutine(WaitLoadAndDisposeDispose(assetInUseMonoBehaviour.assetFromBundleObject));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Waits to the end of the frame so a coroutine that picks the same asset up in this frame
        /// can register it again. It then waits out any pending load and disposes only if the asset
        /// is still unused after both waits.
        /// </summary>
        IEnumerator WaitLoadAndDisposeDispose(AssetFromBundleObject assetFromBundleObject)
        {
            yield return new WaitForEndOfFrame();
  
            if (IsAssetInUse(assetFromBundleObject) == false)
            {
                while (IsAssetOnLoading(assetFromBundleObject) == true)
                {
                    yield return null;
                }

                if (IsAssetInUse(assetFromBundleObject) == true)
                {
                    yield break;
                }

                assetFromBundleObject.Dispose();
            }
        }
        #endregion

        #region AssetOnLoad

        public bool IsSomeAssetOnLoad
        {
            get
            {
                return _loadingAssetList.Count != 0;
            }
        }

        /// <summary>
        /// Returns the load coroutine for this asset object, or null when no load is pending.
        /// </summary>
        public NestableCoroutine GetLoadingAssetCoroutine(AssetFromBundleObject assetFromBundleObject)
        {
            if (IsAssetOnLoading(assetFromBundleObject) == true)
            {
                foreach (AssetFromBundleOnLoading assetOnLoading in _loadingAssetList)
                {
                    if (assetOnLoading.assetFromBundleObject != null)
                    {
                        if (assetOnLoading.assetFromBundleObject == assetFromBundleObject)
                        {
                            return assetOnLoading.coroutine;
                        }
                    }
                }

                return null;
            }

            return null;
        }

        public bool IsAssetOnLoading(AssetFromBundleObject assetFromBundleObject)
        {
            foreach (AssetFromBundleOnLoading assetOnLoading in _loadingAssetList)
            {
                if (assetOnLoading.assetFromBundleObject != null)
                {
                    if (assetOnLoading.assetFromBundleObject == assetFromBundleObject)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public void AddLoadingAssetList(AssetFromBundleObject assetFromBundleObject, NestableCoroutine coroutine)
        {
            // No duplicate check here; the retrieval methods reach this only after
            // IsAssetOnLoading returned false for the object.
            _loadingAssetList.Add(new AssetFromBundleOnLoading(assetFromBundleObject, coroutine));

            // Restarting WaitAsset here lets OnLoadAssetWaiting cover the new entry.
            WaitAssetCoroutine = StartCoroutine(WaitAsset());
        }

        public void RemoveLoadingAssetList(AssetFromBundleObject assetFromBundleObject)
        {
            if (IsAssetOnLoading(assetFromBundleObject) == true)
            {
                foreach (
                            AssetFromBundleOnLoading assetOnLoading in _loadingAssetList
                        )
                {
                    if (assetOnLoading.assetFromBundleObject != null)
                    {
                        if (assetOnLoading.assetFromBundleObject == assetFromBundleObject)
                        {
                            // Break right after Remove: continuing the foreach over the modified
                            // List would throw, and only the first match is removed.
                            _loadingAssetList.Remove(assetOnLoading);

                            break;
                        }
                    }
                }
            }

            // Checked even when nothing was removed, so an already empty list still reaches
            // OnLoadingAssetListEnd.
            if (_loadingAssetList.Count == 0)
            {
                OnLoadingAssetListEnd();
            }

        }
        #endregion

        #region SystemFunction

        protected void OnDestroy()
        {
            // Unsubscribing keeps coroutines that die later from calling back into this destroyed
            // asker.
            foreach (AssetFromBundleInUse assetInUseMonoBehaviour in _assetInUseList)
            {
                if(assetInUseMonoBehaviour.coroutine != null)
                {
                    assetInUseMonoBehaviour.coroutine.coroutineDead -= OnUsingAssetCoroutineDead;
                }
            }

            // Clearing through the property notifies the manager of disuse and sets status to
            // BundleUnavailable.
            AssetBundleLoaded = null;
        }

        void OnDisable()
        {

        }
        #endregion

        /// <summary>
        /// Called from the AskStatus setter on every assignment.
        /// </summary>
        public abstract void OnAskStatusChanged();

        /// <summary>
        /// Called once per frame by each running WaitBundle loop while status is Waiting.
        /// </summary>
        public abstract void OnAssetBundleWaiting();

        /// <summary>
        /// Called once per frame for every entry of the loading list while any load is pending.
        /// </summary>
        public abstract void OnLoadAssetWaiting(AssetFromBundleObject assetLoading);

        void OnLoadingAssetListEnd()
        {

        }


        #region BundleFunctions

        protected void AskForAssetBundle()
        {
            // Does nothing when the bundle is already available. Only BundleUnavailable sends a
            // new request; when a request is already Waiting, another WaitBundle loop simply
            // starts.
            if (AskStatus != AssetBundleAskStatus.BundleAvailable)
            {
                if (AskStatus == AssetBundleAskStatus.BundleUnavailable)
                {
                    AskStatus = AssetBundleAskStatus.Waiting;

                    AssetBundlesManager.main.AskForAnAssetBundle(this);
                }

                StartCoroutine(WaitBundle());
            }
        }

        /// <summary>
        /// suddenly = true clears the bundle at once. Otherwise CheckBundleUse(true) waits for
        /// pending loads and then releases according to the disuse mode.
        /// </summary>
        protected void AssetBundleNoLongerNeeded(bool suddenly = false)
        {
            if (suddenly == true)
            {
                AssetBundleLoaded = null;
            }
            else
            {
                CheckCoroutine = StartCoroutine(CheckBundleUse(true));
            }          
        }

        #endregion


        public void SetAssetBundleLoaded(AssetBundleLoaded assetBundleLoaded)
        {
            if (assetBundleLoaded != null)
            {
                // The bundle is stored before status becomes BundleAvailable so OnAskStatusChanged
                // can already read it.
                this.AssetBundleLoaded = assetBundleLoaded;

                AskStatus = AssetBundleAskStatus.BundleAvailable;

                // Each delivery restarts the use check without forcing release, so with a mode
                // other than NoAssetOnLoad or NoAssetInUse the bundle is kept until
                // AssetBundleNoLongerNeeded.
                CheckCoroutine = StartCoroutine(CheckBundleUse());
            }
            else
            {
                // A null delivery only resets status; a bundle already held is kept.
                AskStatus = AssetBundleAskStatus.BundleUnavailable;

                Debug.Log("Asker Retieve A Null AssetBunde");
            }
        }

        /// <summary>
        /// Ends once status leaves Waiting, whether the bundle arrived or the request came back
        /// null.
        /// </summary>
        IEnumerator WaitBundle()
        {
            while (AskStatus == AssetBundleAskStatus.Waiting)
            {
                OnAssetBundleWaiting();
                yield return null;
            }
        }

        IEnumerator CheckBundleUse(bool forceUnloadBundleAtTheEnd = false)
        {
            // The end-of-frame wait lets loads started in the same frame register before the
            // check.
            yield return new WaitForEndOfFrame();

            while (IsSomeAssetOnLoad)
            {
                yield return null;
            }

            if (AutomaticallyNotifyAssetBundleDisuseMode == AutomaticallyNotifyAssetBundleDisuseMode.NoAssetOnLoad)
            {
                // A second end-of-frame wait catches a load that began right after the previous
                // ones finished; if one did, the check starts over.
                yield return new WaitForEndOfFrame();

                if (IsSomeAssetOnLoad == true)
                {
                    CheckCoroutine = StartCoroutine(CheckBundleUse());
                }
                else
                {
                    AssetBundleLoaded = null;
                }
            }
            else if (AutomaticallyNotifyAssetBundleDisuseMode == AutomaticallyNotifyAssetBundleDisuseMode.NoAssetInUse)
            {
                // Waits until every using coroutine has died, then checks both lists again after
                // the frame ends.
                while (IsSomeAssetInUse == true)
                {
                    yield return null;
                }

                yield return new WaitForEndOfFrame();

                if (IsSomeAssetOnLoad == true || IsSomeAssetInUse == true)
                {
                    CheckCoroutine = StartCoroutine(CheckBundleUse());
                }
                else
                {
                    AssetBundleLoaded = null;
                }
            }
            else
            {
                // For any other mode the bundle is released only when AssetBundleNoLongerNeeded
                // asked for it.
                if (forceUnloadBundleAtTheEnd == true)
                {
                    AssetBundleLoaded = null;
                }
            }
        }

        /// <summary>
        /// A fresh pass each frame reflects entries added or removed since the previous frame.
        /// </summary>
        IEnumerator WaitAsset()
        {
            while (IsSomeAssetOnLoad)
            {
                foreach(AssetFromBundleOnLoading assetFromBundleOnLoading in _loadingAssetList)
                {
                    OnLoadAssetWaiting(assetFromBundleOnLoading.assetFromBundleObject);
                }

                yield return null;
            }
        }
        #region RetriveAllAssets
        /// <summary>
        /// Makes assetFromBundle hold its asset for mainCoroutine. It registers the use first, so
        /// even an already loaded asset stays tied to the coroutine, then requests the bundle if
        /// needed and starts or joins a single load for this asset object. It ends with the asset
        /// set, or logs an error if the asset is still null or the bundle never became available.
        /// </summary>
        protected IEnumerator RetrieveAssetFromBundle<T>(AssetFromBundle<T> assetFromBundle, NestableCoroutine mainCoroutine) where T : UnityEngine.Object
        {
            AddInAssetInUseList(mainCoroutine, assetFromBundle);

            if (assetFromBundle.Asset != null)
            {
                yield break;
            }

            if (AskStatus != AssetBundleAskStatus.BundleAvailable)
            {
                if (AskStatus == AssetBundleAskStatus.BundleUnavailable)
                {
                    AskForAssetBundle();
                }

                    while (AskStatus == AssetBundleAskStatus.Waiting)
                    {
                        yield return null;
                    }
            }

            // Checked again because another retrieval may have loaded the asset while this one
            // waited for the bundle.
            if (assetFromBundle.Asset != null)
            {
                yield break;
            }

            if (AskStatus == AssetBundleAskStatus.BundleAvailable)
            {
                if (IsAssetOnLoading(assetFromBundle) == false)
                {
                    // The callback receives the started NestableCoroutine and records it, so other
                    // retrievals of the same object wait on it instead of starting a second load.
                    this.StartNestableCoroutine(LoadAsset(assetFromBundle), (value) => 
                    {
                        AddLoadingAssetList(assetFromBundle, value);
                    });
                }

                if(IsAssetOnLoading(assetFromBundle) == true)
                {
                    NestableCoroutine coroutineLoadAsset = GetLoadingAssetCoroutine(assetFromBundle);

                    // Joins the existing load: the wait ends when that coroutine dies, whether it
                    // was started here or by another retrieval.
                    while (coroutineLoadAsset.Status != CoroutineStatus.Dead)
                    {
                        yield return null;
                    }
                }

                if (assetFromBundle.Asset != null)
                {
                    yield break;
                }
                else
                {
                    Debug.LogError("Load Asset Failed");

                    yield break;
                }

            }

            // Reached when status ended as anything but BundleAvailable, such as after a null
            // delivery.
            Debug.LogError("Load Asset Failed");

            yield break;
        }

        /// <summary>
        /// Same flow as RetrieveAssetFromBundle for a typed list: any element already present
        /// counts as loaded, and LoadAllAsset fills the list.
        /// </summary>
        protected IEnumerator RetrieveAssetsFromBundle<T>(AssetFromBundleList<T> assetFromBundleList, NestableCoroutine mainCoroutine) where T : UnityEngine.Object
        {
            AddInAssetInUseList(mainCoroutine, assetFromBundleList);

            if (assetFromBundleList.AssetsFromBundle.Count > 0)
            {
                yield break;
            }

            if (AskStatus != AssetBundleAskStatus.BundleAvailable)
            {
                if (AskStatus == AssetBundleAskStatus.BundleUnavailable)
                {
                    AskForAssetBundle();
                }

                while (AskStatus == AssetBundleAskStatus.Waiting)
                {
                    yield return null;
                }
            }

            if (assetFromBundleList.AssetsFromBundle.Count > 0)
            {
                yield break;
            }

            if (AskStatus == AssetBundleAskStatus.BundleAvailable)
            {
                if (IsAssetOnLoading(assetFromBundleList) == false)
                {
                    this.StartNestableCoroutine(LoadAllAsset(assetFromBundleList), (value) =>
                    {
                        AddLoadingAssetList(assetFromBundleList, value);
                    });
                }

                if (IsAssetOnLoading(assetFromBundleList) == true)
                {
                    NestableCoroutine coroutineLoadAsset = GetLoadingAssetCoroutine(assetFromBundleList);

                    while (coroutineLoadAsset.Status != CoroutineStatus.Dead)
                    {
                        yield return null;
                    }
                }

                if (assetFromBundleList.AssetsFromBundle.Count > 0)
                {
                    yield break;
                }

                else
                {
                    Debug.LogError("Load Asset Faild");

                    yield break;
                }

            }

            Debug.LogError("Load Asset Faild");

            yield break;
        }

        /// <summary>
        /// Same flow for every asset in the bundle; a non-empty AllBundleAssets counts as loaded,
        /// and failures are written with Debug.Log rather than Debug.LogError.
        /// </summary>
        protected IEnumerator RetrieveAssetsFromBundle(AllAssetsFromBundle allAssetsFromBundle, NestableCoroutine mainCoroutine)
        {
            AddInAssetInUseList(mainCoroutine, allAssetsFromBundle);

            if (allAssetsFromBundle.AllBundleAssets.Length > 0)
            {
                yield break;
            }

            if (AskStatus != AssetBundleAskStatus.BundleAvailable)
            {
                if (AskStatus == AssetBundleAskStatus.BundleUnavailable)
                {
                    AskForAssetBundle();
                }

                while (AskStatus == AssetBundleAskStatus.Waiting)
                {
                    yield return null;
                }
            }

            if (allAssetsFromBundle.AllBundleAssets.Length > 0)
            {
                yield break;
            }

            if (AskStatus == AssetBundleAskStatus.BundleAvailable)
            {
                if (IsAssetOnLoading(allAssetsFromBundle) == false)
                {
                    this.StartNestableCoroutine(LoadAllAsset(allAssetsFromBundle), (value) =>
                    {
                        AddLoadingAssetList(allAssetsFromBundle, value);
                    });
                }

                if (IsAssetOnLoading(allAssetsFromBundle) == true)
                {
                    NestableCoroutine coroutineLoadAsset = GetLoadingAssetCoroutine(allAssetsFromBundle);

                    while (coroutineLoadAsset.Status != CoroutineStatus.Dead)
                    {
                        yield return null;
                    }
                }

                if (allAssetsFromBundle.AllBundleAssets.Length > 0)
                {
                    yield break;
                }

                else
                {
                    Debug.Log("Load Asset Faild");

                    yield break;
                }

            }

            Debug.Log("Load Asset Faild");

            yield break;
        }

        #endregion

        #region LoadAssetFunctions

        /// <summary>
        /// Loads one asset by name into assetFromBundle through the sync or async path chosen by
        /// LoadAssetMode. It always removes the loading entry at the end, so waiting retrievals,
        /// WaitAsset and CheckBundleUse can move on.
        /// </summary>
        public IEnumerator LoadAsset<T>(AssetFromBundle<T> assetFromBundle) where T : UnityEngine.Object
        {
            if (AssetBundleLoaded != null)
            {
                if (LoadAssetMode == LoadAssetMode.Async)
                {
                    AssetBundleRequest assetBundleRequest = AssetBundleLoaded.Bundle.LoadAssetAsync<T>(assetFromBundle.Name);

                    // AsyncOperation.priority orders queued async operations with higher values
                    // first, so this large value puts the request ahead of lower-priority ones.
                    assetBundleRequest.priority = 1000000;

                    // The request is handed to the asset object before the yield, so it is
                    // reachable while loading.
                    assetFromBundle.SetAsyncOperationReference(assetBundleRequest);

                    yield return assetBundleRequest;

                    if (assetBundleRequest != null)
                    {
                        // A name not found in the bundle yields a null asset, which is logged here
                        // and reported as a failure by the retrieval.
                        assetFromBundle.Asset = assetFromBundle.CastAsset(assetBundleRequest.asset);

                        if (assetFromBundle.Asset == null)
                        {
                            Debug.Log("Asset Not Found In Bundle");
                        }
                    }
                    else
                    {
                        assetFromBundle.Asset = null;

                        Debug.Log("Asset Not Found In Bundle");
                    }
                }
                else
                {
                    // The synchronous path completes within this step, before the loading entry is
                    // removed below.
                    assetFromBundle.Asset = assetFromBundle.CastAsset(AssetBundleLoaded.Bundle.LoadAsset(assetFromBundle.Name, typeof(T)));
                }
            }
            else
            {
                assetFromBundle.Asset = null;

                Debug.LogError("AssetBundleLoaded == null");
            }

            RemoveLoadingAssetList(assetFromBundle);
        }

        /// <summary>
        /// Always loads asynchronously, whatever LoadAssetMode says, and passes every asset of type
        /// T to SetAsset; a missing bundle passes null instead.
        /// </summary>
        public IEnumerator LoadAllAsset<T>(AssetFromBundleList<T> assetFromBundleList) where T : UnityEngine.Object
        {
            if (AssetBundleLoaded != null)
            {
                AssetBundleRequest allAssetBundleRequest = AssetBundleLoaded.Bundle.LoadAllAssetsAsync<T>();

                assetFromBundleList.SetAsyncOperationReference(allAssetBundleRequest);

                yield return allAssetBundleRequest;

                if (allAssetBundleRequest != null)
                {
                    assetFromBundleList.SetAsset(allAssetBundleRequest.allAssets);
                }
                else
                {
                    assetFromBundleList.SetAsset(null);
                }
            }
            else
            {
                assetFromBundleList.SetAsset(null);

                Debug.LogError("AssetBundleLoaded == null");
            }

            RemoveLoadingAssetList(assetFromBundleList);
        }

        public IEnumerator LoadAllAsset(AllAssetsFromBundle allAssetsFromBundle)
        {
            if (AssetBundleLoaded != null)
            {
                // Resetting to an empty array keeps AllBundleAssets non-null while the request
                // runs, so Length checks read zero until the assets arrive.
                allAssetsFromBundle.AllBundleAssets = new Object[0];

                AssetBundleRequest allAssetBundleRequest = AssetBundleLoaded.Bundle.LoadAllAssetsAsync();

                allAssetsFromBundle.SetAsyncOperationReference(allAssetBundleRequest);

                yield return allAssetBundleRequest;

                if (allAssetBundleRequest != null)
                {
                    allAssetsFromBundle.AllBundleAssets = allAssetBundleRequest.allAssets;
                }
                else
                {
                    allAssetsFromBundle.AllBundleAssets = new Object[0];
                }

                allAssetBundleRequest = null;
            }
            else
            {
                allAssetsFromBundle.AllBundleAssets = new Object[0];

                Debug.LogError("AssetBundleLoaded == null");
            }

            RemoveLoadingAssetList(allAssetsFromBundle);

        }
        #endregion    

    }
}
