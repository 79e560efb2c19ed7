/*
 * Keeps one lighting scene loaded additively next to the home scene and swaps it on request. A
 * persistent singleton listens to ChangeSceneManager: when a scene change reports Changed it
 * restores the default lighting scene, and on any other status it forgets the recorded lighting
 * scene and stops a running switch. ChangeLightData and UnloadSceneData either start a switch
 * coroutine or, while one runs, park the request in a single pending slot. Each switch unloads the
 * previous scene, waits for asset cleanup, loads and activates the new one and rebuilds light
 * probes. It then runs the callback, raises AdditiveSceneSwitched and starts the pending request
 * if it differs.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;
using LorlaRo.Core;

public class AdditiveSceneSwitcher : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; any later instance destroys its own GameObject.
    /// </summary>
    public static AdditiveSceneSwitcher main;
    /// <summary>
    /// Name of the lighting scene recorded as loaded, empty when none. It is set before its load
    /// finishes and is wiped without unloading while a scene change is in progress.
    /// </summary>
    [SerializeField]
    public string actualLightingScenesName;
    public string defaultLightScene = "SimpleLightScene";
    /// <summary>
    /// Its ToString() must name a loaded scene, because each switch makes that scene active before
    /// unloading the old lighting scene.
    /// </summary>
    public SceneName mainHomeScene;
    /// <summary>
    /// When true, a finished scene change restores default lighting only if the new scene is
    /// SceneName.Main.
    /// </summary>
    public bool automaticActivationOnlyInMainScene = true;
    /// <summary>
    /// Non-null while a switch runs; IsSwitchingAdditiveScene reads it and the coroutine clears it
    /// when it ends.
    /// </summary>
    public Coroutine switchSceneCoroutine;

    public bool IsSwitchingAdditiveScene { get { return !(switchSceneCoroutine is null); } }

    /// <summary>
    /// Holds a single waiting request: a newer one overwrites it, and the overwritten request's
    /// callback never runs.
    /// </summary>
    protected ChangeLightDataRequest pengingChangeLightDataRequest;
    /// <summary>
    /// Starts with an empty handler so Invoke needs no null check.
    /// </summary>
    public static event Action AdditiveSceneSwitched = () =>
    {

    };

    void Awake()
    {   // Set this object as singleton hash and Avoids destruction during level changes
        if (main == null)
        {
            main = this;
            // Detached first because DontDestroyOnLoad only acts on root objects.
            transform.SetParent(null);
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        ChangeSceneManager.ChangeSceneStatusChanged += OnChangeSceneStatusChanged;

        // Applies the current status once, since the event only reports later changes.
        OnChangeSceneStatusChanged(ChangeSceneManager.main.ChangeSceneStatus, ChangeSceneManager.main.ActualScene);
    }

    void OnDestroy()
    {
        ChangeSceneManager.ChangeSceneStatusChanged -= OnChangeSceneStatusChanged;
    }
    protected void OnChangeSceneStatusChanged(ChangeSceneStatus changeSceneStatus, SceneName sceneName)
    {
        switch (changeSceneStatus)
        {
            case ChangeSceneStatus.Changed:
                // For example, with the flag true and ActualScene not Main, no lighting scene is
                // loaded and the record stays empty.
                if (!automaticActivationOnlyInMainScene || ChangeSceneManager.main.ActualScene == SceneName.Main)
                    BackToDefaultScene();
                break;
            default:
                // For every status other than Changed, the record is cleared without unloading, so
                // a later request loads even the same name again, and a running switch is stopped
                // without running its callback.
                actualLightingScenesName = "";
                if (!(switchSceneCoroutine is null))
                {
                    StopCoroutine(switchSceneCoroutine);
                }
                switchSceneCoroutine = null;
                break;
        }
    }

    [ContextMenu("BackToDefaultScene")]
    public void BackToDefaultScene(Action callback = null)
    {
        ChangeLightData(defaultLightScene, callback);
    }

    public void ChangeLightData(string sceneName, Action callback = null)
    {
        // When no switch runs, a request for the scene already recorded as current is ignored,
        // and so is its callback.
        if (IsSwitchingAdditiveScene || sceneName != actualLightingScenesName)
        {
            ChangeLightDataRequest newChangeLightDataRequest = new ChangeLightDataRequest();
            newChangeLightDataRequest.sceneName = sceneName;
            newChangeLightDataRequest.callback = callback;

            if (IsSwitchingAdditiveScene)
            {
                // During a switch the request replaces any pending one and runs after the current
                // switch ends.
                pengingChangeLightDataRequest = newChangeLightDataRequest;
            }
            else
            {
                StartSwitch(newChangeLightDataRequest);
            }
        }
    }

    public void UnloadSceneData(string sceneName, Action callback = null)
    {
        // Acts only when sceneName is the recorded scene and then switches back to
        // defaultLightScene. If the recorded scene already is the default, the switch loads and
        // unloads nothing and only runs the callback.
        if(sceneName == actualLightingScenesName)
        {
            ChangeLightDataRequest newChangeLightDataRequest = new ChangeLightDataRequest();
            newChangeLightDataRequest.sceneName = defaultLightScene;
            newChangeLightDataRequest.callback = callback;

            if (IsSwitchingAdditiveScene)
            {
                pengingChangeLightDataRequest = newChangeLightDataRequest;
            }
            else
            {
                StartSwitch(newChangeLightDataRequest);
            }
        }
    }

    void StartSwitch(ChangeLightDataRequest changeLightDataRequest)
    {
        // Also reached from the end of a switch coroutine when a pending request follows.
        if (!(switchSceneCoroutine is null))
        {
            StopCoroutine(switchSceneCoroutine);
        }
        switchSceneCoroutine = StartCoroutine(SwitchSceneCoroutine(changeLightDataRequest.sceneName, changeLightDataRequest.callback));
    }

    IEnumerator SwitchSceneCoroutine(String sceneToLoad, Action callback = null)
    {
        // The scene to drop is read when the coroutine starts, not when the request was made.
        String sceneToUnload = actualLightingScenesName;
        {
            // Skipped when nothing is recorded or the same scene is asked for, e.g. current "A"
            // and request "A" give no unload and no load.
            if (!String.IsNullOrEmpty(sceneToUnload) && sceneToUnload != sceneToLoad)
            {
                // Ensure the active scene is always the homeMenu so
                // we can unload the previous scene.
                SceneManager.SetActiveScene(SceneManager.GetSceneByName(mainHomeScene.ToString()));
                yield return null;
                AsyncOperation unloadop = SceneManager.UnloadSceneAsync(sceneToUnload, UnloadSceneOptions.UnloadAllEmbeddedSceneObjects);
                if (!(unloadop is null))
                {
                    while (!unloadop.isDone)
                    {
                        yield return null;
                    }
                }
                // After the unload, waits until UnloadAssetsManager reports Stoped before loading
                // the next scene.
                UnloadAssetsManager.main.UnloadUnusedAssets();
                while (UnloadAssetsManager.main.UnloadUnusedAssetsStatus != UnloadUnusedAssetsStatus.Stoped)
                {
                    yield return null;
                }
            }
            yield return null;
            // Only load and set a scene active if scene is not empty and not already loaded.
            if (!String.IsNullOrEmpty(sceneToLoad) && sceneToLoad != sceneToUnload)
            {
                // The name is recorded before loading, so a request for the same scene made
                // mid-load is dropped when the switch ends.
                actualLightingScenesName = sceneToLoad;
                AsyncOperation loadop = SceneManager.LoadSceneAsync(sceneToLoad, LoadSceneMode.Additive);
                if (!(loadop is null))
                {
                    while (!loadop.isDone)
                    {
                        yield return null;
                    }
                    // Made active so its lighting settings apply and newly created objects go into
                    // it.
                    SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneToLoad));
                    yield return null;
                    LightProbes.TetrahedralizeAsync();
                }
                else
                {
                    // The name stays recorded even though nothing was loaded.
                    Debug.LogError("Load scene error Gestita 2 loadop == null: ");
                }
            }


        }
        // The callback and event run even when nothing was loaded or unloaded.
        callback?.Invoke();
        AdditiveSceneSwitched.Invoke();

        if (!(pengingChangeLightDataRequest is null))
        {
            ChangeLightDataRequest secoundChangeLightDataRequest = pengingChangeLightDataRequest;
            pengingChangeLightDataRequest = null;
            // A pending request for the scene just loaded is dropped and its callback is never
            // run.
            if (secoundChangeLightDataRequest.sceneName != actualLightingScenesName)
            {
                StartSwitch(secoundChangeLightDataRequest);
            }
            else
            {
                switchSceneCoroutine = null;
            }
        }
        else
        {
            switchSceneCoroutine = null;
        }
    }


    /// <summary>
    /// Pairs a lighting scene name with the callback to run when its switch ends.
    /// </summary>
    public class ChangeLightDataRequest
    {
        public string sceneName;
        public Action callback;
    }
}
