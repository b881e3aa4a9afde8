// Stand-in for UnityEngine.Handheld (Unity engine): the device's full-screen movie player; it records
// what it was asked to play and shows nothing.
namespace UnityEngine
{
    public enum FullScreenMovieControlMode
    {
        Full,
        Minimal,
        CancelOnInput,
        Hidden
    }

    public enum FullScreenMovieScalingMode
    {
        None,
        AspectFit,
        AspectFill,
        Fill
    }

    public static class Handheld
    {
        /// <summary>The path or URL of the last movie asked for; null before any.</summary>
        public static string lastMoviePlayed { get; private set; }

        /// <summary>Returns at once, as if the movie had been watched to its end.</summary>
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            lastMoviePlayed = path;
            return true;
        }
    }
}
