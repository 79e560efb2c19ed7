/*
 * Turns a LoginType into the lowercase provider name sent as oauth_provider.
 */
using UnityEngine;

public static class LoginTypeExtensions
{
    public static string GetLoginTypeString(this LoginType loginType)
    {
        return loginType.ToString().Trim().ToLower();
    }
}
