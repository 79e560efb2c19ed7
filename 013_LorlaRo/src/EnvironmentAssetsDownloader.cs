/*
 * Asset-bundle downloader that sets its base folder and ".unity3d" extension in Awake.
 */
using UnityEngine;

public class EnvironmentAssetsDownloader : SelderexDownloader
{
    protected void Awake()
    {
        baseFolderName = "SelderexLive/Environments";
        fileExtension = ".unity3d";
    }
}
