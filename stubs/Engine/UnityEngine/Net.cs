// Stand-in for Unity's WWW and WWWForm: real HTTP (GET, and POST of fields and files), kept on this
// machine. Loopback addresses are asked directly; names under the reserved test domains (.example,
// .test, .invalid, .localhost), such as the game's server name, go through the proxy that the
// standard http_proxy setting names, which must itself be on this machine; every other host, and
// those names without the setting, fail as a network error and nothing is sent. The Facebook Graph's
// picture requests are answered by the Facebook stand-in.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using Engine;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> FFields = new List<KeyValuePair<string, string>>();
        internal readonly List<(string Field, byte[] Data, string File, string Mime)> FFiles = new List<(string, byte[], string, string)>();

        public void AddField(string fieldName, string value) { FFields.Add(new KeyValuePair<string, string>(fieldName, value)); }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            FFiles.Add((fieldName, contents, fileName, mimeType));
        }

        internal HttpContent Content()
        {
            if (FFiles.Count == 0) return new FormUrlEncodedContent(FFields);
            MultipartFormDataContent m = new MultipartFormDataContent();
            foreach (var f in FFields) m.Add(new StringContent(f.Value), f.Key);
            foreach (var f in FFiles)
            {
                ByteArrayContent c = new ByteArrayContent(f.Data);
                c.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(f.Mime);
                m.Add(c, f.Field, f.File);
            }
            return m;
        }
    }

    /// <summary>The request is made when the WWW is created; a coroutine that yields it resumes in the next frame.</summary>
    public class WWW
    {
        static readonly string[] Test_Domains = { ".example", ".test", ".invalid", ".localhost" };
        internal bool isDone { get; private set; }
        public string error { get; private set; }
        public byte[] bytes { get; private set; } = new byte[0];
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }

        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(2, 2, TextureFormat.ARGB32, false);
                t.LoadImage(bytes);
                return t;
            }
        }

        public WWW(string url) : this(url, null) { }

        /// <summary>Lets go of the answer's bytes.</summary>
        public void Dispose() { bytes = new byte[0]; }

        public WWW(string url, WWWForm form)
        {
            try { Fetch(url, form); }
            catch (Exception e) when (e is HttpRequestException || e is System.Threading.Tasks.TaskCanceledException || e is UriFormatException || e is InvalidOperationException)
            {
                error = "Cannot connect to destination host";
            }
            isDone = true;
        }

        void Fetch(string url, WWWForm form)
        {
            Uri uri = new Uri(url);
            if (uri.Host == "graph.facebook.com")
            {
                string answer = Facebook.Unity.FB.Picture(uri);
                if (answer == null) error = "404 Not Found";
                else bytes = System.Text.Encoding.UTF8.GetBytes(answer);
                return;
            }
            HttpClientHandler handler = new HttpClientHandler { UseProxy = false };
            if (!uri.IsLoopback)
            {
                string proxy = Environment.GetEnvironmentVariable("http_proxy");
                bool test_name = Array.Exists(Test_Domains, d => uri.Host.EndsWith(d, StringComparison.OrdinalIgnoreCase));
                if (!test_name || string.IsNullOrEmpty(proxy) || !new Uri(proxy).IsLoopback)
                {
                    error = "Cannot resolve destination host";
                    return;
                }
                handler.UseProxy = true;
                handler.Proxy = new WebProxy(proxy);
            }
            using HttpClient client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(30) };
            HttpResponseMessage response = form == null
                ? client.GetAsync(uri).GetAwaiter().GetResult()
                : client.PostAsync(uri, form.Content()).GetAwaiter().GetResult();
            bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
            if (!response.IsSuccessStatusCode) error = string.Format("{0} {1}", (int)response.StatusCode, response.ReasonPhrase);
        }
    }
}
