// Stand-in for Unity's static services: Application, Screen, SystemInfo, Input, Time, Random and Debug,
// plus the KeyCode, RuntimePlatform and SystemLanguage enums. Time is game time (1/60 s per frame) and
// Random has a fixed seed, so runs are deterministic; Debug writes to standard output.
using System;

namespace UnityEngine
{
    public static class Application
    {
        public static string persistentDataPath
        {
            get { return Engine.PersistentDataPath; }
        }

        public static string version
        {
            // Always "1.0" in this stub, unlike Unity, which returns the application version set
            // in the project's Player settings.
            get { return "1.0"; }
        }

        public static RuntimePlatform platform
        {
            // Always Android, whatever the host runs on, unlike Unity, which reports the platform
            // the player is actually running on.
            get { return RuntimePlatform.Android; }
        }

        public static SystemLanguage systemLanguage
        {
            // Always English in this stub, unlike Unity, which reports the device's language
            // setting.
            get { return SystemLanguage.English; }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static void OpenURL(string url)
        {
            // Only logs the URL, unlike Unity, which hands it to the device's browser or URL
            // handler.
            Debug.Log("OpenURL: " + url);
        }

        // Takes effect at the end of the frame (or of the current press); the host sees Engine.QuitRequested.
        public static void Quit()
        {
            Engine.RequestQuit();
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;

        public override string ToString()
        {
            return width + " x " + height + " @ " + refreshRate + "Hz";
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Screen size is a fixed portrait 1080 by 1920 here, unlike Unity, which reports the real
        /// screen or window size.
        /// </summary>
        public static int width
        {
            get { return 1080; }
        }

        public static int height
        {
            get { return 1920; }
        }

        public static bool fullScreen { get; set; } = true;

        public static Resolution currentResolution
        {
            get { return new Resolution { width = 1080, height = 1920, refreshRate = 60 }; }
        }
    }

    public static class SystemInfo
    {
        public static string operatingSystem
        {
            get { return "Android OS 9 / API-28"; }
        }

        public static string deviceModel
        {
            get { return "StandIn Device"; }
        }
    }

    public static class Input
    {
        public static bool multiTouchEnabled { get; set; } = true;

        // Keys given to Engine.KeyDown count as pressed (down and held) during the next frame only.
        public static bool GetKeyDown(KeyCode key)
        {
            return Engine.KeyActive(key);
        }

        public static bool GetKey(KeyCode key)
        {
            return Engine.KeyActive(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            // Mouse buttons and touches are never reported in this stub, unlike Unity, which
            // returns true on the frame the button goes down.
            return false;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return false;
        }
    }

    public static class Time
    {
        public static float time
        {
            get { return (float)Engine.gameTime; }
        }

        // During FixedUpdate this is the fixed step, as in Unity.
        public static float deltaTime
        {
            get { return Engine.inFixedStep ? Engine.fixedDeltaTime : (float)(Engine.FrameTime * Engine.timeScale); }
        }

        public static float fixedDeltaTime
        {
            get { return Engine.fixedDeltaTime; }
            set { Engine.fixedDeltaTime = value; }
        }

        public static float timeScale
        {
            get { return Engine.timeScale; }
            set { Engine.timeScale = Math.Max(0f, value); }
        }
    }

    public static class Random
    {
        private static readonly System.Random generator = new System.Random(20240615);

        // In [0, 1].
        public static float value
        {
            get { return (float)(generator.Next(0, 16777217) / 16777216.0); }
        }

        // max exclusive; when max < min the result lies in (max, min], as in Unity.
        public static int Range(int min, int max)
        {
            if (min == max)
            {
                return min;
            }
            if (max > min)
            {
                return min + generator.Next(max - min);
            }
            return min - generator.Next(min - max);
        }

        // Both ends inclusive.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }
    }

    public static class Debug
    {
        private static readonly object gate = new object();

        public static void Log(object message)
        {
            Write(message == null ? "Null" : message.ToString());
        }

        public static void LogWarning(object message)
        {
            Write("WARNING: " + (message == null ? "Null" : message.ToString()));
        }

        public static void LogError(object message)
        {
            Write("ERROR: " + (message == null ? "Null" : message.ToString()));
        }

        public static void LogException(Exception exception)
        {
            Write("EXCEPTION: " + exception);
        }

        private static void Write(string line)
        {
            lock (gate)
            {
                Console.Out.WriteLine(line);
                Console.Out.Flush();
            }
        }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Home = 278,
        Menu = 319
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public enum SystemLanguage
    {
        Chinese = 6,
        English = 10,
        French = 14,
        German = 15,
        Japanese = 22,
        Korean = 23,
        Portuguese = 28,
        Russian = 30,
        Spanish = 34,
        ChineseSimplified = 40,
        ChineseTraditional = 41,
        Unknown = 42
    }
}
