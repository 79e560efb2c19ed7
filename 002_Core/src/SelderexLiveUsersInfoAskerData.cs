/*
 * Serializable result holding a success flag, a list of users and a message.
 */
using System;
using System.Collections.Generic;

[Serializable]
public struct SelderexLiveUsersInfoAskerData
{
    public bool result;
    public List<PublicSelderexUserData> users;
    public string message;
}
