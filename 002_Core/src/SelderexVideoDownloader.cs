/*
 * Downloads videos as .mp4 files into TempVideo under the persistent data path, clearing headers
 * and turning off automatic authorization before every download.
 */
using UnityEngine;

public class SelderexVideoDownloader : SelderexDownloader
{
    public override string BasePath => Application.persistentDataPath;

    /// <summary>
    /// The same root as BasePath plus baseFolderName, available statically so it can be used
    /// without an instance.
    /// </summary>
    public static string RootFileDirPath
    {
        get
        {
            return Application.persistentDataPath + "/TempVideo";
        }
    }

    protected void Awake()
    {
        baseFolderName = "TempVideo";
        fileExtension = ".mp4";
    }

    public override void Download(bool forceReset = true)
    {
        headers.Clear();
        autoSetAutorization = false;
        setDefaultFieldAuto = false;
        base.Download(forceReset);
    }
}
