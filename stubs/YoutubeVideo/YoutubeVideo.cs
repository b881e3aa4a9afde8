// Stand-in for the YouTube video-URL plug-in (YoutubeVideo): gives the URL of a video at this machine's local video server instead of resolving YouTube's stream.
using System;

public class YoutubeVideo
{
    /// <summary>Environment variable holding the server's base URL (ending in '/').</summary>
    public const string BaseUrlVariable = "YOUTUBE_VIDEO_BASE";

    public const string DefaultBaseUrl = "http://127.0.0.1:8765/videos/";

    /// <summary>
    /// The playable URL of the video: base + id + "?quality=" + quality, e.g.
    /// http://127.0.0.1:8765/videos/abc123?quality=720.
    /// </summary>
    public string RequestVideo(string videoId, int quality)
    {
        string baseUrl = Environment.GetEnvironmentVariable(BaseUrlVariable);
        if (string.IsNullOrEmpty(baseUrl))
        {
            baseUrl = DefaultBaseUrl;
        }
        return baseUrl + Uri.EscapeDataString(videoId) + "?quality=" + quality;
    }
}
