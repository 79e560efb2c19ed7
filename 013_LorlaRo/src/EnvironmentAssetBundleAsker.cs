/*
 * Loads environment content from asset bundles through the base asker, by three coroutine entry
 * points: one asset, every asset in a bundle, or a scene bundle. Each entry point stores the
 * optional progress callback (and, for the asset paths, the overlay) in fields, and the base
 * class's waiting hooks then push loading progress to them. Every entry point ends by reporting
 * progress 1. The scene path first releases any bundle still held, waits for the status to read
 * BundleUnavailable, then asks for the new bundle and reports the name of its first scene.
 */
using AssetBundleHelpers;
using LorlaRo.Common;
using System.Collections;
using System.IO;
using UnityEngine;

public class EnvironmentAssetBundleAsker : AssetBundleAsker
{
    [Header("Debug")]
    public bool debug;

    /// <summary>
    /// Set by StartAsk and StartAskAll only; StartAskScene leaves it as it was, so an overlay from
    /// an earlier asset call keeps receiving progress.
    /// </summary>
    protected OverlayLoaderAskerBase OverlayLoaderAskerBase;

    public event System.Action<float> progressCallback;

    public IEnumerator StartAsk(string assetBundleName, AssetFromBundle<GameObject> assetFromBundleToAks, NestableCoroutine askerCoroutine, OverlayLoaderAskerBase overlayLoaderAskerBase = null, System.Action<float> progressCallback = null)
    {
        OverlayLoaderAskerBase = overlayLoaderAskerBase;
        this.progressCallback = progressCallback;
        yield return null;
        // The bundle name is stored on the asker before the retrieval coroutine runs.
        Name = assetBundleName;
        yield return this.StartNestedCoroutine(RetrieveAssetFromBundle(assetFromBundleToAks, askerCoroutine), askerCoroutine);
        progressCallback?.Invoke(1);
    }

    public IEnumerator StartAskAll(string assetBundleName, AssetFromBundleList<GameObject> assetFromBundleList, NestableCoroutine askerCoroutine, OverlayLoaderAskerBase overlayLoaderAskerBase = null, System.Action<float> progressCallback = null)
    {
        OverlayLoaderAskerBase = overlayLoaderAskerBase;
        this.progressCallback = progressCallback;
        yield return null;
        Name = assetBundleName;
        yield return this.StartNestedCoroutine(RetrieveAssetsFromBundle(assetFromBundleList, askerCoroutine), askerCoroutine);
        progressCallback?.Invoke(1);
    }

    public IEnumerator StartAskScene(string assetBundleName, System.Action<string> callback, System.Action<float> progressCallback = null)
    {
        this.progressCallback = progressCallback;

        // A bundle still held from an earlier ask is released first, and the loop below waits
        // until it is fully gone before the new name is set.
        if (AskStatus != AssetBundleAskStatus.BundleUnavailable)
        {
            AssetBundleNoLongerNeeded(false);
        }

        while (AskStatus != AssetBundleAskStatus.BundleUnavailable)
        {
            yield return null;
        }

        yield return null;

        Name = assetBundleName;
        AskForAssetBundle();

        // Polls once per frame until the ask leaves Waiting, whatever state it ends in.
        while (AskStatus == AssetBundleAskStatus.Waiting)
        {
            yield return null;
        }

        yield return null;

        // The callback runs only for a streamed scene bundle and gets the first scene's file name,
        // e.g. "Assets/Scenes/Forest.unity" becomes "Forest"; otherwise it is never called and the
        // caller keeps its own default.
        if (AssetBundleLoaded.Bundle != null && AssetBundleLoaded.Bundle.isStreamedSceneAssetBundle)
        {
            string sceneName = Path.GetFileNameWithoutExtension(AssetBundleLoaded.Bundle.GetAllScenePaths()[0]);
            callback(sceneName);

        }
        progressCallback?.Invoke(1);
    }

    public void Stop()
    {
        AssetBundleNoLongerNeeded(true);
    }

    public override void OnAskStatusChanged()
    {
        if (debug)
        {
            Debug.Log("BUNDLE new Status  " + AskStatus);
        }
    }

    public override void OnAssetBundleWaiting()
    {
        if (debug)
        {
            Debug.Log("WAITING BUNDLE" + AssetBundlesManager.main.GetBundlesLoadingProgress(this));
        }

        // Progress is queried from the manager only when someone is listening.
        if (OverlayLoaderAskerBase != null || progressCallback != null)
        {
            float progress = AssetBundlesManager.main.GetBundlesLoadingProgress(this);
            if (OverlayLoaderAskerBase != null)
            {
                OverlayLoaderAskerBase.Progress = progress;
            }

            progressCallback?.Invoke(progress);
        }
    }

    public override void OnLoadAssetWaiting(AssetFromBundleObject assetLoading)
    {
        if (debug)
        {
            Debug.Log("WAITING ASSET " + assetLoading.Progress);
        }

        if (OverlayLoaderAskerBase != null)
        {
            OverlayLoaderAskerBase.Progress = assetLoading.Progress;
        }

        progressCallback?.Invoke(assetLoading.Progress);
    }
}
