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

            // The world comes first, so its Update (which starts the session on the first frame) runs
            // before the other scripts', as the game's script order has it.
            Engine.BuildScene(() =>
            {
                world = BuildWorld();
                BuildAudio();
                BuildUserInterface();
                BuildDevices();
                BuildServices();
                BuildConstellations();
            });

            return world;
        }
    }
}
