/*
 * ExternalDir builds a directory URL by joining ExternalAssetManager.main.ServerUrl, a slash and a
 * name, so ExternalAssetManager's Awake must run before any ExternalDir is built. The manager
 * reads the server URL from a text resource named ServerURL and trims it. When the editor
 * simulation flag is set, or the resource is missing or blank, ServerUrl stays null and only an
 * error is logged.
 */
using System;
using UnityEngine;

internal struct ExternalDir
{
    // The name should end without '/' because the url should begin with '/' 
    static readonly string _directory = "ExempleServerDirectory ";
    
    private string _name;
    private string _path;
    public static ExternalDir Directory => new ExternalDir(_directory);

    public string Name => _name;
    public string Path => _path;

    public ExternalDir(string name)
    {
        _name = name;
        // With a null ServerUrl, string concatenation treats it as empty, so the path becomes "/"
        // followed by the name.
        _path =
            ExternalAssetManager.main.ServerUrl + "/" + _name;
    }
}

public class ExternalAssetManager : MonoBehaviour
{
    public static ExternalAssetManager main;
    
    [Header("Simulate")]
    public bool SimulateServerInEditor;
    
    [Header("ServerUrl")]
    private string _serverUrl;
    public string ServerUrl => _serverUrl;
        
    void Awake()
    {
        main = this;
        SetServerUrl();
    }
    public void SetServerUrl()
    {
        if (SimulateServerInEditor)
        {
           Debug.LogError("Set local Dir To Simulate Server In Editor");
            return;
        }
        
        var serverUrlAsset = Resources.Load("ServerURL") as TextAsset;
        var url = serverUrlAsset != null ? serverUrlAsset.text.Trim() : null;

        if (string.IsNullOrEmpty(url))
        {
            Debug.LogError("Development Server URL could not be found.");
            return;
        }

        _serverUrl = url;
    }
     
}
