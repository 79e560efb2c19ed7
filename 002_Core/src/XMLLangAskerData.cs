/*
 * Two serializable records: a language file descriptor with result, version, brand, language,
 * download URL and update time, and profile picture URLs in five sizes.
 */
using System;
using SimpleJSON;
using UnityEngine;

[System.Serializable]
public struct XMLLangAskerData
{
    public bool result;
    public string message;
    public string version;
    public BrandBuild brand;
    public Language language;
    public string downloadUrl;
    /// <summary>
    /// Extra payload kept as an untyped SimpleJSON node instead of fields.
    /// </summary>
    public JSONNode others;
    public DateTime updated_at;
}
[System.Serializable]
public struct ProfilePicUrls
{
    public string user_pic_url_default;
    public string user_pic_url_thumb;
    public string user_pic_url_small;
    public string user_pic_url_medium;
    public string user_pic_url_large;
}
