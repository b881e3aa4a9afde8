using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using Example;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// Starts the game for a test the way the example does: a fresh engine, a fresh save folder,
    /// the game's statics as a new process has them, then GameScene.Build() and frames.
    /// </summary>
    public static class TestGame
    {
        /// <summary>The save folder of the last Start.</summary>
        public static string SaveDir { get; private set; }

        /// <summary>Builds the scene with saves in saveDir (null: a new empty folder), runs frames and returns the World.</summary>
        public static World Start(string saveDir = null, int frames = 10)
        {
            WaitForBackup();
            Engine.Reset();
            ResetGameStatics();
            SaveDir = saveDir ?? NewSaveDir();
            Directory.CreateDirectory(SaveDir);
            Application.SetPersistentDataPath(SaveDir);
            // Every start rolls the same numbers, whatever ran before: the world's layout, the
            // creatures' walks and the game's chances come out alike in every run.
            UnityEngine.Random.InitState(1);
            World world = GameScene.Build();
            Frames(frames);
            return world;
        }

        /// <summary>
        /// Runs n more frames. A backup the frames began is waited for, so that what the test then does to the
        /// world does not race the thread that serializes it (a torn backup would be loaded at the next start).
        /// </summary>
        public static void Frames(int n)
        {
            Engine.Run(n);
            WaitForBackup();
        }

        /// <summary>Runs the frames that make up the given seconds of game time.</summary>
        public static void Seconds(float seconds)
        {
            Frames(Mathf.CeilToInt(seconds / Engine.FrameDeltaTime));
        }

        /// <summary>
        /// Whether a finger at the screen point reaches the world object: no HUD element is over it (the first UI hit is
        /// the world's input catcher) and the object is the first thing the ray meets.
        /// </summary>
        public static bool Reaches(Vector2 at, Transform target)
        {
            var hits = new List<UnityEngine.EventSystems.RaycastResult>();
            UnityEngine.EventSystems.EventSystem.current.RaycastAll(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current) { position = at }, hits);
            return hits.Count > 1 && hits[0].gameObject.GetComponent<Selrivia.Input.InputManager>() != null && hits[1].gameObject.transform == target;
        }

        /// <summary>Waits for the backup save the game writes on a background thread, if one is running.</summary>
        public static void WaitForBackup()
        {
            FieldInfo field = typeof(SaveController).GetField("_workingThread", BindingFlags.Static | BindingFlags.NonPublic);
            Thread thread = (Thread)field.GetValue(null);
            if (thread != null) thread.Join(10000);
        }

        /// <summary>An empty folder under the temp folder.</summary>
        public static string NewSaveDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        // The game keeps its singletons, event buses and dialog stack in statics. Each is put back as a new
        // process has it: the values its initializers gave (taken once), with singletons cleared and the
        // game's own objects and collections made anew, so nothing one start left behind reaches the next.
        static Dictionary<FieldInfo, object> s_Initial;

        public static void ResetGameStatics()
        {
            // A backup still being written would move its file into the next test's folder.
            WaitForBackup();
            const BindingFlags statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            Assembly game = typeof(World).Assembly;
            if (s_Initial == null)
            {
                s_Initial = new Dictionary<FieldInfo, object>();
                foreach (Type type in game.GetTypes())
                {
                    if (type.ContainsGenericParameters) continue;
                    RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                    foreach (FieldInfo f in type.GetFields(statics))
                        if (!f.IsLiteral && !f.IsInitOnly) s_Initial[f] = f.GetValue(null);
                }
            }
            foreach (KeyValuePair<FieldInfo, object> entry in s_Initial)
            {
                FieldInfo f = entry.Key;
                object value = entry.Value;
                if (value == null || value is UnityEngine.Object || f.FieldType == f.DeclaringType) value = f.FieldType.IsValueType ? value : null;
                else if ((value is ICollection || value.GetType().Assembly == game) && value.GetType().GetConstructor(Type.EmptyTypes) != null)
                    value = Activator.CreateInstance(value.GetType());
                f.SetValue(null, value);
            }
        }
    }
}
