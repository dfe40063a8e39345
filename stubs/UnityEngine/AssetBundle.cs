// Stand-in for Unity's AssetBundle, in a plain format of its own: a zip of the files Resources/
// holds. "<folder>/<Name>.json" is an asset or prefab (see AssetReader; {"asset": path} finds the
// bundle's own "<path>.json" first, then Resources), "<Name>.bytes" / ".txt" a TextAsset such as
// IGLOO_CONFIG; Load finds them by Name. "<Name>.unity" is a streamed scene: a JSON array of root
// GameObjects; while the bundle is loaded, Application.LoadLevelAsync(Name) builds them.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text.Json;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        readonly ZipArchive m_Archive;
        readonly Dictionary<string, Object> m_Loaded = new Dictionary<string, Object>();
        readonly Dictionary<string, Action> m_Scenes = new Dictionary<string, Action>();

        /// <summary>Throws InvalidDataException when the bytes are no bundle.</summary>
        internal AssetBundle(byte[] a_Bytes, string a_Url)
        {
            name = Path.GetFileName(a_Url);
            m_Archive = new ZipArchive(new MemoryStream(a_Bytes), ZipArchiveMode.Read);
            foreach (ZipArchiveEntry entry in m_Archive.Entries)
                if (entry.FullName.EndsWith(".unity"))
                {
                    string json = ReadText(entry), level = Path.GetFileNameWithoutExtension(entry.FullName);
                    Action builder = () => BuildScene(json);
                    m_Scenes[level] = builder;
                    Engine.s_LevelBuilders[level] = builder;
                }
        }

        public Object Load(string name, Type type)
        {
            foreach (ZipArchiveEntry entry in m_Archive.Entries)
                if (Path.GetFileNameWithoutExtension(entry.FullName) == name && !entry.FullName.EndsWith(".unity"))
                    return Resources.OfType(LoadEntry(entry), type);
            return null;
        }

        /// <summary>true: the objects loaded from it are destroyed too.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            foreach (KeyValuePair<string, Action> scene in m_Scenes)
            {
                Action builder;
                if (Engine.s_LevelBuilders.TryGetValue(scene.Key, out builder) && builder == scene.Value)
                    Engine.s_LevelBuilders.Remove(scene.Key);
            }
            if (unloadAllLoadedObjects)
                foreach (Object loaded in m_Loaded.Values)
                    Engine.DestroyNow(loaded);
            m_Loaded.Clear();
            m_Destroyed = true;
        }

        Object LoadEntry(ZipArchiveEntry a_Entry)
        {
            Object loaded;
            if (m_Loaded.TryGetValue(a_Entry.FullName, out loaded))
                return loaded;
            string assetName = Path.GetFileNameWithoutExtension(a_Entry.FullName);
            if (a_Entry.FullName.EndsWith(".json"))
                loaded = AssetReader.Read(ReadText(a_Entry), assetName, Resolve);
            else
            {
                using (MemoryStream bytes = new MemoryStream())
                {
                    using (Stream stream = a_Entry.Open())
                        stream.CopyTo(bytes);
                    loaded = new TextAsset(assetName, bytes.ToArray());
                }
            }
            m_Loaded[a_Entry.FullName] = loaded;
            return loaded;
        }

        Object Resolve(string a_Path, Type a_Type)
        {
            ZipArchiveEntry entry = m_Archive.GetEntry(a_Path + ".json");
            return entry != null ? Resources.OfType(LoadEntry(entry), a_Type) : Resources.Load(a_Path, a_Type);
        }

        void BuildScene(string a_Json)
        {
            using (JsonDocument scene = JsonDocument.Parse(a_Json))
                foreach (JsonElement root in scene.RootElement.EnumerateArray())
                {
                    Object prefab = AssetReader.Read(root.GetRawText(), "GameObject", Resolve);
                    Instantiate(prefab).name = prefab.name;
                }
        }

        static string ReadText(ZipArchiveEntry a_Entry)
        {
            using (StreamReader reader = new StreamReader(a_Entry.Open()))
                return reader.ReadToEnd();
        }
    }
}
