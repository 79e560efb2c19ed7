/*
 * Parses experience records from SimpleJSON nodes into serializable structs. ExperiencesData holds
 * one geolocalized and one virtual ExperienceData and treats each as present when its Id is
 * non-empty. ExperienceData.ParseJson maps the server's type number onto ExperienceType and fills
 * the flags for that type. It then builds its EnvironmentData and copies version and type into it,
 * and reads the contiguous land lists and the social fields. Last, it parses an optional land map
 * through ExperienceSELDEREXMapInfo.ParseJson, which also builds the reposition data.
 */
using LorlaRo.Common;
using LorlaRo.Environment;
using UnityEngine;

namespace LorlaRo.Experiences
{
    [System.Serializable]
    public struct ExperiencesData
    {
        public ExperienceData geolocalizedExperience;
        public ExperienceData virtualExperience;
        public bool ThereIsAnExpGeolocalized
        {
            get
            {
                return !string.IsNullOrEmpty(geolocalizedExperience.Id);
            }
        }

        public bool ThereIsAnExpVirtual
        {
            get
            {
                return !string.IsNullOrEmpty(virtualExperience.Id);
            }
        }

        /// <summary>
        /// True when either slot is filled. Example: only virtualExperience with a non-empty Id
        /// gives ThereIsAnExpGeolocalized false, ThereIsAnExpVirtual true and this true.
        /// </summary>
        public bool ThereIsAnExp
        {
            get
            {
                return ThereIsAnExpGeolocalized || ThereIsAnExpVirtual;
            }
        }
    }

    [System.Serializable]
    public struct ExperienceSELDEREXMapInfo
    {
        public string uuid;
        public string landUuid;
        public string hexId;
        public string ribeyeMapId;
        public bool hasGaussianSplatting;
        public string unityOverSplatUrl;
        public ExperienceSELDEREXMapRepositionData reposition_data;

        public void ParseJson(SimpleJSON.JSONNode mapping)
        {
            uuid = mapping["uuid"];
            landUuid = mapping["land_uuid"];
            hexId = mapping["hex_id"];
            ribeyeMapId = mapping["ribeye_map_id"];
            // gaussian_splatting_status is turned straight into a bool by SimpleJSON's implicit
            // conversion.
            hasGaussianSplatting = mapping["gaussian_splatting_status"];

            // unityOverSplatUrl is assigned only when attachments exists; otherwise it keeps its
            // previous value.
            if (mapping.HasKey("attachments"))
            {
                unityOverSplatUrl = mapping["attachments"]["unity_oversplat"];
            }

            var reposition_data_json = mapping["reposition_data"];
            reposition_data = new ExperienceSELDEREXMapRepositionData();
            // Without a position key the whole block counts as absent and gets identity rotation
            // and a zero scale. hasData is what tells real data apart from these defaults.
            if (reposition_data_json.IsNull || !reposition_data_json.HasKey("position"))
            {
                reposition_data.hasData = false;
                reposition_data.position = Vector3.zero;
                reposition_data.rotation = Quaternion.identity;
                reposition_data.scale = Vector3.zero;
            }
            else
            {
                reposition_data.hasData = true;
                // Vector3 is a value type, so reusing toParseVec for scale does not change the
                // position already stored.
                Vector3 toParseVec = new Vector3();
                toParseVec.x = reposition_data_json["position"]["x"];
                toParseVec.y = reposition_data_json["position"]["y"];
                toParseVec.z = reposition_data_json["position"]["z"];
                reposition_data.position = toParseVec;
                toParseVec.x = reposition_data_json["scale"]["x"];
                toParseVec.y = reposition_data_json["scale"]["y"];
                toParseVec.z = reposition_data_json["scale"]["z"];
                reposition_data.scale = toParseVec;
                Quaternion toParseQ = new Quaternion();
                toParseQ.x = reposition_data_json["rotation"]["x"];
                toParseQ.y = reposition_data_json["rotation"]["y"];
                toParseQ.z = reposition_data_json["rotation"]["z"];
                toParseQ.w = reposition_data_json["rotation"]["w"];
                reposition_data.rotation = toParseQ;
            }
        }
    }

    /// <summary>
    /// Each value is one above the server's type_of_event; see ExperienceData.ParseJson.
    /// </summary>
    public enum ExperienceType
    {
        None = 0,
        Geo = 1,
        Virtual = 2
    }

    [System.Serializable]
    public struct ExperienceData
    {
        public EnvironmentData environmentData;
        /// <summary>
        /// Id comes from environmentData, so it means something only after ParseJson has built
        /// that.
        /// </summary>
        public string Id
        {
            get
            {
                return environmentData.id;
            }
        }
        public ExperienceType experienceType;
        public bool isRemoteEnabled;
        public System.Version version;
        public bool isRemoteAREver;
        public bool isRemoteInWalkModeDefault;
        public bool androidOcclusionAR;
        public bool humanOcclusionAR;
        public bool meshOcclusionAR;
        public bool isContiguous;
        /// <summary>
        /// These three lists run in parallel, one entry per land, and are created only when
        /// isContiguous is true.
        /// </summary>
        public System.Collections.Generic.List<string> contiguousFolderHexIds;
        public System.Collections.Generic.List<string> contiguousFolderSentenceIds;
        public System.Collections.Generic.List<string> contiguousFolderEns;

        public string projectUuid;
        public bool isWorkspace;
        public int likesCount;
        public bool isLikedByMe;
        public bool isReportedByMe;
        public System.DateTime createdAt;
        public ExperienceSELDEREXMapInfo landMap;
        /// <summary>
        /// False when land_map was absent or null, since ParseJson then leaves landMap unparsed.
        /// </summary>
        public bool ThereIsAnSELDEREXMap
        {
            get
            {
                return !string.IsNullOrEmpty(landMap.uuid);
            }
        }

        public void ParseJson(SimpleJSON.JSONNode node)
        {
            isWorkspace = node["is_workspace"];
            // A missing or empty sdk_version becomes 0.0.0. A non-empty string that System.Version
            // cannot parse, such as a single number, makes the constructor throw and stops the
            // parse.
            if (node.HasKey("sdk_version"))
            {
                var sdkVersion = (string)node["sdk_version"];
                if (!string.IsNullOrEmpty(sdkVersion))
                {
                    version = new System.Version(sdkVersion);
                }
                else
                {
                    version = new System.Version("0.0.0");
                }
            }
            else
            {
                version = new System.Version("0.0.0");
            }
            var typeOfExp = (int)node["type_of_event"];
            // The server counts from zero: type_of_event 0 gives Geo (1) and 1 gives Virtual (2).
            // Any other number matches no case below, so the remote and AR flags keep their
            // defaults.
            experienceType = (ExperienceType)(typeOfExp + 1);
            switch (experienceType)
            {
                case ExperienceType.Geo:
                    isRemoteEnabled = node["is_remote_enabled"];
                    // is_remote_ar_ever decides whether all five AR settings come from the node or
                    // fall back to fixed values, where only human occlusion is on.
                    if (node.HasKey("is_remote_ar_ever"))
                    {
                        isRemoteAREver = node["is_remote_ar_ever"];

                        isRemoteInWalkModeDefault = node["is_remote_in_walk_mode_default"];

                        androidOcclusionAR = node["environment_occlusion_ar"];

                        humanOcclusionAR = node["human_occlusion_ar"];
                        meshOcclusionAR = node["mesh_occlusion_ar"];
                    }
                    else
                    {
                        //maybe old map
                        isRemoteAREver = false;
                        isRemoteInWalkModeDefault = false;
                        androidOcclusionAR = false;
                        humanOcclusionAR = true;
                        meshOcclusionAR = false;
                    }
                    break;
                case ExperienceType.Virtual:
                    // Virtual experiences are always remote-enabled and never use AR, so only the
                    // walk-mode default is read from the node.
                    isRemoteEnabled = true;
                    if (node.HasKey("is_remote_in_walk_mode_default"))
                    {
                        isRemoteInWalkModeDefault = node["is_remote_in_walk_mode_default"];
                    }
                    else
                    {
                        isRemoteInWalkModeDefault = false;
                    }
                    isRemoteAREver = false;
                    androidOcclusionAR = false;
                    humanOcclusionAR = false;
                    meshOcclusionAR = false;
                    break;

            }

            environmentData = new EnvironmentData();
            // version and envExpType are assigned after EnvironmentData.ParseJson, so these values
            // win over any set there.
            environmentData.ParseJson(node, isWorkspace);
            environmentData.version = version;
            // The cast goes by number, so EnvExperienceType must use the same values as
            // ExperienceType.
            environmentData.envExpType = (EnvExperienceType)experienceType;
            if (node.HasKey("is_contiguous"))
            {
                isContiguous = node["is_contiguous"].AsBool;
                if (isContiguous)
                {
                    var folderHexesLands = node["land_folder"]["lands"].AsArray;
                    contiguousFolderHexIds = new System.Collections.Generic.List<string>();
                    contiguousFolderSentenceIds = new System.Collections.Generic.List<string>();
                    contiguousFolderEns = new System.Collections.Generic.List<string>();
                    foreach (SimpleJSON.JSONNode selderexAssetsInLandInfo in folderHexesLands)
                    {

                        contiguousFolderHexIds.Add(selderexAssetsInLandInfo["hex_id"]);
                        contiguousFolderSentenceIds.Add(selderexAssetsInLandInfo["sentence_id"]);
                        // A land with no domain still adds an empty string, which keeps index i on
                        // the same land in all three lists. Example: domain "abc" gives
                        // "abc.selderex.eth".
                        if (selderexAssetsInLandInfo["domain"] != null)
                        {
                            contiguousFolderEns.Add(selderexAssetsInLandInfo["domain"] + ".selderex.eth");
                        }
                        else
                        {
                            contiguousFolderEns.Add("");
                        }
                    }
                }
            }
            else
            {
                isContiguous = false;
            }

            projectUuid = node["project_uuid"];
            likesCount = node["likes_count"].AsInt;
            // bool.TryParse leaves false when the text is missing or is not true/false.
            // DateTime.TryParse leaves DateTime.MinValue when created_at does not parse.
            bool.TryParse((string)node["is_liked"], out isLikedByMe);
            bool.TryParse((string)node["is_reported"], out isReportedByMe);
            System.DateTime.TryParse((string)node["created_at"], out createdAt);

            // land_map must exist and not be JSON null; otherwise landMap is not touched.
            if (node.HasKey("land_map") && !node["land_map"].IsNull)
            {
                landMap = new ExperienceSELDEREXMapInfo();
                landMap.ParseJson(node["land_map"]);
            }
        }
    }
}
