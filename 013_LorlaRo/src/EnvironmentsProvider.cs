/*
 * Turns EnvironmentData into an OverEnvironment through the RetrieveLoadedEnvironment coroutine,
 * which picks a branch by environment type and hands the result to a callback. Downloaders are
 * components on this GameObject; every lookup rebuilds the lists from the children and reuses a
 * downloader whose identifier path matches the asset id and normalized file name, otherwise it
 * adds a new one. Awake loads the recently used GLB folder list from PlayerPrefs, adds cache
 * folders found on disk, then deletes the folders past maxGLBSaved. Each GLB downloader lookup
 * moves that downloader's folder to the front of the list and saves it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Linq;
using AssetBundleHelpers;
using LorlaRo.Common;
using LorlaRo;
using System;

/// <summary>
/// Builds an OverEnvironment from EnvironmentData. The source can be a test prefab, an editor fake
/// scene, an in-app generic environment, a Unity scene bundle, or a builder model file with its
/// ".selderex" layout file. It also keeps an MRU list of model cache folders.
/// </summary>
public class EnvironmentsProvider : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; with several instances, the one whose Awake ran last is kept.
    /// </summary>
    public static EnvironmentsProvider main;

    /// <summary>
    /// Awake overwrites this with a newly added EnvBriviNixLoader component.
    /// </summary>
    public IEnvBriviNixLoader briviNixEnvLoader;
    public IEnvBuilderLoader builderEnvLoader;

    [Header("SelderexLiveBundle")]
    [SerializeField] protected EnvironmentAssetBundleAsker selderexLiveEnvironmentAssetBundleAsker;
    /// <summary>
    /// Cleared at the start of each UnitySDKBundle load, then set to the downloader for that load.
    /// </summary>
    [SerializeField] protected EnvironmentAssetsDownloader lastSelderexLiveEnvironmentDownloader;
    /// <summary>
    /// Rebuilt from the child components on every lookup or stop, so its contents are only a
    /// snapshot.
    /// </summary>
    [SerializeField] protected List<EnvironmentAssetsDownloader> selderexLiveEnvironmentAssetsDownloaders = new List<EnvironmentAssetsDownloader>();

    [Header("BuilderFile")]
    [SerializeField] protected OverEnvironment genericExperienceEnv;
    [SerializeField] protected OverEnvironment genericExperienceEnv_Virtual;
    [SerializeField] protected SelderexGLBAssetDownloader lastSelderexGLBContentDownloader;
    [SerializeField] protected List<SelderexGLBAssetDownloader> glbAssetDownloaders = new List<SelderexGLBAssetDownloader>();


    [Header("Builder File Cache")]
    public List<string> lastLoadedGLBList = new List<string>();
    /// <summary>
    /// Entries at index maxGLBSaved and above have their folders deleted in Awake; with 3, the
    /// fourth entry onward goes.
    /// </summary>
    public int maxGLBSaved = 3;

    [Header("IPFS")]
    [SerializeField] private IpfsAsker ipfsAsker;

    [Header("Skybox")]
    [SerializeField] protected GameObject skyboxPrefab;


    [Header("Test")]
    public bool usePrefabs;
    /// <summary>
    /// Matched by prefabEventId against environmentIndex when usePrefabs is on.
    /// </summary>
    [SerializeField] protected List<OverEnvironment> _mainSelderexLiveEnvironmentPrefabs;
    public bool useFakeScene;
    public string fakeSceneName;

    [Header("Editor")]

    public bool useWindowsBundleInEditorIfAndroid;
    public bool useTestAwait;
    /// <summary>
    /// Only acted on in the editor.
    /// </summary>
    public bool clearGLBCacheOnAwake;

    protected void Awake()
    {
        main = this;
        briviNixEnvLoader = gameObject.AddComponent<EnvBriviNixLoader>();

        // The list must be filled from prefs and disk before pruning, or folders missing from
        // prefs would never be trimmed. Example: saved a,b plus folders c,d with max 3 gives
        // a,b,c,d, and d's folder is deleted.
        ReadPrefList();
        DeleteFromLastGLBList();

        if (Application.isEditor && clearGLBCacheOnAwake)
        {
            // Deletes every .glb under persistentDataPath, not only the cache folders, and leaves
            // the recent list as it is.
            ClearGLBCache();
        }
    }

    /// <summary>
    /// Coroutine that always finishes by calling SelderexLiveEventEnvironmentCallback. It passes null
    /// when a required download or metadata request fails. The returned environment is inactive,
    /// and the caller has to activate it.
    /// </summary>
    public IEnumerator RetrieveLoadedEnvironment(EnvironmentData environmentData, System.Action<OverEnvironment> SelderexLiveEventEnvironmentCallback, NestableCoroutine mainCoroutine, OverlayLoaderAskerBase overlayLoaderAskerBase = null, System.Action<float> progressCallback = null)
    {
        yield return null;

        // A prefab with a matching id is instantiated and returned at once; unlike the other
        // branches it is not deactivated here. With no match the code falls through to the fake
        // scene and type branches.
        if (usePrefabs)
        {
            foreach (OverEnvironment env in _mainSelderexLiveEnvironmentPrefabs)
            {
                if (env.prefabEventId == environmentData.environmentIndex)
                {
                    OverEnvironment envObj = Instantiate(env, transform);
                    SelderexLiveEventEnvironmentCallback(envObj);
                    yield break;
                }
            }
        }

        // Editor-only shortcut: after the light-data scene change it returns whatever
        // OverEnvironment FindObjectOfType finds, which can be null.
        if (useFakeScene && Application.isEditor)
        {
            bool sceneLoaded = false;

            AdditiveSceneSwitcher.main.ChangeLightData(fakeSceneName, delegate
            {
                sceneLoaded = true;
            });

            while (!sceneLoaded)
            {
                yield return null;
            }

            OverEnvironment env = FindObjectOfType<OverEnvironment>();
            SelderexLiveEventEnvironmentCallback(env);
            yield break;
        }


        string experienceId = "";
        string experienceFileName = "";
        OverEnvironment environment = null;

        // Types without a case here end the coroutine without calling the callback, and the
        // deprecated bundle case only logs an error and breaks.
        switch (environmentData.selderexLiveEnvironmentType)
        {
            case EnvironmentType.InAppGenericEnv:
            case EnvironmentType.InAppGenericEnv_NoPlane:
                // Deactivated so the caller decides when to show it; the NoPlane variant also
                // turns off the main plane's rendering.
                environment = Instantiate(genericExperienceEnv, transform);
                environment.gameObject.SetActive(false);

                if (environmentData.selderexLiveEnvironmentType == EnvironmentType.InAppGenericEnv_NoPlane)
                {
                    environment.DisableMainPlaneRendering();
                }

                SelderexLiveEventEnvironmentCallback(environment);
                break;
            case EnvironmentType.SelderexLiveBundle_Deprecated:

                Debug.LogError("Deprecated MALISSIMO!!!");



                break;
            case EnvironmentType.UnitySDKBundle:

                lastSelderexLiveEnvironmentDownloader = null;
                yield return null;
                // Picks the file entry for the current platform; the flag is passed through for
                // the editor-on-Android case.
                SelderexLiveWebComFileData fileDataAssetBundle = environmentData.filesData.GetPlatformCorrectFileData(useWindowsBundleInEditorIfAndroid);

                string ipfsPlatform = string.Empty;
                ipfsPlatform = "file_mac";

                string assetBundleName = "";
                // With the cache on, the bundle is downloaded and loaded from its path below the
                // downloader's base path; with it off, the download URL itself is used as the
                // bundle name.
                if (SingletonOver<AppSettingManager>.Main.UseCache)
                {

                    experienceId = environmentData.environmentIndex;
                    experienceFileName = fileDataAssetBundle.fileName;

                    lastSelderexLiveEnvironmentDownloader = GetEnvironmentDownloader(experienceId, experienceFileName, fileDataAssetBundle.downloadUrl);

                    yield return null;

                    // DoesNotExist clears the id folder and starts a download; OnDownload attaches
                    // to the download already running and passes false to Download. Any other
                    // status skips downloading and uses the cached file.
                    FileStatus fileStatusEnv = lastSelderexLiveEnvironmentDownloader.GetRealFileStatus(false);
                    if (fileStatusEnv == FileStatus.DoesNotExist || fileStatusEnv == FileStatus.OnDownload)
                    {
                        if (fileStatusEnv == FileStatus.DoesNotExist)
                        {
                            lastSelderexLiveEnvironmentDownloader.DeleteIdDir();
                        }

                        bool doneDownload = false;

                        Action<FileStatus> fileStatusChangeCallback = null;
                        // The handler unsubscribes itself once a final status arrives.
                        // OnDownload is treated as still in progress.
                        fileStatusChangeCallback = delegate (FileStatus result)
                        {
                            if (result != FileStatus.OnDownload)
                            {
                                doneDownload = true;
                                fileStatusEnv = result;
                                lastSelderexLiveEnvironmentDownloader.FileStatusChanged -= fileStatusChangeCallback;
                            }
                        };

                        lastSelderexLiveEnvironmentDownloader.FileStatusChanged += fileStatusChangeCallback;

                        bool alreadyDownloading = fileStatusEnv == FileStatus.OnDownload;

                        lastSelderexLiveEnvironmentDownloader.Download(!alreadyDownloading);

                        // Progress is copied to the callback and overlay once per frame until the
                        // handler sets doneDownload.
                        while (!doneDownload)
                        {
                            progressCallback?.Invoke(lastSelderexLiveEnvironmentDownloader.Progress);
                            if (overlayLoaderAskerBase != null)
                            {
                                overlayLoaderAskerBase.Progress = lastSelderexLiveEnvironmentDownloader.Progress;
                                overlayLoaderAskerBase.LoadText = "Downloading...";
                            }

                            yield return null;
                        }

                        // For a URL containing "/ipfs/" (any case), the IPFS asker is also asked
                        // for the same URL after the download.
                        if (fileDataAssetBundle.downloadUrl.ToLower().Contains("/ipfs/"))
                        {
                            ipfsAsker.Download(environmentData.id, fileDataAssetBundle.downloadUrl, ipfsPlatform);
                        }

                        progressCallback?.Invoke(1);
                    }
                    // Still DoesNotExist after the download means it did not produce the
                    // file, so the load aborts with null.
                    if (fileStatusEnv == FileStatus.DoesNotExist)
                    {
                        SelderexLiveEventEnvironmentCallback(null);

                        yield break;
                    }

                    // For example, a file under the environments base folder yields only its
                    // relative part, which the bundle asker uses as its name.
                    assetBundleName = lastSelderexLiveEnvironmentDownloader.PathAfterBasePath;
                }
                else
                {
                    if (fileDataAssetBundle.downloadUrl.ToLower().Contains("/ipfs/"))
                    {
                        ipfsAsker.Download(environmentData.id, fileDataAssetBundle.downloadUrl, ipfsPlatform);
                    }

                    assetBundleName = fileDataAssetBundle.downloadUrl;
                }

                // The overlay is reset so the bundle load starts its progress from zero with no
                // download text.
                if (overlayLoaderAskerBase != null)
                {
                    overlayLoaderAskerBase.Progress = 0;
                    overlayLoaderAskerBase.LoadText = "";
                }

                // An asker holding a different bundle is stopped, and each wait follows in order:
                // the bundle must reach BundleUnavailable, the component is destroyed, then any
                // running unload of unused assets must finish. Asking for "envB" after "envA"
                // takes this path; asking for "envA" again reuses the asker.
                if (selderexLiveEnvironmentAssetBundleAsker != null && selderexLiveEnvironmentAssetBundleAsker.Name != assetBundleName)
                {
                    selderexLiveEnvironmentAssetBundleAsker.Stop();
                    while (selderexLiveEnvironmentAssetBundleAsker.AskStatus != AssetBundleHelpers.AssetBundleAskStatus.BundleUnavailable)
                    {
                        yield return null;
                    }

                    yield return null;

                    Destroy(selderexLiveEnvironmentAssetBundleAsker);
                    yield return null;

                    while (UnloadAssetsManager.main.UnloadUnusedAssetsStatus == UnloadUnusedAssetsStatus.Unloading)
                    {
                        yield return null;
                    }
                }

                // A component destroyed above compares equal to null after the following frame, so
                // a new asker is added with async loading and UnloadAll.
                if (selderexLiveEnvironmentAssetBundleAsker == null)
                {
                    selderexLiveEnvironmentAssetBundleAsker = gameObject.AddComponent<EnvironmentAssetBundleAsker>();
                    selderexLiveEnvironmentAssetBundleAsker.LoadAssetMode = AssetBundleHelpers.LoadAssetMode.Async;
                    selderexLiveEnvironmentAssetBundleAsker.UnloadAll = true;
                    yield return null;
                }

                // Non-scene bundles load all their GameObjects, but only the first one is
                // instantiated; an empty bundle passes a null asset to LoadSDKEnvAsset.
                if (!environmentData.isSceneAsset)
                {
                    Debug.LogError("Deprecated");
                    if (environmentData.selderexLiveEnvironmentType == EnvironmentType.UnitySDKBundle)
                    {
                        AssetFromBundleList<GameObject> assetFromBundleList = new AssetFromBundleList<GameObject>();

                        yield return this.StartNestedCoroutine(selderexLiveEnvironmentAssetBundleAsker.StartAskAll(assetBundleName, assetFromBundleList, mainCoroutine, overlayLoaderAskerBase, progressCallback), mainCoroutine);

                        if (environmentData.envExpType == EnvExperienceType.Virtual)
                        {
                            environment = Instantiate(genericExperienceEnv_Virtual, transform);
                        }
                        else
                        {
                            environment = Instantiate(genericExperienceEnv, transform);
                        }

                        environment.gameObject.SetActive(false);

                        GameObject assetLoaded = null;
                        foreach (AssetFromBundle<GameObject> assetFromBundle in assetFromBundleList.AssetsFromBundle)
                        {
                            Debug.Log("Asset From Bundle Loaded ");
                            assetLoaded = Instantiate(assetFromBundle.Asset, transform);
                            break;
                        }

                        briviNixEnvLoader.LoadSDKEnvAsset(assetLoaded, environment, environmentData);
                    }
                }
                else
                {
                    string sceneName = "";

                    // sceneName stays "" unless the asker found a streamed scene bundle; then the
                    // error below is logged and the callback receives null.
                    yield return this.StartNestedCoroutine(selderexLiveEnvironmentAssetBundleAsker.StartAskScene(assetBundleName, delegate (string result)
                    {
                        sceneName = result;
                    }, progressCallback), mainCoroutine);

                    if (sceneName != "")
                    {
                        bool sceneLoaded = false;

                        // The scene is switched in through AdditiveSceneSwitcher, and the loop
                        // waits one frame at a time for its completion callback.
                        AdditiveSceneSwitcher.main.ChangeLightData(sceneName, delegate
                        {
                            sceneLoaded = true;
                        });

                        while (!sceneLoaded)
                        {
                            yield return null;
                        }

                        yield return null;

                        if (environmentData.envExpType == EnvExperienceType.Virtual)
                        {
                            // Unlike the other branches, the scene environment is instantiated
                            // without a parent; it records the scene name so the loader knows it
                            // is scene based.
                            environment = Instantiate(genericExperienceEnv_Virtual);
                        }
                        else
                        {
                            environment = Instantiate(genericExperienceEnv);
                        }

                        environment.gameObject.SetActive(false);

                        environment.isAScene = true;
                        environment.sceneName = sceneName;

                        briviNixEnvLoader.LoadSDKEnvScene(environment, environmentData);
                    }
                    else
                    {
                        Debug.LogError("SceneName is empty");
                    }
                }

                // Reached on every non-aborted path of this case, with a null environment when no
                // scene name was found.
                SelderexLiveEventEnvironmentCallback(environment);
                yield return null;

                break;
            case EnvironmentType.BuilderFile:

                // Builder files use the cross-platform entry for all platforms.
                SelderexLiveWebComFileData fileData = environmentData.filesData.xPlatform;

                experienceId = environmentData.environmentIndex;
                // The id prefix keeps names apart between experiences and the file extension is
                // stripped: id "42", fileName "room.glb", extension "glb" gives "42_room.glb",
                // length 11, trimmed from index 11-3-1=7 to "42_room".
                experienceFileName = environmentData.id + "_" + fileData.fileName;

                if (experienceFileName.EndsWith("." + fileData.fileExtension))
                {
                    experienceFileName = experienceFileName.Remove(experienceFileName.Length - fileData.fileExtension.Length - 1);
                }

                // The status before downloading decides below whether the layout file must be
                // fetched again. When the cache is off, the default DoesNotExist forces
                // the fetch.
                FileStatus oldfileStatusGlb = FileStatus.DoesNotExist;

                // Created even when the cache is off, since its FileDirPath is where the
                // ".selderex" layout file is saved.
                lastSelderexGLBContentDownloader = GetGLBAssetDownloader(experienceId, experienceFileName, fileData.downloadUrl, fileData.fileExtension);

                if (SingletonOver<AppSettingManager>.Main.UseCache)
                {
                    yield return null;

                    FileStatus fileStatusGlb = lastSelderexGLBContentDownloader.GetRealFileStatus(false);
                    oldfileStatusGlb = fileStatusGlb;

                    // Same download-and-wait pattern as the bundle branch; a status still
                    // DoesNotExist after the wait aborts with null.
                    if (fileStatusGlb == FileStatus.DoesNotExist || fileStatusGlb == FileStatus.OnDownload)
                    {
                        if (fileStatusGlb == FileStatus.DoesNotExist)
                        {
                            lastSelderexGLBContentDownloader.DeleteIdDir();
                        }

                        bool doneDownload = false;

                        Action<FileStatus> fileStatusChangeCallback = null;
                        fileStatusChangeCallback = delegate (FileStatus result)
                        {
                            if (result != FileStatus.OnDownload)
                            {
                                doneDownload = true;
                                fileStatusGlb = result;
                                lastSelderexGLBContentDownloader.FileStatusChanged -= fileStatusChangeCallback;
                            }
                        };

                        lastSelderexGLBContentDownloader.FileStatusChanged += fileStatusChangeCallback;


                        bool alreadyDownloading = fileStatusGlb == FileStatus.OnDownload;

                        lastSelderexGLBContentDownloader.Download(!alreadyDownloading);

                        while (!doneDownload)
                        {
                            progressCallback?.Invoke(lastSelderexGLBContentDownloader.Progress);
                            if (overlayLoaderAskerBase != null)
                            {
                                overlayLoaderAskerBase.Progress = lastSelderexGLBContentDownloader.Progress;
                                overlayLoaderAskerBase.LoadText = "Downloading...";
                            }

                            yield return null;
                        }

                        if (fileData.downloadUrl.ToLower().Contains("/ipfs/"))
                        {
                            ipfsAsker.Download(environmentData.id, fileData.downloadUrl, "file_glb");
                        }

                        progressCallback?.Invoke(1);

                        if (fileStatusGlb == FileStatus.DoesNotExist)
                        {
                            SelderexLiveEventEnvironmentCallback(null);

                            yield break;
                        }

                    }

                }
                else
                {
                    if (fileData.downloadUrl.ToLower().Contains("/ipfs/"))
                    {
                        ipfsAsker.Download(environmentData.id, fileData.downloadUrl, "file_glb");
                    }
                }

                if (overlayLoaderAskerBase != null)
                {
                    overlayLoaderAskerBase.Progress = 0;
                    overlayLoaderAskerBase.LoadText = "";
                }

                // The layout file sits beside the GLB in the downloader's folder, e.g.
                // ".../42_room.selderex".
                string fileSelderexLocalPath = lastSelderexGLBContentDownloader.FileDirPath + "/" + experienceFileName + ".selderex";

                // A cached layout is reused only when the cache is on, the GLB was already
                // complete before this call, and the layout file exists; a freshly downloaded or
                // absent GLB always fetches the layout again.
                if (!SingletonOver<AppSettingManager>.Main.UseCache || oldfileStatusGlb == FileStatus.DoesNotExist || oldfileStatusGlb == FileStatus.OnDownload || !File.Exists(fileSelderexLocalPath))
                {
                    UWRHelper uwrH = new UWRHelper();
                    uwrH.filePathWhereSave = fileSelderexLocalPath;
                    // The helper writes the response to filePathWhereSave.
                    yield return this.StartUWRNestedCoroutine(uwrH, uwrH.WaitForRequestGet(environmentData.selderexMetaDataFile.downloadUrl), mainCoroutine);
                    // The IPFS request uses the GLB's URL, tagged "file_selderex".
                    if (fileData.downloadUrl.ToLower().Contains("/ipfs/"))
                    {
                        ipfsAsker.Download(environmentData.id, fileData.downloadUrl, "file_selderex");
                    }

                    // A failed layout request aborts with null, even though the GLB is already
                    // cached.
                    if (uwrH.IsRequestErrorNotNull)
                    {
                        SelderexLiveEventEnvironmentCallback(null);

                        yield break;
                    }
                }

                if (environmentData.envExpType == EnvExperienceType.Virtual)
                {
                    environment = Instantiate(genericExperienceEnv_Virtual, transform);
                }
                else
                {
                    environment = Instantiate(genericExperienceEnv, transform);
                }
                environment.gameObject.SetActive(false);

                string glbLocalPath = null;

                // The builder loader gets the cached GLB file path, or the remote URL when the
                // cache is off.
                if (SingletonOver<AppSettingManager>.Main.UseCache)
                {
                    glbLocalPath = lastSelderexGLBContentDownloader.FilePath;
                }
                else
                {
                    glbLocalPath = fileData.downloadUrl;
                }

                // The loader's enumerator is yielded directly rather than through
                // StartNestedCoroutine, and the callback runs only after it ends.
                yield return builderEnvLoader.LoadBuilderEnv(glbLocalPath, fileSelderexLocalPath, environment, environmentData, mainCoroutine, progressCallback);
                SelderexLiveEventEnvironmentCallback(environment);
                yield return null;


                break;
        }
    }

    /// <summary>
    /// Stops only the downloaders; bundle askers and running loads are not touched.
    /// </summary>
    public void StopAllDownloadAndLoad()
    {
        StopAllDownload();
    }

    protected void StopAllDownload()
    {
        // Skipped while the app is quitting; otherwise both lists are rebuilt from all children,
        // inactive ones included, and every downloader found is stopped.
        if (!AppSettingManager.AppIsQuitting)
        {
            selderexLiveEnvironmentAssetsDownloaders.Clear();
            selderexLiveEnvironmentAssetsDownloaders = new List<EnvironmentAssetsDownloader>(GetComponentsInChildren<EnvironmentAssetsDownloader>(true));
            foreach (EnvironmentAssetsDownloader downloader in selderexLiveEnvironmentAssetsDownloaders)
            {
                StopDownload(downloader);
            }

            glbAssetDownloaders.Clear();
            glbAssetDownloaders = new List<SelderexGLBAssetDownloader>(GetComponentsInChildren<SelderexGLBAssetDownloader>(true));
            foreach (SelderexGLBAssetDownloader downloader in glbAssetDownloaders)
            {
                StopDownload(downloader);
            }
        }
    }

    protected void StopDownload(EnvironmentAssetsDownloader travelContentElementDownloader)
    {
        travelContentElementDownloader.Stop();
    }

    protected void StopDownload(SelderexGLBAssetDownloader selderexGLBContentDownloader)
    {
        selderexGLBContentDownloader.Stop();
    }

    public EnvironmentAssetsDownloader GetEnvironmentDownloader(string assetId, string fileName_versionReference, string url, bool onlyAlreadyExisting = false)
    {
        // The list is refreshed even when the arguments are null, in which case null is returned.
        selderexLiveEnvironmentAssetsDownloaders.Clear();
        selderexLiveEnvironmentAssetsDownloaders = new List<EnvironmentAssetsDownloader>(GetComponentsInChildren<EnvironmentAssetsDownloader>(true));
        EnvironmentAssetsDownloader downloader = null;

        if (assetId == null || fileName_versionReference == null || url == null) {
            return downloader;
        }

        // The file name goes through RemoveExtension and lower-casing, so names differing only in
        // case map to the same identifier path and the same downloader.
        fileName_versionReference = fileName_versionReference.RemoveExtension().ToLower();

        string assetIdF = assetId;
        string identifierPathToControl = SelderexDownloader.GetSimulatedIdentifierPath(assetIdF, fileName_versionReference);

        foreach (EnvironmentAssetsDownloader existingDownloader in selderexLiveEnvironmentAssetsDownloaders)
        {
            if (existingDownloader.IdentifierPath == identifierPathToControl)
            {
                downloader = existingDownloader;
                break;
            }
        }

        // With onlyAlreadyExisting set, a missing downloader yields null instead of a new
        // component.
        if (downloader == null)
        {
            if (!onlyAlreadyExisting)
            {
                downloader = gameObject.AddComponent<EnvironmentAssetsDownloader>();
                downloader.Initialize(assetIdF, fileName_versionReference, url, true);
                selderexLiveEnvironmentAssetsDownloaders.Add(downloader);
            }
        }

        return downloader;
    }

    public SelderexGLBAssetDownloader GetGLBAssetDownloader(string assetId, string fileName_versionReference, string url, string fileExtension, bool onlyAlreadyExisting = false)
    {
        glbAssetDownloaders.Clear();
        glbAssetDownloaders = new List<SelderexGLBAssetDownloader>(GetComponentsInChildren<SelderexGLBAssetDownloader>(true));
        SelderexGLBAssetDownloader downloader = null;

        if (assetId == null || fileName_versionReference == null || url == null)
        {
            return downloader;
        }

        fileName_versionReference = fileName_versionReference.RemoveExtension().ToLower();

        string assetIdF = assetId;

        string identifierPathToControl = SelderexDownloader.GetSimulatedIdentifierPath(assetIdF, fileName_versionReference);

        // "gltf" or ".gltf" selects the glTF extension; any other value, including null or empty,
        // selects GLB.
        bool gltf = !string.IsNullOrEmpty(fileExtension) && fileExtension.Replace(".", "") == "gltf";

        foreach (SelderexGLBAssetDownloader existingDownloader in glbAssetDownloaders)
        {
            if (existingDownloader.IdentifierPath == identifierPathToControl)
            {
                downloader = existingDownloader;
                break;
            }
        }

        if (downloader == null)
        {
            if (!onlyAlreadyExisting)
            {
                downloader = gameObject.AddComponent<SelderexGLBAssetDownloader>();

                if (!gltf)
                {
                    downloader.SetGlbExtension();
                }
                else if (gltf)
                {
                    downloader.SetGltfExtension();
                }

                downloader.Initialize(assetIdF, fileName_versionReference, url, true);
                glbAssetDownloaders.Add(downloader);
            }
        }
        // Found or new, the downloader's folder moves to the front of the recent list; a null
        // downloader passes null, which only re-saves the list.
        UpdateGLBRequestList(downloader?.FileFolderId);
        return downloader;
    }

    protected void ReadPrefList()
    {
        // An empty stored string splits into a single empty element, which the check below skips.
        string[] prevListSaved = PlayerPrefs.GetString(PrefKeys.LastGLBListPrefKey, "").Split(PrefKeys.ListKeySeparator);

        foreach (string element in prevListSaved)
        {
            if (element != null && element != "")
            {
                lastLoadedGLBList.Add(element);
            }
        }

        // Folders on disk that are missing from prefs are appended at the end, as the least recent
        // entries.
        UpdateFromFolder();
    }

    protected void UpdateFromFolder()
    {
        DirectoryInfo dir = new DirectoryInfo(SelderexGLBAssetDownloader.RootFileDirPath);

        if (dir != null && dir.Exists)
        {
            DirectoryInfo[] subDirs = dir.GetDirectories();

            foreach (DirectoryInfo subDir in subDirs)
            {
                if (subDir.Name != null && subDir.Name != "" && !lastLoadedGLBList.Contains(subDir.Name))
                {
                    lastLoadedGLBList.Add(subDir.Name);
                }
            }

            // The list is re-saved only when the cache root folder exists.
            SavePrefList();
        }
    }

    protected void SavePrefList()
    {
        System.Text.StringBuilder bld = new System.Text.StringBuilder();

        foreach (string element in lastLoadedGLBList)
        {
            if (element != null && element != "")
            {
                bld.Append(element).Append(PrefKeys.ListKeySeparator);
            }
        }

        if (bld.Length > 0)
        {
            // Drops the last character so the string does not end with the separator appended
            // after the final element; an empty list saves an empty string.
            bld.Remove(bld.Length - 1, 1);
        }

        PlayerPrefs.SetString(PrefKeys.LastGLBListPrefKey, bld.ToString());
        PlayerPrefs.Save();
    }

    public void UpdateGLBRequestList(string avatarGLBId)
    {
        if (avatarGLBId != null && avatarGLBId != "")
        {
            // Every copy of the id is removed before it is put back at index 0, so it appears
            // once. Example: [b,a,c] with "a" becomes [a,b,c].
            if (lastLoadedGLBList.Any((element) => element == avatarGLBId))
            {
                for (int i = lastLoadedGLBList.Count - 1; i >= 0; i--)
                {
                    if (lastLoadedGLBList[i] == avatarGLBId)
                    {
                        lastLoadedGLBList.RemoveAt(i);
                    }
                }
            }

            lastLoadedGLBList.Insert(0, avatarGLBId);
        }

        SavePrefList();
    }

    protected void DeleteFromLastGLBList()
    {
        // Iterating a copy keeps the indices fixed while entries are removed from the real list.
        List<string> temp = new List<string>(lastLoadedGLBList);

        for (int i = 0; i < temp.Count; i++)
        {
            // Entries from index maxGLBSaved onward are dropped; with max 3 and [a,b,c,d,e], d and
            // e go, and with 0 every entry goes.
            if (i >= maxGLBSaved)
            {
                string tGLBId = temp[i];
                string tObjFolderPath = SelderexGLBAssetDownloader.RootFileDirPath + "/" + tGLBId;
                if (Directory.Exists(tObjFolderPath))
                {
                    try
                    {
                        Directory.Delete(tObjFolderPath, true);
                        lastLoadedGLBList.Remove(tGLBId);
                    }
                    catch (System.Exception exDeletePerson)
                    {
                        // On a failed delete the entry stays in the list, so the next Awake tries
                        // again.
                        Debug.LogError("DeleteDir Error " + exDeletePerson.Message);
                    }
                }
                else
                {
                    // An entry without a folder on disk is just removed from the list.
                    lastLoadedGLBList.Remove(tGLBId);
                }
            }
        }

        SavePrefList();
    }

    protected void ClearGLBCache()
    {
        // Searches persistentDataPath and all its subfolders, so every .glb there is deleted, not
        // only those in the cache root.
        foreach (string fileName in Directory.GetFiles(Application.persistentDataPath, "*.glb", SearchOption.AllDirectories))
        {
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }
        }
    }
}
