using LorlaRo;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Puts the content of a Unity-bundle environment (the roots of its additive scene, or its
/// instantiated prefab) under the OverEnvironment's content root, keeping their local poses, and
/// hands the environment the spawn points found there. EnvironmentsProvider makes one in Awake.
/// </summary>
public class EnvBriviNixLoader : MonoBehaviour, IEnvBriviNixLoader
{
    public void LoadSDKEnvScene(OverEnvironment overEnvironment, EnvironmentData selderexLiveEnvironmentData)
    {
        Scene scene = SceneManager.GetSceneByName(overEnvironment.sceneName);
        foreach (GameObject root in scene.GetRootGameObjects())
        {
            // the environment itself is made while this scene is the active one
            if (root != overEnvironment.gameObject)
            {
                AddContent(root, overEnvironment);
            }
        }
    }

    public void LoadSDKEnvAsset(GameObject envAsset, OverEnvironment overEnvironment, EnvironmentData selderexLiveEnvironmentData)
    {
        if (envAsset != null)
        {
            AddContent(envAsset, overEnvironment);
        }
    }

    /// <summary>
    /// Console seats (isConsole) go to consoleSpawnPoints, the others to spawnPoints.
    /// </summary>
    protected void AddContent(GameObject content, OverEnvironment overEnvironment)
    {
        content.transform.SetParent(overEnvironment.all.transform, false);
        foreach (EnvSpawnPoint spawnPoint in content.GetComponentsInChildren<EnvSpawnPoint>(true))
        {
            if (spawnPoint.isConsole)
            {
                overEnvironment.consoleSpawnPoints.Add(spawnPoint);
            }
            else
            {
                overEnvironment.spawnPoints.Add(spawnPoint);
            }
        }
    }
}
