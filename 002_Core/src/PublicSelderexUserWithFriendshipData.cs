/*
 * Pairs a user's public profile with an integer friendship status, both parsed from the same JSON
 * node; the status is 0 when friendship_status is absent.
 */
using SimpleJSON;
using UnityEngine;

[System.Serializable]
public struct PublicSelderexUserWithFriendshipData
{
    public PublicSelderexUserData publicData;
    public int friendship_status;

    public string Id { get { return publicData.id; } }
    public string DisplayName { get { return publicData.DisplayName; } }

    public void ParseJson(JSONNode json)
    {
        publicData = new PublicSelderexUserData();
        publicData.ParseJson(json);

        if (json["friendship_status"] != null)
            friendship_status = json["friendship_status"];
        else
            friendship_status = 0;
    }
}
