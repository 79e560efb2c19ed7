using System.IO;
using UnityEngine;

public struct InternalDir
{
    static readonly string bundle = "AssetBundles";
    static readonly string glb = "GLB";
    static readonly string glb_TempTextures = "GLB/TempTextures";

    private string _name;
    private string _path;
    private string _url;
    public static InternalDir Bundle => new InternalDir(bundle);
    public static InternalDir GLB => new InternalDir(glb);
    public static InternalDir GLB_TempTextures => new InternalDir(glb_TempTextures);

    public string Name => _name;
    public string Path => _path;
    public string Url => _url;

    public InternalDir(string name)
    {
        _name = name;

        _path = Application.persistentDataPath + "/" + _name;
        _url = "file://" + Application.persistentDataPath + "/" + _name;

        if (!Directory.Exists(_path))
        {
            // CreateDirectory also creates missing parent folders, so GLB/TempTextures works even
            // before GLB exists.
            Directory.CreateDirectory(_path);
        }
    }
}
public class InternalAssetManager : MonoBehaviour
{
    public static InternalAssetManager main;
    
    private void Awake()
    {
        if (main == null)
        {
            main = this;
            transform.SetParent(null);
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
