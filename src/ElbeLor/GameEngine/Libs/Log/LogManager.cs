/*
 * Writes tagged lines through Debug.Log. The first line also makes the log's host object, which
 * LogManagerDestroyer keeps across scenes and removes when the application quits.
 */
using UnityEngine;

namespace ElbeLor.GameEngine.Libs.Log
{
    public static class LogManager
    {
        private static GameObject host;

        public static void Debug(string tag, string format, params object[] args)
        {
            Write("", tag, format, args);
        }

        public static void Warning(string tag, string format, params object[] args)
        {
            Write("Warning ", tag, format, args);
        }

        public static void Error(string tag, string format, params object[] args)
        {
            Write("Error ", tag, format, args);
        }

        private static void Write(string level, string tag, string format, object[] args)
        {
            if (host == null)
            {
                host = new GameObject("LogManager");
                host.AddComponent<LogManagerDestroyer>();
            }
            UnityEngine.Debug.Log(level + tag + " " + string.Format(format, args));
        }
    }
}
