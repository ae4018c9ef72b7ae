// Stand-in for the Unity engine: Resources, TextAsset and PlayerPrefs. Text and bytes come from the "Resources"
// folder beside the running assemblies; art is not there and loads as a blank placeholder named after its path;
// prefabs are not there either and load as null. PlayerPrefs persist to PlayerPrefs.json in persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal byte[] data = new byte[0];

        public byte[] bytes { get { return data; } }
        public string text { get { return Encoding.UTF8.GetString(data); } }
    }

    public static class Resources
    {
        private static readonly Type[] artTypes = { typeof(Sprite), typeof(Texture2D), typeof(AudioClip), typeof(Font), typeof(Material), typeof(Shader) };
        private static readonly string[] textExtensions = { ".txt", ".xml", ".bytes", ".json", ".csv", ".html", ".htm", ".yaml", ".fnt" };
        // The same path and type give the same object, as the engine returns the one loaded asset.
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance.FullName + ":" + path;
            if (loaded.TryGetValue(key, out Object found) && found) return found;
            string shortName = path.Substring(path.LastIndexOf('/') + 1);
            Object asset = null;
            // The check on typeof(Object) sends the plain Load(path) straight to the text branch,
            // so it returns only a TextAsset or null. Unity returns whatever asset is at the path.
            // For an art type, a new blank instance is made for any path, whether or not anything
            // is there. Unity gives null for a path with no asset.
            Type art = Array.Find(artTypes, t => systemTypeInstance.IsAssignableFrom(t) && systemTypeInstance != typeof(Object));
            if (art != null)
            {
                asset = (Object)Activator.CreateInstance(art);
            }
            else if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                string file = FindFile(path);
                if (file != null) asset = new TextAsset { data = File.ReadAllBytes(file) };
            }
            if (asset == null) return null;
            asset.name = shortName;
            loaded[key] = asset;
            return asset;
        }

        private static string FindFile(string path)
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            foreach (string file in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
            {
                // A matching file must have one of the text extensions listed above. Any other
                // file at the path, such as an image, is not read.
                if (Path.GetFileNameWithoutExtension(file) == Path.GetFileName(full) && Array.IndexOf(textExtensions, Path.GetExtension(file).ToLowerInvariant()) >= 0)
                    return file;
            }
            return null;
        }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;
        private static string loadedFrom;

        // Loaded on first use, and again when persistentDataPath has changed.
        private static Dictionary<string, object> Values
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (values != null && loadedFrom == file) return values;
                values = new Dictionary<string, object>();
                loadedFrom = file;
                if (File.Exists(file))
                {
                    try
                    {
                        using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
                        {
                            foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                            {
                                if (p.Value.ValueKind == JsonValueKind.String) values[p.Name] = p.Value.GetString();
                                else if (p.Value.TryGetInt32(out int i)) values[p.Name] = i;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning("PlayerPrefs: " + file + " could not be read: " + e.Message);
                    }
                }
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value; }

        /// <summary>Writes every key to the file (the player also saves when it quits).</summary>
        public static void Save()
        {
            Dictionary<string, object> v = Values;
            using (var stream = new MemoryStream())
            {
                using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
                {
                    w.WriteStartObject();
                    foreach (var pair in v)
                    {
                        if (pair.Value is int i) w.WriteNumber(pair.Key, i);
                        else w.WriteString(pair.Key, (string)pair.Value);
                    }
                    w.WriteEndObject();
                }
                File.WriteAllBytes(loadedFrom, stream.ToArray());
            }
        }

        // For tests: forget what is in memory (unsaved changes are lost, as when the player is killed).
        internal static void Drop()
        {
            values = null;
            loadedFrom = null;
        }
    }
}
