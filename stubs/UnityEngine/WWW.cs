// Stand-in for the game engine's WWW (not the real engine): real HTTP through HttpClient on the thread
// pool (GET, or POST with body and headers); file URLs and plain paths read the file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly object gate = new object();
        static int inFlight;
        static HttpClient client;
        static IWebProxy clientProxy;

        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        volatile bool done;
        string errorField;
        byte[] data;

        public WWW(string url) : this(url, null, (IDictionary)null) { }
        public WWW(string url, byte[] postData) : this(url, postData, (IDictionary)null) { }
        public WWW(string url, byte[] postData, Hashtable headers) : this(url, postData, (IDictionary)headers) { }

        WWW(string url, byte[] postData, IDictionary headers)
        {
            this.url = url;
            var h = new List<KeyValuePair<string, string>>();
            if (headers != null)
            {
                foreach (DictionaryEntry e in headers) h.Add(new KeyValuePair<string, string>(e.Key.ToString(), e.Value?.ToString() ?? ""));
            }
            lock (gate) inFlight++;
            Task.Run(() => Run(postData, h));
        }

        public string url { get; }
        public bool isDone => done;
        /// <summary>
        /// Progress stays fixed at 0.5 until the request ends, whereas Unity reports the actual
        /// download progress.
        /// </summary>
        public float progress => done ? 1f : 0.5f;

        /// <summary>Null on success; "401 Unauthorized" and the like for an error status (text then holds the body).</summary>
        public string error => done ? errorField : null;

        public byte[] bytes => done && data != null ? data : new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);

        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                return t;
            }
        }

        public Texture2D textureNonReadable => texture;

        public void LoadImageIntoTexture(Texture2D tex) => tex.LoadImage(bytes);

        /// <summary>Aborts the request if it is still running.</summary>
        public void Dispose()
        {
            if (!done) cancel.Cancel();
        }

        /// <summary>A client per HttpClient.DefaultProxy value, so a proxy set by the host applies.</summary>
        static HttpClient Client()
        {
            lock (gate)
            {
                IWebProxy proxy = HttpClient.DefaultProxy;
                if (client == null || !ReferenceEquals(proxy, clientProxy))
                {
                    client = new HttpClient { Timeout = TimeSpan.FromSeconds(100) };
                    clientProxy = proxy;
                }
                return client;
            }
        }

        static string FilePath(string url)
        {
            if (url.StartsWith("jar:", StringComparison.OrdinalIgnoreCase)) url = url.Substring(4);
            if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase)) return new Uri(url).LocalPath;
            return url.Contains("://") ? null : url;
        }

        async Task Run(byte[] postData, List<KeyValuePair<string, string>> headers)
        {
            try
            {
                string file = FilePath(url);
                if (file != null)
                {
                    if (File.Exists(file))
                    {
                        data = File.ReadAllBytes(file);
                    }
                    else
                    {
                        errorField = "Couldn't open file " + file;
                    }
                    return;
                }
                var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null) req.Content = new ByteArrayContent(postData);
                foreach (KeyValuePair<string, string> h in headers)
                {
                    if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                    {
                        if (req.Content != null && MediaTypeHeaderValue.TryParse(h.Value, out MediaTypeHeaderValue ct)) req.Content.Headers.ContentType = ct;
                    }
                    else if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value))
                    {
                        req.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                }
                using (HttpResponseMessage resp = await Client().SendAsync(req, cancel.Token))
                {
                    data = await resp.Content.ReadAsByteArrayAsync();
                    if (!resp.IsSuccessStatusCode) errorField = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
            }
            catch (OperationCanceledException)
            {
                errorField = cancel.IsCancellationRequested ? "Request aborted" : "Request timeout";
            }
            catch (Exception e)
            {
                errorField = e.InnerException?.Message ?? e.Message;
            }
            finally
            {
                done = true;
                lock (gate)
                {
                    inFlight--;
                    Monitor.PulseAll(gate);
                }
            }
        }

        /// <summary>While requests are in flight a frame waits (up to one frame step of real time) for one to end.</summary>
        internal static void Pace(float seconds)
        {
            lock (gate)
            {
                if (inFlight > 0) Monitor.Wait(gate, TimeSpan.FromSeconds(Math.Max(0.001, seconds)));
            }
        }
    }
}
