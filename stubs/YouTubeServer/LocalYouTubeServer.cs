// Local replacement for the YouTube Data API v3 server (it can't be had here): an HTTP server on 127.0.0.1 that answers
// the playlistItems, videos and search requests the game makes from a small video list of its own, and serves blank
// thumbnails and blank video files. WWW sends the game's googleapis.com requests to YOUTUBE_API_BASE.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace YouTubeServer
{
    /// <summary>
    /// Answers YouTube Data API style requests on a loopback HttpListener. A background thread
    /// accepts each request and hands it to the thread pool, where Answer records its path and
    /// query in Requests. Answer then routes by path to playlistItems, videos or search JSON, a
    /// blank PNG thumbnail, or a blank MP4 header. EnsureRunning keeps one process-wide server
    /// under a lock and points YOUTUBE_API_BASE at it, and disposing that server clears both. Every
    /// listed playlist id holds the same four fixed videos.
    /// </summary>
    public sealed class LocalYouTubeServer : IDisposable
    {
        /// <summary>The setting: the base URL (scheme, host, port) that stands for https://www.googleapis.com.</summary>
        public const string BaseVariable = "YOUTUBE_API_BASE";
        public const string DefaultBase = "http://127.0.0.1:8765";

        /// <summary>The videos of the channel: id, title, description. Titles with "Ep#" are episodes, the rest clips.</summary>
        public static readonly string[][] Videos =
        {
            new[] { "mg-ep1", "Ep#1 The First Treasure", "The Little Dreamer brings a treasure to the moon." },
            new[] { "mg-ep2", "Ep#2 The Big Bad", "A Big Bad comes to the moon." },
            new[] { "mg-clip1", "Ralratec Song", "The Ralratecs sing." },
            new[] { "mg-clip2", "Chicken Plant Surprise", "What will the Chicken Plant give?" },
        };

        /// <summary>Playlist ids (one per language column of the game's copy) that hold every video.</summary>
        public static readonly string[] Playlists =
        {
            "PLmoongarden_English", "PLmoongarden_French", "PLmoongarden_LatinAmericanSpanish", "PLmoongarden_EuropeanSpanish",
            "PLmoongarden_German", "PLmoongarden_Russian", "PLmoongarden_Italian", "PLmoongarden_ChineseTraditional",
            "PLmoongarden_Korean", "PLmoongarden_Portuguese",
        };

        static readonly object s_SharedLock = new object();
        static LocalYouTubeServer s_Shared;

        readonly HttpListener _listener = new HttpListener();

        /// <summary>Requests served so far (path and query), oldest first.</summary>
        public readonly List<string> Requests = new List<string>();

        /// <summary>http://127.0.0.1:port, without a trailing slash.</summary>
        public string BaseUrl { get; private set; }

        /// <summary>Listens on 127.0.0.1 at port (0: a free one) until disposed or the process ends.</summary>
        public LocalYouTubeServer(int port = 0)
        {
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            BaseUrl = "http://127.0.0.1:" + port;
            _listener.Prefixes.Add(BaseUrl + "/");
            _listener.Start();
            new Thread(Serve) { IsBackground = true, Name = "LocalYouTubeServer" }.Start();
        }

        /// <summary>
        /// For the host: unless YOUTUBE_API_BASE already names a server, starts one for the whole process on a free
        /// port and points YOUTUBE_API_BASE at it. Returns the process's server (null when the setting was given).
        /// </summary>
        public static LocalYouTubeServer EnsureRunning()
        {
            lock (s_SharedLock)
            {
                if (s_Shared == null && string.IsNullOrEmpty(Environment.GetEnvironmentVariable(BaseVariable)))
                {
                    s_Shared = new LocalYouTubeServer();
                    Environment.SetEnvironmentVariable(BaseVariable, s_Shared.BaseUrl);
                }
                return s_Shared;
            }
        }

        public void Dispose()
        {
            lock (s_SharedLock)
            {
                if (s_Shared == this)
                {
                    s_Shared = null;
                    Environment.SetEnvironmentVariable(BaseVariable, null);
                }
            }
            _listener.Close();
        }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (Exception) { return; } // closed
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        void Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            lock (Requests) Requests.Add(request.Url.PathAndQuery);
            int status = 200;
            string type = "application/json; charset=UTF-8";
            byte[] body;
            string path = request.Url.AbsolutePath;
            try
            {
                if (path == "/youtube/v3/playlistItems")
                    body = Json(PlaylistItems(request, out status));
                else if (path == "/youtube/v3/videos")
                    body = Json(VideoList(request, out status));
                else if (path == "/youtube/v3/search")
                    body = Json(Search(request, out status));
                else if (path.StartsWith("/thumbs/") && path.EndsWith(".png"))
                {
                    type = "image/png";
                    body = Thumbnail(Path.GetFileNameWithoutExtension(path));
                }
                else if (path.StartsWith("/videos/") && Find(path.Substring("/videos/".Length)) != null)
                {
                    type = "video/mp4";
                    body = BlankMovie();
                }
                else
                    body = Json(Error(status = 404, "notFound", "Not Found"));
            }
            catch (Exception e)
            {
                body = Json(Error(status = 500, "backendError", e.Message));
            }
            try
            {
                context.Response.StatusCode = status;
                context.Response.ContentType = type;
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
            catch (Exception) { } // the client went away
        }

        // GET playlistItems?part=snippet,id&playlistId=..&key=..&maxResults=..
        JObject PlaylistItems(HttpListenerRequest request, out int status)
        {
            status = 200;
            // Any non-empty key is accepted, whereas the real API rejects a key it does not know.
            if (string.IsNullOrEmpty(request.QueryString["key"]))
                return Error(status = 403, "forbidden", "The request is missing a valid API key.");
            if (Array.IndexOf(Playlists, request.QueryString["playlistId"]) < 0)
                return Error(status = 404, "playlistNotFound", "The playlist identified with the request's playlistId parameter cannot be found.");
            JArray items = new JArray();
            for (int i = 0; i < Videos.Length && i < MaxResults(request); i++)
            {
                JObject snippet = Snippet(Videos[i]);
                snippet["playlistId"] = request.QueryString["playlistId"];
                snippet["position"] = i;
                snippet["resourceId"] = new JObject { ["kind"] = "youtube#video", ["videoId"] = Videos[i][0] };
                items.Add(new JObject { ["kind"] = "youtube#playlistItem", ["id"] = "item-" + Videos[i][0], ["snippet"] = snippet });
            }
            // No nextPageToken is ever returned, so videos past maxResults cannot be reached,
            // unlike the real API, which pages through a playlist with that token.
            return List("youtube#playlistItemListResponse", items, Videos.Length);
        }

        // GET videos?key=..&part=contentDetails,statistics&id=..
        JObject VideoList(HttpListenerRequest request, out int status)
        {
            status = 200;
            if (string.IsNullOrEmpty(request.QueryString["key"]))
                return Error(status = 403, "forbidden", "The request is missing a valid API key.");
            JArray items = new JArray();
            foreach (string id in (request.QueryString["id"] ?? string.Empty).Split(','))
            {
                if (Find(id) == null) continue;
                // Every known id gets the same fixed duration, definition and zero counts rather
                // than each video's own values. Unknown ids are dropped, as the real API drops
                // them.
                items.Add(new JObject
                {
                    ["kind"] = "youtube#video",
                    ["id"] = id,
                    ["contentDetails"] = new JObject { ["duration"] = "PT11M", ["definition"] = "hd" },
                    ["statistics"] = new JObject { ["viewCount"] = "0", ["likeCount"] = "0" },
                });
            }
            return List("youtube#videoListResponse", items, items.Count);
        }

        // GET search?q=..&part=snippet,id&maxResults=..&type=video[&channelId=..]: videos whose title holds q.
        JObject Search(HttpListenerRequest request, out int status)
        {
            // Unlike the real API, a request without a key is still answered here, and type and
            // channelId are ignored. q is matched only as a case-insensitive substring of the
            // title.
            status = 200;
            string q = request.QueryString["q"] ?? string.Empty;
            JArray items = new JArray();
            foreach (string[] video in Videos)
            {
                if (items.Count >= MaxResults(request)) break;
                if (video[1].IndexOf(q, StringComparison.OrdinalIgnoreCase) < 0) continue;
                items.Add(new JObject
                {
                    ["kind"] = "youtube#searchResult",
                    ["id"] = new JObject { ["kind"] = "youtube#video", ["videoId"] = video[0] },
                    ["snippet"] = Snippet(video),
                });
            }
            return List("youtube#searchListResponse", items, items.Count);
        }

        JObject Snippet(string[] video)
        {
            JObject thumbnails = new JObject();
            foreach (string[] size in ThumbSizes)
            {
                thumbnails[size[0]] = new JObject
                {
                    ["url"] = BaseUrl + "/thumbs/" + video[0] + "-" + size[0] + ".png",
                    ["width"] = int.Parse(size[1]),
                    ["height"] = int.Parse(size[2]),
                };
            }
            // publishedAt is one fixed time for every video, and the thumbnail URLs point at this
            // server rather than at YouTube's image host.
            return new JObject
            {
                ["publishedAt"] = "2017-09-01T00:00:00Z",
                ["title"] = video[1],
                ["description"] = video[2],
                ["thumbnails"] = thumbnails,
            };
        }

        static readonly string[][] ThumbSizes =
        {
            new[] { "default", "120", "90" }, new[] { "medium", "320", "180" }, new[] { "high", "480", "360" },
            new[] { "standard", "640", "480" }, new[] { "maxres", "1280", "720" },
        };

        /// <summary>maxResults as the API takes it: 5 when absent, at most 50.</summary>
        static int MaxResults(HttpListenerRequest request)
        {
            int n;
            return int.TryParse(request.QueryString["maxResults"], out n) ? Math.Max(0, Math.Min(n, 50)) : 5;
        }

        static string[] Find(string id)
        {
            foreach (string[] video in Videos)
                if (video[0] == id) return video;
            return null;
        }

        static JObject List(string kind, JArray items, int total)
        {
            return new JObject
            {
                ["kind"] = kind,
                ["pageInfo"] = new JObject { ["totalResults"] = total, ["resultsPerPage"] = items.Count },
                ["items"] = items,
            };
        }

        static JObject Error(int code, string reason, string message)
        {
            JArray errors = new JArray { new JObject { ["domain"] = "youtube", ["reason"] = reason, ["message"] = message } };
            return new JObject { ["error"] = new JObject { ["code"] = code, ["message"] = message, ["errors"] = errors } };
        }

        static byte[] Json(JObject json)
        {
            return Encoding.UTF8.GetBytes(json.ToString(Newtonsoft.Json.Formatting.None));
        }

        /// <summary>A blank (black) PNG of the size named by "videoId-quality"; 120x90 for an unknown quality.</summary>
        static byte[] Thumbnail(string name)
        {
            int width = 120, height = 90;
            foreach (string[] size in ThumbSizes)
            {
                if (name.EndsWith("-" + size[0]))
                {
                    width = int.Parse(size[1]);
                    height = int.Parse(size[2]);
                }
            }
            // Rows of a 1-bit grey image: a filter byte and zeros.
            byte[] raw = new byte[height * (1 + (width + 7) / 8)];
            MemoryStream pixels = new MemoryStream();
            using (ZLibStream z = new ZLibStream(pixels, CompressionLevel.Optimal, true))
                z.Write(raw, 0, raw.Length);

            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 }, 0, 8);
            byte[] header = new byte[13];
            BigEndian(header, 0, width);
            BigEndian(header, 4, height);
            header[8] = 1; // bit depth; colour type 0 (grey), compression, filter and interlace 0
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(MemoryStream png, string type, byte[] data)
        {
            byte[] head = new byte[8];
            BigEndian(head, 0, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            png.Write(head, 0, 8);
            png.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= i < 8 ? head[i] : data[i - 8];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            byte[] tail = new byte[4];
            BigEndian(tail, 0, (int)~crc);
            png.Write(tail, 0, 4);
        }

        static void BigEndian(byte[] buffer, int at, int value)
        {
            buffer[at] = (byte)(value >> 24);
            buffer[at + 1] = (byte)(value >> 16);
            buffer[at + 2] = (byte)(value >> 8);
            buffer[at + 3] = (byte)value;
        }

        /// <summary>A blank movie: an MP4 file type box and nothing to play.</summary>
        static byte[] BlankMovie()
        {
            return new byte[] { 0, 0, 0, 20, (byte)'f', (byte)'t', (byte)'y', (byte)'p', (byte)'i', (byte)'s', (byte)'o', (byte)'m', 0, 0, 2, 0, (byte)'m', (byte)'p', (byte)'4', (byte)'1' };
        }
    }
}
