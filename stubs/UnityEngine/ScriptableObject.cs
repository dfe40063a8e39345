// Stand-in for Unity's ScriptableObject and TextAsset: data assets, made in code or read from Resources/.
using System;
using System.Text;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            T instance = (T)Activator.CreateInstance(typeof(T), true);
            Engine.SendMessage(instance, "Awake");
            Engine.SendMessage(instance, "OnEnable");
            return instance;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;

        internal TextAsset(string a_Name, byte[] a_Bytes)
        {
            name = a_Name;
            m_Bytes = a_Bytes;
        }

        public byte[] bytes { get { return m_Bytes; } }

        public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
    }
}
