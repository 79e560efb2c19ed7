// Stand-in for the engine's UnityEngine.AssetBundle (the members the project calls). A bundle file is the stand-in's own simple format of named
// entries: the 8 ASCII bytes "SABUNDL1", an int32 entry count, then per entry an int32-length-prefixed UTF-8 name
// (an asset path such as "assets/env/cube.prefab"), an int32-length-prefixed UTF-8 type (GameObject, Texture2D,
// TextAsset, AudioClip or Scene) and an int32-length-prefixed byte block (all integers little-endian). Assets are
// made from their bytes on first load and kept until Unload.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public partial class AssetBundle : Object
    {
        private static readonly byte[] Magic = Encoding.ASCII.GetBytes("SABUNDL1");

        private sealed class Entry
        {
            public string Name;
            public string Type;
            public byte[] Data;
            public Object Asset;
        }

        private readonly List<Entry> entries = new List<Entry>();
        private bool unloaded;

        public bool isStreamedSceneAssetBundle => entries.Any(e => e.Type == "Scene");

        /// <summary>Reads a bundle from its bytes; null when they are not in the stand-in's format.</summary>
        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            if (binary == null || binary.Length < Magic.Length + 4 || !binary.Take(Magic.Length).SequenceEqual(Magic))
            {
                Debug.LogError("Failed to decompress data for the AssetBundle 'Memory'.");
                return null;
            }
            try
            {
                var bundle = new AssetBundle();
                using (var reader = new BinaryReader(new MemoryStream(binary, Magic.Length, binary.Length - Magic.Length)))
                {
                    int count = reader.ReadInt32();
                    for (int i = 0; i < count; i++)
                    {
                        var entry = new Entry();
                        entry.Name = Encoding.UTF8.GetString(reader.ReadBytes(reader.ReadInt32()));
                        entry.Type = Encoding.UTF8.GetString(reader.ReadBytes(reader.ReadInt32()));
                        entry.Data = reader.ReadBytes(reader.ReadInt32());
                        bundle.entries.Add(entry);
                    }
                }
                return bundle;
            }
            catch (EndOfStreamException)
            {
                Debug.LogError("The AssetBundle data is truncated.");
                return null;
            }
        }

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            var bundle = LoadFromMemory(File.ReadAllBytes(path));
            if (bundle != null)
            {
                bundle.name = Path.GetFileNameWithoutExtension(path);
            }
            return bundle;
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            return new AssetBundleCreateRequest(LoadFromFile(path));
        }

        public string[] GetAllScenePaths()
        {
            return entries.Where(e => e.Type == "Scene").Select(e => e.Name).ToArray();
        }

        /// <summary>The asset named by its path or its file name (case ignored) whose object is of the type; else null.</summary>
        public Object LoadAsset(string name, Type type)
        {
            return Assets(type, entry => string.Equals(entry.Name, name, StringComparison.OrdinalIgnoreCase)
                || string.Equals(Path.GetFileNameWithoutExtension(entry.Name), name, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
        }

        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object
        {
            Object asset = LoadAsset(name, typeof(T));
            return new AssetBundleRequest(asset, asset == null ? new Object[0] : new[] { asset });
        }

        /// <summary>The objects of the type made from the entries `keep` accepts (scenes left out), in bundle order.</summary>
        private IEnumerable<Object> Assets(Type type, Func<Entry, bool> keep)
        {
            foreach (var entry in entries)
            {
                if (entry.Type == "Scene" || !keep(entry))
                {
                    continue;
                }
                Object asset = Make(entry);
                if (asset != null && type.IsInstanceOfType(asset))
                {
                    yield return asset;
                }
            }
        }

        private Object[] LoadAllAssets(Type type)
        {
            return Assets(type, entry => true).ToArray();
        }

        public AssetBundleRequest LoadAllAssetsAsync()
        {
            Object[] all = LoadAllAssets(typeof(Object));
            return new AssetBundleRequest(all.FirstOrDefault(), all);
        }

        public AssetBundleRequest LoadAllAssetsAsync<T>() where T : Object
        {
            Object[] all = LoadAllAssets(typeof(T));
            return new AssetBundleRequest(all.FirstOrDefault(), all);
        }

        /// <summary>Frees the bundle; with unloadAllLoadedObjects the assets made from it are destroyed too.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            unloaded = true;
            foreach (var entry in entries)
            {
                if (unloadAllLoadedObjects && entry.Asset != null)
                {
                    DestroyImmediate(entry.Asset);
                }
                entry.Asset = null;
            }
        }

        private Object Make(Entry entry)
        {
            if (unloaded)
            {
                return null;
            }
            if (entry.Asset == null)
            {
                string assetName = Path.GetFileNameWithoutExtension(entry.Name);
                switch (entry.Type)
                {
                    case "Texture2D":
                        var texture = new Texture2D(2, 2);
                        texture.LoadImage(entry.Data);
                        entry.Asset = texture;
                        break;
                    case "TextAsset":
                        entry.Asset = new TextAsset(Encoding.UTF8.GetString(entry.Data));
                        break;
                    case "AudioClip":
                        entry.Asset = AudioClip.FromBytes(assetName, entry.Data);
                        break;
                    case "GameObject":
                        entry.Asset = Host.NewPrefab(assetName);
                        break;
                    default:
                        return null;
                }
                entry.Asset.name = assetName;
            }
            return entry.Asset;
        }
    }

    /// <summary>The result of LoadAssetAsync / LoadAllAssetsAsync; the stand-in reads in memory, so it is done at once.</summary>
    public partial class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; }
        public Object[] allAssets { get; }

        internal AssetBundleRequest(Object asset, Object[] allAssets)
        {
            this.asset = asset;
            this.allAssets = allAssets;
            MarkDone();
        }
    }

    public partial class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; }

        internal AssetBundleCreateRequest(AssetBundle bundle)
        {
            assetBundle = bundle;
            MarkDone();
        }
    }

    /// <summary>A bundle version hash; the stand-in only passes it along.</summary>
    public partial struct Hash128
    {
    }

    /// <summary>The engine's bundle download cache: the stand-in keeps none, so clearing always succeeds.</summary>
    public static partial class Caching
    {
        public static bool ClearCache()
        {
            return true;
        }

        public static bool ClearAllCachedVersions(string assetBundleName)
        {
            return true;
        }
    }
}
