// Stand-in for the app's backend: an HTTP server on 127.0.0.1 (framework HttpListener) on a free port.
// Endpoints are methods of this partial class, each in a file by topic under Routes/, marked with
// [Route("GET", "/path/{param}")] and taking a Request, returning a Response. GET requests no route
// answers are served from the data folder's public/ sub-folder. State the endpoints change (users,
// tokens…) lives in this instance, loaded from the data folder (data/ in the repository, copied to
// ServerData/ in the output of whoever references this project).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace StandInServer
{
    public partial class BackendServer : IDisposable
    {
        private HttpListener listener;
        private readonly object gate = new object();
        private readonly Dictionary<string, JsonNode> jsonCache = new Dictionary<string, JsonNode>();
        private readonly Dictionary<string, object> state = new Dictionary<string, object>();
        private readonly List<Request> received = new List<Request>();
        private static List<RouteEntry> routes;

        /// <summary>Folder the endpoints read their data from.</summary>
        public string DataFolder { get; }

        /// <summary>Base URL with a trailing slash, e.g. http://127.0.0.1:40123/ (set by Start).</summary>
        public string BaseUrl { get; private set; }

        /// <summary>Every request answered so far, in arrival order (a copy).</summary>
        public List<Request> Received { get { lock (gate) { return new List<Request>(received); } } }

        public BackendServer(string dataFolder = null)
        {
            DataFolder = dataFolder ?? Path.Combine(AppContext.BaseDirectory, "ServerData");
        }

        /// <summary>Starts listening on a free loopback port and returns the base URL.</summary>
        public string Start()
        {
            for (int attempt = 0; ; attempt++)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                var l = new HttpListener();
                l.Prefixes.Add("http://127.0.0.1:" + port + "/");
                try
                {
                    l.Start();
                }
                catch (HttpListenerException) when (attempt < 20)
                {
                    l.Close();
                    continue;
                }
                listener = l;
                BaseUrl = "http://127.0.0.1:" + port + "/";
                Task.Run(AcceptLoop);
                return BaseUrl;
            }
        }

        public void Stop()
        {
            var l = listener;
            listener = null;
            if (l != null)
            {
                try { l.Stop(); l.Close(); } catch (ObjectDisposedException) { }
            }
        }

        public void Dispose()
        {
            Stop();
        }

        private async Task AcceptLoop()
        {
            var l = listener;
            while (l != null && l.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = await l.GetContextAsync().ConfigureAwait(false);
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Serve(ctx));
            }
        }

        private void Serve(HttpListenerContext ctx)
        {
            Response response;
            try
            {
                var request = Request.From(ctx.Request);
                lock (gate)
                {
                    received.Add(request);
                    response = Handle(request);
                }
            }
            catch (Exception e)
            {
                response = Response.Text(e.ToString(), 500);
            }
            try
            {
                var r = ctx.Response;
                r.StatusCode = response.Status;
                r.ContentType = response.ContentType;
                foreach (var h in response.Headers)
                {
                    r.Headers[h.Key] = h.Value;
                }
                byte[] body = response.Body ?? new byte[0];
                r.ContentLength64 = body.Length;
                r.OutputStream.Write(body, 0, body.Length);
                r.OutputStream.Close();
            }
            catch (Exception)
            {
                // the client went away
            }
        }

        /// <summary>Answers a request: the first route whose method and path match, else a file from public/.</summary>
        public Response Handle(Request request)
        {
            foreach (var route in Routes())
            {
                if (route.Method != "*" && !string.Equals(route.Method, request.Method, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                var m = route.Pattern.Match(request.Path);
                if (!m.Success)
                {
                    continue;
                }
                request.RouteValues.Clear();
                foreach (var name in route.Pattern.GetGroupNames())
                {
                    if (!int.TryParse(name, out _))
                    {
                        request.RouteValues[name] = Uri.UnescapeDataString(m.Groups[name].Value);
                    }
                }
                try
                {
                    return (Response)route.Handler.Invoke(this, new object[] { request });
                }
                catch (TargetInvocationException e)
                {
                    throw e.InnerException ?? e;
                }
            }
            if (request.Method == "GET" || request.Method == "HEAD")
            {
                string file = PublicFile(request.Path);
                if (file != null)
                {
                    return Response.File(file);
                }
            }
            return Response.Failure("Not found: " + request.Method + " " + request.Path, 404);
        }

        /// <summary>Full path of a file under the data folder's public/ for a URL path, or null.</summary>
        public string PublicFile(string urlPath)
        {
            return FileUnder("public", Uri.UnescapeDataString(urlPath).TrimStart('/'));
        }

        /// <summary>Full path of an existing file under a folder of the data folder, or null (also for a path leading out of it).</summary>
        private string FileUnder(string folder, string relative)
        {
            string root = Path.GetFullPath(DataPath(folder));
            string full = Path.GetFullPath(Path.Combine(root, relative ?? ""));
            return full.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.Ordinal) && System.IO.File.Exists(full) ? full : null;
        }

        /// <summary>Full path of a file in the data folder.</summary>
        public string DataPath(string relative)
        {
            return Path.Combine(DataFolder, relative);
        }

        /// <summary>
        /// A JSON data file of the data folder, parsed once per server instance: endpoints may change the
        /// returned node (the change lasts while this server runs; the file is not written).
        /// </summary>
        public JsonNode Json(string relative)
        {
            if (!jsonCache.TryGetValue(relative, out var node))
            {
                node = JsonNode.Parse(System.IO.File.ReadAllText(DataPath(relative)));
                jsonCache[relative] = node;
            }
            return node;
        }

        /// <summary>Per-instance state an endpoint keeps under a key (created on first use).</summary>
        public T State<T>(string key, Func<T> create)
        {
            if (!state.TryGetValue(key, out var value))
            {
                value = create();
                state[key] = value;
            }
            return (T)value;
        }

        private static List<RouteEntry> Routes()
        {
            if (routes == null)
            {
                var list = new List<RouteEntry>();
                var methods = typeof(BackendServer).GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                foreach (var method in methods)
                {
                    foreach (var attr in method.GetCustomAttributes<RouteAttribute>())
                    {
                        list.Add(new RouteEntry(attr.Method.ToUpperInvariant(), attr.Path, method));
                    }
                }
                // literal paths before patterns, longer templates first
                routes = list.OrderBy(r => r.Template.Contains("{") ? 1 : 0).ThenByDescending(r => r.Template.Length).ToList();
            }
            return routes;
        }

        private sealed class RouteEntry
        {
            public readonly string Method;
            public readonly string Template;
            public readonly Regex Pattern;
            public readonly MethodInfo Handler;

            public RouteEntry(string method, string template, MethodInfo handler)
            {
                Method = method;
                Template = template;
                Handler = handler;
                string t = "/" + template.Trim('/');
                string re = Regex.Replace(Regex.Escape(t), @"\\\{(\\\*)?(\w+)}", m =>
                    m.Groups[1].Success ? "(?<" + m.Groups[2].Value + ">.*)" : "(?<" + m.Groups[2].Value + ">[^/]+)");
                Pattern = new Regex("^" + re + "/?$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
            }
        }
    }

    /// <summary>Marks a BackendServer method (Response M(Request r)) as the answer to a method ("*" for any) and path template ({name} one segment, {*name} the rest).</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class RouteAttribute : Attribute
    {
        public string Method { get; }
        public string Path { get; }

        public RouteAttribute(string method, string path)
        {
            Method = method;
            Path = path;
        }
    }
}
