/*
 * A singleton that loads one shared environment for every registered EnvironmentAsker and unloads
 * it when the last asker leaves. The first asker added while Unloaded starts LoadEnvironment. That
 * coroutine uses only the first asker's data and loader flag. It waits for scene switching and
 * asset unloading, fetches the environment through EnvironmentsProvider, and keeps it hidden until
 * the main plane is set. It then publishes the environment through the OverEnvironment setter,
 * which raises three static events in order. DismissEnvironment reverses all of this and sets
 * Status back to Unloaded.
 */
using LorlaRo.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LorlaRo
{
    public class EnvironmentManager : MonoBehaviour
    {
        /// <summary>
        /// Set by the latest Awake. OnDestroy clears it only if it still points to this instance.
        /// </summary>
        public static EnvironmentManager main;


        [Header("Askers")]
        public List<EnvironmentAsker> environmentAskers = new List<EnvironmentAsker>();

        [Header("References")]
        public EnvironmentSpace environmentSpace;
        public OverlayLoaderAskerBase overlayLoaderAsker;

        [Header("References")]
        [SerializeField]
        protected EventEnvironmentManagerStatus _eventEnvironmentManagerStatus;
        /// <summary>
        /// Every assignment runs the change handler, even when the value is the same, so Progress
        /// is reset to 0 or 1 each time.
        /// </summary>
        public EventEnvironmentManagerStatus Status
        {
            get { return _eventEnvironmentManagerStatus; }
            set
            {
                _eventEnvironmentManagerStatus = value;
                OnEventEnvironmentManagerStatusChange();
            }
        }

        [Header("MainSelderexLiveEnvironment")]
        [SerializeField]
        protected OverEnvironment _mainSelderexEnvironment;
        /// <summary>
        /// WillChange receives the new value before the field is assigned, so its handlers can
        /// still read the old one through the getter. Changing and Changed fire after the
        /// assignment. Assigning null raises all three with null.
        /// </summary>
        public OverEnvironment OverEnvironment
        {
            get { return _mainSelderexEnvironment; }
            set
            {
                OverEnvironmentWillChange(value);
                _mainSelderexEnvironment = value;
                OnSelderexLiveEventEnvironmentChange();
                OverEnvironmentChanging(_mainSelderexEnvironment);
                OverEnvironmentChanged(_mainSelderexEnvironment);
            }
        }
        public bool IsEnvironmentReady => _mainSelderexEnvironment != null;

        [SerializeField]
        protected OverEnvironment _loadingMainSelderexLiveEnvironment;
        /// <summary>
        /// Holds the instance between retrieval and publication. DismissEnvironment dismisses it if
        /// a load is cut short.
        /// </summary>
        public OverEnvironment LoadingMainSelderexLiveEnvironment
        {
            get { return _loadingMainSelderexLiveEnvironment; }
            set { _loadingMainSelderexLiveEnvironment = value;}
        }

        [Header("Last")]
        [SerializeField]
        protected EnvironmentData lastEnvironmentData;
        public EnvironmentData LastEnvironmentData
        {
            get { return lastEnvironmentData; }
        }

        public static event Action<OverEnvironment> OverEnvironmentWillChange = delegate (OverEnvironment x) { };
        public static event Action<OverEnvironment> OverEnvironmentChanging = delegate (OverEnvironment x) { };
        public static event Action<OverEnvironment> OverEnvironmentChanged = delegate (OverEnvironment x) { };

        /// <summary>
        /// Filled by StartNestableCoroutine through ref, so DismissEnvironment can stop an ongoing
        /// load.
        /// </summary>
        NestableCoroutine loadCoroutine;

        [Header("Progress")]
        [SerializeField]
        protected float progress;
        public float Progress
        {
            get { return progress; }
            set { progress = value; }
        }

        private void Awake()
        {
            main = this;
        }

        private void OnDestroy()
        {
            if (main == this)
            {
                main = null;
            }
        }

        private void Start()
        {
            overlayLoaderAsker = UserInterfaceBridge.GetMainOverlayLoaderAsker(gameObject, true);
        }


        protected void OnEventEnvironmentManagerStatusChange()
        {
            switch (Status)
            {
                case EventEnvironmentManagerStatus.Unloaded:
                    Progress = 0;
                    break;
                // Progress is left alone while loading. ProgressCallback updates it during
                // retrieval.
                case EventEnvironmentManagerStatus.Loading:
                    break;
                case EventEnvironmentManagerStatus.Loaded:
                    Progress = 1;
                    break;
            }
        }

        protected void OnSelderexLiveEventEnvironmentChange()
        {
        }



        /// <summary>
        /// Duplicate askers are ignored. A load starts only from Unloaded, so askers added while
        /// Loading or Loaded join the list but do not change the environment. Example: if A is
        /// loaded and B is added, A's data stays in use.
        /// </summary>
        public void AskForEnvironment(EnvironmentAsker environmentAsker)
        {
            if (!environmentAskers.Contains(environmentAsker))
            {
                environmentAskers.Add(environmentAsker);
            }

            if (environmentAskers.Count > 0)
            {
                if (Status == EventEnvironmentManagerStatus.Unloaded)
                {
                    this.StartNestableCoroutine(LoadEnvironment(), ref loadCoroutine);
                }
            }
        }

        /// <summary>
        /// Removing an asker that is not listed still runs the count check. An empty list therefore
        /// triggers DismissEnvironment, even in the middle of a load.
        /// </summary>
        public void NotifyEnvironmentDisuse(EnvironmentAsker environmentAsker)
        {
            environmentAskers.Remove(environmentAsker);
            if (environmentAskers.Count == 0)
            {
                DismissEnvironment();
            }
        }

        /// <summary>
        /// The steps run in order: wait for the scene switch, show the loader, unload unused
        /// assets, retrieve the environment, hide it until the main plane is set, then initialize
        /// and publish it. If retrieval gives nothing, the whole state is dismissed.
        /// </summary>
        protected IEnumerator LoadEnvironment()
        {
            Status = EventEnvironmentManagerStatus.Loading;
            yield return null;
            while (AdditiveSceneSwitcher.main.IsSwitchingAdditiveScene)
            {
                yield return null;
            }
            // A PlatformBuild.None build always shows the loader, even when the asker disables it.
            bool useLoader = (!environmentAskers[0].disableLoader) || (SingletonOver<AppSettingManager>.Main.PlatformBuild == PlatformBuild.None);
            if (useLoader)
            {
                overlayLoaderAsker.AskForLoader();
            }

            // This is a struct copy, so the isSceneAsset overrides below change only the manager's
            // copy.
            lastEnvironmentData = environmentAskers[0].selderexLiveEnvironmentData;

            // Cases: useFakeScene always forces true. Otherwise usePrefabs forces false. With
            // neither flag set, the parsed value is kept.
            if (!EnvironmentsProvider.main.usePrefabs)
            {
                if (EnvironmentsProvider.main.useFakeScene)
                {
                    lastEnvironmentData.isSceneAsset = true;
                }
            }
            else
            {
                lastEnvironmentData.isSceneAsset = false;
                if (EnvironmentsProvider.main.useFakeScene)
                {
                    lastEnvironmentData.isSceneAsset = true;
                }
            }
            UnloadAssetsManager.main.UnloadUnusedAssets();
            while (UnloadAssetsManager.main.UnloadUnusedAssetsStatus != UnloadUnusedAssetsStatus.Stoped)
            {
                yield return null;
            }
            // The provider receives the loader only when it is shown, and null otherwise.
            OverlayLoaderAskerBase overlayLoaderAskerPassed = null;
            if (useLoader)
            {
                overlayLoaderAskerPassed = overlayLoaderAsker;
            }
            // Cleared first so that a null after the nested coroutine means retrieval produced
            // nothing.
            LoadingMainSelderexLiveEnvironment = null;
            yield return MonobehaviourExtensionForNestedCoroutine.StartNestedCoroutine(this, EnvironmentsProvider.main.RetrieveLoadedEnvironment(lastEnvironmentData, (value) => { LoadingMainSelderexLiveEnvironment = value; }, loadCoroutine, overlayLoaderAskerPassed, ProgressCallback), loadCoroutine, false);
            if (LoadingMainSelderexLiveEnvironment != null)
            {
                // Prefab environments are parented under the manager. Scene assets are left where
                // the provider placed them.
                if (!lastEnvironmentData.isSceneAsset)
                {
                    LoadingMainSelderexLiveEnvironment.transform.SetParent(this.transform);
                }
            }

            if (useLoader)
            {
                overlayLoaderAsker.LoaderNotLongerNeeded();
            }

            if (LoadingMainSelderexLiveEnvironment!= null)
            {
                // The environment stays inactive until the main plane reaches Setted.
                LoadingMainSelderexLiveEnvironment.gameObject.SetActive(false);
            }

            while (MainPlaneManager.main.Status != MainPlaneStatus.Setted)
            {
                yield return null;
            }
            yield return null;
            yield return null;

            if (LoadingMainSelderexLiveEnvironment != null)
            {
                // The object is activated before Initialize and publication. The loading reference
                // is cleared after that, so DismissEnvironment will not dismiss the same object
                // twice.
                LoadingMainSelderexLiveEnvironment.gameObject.SetActive(true);
                LoadingMainSelderexLiveEnvironment.Initialize(lastEnvironmentData);
                OverEnvironment = LoadingMainSelderexLiveEnvironment;
                LoadingMainSelderexLiveEnvironment = null;
                Status = EventEnvironmentManagerStatus.Loaded;
            }
            else
            {
                // On failure a localized error popup is shown. The askers are then cleared and
                // Status returns to Unloaded, so a later AskForEnvironment can start a new load.
                var sk = SelderexLiveStringKeyData.GetOneNew(this, SelderexLiveStringKey.ErrorEnvironment);
                UserInterfaceBridge.OpenSimpleDialogPopUp(LocalizedStringsManager.main.GetString(sk));
                DismissEnvironment(true);
            }
        }

        /// <summary>
        /// Stops the load, releases the loader, and dismisses both the published and the
        /// in-progress environment. It then halts provider work, returns to the default scene and
        /// sets Unloaded, which also sets Progress to 0.
        /// </summary>
        protected void DismissEnvironment(bool clearAskers = true)
        {
            if (loadCoroutine != null)
            {
                this.StopNestableCoroutine(loadCoroutine);
            }
            if (overlayLoaderAsker!=null)
            {
                overlayLoaderAsker.LoaderNotLongerNeeded();
            }

            if (OverEnvironment != null)
            {
                OverEnvironment.Dismiss();
                // Assigning null through the setter raises the change events with null.
                // EnvironmentSoundManager clears its audio lists when it receives that.
                OverEnvironment = null;
            }

            if (LoadingMainSelderexLiveEnvironment != null)
            {
                LoadingMainSelderexLiveEnvironment.Dismiss();
                LoadingMainSelderexLiveEnvironment = null;
            }
            EnvironmentsProvider.main.StopAllDownloadAndLoad();
            
            if (clearAskers)
            {
                environmentAskers.Clear();
            }

            AdditiveSceneSwitcher.main.BackToDefaultScene(() => { });
            Status = EventEnvironmentManagerStatus.Unloaded;
        }

        protected void ProgressCallback(float progress)
        {
            Progress = progress;
        }
    }
}
