/*
 * Holds the FilesOnDownload key name as a shared constant.
 */
using UnityEngine;

public struct FilesOnDownloadPrefKeys
{
    public const string FilesOnDownloadKey = "FilesOnDownload";
}
