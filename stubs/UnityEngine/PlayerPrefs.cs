// Stand-in for Unity's PlayerPrefs: string preferences stored for real in
// <Application.persistentDataPath>/PlayerPrefs.json, written on each change. The file is read
// again whenever persistentDataPath changes (each test uses its own folder). With no
// persistentDataPath set, the values live in memory only.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.json";

        private static Dictionary<string, string> s_Values = new Dictionary<string, string>();
        private static string s_LoadedFolder;

        public static void SetString(string key, string value)
        {
            Load();
            s_Values[key] = value;
            Save();
        }

        public static string GetString(string key)
        {
            Load();
            string value;
            return s_Values.TryGetValue(key, out value) ? value : "";
        }

        public static bool HasKey(string key)
        {
            Load();
            return s_Values.ContainsKey(key);
        }

        private static void Save()
        {
            if (string.IsNullOrEmpty(s_LoadedFolder))
            {
                return;
            }
            Directory.CreateDirectory(s_LoadedFolder);
            File.WriteAllText(Path.Combine(s_LoadedFolder, FileName), JsonSerializer.Serialize(s_Values));
        }

        // Reads the file of the current persistentDataPath, unless it is the one already loaded.
        private static void Load()
        {
            string folder = Application.persistentDataPath ?? "";
            if (folder == s_LoadedFolder)
            {
                return;
            }
            s_LoadedFolder = folder;
            s_Values = new Dictionary<string, string>();
            string file = folder.Length == 0 ? null : Path.Combine(folder, FileName);
            if (file != null && File.Exists(file))
            {
                s_Values = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))
                    ?? new Dictionary<string, string>();
            }
        }
    }
}
