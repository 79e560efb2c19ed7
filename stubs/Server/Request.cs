// Stand-in backend: the request an endpoint reads (method, path, query, form fields and files, raw body,
// headers) and the response it returns (status, content type, body, headers).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace StandInServer
{
    /// <summary>A file sent in a multipart form.</summary>
    public sealed class FormFile
    {
        public string FieldName;
        public string FileName;
        public string ContentType;
        public byte[] Data;
    }

    public sealed class Request
    {
        public string Method = "GET";
        /// <summary>URL path without the query, '//' collapsed, e.g. /user/profile.</summary>
        public string Path = "/";
        public Dictionary<string, string> Query = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, string> Form = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, FormFile> Files = new Dictionary<string, FormFile>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>Values of the route template's {names}.</summary>
        public Dictionary<string, string> RouteValues = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public byte[] Body = new byte[0];
        public string ContentType = "";

        public string BodyText { get { return Encoding.UTF8.GetString(Body); } }

        /// <summary>The body parsed as JSON, or null when it is not JSON.</summary>
        public JsonNode BodyJson
        {
            get
            {
                try { return Body.Length == 0 ? null : JsonNode.Parse(Body); }
                catch (JsonException) { return null; }
            }
        }

        /// <summary>A value by name from the route, the form, the query or a JSON body (first found), else null.</summary>
        public string this[string name]
        {
            get
            {
                if (RouteValues.TryGetValue(name, out var v) || Form.TryGetValue(name, out v) || Query.TryGetValue(name, out v))
                {
                    return v;
                }
                if (ContentType.StartsWith("application/json", StringComparison.OrdinalIgnoreCase) && BodyJson is JsonObject o && o[name] != null)
                {
                    var n = o[name];
                    return n is JsonValue jv && jv.TryGetValue<string>(out var s) ? s : n.ToJsonString();
                }
                return null;
            }
        }

        public string Header(string name)
        {
            return Headers.TryGetValue(name, out var v) ? v : null;
        }

        internal static Request From(HttpListenerRequest r)
        {
            var req = new Request();
            req.Method = r.HttpMethod.ToUpperInvariant();
            req.Path = Regex.Replace(r.Url.AbsolutePath, "/{2,}", "/");
            req.ContentType = r.ContentType ?? "";
            foreach (string key in r.Headers.AllKeys)
            {
                req.Headers[key] = r.Headers[key];
            }
            ParseUrlEncoded(r.Url.Query.TrimStart('?'), req.Query);
            if (r.HasEntityBody)
            {
                using (var ms = new MemoryStream())
                {
                    r.InputStream.CopyTo(ms);
                    req.Body = ms.ToArray();
                }
            }
            if (req.ContentType.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
            {
                ParseUrlEncoded(req.BodyText, req.Form);
            }
            else if (req.ContentType.StartsWith("multipart/", StringComparison.OrdinalIgnoreCase))
            {
                ParseMultipart(req);
            }
            return req;
        }

        private static void ParseUrlEncoded(string text, Dictionary<string, string> into)
        {
            foreach (var pair in text.Split('&'))
            {
                if (pair.Length == 0)
                {
                    continue;
                }
                int eq = pair.IndexOf('=');
                string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                into[key] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
        }

        private static void ParseMultipart(Request req)
        {
            var m = Regex.Match(req.ContentType, "boundary=\"?([^\";]+)\"?", RegexOptions.IgnoreCase);
            if (!m.Success)
            {
                return;
            }
            byte[] delimiter = Encoding.ASCII.GetBytes("--" + m.Groups[1].Value);
            byte[] body = req.Body;
            int pos = IndexOf(body, delimiter, 0);
            while (pos >= 0)
            {
                int start = pos + delimiter.Length;
                if (start + 1 < body.Length && body[start] == '-' && body[start + 1] == '-')
                {
                    break;
                }
                int next = IndexOf(body, delimiter, start);
                if (next < 0)
                {
                    break;
                }
                ReadPart(req, body, start, next);
                pos = next;
            }
        }

        private static void ReadPart(Request req, byte[] body, int start, int end)
        {
            // skip the line end after the delimiter; the part ends with a line end before the next delimiter
            if (start < end && body[start] == '\r') start++;
            if (start < end && body[start] == '\n') start++;
            int headerEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
            if (headerEnd < 0 || headerEnd > end)
            {
                return;
            }
            string headers = Encoding.UTF8.GetString(body, start, headerEnd - start);
            int dataStart = headerEnd + 4;
            int dataEnd = end;
            if (dataEnd - 2 >= dataStart && body[dataEnd - 2] == '\r' && body[dataEnd - 1] == '\n')
            {
                dataEnd -= 2;
            }
            var data = new byte[dataEnd - dataStart];
            Array.Copy(body, dataStart, data, 0, data.Length);
            string name = Regex.Match(headers, "(?<!\\w)name=\"?([^\";\r\n]*)\"?", RegexOptions.IgnoreCase).Groups[1].Value;
            var fileName = Regex.Match(headers, "filename=\"?([^\";\r\n]*)\"?", RegexOptions.IgnoreCase);
            var type = Regex.Match(headers, @"content-type:\s*([^\r\n]+)", RegexOptions.IgnoreCase);
            if (fileName.Success)
            {
                req.Files[name] = new FormFile
                {
                    FieldName = name,
                    FileName = fileName.Groups[1].Value,
                    ContentType = type.Success ? type.Groups[1].Value.Trim() : "application/octet-stream",
                    Data = data
                };
            }
            else
            {
                req.Form[name] = Encoding.UTF8.GetString(data);
            }
        }

        private static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            for (int i = from; i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j]) j++;
                if (j == pattern.Length) return i;
            }
            return -1;
        }
    }

    public sealed class Response
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public int Status = 200;
        public string ContentType = "application/json";
        public byte[] Body = new byte[0];
        public Dictionary<string, string> Headers = new Dictionary<string, string>();

        public string BodyText { get { return Encoding.UTF8.GetString(Body); } }

        public static Response Json(JsonNode node, int status = 200)
        {
            return new Response { Status = status, Body = Encoding.UTF8.GetBytes(node == null ? "null" : node.ToJsonString(Options)) };
        }

        /// <summary>The backend's refusal: {"result": false, "message": message}.</summary>
        public static Response Failure(string message, int status = 200)
        {
            return Json(new JsonObject { ["result"] = false, ["message"] = message }, status);
        }

        /// <summary>An object (anonymous types welcome) serialized as JSON with its member names as written.</summary>
        public static Response Json(object value, int status = 200)
        {
            return new Response { Status = status, Body = JsonSerializer.SerializeToUtf8Bytes(value, Options) };
        }

        public static Response Text(string text, int status = 200, string contentType = "text/plain; charset=utf-8")
        {
            return new Response { Status = status, ContentType = contentType, Body = Encoding.UTF8.GetBytes(text ?? "") };
        }

        public static Response Bytes(byte[] data, string contentType = "application/octet-stream", int status = 200)
        {
            return new Response { Status = status, ContentType = contentType, Body = data };
        }

        public static Response File(string path, string contentType = null)
        {
            return Bytes(System.IO.File.ReadAllBytes(path), contentType ?? ContentTypeOf(path));
        }

        public static string ContentTypeOf(string path)
        {
            switch (System.IO.Path.GetExtension(path).ToLowerInvariant())
            {
                case ".json": return "application/json";
                case ".xml": return "text/xml; charset=utf-8";
                case ".txt": return "text/plain; charset=utf-8";
                case ".html": return "text/html; charset=utf-8";
                case ".png": return "image/png";
                case ".jpg":
                case ".jpeg": return "image/jpeg";
                case ".mp4": return "video/mp4";
                case ".glb": return "model/gltf-binary";
                default: return "application/octet-stream";
            }
        }
    }
}
