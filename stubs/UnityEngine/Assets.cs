// Plain stand-in for Unity's asset loading: AssetBundle, AssetBundleManifest, Resources, TextAsset, Sprite, AudioClip, WWW.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; internal set; } = 1f;
    }

    public class AssetBundle : Object
    {
        internal static Dictionary<string, AssetBundle> loaded = new Dictionary<string, AssetBundle>();
        string path, text;
        Object[] assets;

        public static AssetBundle LoadFromFile(string path)
        {
            int i = path.IndexOf("!assets/");
            string file = i >= 0 ? Path.Combine(Application.dataPath, "StreamingAssets", path.Substring(i + 8)) : path;
            if (loaded.ContainsKey(file))
            {
                Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            if (!File.Exists(file))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            var ab = new AssetBundle { path = file, text = File.ReadAllText(file) };
            ab.name = Path.GetFileName(file);
            loaded[file] = ab;
            return ab;
        }

        public Object[] LoadAllAssets()
        {
            if (assets == null) assets = AssetText.Parse(text, false).ToArray();
            return (Object[])assets.Clone();
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            // Every bundle gives a manifest built from its own text, whatever name is asked for,
            // whereas Unity returns null when the bundle holds no manifest asset of that name.
            if (typeof(T) == typeof(AssetBundleManifest)) return new AssetBundleManifest(text) { name = name } as T;
            foreach (var o in LoadAllAssets()) if (o.name == name && o is T t) return t;
            return null;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            loaded.Remove(path);
            if (unloadAllLoadedObjects && assets != null)
                foreach (var o in assets) World.DestroyNow(o);
        }
    }

    public class AssetBundleManifest : Object
    {
        Dictionary<string, string[]> deps = new Dictionary<string, string[]>();

        internal AssetBundleManifest(string text)
        {
            foreach (var raw in text.Split('\n'))
            {
                string line = raw.Trim();
                int i = line.IndexOf(':');
                if (line.Length == 0 || line[0] == '#' || i < 0) continue;
                deps[line.Substring(0, i).Trim()] = line.Substring(i + 1).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            }
        }

        public string[] GetAllDependencies(string assetBundleName)
        {
            var all = new List<string>();
            Add(assetBundleName, all);
            return all.ToArray();
        }

        void Add(string name, List<string> all)
        {
            if (!deps.TryGetValue(name, out var d)) return;
            foreach (var x in d)
                if (!all.Contains(x)) { all.Add(x); Add(x, all); }
        }
    }

    public static class Resources
    {
        internal static Dictionary<string, List<Object>> cache = new Dictionary<string, List<Object>>();

        static string Base(string path) { return Path.Combine(Application.dataPath, "Resources", path); }

        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(TextAsset))
            {
                // Only .csv and then .txt files are tried, whereas Unity's TextAsset also loads
                // .json, .xml, .bytes, .html, .yaml and other text extensions.
                string f = File.Exists(Base(path) + ".csv") ? Base(path) + ".csv" : Base(path) + ".txt";
                if (!File.Exists(f)) return null;
                return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(f) } as T;
            }
            foreach (var o in Objects(path)) if (o is T t) return t;
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var list = new List<T>();
            foreach (var o in Objects(path)) if (o is T t) list.Add(t);
            return list.ToArray();
        }

        static List<Object> Objects(string path)
        {
            if (!cache.TryGetValue(path, out var list))
            {
                string f = Base(path) + ".txt";
                list = File.Exists(f) ? AssetText.Parse(File.ReadAllText(f), false) : new List<Object>();
                cache[path] = list;
            }
            return list;
        }
    }

    public class WWW : IDisposable
    {
        string file;
        public WWW(string url) { file = url.StartsWith("file://") ? url.Substring(7) : url; }
        public string error { get { return File.Exists(file) ? null : "Couldn't open file " + file; } }
        public void Dispose() { }

        public AudioClip GetAudioClip()
        {
            if (File.Exists(file))
                foreach (var o in AssetText.Parse(File.ReadAllText(file), false)) if (o is AudioClip c) return c;
            return new AudioClip { name = Path.GetFileNameWithoutExtension(file) };
        }
    }
}
