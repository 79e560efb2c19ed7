// Stand-in for the engine's upload handlers (UnityEngine.Networking): the body UnityWebRequest sends.
using System.IO;

namespace UnityEngine.Networking
{
    public partial class UploadHandler
    {
        public string contentType { get; set; }

        internal virtual byte[] ReadBody()
        {
            return null;
        }
    }

    public partial class UploadHandlerRaw : UploadHandler
    {
        public byte[] data { get; }

        public UploadHandlerRaw(byte[] data)
        {
            this.data = data;
        }

        internal override byte[] ReadBody()
        {
            return data ?? new byte[0];
        }
    }

    /// <summary>Sends the content of a file, read when the request is sent.</summary>
    public partial class UploadHandlerFile : UploadHandler
    {
        private readonly string filePath;

        public UploadHandlerFile(string filePath)
        {
            this.filePath = filePath;
            contentType = "application/octet-stream";
        }

        internal override byte[] ReadBody()
        {
            return File.ReadAllBytes(filePath);
        }
    }
}
