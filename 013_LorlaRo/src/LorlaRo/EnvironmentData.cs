/*
 * Turns a JSON environment record into an EnvironmentData value and holds the file descriptors
 * needed to pick a download for the running player. ParseJson first works out the environment type
 * from project_provider. For the builder and bundle types it then reads the id, the index and one
 * descriptor per file entry, and fills six platform slots in a SelderexLiveWebComAssetsFilesData.
 * When the provider is empty the type is the deprecated one, and only the type and
 * bypassValidation are written. GetPlatformCorrectFileData reads the slots later. A filled
 * xPlatform slot takes priority over every per-platform slot.
 */
using System;
using SimpleJSON;
using UnityEngine;


namespace LorlaRo
{
    public static class SelderexLiveEnvironmentTypeExtension
    {
        /// <summary>
        /// The string is parsed as an integer. "0" gives BuilderFile and "1" gives UnitySDKBundle.
        /// Any other input returns defaultValue unchanged: null, empty, non-numeric text such as
        /// "abc", or another number such as "2".
        /// </summary>
        public static EnvironmentType TryToChangeFormProjectProvider(this EnvironmentType defaultValue, string project_provider)
        {

            if (!String.IsNullOrEmpty(project_provider))
            {
                int providerIndex = 0;
                if (Int32.TryParse(project_provider, out providerIndex))
                {
                    switch (providerIndex)
                    {
                        case 0:
                            return EnvironmentType.BuilderFile;

                        case 1:
                            return EnvironmentType.UnitySDKBundle;
                    }
                }
            }
            return defaultValue;
        }
    }

    /// <summary>
    /// A value type, so assigning it copies every field. EnvironmentManager edits isSceneAsset on
    /// its own copy, and the asker's copy keeps the parsed value.
    /// </summary>
    [Serializable]
    public struct EnvironmentData
    {
        public EnvironmentType selderexLiveEnvironmentType;
        /// <summary>
        /// Holds land_uuid for normal records, or a name built from id for workspace records.
        /// </summary>
        public string environmentIndex;
        public string id;
        public Version version;
        public EnvExperienceType envExpType;
        public SelderexLiveWebComAssetsFilesData filesData;
        public SelderexLiveWebComFileData selderexMetaDataFile;
        /// <summary>
        /// Comes from the JSON key is_scene_set. EnvironmentManager may override it on its copy
        /// before loading.
        /// </summary>
        public bool isSceneAsset;
        public SelderexLiveWebComFileData thumbnail;
        public SelderexLiveWebComFileData thumbnailVideo;
        public DateTime createdAt;
        public bool bypassValidation;
        public float tempHeightOffset;

        /// <summary>
        /// Mutates the struct it is called on. Any field that a branch does not assign keeps its
        /// earlier value, so reusing an instance can mix data from two records.
        /// </summary>
        public void ParseJson(JSONNode node, bool isWorkspace = false)
        {
            String project_provider = (node["project_provider"]);

            // An empty or missing provider selects the deprecated type. The switch below has no
            // case for that type, so nothing after bypassValidation is read.
            if (String.IsNullOrEmpty(project_provider))
            {
                selderexLiveEnvironmentType = EnvironmentType.SelderexLiveBundle_Deprecated;
            }
            else
            {
                // BuilderFile is the default here, so an unrecognised provider such as "5" or "x"
                // is treated as a builder file.
                selderexLiveEnvironmentType = EnvironmentType.BuilderFile.TryToChangeFormProjectProvider(project_provider);
            }

            // All six slots start empty. Only the nested switch below replaces them.
            SelderexLiveWebComFileData iphone = new SelderexLiveWebComFileData();
            SelderexLiveWebComFileData android = new SelderexLiveWebComFileData();
            SelderexLiveWebComFileData windows = new SelderexLiveWebComFileData();
            SelderexLiveWebComFileData mac = new SelderexLiveWebComFileData();
            SelderexLiveWebComFileData webgl = new SelderexLiveWebComFileData();
            SelderexLiveWebComFileData xplatform = new SelderexLiveWebComFileData();

            // This is read for every type, including the deprecated one.
            bypassValidation = (node["bypass_validation"]);

            switch (selderexLiveEnvironmentType)
            {
                case EnvironmentType.BuilderFile:
                case EnvironmentType.UnitySDKBundle:
                    isSceneAsset = (node["is_scene_set"]);
                    id = (node["uuid"]);
                    // id must already be set on the line above, because the workspace branch
                    // builds the index from it.
                    if (!isWorkspace)
                    {
                        environmentIndex = (node["land_uuid"]);
                    }
                    else
                    {
                        // Example: with isWorkspace true and uuid "abc", environmentIndex becomes
                        // "WorkSpaceEnv_abc" and land_uuid is ignored.
                        environmentIndex = "WorkSpaceEnv_" + id;
                    }
                    SelderexLiveWebComFileData env_glb = new SelderexLiveWebComFileData();
                    // Each file entry is read in its own try block. An exception keeps whatever
                    // fields were set before it, and parsing carries on with the next entry.
                    try
                    {
                        env_glb.fileName = (node["file_glb"]["file_name"]);
                        env_glb.downloadUrl = (node["file_glb"]["file_url"]);
                        env_glb.fileExtension = (node["file_glb"]["file_extension"]);
                    }
                    catch
                    {

                    }

                    // This descriptor becomes selderexMetaDataFile rather than a platform slot.
                    SelderexLiveWebComFileData env_selderex = new SelderexLiveWebComFileData();
                    try
                    {
                        env_selderex.fileName = (node["file_selderex"]["file_name"]);
                        env_selderex.downloadUrl = (node["file_selderex"]["file_url"]);
                        env_selderex.fileExtension = (node["file_selderex"]["fileExtension"]);
                    }
                    catch
                    {

                    }

                    SelderexLiveWebComFileData env_ios = new SelderexLiveWebComFileData();
                    try
                    {
                        env_ios.fileName = (node["file_iphone"]["file_name"]);
                        env_ios.downloadUrl = (node["file_iphone"]["file_url"]);
                        env_ios.fileExtension = (node["file_iphone"]["fileExtension"]);
                    }
                    catch
                    {

                    }

                    SelderexLiveWebComFileData env_android = new SelderexLiveWebComFileData();
                    try
                    {
                        env_android.fileName = (node["file_android"]["file_name"]);
                        env_android.downloadUrl = (node["file_android"]["file_url"]);
                        env_android.fileExtension = (node["file_android"]["fileExtension"]);
                    }
                    catch
                    {

                    }

                    SelderexLiveWebComFileData env_windows = new SelderexLiveWebComFileData();
                    try
                    {
                        env_windows.fileName = (node["file_windows"]["file_name"]);
                        env_windows.downloadUrl = (node["file_windows"]["file_url"]);
                        env_windows.fileExtension = (node["file_windows"]["fileExtension"]);
                    }
                    catch
                    {

                    }

                    SelderexLiveWebComFileData env_mac = new SelderexLiveWebComFileData();
                    try
                    {
                        env_mac.fileName = (node["file_mac"]["file_name"]);
                        env_mac.downloadUrl = (node["file_mac"]["file_url"]);
                        env_mac.fileExtension = (node["file_mac"]["fileExtension"]);
                    }
                    catch
                    {

                    }

                    SelderexLiveWebComFileData env_webgl = new SelderexLiveWebComFileData();
                    try
                    {
                        env_webgl.fileName = (node["file_webgl"]["file_name"]);
                        env_webgl.downloadUrl = (node["file_webgl"]["file_url"]);
                        env_webgl.fileExtension = (node["file_webgl"]["fileExtension"]);
                    }
                    catch
                    {

                    }


                    // Chooses which parsed descriptors fill the platform slots, based on the type
                    // already resolved above.
                    switch (selderexLiveEnvironmentType)
                    {
                        // One glb file serves every platform, including xplatform. If file_glb has
                        // a URL, HasXPlatform is true and that file is returned on every player.
                        case EnvironmentType.BuilderFile:
                            iphone = env_glb;
                            android = env_glb;
                            windows = env_glb;
                            mac = env_glb;
                            webgl = env_glb;
                            xplatform = env_glb;
                            break;
                        // Bundles are per platform and leave xplatform empty, so selection falls
                        // through to the running platform's entry.
                        case EnvironmentType.UnitySDKBundle:
                            iphone = env_ios;
                            android = env_android;
                            windows = env_windows;
                            mac = env_mac;
                            webgl = env_webgl;
                            break;
                        default:
                            iphone = env_glb;
                            android = env_glb;
                            windows = env_glb;
                            mac = env_glb;
                            webgl = env_glb;
                            Debug.LogError("Why here?? IMPOSSIBILE");
                            break;
                            
                    }

                    // Replaces any previous filesData as a whole.
                    filesData = new SelderexLiveWebComAssetsFilesData(iphone, android, windows, mac, webgl, xplatform);
                    selderexMetaDataFile = env_selderex;

                    // Only downloadUrl is written, so the other fields of both thumbnail structs
                    // keep their earlier values.
                    thumbnail.downloadUrl = (node["thumbnail_url"]);
                    thumbnailVideo.downloadUrl = (node["thumbnail_video_url"]);
                    // TryParse uses the current culture. On failure createdAt is set to
                    // DateTime.MinValue.
                    DateTime.TryParse(node["created_at"], out createdAt);
                    break;
            }

        }
    }

    /// <summary>
    /// Holds one download descriptor per platform, plus the optional cross-platform one.
    /// </summary>
    [Serializable]
    public struct SelderexLiveWebComAssetsFilesData
    {
        public SelderexLiveWebComFileData iphone;
        public SelderexLiveWebComFileData android;
        public SelderexLiveWebComFileData windows;
        public SelderexLiveWebComFileData mac;
        public SelderexLiveWebComFileData webgl;
        public SelderexLiveWebComFileData xPlatform;

        /// <summary>
        /// The cross-platform entry counts as present only when its downloadUrl is non-empty. The
        /// other fields are not checked.
        /// </summary>
        public bool HasXPlatform => !String.IsNullOrEmpty(xPlatform.downloadUrl);

        public SelderexLiveWebComAssetsFilesData(SelderexLiveWebComFileData iphone, SelderexLiveWebComFileData android, SelderexLiveWebComFileData windows, SelderexLiveWebComFileData mac, SelderexLiveWebComFileData webgl, SelderexLiveWebComFileData xPlatform)
        {
            this.iphone = iphone;
            this.android = android;
            this.windows = windows;
            this.mac = mac;
            this.webgl = webgl;
            this.xPlatform = xPlatform;
        }


        /// <summary>
        /// Order: xPlatform, then iphone, android or webgl on those players, else mac, then windows.
        /// editorFallbackFlag has no effect. Windows is returned even if its URL is empty too.
        /// </summary>
        public SelderexLiveWebComFileData GetPlatformCorrectFileData(bool editorFallbackFlag)
        {
            SelderexLiveWebComFileData retVal = new SelderexLiveWebComFileData();
            if (HasXPlatform)
            {
                retVal = xPlatform;
            }
            else
            {
                switch (Application.platform)
                {
                    case RuntimePlatform.IPhonePlayer:
                        retVal = iphone;
                        break;
                    case RuntimePlatform.Android:
                        retVal = android;
                        break;
                    case RuntimePlatform.WebGLPlayer:
                        retVal = webgl;
                        break;
                    // Editor, desktop and every other platform not listed above land here.
                    default:
                        retVal = mac;
                        // Windows players also take this branch. They log "No Mac Data" whenever
                        // the mac URL is empty, before falling back to the windows entry.
                        if (String.IsNullOrEmpty(retVal.downloadUrl))
                        {
                            Debug.LogError("No Mac Data");
                            retVal = windows;
                        }
                        break;
                }
            }
            return retVal;
        }


    }

    /// <summary>
    /// A single file descriptor. The field names double as the camelCase JSON keys used by its own
    /// parsers.
    /// </summary>
    [Serializable]
    public struct SelderexLiveWebComFileData
    {
        public string fileUuid;
        public string fileName;
        public string downloadUrl;
        public string fileExtension;

        /// <summary>
        /// These keys are used only by the JSON constructor and ParseJson in this struct.
        /// EnvironmentData.ParseJson reads the snake_case keys itself.
        /// </summary>
        const string DOWNLOAD_URL = "downloadUrl";
        const string FILE_NAME = "fileName";
        const string FILE_UUID = "fileUuid";
        const string FILE_EXTENSION = "fileExtension";

        public SelderexLiveWebComFileData(string fileUuid, string fileName, string downloadUrl, string fileExtension)
        {
            this.fileUuid = fileUuid;
            this.fileName = fileName;
            this.downloadUrl = downloadUrl;
            this.fileExtension = fileExtension;
        }

        public SelderexLiveWebComFileData(JSONNode json)
        {
            this.downloadUrl = json[DOWNLOAD_URL];
            this.fileName = json[FILE_NAME];
            this.fileUuid = json[FILE_UUID];
            this.fileExtension = json[FILE_EXTENSION];

        }

        /// <summary>
        /// Overwrites all four fields from json and returns a copy of the result. This allows a
        /// one-line `x = new SelderexLiveWebComFileData().ParseJson(json)`.
        /// </summary>
        public SelderexLiveWebComFileData ParseJson(JSONNode json)
        {
            this.downloadUrl = json[DOWNLOAD_URL];
            this.fileName = json[FILE_NAME];
            this.fileUuid = json[FILE_UUID];
            this.fileExtension = json[FILE_EXTENSION];

            return this;
        }
    }



}
