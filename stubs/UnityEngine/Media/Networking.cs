// Stand-in for the Unity engine: UnityEngine.Networking (UnityWebRequest, download/upload handlers, WWWForm) over one shared HttpClient.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";

        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        /// <summary>
        /// Cookies are neither kept nor sent here; Unity keeps a cookie cache across requests.
        /// </summary>
        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler
        {
            UseCookies = false,
            UseProxy = false,
            RequestHeaderEncodingSelector = (name, req) => Encoding.UTF8,
        }) { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

        // What the network task brings back; applied to the request on the main thread.
        sealed class Reply
        {
            public long code;
            public string status;
            public byte[] body;
            public Result result;
            public string error;
        }

        readonly List<KeyValuePair<string, string>> requestHeaders = new List<KeyValuePair<string, string>>();
        CancellationTokenSource cts;
        Task<Reply> task;
        bool aborted, disposed, applied;
        UnityWebRequestAsyncOperation operation;

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public bool disposeCertificateHandlerOnDispose { get; set; } = true;
        public bool isDone { get; private set; }
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;

        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler;
        }

        public static UnityWebRequest Get(string uri) =>
            new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), null);
            byte[] body = formData == null ? new byte[0] : formData.data;
            r.uploadHandler = new UploadHandlerRaw(body);
            if (formData != null)
                foreach (var h in formData.headers) r.SetRequestHeader(h.Key, h.Value);
            return r;
        }

        public void SetRequestHeader(string name, string value)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("Cannot set a Request Header with a null or empty name");
            if (value == null) throw new ArgumentException("Cannot set a Request header with a null");
            // Any header name is taken here; Unity refuses some headers it sets itself, such as
            // Content-Length.
            requestHeaders.RemoveAll(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
            requestHeaders.Add(new KeyValuePair<string, string>(name, value));
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (task != null) throw new InvalidOperationException("UnityWebRequest has already been sent; cannot begin request");
            if (disposed) throw new ObjectDisposedException(nameof(UnityWebRequest));
            operation = new UnityWebRequestAsyncOperation(this);
            cts = new CancellationTokenSource();
            if (timeout > 0) cts.CancelAfter(TimeSpan.FromSeconds(timeout));
            string u = url, m = method ?? kHttpVerbGET;
            byte[] body = uploadHandler?.data;
            string contentType = uploadHandler?.contentType;
            var heads = new List<KeyValuePair<string, string>>(requestHeaders);
            var token = cts.Token;
            task = Task.Run(() => Run(u, m, body, contentType, heads, token));
            EngineHost.TrackRequest(task);
            // The answer reaches the game at the start of the next frame, whatever the network's speed.
            EngineHost.Post(Apply);
            return operation;
        }

        [Obsolete("Use SendWebRequest.")]
        public AsyncOperation Send() => SendWebRequest();

        static bool IsLocalFile(string u, out string path)
        {
            path = null;
            if (u == null) return false;
            if (u.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                path = Uri.UnescapeDataString(u.Substring(7));
                return true;
            }
            if (u.Contains("://")) return false;
            path = u;
            return true;
        }

        static async Task<Reply> Run(string u, string m, byte[] body, string contentType,
            List<KeyValuePair<string, string>> heads, CancellationToken token)
        {
            var reply = new Reply();
            if (IsLocalFile(u, out string path))
            {
                if (File.Exists(path)) { reply.body = File.ReadAllBytes(path); reply.result = Result.Success; }
                else { reply.result = Result.ConnectionError; reply.error = "Cannot connect to destination host"; }
                return reply;
            }
            try
            {
                using (var req = new HttpRequestMessage(new HttpMethod(m), u))
                {
                    if (body != null || contentType != null)
                    {
                        req.Content = new ByteArrayContent(body ?? new byte[0]);
                        if (contentType != null) req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                    }
                    foreach (var h in heads)
                    {
                        if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                        {
                            if (req.Content == null) req.Content = new ByteArrayContent(new byte[0]);
                            req.Content.Headers.Remove("Content-Type");
                            req.Content.Headers.TryAddWithoutValidation("Content-Type", h.Value);
                        }
                        else if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value))
                        {
                            if (req.Content == null) req.Content = new ByteArrayContent(new byte[0]);
                            req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                    }
                    using (var resp = await client.SendAsync(req, HttpCompletionOption.ResponseHeadersRead, token).ConfigureAwait(false))
                    {
                        reply.code = (long)resp.StatusCode;
                        reply.status = resp.ReasonPhrase;
                        reply.body = await resp.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
                        if (reply.code >= 200 && reply.code < 300) reply.result = Result.Success;
                        else
                        {
                            reply.result = Result.ProtocolError;
                            reply.error = "HTTP/1.1 " + reply.code + " " + (reply.status ?? "");
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
                reply.result = Result.ConnectionError;
                reply.error = "Request timeout";
            }
            catch (Exception e)
            {
                reply.result = Result.ConnectionError;
                var se = FindSocketError(e);
                reply.error = se == SocketError.HostNotFound || se == SocketError.NoData
                    ? "Cannot resolve destination host" : "Cannot connect to destination host";
                reply.code = 0;
                reply.body = null;
            }
            return reply;
        }

        static SocketError? FindSocketError(Exception e)
        {
            for (; e != null; e = e.InnerException)
                if (e is SocketException s) return s.SocketErrorCode;
            return null;
        }

        // Runs on the main thread at the start of the frame after SendWebRequest.
        void Apply()
        {
            if (applied) return;
            applied = true;
            Reply r;
            // GetResult blocks the main thread until the network task ends, so a slow answer
            // stalls the frame it lands in; in Unity the frames run on and isDone turns true
            // later.
            try { r = task.GetAwaiter().GetResult(); }
            catch (Exception) { r = new Reply { result = Result.ConnectionError, error = "Cannot connect to destination host" }; }
            if (aborted)
            {
                r = new Reply { result = Result.ConnectionError, error = "Request aborted" };
                downloadHandler?.OnAbort();
            }
            responseCode = r.code;
            result = r.result;
            error = r.error;
            if (r.body != null)
            {
                if (downloadHandler != null && !disposed && !aborted)
                {
                    try { downloadHandler.Deliver(r.body, r.result == Result.Success); }
                    catch (Exception e)
                    {
                        result = Result.DataProcessingError;
                        error = e.Message;
                    }
                    if (downloadHandler.error != null && result == Result.Success)
                    {
                        result = Result.DataProcessingError;
                        error = downloadHandler.error;
                    }
                }
            }
            downloadHandler?.Finish();
            isDone = true;
            operation?.Finish();
        }

        public void Abort()
        {
            if (task == null || isDone) return;
            aborted = true;
            try { cts?.Cancel(); } catch (ObjectDisposedException) { }
        }

        public void Dispose()
        {
            if (disposed) return;
            if (task != null && !isDone) Abort();
            disposed = true;
            if (disposeDownloadHandlerOnDispose) downloadHandler?.Dispose();
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; }
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }
        internal void Finish() => SetDone();
    }

    public class DownloadHandler : IDisposable
    {
        byte[] received;
        public bool isDone { get; private set; }
        public string error { get; protected set; }
        public byte[] data => GetData();
        public string text => GetText();

        protected virtual byte[] GetData() => received;
        protected virtual string GetText()
        {
            byte[] d = GetData();
            return d == null ? "" : Encoding.UTF8.GetString(d);
        }

        // The whole body, handed over on the main thread; success says whether the answer was 2xx.
        internal virtual void Deliver(byte[] body, bool success) { received = body; }
        internal virtual void OnAbort() { }
        internal void Finish() => isDone = true;

        public virtual void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public sealed class DownloadHandlerFile : DownloadHandler
    {
        readonly string path;
        public bool removeFileOnAbort { get; set; }
        public DownloadHandlerFile(string path) { this.path = path; }

        internal override void Deliver(byte[] body, bool success)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));   // missing folders are made, as Unity does
            // The whole body is written at once after the download ends; Unity writes it to the
            // file as it arrives.
            File.WriteAllBytes(path, body);
        }
        internal override void OnAbort()
        {
            if (removeFileOnAbort && File.Exists(path)) File.Delete(path);
        }
        protected override byte[] GetData() => throw new NotSupportedException("Raw data access is not supported");
        protected override string GetText() => throw new NotSupportedException("String access is not supported");
    }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        /// <summary>
        /// The readable flag is kept but never used; in Unity a false flag makes the texture's
        /// pixels unreadable from scripts.
        /// </summary>
        readonly bool readable;
        Texture2D tex;
        public DownloadHandlerTexture(bool readable) { this.readable = readable; }

        internal override void Deliver(byte[] body, bool success)
        {
            base.Deliver(body, success);
            if (!success) return;
            tex = new Texture2D(2, 2);
            tex.LoadImage(body);
        }

        public Texture2D texture => tex;

        public static Texture2D GetContent(UnityWebRequest www)
        {
            if (www.downloadHandler is DownloadHandlerTexture h) return h.texture;
            throw new InvalidCastException("The request's download handler is not a DownloadHandlerTexture");
        }
    }

    public sealed class DownloadHandlerAudioClip : DownloadHandler
    {
        readonly AudioType type;
        AudioClip clip;
        public DownloadHandlerAudioClip(string url, AudioType audioType) { type = audioType; }

        internal override void Deliver(byte[] body, bool success)
        {
            base.Deliver(body, success);
            if (!success) return;
            // The audio type is not used here; Unity decodes the body as audio of the given type.
            clip = AudioClip.FromBytes(body, type);
        }

        public AudioClip audioClip => clip;

        public static AudioClip GetContent(UnityWebRequest www)
        {
            if (www.downloadHandler is DownloadHandlerAudioClip h) return h.audioClip;
            throw new InvalidCastException("The request's download handler is not a DownloadHandlerAudioClip");
        }
    }

    // Base of the game's own streaming handlers: the body is fed to ReceiveData in chunks of the given buffer's size.
    public abstract class DownloadHandlerScript : DownloadHandler
    {
        readonly int chunk;
        protected DownloadHandlerScript() { chunk = 65536; }
        protected DownloadHandlerScript(byte[] preallocatedBuffer)
        {
            chunk = preallocatedBuffer != null && preallocatedBuffer.Length > 0 ? preallocatedBuffer.Length : 65536;
        }

        protected virtual bool ReceiveData(byte[] data, int dataLength) => true;
        protected virtual void CompleteContent() { }
        protected virtual void ReceiveContentLengthHeader(ulong contentLength) { }
        protected virtual float GetProgress() => 0f;
        protected override byte[] GetData() => null;
        protected override string GetText() => null;

        /// <summary>
        /// The whole body is fed on the main thread within one frame, after the download has ended;
        /// Unity feeds chunks as they come off the network. The length reported is the body's size
        /// rather than the Content-Length header, and GetProgress is never called.
        /// </summary>
        internal override void Deliver(byte[] body, bool success)
        {
            ReceiveContentLengthHeader((ulong)body.Length);
            var buf = new byte[chunk];
            for (int at = 0; at < body.Length; at += chunk)
            {
                int n = Math.Min(chunk, body.Length - at);
                Buffer.BlockCopy(body, at, buf, 0, n);
                // A false return only stops the feed and skips CompleteContent, leaving the
                // request's result as it was; in Unity it aborts the request.
                if (!ReceiveData(buf, n)) return;
            }
            CompleteContent();
        }
    }

    public class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
        public virtual void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) =>
            new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerTexture(true), null);
    }

    public static class UnityWebRequestMultimedia
    {
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType) =>
            new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAudioClip(uri, audioType), null);
    }
}

namespace UnityEngine
{
    public class WWWForm
    {
        sealed class Field
        {
            public string name, fileName, mimeType;
            public byte[] value;
            public bool binary;
        }

        readonly List<Field> fields = new List<Field>();
        readonly string boundary = "----UnityFormBoundary" + Guid.NewGuid().ToString("N").Substring(0, 20);
        bool hasFiles;

        public void AddField(string fieldName, string value) => AddField(fieldName, value, Encoding.UTF8);
        public void AddField(string fieldName, string value, Encoding e) =>
            fields.Add(new Field { name = fieldName, value = e.GetBytes(value ?? "") });
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());

        public void AddBinaryData(string fieldName, byte[] contents) => AddBinaryData(fieldName, contents, null, null);
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) => AddBinaryData(fieldName, contents, fileName, null);
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            hasFiles = true;
            fields.Add(new Field
            {
                name = fieldName, value = contents ?? new byte[0], binary = true,
                fileName = fileName ?? "file.dat", mimeType = mimeType ?? "application/octet-stream"
            });
        }

        public Dictionary<string, string> headers => new Dictionary<string, string>
        {
            ["Content-Type"] = hasFiles ? "multipart/form-data; boundary=\"" + boundary + "\"" : "application/x-www-form-urlencoded"
        };

        public byte[] data
        {
            get
            {
                var ms = new MemoryStream();
                void Write(string s) { var b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); }
                if (hasFiles)
                {
                    foreach (var f in fields)
                    {
                        Write("--" + boundary + "\r\n");
                        if (f.binary)
                            Write("Content-Disposition: form-data; name=\"" + f.name + "\"; filename=\"" + f.fileName + "\"\r\nContent-Type: " + f.mimeType + "\r\n\r\n");
                        else
                            Write("Content-Disposition: form-data; name=\"" + f.name + "\"\r\nContent-Type: text/plain; charset=\"utf-8\"\r\n\r\n");
                        ms.Write(f.value, 0, f.value.Length);
                        Write("\r\n");
                    }
                    Write("--" + boundary + "--\r\n");
                }
                else
                {
                    for (int i = 0; i < fields.Count; i++)
                    {
                        if (i > 0) Write("&");
                        Write(WebUtility.UrlEncode(fields[i].name) + "=" + WebUtility.UrlEncode(Encoding.UTF8.GetString(fields[i].value)));
                    }
                }
                return ms.ToArray();
            }
        }
    }
}
