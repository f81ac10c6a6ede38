// Stand-in for Unity's Resources: text files under Engine.ResourcesPath as TextAssets (extension ignored),
// blank Sprites/Textures/AudioClips/Materials named after the path, and GameObject templates (the host's
// registered prefab content, else a blank object carrying the MonoBehaviour named like the last segment).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, TextAsset> texts = new Dictionary<string, TextAsset>();
        private static readonly Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();
        private static readonly Dictionary<(Type, string), Object> blanks = new Dictionary<(Type, string), Object>();

        public static Object Load(string path)
        {
            TextAsset text = LoadText(path);
            if ((object)text != null)
            {
                return text;
            }
            return LoadTemplate(path);
        }

        public static T Load<T>(string path) where T : Object
        {
            Type type = typeof(T);
            if (type == typeof(TextAsset))
            {
                return LoadText(path) as T;
            }
            if (type == typeof(GameObject))
            {
                return LoadTemplate(path) as T;
            }
            // These types always give a cached blank here, even when no file lies at the path;
            // Unity returns null for a missing asset.
            if (type == typeof(Sprite) || type == typeof(Texture2D) || type == typeof(AudioClip) || type == typeof(Material))
            {
                return (T)Blank(type, path);
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject template = LoadTemplate(path);
                return (object)template == null ? null : template.FindComponent(type) as T;
            }
            return Load(path) as T;
        }

        internal static void Forget(string path)
        {
            templates.Remove(path);
        }

        private static string LastSegment(string path)
        {
            string trimmed = path.Replace('\\', '/').TrimEnd('/');
            return trimmed.Substring(trimmed.LastIndexOf('/') + 1);
        }

        private static TextAsset LoadText(string path)
        {
            TextAsset cached;
            if (texts.TryGetValue(path, out cached))
            {
                return cached;
            }
            if (string.IsNullOrEmpty(Engine.ResourcesPath) || string.IsNullOrEmpty(path))
            {
                return null;
            }
            string relative = path.Replace('\\', '/').Trim('/');
            int slash = relative.LastIndexOf('/');
            string directory = Path.Combine(Engine.ResourcesPath, slash < 0 ? "" : relative.Substring(0, slash));
            string file = relative.Substring(slash + 1);
            if (!Directory.Exists(directory))
            {
                return null;
            }
            // Both the bare name and the name with any extension match, so a path such as
            // "Data/levels.json" also finds the file and reads it as text. Unity needs the path
            // without its extension and loads a TextAsset only from files it imports as text.
            string match = Directory.EnumerateFiles(directory, file + "*")
                .Where(f => !f.EndsWith(".meta", StringComparison.Ordinal))
                .Where(f => Path.GetFileName(f) == file || Path.GetFileNameWithoutExtension(f) == file)
                .OrderBy(f => f, StringComparer.Ordinal)
                .FirstOrDefault();
            if (match == null)
            {
                return null;
            }
            TextAsset asset = new TextAsset(File.ReadAllText(match));
            asset.name = file;
            texts[path] = asset;
            return asset;
        }

        private static GameObject LoadTemplate(string path)
        {
            GameObject template;
            if (templates.TryGetValue(path, out template) && !template.destroyed)
            {
                return template;
            }
            string segment = LastSegment(path);
            Func<GameObject> build;
            if (!Engine.prefabBuilders.TryGetValue(path, out build))
            {
                build = () =>
                {
                    GameObject blank = new GameObject(segment);
                    Type type = Engine.FindComponentType(segment, true);
                    if (type != null)
                    {
                        blank.AddComponent(type);
                    }
                    return blank;
                };
            }
            template = Engine.RunBuild(true, build);
            if ((object)template != null)
            {
                templates[path] = template;
            }
            return template;
        }

        private static Object Blank(Type type, string path)
        {
            Object blank;
            if (blanks.TryGetValue((type, path), out blank))
            {
                return blank;
            }
            string segment = LastSegment(path);
            if (type == typeof(Sprite))
            {
                Texture2D texture = new Texture2D(100, 100);
                texture.name = segment;
                blank = Sprite.Create(texture, new Rect(0f, 0f, 100f, 100f), new Vector2(0.5f, 0.5f));
            }
            else if (type == typeof(Texture2D))
            {
                blank = new Texture2D(100, 100);
            }
            else if (type == typeof(AudioClip))
            {
                blank = new AudioClip();
            }
            else
            {
                blank = new Material();
            }
            blank.name = segment;
            blanks[(type, path)] = blank;
            return blank;
        }
    }
}
