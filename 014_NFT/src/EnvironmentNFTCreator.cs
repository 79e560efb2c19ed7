/*
 * Loads a NFT's GLB model in place of an environment placeholder item and turns it into a scene
 * object. Init supplies the placeholder item, and Start then asks an NFTSingleAsker for the NFT
 * data by id. When that data arrives, a coroutine fetches the GLB file, through the download cache
 * when enabled or straight from its URL, and loads it. It then classifies the NFT from its address
 * or id. A callback re-parents the model under a new root at the item's pose and, for controllable
 * items, adds movement, an outline and an indicator tag. It then destroys the item and the
 * placeholder, and a final pass applies orientation or speed tweaks based on the classification.
 */
using System.Collections;
using UnityEngine;
using GLTFast;
using LorlaRo.Common;

public class EnvironmentNFTCreator : MonoBehaviour
{
    [Header("Internal")]
    EnvironmentNFTItem_SDK localNftItem;

    /// <summary>
    /// Passed by ref when the load coroutine starts and checked after the GLB load to tell whether
    /// that coroutine is still running.
    /// </summary>
    NestableCoroutine nestableCoroutine;

    [SerializeField]
    SelderexObjectControlIndicator objectIndicatorInstantiated = null;

    [Header("Constants")]
    const string DECENTRALAND_ADDRESS = "0xa342f5d851e866e18ff98f351f2c6637f4478db5";
    const string CRYPTOWALKERS_ADDRESS = "0x258aeac01672e6857972707fc129a6a39d09758b";
    const string CRYPTOWALKERS_ID = "0x258aeac01672e6857972707fc129a6a39d09758b";

    [SerializeField]
    NFTSingleAsker nFTSingleComponent;
    /// <summary>
    /// Copy made by SetPlaceholder; destroyed once the model has loaded successfully.
    /// </summary>
    GameObject instantiatedPlaceholder;

    protected void Start()
    {
        DownloadNft();
    }
    public void Init(EnvironmentNFTItem_SDK nftExperienceItem)
    {
        localNftItem = nftExperienceItem;
    }

    /// <summary>
    /// Call after Init, since the controllable check reads localNftItem.
    /// </summary>
    public void InitializeTag(SelderexObjectControlIndicator tagToInstantiate)
    {
        if (!localNftItem.IsControllable) return;

        objectIndicatorInstantiated = Instantiate(tagToInstantiate);
        objectIndicatorInstantiated.SetActive(false);
    }

    public void SetPlaceholder(GameObject placeholder)
    {
        // The copy gets the same parent and world position as this object, so it shows where the
        // model will appear.
        instantiatedPlaceholder = Instantiate(placeholder, transform.parent);
        instantiatedPlaceholder.transform.position = transform.position;
    }

    protected void DownloadNft()
    {
        // Reuses an assigned asker; otherwise gets or adds one on this object.
        if (nFTSingleComponent == null)
        {
            nFTSingleComponent = gameObject.GetOrAddComponent<NFTSingleAsker>();
        }
        nFTSingleComponent.SetSelderexDefautUrlsMWS();
        // Subscribes before Download so that a result raised during the call is not missed.
        nFTSingleComponent.LastUserCollectionsDataChanged += NFTExperienceModule_LastUserCollectionsDataChanged;
        nFTSingleComponent.Download(localNftItem.NftId);
    }

    private void NFTExperienceModule_LastUserCollectionsDataChanged(bool isAllOk)
    {
        // Unsubscribes first, so each download result is handled only once.
        nFTSingleComponent.LastUserCollectionsDataChanged -= NFTExperienceModule_LastUserCollectionsDataChanged;

        if (!isAllOk) return;

        NFTSingle nftFile = nFTSingleComponent.LastUserCollectionsData.NFTData;

        if (nftFile != null)
        {
            // On success, the lambda places the model: a new empty root copies the item's local
            // position and rotation under the item's parent, and the GLB sits under it at zero
            // offset with the item's scale.
            this.StartNestableCoroutine(SelderexUrlGlb(nftFile, (isAllOk, nftDownloaded) =>
            {
                if (isAllOk)
                {
                    GameObject mainGameObject = new GameObject(nftDownloaded.name);
                    Transform localEnvironmetTransform = localNftItem.transform;
                    Transform controlTransform = mainGameObject.transform;
                    Transform glbContainer = nftDownloaded.transform;

                    controlTransform.SetParent(localEnvironmetTransform.parent);
                    controlTransform.SetLocalPositionAndRotation(localEnvironmetTransform.localPosition, localEnvironmetTransform.localRotation);

                    glbContainer.SetParent(controlTransform);
                    glbContainer.localPosition = Vector3.zero;
                    glbContainer.localRotation = Quaternion.identity;
                    glbContainer.localScale = localEnvironmetTransform.localScale;



                    mainGameObject.SetLayerRecursively(LayerMask.NameToLayer("ArLayer"));


                    if (localNftItem.IsControllable)
                    {
                        SelderexControllableObject nftControlledObject = mainGameObject.AddComponent<SelderexControllableObject>();
                        nftControlledObject.ControlOnTouch = true;
                        int shadowPlaneLayer = LayerMask.NameToLayer("ShadowPlane");
                        int arLayer2 = LayerMask.NameToLayer("ArLayer2");
                        // Ground mask with one bit per layer; for example, layers 8 and 9 give 256
                        // | 512 = 768.
                        nftControlledObject.GroundLayers = (1 << shadowPlaneLayer) | (1 << arLayer2);

                        Outline outlineController = mainGameObject.AddComponent<Outline>();
                        outlineController.OutlineMode = Outline.Mode.OutlineVisible;
                        nftControlledObject.ApplyGravityOnlyIfArFoundationGroundCheck = false;

                        Bounds bounds = nftDownloaded.gameObject.GetBounds();
                        float nftHeight = bounds.size.y;
                        // Combined with the factor of 100 below, the tag offset is a tenth of the
                        // height, so a 2-unit-tall model gets its indicator at 2 + 0.2 = 2.2 above
                        // the root.
                        float charactedFootsSize = nftHeight * 0.001f;

                        Transform indicatorParent = objectIndicatorInstantiated.transform;
                        indicatorParent.SetParent(controlTransform);
                        Vector3 localPosition = Vector3.zero;
                        float tagAnchoredHeight = charactedFootsSize * 100f;
                        localPosition.y = nftHeight + tagAnchoredHeight;
                        indicatorParent.localPosition = localPosition;

                        objectIndicatorInstantiated.RegisterToManager(nftControlledObject);
                        objectIndicatorInstantiated.outline = outlineController;
                        objectIndicatorInstantiated.SetActive(true);
                    }

                    // The item and the placeholder are destroyed only on success; on failure both
                    // stay in the scene.
                    Destroy(localNftItem.gameObject);
                    Destroy(instantiatedPlaceholder);
                }
                else
                {
                    Debug.LogError("[NFT]: Error downloading the NFT");
                }
            }), ref nestableCoroutine);
        }
    }

    IEnumerator SelderexUrlGlb(NFTSingle nftFileData, System.Action<bool, GameObject> callback)
    {
        // With no id, the coroutine ends without calling back, so nothing is placed and no error
        // is logged.
        if (string.IsNullOrEmpty(nftFileData.nft_id))
        {
            yield break;
        }

        yield return null;

        string filePath = "";
        if (AppSettingManager.Main.UseCache)
        {
            SelderexGLBAssetDownloader lastSelderexGLBContentDownloader = EnvironmentsProvider.main.GetGLBAssetDownloader(nftFileData.nft_id, nftFileData.file_name, nftFileData.file_url, nftFileData.file_extension, false);

            yield return null;

            // A missing file has its id directory deleted before a fresh download starts. A file
            // already being downloaded is joined by listening for its status changes.
            FileStatus fileStatus = lastSelderexGLBContentDownloader.GetRealFileStatus(false);
            if (fileStatus == FileStatus.DoesNotExist || fileStatus == FileStatus.OnDownload)
            {
                if (fileStatus == FileStatus.DoesNotExist)
                {
                    lastSelderexGLBContentDownloader.DeleteIdDir();
                }
                bool doneDownload = false;

                System.Action<FileStatus> fileStatusChangeCallback = null;
                // Declared before it is assigned so the lambda can remove itself once the status
                // leaves OnDownload.
                fileStatusChangeCallback =
                    (result) =>
                    {
                        if (result != FileStatus.OnDownload)
                        {
                            doneDownload = true;
                            fileStatus = result;
                            lastSelderexGLBContentDownloader.FileStatusChanged -= fileStatusChangeCallback;
                        }
                    };

                lastSelderexGLBContentDownloader.FileStatusChanged += fileStatusChangeCallback;
                bool alreadyDownloading = fileStatus == FileStatus.OnDownload;
                // Passes false when a download is already under way.
                lastSelderexGLBContentDownloader.Download(!alreadyDownloading);

                // Polls once per frame until the status callback reports a final status.
                while (!doneDownload)
                {
                    yield return null;
                }
            }

            // Still missing after the wait means the download failed, so failure is reported and
            // nothing is loaded.
            if (fileStatus == FileStatus.DoesNotExist)
            {
                callback?.Invoke(false, null);
                yield break;
            }

            filePath = lastSelderexGLBContentDownloader.FilePath;
        }
        else
        {
            filePath = nftFileData.file_url;
        }

        SelderexGLTFLoader glbLoader = gameObject.GetNewChildWith<SelderexGLTFLoader>();

        yield return glbLoader.LoadUrl(filePath, this.transform, nestableCoroutine).AsIEnumerator();

        GameObject go = glbLoader.m_GLTFastGameObject;
        go.name = nftFileData.file_public_name;

        // If the coroutine has stopped running while the load was in progress, the loaded model is
        // destroyed and null is passed on.
        if (nestableCoroutine != null && !nestableCoroutine.Equals(null) && nestableCoroutine.Status != CoroutineStatus.Running)
        {
            Destroy(go);
            go = null;
        }

        // Metadata is filled in before the callback, and PrepareNFTObject runs after it. The
        // callback re-parents the model under the new root and adds the SelderexControllableObject
        // that PrepareNFTObject looks up through the model's parent.
        UpdateMetadata(ref nftFileData);
        callback?.Invoke(true, go);
        PrepareNFTObject(go, nftFileData);
    }

    /// <summary>
    /// Passed by ref so the flags written here reach the nftFileData that PrepareNFTObject
    /// receives. The asset address takes priority; the id is only checked when the address is
    /// empty, and only against the second pair of constants.
    /// </summary>
    private void UpdateMetadata(ref NFTSingle nftSingleData)
    {
        bool isTheSandbox = false;
        bool isDecentral = false;
        if (!string.IsNullOrEmpty(nftSingleData.nft_asset_address))
        {
            if (nftSingleData.nft_asset_address.Contains(DECENTRALAND_ADDRESS))
            {
                isTheSandbox = true;
            }
            else if (nftSingleData.nft_asset_address.Contains(CRYPTOWALKERS_ADDRESS) || nftSingleData.nft_asset_address.Contains(CRYPTOWALKERS_ID))
            {
                isDecentral = true;
            }
        }
        else if (!string.IsNullOrEmpty(nftSingleData.nft_id))
        {
            if (nftSingleData.nft_id.Contains(CRYPTOWALKERS_ADDRESS) || nftSingleData.nft_id.Contains(CRYPTOWALKERS_ID))
            {
                isDecentral = true;
            }
        }
        nftSingleData.isTheSandbox = isTheSandbox;
        nftSingleData.isCryptoWalkers = isDecentral;
        // Copied whatever the classification; PrepareNFTObject reads it only when the
        // isCryptoWalkers flag is set.
        nftSingleData.cryptoWalkersType = nftSingleData.metadata_value;
    }

    public void PrepareNFTObject(GameObject nftInstantiated, NFTSingle nftSingleData)
    {
        if (nftSingleData.isTheSandbox)
        {
            GltfAsset asset = nftInstantiated.transform.GetComponentInChildren<GltfAsset>(true);
            // Algunos fallan al inyectar esto
            if (asset != null)
            {
                Vector3 localScale = asset.transform.parent.localScale;
                // Mirrors along z by negating the parent's z scale, so (1, 1, 1) becomes (1, 1,
                // -1).
                localScale.z *= -1;
                asset.transform.parent.localScale = localScale;
                // Turns the root 180° about Y, applied on top of the asset's world rotation, to
                // offset the mirroring.
                nftInstantiated.transform.parent.rotation = Quaternion.Euler(0f, 180f, 0f) * asset.transform.rotation;
            }
        }

        if (nftInstantiated.TryGetComponentInParent(out SelderexControllableObject controlObject) &&
            nftSingleData.isCryptoWalkers)
        {
            // Matched case-insensitively. An unlisted type keeps the current overrides, but
            // ChangeCharacterSpeed is still called.
            switch (nftSingleData.cryptoWalkersType.ToLower())
            {
                case "normal":
                    controlObject.MoveSpeedMultiplierOverride = 0.75f;
                    controlObject.AnimationSpeedMultiplierOverride = 1.6f;
                    break;
                case "swag":
                    controlObject.MoveSpeedMultiplierOverride = 0.6f;
                    controlObject.AnimationSpeedMultiplierOverride = 2.7f;
                    break;
                case "zombie":
                case "zombi":
                    controlObject.MoveSpeedMultiplierOverride = 0.25f;
                    controlObject.AnimationSpeedMultiplierOverride = 7.5f;
                    break;
            }
            controlObject.ChangeCharacterSpeed();
        }

    }
}
