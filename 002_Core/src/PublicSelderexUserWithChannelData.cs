/*
 * Pairs a user's public profile with a channel id, both parsed from the same JSON node; channelId
 * is an empty string rather than null when current_channel_name is absent.
 */
using SimpleJSON;
using UnityEngine;

[System.Serializable]
public struct PublicSelderexUserWithChannelData
{
    public PublicSelderexUserData publicData;
    public string channelId;

    public string Id { get { return publicData.id; } }
    public string DisplayName { get { return publicData.DisplayName; } }

    public void ParseJson(JSONNode json)
    {
        publicData = new PublicSelderexUserData();
        publicData.ParseJson(json);
        
        if (json["current_channel_name"] != null)
            channelId = json["current_channel_name"];
        else
            channelId = "";
    }
}
