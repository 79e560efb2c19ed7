/*
 * Serializable result holding a flag, one user profile and a message.
 */
using System;

[Serializable]
public struct SelderexUserProfileInfoAskerData
{
    public bool result;
    public ProfileSelderexUserData userProfile;
    public string message;
}
