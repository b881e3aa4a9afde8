using System;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Builds, in code, the objects the game's scene holds. Each part of the game adds its scene
    /// objects in its own file of this class.
    /// </summary>
    public static partial class GameScene
    {
        public static World Build()
        {
            World world = null;

            Engine.BuildScene(() =>
            {
                BuildAudio();
                BuildUserInterface();
                BuildDevices();
                BuildServices();
                BuildConstellations();
                world = BuildWorld();
            });

            return world;
        }
    }
}
