// Stand-in for UnityEngine's WWW (HttpClient for http(s), File for local paths) and WWWForm (URL-encoded body).
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        readonly StringBuilder body = new StringBuilder();
        public void AddField(string fieldName, string value)
        {
            if (body.Length > 0) body.Append('&');
            body.Append(WebUtility.UrlEncode(fieldName)).Append('=').Append(WebUtility.UrlEncode(value ?? ""));
        }
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
        public byte[] data => Encoding.UTF8.GetBytes(body.ToString());
    }

    // The request runs on a background task. A coroutine that yields it resumes in the next frame, which waits for the
    // request to finish, so a run of simulated frames sees each request take one frame whatever its real duration.
    public sealed class WWW : IDisposable
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task task;
        byte[] result = new byte[0];
        string failure;
        AssetBundle bundle;

        public WWW(string url) : this(url, (byte[])null) { }
        public WWW(string url, WWWForm form) : this(url, form?.data) { }
        public WWW(string url, byte[] postData)
        {
            this.url = url;
            task = Task.Run(() => Fetch(url, postData));
        }

        public string url { get; }
        public bool isDone => task.IsCompleted;
        /// <summary>
        /// This stub reports only 0 or 1, whereas Unity reports the fraction downloaded while the
        /// request runs.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
        public string error { get { Wait(); return failure; } }
        public byte[] bytes { get { Wait(); return result; } }
        public string text => Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(1, 1);
                t.LoadImage(bytes);
                return t;
            }
        }
        public AssetBundle assetBundle { get { if (bundle == null && error == null) bundle = AssetBundle.FromBytes(bytes); return bundle; } }
        public void LoadImageIntoTexture(Texture2D tex) => tex.LoadImage(bytes);
        /// <summary>
        /// The body is empty here, while Unity's Dispose aborts an unfinished request and releases
        /// it. In this stub the task runs to the end and its bytes stay.
        /// </summary>
        public void Dispose() { }

        internal bool Complete() { Wait(); return true; }

        void Wait()
        {
            try { task.Wait(); } catch (AggregateException) { }
        }

        async Task Fetch(string url, byte[] postData)
        {
            try
            {
                if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                {
                    HttpResponseMessage response;
                    if (postData == null) response = await http.GetAsync(url);
                    else
                    {
                        var content = new ByteArrayContent(postData);
                        content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
                        response = await http.PostAsync(url, content);
                    }
                    result = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                else
                {
                    string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? Uri.UnescapeDataString(url.Substring(7)) : url;
                    if (File.Exists(path)) result = File.ReadAllBytes(path);
                    else failure = "Couldn't open file " + path;
                }
            }
            catch (HttpRequestException e) { failure = e.Message; }
            catch (TaskCanceledException) { failure = "Request timeout"; }
            catch (Exception e) { failure = e.Message; }
        }
    }
}
