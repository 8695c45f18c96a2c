// Stand-in for UnityEngine.Networking's UnityWebRequest, sending real HTTP requests. Every request
// goes to the address of the setting COURSE_SERVER_URL (http://127.0.0.1:5080 when unset) instead
// of the host the code names, keeping path and query. The operation finishes on a later frame of
// the player loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UploadHandler
    {
        internal byte[] data;
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public class DownloadHandler
    {
        internal byte[] data = new byte[0];
        internal string source;
        public byte[] bytes { get { return data; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(data); } }
    }

    public class DownloadHandlerBuffer : DownloadHandler { }

    public class DownloadHandlerTexture : DownloadHandler
    {
        /// <summary>
        /// The readable flag is ignored here; in Unity it decides whether the texture's pixel data
        /// can be read from scripts.
        /// </summary>
        public DownloadHandlerTexture(bool readable) { }

        public Texture2D texture
        {
            get
            {
                // The size is read only from a PNG header, so JPEG data, which Unity also decodes,
                // gets a fixed 8 by 8 texture here.
                var (w, h) = Png.Size(data);
                return new Texture2D(w, h) { png = data, name = source };
            }
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";

        /// <summary>
        /// Every request here times out after a fixed 30 seconds, whereas Unity's default timeout
        /// of 0 means none.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        static readonly List<(Task task, UnityWebRequestAsyncOperation op)> pending = new List<(Task, UnityWebRequestAsyncOperation)>();
        static bool hooked;

        readonly Dictionary<string, string> headers = new Dictionary<string, string>();

        public string url { get; set; }
        public string method { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get { return responseCode >= 400; } }

        /// <summary>Requests sent and not yet finished (the player runs frames until none is).</summary>
        public static int PendingCount { get { return pending.Count; } }

        public UnityWebRequest(string url) : this(url, kHttpVerbGET) { }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string url)
        {
            return new UnityWebRequest(url) { downloadHandler = new DownloadHandlerBuffer() };
        }

        public void SetRequestHeader(string name, string value) { headers[name] = value; }

        /// <summary>Releases the request's handlers and their data.</summary>
        public void Dispose() { uploadHandler = null; downloadHandler = null; }

        /// <summary>The address the request goes to: the setting's host, with the code's path and query.</summary>
        public static string Redirect(string address)
        {
            string target = Environment.GetEnvironmentVariable("COURSE_SERVER_URL");
            if (string.IsNullOrEmpty(target)) target = "http://127.0.0.1:5080";
            if (!Uri.TryCreate(address, UriKind.Absolute, out Uri uri)) return address;
            return target.TrimEnd('/') + uri.PathAndQuery;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            if (!hooked) { hooked = true; PlayerLoop.AddFrameHook(Finish); }
            pending.Add((Send(), op));
            return op;
        }

        async Task Send()
        {
            try
            {
                var message = new HttpRequestMessage(new HttpMethod(method), Redirect(url));
                if (uploadHandler != null)
                {
                    // With no Content-Type header set, the body is sent with no content type here,
                    // whereas Unity's upload handler sends application/octet-stream by default.
                    message.Content = new ByteArrayContent(uploadHandler.data);
                    foreach (var h in headers.Where(h => h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)))
                        message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
                foreach (var h in headers.Where(h => !h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)))
                    message.Headers.TryAddWithoutValidation(h.Key, h.Value);
                HttpResponseMessage response = await client.SendAsync(message).ConfigureAwait(false);
                responseCode = (long)response.StatusCode;
                byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                if (downloadHandler != null)
                {
                    downloadHandler.data = body;
                    downloadHandler.source = new Uri(url).Segments.Last();
                }
                if (isHttpError) error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host";
            }
        }

        /// <summary>Whether a request finished in the last frame, so its caller resumes in the next.</summary>
        public static bool FinishedLastFrame { get; private set; }

        static void Finish()
        {
            FinishedLastFrame = false;
            foreach (var p in pending.ToArray())
            {
                if (!p.task.IsCompleted) continue;
                pending.Remove(p);
                p.op.isDone = true;
                FinishedLastFrame = true;
            }
        }

        /// <summary>Waits (in real time) until the requests sent so far have their answers.</summary>
        public static void WaitForPending(int timeoutMs = 30000)
        {
            Task.WaitAll(pending.Select(p => p.task).ToArray(), timeoutMs);
        }
    }
}
