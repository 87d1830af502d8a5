// Stand-in for the Unity engine's WWW and WWWForm (UnityEngine): file:// URLs are read from disk,
// http:// URLs go over real HTTP through the proxy that the standard http_proxy setting names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
    }

    public class WWW : IDisposable
    {
        readonly Task task;
        byte[] data;
        string err;
        public readonly string url;

        public WWW(string url) : this(url, null) { }
        public WWW(string url, WWWForm form)
        {
            this.url = url;
            task = url.StartsWith("http://") || url.StartsWith("https://") ? Task.Run(() => Fetch(form)) : Task.Run(() => Read());
        }
        /// <summary>
        /// The version is ignored and nothing is cached, whereas Unity keeps downloaded asset
        /// bundles in its cache by version.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

        void Read()
        {
            string path = Uri.UnescapeDataString(url.StartsWith("file://") ? url.Substring(7) : url);
            if (File.Exists(path)) data = File.ReadAllBytes(path);
            else err = "Couldn't open file " + path;
        }

        async Task Fetch(WWWForm form)
        {
            string proxy = Environment.GetEnvironmentVariable("http_proxy") ?? Environment.GetEnvironmentVariable("HTTP_PROXY");
            var handler = new HttpClientHandler { UseProxy = !string.IsNullOrEmpty(proxy) };
            if (handler.UseProxy) handler.Proxy = new WebProxy(proxy);
            try
            {
                using (var client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(10) })
                {
                    HttpResponseMessage res = form == null ? await client.GetAsync(url) : await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
                    if (!res.IsSuccessStatusCode) err = (int)res.StatusCode + " " + res.ReasonPhrase;
                    else data = await res.Content.ReadAsByteArrayAsync();
                }
            }
            catch (Exception e) { err = e.GetBaseException().Message; }
        }

        /// <summary>The transfer is waited for here, so a coroutine resumes on the frame after it started.</summary>
        public bool isDone { get { task.Wait(); return true; } }
        public string error { get { task.Wait(); return err; } }
        public byte[] bytes { get { task.Wait(); return data; } }
        public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); } }
        public ThreadPriority threadPriority { get; set; }

        public AssetBundle assetBundle
        {
            // The bundle gets only a name taken from the URL and none of the downloaded data,
            // whereas Unity's bundle holds the downloaded assets.
            get { return error != null ? null : new AssetBundle { name = Path.GetFileNameWithoutExtension(new Uri(url).AbsolutePath) }; }
        }

        /// <summary>Reads the picture's width and height from its PNG or JPEG header.</summary>
        public Texture2D texture
        {
            // Only the size is read and the texture gets no pixels, whereas Unity decodes the
            // image into the texture.
            get
            {
                byte[] b = bytes;
                if (b == null) return null;
                if (b.Length >= 24 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
                    return new Texture2D(Big(b, 16, 4), Big(b, 20, 4));
                for (int i = 2; b.Length > 1 && b[0] == 0xFF && b[1] == 0xD8 && i + 9 < b.Length;)
                {
                    if (b[i] != 0xFF) break;
                    byte marker = b[i + 1];
                    if (marker >= 0xC0 && marker <= 0xC3) return new Texture2D(Big(b, i + 7, 2), Big(b, i + 5, 2));
                    i += 2 + Big(b, i + 2, 2);
                }
                return new Texture2D(8, 8);
            }
        }
        static int Big(byte[] b, int at, int n) { int v = 0; for (int i = 0; i < n; i++) v = v << 8 | b[at + i]; return v; }

        public void Dispose() { }
    }
}
