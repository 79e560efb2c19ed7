/*
 * Holds one loaded AssetBundle together with its name, its unload flag and the askers that use it.
 * The constructor adopts the askers waiting on an AssetBundleOnLoading record without pushing the
 * bundle to them, then kills that record. SetAssetBundleToAllAskers or
 * AddAssetBundleAskerReference later hand the bundle to askers. When the last asker reference is
 * removed, the object asks AssetBundlesManager.main to remove it, passing its UnloadAll flag.
 */
using UnityEngine;
using UnityEngine.ResourceManagement.AsyncOperations;
using System.Collections.Generic;

namespace AssetBundleHelpers
{
    [System.Serializable]
    public class AssetBundleLoaded
    {
        #region Variables

        AssetBundle _bundle;

        [SerializeField]
        string _name;

        [SerializeField]
        List<AssetBundleAsker> _assetBundleAskersReferences = new List<AssetBundleAsker>();

        public LiveStatus _status;

        [SerializeField]
        bool _unloadAll;

        #region GettersAndSetters
        public AssetBundle Bundle
        {
            private set { _bundle = value; }
            get { return _bundle; }
        }

        public string Name
        {
            private set { _name = value; }
            get { return _name; }
        }

        List<AssetBundleAsker> AssetBundleAskersReferencesCopy
        {
            // Returns a copy so the loop over askers stays valid if their callbacks change the
            // references.
            get { return new List<AssetBundleAsker>(_assetBundleAskersReferences); }
        }

        public LiveStatus Status
        {
            set { _status = value; }
            get { return _status; }
        }

        public bool UnloadAll
        {
            private set { _unloadAll = value; }
            get { return _unloadAll; }
        }

        #endregion
        #endregion

        public AssetBundleLoaded(AssetBundleOnLoading assetBundleOnLoading, AssetBundle bundle)
        {
            // Name and bundle are set before the status check, so an instance marked Dead still
            // carries them.
            Name = assetBundleOnLoading.Name;

            Bundle = bundle;

            if(assetBundleOnLoading.Status != LiveStatus.Dead && Status != LiveStatus.Dead)
            {
                Name = assetBundleOnLoading.Name;

                Bundle = bundle;

                UnloadAll = assetBundleOnLoading.UnloadAll;
            
                foreach(AssetBundleAsker assetBundleAsker in assetBundleOnLoading.AssetBundleAskersWaitingCopy)
                {
                    // Askers are added with false, so the constructor sends the bundle to none of
                    // them.
                    AddAssetBundleAskerReference(assetBundleAsker, false);
                }

                assetBundleOnLoading.Kill(true);   
            }
            else
            {
                Status = LiveStatus.Dead;
            }     
        }

        #region AssetBundleAskReferences

        public bool IsAskerAReference(AssetBundleAsker assetBundleAsker)
        {
            return _assetBundleAskersReferences.Contains(assetBundleAsker);
        }

        public void AddAssetBundleAskerReference(AssetBundleAsker assetBundleAsker, bool setSuddenlyAssetToAsker = true)
        {
            if (IsAskerAReference(assetBundleAsker) == false)
            {
                _assetBundleAskersReferences.Add(assetBundleAsker);
            }

            // The bundle is pushed even to an asker that was already referenced.
            if(setSuddenlyAssetToAsker == true)
            {
                assetBundleAsker.SetAssetBundleLoaded(this);
            }
        }

        public void RemoveAssetBundleAskerReference(AssetBundleAsker assetBundleAsker)
        {
            if (IsAskerAReference(assetBundleAsker) == true)
            {
                _assetBundleAskersReferences.Remove(assetBundleAsker);
            }

            // Runs even when the asker was not referenced, so any call that leaves the list empty
            // asks the manager to remove this bundle.
            if (_assetBundleAskersReferences.Count == 0)
            {
                AssetBundlesManager.main.RemoveAssetBundleLoaded(this, UnloadAll);
            }
        }
        #endregion

        #region UnloadAssetBundle
        public void UnloadAssetBundle(bool unloadAllLoadedObjects)
        {
            // Status becomes Dead before the call; in Unity, Unload(true) also destroys objects
            // loaded from the bundle, while Unload(false) keeps them.
            Status = LiveStatus.Dead;

            Bundle.Unload(unloadAllLoadedObjects);
        }
        #endregion

        public void SetAssetBundleToAllAskers()
        {
            foreach(AssetBundleAsker assetBundleAsker in AssetBundleAskersReferencesCopy)
            {
                // Askers that compare equal to null, such as destroyed components, are skipped; a
                // missing bundle is sent as null, which only resets the asker's status to
                // BundleUnavailable.
                if(assetBundleAsker != null)
                {
                    if(Bundle != null)
                    {
                        assetBundleAsker.SetAssetBundleLoaded(this);
                    }
                    else
                    {
                        assetBundleAsker.SetAssetBundleLoaded(null);
                    }
                }
            }
        }
    }
}
