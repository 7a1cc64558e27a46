// Stand-in for Unity's application-level statics: Application (scene loading, OpenURL, Quit, platform), Debug,
// Time, SystemInfo, Handheld and their enums. Off-screen effects are reported as log lines (Engine.Logged).
using System;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        WindowsPlayer = 2,
        Android = 11,
        MetroPlayerX86 = 18,
        MetroPlayerX64 = 19,
        MetroPlayerARM = 20,
        WP8Player = 21,
    }

    public enum SystemLanguage
    {
        English = 10,
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }

    public static class Application
    {
        public static RuntimePlatform platform
        {
            // Always Android in this stub, unlike Unity, which reports the platform the player
            // actually runs on.
            get { return RuntimePlatform.Android; }
        }

        public static void LoadLevel(string name)
        {
            Engine.RequestLoad(name);
        }

        public static void OpenURL(string url)
        {
            Engine.Log("open: " + url);
        }

        public static void Quit()
        {
            PlayerPrefs.Save();
            Engine.Log("quit");
            Engine.QuitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Log(Text(message));
        }

        public static void LogWarning(object message)
        {
            Engine.Log("warning: " + Text(message));
        }

        public static void LogError(object message)
        {
            Engine.Log("error: " + Text(message));
        }

        private static string Text(object message)
        {
            if (message == null)
            {
                return "Null";
            }
            IFormattable f = message as IFormattable;
            return f != null ? f.ToString(null, System.Globalization.CultureInfo.InvariantCulture) : message.ToString();
        }
    }

    public static class Time
    {
        public static float time
        {
            get { return (float)Engine.Now; }
        }

        public static float deltaTime
        {
            get { return Engine.FrameTime; }
        }
    }

    public static class SystemInfo
    {
        public static int systemMemorySize
        {
            // Fixed at 2048 in this stub, unlike Unity, which reports the device's memory in
            // megabytes.
            get { return 2048; }
        }
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            Engine.Log("vibrate");
        }
    }
}
