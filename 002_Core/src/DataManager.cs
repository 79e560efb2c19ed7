/*
 * Keeps a single instance alive across scene loads, gives each launch a new session identifier and
 * clears the cached prefix strings at startup. A virtual hook deletes downloaded content folders
 * and cached list preferences, then sets a flag that Start turns into the static AppVersionChanged
 * event for subscribers. A static helper reads values from the command line.
 */
using UnityEngine;
using System.IO;
using System;
using LorlaRo.Common;

public class DataManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance whose Awake runs; any later instance destroys its own GameObject.
    /// </summary>
    public static DataManager main;

    [SerializeField]
    protected bool appVersionChanged;
    [SerializeField]
    protected bool simulateAppVersionChanged;
    public static event Action AppVersionChanged = delegate { };

    [SerializeField]
    protected string sessionID;
    public string SessionID { get => sessionID; }

    protected void Awake()
    {
        if (main == null)
        {
            main = this;
            // The object is moved to the scene root because Unity's DontDestroyOnLoad only works
            // on root GameObjects.
            transform.SetParent(null);
            DontDestroyOnLoad(this);
        }
        else
        {
            // The early return stops a duplicate from replacing the session ID and clearing the
            // prefixes a second time.
            Destroy(gameObject);
            return;
        }
        sessionID = Guid.NewGuid().ToString();
        // Clears the cached prefixes so they are rebuilt from the current service and brand values
        // the next time they are read.
        DataPrefixs.CleanData();
    }

    protected void Start()
    {
        // The flag can be set in the inspector, or by OnAppVersionChange if that runs before
        // Start.
        if (appVersionChanged)
        {
            OnAppVersionChanged();
        }
    }

    /// <summary>
    /// Each folder is removed recursively, and only if it exists, so a fresh install with no
    /// folders runs without error.
    /// </summary>
    protected virtual void OnAppVersionChange()
    {
        PlayerPrefs.SetInt(PrefKeys.ArSystemFallbackPopUpShowed, 0);

        if (Directory.Exists(InternalDir.Bundle.Path))
        {
            Directory.Delete(InternalDir.Bundle.Path, true);
        }
        if (Directory.Exists(InternalDir.GLB.Path))
        {
            Directory.Delete(InternalDir.GLB.Path, true);
        }
        if (Directory.Exists(Application.persistentDataPath + "/Languages"))
        {
            Directory.Delete(Application.persistentDataPath + "/Languages", true);
        }
        if (Directory.Exists(Application.persistentDataPath + "/potree_temp"))
        {
            Directory.Delete(Application.persistentDataPath + "/potree_temp", true);
        }

        //Delete All cache
        PlayerPrefs.DeleteKey(PrefKeys.LastMqttAddress);
        PlayerPrefs.DeleteKey(PrefKeys.UseStagingAPI);
        PlayerPrefs.DeleteKey(PrefKeys.UseAlphaAPI);

        PlayerPrefs.DeleteKey(PrefKeys.LastHeadList);
        PlayerPrefs.DeleteKey(PrefKeys.LastGLBListPrefKey);
        PlayerPrefs.DeleteKey(PrefKeys.LastGLBClothesListPrefKey);
        PlayerPrefs.DeleteKey(PrefKeys.LastMapVideoListPrefKey);
        PlayerPrefs.DeleteKey(PrefKeys.LastSplatFileListPrefKey);
        PlayerPrefs.DeleteKey(Map2EarnKeys.ShowInstructions);

        // Writes the key deletions to disk right away, so they do not wait for a later save.
        PlayerPrefs.Save();
        // The event is raised only if this runs before Start, because Start is the only place that
        // checks the flag.
        appVersionChanged = true;
    }

    protected void OnAppVersionChanged()
    {
        AppVersionChanged();
    }

    protected void DeleteCacheFolders()
    {
        if (Directory.Exists(InternalDir.GLB_TempTextures.Path))
        {
            Directory.Delete(InternalDir.GLB_TempTextures.Path, true);
        }
    }

    /// <summary>
    /// Returns the argument that follows the first exact match. For example, args ["app", "-id",
    /// "7"] with name "-id" give "7". If the name is missing, or is the last argument, the result
    /// is null.
    /// </summary>
    public static string GetArg(string name)
    {
        string[] args = Environment.GetCommandLineArgs();
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == name && args.Length > i + 1)
            {
                return args[i + 1];
            }
        }
        return null;
    }
}
