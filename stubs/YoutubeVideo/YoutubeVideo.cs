// Stand-in for the YouTube video-URL plug-in (YoutubeVideo): gives the URL of the video at this machine's local video server (YOUTUBE_API_BASE) instead of resolving YouTube's stream.
using System;

public class YoutubeVideo
{
    /// <summary>Environment variable holding the local server's base URL, as WWW reads it.</summary>
    public const string BaseUrlVariable = "YOUTUBE_API_BASE";

    public const string DefaultBaseUrl = "http://127.0.0.1:8765";

    /// <summary>
    /// The playable URL of the video: base + "/videos/" + id + "?quality=" + quality, e.g.
    /// http://127.0.0.1:8765/videos/abc123?quality=720.
    /// </summary>
    public string RequestVideo(string videoId, int quality)
    {
        string baseUrl = Environment.GetEnvironmentVariable(BaseUrlVariable);
        if (string.IsNullOrEmpty(baseUrl))
        {
            baseUrl = DefaultBaseUrl;
        }
        return baseUrl.TrimEnd('/') + "/videos/" + Uri.EscapeDataString(videoId) + "?quality=" + quality;
    }
}
