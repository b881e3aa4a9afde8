// Stand-in for UnityEngine.WWW (Unity engine): a real download over HTTP(S) (or from a file:// URL)
// with System.Net.Http; a coroutine that yields it waits until the download ends.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient Client = new HttpClient();

        readonly Task<Response> _request;

        /// <summary>Starts downloading url at once.</summary>
        public WWW(string url)
        {
            _request = Task.Run(() => Fetch(OnThisMachine(url)));
        }

        /// <summary>The YouTube Data API host is served on this machine: YOUTUBE_API_BASE (default http://127.0.0.1:8765) takes its place.</summary>
        static string OnThisMachine(string url)
        {
            const string api = "https://www.googleapis.com/";
            if (!url.StartsWith(api, StringComparison.OrdinalIgnoreCase)) return url;
            string local = Environment.GetEnvironmentVariable("YOUTUBE_API_BASE");
            return (string.IsNullOrEmpty(local) ? "http://127.0.0.1:8765" : local.TrimEnd('/')) + "/" + url.Substring(api.Length);
        }

        public override bool keepWaiting { get { return !_request.IsCompleted; } }

        /// <summary>The body received (also on an HTTP error status); empty when nothing came. Waits for the end.</summary>
        public byte[] bytes { get { return _request.Result.Body; } }

        /// <summary>The body as UTF-8 text. Waits for the end.</summary>
        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        /// <summary>Null on success, else what went wrong (e.g. "404 Not Found"). Waits for the end.</summary>
        public string error { get { return _request.Result.Error; } }

        /// <summary>Puts the downloaded PNG or JPEG into tex, which takes the image's size.</summary>
        public void LoadImageIntoTexture(Texture2D tex)
        {
            tex.LoadImage(bytes);
        }

        static async Task<Response> Fetch(string url)
        {
            try
            {
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                    return new Response { Body = File.ReadAllBytes(new Uri(url).LocalPath) };
                using (HttpResponseMessage reply = await Client.GetAsync(url))
                {
                    Response response = new Response { Body = await reply.Content.ReadAsByteArrayAsync() };
                    if (!reply.IsSuccessStatusCode)
                        response.Error = (int)reply.StatusCode + " " + reply.ReasonPhrase;
                    return response;
                }
            }
            catch (Exception e)
            {
                return new Response { Body = new byte[0], Error = e.Message };
            }
        }

        sealed class Response
        {
            public byte[] Body;
            public string Error;
        }
    }
}
