// Stand-in for the Unity engine: WWW, WWWForm and AssetBundle. WWW really downloads with HttpClient in the
// background, through the proxy named by http_proxy (https_proxy for https) read when the request starts;
// "file://" URLs read the local file. Asset bundles hold no assets: LoadAsset gives a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        private static int inFlight;
        private readonly CancellationTokenSource cancel = new CancellationTokenSource();
        private volatile bool done;
        private byte[] data = new byte[0];
        private string failure;
        private AssetBundle bundle;

        internal static int InFlight { get { return Volatile.Read(ref inFlight); } }

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
        {
        }

        /// <summary>POST when postData is given, else GET.</summary>
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            Interlocked.Increment(ref inFlight);
            Task.Run(() => Fetch(postData, headers));
        }

        public string url { get; private set; }
        public bool isDone { get { return done; } }
        /// <summary>
        /// Stays 0 until the request ends and is 1 after it, unlike Unity, where progress rises
        /// through the download.
        /// </summary>
        public float progress { get { return done ? 1f : 0f; } }
        /// <summary>null after a 2xx answer, else e.g. "404 Not Found" or the failure's message.</summary>
        public string error { get { return done ? failure : null; } }
        public byte[] bytes { get { return done ? data : new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        public AssetBundle assetBundle
        {
            get
            {
                if (bundle == null && done && failure == null)
                    bundle = new AssetBundle { name = Path.GetFileNameWithoutExtension(url.Split('?')[0]) };
                return bundle;
            }
        }

        public void LoadImageIntoTexture(Texture2D tex)
        {
            tex.LoadImage(bytes);
        }

        public void Dispose()
        {
            if (!done) cancel.Cancel();
        }

        private async Task Fetch(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    string path = Uri.UnescapeDataString(url.Substring(7)).TrimStart('/');
                    data = File.ReadAllBytes(Path.DirectorySeparatorChar == '/' ? "/" + path : path);
                    return;
                }
                var handler = new HttpClientHandler { UseProxy = false };
                string proxy = url.StartsWith("https:", StringComparison.OrdinalIgnoreCase)
                    ? Environment.GetEnvironmentVariable("https_proxy") ?? Environment.GetEnvironmentVariable("HTTPS_PROXY")
                    : Environment.GetEnvironmentVariable("http_proxy") ?? Environment.GetEnvironmentVariable("HTTP_PROXY");
                if (!string.IsNullOrEmpty(proxy))
                {
                    handler.Proxy = new WebProxy(proxy.Contains("://") ? proxy : "http://" + proxy);
                    handler.UseProxy = true;
                }
                using (var client = new HttpClient(handler))
                using (var request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url))
                {
                    if (postData != null)
                    {
                        request.Content = new ByteArrayContent(postData);
                        request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                    }
                    if (headers != null)
                    {
                        foreach (var h in headers)
                        {
                            if (request.Content != null && h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                            {
                                request.Content.Headers.Remove(h.Key);
                                request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                            }
                            else
                            {
                                request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                            }
                        }
                    }
                    using (HttpResponseMessage response = await client.SendAsync(request, cancel.Token))
                    {
                        data = await response.Content.ReadAsByteArrayAsync(cancel.Token);
                        if (!response.IsSuccessStatusCode)
                            failure = (int)response.StatusCode + " " + (response.ReasonPhrase ?? response.StatusCode.ToString());
                    }
                }
            }
            catch (Exception e)
            {
                failure = e.GetBaseException().Message;
            }
            finally
            {
                done = true;
                Interlocked.Decrement(ref inFlight);
            }
        }
    }

    public class WWWForm
    {
        private readonly StringBuilder fields = new StringBuilder();

        public void AddField(string fieldName, string value)
        {
            if (fields.Length > 0) fields.Append('&');
            fields.Append(WebUtility.UrlEncode(fieldName)).Append('=').Append(WebUtility.UrlEncode(value ?? ""));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        /// <summary>The fields, url-encoded.</summary>
        public byte[] data { get { return Encoding.UTF8.GetBytes(fields.ToString()); } }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }
    }

    public class AssetBundle : Object
    {
        /// <summary>A blank placeholder named after the asset's file name: a Texture2D for an image file
        /// (.png, .jpg, .jpeg, .tga, .psd), an AudioClip for a sound (.mp3, .wav, .ogg), else a GameObject (a prefab).</summary>
        public Object LoadAsset(string name)
        {
            // Never gives null in this stub, since any name yields a placeholder, unlike Unity,
            // where a name not in the bundle gives null.
            string ext = Path.GetExtension(name).ToLowerInvariant();
            Object asset;
            if (Array.IndexOf(new[] { ".png", ".jpg", ".jpeg", ".tga", ".psd" }, ext) >= 0) asset = new Texture2D(1, 1);
            else if (Array.IndexOf(new[] { ".mp3", ".wav", ".ogg" }, ext) >= 0) asset = new AudioClip();
            else asset = new GameObject(Path.GetFileNameWithoutExtension(name), false);
            asset.name = Path.GetFileNameWithoutExtension(name);
            return asset;
        }

        /// <summary>
        /// Does nothing in this stub, unlike Unity, which frees the bundle's data and, when the
        /// argument is true, also destroys the objects loaded from it.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
        }
    }
}
