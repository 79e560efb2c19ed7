/*
 * Extends the public profile with first, middle and last name and email, all parsed from the same
 * JSON node.
 */
using SimpleJSON;
using UnityEngine;

[System.Serializable]
public struct SelderexUserData
{
    public PublicSelderexUserData publicData;
    public string first_name;
    public string middle_name;
    public string last_name;
    public string email;

    public string Id { get { return publicData.id; } }
    public string DisplayName { get { return publicData.DisplayName; } } 

    public void ParseJson(JSONNode json)
    {
        publicData = new PublicSelderexUserData();
        publicData.ParseJson(json);
        first_name = json["first_name"];
        middle_name = json["middle_name"];
        last_name = json["last_name"];
        email = json["email"];

        // When public_name is empty, it is built from the name parts, with the middle one only if
        // present: "Ana", "", "Lee" gives "Ana Lee", and a middle "B" gives "Ana B Lee".
        if(string.IsNullOrEmpty(publicData.public_name))
            publicData.public_name = first_name + " " + (!string.IsNullOrEmpty(middle_name) ? middle_name + " " : "") + last_name;
    }
}
