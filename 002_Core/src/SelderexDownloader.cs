/*
 * An abstract base that downloads one file to a local path built from the base path, folder name,
 * folder id, file name and extension. It tracks the file as DoesNotExist, OnDownload or Exists and
 * raises an event on change. Initialize sets the paths and URL. Download either joins a download
 * already running or starts a new file request, listing the path with FilesOnDownloadManager.
 * Finishing, failing and stopping all recompute the status through GetRealFileStatus, which checks
 * the web object and the disk. Subclasses override BasePath and set the folder name and extension
 * in Awake.
 */
using UnityEngine;
using System;
using System.IO;
using LorlaRo.Common;

public abstract class SelderexDownloader : BrandedWebComunicationAsker
{
    public event Action<FileStatus> FileStatusChanged = delegate { };

    [Header("Downloader")]
    [SerializeField]
    protected FileStatus _fileStatus;
    /// <summary>
    /// The setter raises FileStatusChanged on every assignment, even for the same value; callers
    /// decide whether to assign.
    /// </summary>
    public FileStatus FileStatus
    {
        get { return _fileStatus; }
        protected set
        {
            _fileStatus = value;
            FileStatusChanged(_fileStatus);
        }
    }

    [SerializeField]
    protected string fileFolderId;
    public virtual string FileFolderId { get => fileFolderId; }

    [SerializeField]
    protected string fileName;
    public virtual string FileName { get => fileName; }

    public virtual string FileNameWithExtension { get => fileName + fileExtension; }

    [SerializeField]
    protected string baseFolderName;
    /// <summary>
    /// Example: baseFolderName "Languages" and id "Brand/En" give "Languages/Brand/En".
    /// </summary>
    public virtual string FolderName => baseFolderName + "/" + fileFolderId;

    /// <summary>
    /// Unlike FilePath, this has no extension.
    /// </summary>
    public virtual string PathAfterBasePath => FolderName + "/" + fileName;
    public virtual string IdentifierPath => fileFolderId + "/" + fileName;

    public virtual string BasePath => InternalDir.Bundle.Path;
    public virtual string FileDirPath => BasePath + "/" + FolderName;
    [SerializeField]
    protected string fileExtension;
    /// <summary>
    /// Example: BasePath "/data", FolderName "TempVideo/abc", file "clip" and ".mp4" give
    /// "/data/TempVideo/abc/clip.mp4".
    /// </summary>
    public virtual string FilePath => FileDirPath + "/" + fileName + fileExtension;

    protected bool FileExist => File.Exists(FilePath);

    public float Progress
    {
        get
        {
            // Returns 0 when there is no web object or its request coroutine has not been set.
            if (WebCommunicationObject != null && WebCommunicationObject.UWRNestedCoroutine != null)
            {
                return WebCommunicationObject.UWRHelper.DownloadProgress;
            }
            return 0;
        }
    }

    public float FileSize
    {
        get
        {
            if (!FileExist)
                return 0;

            // The length in bytes, converted to float.
            return new FileInfo(FilePath).Length;
        }
    }


    [Header("Editor")]
    public bool useSteamingAsset;
    public bool blockDownloadCallback;

    protected void OnDestroy()
    {
        base.OnDestroy();
    }

    protected void Start()
    {
        base.Start();
    }

    public virtual void Initialize(string fileFolderId, string fileName, string url, bool useURLForId = true)
    {
        SetSelderexDefautUrls();

        this.fileFolderId = fileFolderId;
        // The extension is stripped, so fileExtension is added exactly once in the paths.
        this.fileName = fileName.RemoveExtension();
        this.url = url;

        // The id is built from the folder id and file name only, so another downloader for the
        // same file gets the same id.
        id = IdentifierPath;
        filePathWhereSave = FilePath;

        // Drops any web object from an earlier file, so later status checks start from the new
        // paths.
        WebCommunicationObject = null;
    }

    /// <summary>
    /// Start downloading if not started from another same asset download istance.
    /// If the file already exist, this will keep it
    /// </summary>
    public virtual void Download(bool forceReset = true)
    {
        // With forceReset false: a missing file starts a new download, an active download is
        // joined through base.Download(false), and an existing file starts nothing.
        if (!forceReset)
        {
            switch (GetRealFileStatus(false))
            {
                case global::FileStatus.DoesNotExist:
                    forceReset = true;
                    break;
                case global::FileStatus.OnDownload:
                    base.Download(false);
                    break;
                case global::FileStatus.Exists:
                    forceReset = false;
                    Debug.LogError("HO chiamato ed esisteva gia.. tutto ok?");
                    break;
            }
        }

        if (forceReset)
        {
            stringFormFields.Clear();

            if (!Directory.Exists(FileDirPath))
            {
                Directory.CreateDirectory(FileDirPath);
            }

            webCommunicationHandlerType = WebCommunicationHandlerType.File;

            filePathWhereSave = FilePath;
            // Marks the path as in progress; it leaves the list when the download finishes or when
            // a status check finds the file on disk.
            FilesOnDownloadManager.Main.Add(FilePath);

            // Turns off automatic authorization and default fields for this file request.
            autoSetAutorization = false;
            setDefaultFieldAuto = false;
            base.Download(true);
        }
    }

    public void Stop()
    {
        base.Stop();
        GetRealFileStatus(true);
    }

    [ContextMenu("GetRealFileStatus")]
    public FileStatus GetRealFileStatus(bool updateStatusChangeEvenIfEqual)
    {
        // Refreshes the web object reference before its status is checked.
        UpdateWebCommunicationObject();

        bool isUpdating = false;

        if (WebCommunicationObject != null)
        {
            if (WebCommunicationObject.WebCommunicationStatus == WebCommunicationStatus.Communicating)
            {
                isUpdating = true;
            }
            else if (WebCommunicationObject.WebCommunicationStatus == WebCommunicationStatus.Ended)
            {
                isUpdating = false;
                if (WebCommunicationObject.UWRHelper.IsRequestErrorNull && !FileExist)
                {
                    // weird thing...
                    Debug.LogError("ERRORE PAZZO CHE MI FA DANNARE");
                }
            }
        }
        else
        {
            isUpdating = false;
        }

        // A file found on disk with no request running is taken off the in-progress list.
        if (FileExist && !isUpdating && FilesOnDownloadManager.Main != null)
        {
            FilesOnDownloadManager.Main.DeleteIfInList(FilePath, true, false);
        }

        // OnDownload takes priority over Exists, so a file on disk still counts as downloading
        // while its request is communicating.
        FileStatus newFileStatus = FileStatus.DoesNotExist;
        if (isUpdating)
        {
            newFileStatus = FileStatus.OnDownload;
        }
        else if (FileExist)
        {
            newFileStatus = FileStatus.Exists;
        }
        else
        {
            newFileStatus = FileStatus.DoesNotExist;
        }

        // With the flag set, the event fires even when the status has not changed, which forces
        // listeners to refresh.
        if (updateStatusChangeEvenIfEqual || FileStatus != newFileStatus)
        {
            FileStatus = newFileStatus;
        }

        return FileStatus;
    }


    public void DeleteFile()
    {
        if (FileExist)
        {
            File.Delete(FilePath);
        }

        GetRealFileStatus(true); //will update the status and warn
    }

    public void DeleteIdDir()
    {
        // this try catch is here cause on android when a file is selected (for example on new asset download)
        // it's folder is being marked for deletion, and we catch the exception here.
        // The deletion is handled internally by android
        try
        {
            if (Directory.Exists(FileDirPath))
            {
                Directory.Delete(FileDirPath, true);
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning("Delete DataFile " + e.Message);
        }
    }

    protected override void OnAskStatusChanged()
    {
        base.OnAskStatusChanged();
    }

    protected override void OnWebCommunicationFinished()
    {
        // The path leaves the in-progress list first. The status is then recomputed after the web
        // object is released, and the event fires even if the value did not change.
        FilesOnDownloadManager.Main.Remove(FilePath);
        base.OnWebCommunicationFinished();
        WebCommunicationObjectNoLongerNeeded();
        GetRealFileStatus(true); //will update the status and warn
    }

    protected override void OnWebCommunicationObjectWaiting()
    {
        base.OnWebCommunicationObjectWaiting();
        // Assigns only on change, because the setter raises the event on every assignment.
        if (FileStatus != FileStatus.OnDownload)
        {
            FileStatus = FileStatus.OnDownload;
        }
    }

    protected override void OnWebCommunicationError()
    {
        base.OnWebCommunicationError();
        GetRealFileStatus(true); //will update the status and warn
    }

    /// <summary>
    /// Builds the same id that Initialize gives for these inputs, so callers can match a download
    /// without an instance.
    /// </summary>
    public static string GetSimulatedIdentifierPath(string fileFolderId, string fileName)
    {
        fileName = fileName.RemoveExtension();
        return fileFolderId + "/" + fileName;
    }
}
