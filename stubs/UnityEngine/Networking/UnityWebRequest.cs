// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest: real HTTP with one HttpClient on a background task, finished
// on the main thread by Poll on the next frame, which waits for it so that a run does not hang on timing.
// The game's site host is sent to the base address in GAME_SITE_URL.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        const string SiteHost = "studio-site.example";
        static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        static readonly List<UnityWebRequest> running = new List<UnityWebRequest>();

        readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        volatile Dictionary<string, string> responseHeaders;
        UnityWebRequestAsyncOperation op;
        Task task;
        CancellationTokenSource cts;
        bool aborted;
        long received, length = -1, code;
        string reason;

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public int timeout { get; set; }
        public bool isDone { get; private set; }
        public Result result { get; private set; }
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public ulong downloadedBytes => (ulong)Interlocked.Read(ref received);
        public float downloadProgress
        {
            get
            {
                long total = Interlocked.Read(ref length);
                return isDone ? 1f : total > 0 ? Math.Min(1f, (float)Interlocked.Read(ref received) / total) : 0f;
            }
        }

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        internal UnityWebRequest(string url, string method, DownloadHandler d, UploadHandler u) : this(url, method) { downloadHandler = d; uploadHandler = u; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET", new DownloadHandlerBuffer(), null);
        public static UnityWebRequest Head(string uri) => new UnityWebRequest(uri, "HEAD");
        public static UnityWebRequest Delete(string uri) => new UnityWebRequest(uri, "DELETE");
        public static UnityWebRequest Put(string uri, string bodyData) =>
            new UnityWebRequest(uri, "PUT", new DownloadHandlerBuffer(), new UploadHandlerRaw(System.Text.Encoding.UTF8.GetBytes(bodyData)));

        public void SetRequestHeader(string name, string value) => requestHeaders[name] = value;
        public string GetResponseHeader(string name) => responseHeaders != null && responseHeaders.TryGetValue(name, out string v) ? v : null;
        public Dictionary<string, string> GetResponseHeaders() => responseHeaders;

        /// <summary>
        /// Sending a second time starts a new request here, where Unity throws
        /// InvalidOperationException. Headers are copied at this point, so a later SetRequestHeader
        /// only affects a later send; Unity throws on that call once the request is sent.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            op = new UnityWebRequestAsyncOperation();
            cts = new CancellationTokenSource();
            if (timeout > 0) cts.CancelAfter(TimeSpan.FromSeconds(timeout));
            Uri target = Target(url, out string failure);
            var headers = new Dictionary<string, string>(requestHeaders, StringComparer.OrdinalIgnoreCase);
            byte[] body = uploadHandler?.data;
            DownloadHandler handler = downloadHandler;
            CancellationToken ct = cts.Token;
            task = target == null ? Task.FromException(new HttpRequestException(failure)) : Task.Run(() => Run(target, headers, body, handler, ct));
            running.Add(this);
            return op;
        }

        static Uri Target(string url, out string failure)
        {
            failure = "Cannot resolve destination host";
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri u)) { failure = "Malformed URL"; return null; }
            if (!u.Host.Equals(SiteHost, StringComparison.OrdinalIgnoreCase)) return u;
            string site = Environment.GetEnvironmentVariable("GAME_SITE_URL");
            if (string.IsNullOrEmpty(site) || !Uri.TryCreate(site, UriKind.Absolute, out Uri b)) return null;
            return new Uri(b.GetLeftPart(UriPartial.Authority) + b.AbsolutePath.TrimEnd('/') + u.PathAndQuery);
        }

        async Task Run(Uri target, Dictionary<string, string> headers, byte[] body, DownloadHandler handler, CancellationToken ct)
        {
            using var msg = new HttpRequestMessage(new HttpMethod(method ?? "GET"), target);
            if (body != null)
            {
                msg.Content = new ByteArrayContent(body);
                msg.Content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
            }
            foreach (var h in headers)
                if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value) && msg.Content != null)
                {
                    msg.Content.Headers.Remove(h.Key);
                    msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
            using HttpResponseMessage resp = await client.SendAsync(msg, HttpCompletionOption.ResponseHeadersRead, ct);
            code = (long)resp.StatusCode;
            reason = resp.ReasonPhrase;
            var got = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var h in resp.Headers) got[h.Key] = string.Join(", ", h.Value);
            foreach (var h in resp.Content.Headers) got[h.Key] = string.Join(", ", h.Value);
            responseHeaders = got;
            Interlocked.Exchange(ref length, resp.Content.Headers.ContentLength ?? -1);
            using Stream src = await resp.Content.ReadAsStreamAsync(ct);
            using Stream dst = handler?.Open() ?? Stream.Null;
            var buffer = new byte[81920];
            for (int n; (n = await src.ReadAsync(buffer, ct)) > 0;)
            {
                await dst.WriteAsync(buffer.AsMemory(0, n), ct);
                Interlocked.Add(ref received, n);
            }
        }

        internal static void Poll()
        {
            foreach (UnityWebRequest r in running.ToArray())
            {
                ((IAsyncResult)r.task).AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(r.timeout > 0 ? r.timeout : 30));
                if (!r.task.IsCompleted) { r.op.progress = r.downloadProgress; continue; }
                running.Remove(r);
                r.Finish();
            }
        }

        void Finish()
        {
            Exception ex = task.Exception?.GetBaseException();
            responseCode = code;
            if (task.IsCanceled || ex is OperationCanceledException) { result = Result.ConnectionError; error = aborted ? "Request aborted" : "Request timeout"; }
            else if (ex != null) { result = Result.ConnectionError; error = ex.Message; }
            else
            {
                result = code >= 400 ? Result.ProtocolError : Result.Success;
                error = code >= 400 ? "HTTP/1.1 " + code + " " + reason : null;
                if (downloadHandler != null && !downloadHandler.Finish() && result == Result.Success)
                { result = Result.DataProcessingError; error = "Data Processing Error, see Download Handler error"; }
            }
            cts.Dispose();
            isDone = true;
            op.Complete();
        }

        public void Abort()
        {
            if (task == null || isDone || aborted) return;
            aborted = true;
            cts.Cancel();
        }

        /// <summary>
        /// Only aborts here. Unity's Dispose also disposes the download and upload handlers by
        /// default and frees the request.
        /// </summary>
        public void Dispose() => Abort();
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }
}
