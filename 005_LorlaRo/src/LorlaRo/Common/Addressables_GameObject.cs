/*
 * Loads a GameObject asset through an Addressables reference and tracks the load in a status
 * value; the subclass at the end instantiates the loaded prefab under a parent transform. Start
 * marks the component as started and runs the first load. After that, OnEnable and OnDisable
 * reload and unload only when loadAndUnloadOnEnableAndDisable is set, and OnDestroy always
 * unloads. Every write to Status first runs the OnSatusChange hook and then raises
 * Addressables_LoadStatusChanged. The completion handler checks whether an unload arrived during
 * loading and releases the asset instead of storing it. Unload with block set locks the component,
 * so later Load calls do nothing.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.Events;


namespace LorlaRo.Common
{
    public class Addressables_GameObject : MonoBehaviour
    {
        /// <summary>
        /// Event that informes that the status have changed.
        /// </summary>
        public event Action<Addressables_LoadStatus> Addressables_LoadStatusChanged = new Action<Addressables_LoadStatus>((a) => { });


        [SerializeField]
        protected Addressables_LoadStatus _status;
        protected Addressables_LoadStatus Status
        {
            get => _status;
            // Each assignment, even of the same value, runs the subclass hook before the event, so
            // subscribers already see what the hook did (for example a new instance).
            set
            {
                _status = value;
                OnSatusChange();
                Addressables_LoadStatusChanged(_status);
            }
        }
        public AssetReferenceGameObject address = default;
        [SerializeField]
        protected bool loadAndUnloadOnEnableAndDisable = false;
        [SerializeField]
        protected bool isLocked = false;
        protected bool IsLocked { get => isLocked; set => isLocked = value; }
        /// <summary>
        /// Unity calls OnEnable before Start, so this flag keeps OnEnable from loading before Start
        /// has done the first load.
        /// </summary>
        private bool isStarted = false;

        [SerializeField]
        /// <summary>
        /// Score Object in memory
        /// </summary>
        public GameObject result;

        [SerializeField]
        protected bool automaticEnableImage = false;

        protected void OnDestroy()
        {
            Unload();
        }

        protected void OnEnable()
        {
            if (isStarted && loadAndUnloadOnEnableAndDisable)
            {
                Load();
            }
        }

        protected void OnDisable()
        {
            if (isStarted && loadAndUnloadOnEnableAndDisable)
            {
                Unload();
            }
        }

        protected void Start()
        {
            isStarted = true;
            Load();
        }


        protected virtual void OnSatusChange()
        { }


        protected void Addressables_ImageLocalStreamer_Completed(AsyncOperationHandle<GameObject> obj)
        {
            // Detaches the handler so that a later Load call registers exactly one completion
            // callback.
            obj.Completed -= Addressables_ImageLocalStreamer_Completed;

            // If Unload ran while loading, it skipped the release because the status was Loading
            // and only set Unload; calling it again now sees Unload and releases the finished
            // load.
            if (Status == Addressables_LoadStatus.Unload)
            {
                Unload();
                return;
            }
            else
            {
                result = obj.Result;
                // result is stored before the status changes, so the hook and the subscribers
                // reading result on Loaded find the asset.
                Status = Addressables_LoadStatus.Loaded;
            }
        }


        public void Load()
        {
            if (IsLocked == false)
            {
                Status = Addressables_LoadStatus.Loading;
                address.LoadAssetAsync<GameObject>().Completed += Addressables_ImageLocalStreamer_Completed;
            }
        }


        public void Unload(bool block = false)
        {
            result = null;

            // A Loading status is skipped on purpose: the completion handler performs that release
            // when it finds Unload. A status of None releases nothing.
            if (Status == Addressables_LoadStatus.Loaded || Status == Addressables_LoadStatus.Unload)
            {
                address.ReleaseAsset();
            }
            Status = Addressables_LoadStatus.Unload;
            // Locking makes every later Load a no-op until IsLocked is cleared again.
            if (block)
            {
                IsLocked = true;
            }
        }
    }

    public class Addressables_GameObject_Instance : Addressables_GameObject
    {
        [Header("Addressables_GameObject_Instance")]
        public Transform parentTrans;

        [ReadOnly]
        public GameObject instance;

        /// <summary>
        /// Keeps at most one live instance: None and Unload destroy it, Loaded replaces it with a
        /// new copy of result, and Loading leaves it as is.
        /// </summary>
        protected override void OnSatusChange()
        {
            switch (Status)
            {
                case Addressables_LoadStatus.None:
                    if (instance != null)
                    {
                        Destroy(instance);
                        instance = null;
                    }
                    break;
                case Addressables_LoadStatus.Unload:
                    if (instance != null)
                    {
                        Destroy(instance);
                        instance = null;
                    }
                    break;
                case Addressables_LoadStatus.Loading:

                    break;
                case Addressables_LoadStatus.Loaded:
                    if (instance != null)
                    {
                        Destroy(instance);
                        instance = null;
                    }

                    if (result != null)
                    {
                        // Clones the loaded prefab as a child of parentTrans; with no parent set,
                        // Unity places the clone at the scene root.
                        instance = GameObject.Instantiate(result, parentTrans);
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
