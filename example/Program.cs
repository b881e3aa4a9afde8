using System;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The host's part of the game: Unity would load the scene and drive the frames. This builds
    /// the scene's objects, runs the frame loop, and leaves the game as a player would, so it saves.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int frames = args.Length > 0 ? int.Parse(args[0]) : 120;

            GameScene.Build();
            Engine.Run(frames);
            Engine.Quit();

            return Engine.LastException == null ? 0 : 1;
        }
    }
}
