/*
 * Holds a user's public profile as read from a JSON node and derives display values from it.
 * ParseJson fills the fields, and the getters then pick fallbacks. Picture URLs fall back to the
 * default URL, and the display name falls back from username to public_name, then to id. Other
 * user structs in this code embed it and forward to its DisplayName.
 */
using SimpleJSON;
using UnityEngine;

[System.Serializable]
public struct PublicSelderexUserData
{
    public string id;
    public string username;
    public string public_name;
    public ProfilePicUrls profilePicUrls;
    public bool isProfilePicNft;

    public string UserPicUrlThumb
    {
        get
        {
            // An empty or missing thumbnail URL falls back to the default URL, which may itself be
            // null; UserPicUrlLarge below does the same for the large URL.
            if (!string.IsNullOrEmpty(profilePicUrls.user_pic_url_thumb))
                return profilePicUrls.user_pic_url_thumb;

            return profilePicUrls.user_pic_url_default;
        }
    }

    public string UserPicUrlLarge
    {
        get
        {
            if (!string.IsNullOrEmpty(profilePicUrls.user_pic_url_large))
                return profilePicUrls.user_pic_url_large;

            return profilePicUrls.user_pic_url_default;
        }
    }

    public string DisplayName
    {
        get
        {
            // The fallback order is username, then public_name, then id; id is returned even when
            // it is empty.
            if (!string.IsNullOrEmpty(username))
                return username;

            if (!string.IsNullOrEmpty(public_name))
                return public_name;

            return id;
        }
    }

    public string ShortDisplayName
    {
        get
        {
                string displayName = DisplayName;

            if (!string.IsNullOrEmpty(displayName))
            {
                // Names of 16 or more characters become the first 7 characters, then "...", then a
                // 6-character run from the tail, giving a 16-character result. Shorter names are
                // returned unchanged, and a null or empty name gives an empty string.
                if (displayName.Length >= 16)
                    return displayName.Substring(0, 7) + "..." + displayName.Substring(displayName.Length - 6 - 1, 6);
                else
                    return displayName;
            }
            else
                return "";
        }
    }

    public void ParseJson(JSONNode json)
    {
        id = json["uuid"];
        username = json["username"];
        public_name = json["public_name"];

        // The flat user_pic_url is read first; when a profile_pic_urls object is present, its
        // default entry overrides it.
        profilePicUrls.user_pic_url_default = json["user_pic_url"];

        JSONNode profilePicUrlsNode = json["profile_pic_urls"];
        if (profilePicUrlsNode != null)
        {
            profilePicUrls.user_pic_url_default = profilePicUrlsNode["default"];
            profilePicUrls.user_pic_url_thumb = profilePicUrlsNode["thumb"];
            profilePicUrls.user_pic_url_small = profilePicUrlsNode["small"];
            profilePicUrls.user_pic_url_medium = profilePicUrlsNode["medium"];
            profilePicUrls.user_pic_url_large = profilePicUrlsNode["large"];
        }

        isProfilePicNft = json["is_profile_pic_nft"];

        if (!string.IsNullOrEmpty(profilePicUrls.user_pic_url_default))
            profilePicUrls.user_pic_url_default = profilePicUrls.user_pic_url_default.Replace("http://", "https://");
    }
}
