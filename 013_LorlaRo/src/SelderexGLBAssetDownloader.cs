/*
 * Sets up the downloader base to store builder assets under the GLB internal directory. Awake
 * defaults the extension to .glb, and the two setters switch between .glb and .gltf.
 */
using UnityEngine;

public class SelderexGLBAssetDownloader : SelderexDownloader
{
    public static string RootFileDirPath
    {
        get
        {
            return InternalDir.GLB.Path + "/SelderexLive/BulderAssets";
        }
    }

    protected void Awake()
    {
        baseFolderName = "SelderexLive/BulderAssets";
        fileExtension = ".glb";
    }

    public override string BasePath => InternalDir.GLB.Path;

    protected void Start()
    {
        base.Start();
    }

    public void SetGlbExtension()
    {
        fileExtension = ".glb";
    }

    public void SetGltfExtension()
    {
        fileExtension = ".gltf";
    }
}
