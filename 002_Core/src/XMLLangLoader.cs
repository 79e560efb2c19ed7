/*
 * Loads the strings of one language and brand from an XML file into the table that GetString
 * serves. On each language switch, SetLanguage first loads the cached copy in persistent data, or
 * copies the bundled one from streaming assets. It then asks XMLLangAsker for remote file info,
 * and on a good reply the download coroutine has XMLLangAssetDownloader fetch a newer file when
 * the timestamps call for it. A file that fails to parse or lacks the language is deleted and the
 * bundled copy is used instead. Refreshes go through LanguagesManager.main.ForceRefreshLanguage.
 */
using System;
using System.Collections;
using System.Xml;
using LorlaRo.Common;
using UnityEngine;

public class XMLLangLoader : MonoBehaviour
{
    [Header("XMLLangLoader")]
    public static XMLLangLoader main;

    /// <summary>
    /// The empty handler lets Invoke run without a null check.
    /// </summary>
    public static event Action FinishedTryingToUpdateXML = () => { };
    protected string path;
    protected XmlDocument xml;
    protected XMLLangAsker langAsker;
    protected XMLLangAssetDownloader langAssetDownloader;
    protected Language actualLanguage;

    [Header("Fallback data")]
    [SerializeField]
    protected BrandBuild brand;

    [Header("Editor")]
    public bool debugLastString;
    /// <summary>
    /// When true, the remote check is skipped and the bundled streaming-assets copy overwrites the
    /// cached file.
    /// </summary>
    public bool forceFallbackFromStreamingAsset;


    /// <summary>
    /// Sets up singleton and coonects to language changed event.
    /// </summary>
    protected void Awake()
    {
        // The first instance becomes main and moves to the scene root, since DontDestroyOnLoad
        // keeps only root objects; duplicates destroy their GameObject and return before
        // subscribing.
        if (main == null)
        {
            main = this;
            transform.SetParent(null);
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        LanguagesManager.LanguageWillChanged += SetLanguage;


        if (langAsker == null)
            langAsker = gameObject.GetOrAddComponent<XMLLangAsker>();

        langAsker.SetSelderexDefautUrls();

        if (langAssetDownloader == null)
            langAssetDownloader = gameObject.GetOrAddComponent<XMLLangAssetDownloader>();
    }


    /// <summary>
    /// Disconnects to language changed event and frees singleton.
    /// </summary>
    protected void OnDestroy()
    {
        LanguagesManager.LanguageWillChanged -= SetLanguage;

        // Destroyed duplicates also reach this point; the check keeps main pointing at the
        // surviving instance.
        if (main == this)
            main = null;
    }


    /// <summary>
    /// Changes the language to the fallback one.
    /// </summary>
    protected void FallbackLanguage(bool forceLanguageRefresh)
    {
        SetPath(actualLanguage);

        // With no cached file, or when forced, the bundled Langs/<lowercase language>.xml is
        // copied to path and loaded a frame later; otherwise the cached file is loaded now.
        if (!System.IO.File.Exists(path) || forceFallbackFromStreamingAsset)
            StartCoroutine(SaveFromStreaming(path, "Langs/" + actualLanguage.ToString().ToLower() + ".xml", forceLanguageRefresh));
        else
        {
            if (LoadXML(forceLanguageRefresh) && xml != null)
                PerformSetLanguage(actualLanguage, forceLanguageRefresh);
        }
    }

    protected void SetPath(Language language)
    {
        // Example: brand B and a language named English give
        // <persistentDataPath>/Languages/B/English/english.xml; the folder is created so that
        // SaveFromStreaming can write the file into it.
        path = UnityEngine.Application.persistentDataPath + "/Languages/" + brand.ToString() + "/" + language.ToString() + "/" + language.ToString().ToLower() + ".xml";

        if (!System.IO.Directory.Exists(UnityEngine.Application.persistentDataPath + "/Languages/" + brand.ToString() + "/" + language.ToString()))
            System.IO.Directory.CreateDirectory(UnityEngine.Application.persistentDataPath + "/Languages/" + brand.ToString() + "/" + language.ToString());
    }

    protected void TrySetActualLanguage(bool forceLanguageRefresh)
    {
        SetPath(actualLanguage);
        // On false, LoadXML has already deleted the file and begun the fallback; a good load is
        // still replaced by the bundled copy when the fallback is forced.
        if (LoadXML(forceLanguageRefresh))
        {
            if (xml != null && !forceFallbackFromStreamingAsset)
                PerformSetLanguage(actualLanguage, forceLanguageRefresh);
            else
                FallbackLanguage(forceLanguageRefresh);
        }
    }


    protected bool LoadXML(bool forceLanguageRefresh)
    {
        try
        {
            xml = new XmlDocument();
            xml.Load(path);
            return true;
        }catch(Exception)
        {
            // An unreadable or invalid file is deleted and the bundled copy takes over, so on
            // false the fallback is already under way.
            System.IO.File.Delete(path);
            FallbackLanguage(forceLanguageRefresh);
            return false;
        }
    }


    /// <summary>
    /// Sends a request to change the language.
    /// If fails it performs the fallback language.
    /// </summary>
    /// <param name="language">The language to change</param>
    protected void SetLanguage(Language language)
    {
        // Offline builds, except for the one PlatformBuild value excluded here, clear the forced
        // fallback and take the path below.
        if (LorlaRo.Common.SingletonOver<AppSettingManager>.Main.BuildMode == BuildMode.Offline && LorlaRo.Common.SingletonOver<AppSettingManager>.Main.PlatformBuild != PlatformBuild.SelderexLiveBroadcaster)
            forceFallbackFromStreamingAsset = false;

        actualLanguage = language;

        if (!forceFallbackFromStreamingAsset)
        {
            // Local strings load before the remote request, so GetString can serve them while the
            // request is pending.
            TrySetActualLanguage(false);

            langAsker.LastDataRecivedChanged += OnLastDataRecivedChanged;
            langAsker.Download(UnityEngine.Application.version, LorlaRo.Common.SingletonOver<BrandedSettingManager>.Main.Brand, actualLanguage);
        }
        else
        {
            FallbackLanguage(true);
            // A bundled copy that has to be written loads a frame later, so this event can fire
            // before those strings are in place.
            FinishedTryingToUpdateXML.Invoke();
        }

    }

    private void OnLastDataRecivedChanged(bool well)
    {
        // Only a delivered reply with a true result starts the download; otherwise the local file
        // is reloaded with a refresh and the attempt ends.
        if (well && langAsker.lastDataRecived.result)
        {
            StartCoroutine(DownloadLanguageFileCoroutine());
        }
        else
        {
            Debug.LogError("PERCHE E' FALSE??" + well + " " + langAsker.lastDataRecived.result);
            TrySetActualLanguage(true);
            FinishedTryingToUpdateXML.Invoke();
        }

        langAsker.LastDataRecivedChanged -= OnLastDataRecivedChanged;
    }


    private IEnumerator DownloadLanguageFileCoroutine()
    {
        bool downloadedBefore = false;
        langAssetDownloader.Initialize(actualLanguage, LorlaRo.Common.SingletonOver<BrandedSettingManager>.Main.Brand, langAsker.lastDataRecived.downloadUrl);
        yield return null;
        FileStatus realFileStatus = langAssetDownloader.GetRealFileStatus(false);
        if (realFileStatus == FileStatus.Exists)
        {
            path = langAssetDownloader.FilePath;

            if (LoadXML(true))
            {
                // The cached file carries a timestamp child under its root; a file without one is
                // always replaced.
                XmlElement newLanguagesElement = xml.DocumentElement["timestamp"];


                bool shouldRedownload = true;
                if (newLanguagesElement != null)
                {
                    // An unparseable timestamp leaves DateTime.MinValue, which is earlier than any
                    // real remote time, so it triggers a download; otherwise both values pass
                    // through Truncate with a one-minute span, and only an earlier local time
                    // triggers one.
                    DateTime.TryParse(newLanguagesElement.InnerText.ToString(), out DateTime timeStamp);
                    timeStamp = timeStamp.Truncate(TimeSpan.FromMinutes(1));
                    DateTime remoteTimeStamp = langAsker.lastDataRecived.updated_at;
                    remoteTimeStamp = remoteTimeStamp.Truncate(TimeSpan.FromMinutes(1));
                    shouldRedownload = timeStamp < remoteTimeStamp;
                }
                if (shouldRedownload)
                {
                    // The old file is removed and its status read again, so the block below
                    // downloads it anew.
                    langAssetDownloader.DeleteIdDir();
                    yield return null;
                    realFileStatus = langAssetDownloader.GetRealFileStatus(false);
                    
                }
                else
                {
                    downloadedBefore = true;
                }
            }
            else
            {
                // LoadXML failed and has already begun the fallback, so only the end of the
                // attempt is reported.
                FinishedTryingToUpdateXML.Invoke();
                yield break;
            }
        }
        if (realFileStatus == FileStatus.DoesNotExist || realFileStatus == FileStatus.OnDownload)
        {
            if (realFileStatus == FileStatus.DoesNotExist)
            {
                langAssetDownloader.DeleteIdDir();
            }
            bool doneDownload = false;
            Action<FileStatus> fileStatusChangeCallback = null;
            // The first status other than OnDownload is written to the captured realFileStatus;
            // the callback then unsubscribes itself, and the frame-by-frame wait below ends.
            fileStatusChangeCallback = (FileStatus result) =>
            {
                if (result != FileStatus.OnDownload)
                {
                    doneDownload = true;
                    realFileStatus = result;
                    langAssetDownloader.FileStatusChanged -= fileStatusChangeCallback;
                }
            };
            langAssetDownloader.FileStatusChanged += fileStatusChangeCallback;
            bool alreadyDownloading = realFileStatus == FileStatus.OnDownload;
            // The argument is true when the status was DoesNotExist and false when a download was
            // already under way.
            langAssetDownloader.Download(!alreadyDownloading);

            while (doneDownload == false)
            {
                yield return null;
            }
        }

        // A download that ends in DoesNotExist means it failed; the bundled copy is used instead.
        if (realFileStatus == FileStatus.DoesNotExist)
        {
            langAssetDownloader.DeleteIdDir();
            FallbackLanguage(true);
        }
        else if (realFileStatus == FileStatus.Exists && !downloadedBefore)
        {
            path = langAssetDownloader.FilePath;

            if (LoadXML(true) && xml != null)
            {
                PerformSetLanguage(actualLanguage, true);
            }
        }
        else if (xml != null)
            PerformSetLanguage(actualLanguage, true);
        FinishedTryingToUpdateXML.Invoke();
    }


    /// <summary>
    /// Performs the language change.
    /// </summary>
    /// <param name="language">The language to change</param>
    protected void PerformSetLanguage(Language language, bool forceLanguageRefresh)
    {
        strings = new Hashtable();

        // Expected layout: one element per language under the root, named after the Language
        // value, and each child of it holds a string whose name attribute is the key. Children
        // must be elements with unique names, since the cast and Hashtable.Add throw otherwise.
        XmlElement langElement = xml.DocumentElement[language.ToString()];
        if (langElement != null)
        {
            IEnumerator enumerator = langElement.GetEnumerator();

            while (enumerator.MoveNext())
            {
                XmlElement element = (XmlElement)enumerator.Current;
                strings.Add(element.GetAttribute("name"), element.InnerText);
            }
        }
        else
        {
            Debug.LogError("The specified language does not exist: " + language.ToString());
            // The file lacks this language, so it is deleted and the bundled copy is loaded; the
            // table stays empty in the meantime.
            System.IO.File.Delete(path);
            FallbackLanguage(forceLanguageRefresh);
        }


        if (forceLanguageRefresh)
            StartCoroutine(ForceRefreshCoroutine());
    }


    IEnumerator ForceRefreshCoroutine()
    {
        while (LanguagesManager.main == null)
            yield return null;

        LanguagesManager.main.ForceRefreshLanguage();
    }


    /// <summary>
    /// Retrieves a string from the current language.
    /// </summary>
    /// <param name="name">The name of the requested string</param>
    /// <returns>A string from the current language or an empty string if not found</returns>
    public string GetString(string name)
    {
        // An empty string comes back when nothing is loaded or the key is missing, and a missing
        // key also logs a warning.
        if (xml != null)
        {
            if (!strings.ContainsKey(name))
            {
                Debug.LogWarning("The specified string does not exist: " + name);
                return "";
            }

            if (debugLastString)
                Debug.Log("Stringa carcata da XML = " + name + " == " + strings[name].ToString());
            

            return strings[name].ToString();

        }
        else
            return "";
    }


    /// <summary>
    /// Copies the xml file from streaming assets
    /// </summary>
    /// <param name="path">Where to save the copied file</param>
    /// <param name="name">The stringing assets path of the file</param>
    protected IEnumerator SaveFromStreaming(string path, string name, bool forceLanguageRefresh)
    {
        // The synchronous copy overwrites any cached file; LoadXML then reads the path field,
        // which FallbackLanguage set to this same value.
        byte[] asset = System.IO.File.ReadAllBytes(Application.streamingAssetsPath + "/" + name);
        System.IO.File.WriteAllBytes(path, asset);

        yield return null;
        if (LoadXML(forceLanguageRefresh) && xml != null)
            PerformSetLanguage(actualLanguage, forceLanguageRefresh);

    }

    /// <summary>
    /// Maps name attributes to the texts of the current language and is rebuilt by
    /// PerformSetLanguage.
    /// </summary>
    protected Hashtable strings = new Hashtable(); // the strings in the current language
}
