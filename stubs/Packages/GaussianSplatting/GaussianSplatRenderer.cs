// Stand-in for the GaussianSplatting.Runtime package: a renderer component that keeps the loaded
// splat asset (nothing is drawn), and the loader that reads a splat data file into that asset.
using System.IO;
using UnityEngine;

namespace GaussianSplatting.Runtime
{
    /// <summary>A loaded splat data set: the file it came from and its bytes.</summary>
    public partial class GaussianSplatAsset : ScriptableObject
    {
        public string sourcePath;
        public byte[] data;
    }

    /// <summary>The splat renderer: keeps its asset; rendering is not done by the stand-in.</summary>
    public partial class GaussianSplatRenderer : MonoBehaviour
    {
        public GaussianSplatAsset m_Asset;
    }

    /// <summary>Reads a splat data file into a GaussianSplatAsset; a missing file throws.</summary>
    public partial class RuntimeGaussianSplatAssetLoader
    {
        public GaussianSplatAsset LoadGaussianSplatAsset(string path)
        {
            GaussianSplatAsset asset = ScriptableObject.CreateInstance<GaussianSplatAsset>();
            asset.sourcePath = path;
            asset.data = File.ReadAllBytes(path);
            asset.name = Path.GetFileNameWithoutExtension(path);
            return asset;
        }
    }
}
