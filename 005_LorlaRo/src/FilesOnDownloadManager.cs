/*
 * Keeps a list of file paths in PlayerPrefs as a JSON array, so files still listed from an earlier
 * run can be deleted when the singleton wakes. Add and Remove write the list back after each
 * change. DeleteIfInList deletes one file only if it is listed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LorlaRo.Common;
using SimpleJSON;
using UnityEngine;

public class FilesOnDownloadManager : SingletonOver<FilesOnDownloadManager>
{
    [Header("FilesOnDownloadManager")]
    public List<string> paths = new List<string>();
    [Header("Debug")]
    public bool debug;

    protected void Awake()
    {
        base.Awake();

        // DeleteAll does not call Save, so the stored value keeps the old paths until the next Add
        // or Remove.
        DeleteAll(true);
    }

    public void Add(string value)
    {
        // A duplicate add keeps a single entry but still saves.
        if (!paths.Contains(value))
        {
            paths.Add(value);
        }

        Save();
    }

    public void Remove(string value)
    {
        paths.Remove(value);

        Save();
    }

    /// <summary>
    /// With load the list is reread first, and with remove the path is dropped and saved even when
    /// the file was not listed.
    /// </summary>
    public void DeleteIfInList(string file, bool remove = true, bool load = false)
    {
        if (load)
            Load();

        try
        {
            if (paths.Contains(file))
            {
                Debug.LogWarning("Deleted File In Pending");
                File.Delete(file);
            }

            if (remove)
                Remove(file);
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
    }

    public void DeleteAll(bool load)
    {
        if (load)
            Load();

        foreach (string path in paths)
        {
            try
            {
                // A failed delete is ignored so that the remaining paths are still tried.
                File.Delete(path);
            }
            catch (Exception)
            {
            }
        }

        paths.Clear();
    }

    protected void Save()
    {
        JSONArray arr = new JSONArray();
        foreach (string path in paths)
        {
            arr.Add(path);
        }

        PlayerPrefs.SetString("FilesOnDownload", arr.ToString());
        
        PlayerPrefs.Save();
    }

    protected void Load()
    {
        string value = PlayerPrefs.GetString("FilesOnDownload", "");
        // A missing or empty key leaves the in-memory list as it is.
        if (!string.IsNullOrEmpty(value))
        {
            JSONArray arr = (JSONArray) JSON.Parse(value);
            paths = new List<string>();
            for (int index = 0; index < arr.Count; index++)
            {
                paths.Add(arr[index].Value);
            }
        }
    }
}
