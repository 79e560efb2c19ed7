/*
 * Holds one mapping record parsed from a server JSON node. ParseJson normalizes the data as it
 * reads it. Status codes 7 and -1 become Error, and missing user objects become default ones. The
 * version always ends up with a minor part, and the creation date is reformatted. A zero coverage
 * in meters is derived from coverage, and an absent prize is marked with -1 and None. A nested
 * land object goes through LandInfoData.ParseJson, which may in turn parse further mappings.
 */
using System;
using SimpleJSON;
using UnityEngine;

[System.Serializable]
public struct MappingInfo
{
    public string uuid;
    public MappingStatus status;
    public MappingErrorType mappingErrorType;
    public PublicSelderexUserData user_mapper;
    public PublicSelderexUserData user_owner;
    public MappingAttachments attachments;
    public string version;
    public string landUuid;
    public string hexId;
    public string sentenceId;
    public LandInfoData landInfoData;
    public string completedAt;
    public string createdAt;
    public string updatedAt;
    public string imageUrl;
    public string ribeyeMapId;
    public float coverage;
    public float coverageMeters;
    public float averageScore;
    public float totalScore;
    public bool hidden;
    public bool hasAccuracy;
    public float meanAccuracy;
    public float medianAccuracy;
    /// <summary>
    /// ParseJson does not assign the local paths, the upload fields or the lucky reward id, so they
    /// keep whatever the struct already held.
    /// </summary>
    public string localFilePath;
    public string localImageUrl;
    public int likes_count;
    public bool like_perspective;
    public float prize;
    public MappingPrizeStatus prizeStatus;
    public bool prizePartecipate;
    public string luckyRewardId;
    public bool hasGaussianSplatting;
    public string browserGaussianUrl;
    public string uploadToken;
    public string uploadUrl;
    public string reservedLandscanId;
    public bool publishRemovePeople;
    public bool publishAsPublic;

    public void ParseJson(JSONNode mapping)
    {
        uuid = mapping["uuid"];
        // Integer codes are cast straight to the enums, so a code with no named member, such as 5,
        // is kept as an unnamed enum value.
        status = (MappingStatus)mapping["status"].AsInt;
        mappingErrorType = (MappingErrorType)mapping["status_error"].AsInt;
        if (status == (MappingStatus)7)
        {
            status = MappingStatus.Error;
        }

        if (status == (MappingStatus)(-1))
        {
            Debug.LogError("NON DOVREBBE ARRIVARE -1");
            status = MappingStatus.Error;
        }

        PublicSelderexUserData user_mapper_temp = new PublicSelderexUserData();
        {
            var user_mapper = mapping["user_mapper"];
            if (user_mapper != null)
            {
                user_mapper_temp.ParseJson(user_mapper);
            }
        }
        user_mapper = user_mapper_temp;

        PublicSelderexUserData user_owner_temp = new PublicSelderexUserData();
        {
            var user_owner = mapping["user_owner"];
            if (user_owner != null)
            {
                user_owner_temp.ParseJson(user_owner);
            }
        }
        user_owner = user_owner_temp;

        attachments = new MappingAttachments();
        if (mapping.HasKey("attachments"))
        {
            attachments.Parse(mapping["attachments"]);
        }

        landUuid = mapping["land_uuid"];
        version = mapping["version"];
        if (String.IsNullOrEmpty(version))
        {
            version = "1.0";
        }

        // A version without a dot gains a minor part, so "2" becomes "2.0". With the default
        // above, the value always contains a dot.
        if (!version.Contains("."))
        {
            version += ".0";
        }

        hexId = mapping["hex_id"];
        sentenceId = mapping["sentence_id"];

        likes_count = mapping["likes_count"].AsInt;
        bool.TryParse(mapping["like_perspective"], out like_perspective);
        
        var land = mapping["land"];
        if (land != null)
        {
            var landInfo = new LandInfoData();
            landInfo.ParseJson(land);
            landInfoData = landInfo;
        }

        completedAt = mapping["completed_at"];
        // DateTime.Parse throws on text it cannot read. The quoted separators force a literal
        // slash and colon whatever the current culture.
        createdAt = DateTime.Parse(mapping["created_at"]).ToString("dd'/'MM'/'yyyy HH':'mm':'ss");
        updatedAt = mapping["updated_at"];
        imageUrl = mapping["image_url"];
        ribeyeMapId = mapping["ribeye_map_id"];
        coverage = mapping["coverage"];
        coverageMeters = 0;
        if (mapping.HasKey("coverage_meters"))
        {
            coverageMeters = mapping["coverage_meters"];
        }

        // When coverage_meters is missing or zero, it is derived from coverage: a coverage of 25
        // gives 25 * 532 / 100 = 133.
        if (coverageMeters == 0)
        {
            coverageMeters = (coverage * 532) / 100;
        }

        averageScore = mapping["average_score"];
        totalScore = mapping["total_score"];
        hidden = mapping["hidden"];
        hasAccuracy = mapping["has_accuracy"];
        meanAccuracy = mapping["mean_accuracy"];
        medianAccuracy = mapping["median_accuracy"];

        
        // Without a prize object the prize is -1 and the status None, which lets callers tell an
        // absent prize from a zero one.
        if ((mapping.HasKey("prize")) && (mapping["prize"] != null))
        {
            prize = mapping["prize"]["prize_in_selderex"].AsFloat;
            prizeStatus = (MappingPrizeStatus)mapping["prize"]["status"].AsInt;
        }
        else
        {
            prize = -1;
            prizeStatus = MappingPrizeStatus.None;
        }

        // The publish choices and prize participation are reset on every parse instead of being
        // read from the JSON.
        prizePartecipate = false;
        publishAsPublic = false;
        publishRemovePeople = false;
        hasGaussianSplatting = mapping["gaussian_splatting_status"];
        browserGaussianUrl = mapping["share_url"];



    }
}

public enum MappingStatus
{
    Pending = 0,
    Processing = 99,
    Completed = 3,
    Error = -99,
    NotFinished = 100,
    ToUpload = 101,
    Uploading = 102
}

public enum MappingErrorType
{
    Error_ByAdmin = -1,
    Error_BanPhotosIdentical = -6,
    Error_BanGpsIdentical = -3,
    Error_BanGpsLess_5 = -4,
    Error_OnProcessing = -5,
    Error_OnRibeye = -7
}

public enum MappingPrizeStatus
{
    None = -2,
    Deleted = -1,
    Free = 0,
    Revision = 1,
    Confirmed = 2
}

[System.Serializable]
public struct MappingAttachments
{
    private string videoWithLogo;
    private string video;
    private string unityOverSplatUrl;
    public string VideoWithLogo => videoWithLogo;

    /// <summary>
    /// Falls back to the logo video when the original video URL, read from nerf_original, is null
    /// or empty.
    /// </summary>
    public string Video
    {
        get
        {
            if (String.IsNullOrEmpty(video))
            {
                return videoWithLogo;
            }

            return video;
        }
    }

    public string UnityOverSplatUrl => unityOverSplatUrl;

    public void Parse(JSONNode attachments)
    {
        videoWithLogo = attachments["nerf"];
        video = attachments["nerf_original"];
        unityOverSplatUrl = attachments["unity_oversplat"];
    }
}
