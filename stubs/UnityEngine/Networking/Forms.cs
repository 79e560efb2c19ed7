// Stand-in for the engine's forms: UnityEngine.WWWForm (url-encoded, or multipart once binary data is added) and
// the multipart sections of UnityEngine.Networking.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace UnityEngine
{
    public partial class WWWForm
    {
        private readonly List<Networking.IMultipartFormSection> sections = new List<Networking.IMultipartFormSection>();
        private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        private bool containsFiles;
        private byte[] boundary;

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
            sections.Add(new Networking.MultipartFormDataSection(fieldName, value ?? ""));
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            containsFiles = true;
            sections.Add(new Networking.MultipartFormFileSection(fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
        }

        public Dictionary<string, string> headers
        {
            get
            {
                var h = new Dictionary<string, string>();
                h["Content-Type"] = containsFiles
                    ? "multipart/form-data; boundary=\"" + Encoding.ASCII.GetString(Boundary) + "\""
                    : "application/x-www-form-urlencoded";
                return h;
            }
        }

        public byte[] data
        {
            get
            {
                if (containsFiles)
                {
                    return Networking.UnityWebRequest.SerializeFormSections(sections, Boundary);
                }
                var text = new StringBuilder();
                foreach (var field in fields)
                {
                    if (text.Length > 0)
                    {
                        text.Append('&');
                    }
                    text.Append(WebUtility.UrlEncode(field.Key)).Append('=').Append(WebUtility.UrlEncode(field.Value));
                }
                return Encoding.UTF8.GetBytes(text.ToString());
            }
        }

        private byte[] Boundary => boundary ?? (boundary = Networking.UnityWebRequest.GenerateBoundary());
    }
}

namespace UnityEngine.Networking
{
    public partial interface IMultipartFormSection
    {
        string sectionName { get; }
        byte[] sectionData { get; }
        string fileName { get; }
        string contentType { get; }
    }

    public partial class MultipartFormDataSection : IMultipartFormSection
    {
        public string sectionName { get; }
        public byte[] sectionData { get; }
        public string fileName => null;
        /// <summary>
        /// contentType is never set here and stays null. Unity gives a section built from a string
        /// a text/plain content type that names its encoding.
        /// </summary>
        public string contentType { get; }

        public MultipartFormDataSection(string name, string data)
        {
            sectionName = name;
            sectionData = Encoding.UTF8.GetBytes(data ?? "");
        }
    }

    public partial class MultipartFormFileSection : IMultipartFormSection
    {
        public string sectionName { get; }
        public byte[] sectionData { get; }
        public string fileName { get; }
        public string contentType { get; }

        public MultipartFormFileSection(string name, byte[] data, string fileName, string contentType)
        {
            sectionName = name;
            sectionData = data;
            this.fileName = fileName;
            this.contentType = contentType ?? "application/octet-stream";
        }
    }
}
