using System;
using System.IO;
using Torvotor.Guitar;
using Torvotor.Scenes;
using TouchScript;
using UnityEngine;
using Xunit;

namespace Torvotor.Tests
{
    /// <summary>
    /// The game started once in the test process, for the tests that read the engine's state (mixer levels and the
    /// like) rather than printed lines. The engine is static, so these tests share one collection and run in turn.
    /// </summary>
    public class GameFixture : IDisposable
    {
        /// <summary>
        /// A prefs file unique to this process's fixture, deleted on Dispose.
        /// </summary>
        public readonly string Prefs = Path.Combine(Path.GetTempPath(), "guitar-game-" + Guid.NewGuid().ToString("N") + ".xml");

        public GameFixture()
        {
            // Set before the game starts, so everything it loads and saves goes to this file.
            Engine.PlayerPrefsPath = Prefs;
            // Scenes are registered before the manager is first reached, and the engine then runs
            // for a second so start-up has settled.
            ModeScenes.Register();
            GameManager manager = GameManager.Instance;
            Engine.Run(1f);
        }

        /// <summary>
        /// Puts a finger (the first unless told) on the centre of an object's collider (a path from a scene root) or on a world point.
        /// </summary>
        public void Press(string path, int finger = 0)
        {
            // The path must hold a slash: with none, IndexOf gives -1 and Substring throws.
            int slash = path.IndexOf('/');
            foreach (GameObject root in Engine.RootObjects)
            {
                // Every root of that name is pressed; with none, nothing is pressed.
                if (root.name == path.Substring(0, slash))
                {
                    Press(root.transform.Find(path.Substring(slash + 1)).GetComponent<Collider2D>().bounds.center, finger);
                }
            }
        }

        public void Press(Vector2 point, int finger = 0)
        {
            // Touches take screen points, so world points go through the main camera; one step
            // lets the game see the touch before the next call.
            TouchInput.Begin(finger, Camera.main.WorldToScreenPoint(point));
            Engine.Step();
        }

        public void Move(Vector2 point, int finger = 0)
        {
            TouchInput.Move(finger, Camera.main.WorldToScreenPoint(point));
            Engine.Step();
        }

        public void Release(int finger = 0)
        {
            TouchInput.End(finger);
            Engine.Step();
        }

        public void Dispose()
        {
            File.Delete(Prefs);
        }
    }

    /// <summary>
    /// Every test in the "Engine" collection shares one GameFixture, and xUnit runs them one at a
    /// time.
    /// </summary>
    [CollectionDefinition("Engine")]
    public class EngineCollection : ICollectionFixture<GameFixture>
    {
    }
}
