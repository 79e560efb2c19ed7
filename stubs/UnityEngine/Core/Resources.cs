// Stand-in for the engine's UnityEngine.Resources over the root Resources/ folder (copied beside the
// program, or found up from the current folder): text files load as TextAsset, images as a Texture2D of
// their size, .mat as a Material, sound and video files as a named AudioClip / VideoClip; plus assets
// registered with Host.RegisterResource. TextAsset, ResourceRequest.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public partial class TextAsset : Object
    {
        byte[] m_Bytes;
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes, string name) { m_Bytes = bytes; this.name = name; }
        public string text
        {
            get
            {
                int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
            }
        }
        public override string ToString() { return text; }
    }

    public partial class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset { get { return m_Asset; } }
    }

    public sealed partial class Resources
    {
        static readonly HashSet<string> s_TextExtensions = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { ".txt", ".html", ".htm", ".xml", ".bytes", ".json", ".csv", ".yaml", ".fnt" };
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        internal static void ClearCache() { s_Cache.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            path = path.Replace('\\', '/').Trim('/');
            Object o = Host.RegisteredResource(path);
            if (o != null && systemTypeInstance.IsInstanceOfType(o)) return o;
            // The first file with a matching name is taken whatever the requested type, so with
            // foo.png and foo.txt side by side Load<TextAsset>("foo") can give null here, unlike
            // Unity, which picks the asset of the asked type.
            string file = FindFile(path);
            if (file == null) return null;
            Type kind = AssetTypeOf(Path.GetExtension(file));
            if (kind == null || !systemTypeInstance.IsAssignableFrom(kind)) return null;
            string key = path + "|" + kind.Name;
            if (!s_Cache.TryGetValue(key, out o) || !o) s_Cache[key] = o = FromFile(file, kind);
            return o;
        }

        /// <summary>The asset type the engine imports a file of this extension as.</summary>
        static Type AssetTypeOf(string extension)
        {
            string e = extension.ToLowerInvariant();
            if (s_TextExtensions.Contains(e)) return typeof(TextAsset);
            switch (e)
            {
                case ".png": case ".jpg": case ".jpeg": case ".tga": case ".bmp": case ".psd": case ".exr": return typeof(Texture2D);
                case ".mat": return typeof(Material);
                case ".wav": case ".mp3": case ".ogg": case ".aif": case ".aiff": return typeof(AudioClip);
                case ".mp4": case ".mov": case ".webm": case ".m4v": return typeof(Video.VideoClip);
                default: return null;
            }
        }

        /// <summary>A plain asset for the file: text keeps its bytes, an image its size, the rest its name.</summary>
        static Object FromFile(string file, Type kind)
        {
            // Only text keeps its content and an image only its width and height; pixels, a .mat
            // file's properties and sound or video data are not read, unlike Unity, which loads
            // the imported asset's data.
            string name = Path.GetFileNameWithoutExtension(file);
            Object asset;
            if (kind == typeof(TextAsset)) return new TextAsset(File.ReadAllBytes(file), name);
            if (kind == typeof(Texture2D))
            {
                int w, h;
                Texture2D.ReadImageSize(File.ReadAllBytes(file), out w, out h);
                asset = new Texture2D(w, h);
            }
            else if (kind == typeof(Material)) asset = new Material(Shader.Find("Standard"));
            else asset = (Object)Activator.CreateInstance(kind, true);
            asset.name = name;
            return asset;
        }

        /// <summary>The file under Resources/ whose path without extension is `path`.</summary>
        internal static string FindFile(string path)
        {
            // Only this one Resources folder is searched, unlike Unity, which merges every folder
            // named Resources in the project.
            string root = Host.FindFolder("Resources");
            if (root == null) return null;
            string dir = Path.Combine(root, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            string name = Path.GetFileName(path);
            foreach (string f in Directory.GetFiles(dir))
                if (string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase) && !f.EndsWith(".meta")) return f;
            return null;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        /// <summary>Done at the start of the next frame.</summary>
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            ResourceRequest req = new ResourceRequest();
            Action finish = null;
            finish = () => { Host.BeforeFrame -= finish; req.m_Asset = Load(path, type); req.MarkDone(); };
            Host.BeforeFrame += finish;
            return req;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is freed and the load cache is kept, and the operation is done at once,
            // unlike Unity, which unloads unreferenced assets and completes over later frames.
            AsyncOperation op = new AsyncOperation();
            op.MarkDone();
            return op;
        }
    }
}
