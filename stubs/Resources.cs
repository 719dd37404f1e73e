// Stand-in for Unity's Resources, TextAsset, AsyncOperation and PlayerPrefs; not rebuilt, only what the project calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
        public override string ToString() => text;
    }

    public class AsyncOperation
    {
        /// <summary>
        /// isDone is always true here, so a caller never waits; in Unity it becomes true only once
        /// the operation has finished.
        /// </summary>
        public bool isDone => true;
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    // Assets the host registered, else files under the Resources folder: .txt/.xml as TextAsset, .wav/.ogg as AudioClip.
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static readonly string[] textFiles = { ".txt", ".xml" }, soundFiles = { ".wav", ".ogg" };

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => new ResourceRequest { asset = Load<T>(path) };
        /// <summary>
        /// Nothing is unloaded here, and the returned operation is already done; Unity frees assets
        /// that no longer have references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();

        public static Object Load(string path, Type type)
        {
            Object asset = EngineHost.FindAsset(path);
            if (asset == null && !loaded.TryGetValue(path + "|" + type, out asset))
            {
                string file = (type.IsAssignableFrom(typeof(TextAsset)) ? textFiles : new string[0])
                    .Concat(type.IsAssignableFrom(typeof(AudioClip)) ? soundFiles : new string[0])
                    .Select(ext => Path.Combine(EngineHost.resourcesFolder, path + ext)).FirstOrDefault(File.Exists);
                if (file != null)
                {
                    asset = textFiles.Contains(Path.GetExtension(file)) ? new TextAsset(File.ReadAllText(file)) : new AudioClip();
                    asset.name = Path.GetFileNameWithoutExtension(file);
                }
                loaded[path + "|" + type] = asset;
            }
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        internal static void Reset() => loaded.Clear();
    }

    // Kept in PlayerPrefs.txt under Application.persistentDataPath, written at every change.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;
        static string loadedFrom;

        static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs == null || loadedFrom != File)
                {
                    prefs = new Dictionary<string, object>();
                    loadedFrom = File;
                    if (System.IO.File.Exists(File))
                    {
                        foreach (string[] p in System.IO.File.ReadAllLines(File).Select(l => l.Split('\t')).Where(p => p.Length == 3))
                        {
                            string value = Uri.UnescapeDataString(p[2]);
                            prefs[Uri.UnescapeDataString(p[1])] = p[0] == "i" ? int.Parse(value, CultureInfo.InvariantCulture) : (object)value;
                        }
                    }
                }
                return prefs;
            }
        }

        static T Get<T>(string key, T defaultValue) => Prefs.TryGetValue(key, out object v) && v is T t ? t : defaultValue;

        static void Set(string key, object value)
        {
            Prefs[key] = value;
            // Each Set writes the whole file at once here, while Unity keeps changes in memory
            // until Save or until the application quits.
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);

        public static void DeleteAll()
        {
            Prefs.Clear();
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllLines(File, Prefs.Select(p => (p.Value is int ? "i" : "s") + "\t"
                + Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(Convert.ToString(p.Value, CultureInfo.InvariantCulture))));
        }

        internal static void Reset() => prefs = null;
    }
}
