// Stand-in for the Unity engine: UnityEngine.PlayerPrefs. Keys live in memory, read lazily from
// PlayerPrefs.json under Application.persistentDataPath and written there by Save().
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.json";
        private static Dictionary<string, object> values;

        static PlayerPrefs()
        {
            // A reset drops every key that Save has not written, and the next read loads the file
            // again; Unity also writes preferences to disk when the application quits, which
            // nothing does here.
            EngineLoop.Resetting += () => values = null;
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values == null) values = Load();
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
        }

        public static void SetInt(string key, int value) { Values[key] = value; }

        public static string GetString(string key) { return GetString(key, string.Empty); }

        public static string GetString(string key, string defaultValue)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
        }

        public static void SetString(string key, string value) { Values[key] = value ?? string.Empty; }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void DeleteKey(string key) { Values.Remove(key); }

        /// <summary>
        /// Writes every key as JSON to PlayerPrefs.json under persistentDataPath, while Unity keeps
        /// preferences in platform storage, such as the registry on Windows.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            using (FileStream stream = File.Create(Path.Combine(Application.persistentDataPath, FileName)))
            using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
            {
                writer.WriteStartObject();
                foreach (KeyValuePair<string, object> pair in Values)
                {
                    if (pair.Value is int) writer.WriteNumber(pair.Key, (int)pair.Value);
                    else writer.WriteString(pair.Key, (string)pair.Value);
                }
                writer.WriteEndObject();
            }
        }

        private static Dictionary<string, object> Load()
        {
            Dictionary<string, object> loaded = new Dictionary<string, object>();
            string path = Path.Combine(Application.persistentDataPath, FileName);
            if (!File.Exists(path)) return loaded;
            using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(path)))
            {
                foreach (JsonProperty property in document.RootElement.EnumerateObject())
                {
                    if (property.Value.ValueKind == JsonValueKind.Number) loaded[property.Name] = property.Value.GetInt32();
                    else loaded[property.Name] = property.Value.GetString();
                }
            }
            return loaded;
        }
    }
}
