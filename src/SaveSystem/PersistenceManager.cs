using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace BigOS.SaveSystem
{
    /// <summary>
    /// Class <c>PersistenceManager</c> holds the current game's values by key and writes them to, or reads them from, a save file.
    /// </summary>
    public static class PersistenceManager
    {
        private class Store
        {
            public Dictionary<string, bool> Bools { get; set; } = new Dictionary<string, bool>();
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, List<int>> IntLists { get; set; } = new Dictionary<string, List<int>>();
        }

        private static Store store = new Store();

        public static bool GetBool(string key) => store.Bools.TryGetValue(key, out var value) && value;

        public static void SetBool(string key, bool value) => store.Bools[key] = value;

        public static int GetInt(string key) => store.Ints.TryGetValue(key, out var value) ? value : 0;

        public static void SetInt(string key, int value) => store.Ints[key] = value;

        /// <summary>
        /// Returns the stored list itself, so changes to it are kept; a new key gets an empty list.
        /// </summary>
        public static List<int> GetIntList(string key)
        {
            if (!store.IntLists.TryGetValue(key, out var list))
            {
                list = new List<int>();
                store.IntLists[key] = list;
            }
            return list;
        }

        public static void Save(string path)
        {
            File.WriteAllText(path, JsonSerializer.Serialize(store));
        }

        /// <summary>
        /// Replaces every value with the file's; without a file no value is left.
        /// </summary>
        public static void Load(string path)
        {
            store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
        }
    }
}
