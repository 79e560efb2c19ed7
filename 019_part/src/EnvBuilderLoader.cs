/*
 * Loads a builder-made environment. Start registers this component as EnvironmentsProvider's
 * builder loader. LoadBuilderEnv then runs as a coroutine: it loads a GLB from a URL through a
 * fresh child loader and forwards its progress, places the loaded object under the environment's
 * root, and attaches a BuilderFileLoader that reads the local file.
 */
using System;
using System.Collections;
using LorlaRo;
using LorlaRo.Common;
using LorlaRo.LightManager;
using UnityEngine;

public class EnvBuilderLoader : MonoBehaviour, IEnvBuilderLoader
{
    void Start(){
        EnvironmentsProvider.main.builderEnvLoader = this;
    }

    public IEnumerator LoadBuilderEnv(string glbUrl, string fileSelderexLocalPath, OverEnvironment overEnvironment, EnvironmentData environmentData,
        NestableCoroutine mainCoroutine, Action<float> progressCallback = null)
    {
        var selderexGltfLoader = gameObject.GetNewChildWith<SelderexGLTFLoader>();


        // Named delegate so the same instance can be unsubscribed after the load; progressCallback
        // may be null.
        Action<float> selderexGLTFLoaderOnOnLoadingPercentage = delegate(float percentage)
        {
            progressCallback?.Invoke(percentage);
        };
        selderexGltfLoader.OnLoadingPercentage +=selderexGLTFLoaderOnOnLoadingPercentage;
        yield return selderexGltfLoader.LoadUrl(glbUrl , transform, mainCoroutine).AsIEnumerator();
        // Unsubscribing after the yield means this handler only reports progress for this one
        // load.
        selderexGltfLoader.OnLoadingPercentage -=selderexGLTFLoaderOnOnLoadingPercentage;

        GameObject eventsMain = selderexGltfLoader.m_GLTFastGameObject;
        eventsMain.transform.SetParent(overEnvironment.all.transform);
        // Local pose is reset so the loaded content sits exactly at the origin of the environment
        // root.
        eventsMain.transform.localPosition = Vector3.zero;
        eventsMain.transform.localRotation = Quaternion.identity;
        eventsMain.gameObject.SetLayerRecursively(LayerMask.NameToLayer("ArLayer"));


        BuilderFileLoader builderFileLoader = eventsMain.gameObject.AddComponent<BuilderFileLoader>();
        // Runs only after the GLB content exists, because it receives that GameObject and the
        // environment data version.
        builderFileLoader.LoadFromFileAndInit(fileSelderexLocalPath, eventsMain.gameObject, environmentData.version);
    }
}
