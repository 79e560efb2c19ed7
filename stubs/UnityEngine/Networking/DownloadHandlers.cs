// Stand-in for the engine's download handlers (UnityEngine.Networking): they receive the answer's bytes from
// UnityWebRequest; Buffer keeps them, File writes them to disk, Texture/AudioClip/AssetBundle build their object
// from them through the stand-in's Texture2D, AudioClip and AssetBundle.
using System;
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
    public partial class DownloadHandler : IDisposable
    {
        private readonly MemoryStream buffer = new MemoryStream();

        internal bool isDone { get; private set; }

        /// <summary>The bytes received (null for handlers that keep no copy).</summary>
        public byte[] data => GetData();

        public string text
        {
            get
            {
                byte[] bytes = GetData();
                return bytes == null ? null : Encoding.UTF8.GetString(bytes);
            }
        }

        protected virtual byte[] GetData()
        {
            lock (buffer)
            {
                return buffer.ToArray();
            }
        }

        internal virtual void ReceiveData(byte[] chunk, int length)
        {
            lock (buffer)
            {
                buffer.Write(chunk, 0, length);
            }
        }

        internal virtual void CompleteContent(bool success)
        {
            isDone = true;
        }

        public virtual void Dispose()
        {
        }

        internal static T GetCheckedDownloader<T>(UnityWebRequest www) where T : DownloadHandler
        {
            if (www == null)
            {
                throw new NullReferenceException("Cannot get content from a null UnityWebRequest object");
            }
            if (!www.isDone)
            {
                throw new InvalidOperationException("Cannot get content from an unfinished UnityWebRequest object");
            }
            if (www.result == UnityWebRequest.Result.ProtocolError || www.result == UnityWebRequest.Result.ConnectionError)
            {
                throw new InvalidOperationException(www.error);
            }
            var handler = www.downloadHandler as T;
            if (handler == null)
            {
                throw new InvalidCastException("The request's download handler is not a " + typeof(T).Name);
            }
            return handler;
        }
    }

    public partial class DownloadHandlerBuffer : DownloadHandler
    {
    }

    /// <summary>Marker type of the engine's script-driven handler.</summary>
    public partial class DownloadHandlerScript : DownloadHandler
    {
    }

    /// <summary>Writes the answer to a file as it arrives (the folder is created); keeps no copy in memory.</summary>
    public partial class DownloadHandlerFile : DownloadHandler
    {
        private readonly string path;
        private FileStream stream;

        public DownloadHandlerFile(string path)
        {
            this.path = path;
        }

        protected override byte[] GetData()
        {
            return null;
        }

        internal override void ReceiveData(byte[] chunk, int length)
        {
            if (stream == null)
            {
                string folder = Path.GetDirectoryName(path);
                if (!string.IsNullOrEmpty(folder))
                {
                    Directory.CreateDirectory(folder);
                }
                stream = new FileStream(path, FileMode.Create, FileAccess.Write);
            }
            stream.Write(chunk, 0, length);
        }

        internal override void CompleteContent(bool success)
        {
            if (stream == null && success)
            {
                ReceiveData(new byte[0], 0);
            }
            Close();
            base.CompleteContent(success);
        }

        private void Close()
        {
            if (stream != null)
            {
                stream.Dispose();
                stream = null;
            }
        }

        public override void Dispose()
        {
            Close();
        }
    }

    public partial class DownloadHandlerTexture : DownloadHandler
    {
        private Texture2D made;

        /// <summary>
        /// The readable flag is ignored in this stub. In Unity it decides whether the texture's
        /// pixels stay readable from script.
        /// </summary>
        public DownloadHandlerTexture(bool readable)
        {
        }

        /// <summary>The texture decoded from the received image (null when the bytes are no PNG/JPEG).</summary>
        public Texture2D texture
        {
            get
            {
                if (made == null && isDone)
                {
                    var t = new Texture2D(2, 2);
                    if (t.LoadImage(GetData()))
                    {
                        made = t;
                    }
                }
                return made;
            }
        }

        public static Texture2D GetContent(UnityWebRequest www)
        {
            return GetCheckedDownloader<DownloadHandlerTexture>(www).texture;
        }
    }

    public partial class DownloadHandlerAudioClip : DownloadHandler
    {
        private readonly string url;
        private AudioClip made;

        /// <summary>
        /// audioType is ignored in this stub, and the clip is built from the bytes with a name
        /// taken from the URL's file name. Unity uses audioType to choose how to decode the audio.
        /// </summary>
        public DownloadHandlerAudioClip(string url, AudioType audioType)
        {
            this.url = url;
        }

        public AudioClip audioClip
        {
            get
            {
                if (made == null && isDone)
                {
                    made = AudioClip.FromBytes(Path.GetFileNameWithoutExtension(new Uri(url).AbsolutePath), GetData());
                }
                return made;
            }
        }

        public static AudioClip GetContent(UnityWebRequest www)
        {
            return GetCheckedDownloader<DownloadHandlerAudioClip>(www).audioClip;
        }
    }

    public partial class DownloadHandlerAssetBundle : DownloadHandler
    {
        private AssetBundle made;

        /// <summary>
        /// crc is ignored in this stub. Unity checks a nonzero crc against the loaded bundle and
        /// fails the load when they differ.
        /// </summary>
        public DownloadHandlerAssetBundle(string url, uint crc)
        {
        }

        /// <summary>
        /// version and crc are ignored in this stub, so nothing is cached. Unity uses the version
        /// to cache the bundle.
        /// </summary>
        public DownloadHandlerAssetBundle(string url, uint version, uint crc)
        {
        }

        /// <summary>
        /// hash and crc are ignored in this stub, so nothing is cached. Unity uses the hash to
        /// cache the bundle.
        /// </summary>
        public DownloadHandlerAssetBundle(string url, Hash128 hash, uint crc)
        {
        }

        /// <summary>The bundle read from the received bytes (null when they are not in the stand-in's bundle format).</summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (made == null && isDone)
                {
                    made = AssetBundle.LoadFromMemory(GetData());
                }
                return made;
            }
        }

        public static AssetBundle GetContent(UnityWebRequest www)
        {
            return GetCheckedDownloader<DownloadHandlerAssetBundle>(www).assetBundle;
        }
    }
}
