// Stand-in for the engine's UnityEngine.Networking.UnityWebRequest: real HTTP through HttpClient (and file:// reads),
// run on a worker task. As in the engine, the outcome (isDone, error, responseCode, result) changes only between
// frames: at the start of each frame the requests that have finished are published, after waiting a few
// milliseconds of wall time for a pending answer so that simulated frames do not race past a loopback round trip.
// Host.Reset aborts the requests still running.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public partial class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbHEAD = "HEAD";
        public const string kHttpVerbPOST = "POST";
        public const string kHttpVerbPUT = "PUT";
        public const string kHttpVerbCREATE = "CREATE";
        public const string kHttpVerbDELETE = "DELETE";

        /// <summary>Wall-clock milliseconds a frame may wait for a pending answer.</summary>
        public static int pollWaitMilliseconds = 10;

        private static readonly List<UnityWebRequest> inFlight = new List<UnityWebRequest>();

        static UnityWebRequest()
        {
            Host.BeforeFrame += PublishFinished;
            Host.AfterReset += AbortAll;
        }

        private static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { AllowAutoRedirect = true })
        {
            Timeout = System.Threading.Timeout.InfiniteTimeSpan
        };

        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError,
            DataProcessingError
        }

        private readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private Dictionary<string, string> responseHeaders;
        private CancellationTokenSource cancel;
        private Task task;
        private volatile bool finished;
        private bool done;
        private long finishedCode;
        private string finishedError;
        private Result finishedResult;
        private long received;
        private long expected = -1;
        private long sent;

        /// <summary>
        /// The url, method and handler setters accept a change at any time, even after
        /// SendWebRequest, where Unity throws InvalidOperationException once the request has been
        /// sent.
        /// </summary>
        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public Result result { get; private set; } = Result.InProgress;

        public UnityWebRequest()
        {
        }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        }

        public static UnityWebRequest Delete(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbDELETE);
        }

        public static UnityWebRequest Put(string uri, byte[] bodyData)
        {
            return new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData));
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var request = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), null);
            if (formData != null)
            {
                request.uploadHandler = new UploadHandlerRaw(formData.data) { contentType = formData.headers["Content-Type"] };
            }
            return request;
        }

        public static UnityWebRequest Post(string uri, List<IMultipartFormSection> multipartFormSections)
        {
            byte[] boundary = GenerateBoundary();
            var upload = new UploadHandlerRaw(SerializeFormSections(multipartFormSections, boundary));
            upload.contentType = "multipart/form-data; boundary=" + System.Text.Encoding.ASCII.GetString(boundary);
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), upload);
        }

        internal static byte[] GenerateBoundary()
        {
            return System.Text.Encoding.ASCII.GetBytes("----StandInBoundary" + Guid.NewGuid().ToString("N"));
        }

        internal static byte[] SerializeFormSections(List<IMultipartFormSection> multipartFormSections, byte[] boundary)
        {
            string b = System.Text.Encoding.ASCII.GetString(boundary);
            var body = new MemoryStream();
            foreach (var section in multipartFormSections)
            {
                string head = "--" + b + "\r\nContent-Disposition: form-data; name=\"" + section.sectionName + "\"";
                if (section.fileName != null)
                {
                    head += "; filename=\"" + section.fileName + "\"";
                }
                head += "\r\n";
                if (section.contentType != null)
                {
                    head += "Content-Type: " + section.contentType + "\r\n";
                }
                head += "\r\n";
                WriteAscii(body, head);
                byte[] data = section.sectionData ?? new byte[0];
                body.Write(data, 0, data.Length);
                WriteAscii(body, "\r\n");
            }
            WriteAscii(body, "--" + b + "--\r\n");
            return body.ToArray();
        }

        private static void WriteAscii(Stream stream, string text)
        {
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }

        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }

        public void SetRequestHeader(string name, string value)
        {
            requestHeaders[name] = value;
        }

        public string GetResponseHeader(string name)
        {
            return responseHeaders != null && responseHeaders.TryGetValue(name, out var v) ? v : null;
        }

        public Dictionary<string, string> GetResponseHeaders()
        {
            return responseHeaders == null ? null : new Dictionary<string, string>(responseHeaders);
        }

        /// <summary>True once the answer arrived, failed or was aborted (seen from the frame after).</summary>
        public bool isDone => done;

        private static void PublishFinished()
        {
            UnityWebRequest[] pending;
            lock (inFlight)
            {
                pending = inFlight.ToArray();
            }
            if (pending.Length == 0)
            {
                return;
            }
            if (!pending.Any(r => r.finished))
            {
                Task.WaitAny(pending.Select(r => r.task).ToArray(), pollWaitMilliseconds);
            }
            foreach (var request in pending)
            {
                if (request.finished)
                {
                    request.Publish();
                }
            }
        }

        private static void AbortAll()
        {
            UnityWebRequest[] pending;
            lock (inFlight)
            {
                pending = inFlight.ToArray();
            }
            foreach (var request in pending)
            {
                request.Abort();
            }
        }

        private void Publish()
        {
            responseCode = finishedCode;
            error = finishedError;
            result = finishedResult;
            done = true;
            lock (inFlight)
            {
                inFlight.Remove(this);
            }
        }

        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;

        public ulong downloadedBytes => (ulong)Interlocked.Read(ref received);
        public ulong uploadedBytes => (ulong)Interlocked.Read(ref sent);

        public float downloadProgress
        {
            get
            {
                if (done)
                {
                    return 1f;
                }
                long total = Interlocked.Read(ref expected);
                return total > 0 ? Mathf.Clamp01((float)Interlocked.Read(ref received) / total) : 0f;
            }
        }

        /// <summary>
        /// Reports only 0 or 1: it turns 1 once the answer headers arrive after a non-empty body
        /// was sent, or when the request is done, where Unity reports the fraction of the body
        /// uploaded so far.
        /// </summary>
        public float uploadProgress
        {
            get
            {
                if (done || (task != null && Interlocked.Read(ref sent) > 0))
                {
                    return 1f;
                }
                return 0f;
            }
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var operation = new UnityWebRequestAsyncOperation(this);
            if (task != null)
            {
                throw new InvalidOperationException("UnityWebRequest has already been sent; its state cannot be altered");
            }
            cancel = new CancellationTokenSource();
            byte[] body = uploadHandler != null ? uploadHandler.ReadBody() : null;
            string contentType = uploadHandler != null ? uploadHandler.contentType : null;
            var headers = new Dictionary<string, string>(requestHeaders, StringComparer.OrdinalIgnoreCase);
            lock (inFlight)
            {
                inFlight.Add(this);
            }
            task = Task.Run(() => Run(body, contentType, headers, cancel.Token));
            return operation;
        }

        private async Task Run(byte[] body, string contentType, Dictionary<string, string> headers, CancellationToken token)
        {
            try
            {
                Uri uri;
                if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
                {
                    Finish(0, Result.ConnectionError, "Cannot resolve destination host");
                    return;
                }
                if (uri.IsFile)
                {
                    ReadFile(uri.LocalPath);
                    return;
                }
                using (var message = new HttpRequestMessage(new HttpMethod(method), uri))
                {
                    if (body != null)
                    {
                        message.Content = new ByteArrayContent(body);
                        message.Content.Headers.TryAddWithoutValidation("Content-Type", contentType ?? "application/octet-stream");
                    }
                    foreach (var header in headers)
                    {
                        if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value))
                        {
                            if (message.Content == null)
                            {
                                message.Content = new ByteArrayContent(new byte[0]);
                            }
                            message.Content.Headers.Remove(header.Key);
                            message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                    }
                    using (var response = await client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, token).ConfigureAwait(false))
                    {
                        Interlocked.Exchange(ref sent, body != null ? body.Length : 0);
                        var answerHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        foreach (var h in response.Headers)
                        {
                            answerHeaders[h.Key] = string.Join(", ", h.Value);
                        }
                        foreach (var h in response.Content.Headers)
                        {
                            answerHeaders[h.Key] = string.Join(", ", h.Value);
                        }
                        responseHeaders = answerHeaders;
                        Interlocked.Exchange(ref expected, response.Content.Headers.ContentLength ?? -1);
                        using (var stream = await response.Content.ReadAsStreamAsync(token).ConfigureAwait(false))
                        {
                            var buffer = new byte[81920];
                            int n;
                            while ((n = await stream.ReadAsync(buffer, 0, buffer.Length, token).ConfigureAwait(false)) > 0)
                            {
                                if (downloadHandler != null)
                                {
                                    downloadHandler.ReceiveData(buffer, n);
                                }
                                Interlocked.Add(ref received, n);
                            }
                        }
                        int code = (int)response.StatusCode;
                        if (code >= 400)
                        {
                            Finish(code, Result.ProtocolError, "HTTP/1.1 " + code + " " + response.ReasonPhrase);
                        }
                        else
                        {
                            Finish(code, Result.Success, null);
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
                Finish(0, Result.ConnectionError, "Request aborted");
            }
            catch (Exception e)
            {
                Finish(0, Result.ConnectionError, e is HttpRequestException ? "Cannot connect to destination host" : e.Message);
            }
        }

        private void ReadFile(string path)
        {
            if (!File.Exists(path))
            {
                Finish(0, Result.ConnectionError, "Cannot connect to destination host");
                return;
            }
            byte[] data = File.ReadAllBytes(path);
            Interlocked.Exchange(ref expected, data.Length);
            if (downloadHandler != null)
            {
                downloadHandler.ReceiveData(data, data.Length);
            }
            Interlocked.Exchange(ref received, data.Length);
            responseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            Finish(200, Result.Success, null);
        }

        /// <summary>Records the outcome (worker side); it is published at the start of a frame.</summary>
        private void Finish(long code, Result outcome, string message)
        {
            lock (requestHeaders)
            {
                if (finished)
                {
                    return;
                }
                finishedCode = code;
                finishedError = message;
                finishedResult = outcome;
                if (downloadHandler != null)
                {
                    downloadHandler.CompleteContent(outcome == Result.Success);
                }
                finished = true;
            }
        }

        /// <summary>Stops a running request: it ends at once with the error "Request aborted".</summary>
        public void Abort()
        {
            if (task == null || done)
            {
                return;
            }
            Finish(0, Result.ConnectionError, "Request aborted");
            Publish();
            cancel.Cancel();
        }

        /// <summary>
        /// Always disposes the download handler and never the upload handler; Unity by default
        /// disposes both and lets disposeDownloadHandlerOnDispose and disposeUploadHandlerOnDispose
        /// turn either off, which this stub lacks.
        /// </summary>
        public void Dispose()
        {
            Abort();
            if (downloadHandler != null)
            {
                downloadHandler.Dispose();
            }
        }
    }

    /// <summary>The operation SendWebRequest returns: done when the request is.</summary>
    public partial class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; }

        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            webRequest = request;
        }

        public override bool isDone => webRequest.isDone;

        public override float progress => webRequest.downloadProgress;
    }
}
