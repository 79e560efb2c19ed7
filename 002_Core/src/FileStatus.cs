/*
 * Three file states in the same order as the downloader status, with the last named Exists.
 */
using UnityEngine;

public enum FileStatus
{
    DoesNotExist, OnDownload, Exists
}
