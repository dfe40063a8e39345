// Stand-in for Unity's Resources: Load reads Resources/<path>.json (a prefab or an asset, see
// AssetReader), .bytes and .txt files as TextAssets, once per path; FindObjectsOfTypeAll lists the
// live scene objects and the loaded assets.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();
        static readonly List<Object> s_Assets = new List<Object>();

        /// <summary>The folder that holds the game's Resources files, beside the program.</summary>
        static readonly string s_Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path)
        {
            Object loaded;
            if (s_Loaded.TryGetValue(path, out loaded) && loaded != null)
                return loaded;
            string file = Path.Combine(s_Root, path);
            if (File.Exists(file + ".json"))
                loaded = AssetReader.Read(file + ".json", Path.GetFileName(path));
            else if (File.Exists(file + ".bytes") || File.Exists(file + ".txt"))
            {
                loaded = new TextAsset(Path.GetFileName(path), File.ReadAllBytes(File.Exists(file + ".bytes") ? file + ".bytes" : file + ".txt"));
                s_Assets.Add(loaded);
            }
            else
                return null;
            s_Loaded[path] = loaded;
            return loaded;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            return OfType(Load(path), systemTypeInstance);
        }

        /// <summary>The loaded asset as that type: itself, its GameObject's component, or null.</summary>
        internal static Object OfType(Object a_Loaded, Type a_Type)
        {
            if (a_Loaded == null || a_Type == null || a_Type.IsInstanceOfType(a_Loaded))
                return a_Loaded;
            if (a_Loaded is GameObject && typeof(Component).IsAssignableFrom(a_Type))
                return ((GameObject)a_Loaded).GetComponent(a_Type);
            return null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            List<Object> result = new List<Object>();
            foreach (GameObject go in Engine.SceneObjects())
                AddMatching(go, type, result);
            s_Assets.RemoveAll(o => o.m_Destroyed);
            foreach (Object asset in s_Assets)
            {
                if (asset is GameObject)
                    AddMatching((GameObject)asset, type, result);
                else if (type.IsInstanceOfType(asset))
                    result.Add(asset);
            }
            return result.ToArray();
        }

        /// <summary>The GameObject and its live components of that type (also for FindObjectsOfType).</summary>
        internal static void AddMatching(GameObject a_Go, Type a_Type, List<Object> a_Result)
        {
            if (a_Type.IsInstanceOfType(a_Go))
                a_Result.Add(a_Go);
            foreach (Component c in a_Go.m_Components)
                if (!c.m_Destroyed && a_Type.IsInstanceOfType(c))
                    a_Result.Add(c);
        }

        /// <summary>Every object an asset file made (a prefab's GameObjects, a data asset), for FindObjectsOfTypeAll.</summary>
        internal static void AddAsset(Object a_Asset)
        {
            s_Assets.Add(a_Asset);
        }

        internal static void UnloadAll()
        {
            foreach (Object asset in s_Assets)
                Engine.Forget(asset);
            s_Assets.Clear();
            s_Loaded.Clear();
        }
    }
}
