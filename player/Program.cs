// The host: starts the stand-in engine with the game's scenes and prefabs, starts the game and plays it by typed
// commands, printing what a person would see and hear (design.md §6).
using System;
using System.Globalization;
using Torvotor.Guitar;
using Torvotor.Scenes;
using TouchScript;
using UnityEngine;
using UnityEngine.UI;

namespace Torvotor.Player
{
    /// <summary>
    /// Reads commands from standard input, one per line, and turns each into touches, key presses
    /// or engine time. Every piece of work goes through Run, so a command that throws prints its
    /// exception and the loop goes on to the next line.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Every touch command uses this one finger id, so a touch begun by "press" is continued by
        /// "move" and ended by "release" across separate lines.
        /// </summary>
        const int Finger = 0;
        /// <summary>
        /// A drag moves in this many equal steps, one engine step each; e.g. a drag from 0 0 to 6 0
        /// advances 0.5 world units per step.
        /// </summary>
        const int StepsPerDrag = 12;
        // texts shrunk below this (a closed panel scaled down to nothing) are not visible
        const float MinimumVisibleScale = 0.05f;

        public static int Main(string[] args)
        {
            // Scans for "--prefs PATH" pairs; stopping one short of the end means a trailing
            // "--prefs" with no value is ignored, and a repeated one takes the last path.
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--prefs")
                {
                    Engine.PlayerPrefsPath = args[i + 1];
                }
            }
            // Each log line is prefixed with game time to three decimals in the invariant culture,
            // so the output does not change with the machine's locale.
            Engine.Logged += delegate(string line) { Console.WriteLine(Time.time.ToString("0.000", CultureInfo.InvariantCulture) + " " + line); };
            // The scenes are registered before the game manager exists, because its Start loads a
            // mode scene by name.
            ModeScenes.Register();
            // Reading Instance creates the game manager. The second Run then advances one second
            // of game time, so the first scene is loaded before any command is read.
            Run(delegate { GameManager manager = GameManager.Instance; });
            Run(delegate { Engine.Run(1f); });

            string line;
            // The loop ends on a quit request from the game, at the end of input (ReadLine returns
            // null), or on "quit". The quit request is checked before reading.
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                // Empty entries are dropped, so repeated spaces are harmless. Blank lines and
                // lines starting with "#" are skipped without being echoed.
                string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0 || words[0].StartsWith("#"))
                {
                    continue;
                }
                if (words[0] == "quit")
                {
                    break;
                }
                // Echoes the trimmed command before its output, so a transcript shows which
                // command caused what.
                Console.WriteLine("> " + line.Trim());
                Run(delegate { Command(words); });
            }
            // Shutdown also runs through Run, so a failure there is printed and Main still returns
            // 0.
            Run(Engine.Shutdown);
            return 0;
        }

        /// <summary>
        /// Runs a piece of the game, reporting what goes wrong instead of stopping.
        /// </summary>
        static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception exception)
            {
                Console.WriteLine("error: " + exception);
            }
        }

        /// <summary>
        /// Parses the numbers once, then the case guards pick the command by word and argument
        /// count. "move 1 2" moves, while "move 1" and "move a b" fall to default, since a null
        /// numbers makes numbers?.Length null.
        /// </summary>
        static void Command(string[] words)
        {
            float[] numbers = Numbers(words);
            Vector2 point;
            switch (words[0])
            {
                // Holds the touch for 0.1 s of game time, then runs 0.1 s more after the release
                // so the game can react.
                case "tap" when words.Length >= 2:
                    if (At(words, numbers, out point))
                    {
                        TouchInput.Begin(Finger, point);
                        Engine.Run(0.1f);
                        TouchInput.End(Finger);
                        Engine.Run(0.1f);
                    }
                    break;
                // Takes only one step and leaves the finger down for a later move or release.
                case "press" when words.Length >= 2:
                    if (At(words, numbers, out point))
                    {
                        TouchInput.Begin(Finger, point);
                        Engine.Step();
                    }
                    break;
                case "move" when numbers?.Length == 2:
                    TouchInput.Move(Finger, ScreenPoint(numbers[0], numbers[1]));
                    Engine.Step();
                    break;
                case "release" when words.Length == 1:
                    TouchInput.End(Finger);
                    Engine.Step();
                    break;
                // Interpolates with t = i/12, so the last step lands exactly on the end point;
                // e.g. "drag 0 0 6 3" is at 2 1 when i is 4.
                case "drag" when numbers?.Length == 4:
                    TouchInput.Begin(Finger, ScreenPoint(numbers[0], numbers[1]));
                    Engine.Step();
                    for (int i = 1; i <= StepsPerDrag; i++)
                    {
                        float t = (float)i / StepsPerDrag;
                        TouchInput.Move(Finger, ScreenPoint(numbers[0] + (numbers[2] - numbers[0]) * t, numbers[1] + (numbers[3] - numbers[1]) * t));
                        Engine.Step();
                    }
                    TouchInput.End(Finger);
                    Engine.Run(0.1f);
                    break;
                case "key" when words.Length == 2 && words[1] == "escape":
                    Engine.PressKey(KeyCode.Escape);
                    Engine.Run(0.1f);
                    break;
                case "wait" when numbers?.Length == 1 && numbers[0] >= 0:
                    Engine.Run(numbers[0]);
                    break;
                case "look" when words.Length == 1:
                    foreach (GameObject root in Engine.RootObjects)
                    {
                        Look(root.transform, root.name);
                    }
                    break;
                // Also reached by a known word with the wrong arguments, e.g. "wait -1" or
                // "release 1".
                default:
                    Console.WriteLine("error: not a command: " + string.Join(" ", words));
                    break;
            }
        }

        /// <summary>
        /// The numbers after the command word, or null when any of them is not a number.
        /// </summary>
        static float[] Numbers(string[] words)
        {
            // Holds one slot per word after the command word. A lone command word gives an empty
            // array, not null. The invariant culture accepts "1.5" but not "1,5".
            float[] numbers = new float[words.Length - 1];
            for (int i = 1; i < words.Length; i++)
            {
                if (!float.TryParse(words[i], NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i - 1]))
                {
                    return null;
                }
            }
            return numbers;
        }

        /// <summary>
        /// The screen point of a world point "X Y" or of the centre of a visible object's collider "PATH" (which may
        /// hold spaces, as "Main Camera" does); the latter is printed.
        /// </summary>
        static bool At(string[] words, float[] numbers, out Vector2 point)
        {
            // Anything other than exactly two numbers is treated as a path. "tap 1 2 3" looks for
            // an object named "1 2 3", and names with several spaces in a row cannot be matched,
            // because the words were split on spaces.
            point = Vector2.zero;
            if (numbers != null && numbers.Length == 2)
            {
                point = ScreenPoint(numbers[0], numbers[1]);
                return true;
            }
            string path = string.Join(" ", words, 1, words.Length - 1);
            GameObject target = Find(path);
            Collider2D collider = target != null ? target.GetComponent<Collider2D>() : null;
            if (target == null || !target.activeInHierarchy || collider == null)
            {
                Console.WriteLine("error: nothing to touch at " + path);
                return false;
            }
            // The touch is given in screen coordinates, but the printed point is the collider's
            // world centre, so it can be typed back as "X Y".
            point = Camera.main.WorldToScreenPoint(collider.bounds.center);
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  at {0:0.00} {1:0.00}", collider.bounds.center.x, collider.bounds.center.y));
            return true;
        }

        /// <summary>
        /// The part before the first '/' is matched against root names, and the rest goes to
        /// Transform.Find below that root. When several roots share the name, the first one holding
        /// the rest wins.
        /// </summary>
        static GameObject Find(string path)
        {
            int slash = path.IndexOf('/');
            string rootName = slash < 0 ? path : path.Substring(0, slash);
            foreach (GameObject root in Engine.RootObjects)
            {
                if (root.name == rootName)
                {
                    Transform found = slash < 0 ? root.transform : root.transform.Find(path.Substring(slash + 1));
                    if (found != null)
                    {
                        return found.gameObject;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Projects a point on the world plane z = 0 through the main camera, so a main camera must
        /// exist.
        /// </summary>
        static Vector2 ScreenPoint(float x, float y)
        {
            return Camera.main.WorldToScreenPoint(new Vector3(x, y, 0));
        }

        /// <summary>
        /// An inactive object is skipped together with its whole subtree. Only the x scale is
        /// tested, and lossyScale includes the parents' scale, so children of a shrunk panel are
        /// hidden too. Paths are built with '/' so a printed path can be given to tap.
        /// </summary>
        static void Look(Transform transform, string path)
        {
            if (!transform.gameObject.activeInHierarchy)
            {
                return;
            }
            Text text = transform.GetComponent<Text>();
            if (text != null && text.enabled && !string.IsNullOrEmpty(text.text) && transform.lossyScale.x > MinimumVisibleScale)
            {
                Vector3 position = transform.position;
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  {0} at {1:0.00} {2:0.00}: {3}", path, position.x, position.y, text.text.Replace("\n", " / ")));
            }
            if (transform.GetComponent<FingerPosition>() != null && transform.lossyScale.x > MinimumVisibleScale)
            {
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  {0} at {1:0.00} {2:0.00} (finger dot)", path, transform.position.x, transform.position.y));
            }
            foreach (Transform child in transform)
            {
                Look(child, path + "/" + child.name);
            }
        }
    }
}
