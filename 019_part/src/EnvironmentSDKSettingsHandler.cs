/*
 * Runs once per OverEnvironmentWillChange event. It looks up both kinds of SelderexAsset in the
 * incoming environment, stores them in fields, and then runs the light, occlusion and NFT steps,
 * which read those fields. The light step forces culling masks and attaches one
 * LightModifierAsker, picking a parser by data version. For data below 0.3.0, the occlusion step
 * copies settings into a new SDKOcclusionData_Old and raises a static event. The NFT step hands
 * items to EnvironmentNftHandler, converting SDK items first. A null environment clears the stored
 * state.
 */
using System;
using BriviNix;
using LorlaRo;
using LorlaRo.Environment.NFT;
using LorlaRo.LightManager;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Reacts to environment changes by reading the environment's SelderexAsset and applying its lights,
/// legacy occlusion and token items.
/// </summary>
public class EnvironmentSDKSettingsHandler : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it refers to whichever instance woke last.
    /// </summary>
    public static EnvironmentSDKSettingsHandler main;

    /// <summary>
    /// Subscribers get a newly built SDKOcclusionData_Old on each pre-0.3.0 occlusion pass, with
    /// default values when no general settings were found.
    /// </summary>
    public static event Action<SDKOcclusionData_Old> OnOcclusionDataReceived_Deprecated;

    /// <summary>
    /// Replaced by a new object on each pass rather than edited, so an instance already handed to
    /// subscribers is not changed later by this class.
    /// </summary>
    [Header("Occlusion")]
    SDKOcclusionData_Old occlusionData;

    /// <summary>
    /// Both fields are rewritten on every environment change; the legacy asset takes priority
    /// wherever both are checked.
    /// </summary>
    [Header("Last SelderexAsset")]
    [ReadOnly] [FormerlySerializedAs("selderexAssetOld2")] public Over.SelderexAsset legacySelderexAsset = null;
    [ReadOnly] public BriviNix.SelderexAsset selderexSDKAsset = null;

    [SerializeField] 
    protected EnvironmentNFTItem_SDK[] experienceNftItems_SDK;

    protected void Awake()
    {
        main = this;
        // Paired with the unsubscribe in OnDestroy so the static event does not keep calling a
        // destroyed handler.
        EnvironmentManager.OverEnvironmentWillChange += OnSelderexLiveEventEnvironmentWillChange;
    }

    protected void OnDestroy()
    {
        EnvironmentManager.OverEnvironmentWillChange -= OnSelderexLiveEventEnvironmentWillChange;
    }

    protected void OnSelderexLiveEventEnvironmentWillChange(OverEnvironment eventEnvironment)
    {
        if (eventEnvironment != null)
        {
            // Passing true also finds the asset on inactive children, and both asset kinds can be
            // present at once.
            legacySelderexAsset = eventEnvironment.GetComponentInChildren<Over.SelderexAsset>(true);
            selderexSDKAsset = eventEnvironment.GetComponentInChildren<BriviNix.SelderexAsset>(true);

            // Order matters: the settings steps read legacySelderexAsset and selderexSDKAsset, which are set
            // just above.
            ManageSettings(eventEnvironment);
            ManageLightSettings(eventEnvironment);
            ManageOcclusion_Deprecated(eventEnvironment);
            ManageNFTs(eventEnvironment);
        }
        else
        {
            // Clears state without raising the occlusion event, so subscribers keep whatever data
            // they last received.
            occlusionData = new SDKOcclusionData_Old();
            legacySelderexAsset = null;
            selderexSDKAsset = null;
        }
    }

    protected void ManageSettings(OverEnvironment eventEnvironment)
    {
        if(legacySelderexAsset != null && legacySelderexAsset.selderexGeneralSettings != null) 
            return;
        
        if(selderexSDKAsset != null && selderexSDKAsset.selderexGeneralSettings != null) 
            return;
    }

    protected void ManageLightSettings(OverEnvironment eventEnvironment)
    {
        // When the legacy asset exists, the return at the end of this block skips the SDK asset
        // branch entirely.
        if (legacySelderexAsset != null)
        {
            var lights = legacySelderexAsset.gameObject.GetComponentsInChildren<Light>(true);
            if (lights != null && lights.Length > 0)
            {
                foreach (var light in lights)
                {
                    // Every light, inactive ones included, has its own mask replaced by the forced
                    // environment light layers.
                    light.cullingMask = (int)LightSettingManager.main.ForcedEnvLightLayers;
                }
            }
            
            // The GetComponent check adds at most one LightModifierAsker per asset object, so a
            // repeated change event for the same object does not stack parsers.
            if (legacySelderexAsset.selderexLightModifierData != null &&
                legacySelderexAsset.GetComponent<LightModifierAsker>() == null)
            {
                var sdkLightSettings = legacySelderexAsset.selderexLightModifierData;
                legacySelderexAsset.gameObject.AddComponent<LightModifierAsker>()
                                                            .ParseFromLegacySDK(sdkLightSettings);
                
            }

            return;
        }
        
        if (selderexSDKAsset != null)
        {
            
            // Same forced culling mask as in the legacy branch, applied to lights under the SDK
            // asset.
            var lights = selderexSDKAsset.gameObject.GetComponentsInChildren<Light>(true);
            if (lights != null && lights.Length > 0)
            {
                foreach (var light in lights)
                {
                    light.cullingMask = (int)LightSettingManager.main.ForcedEnvLightLayers;
                }
            }
            
            
            if (selderexSDKAsset.selderexLightModifierData != null &&
                selderexSDKAsset.GetComponent<LightModifierAsker>() == null)
            {
                var sdkLightSettings = selderexSDKAsset.selderexLightModifierData;
                var builderLightModifierAsker = selderexSDKAsset.gameObject.AddComponent<LightModifierAsker>();

                // Data version 0.3.0 or later uses the newer parser; single-player (virtual) experiences get
                // the dark (Off) default light, others the parser's default.
                if (eventEnvironment.SelderexLiveEnvironmentData.version>=new Version("0.3.0"))
                {
                    if (eventEnvironment.SelderexLiveEnvironmentData.envExpType ==
                        EnvExperienceType.Virtual)
                    {
                        builderLightModifierAsker.ParseFromSDK_0_3_0(sdkLightSettings, 
                            preferenceSettingType: LightPreferenceSetting.Off);
                    }
                    else
                    {
                        builderLightModifierAsker.ParseFromSDK_0_3_0(sdkLightSettings);
                    }
                    
                }else
                {
                    // System.Version compares numeric components, so 0.2.9 is below 0.3.0 and
                    // lands here, while 0.10.0 counts as newer and takes the branch above.
                    builderLightModifierAsker.ParseFromSDK(sdkLightSettings);
                }
                
            }
        }
    }

    protected void ManageOcclusion_Deprecated(OverEnvironment eventEnvironment)
    {
        // For 0.3.0 or later, nothing is raised and occlusionData keeps its previous value.
        if (eventEnvironment.SelderexLiveEnvironmentData.version >= new Version("0.3.0"))
        {
            return;
        }
        
        // Reset first, so that if neither asset has general settings, an object with default
        // values is what gets raised.
        occlusionData = new SDKOcclusionData_Old();

        // The legacy settings win over the SDK settings; each type has its own overload with the
        // same copy logic.
        if (legacySelderexAsset != null && legacySelderexAsset.selderexGeneralSettings != null)
        {
            ParseOcclusionData_Deprecated(legacySelderexAsset.selderexGeneralSettings);
        }else if (selderexSDKAsset != null && selderexSDKAsset.selderexGeneralSettings != null)
        {
            ParseOcclusionData_Deprecated(selderexSDKAsset.selderexGeneralSettings);
        }
        else
        {
            OnOcclusionDataReceived_Deprecated?.Invoke(occlusionData);
        }
    }
    /// <summary>
    /// Copies the environment, human and mesh flags and their automatic-start flags for both AR and
    /// Remote, then raises the event with the new object.
    /// </summary>
    private void ParseOcclusionData_Deprecated(Over.SelderexGeneralSettings settings)
    {
        occlusionData = new SDKOcclusionData_Old();

        occlusionData.environmentOcclusionAR = settings.environmentOcclusionAR;
        occlusionData.automaticStartEnvironmentOcclusionAR = settings.automaticStartEnvironmentOcclusionAR;

        occlusionData.humanOcclusionAR = settings.humanOcclusionAR;
        occlusionData.automaticStartHumanOcclusionAR = settings.automaticStartHumanOcclusionAR;

        occlusionData.meshOcclusionAR = settings.meshOcclusionAR;
        occlusionData.automaticStartMeshOcclusionAR = settings.automaticStartMeshOcclusionAR;

        occlusionData.environmentOcclusionRemote = settings.environmentOcclusionRemote;
        occlusionData.automaticStartEnvironmentOcclusionRemote = settings.automaticStartEnvironmentOcclusionRemote;

        occlusionData.humanOcclusionRemote = settings.humanOcclusionRemote;
        occlusionData.automaticStartHumanOcclusionRemote = settings.automaticStartHumanOcclusionRemote;

        occlusionData.meshOcclusionRemote = settings.meshOcclusionRemote;
        occlusionData.automaticStartMeshOcclusionRemote = settings.automaticStartMeshOcclusionRemote;

        OnOcclusionDataReceived_Deprecated?.Invoke(occlusionData);
    }

    /// <summary>
    /// Field-for-field copy identical to the legacy overload, for the BriviNix settings type.
    /// </summary>
    private void ParseOcclusionData_Deprecated(BriviNix.SelderexGeneralSettings settings)
    {
        occlusionData = new SDKOcclusionData_Old();

        occlusionData.environmentOcclusionAR = settings.environmentOcclusionAR;
        occlusionData.automaticStartEnvironmentOcclusionAR = settings.automaticStartEnvironmentOcclusionAR;

        occlusionData.humanOcclusionAR = settings.humanOcclusionAR;
        occlusionData.automaticStartHumanOcclusionAR = settings.automaticStartHumanOcclusionAR;

        occlusionData.meshOcclusionAR = settings.meshOcclusionAR;
        occlusionData.automaticStartMeshOcclusionAR = settings.automaticStartMeshOcclusionAR;

        occlusionData.environmentOcclusionRemote = settings.environmentOcclusionRemote;
        occlusionData.automaticStartEnvironmentOcclusionRemote = settings.automaticStartEnvironmentOcclusionRemote;

        occlusionData.humanOcclusionRemote = settings.humanOcclusionRemote;
        occlusionData.automaticStartHumanOcclusionRemote = settings.automaticStartHumanOcclusionRemote;

        occlusionData.meshOcclusionRemote = settings.meshOcclusionRemote;
        occlusionData.automaticStartMeshOcclusionRemote = settings.automaticStartMeshOcclusionRemote;

        OnOcclusionDataReceived_Deprecated?.Invoke(occlusionData);
    }

    protected void ManageNFTs(OverEnvironment eventEnvironment)
    {
        // The type comes from EnvironmentManager's last environment data rather than from
        // eventEnvironment; any other type hands no items over.
        switch (EnvironmentManager.main.LastEnvironmentData.selderexLiveEnvironmentType)
        {
            case EnvironmentType.BuilderFile:
                var nftExperienceItems = eventEnvironment.gameObject.GetComponentsInChildren<EnvironmentNFTItem_Builder>(true);
                EnvironmentNftHandler.main.SetExperienceNftItems_Builder(nftExperienceItems);
                
                break;
            
            
            
            case EnvironmentType.UnitySDKBundle:
                // Without the includeInactive flag, only an asset on an active object is found; if
                // none is found, the handler's items are left as they were.
                var selderexSdkAsset = eventEnvironment.GetComponentInChildren<BriviNix.SelderexAsset>();
                if(selderexSdkAsset == null) break;

                var nftItems = PrepareAllExperienceNftItem(selderexSdkAsset);
                EnvironmentNftHandler.main.SetExperienceNftItems_SDK(nftItems);
                break;
        }
        
    }

    /// <summary>
    /// Converts each BriviNix.NftExperienceItem into an EnvironmentNFTItem_SDK on the same
    /// GameObject, keeping the order from GetComponentsInChildren. When there is nothing to
    /// convert, for example on a later pass after the source components are gone, the existing
    /// converted components are returned.
    /// </summary>
    protected EnvironmentNFTItem_SDK[] PrepareAllExperienceNftItem(BriviNix.SelderexAsset selderexSdkAsset)
    {
        var items = selderexSdkAsset.GetComponentsInChildren<BriviNix.NftExperienceItem>(true);
        if (items.Length == 0)
            return selderexSdkAsset.GetComponentsInChildren<EnvironmentNFTItem_SDK>(true);
        
        var nftItems = new EnvironmentNFTItem_SDK[items.Length];

        for (int i = 0; i < items.Length; i++)
        {
            var element = items[i];
            var nftItem = element.gameObject.AddComponent<EnvironmentNFTItem_SDK>();
            nftItem.NftId = element.NftId;
            nftItem.NftName = element.NftName;
            nftItem.NftAddress = element.NftAddress;
            nftItem.IsControllable = element.IsControllable;
            // The source component is destroyed only after its four values have been copied to the
            // new component.
            Destroy(element);
            nftItems[i] = nftItem;
        }

        return nftItems;
    }
}
