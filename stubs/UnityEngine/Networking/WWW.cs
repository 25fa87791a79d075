// Stands in for the engine's WWW download: file:// URLs are read, http(s) only from this machine (loopback), others refused.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>Downloads a URL; a coroutine that yields it waits until isDone.</summary>
    public class WWW : CustomYieldInstruction
    {
        private readonly Task download;
        private byte[] data;
        private string failure;

        /// <summary>Starts the download: a file:// URL is read at once, a local http(s) URL is requested.</summary>
        public WWW(string url)
        {
            download = LocalHttp.Fetch(url, (bytes, error) =>
            {
                data = bytes;
                failure = error;
            });
        }

        /// <summary>True once the download has ended, well or not.</summary>
        public bool isDone
        {
            get { return download.IsCompleted; }
        }

        /// <summary>True while the download runs.</summary>
        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        /// <summary>Why the download failed, or null.</summary>
        public string error
        {
            get { return isDone ? failure : null; }
        }

        /// <summary>The bytes downloaded (empty until done or on failure).</summary>
        public byte[] bytes
        {
            get { return isDone && data != null ? data : new byte[0]; }
        }

        /// <summary>The bytes as UTF-8 text.</summary>
        public string text
        {
            get { return System.Text.Encoding.UTF8.GetString(bytes); }
        }

        /// <summary>A new texture of the downloaded image's size.</summary>
        public Texture2D texture
        {
            get
            {
                Texture2D result = new Texture2D(2, 2, TextureFormat.ARGB32, false);
                result.LoadImage(bytes);
                return result;
            }
        }
    }

    /// <summary>The one way out of the stand-in: files, and http(s) to loopback addresses only.</summary>
    internal static class LocalHttp
    {
        private static readonly HttpClient Client = new HttpClient();

        /// <summary>Reads url and reports the bytes or the error to done; the task ends after done ran.</summary>
        internal static Task Fetch(string url, Action<byte[], string> done)
        {
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                done(null, "Malformed URL: " + url);
                return Task.CompletedTask;
            }
            if (uri.IsFile)
            {
                try
                {
                    done(File.ReadAllBytes(uri.LocalPath), null);
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    done(null, "Couldn't open file " + uri.LocalPath);
                }
                return Task.CompletedTask;
            }
            return Send(uri, new HttpRequestMessage(HttpMethod.Get, uri), done);
        }

        /// <summary>Sends a request to a loopback address; any other host is refused without a connection.</summary>
        internal static async Task Send(Uri uri, HttpRequestMessage request, Action<byte[], string> done)
        {
            if ((uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps) || !uri.IsLoopback)
            {
                done(null, "Refused: only files and this machine are reached, not " + uri.GetLeftPart(UriPartial.Authority));
                return;
            }
            try
            {
                using (HttpResponseMessage response = await Client.SendAsync(request).ConfigureAwait(false))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    done(body, response.IsSuccessStatusCode ? null : (int) response.StatusCode + " " + response.ReasonPhrase);
                }
            }
            catch (HttpRequestException e)
            {
                done(null, e.Message);
            }
        }
    }
}
