/*
 * Three states of a file being downloaded, with DoesNotExist as the zero default.
 */
using UnityEngine;

public enum DownloaderFileStatus
{
    DoesNotExist, OnDownload, Exist
}
