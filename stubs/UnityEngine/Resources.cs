// Stand-in for Unity's UnityEngine.Resources and TextAsset: prefabs registered by the host (built once, kept as
// assets), text files and audio placeholders read from Engine.ResourcesPath, one stand-in AudioMixer per path.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly string content;

        internal TextAsset(string text)
        {
            content = text ?? "";
        }

        public string text
        {
            get { return content; }
        }

        public override string ToString()
        {
            return content;
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Func<GameObject>> prefabBuilders =
            new Dictionary<string, Func<GameObject>>();
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        internal static void RegisterPrefab(string path, Func<GameObject> builder)
        {
            prefabBuilders[path] = builder;
            loaded.Remove(Key(typeof(GameObject), path));
        }

        private static string Key(Type kind, string path)
        {
            return kind.Name + ":" + path;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            // A mixer is made for any path, even one with no file behind it, whereas Unity's
            // Resources.Load returns null when there is no asset at the path.
            if (typeof(AudioMixer).IsAssignableFrom(systemTypeInstance))
            {
                return Cached(typeof(AudioMixer), path, () => new AudioMixer(Path.GetFileName(path)));
            }
            if (prefabBuilders.ContainsKey(path) && (typeof(GameObject).IsAssignableFrom(systemTypeInstance) ||
                                                      typeof(Component).IsAssignableFrom(systemTypeInstance) ||
                                                      systemTypeInstance.IsAssignableFrom(typeof(GameObject))))
            {
                GameObject root = (GameObject)Cached(typeof(GameObject), path, () => BuildPrefab(path));
                if (root == null || systemTypeInstance.IsInstanceOfType(root))
                {
                    return root;
                }
                return root.GetComponent(systemTypeInstance);
            }
            string file = FindFile(path);
            if (file == null)
            {
                return null;
            }
            if (typeof(AudioClip).IsAssignableFrom(systemTypeInstance))
            {
                return Clip(file);
            }
            // A request for plain Object, as Load(path) makes, lands here for any file that is
            // found, audio files included, so an audio file comes back as its content read as
            // text, whereas Unity would return the clip.
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                return Cached(typeof(TextAsset), Path.GetFullPath(file), () =>
                {
                    TextAsset asset = new TextAsset(File.ReadAllText(file));
                    asset.name = Path.GetFileName(path);
                    return asset;
                });
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> found = new List<T>();
            foreach (Object o in LoadAll(path, typeof(T)))
            {
                found.Add((T)o);
            }
            return found.ToArray();
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            List<Object> found = new List<Object>();
            string folder = Path.Combine(Engine.ResourcesPath, path);
            // Only AudioClip is supported here, and any other type gives an empty array, whereas
            // Unity's LoadAll returns every asset of the requested type in the folder.
            if (!typeof(AudioClip).IsAssignableFrom(systemTypeInstance) || !Directory.Exists(folder))
            {
                return found.ToArray();
            }
            List<string> files = new List<string>();
            foreach (string file in Directory.GetFiles(folder))
            {
                if (!file.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
                {
                    files.Add(file);
                }
            }
            files.Sort((a, b) => string.CompareOrdinal(Path.GetFileNameWithoutExtension(a),
                Path.GetFileNameWithoutExtension(b)));
            foreach (string file in files)
            {
                found.Add(Clip(file));
            }
            return found.ToArray();
        }

        private static Object Cached(Type kind, string path, Func<Object> make)
        {
            string key = Key(kind, path);
            Object o;
            if (!loaded.TryGetValue(key, out o))
            {
                o = make();
                loaded[key] = o;
            }
            return o;
        }

        private static AudioClip Clip(string file)
        {
            string full = Path.GetFullPath(file);
            return (AudioClip)Cached(typeof(AudioClip), full,
                () => new AudioClip(Path.GetFileNameWithoutExtension(file)));
        }

        private static GameObject BuildPrefab(string path)
        {
            GameObject root = Engine.Build(prefabBuilders[path], true);
            MarkAsset(root);
            return root;
        }

        private static void MarkAsset(GameObject go)
        {
            go.isAsset = true;
            Engine.RemoveRoot(go);
            foreach (Transform child in go.transform.children)
            {
                MarkAsset(child.gameObject);
            }
        }

        // Resources/<path>.<any extension>
        private static string FindFile(string path)
        {
            string folder = Path.GetDirectoryName(Path.Combine(Engine.ResourcesPath, path));
            string name = Path.GetFileName(path);
            if (!Directory.Exists(folder))
            {
                return null;
            }
            foreach (string file in Directory.GetFiles(folder))
            {
                if (Path.GetFileNameWithoutExtension(file) == name &&
                    !file.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
                {
                    return file;
                }
            }
            return null;
        }
    }
}
