// Stand-in for the engine's (Unity's) PlayerPrefs: kept in memory; Save() also writes them to the file named by FilePath, read back at the next start.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values = new Dictionary<string, JsonElement>();
        static string path;

        /// <summary>Not an engine member: the file the host names; setting it reads the saved values back.</summary>
        public static string FilePath
        {
            get => path;
            set
            {
                path = value;
                values = path != null && File.Exists(path)
                    ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path))
                    : new Dictionary<string, JsonElement>();
            }
        }

        static void Put<T>(string key, T v) => values[key] = JsonSerializer.SerializeToElement(v);
        public static void SetInt(string key, int v) => Put(key, v);
        public static void SetString(string key, string v) => Put(key, v ?? "");
        public static int GetInt(string key, int def = 0) =>
            values.TryGetValue(key, out var e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int i) ? i : def;
        public static string GetString(string key, string def = "") =>
            values.TryGetValue(key, out var e) && e.ValueKind == JsonValueKind.String ? e.GetString() : def;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteKey(string key) => values.Remove(key);
        public static void Save()
        {
            if (path != null) File.WriteAllText(path, JsonSerializer.Serialize(values));
        }
    }
}
