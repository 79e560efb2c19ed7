/*
 * Singleton that survives scene loads and drives each scene change through a coroutine.
 * ChangeScene records the requested scene and starts SceneChanged, which sets the status to
 * Changing (raising the static event), optionally waits until UnloadAssetsManager reports it has
 * stopped unloading, and then loads the scene synchronously or asynchronously. An asynchronous
 * load can be held at the activation step until AllowSceneChange is called. Afterwards it releases
 * temporary textures, records the new actual scene and sets the status to Changed. Progress
 * mirrors the running async operation and is copied each frame into a field shown in the
 * Inspector.
 */
using LorlaRo.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace LorlaRo.Core {
    public class ChangeSceneManager : MonoBehaviour
    {

        /// <summary>
        /// Set in Awake by the first instance; any later copy destroys its own GameObject.
        /// </summary>
        public static ChangeSceneManager main;

        [SerializeField]
        private ChangeSceneStatus _changeSceneStatus;

        public ChangeSceneStatus ChangeSceneStatus
        {
            get { return _changeSceneStatus; }
            private set
            { 
                _changeSceneStatus = value;
                // Listeners receive chosedScene, so it must hold the requested scene before the
                // status changes; ChangeScene assigns it before starting the coroutine.
                ChangeSceneStatusChanged(_changeSceneStatus, chosedScene);
            }
        }

        [SerializeField]
        private SceneName chosedScene;

        public SceneName ChosedScene
        {
            get { return chosedScene; }
        }

        [SerializeField]
        private SceneName actualScene;

        public SceneName ActualScene
        {
            get { return actualScene; }
        }


        /// <summary>
        /// Non-null only while an async load is running; SceneChanged clears it one frame after
        /// loading finishes.
        /// </summary>
        AsyncOperation asyncOperation;
        /// <summary>
        /// Copy of Progress refreshed in Update for display; writing it has no effect on loading.
        /// </summary>
        [SerializeField]
        [Range(0,1)]
        public float _progress;
        

        public float Progress
        {
            get
            {
                // Reports 0 when no async load is running, which includes every synchronous load.
                if (asyncOperation != null)
                    return asyncOperation.progress;
                return 0;
            }
        }

        public bool IsAllLoaded
        {
            // True only once the async operation reports full progress; after SceneChanged clears
            // the operation, it reads false again.
            get { return this.Progress >= 1; }
        }

        /// <summary>
        /// Whether a held async load may activate; SceneChanged seeds it from its argument, and
        /// AllowSceneChange can flip it to true mid-load.
        /// </summary>
        [Header("Allow")]
        [SerializeField]
        protected bool lastAllowSceneActivation;


        /// <summary>
        /// Starts with an empty handler, so the status setter can raise it without a null check.
        /// </summary>
        public static event Action<ChangeSceneStatus, SceneName> ChangeSceneStatusChanged = (ChangeSceneStatus s, SceneName x) => { };

        [Header("Utils")]
        public bool releaseRenderTextures = true;

        void Awake()
        {
            // The first instance is detached to the scene root because DontDestroyOnLoad only
            // keeps root objects alive.
            if (main == null)
            {
                main = this;
                transform.SetParent(null);
                DontDestroyOnLoad(this);
            }
            else
            {
                Destroy(this.gameObject);
                return;
            }
            
            {
                string s = SceneManager.GetActiveScene().name;
                // Enum.Parse throws if the active scene's name is not a SceneName member, so every
                // scene where the first manager wakes must have a matching member.
                actualScene = (SceneName)System.Enum.Parse(typeof(SceneName), s);
            }
        }

        void Start()
        {

         }
       
        // Update is called once per frame
        void Update()
        {
            _progress = Progress;
        }


        public void ChangeScene(SceneName scene, bool async = false, bool unloadUnusedAssets = true, bool allowSceneActivation = true)
        {
            chosedScene = scene;
            StartCoroutine(SceneChanged(scene, async, unloadUnusedAssets, allowSceneActivation));
        }

        IEnumerator SceneChanged(SceneName scene, bool async, bool unloadUnusedAssets = true, bool allowSceneActivation = true)
        {

            // Raising Changing first lets listeners react before any unloading or loading begins.
            this.ChangeSceneStatus = ChangeSceneStatus.Changing;

            lastAllowSceneActivation = allowSceneActivation;

            if (unloadUnusedAssets)
            {
                UnloadAssetsManager.main.UnloadUnusedAssets();
                // Polls once per frame until the unload manager reports Stoped, so the new scene
                // loads only after unused assets have been freed.
                while (UnloadAssetsManager.main.UnloadUnusedAssetsStatus != UnloadUnusedAssetsStatus.Stoped)
                {                 
                    yield return null;
                }
            }           

            if (!async)
            {
                // In Unity, a synchronous load takes effect at the end of the frame, and the steps
                // below still run in this coroutine.
                SceneManager.LoadScene(scene.ToString());
            }
            else
            {
                if (scene == SceneName.Main)
                    asyncOperation = SceneManager.LoadSceneAsync(scene.ToString());
                else
                    asyncOperation = SceneManager.LoadSceneAsync(scene.ToString());

                // For example, with ChangeScene(scene, true, true, false), Unity holds progress at
                // 0.9 and isDone at false. Once AllowSceneChange sets the flag, the next loop pass
                // enables activation, the load completes, and the loop exits.
                if (!allowSceneActivation)
                {
                    asyncOperation.allowSceneActivation = false;
                    Debug.Log("Pro :"+asyncOperation.progress);
                    while (!asyncOperation.isDone)
                    {
                        // Check if the load has finished
                        if (asyncOperation.progress >= 0.9f && lastAllowSceneActivation)
                        {
                            //Activate the Scene
                            asyncOperation.allowSceneActivation = true;
                        }

                        yield return null;
                    }
                }
                else
                {
                    // Yielding the operation resumes the coroutine only after loading and
                    // activation are both done.
                    yield return asyncOperation;
                }
            }

            // Temporary textures are released only after the new scene is in place, and only while
            // releaseRenderTextures is set.
            if (releaseRenderTextures)
                UnloadAssetsManager.main.RemoveAllTempTexture();

            // One more frame passes before the operation is dropped, so for that frame Progress
            // reads 1 and IsAllLoaded is true.
            yield return null;
            asyncOperation = null;
           
            // actualScene is updated before Changed is raised, so listeners already see the new
            // scene.
            actualScene = scene;
             this.ChangeSceneStatus = ChangeSceneStatus.Changed;
        }

        public void AllowSceneChange()
        {
            // Has an effect only during a change that started with activation held; otherwise the
            // flag is already true or nothing is loading.
            if (this.ChangeSceneStatus == ChangeSceneStatus.Changing  && !lastAllowSceneActivation)
            {
                lastAllowSceneActivation = true;
            }
        }

    }
}
