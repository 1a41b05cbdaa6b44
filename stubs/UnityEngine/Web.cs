// Stand-in for UnityEngine.WWW and UnityEngine.Networking.UnityWebRequest (Unity engine): real HTTP through
// HttpClient (file paths and file:// URLs are read from disk); isDone turns true when the answer has come.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    internal static class Http
    {
        /// <summary>
        /// Requests here give up after 30 seconds, while Unity's UnityWebRequest has a timeout of 0
        /// (none) by default.
        /// </summary>
        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        /// <summary>Sends the request on a worker; calls done(status, body, error) when the answer has come.</summary>
        internal static void Send(string method, string url, byte[] body, Dictionary<string, string> headers, Action<long, byte[], string> done)
        {
            Engine.PendingRequests++;
            Task.Run(async () =>
            {
                try
                {
                    if (url.StartsWith("file://") || (!url.Contains("://") && File.Exists(url)))
                    {
                        string path = url.StartsWith("file://") ? new Uri(url).LocalPath : url;
                        return Tuple.Create(200L, File.ReadAllBytes(path), (string)null);
                    }
                    var request = new HttpRequestMessage(new HttpMethod(method), url);
                    if (body != null)
                    {
                        request.Content = new ByteArrayContent(body);
                        request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                    }
                    if (headers != null)
                        foreach (var h in headers)
                            if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
                            {
                                request.Content.Headers.Remove(h.Key);
                                request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                            }
                    using (HttpResponseMessage response = await Client.SendAsync(request))
                    {
                        byte[] bytes = await response.Content.ReadAsByteArrayAsync();
                        string error = response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase;
                        return Tuple.Create((long)response.StatusCode, bytes, error);
                    }
                }
                catch (Exception e)
                {
                    return Tuple.Create(0L, new byte[0], e.InnerException != null ? e.InnerException.Message : e.Message);
                }
            }).ContinueWith(t =>
            {
                // The callback runs on a thread-pool thread when the task ends, not during a frame
                // as in Unity, so isDone and the results can change between any two lines of a
                // frame.
                done(t.Result.Item1, t.Result.Item2, t.Result.Item3);
                Engine.PendingRequests--;
            });
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        private volatile bool _done;
        private byte[] _bytes = new byte[0];
        private string _error;

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData) : this(url, postData, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            Http.Send(postData == null ? "GET" : "POST", url, postData, headers, (status, body, error) =>
            {
                _bytes = body;
                _error = error;
                _done = true;
            });
        }

        public string url { get; private set; }
        public bool isDone { get { return _done; } }
        public string error { get { return _done ? _error : null; } }
        public byte[] bytes { get { return _bytes; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(_bytes); } }
        /// <summary>
        /// Progress jumps from 0 straight to 1 when the answer arrives, while Unity reports the
        /// fraction downloaded so far.
        /// </summary>
        public float progress { get { return _done ? 1f : 0f; } }
        public override bool keepWaiting { get { return !_done; } }

        public Texture2D texture { get { var t = new Texture2D(2, 2); LoadImageIntoTexture(t); return t; } }

        /// <summary>Images are not decoded here: the texture keeps its size and is marked with the URL.</summary>
        public void LoadImageIntoTexture(Texture2D texture) { texture.name = url; }

        public void Dispose() { }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] Data = new byte[0];
        public byte[] data { get { return Data; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(Data); } }
    }

    public class DownloadHandlerBuffer : DownloadHandler { }

    /// <summary>Sound files are not decoded: the clip is a blank placeholder named by the URL.</summary>
    public class DownloadHandlerAudioClip : DownloadHandler
    {
        private readonly string _url;
        public DownloadHandlerAudioClip(string url, AudioType audioType) { _url = url; }
        public AudioClip audioClip { get { return Data.Length == 0 ? null : AudioClip.Blank(_url); } }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) : base(() => request.isDone) { webRequest = request; }
        public UnityWebRequest webRequest { get; private set; }
    }

    public class UnityWebRequest : IDisposable
    {
        private volatile bool _done;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
            // Every request from this constructor gets a buffer handler here, while in Unity this
            // constructor attaches no download handler and helpers such as Get add one.
            downloadHandler = new DownloadHandlerBuffer();
        }

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public bool isDone { get { return _done; } }
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public bool isNetworkError { get { return _done && responseCode == 0 && error != null; } }
        public bool isHttpError { get { return responseCode >= 400; } }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET"); }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            Http.Send(method, url, null, null, (status, body, err) =>
            {
                responseCode = status;
                error = err;
                downloadHandler.Data = body;
                _done = true;
            });
            return new UnityWebRequestAsyncOperation(this);
        }

        public UnityWebRequestAsyncOperation Send() { return SendWebRequest(); }

        public void Dispose() { }
    }

    public static class UnityWebRequestMultimedia
    {
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType)
        {
            return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerAudioClip(uri, audioType) };
        }
    }
}
