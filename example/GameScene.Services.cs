using UnityEngine;
using YouTubeServer;

namespace Example
{
    public static partial class GameScene
    {
        /// <summary>
        /// The scene's services: the LocalizationManager (reads StreamingAssets/Localization.csv for the
        /// UILocalizer labels), the LocalyticsManager (analytics) and the YoutubeManager the videos dialog
        /// loads its playlist with. The Translator needs no scene object. The YouTube Data API is answered
        /// on this machine: unless YOUTUBE_API_BASE names a server, one is started on 127.0.0.1 for the process.
        /// </summary>
        static void BuildServices()
        {
            LocalYouTubeServer.EnsureRunning();

            new GameObject("LocalizationManager").AddComponent<LocalizationManager>();
            new GameObject("LocalyticsManager").AddComponent<LocalyticsManager>();

            var youtube = new GameObject("TheaterManager").AddComponent<YoutubeManager>();
            youtube._appID = "local-api-key";
            youtube._maxResults = 10;
            youtube._LoadTimeout = 20f;
            youtube._videoQuality = YoutubeManager.VideoQuality.HD;
            youtube._thumbQuality._quality = YoutubeManager.ThumbQuality.Quality.STANDARD;
        }
    }
}
