/*
 * The start: plays the host's part. It builds the scenes' root objects and registers the prefab
 * content (what the Unity scene and prefab files held), loads scene 0 and runs the frame loop, with
 * typed commands on standard input standing in for the touch screen. No game logic lives here.
 *
 *   dotnet run --project player -- [--data DIR] [--server URL] [--facebook FILE]
 *
 * Commands, one per line: wait S, tap Type.Method [arg], press NAME, swipe LETTERS, key Escape,
 * pause, resume, show, quit.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = Path.Combine(Directory.GetCurrentDirectory(), "player-data");
            string server = "http://127.0.0.1:8801";
            string facebook = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--data") data = args[i + 1];
                else if (args[i] == "--server") server = args[i + 1].TrimEnd('/');
                else if (args[i] == "--facebook") facebook = args[i + 1];
                else
                {
                    Console.Error.WriteLine("usage: player [--data DIR] [--server URL] [--facebook FILE]");
                    return 2;
                }
            }
            Directory.CreateDirectory(data);
            Engine.PersistentDataPath = data;
            Engine.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
            PointAddressesAt(server);
            Facebook.Unity.FB.AccountFile = facebook;

            Content.Register();
            Engine.LoadScene(0);

            string line;
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                Console.WriteLine("> " + line);
                Commands.Run(line.Trim());
            }
            if (!Engine.QuitRequested)
            {
                Engine.ApplicationQuit();
            }
            return 0;
        }

        // Every address in Constants (the fixed IP too) goes to the --server origin.
        public static void PointAddressesAt(string server)
        {
            foreach (FieldInfo field in typeof(Constants).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (field.FieldType == typeof(string) && ((string)field.GetValue(null)).StartsWith("http"))
                {
                    field.SetValue(null, Regex.Replace((string)field.GetValue(null), "^https?://[^/]+", server));
                }
            }
        }
    }
}
