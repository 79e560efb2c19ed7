using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Android device information.
/// </summary>
public static class AndroidHelper
{
    /// <summary>
    /// The Android API level, read from the "API-NN" part of SystemInfo.operatingSystem
    /// (e.g. "Android OS 13 / API-33 (TP1A/...)"); 0 when the device is not Android.
    /// </summary>
    public static int GetSDKInt()
    {
        Match match = Regex.Match(SystemInfo.operatingSystem ?? "", @"API-(\d+)");
        return match.Success ? int.Parse(match.Groups[1].Value) : 0;
    }
}
