/*
 * Turns the NFT items placed in an environment into visible objects the user can control, once the
 * environment changes. EnvironmentManager raises the change event, and the handler branches on the
 * environment's type. SDK bundles ask a NftOwnershipAsker which NFTs the user owns and add an
 * EnvironmentNFTCreator to each owned item. Builder files run one coroutine that puts a
 * placeholder on each item and starts a loader for image, audio, video or GLB content. Every
 * loader ends in InitNft, which wraps the result in a controllable container with an outline and a
 * tag, and removes the placeholder. A null environment stops both paths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LorlaRo.Common;
using LorlaRo.NFT.Core;
using QuickOutline;
using UnityEngine;
using Object = UnityEngine.Object;

namespace LorlaRo.Environment.NFT
{
    public class EnvironmentNftHandler : MonoBehaviour
    {
        /// <summary>
        /// Singleton instance set by the first Awake; later instances destroy their own GameObject.
        /// </summary>
        public static EnvironmentNftHandler main = null;

        /// <summary>
        /// Tag prefab given to SDK creators and instantiated above each Builder NFT by InitNft.
        /// </summary>
        [SerializeField] private SelderexObjectControlIndicator objectTagPrefab;
        /// <summary>
        /// Shown at each Builder item's position while its content loads; InitNft destroys it.
        /// </summary>
        [SerializeField] private GameObject placeholderPrefab;

        [Header("SDK")]
        [SerializeField] protected EnvironmentNFTItem_SDK[] experienceNftItems_SDK;

        /// <summary>
        /// Created on demand for SDK environments if not assigned in the inspector.
        /// </summary>
        [SerializeField] protected NftOwnershipAsker nftOwnershipAsker;

        [Header("Builder")]
        private EnvironmentNFTItem_Builder[] experienceNftItems_Builder;

        /// <summary>
        /// Texture shown on the quad that stands in for an audio NFT.
        /// </summary>
        [SerializeField] private Texture2D audioTexture;
        
        
        /// <summary>
        /// Handle of the running Builder creation coroutine; the per-item loaders are started
        /// nested under it.
        /// </summary>
        NestableCoroutine cxperienceNFTBuilderCreationCoroutine;

        /// <summary>
        /// Registers the singleton and subscribes to environment changes; the duplicate returns
        /// before subscribing, so only the kept instance reacts to events.
        /// </summary>
        protected void Awake()
        {
            if (main == null)
            {
                main = this;
            }
            else
            {
                Destroy(gameObject);
                return;
            }
            EnvironmentManager.OverEnvironmentChanging += OnSelderexLiveEventEnvironmentChanging;
        }

        /// <summary>
        /// Unsubscribing both events is harmless even if this instance never subscribed, as happens
        /// for a destroyed duplicate.
        /// </summary>
        protected void OnDestroy()
        {
            if (nftOwnershipAsker != null)
            {
                nftOwnershipAsker.LastNftOwnershipResponseChanged -= NftOwnershipAsker_LastNftOwnershipResponseChanged;
            }
            
            EnvironmentManager.OverEnvironmentChanging -= OnSelderexLiveEventEnvironmentChanging;
            
        }

        /// <summary>
        /// The environment type is read from EnvironmentManager.main.LastEnvironmentData, not from
        /// the argument, which only tells whether an environment is being entered (non-null) or
        /// left (null).
        /// </summary>
        protected void OnSelderexLiveEventEnvironmentChanging(OverEnvironment environment)
        {
            if (environment != null)
            {
                EnvironmentType selderexLiveEnvironmentType = EnvironmentManager.main.LastEnvironmentData.selderexLiveEnvironmentType;

                switch (selderexLiveEnvironmentType)
                {
                    case EnvironmentType.UnitySDKBundle:
                        
                        if (nftOwnershipAsker == null)
                        {
                            nftOwnershipAsker = gameObject.AddComponent<NftOwnershipAsker>();
                        }

                        if (experienceNftItems_SDK != null && experienceNftItems_SDK.Length > 0)
                        {
                            // Ids are sent in the same order as the SDK items, which the response
                            // handler depends on.
                            string[] nftIds = experienceNftItems_SDK.Select(x => x.NftId).ToArray();

                            // Removing before adding keeps exactly one subscription when the
                            // environment changes more than once.
                            nftOwnershipAsker.LastNftOwnershipResponseChanged -= NftOwnershipAsker_LastNftOwnershipResponseChanged;
                            nftOwnershipAsker.LastNftOwnershipResponseChanged += NftOwnershipAsker_LastNftOwnershipResponseChanged;

                            nftOwnershipAsker.Download(EnvironmentManager.main.LastEnvironmentData.id, nftIds, false);
                        }
                        break;
                    case EnvironmentType.BuilderFile:
                        
                        // Stopping the previous run first ensures only one creation coroutine
                        // walks the Builder items at a time.
                        if (cxperienceNFTBuilderCreationCoroutine != null)
                        {
                            this.StopNestableCoroutine(cxperienceNFTBuilderCreationCoroutine);
                        }
                        this.StartNestableCoroutine(ExperienceNFTBuilderCreation(), ref cxperienceNFTBuilderCreationCoroutine);
                        
                        break;
                }
            }
            else
            {
                // Leaving the environment: stop listening for ownership answers and stop any
                // Builder creation still in progress.
                if (nftOwnershipAsker != null)
                {
                    nftOwnershipAsker.LastNftOwnershipResponseChanged -= NftOwnershipAsker_LastNftOwnershipResponseChanged;
                    nftOwnershipAsker.Stop();
                }
                
                if (cxperienceNFTBuilderCreationCoroutine != null)
                {
                    this.StopNestableCoroutine(cxperienceNFTBuilderCreationCoroutine);
                }
            }
        }

        /// <summary>
        /// Ignores failed requests. Entry i of the ownership list is matched to SDK item i, so the
        /// response must keep the order and count of the ids sent; each owned item gets an
        /// EnvironmentNFTCreator set up with the tag and placeholder prefabs.
        /// </summary>
        private void NftOwnershipAsker_LastNftOwnershipResponseChanged(bool  result, NFTOwnershipResponse response)
        {
            if (!result)
            {
                return;
            }
            
            for (int i = 0; i < response.NFTOwnershipList.Count; i++)
            {
                if (response.NFTOwnershipList[i].isOwner)
                {
                    EnvironmentNFTCreator envNftCreator = experienceNftItems_SDK[i].gameObject.AddComponent<EnvironmentNFTCreator>();
                    envNftCreator.Init(experienceNftItems_SDK[i]);
                    envNftCreator.InitializeTag(objectTagPrefab);
                    envNftCreator.SetPlaceholder(placeholderPrefab);
                }
            }
        }
        
        
        /// <summary>
        /// Replaces the SDK item list; it takes effect the next time an SDK environment is entered.
        /// </summary>
        public void SetExperienceNftItems_SDK(EnvironmentNFTItem_SDK[] experienceNFTItems)
        {
            experienceNftItems_SDK = experienceNFTItems;
        }
        
        public void SetExperienceNftItems_Builder(EnvironmentNFTItem_Builder[] experienceNftItems)
        {
            experienceNftItems_Builder = experienceNftItems;
        }

        /// <summary>
        /// Length in local units of the longest side of image, audio and video quads.
        /// </summary>
        [SerializeField] protected float maxSize = 1;
        [SerializeField] private float defaultAudioVolume = .05f;

        /// <summary>
        /// Walks a snapshot of the Builder items, so a later SetExperienceNftItems_Builder call
        /// does not affect a run in progress. Items without an ObjectId are destroyed. Every other
        /// item gets a placeholder and a loader chosen by its asset type, and the yield at the end
        /// starts one item per frame.
        /// </summary>
        private IEnumerator ExperienceNFTBuilderCreation()
        {
            EnvironmentNFTItem_Builder[] experienceNFTItems_Builder = this.experienceNftItems_Builder;

            for (int i = 0; i < experienceNFTItems_Builder.Length; i++)
            {
                EnvironmentNFTItem_Builder dataObject = experienceNFTItems_Builder[i];

                if (string.IsNullOrEmpty(dataObject.ObjectId))
                {
                    Destroy(dataObject.gameObject);
                    continue;
                }
                // The placeholder is parented to the item and moved to its world position; InitNft
                // later finds it through instantiatedPlaceholder.
                GameObject placeholder = Instantiate(placeholderPrefab);

                placeholder.transform.SetParent(dataObject.transform);
                placeholder.transform.position = dataObject.transform.position;

                dataObject.instantiatedPlaceholder = placeholder;

                NestableCoroutine nestableCoroutine = null;
                
                switch (dataObject.Assetype)
                {
                    case AssetType.Image:
                        this.StartNestedCoroutine(SelderexUrlImage(dataObject), cxperienceNFTBuilderCreationCoroutine,
                            out nestableCoroutine, isTrackable: false);
                        break;
                    case AssetType.Audio:
                        this.StartNestedCoroutine(SelderexUrlAudio(dataObject), cxperienceNFTBuilderCreationCoroutine,
                            out nestableCoroutine, isTrackable: false);
                        break;
                    case AssetType.Video:
                        // Video needs no download step: the VideoPlayer streams from the URL, so
                        // the quad is built immediately.
                        SelderexUrlVideo(dataObject);
                        break;
                    case AssetType.Glb:
                        // The lambda reads nestableCoroutine when it is invoked, not when it is
                        // created, so it sees the handle assigned through the out parameter once
                        // StartNestedCoroutine returns. SelderexUrlGlb yields before calling it, which
                        // ensures the handle is already set.
                        this.StartNestedCoroutine(SelderexUrlGlb(dataObject,()=> nestableCoroutine), cxperienceNFTBuilderCreationCoroutine,
                            out nestableCoroutine, isTrackable: false);
                        break;
                }

                yield return null;
            }
        }

        /// <summary>
        /// Resolves a local file or URL for the model and loads it with a new SelderexGLTFLoader.
        /// With caching on and a failed first load, it renames the file to the other extension and
        /// loads once more. GetNestableCoroutine is called only at LoadUrl time, so it returns the
        /// handle set by the caller.
        /// </summary>
        private IEnumerator SelderexUrlGlb(EnvironmentNFTItem_Builder dataObject, Func<NestableCoroutine> GetNestableCoroutine)
        {
            if (string.IsNullOrEmpty(dataObject.ObjectId))
            {
                yield break;
            }

            yield return null;

            SelderexGLTFLoader glbLoader = null;

            bool allOk = false;

            // It records the loader's result and unsubscribes, so only the first loadingEnd counts.
            void success(bool result)
            {
                allOk = result;

                glbLoader.loadingEnd -= success;
            }

            // Success or failure callback of the loader; on success the model is named after the
            // item and handed to InitNft.
            void glbLoaded(GameObject game)
            {
                if (game == null)
                {
                    Debug.LogError("Error loading GLB!", dataObject);
                    Destroy(dataObject);
                    return;
                }

                game.name = dataObject.ObjectName;
                InitNft(dataObject, game);
            }

            string path = "";
            SelderexGLBAssetDownloader lastSelderexGLBContentDownloader = null;
            bool doneDownload = false;
            FileStatus fileStatus = default;

            // Records the first final status (anything but OnDownload) and unsubscribes, which
            // ends the wait loop below.
            void onDownloadCallback(FileStatus fileStatusResult)
            {
                if (fileStatusResult != FileStatus.OnDownload)
                {
                    doneDownload = true;
                    fileStatus = fileStatusResult;
                    lastSelderexGLBContentDownloader.FileStatusChanged -= onDownloadCallback;
                }
            }

            string fullLocalPath = "";

            string fileExtensionInLoaded = "";

            //percorso con o senza estesione -> nds/test
            fullLocalPath = SelderexGLBAssetDownloader.RootFileDirPath + "/" + dataObject.ObjectId + "/" + dataObject.ObjectName.RemoveExtension().ToLower();

            //percorso con o senza estesione -> nds/test.glb
            if (File.Exists(fullLocalPath + ".glb"))
            {
                fileExtensionInLoaded = ".glb";
                Debug.Log("Esiste GLB");
            }
            else if (File.Exists(fullLocalPath + ".gltf"))
            {
                fileExtensionInLoaded = ".gltf";
                Debug.Log("Esiste GLTF");
            }
            else
            {
                fileExtensionInLoaded = ".glb";
                Debug.Log("NON ESISTE");
            }
            
            if (AppSettingManager.Main.UseCache)
            {
                lastSelderexGLBContentDownloader = EnvironmentsProvider.main.GetGLBAssetDownloader(dataObject.ObjectId, dataObject.ObjectName, dataObject.UrlSource, fileExtensionInLoaded);

                // One frame passes between getting the downloader and reading its status.
                yield return null;

                fileStatus = lastSelderexGLBContentDownloader.GetRealFileStatus(false);

                // Existing files skip this block; DoesNotExist starts a fresh download into a
                // cleared id directory, while OnDownload joins a download already running.
                if (fileStatus == FileStatus.DoesNotExist || fileStatus == FileStatus.OnDownload)
                {
                    if (fileStatus == FileStatus.DoesNotExist)
                    {
                        lastSelderexGLBContentDownloader.DeleteIdDir();
                    }

                    doneDownload = false;

                    lastSelderexGLBContentDownloader.FileStatusChanged += onDownloadCallback;

                    // True when joining a running download; then the extension is left alone and
                    // Download receives false, while a fresh download receives true.
                    bool okFileStatus = fileStatus == FileStatus.OnDownload;

                    if (!okFileStatus)
                    {
                        bool okNameOrUrlWithGltf = !string.IsNullOrEmpty(fileExtensionInLoaded) && fileExtensionInLoaded.Replace(".","") == "gltf";
                        
                        if (!okNameOrUrlWithGltf)
                        {
                            lastSelderexGLBContentDownloader.SetGlbExtension();
                        }
                        else if (okNameOrUrlWithGltf)
                        {
                            lastSelderexGLBContentDownloader.SetGltfExtension();
                        }
                    }

                    lastSelderexGLBContentDownloader.Download(!okFileStatus);

                    while (!doneDownload)
                    {
                        yield return null;
                    }
                }
            }
            
            if (AppSettingManager.Main.UseCache)
            {
                // fileStatus now holds the final status reported by onDownloadCallback, or the
                // first reading if no download was needed.
                if (fileStatus == FileStatus.DoesNotExist)
                {
                    Debug.LogError("Error loading GLB!", dataObject);
                    Destroy(dataObject);
                    yield break;
                }
                
                path = lastSelderexGLBContentDownloader.FilePath;
                lastSelderexGLBContentDownloader = null;
            }
            else
            {
                // Without the cache the loader reads straight from the source URL.
                path = dataObject.UrlSource;
            }

            Debug.LogError("SelderexUrlGlb  " + path);

            //loading GLTF
            allOk = true;
            glbLoader = GameObjects.GetNewChildWith<SelderexGLTFLoader>(gameObject);
            glbLoader.loadingEnd += success;

            yield return glbLoader.LoadUrl(
                path, transform, GetNestableCoroutine(), false, default, glbLoaded
            ).AsIEnumerator();

            // Retry only for cached files: ".gltf" is renamed to ".glb", and ".glb" (which
            // contains "glb" but not "gltf") is renamed to ".gltf". If the move throws, the old
            // path is kept and the retry uses it.
            if (AppSettingManager.Main.UseCache && !allOk)
            {
                // Serializes the rename with any other code holding lockFileChange.
                lock (lockFileChange)
                {
                    if (!fileExtensionInLoaded.Contains("glb"))
                    {
                        string newPath = Path.ChangeExtension(path, ".glb");
                        try
                        {
                            File.Move(path, newPath);
                            path = newPath;
                            Debug.Log("L'estensione del file è stata cambiata con successo. Nuovo nome del file: " + newPath);
                        }
                        catch (IOException e)
                        {
                            Debug.Log("Si è verificato un errore durante il cambio di estensione del file: " + e.Message);
                        }
                    }
                    else if (!fileExtensionInLoaded.Contains("gltf"))
                    {
                        string newPath = Path.ChangeExtension(path, ".gltf");
                        try
                        {
                            File.Move(path, newPath);
                            path = newPath;
                            Debug.Log("L'estensione del file è stata cambiata con successo. Nuovo nome del file: " + newPath);
                        }
                        catch (IOException e)
                        {
                            Debug.Log("Si è verificato un errore durante il cambio di estensione del file: " + e.Message);
                        }
                    }
                }

                // The first loader is replaced, so the retry runs on a fresh loader with no
                // success subscription.
                Destroy(glbLoader);
                glbLoader = GameObjects.GetNewChildWith<SelderexGLTFLoader>(gameObject);

                yield return glbLoader.LoadUrl(
                    path, transform, GetNestableCoroutine(), false, default, glbLoaded
                ).AsIEnumerator();
            }
        }
        
        /// <summary>
        /// Requests the URL as a texture through the general loadable-objects manager and, once
        /// loaded, shows it on a double-sided quad sized by SetTextureMaterial.
        /// </summary>
        private IEnumerator SelderexUrlImage(EnvironmentNFTItem_Builder dataObject)
        {
            LoadableObjectAsker lodableComponent;

            yield return null;

            GameObject lodableGameObject = new GameObject("ImageAsker");
            lodableComponent = lodableGameObject.AddComponent<LoadableObjectAsker>();

            lodableComponent.loadableObjectsManager = SelderexLoadableObjectsManager.mainSelderexGeneral;

            string url = dataObject.UrlSource;
            LoadableObject loadableObject = new LoadableObject
            {
                Id = url.GetCleanedStringReplacing_(false),
                Url = url,
                LoadType = LoadType.WebComunication,
                ResourcesObjectType = ResourcesObjectType.Texture,
                WebObjectType = WebCommunicationHandlerType.Texture,
            };

            // Loaded and Error are the final states: both unsubscribe, and other statuses are
            // ignored while loading continues.
            void ResourceShow(LoadableObjectStatus status)
            {
                bool remove = false;
                switch (status)
                {
                    case LoadableObjectStatus.Loaded:
                        Texture2D texture = lodableComponent.LoadableObject.Object as Texture2D;

                        var prefab = CreateDoubleSidedQuad();

                        SetTextureMaterial(prefab, texture);

                        InitNft(dataObject, prefab);
                        remove = true;
                        break;

                    case LoadableObjectStatus.Error:
                        Debug.LogError("Error while loading NFT image");
                        Destroy(dataObject);
                        remove = true;
                        break;
                    default:
                        break;
                }

                if (remove)
                    lodableComponent.OnLoadableObjectStatusChangedEvent -= ResourceShow;
            }

            lodableComponent.OnLoadableObjectStatusChangedEvent += ResourceShow;
            lodableComponent.AskForALoadableObject(loadableObject);

            yield return null;
        }
        
        /// <summary>
        /// Requests the URL as an AudioClip; the visible object is a quad with audioTexture that
        /// plays the clip in a loop from its position.
        /// </summary>
        private IEnumerator SelderexUrlAudio(EnvironmentNFTItem_Builder dataObject)
        {
            yield return null;

            var lodableComponent = new GameObject("AudioAsker").AddComponent<LoadableObjectAsker>();
            lodableComponent.loadableObjectsManager = SelderexLoadableObjectsManager.mainSelderexGeneral;

            string url = dataObject.UrlSource;
            LoadableObject loadableObject = new LoadableObject
            {
                Id = url.GetCleanedStringReplacing_(false),
                Url = url,
                LoadType = LoadType.WebComunication,
                ResourcesObjectType = ResourcesObjectType.AudioClip,
                WebObjectType = WebCommunicationHandlerType.AudioClip,
            };

            void ResourceShow(LoadableObjectStatus status)
            {
                bool remove = false;
                switch (status)
                {
                    case LoadableObjectStatus.Loaded:
                        AudioClip audioClip = lodableComponent.LoadableObject.Object as AudioClip;

                        GameObject prefab = CreateDoubleSidedQuad();
                        SetTextureMaterial(prefab, audioTexture);

                        AudioSource audioSource = prefab.AddComponent<AudioSource>();
                        audioSource.clip = audioClip;
                        audioSource.loop = true;
                        audioSource.volume = defaultAudioVolume;
                        // Full 3D blend, so loudness depends on the listener's distance from the
                        // NFT.
                        audioSource.spatialBlend = 1; //2D = 0 - 3D = 1
                        audioSource.Play();

                        InitNft(dataObject, prefab);
                        remove = true;
                        break;

                    case LoadableObjectStatus.Error:
                        Debug.Log("LoadableObjectStatus error audio");
                        Destroy(dataObject);
                        remove = true;
                        break;
                    default:
                        break;
                }

                if (remove)
                    lodableComponent.OnLoadableObjectStatusChangedEvent -= ResourceShow;
            }

            lodableComponent.OnLoadableObjectStatusChangedEvent += ResourceShow;
            lodableComponent.AskForALoadableObject(loadableObject);

            yield return null;
        }

        /// <summary>
        /// Builds the video quad at once; its final proportions are set when the player finishes
        /// preparing.
        /// </summary>
        private void SelderexUrlVideo(EnvironmentNFTItem_Builder dataObject)
        {
            string path = dataObject.UrlSource;

            var prefab = CreateDoubleSidedQuad();
            SetVideoMaterial(prefab, path);

            InitNft(dataObject, prefab);
        }

        /// <summary>
        /// Places a new container where the item sits under the item's parent, with the item's
        /// local position and rotation. The content is reset inside it and takes the item's local
        /// scale. The container is set up for touch control and an outline, and a tag floats above
        /// the content.
        /// </summary>
        private void InitNft(EnvironmentNFTItem_Builder localNftItem, GameObject nftDownloaded)
        {
            var controllableContainer = new GameObject(nftDownloaded.name);

            var localTransform = localNftItem.transform;
            var controlTransform = controllableContainer.transform;
            var downloadTransform = nftDownloaded.transform;

            controlTransform.SetParent(localTransform.parent);
            controlTransform.SetLocalPositionAndRotation(localTransform.localPosition, localTransform.localRotation);
            downloadTransform.SetParent(controlTransform);
            downloadTransform.localPosition = Vector3.zero;
            downloadTransform.localRotation = Quaternion.identity;
            downloadTransform.localScale = localTransform.localScale;

            // Moves the container and all children to ArLayer, so the content also ends up on that
            // layer.
            GameObjects.SetLayerRecursively(controllableContainer, LayerMask.NameToLayer("ArLayer"));

            SelderexControllableObject controllableObject = controllableContainer.AddComponent<SelderexControllableObject>();
            controllableObject.ControlOnTouch = true;
            // Bitmask of the two layers the object may be placed on, one bit per layer index.
            controllableObject.GroundLayers = (1 << LayerMask.NameToLayer("ShadowPlane")) | (1 << LayerMask.NameToLayer("ArLayer2"));

            var outline = controllableContainer.AddComponent<Outline>();

            outline.OutlineMode = Outline.Mode.OutlineVisible;

            // Height is measured after the scale is applied, so the tag follows the displayed
            // size.
            var height = nftDownloaded.transform.gameObject.GetBounds().size.y;

            var offsetEpsilon = height * 0.001f;

            if (localNftItem.instantiatedPlaceholder != null)
            {
                Destroy(localNftItem.instantiatedPlaceholder);
            }

            var tag = Object.Instantiate(objectTagPrefab);
            var tagTransform = tag.transform;
            tagTransform.SetParent(controlTransform);

            var tagPosition = Vector3.zero;
            // Epsilon times 100 is a tenth of the height, so the tag sits at 1.1 times the height:
            // for height 2, y is 2.2.
            var epsilonAdditionalAltitude = offsetEpsilon * 100;

            tagPosition.y = height + epsilonAdditionalAltitude;

            tagTransform.localPosition = tagPosition;

            // Links the tag to the controllable object and its outline before showing it.
            tag.RegisterToManager(controllableObject);

            tag.outline = outline;
            tag.SetActive(true);
        }
        
        /// <summary>
        /// A Quad primitive draws only one side, so a second quad turned 180 degrees about Y makes
        /// the content visible from behind.
        /// </summary>
        private GameObject CreateDoubleSidedQuad()
        {
            var holder = new GameObject("DoubleSidedQuad");

            GameObject frontFace = GameObject.CreatePrimitive(PrimitiveType.Quad);
            frontFace.transform.SetParent(holder.transform,false);

            GameObject backFace = GameObject.CreatePrimitive(PrimitiveType.Quad);
            backFace.transform.SetParent(holder.transform,false);

            backFace.transform.localRotation = Quaternion.Euler(0, 180, 0);

            return holder;
        }
        
        /// <summary>
        /// Scales each face so its longer side equals maxSize and its bottom edge sits at the
        /// holder's origin. With maxSize 1 and a 1024x512 texture, resizer is 1/1024, scale is (1,
        /// 0.5, 1) and y is 0.25. Both faces share one material.
        /// </summary>
        private void SetTextureMaterial(GameObject parent, Texture2D texture)
        {
            var resizer = maxSize / Mathf.Max(texture.width, texture.height);

            var mat = new Material(Shader.Find("Unlit/Texture"));

            foreach (Transform child in parent.transform)
            {
                GameObject quad = child.gameObject;

                quad.transform.localScale = new Vector3(texture.width * resizer, texture.height * resizer, 1);

                quad.transform.localPosition = new Vector3(0, quad.transform.localScale.y / 2, 0);

                mat.mainTexture = texture;
                quad.GetComponent<Renderer>().material = mat;
            }
        }
        
        /// <summary>
        /// Each face gets its own VideoPlayer drawing onto the face's renderer material. Faces
        /// start as maxSize squares and are resized once the video size is known.
        /// </summary>
        private void SetVideoMaterial(GameObject parent, string videoUrl)
        {
            var mat = new Material(Shader.Find("Unlit/Texture"));

            foreach (Transform child in parent.transform)
            {
                GameObject quad = child.gameObject;

                quad.transform.localScale = new Vector3(maxSize, maxSize, 1);

                quad.transform.localPosition = new Vector3(0, quad.transform.localScale.y / 2, 0);

                var video = quad.AddComponent<UnityEngine.Video.VideoPlayer>();
                video.isLooping = true;
                video.url = videoUrl;
                video.renderMode = UnityEngine.Video.VideoRenderMode.MaterialOverride;
                quad.GetComponent<Renderer>().material = mat;
                video.targetMaterialRenderer = quad.GetComponent<Renderer>();

                // Same sizing rule as for images: with maxSize 1 and 1920x1080 video, ratio is
                // 1/1920, scale is (1, 0.5625, 1) and y is 0.28125.
                video.prepareCompleted += source =>
                {
                    var ratio = maxSize / Mathf.Max(source.width, source.height);

                    quad.transform.localScale =
                        new Vector3(source.width * ratio, source.height * ratio, 1);

                    quad.transform.localPosition = new Vector3(0, quad.transform.localScale.y / 2, 0);
                };

                video.Prepare();
            }
        }

        /// <summary>
        /// Lock object used around the extension rename in SelderexUrlGlb.
        /// </summary>
        private readonly object lockFileChange = new object();
    }
}
