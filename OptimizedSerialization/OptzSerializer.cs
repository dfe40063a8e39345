// OptzSerializer: reads and writes primitives (int, bool, string, byte[]) and the collections of
// them the save system stores. The byte layout is in OptzFormat.
using System;
using System.Collections.Generic;
using System.IO;

namespace OptimizedSerialization
{
    /// <summary>
    /// One primitive value. Any other T throws NotSupportedException.
    /// </summary>
    public static class OptzSerializer<T>
    {
        private static readonly Func<BinaryReader, T> m_Reader = OptzFormat.GetReader<T>();
        private static readonly Action<BinaryWriter, T> m_Writer = OptzFormat.GetWriter<T>();

        public static void Read(BinaryReader a_Reader, ref T a_Value)
        {
            if (m_Reader == null)
            {
                throw NotSupported();
            }
            a_Value = m_Reader(a_Reader);
        }

        public static void Write(BinaryWriter a_Writer, T a_Value)
        {
            if (m_Writer == null)
            {
                throw NotSupported();
            }
            m_Writer(a_Writer, a_Value);
        }

        private static NotSupportedException NotSupported()
        {
            return new NotSupportedException("[OptimizedSerialization] OptzSerializer cannot serialize " + typeof(T) + ".");
        }
    }

    /// <summary>
    /// A list of primitives. Read replaces the contents of the list given, or makes one when it
    /// is null; nothing is changed when the stream cannot be read.
    /// </summary>
    public static class OptzSerializer<TList, T> where TList : IList<T>, new()
    {
        public static void Read(BinaryReader a_Reader, ref TList a_List)
        {
            int count = OptzFormat.ReadCount(a_Reader);
            List<T> items = new List<T>();
            for (int i = 0; i < count; i++)
            {
                T item = default(T);
                OptzSerializer<T>.Read(a_Reader, ref item);
                items.Add(item);
            }

            if (a_List == null)
            {
                a_List = new TList();
            }
            a_List.Clear();
            for (int i = 0; i < items.Count; i++)
            {
                a_List.Add(items[i]);
            }
        }

        public static void Write(BinaryWriter a_Writer, TList a_List)
        {
            int count = a_List == null ? 0 : a_List.Count;
            OptzFormat.WriteCount(a_Writer, count);
            for (int i = 0; i < count; i++)
            {
                OptzSerializer<T>.Write(a_Writer, a_List[i]);
            }
        }
    }

    /// <summary>
    /// A dictionary of primitive keys and values. Read replaces the contents of the dictionary
    /// given, or makes one when it is null; nothing is changed when the stream cannot be read.
    /// </summary>
    public static class OptzSerializer<TDict, K, V> where TDict : IDictionary<K, V>, new()
    {
        public static void Read(BinaryReader a_Reader, ref TDict a_Dictionary)
        {
            int count = OptzFormat.ReadCount(a_Reader);
            Dictionary<K, V> items = new Dictionary<K, V>();
            for (int i = 0; i < count; i++)
            {
                K key = default(K);
                V value = default(V);
                OptzSerializer<K>.Read(a_Reader, ref key);
                OptzSerializer<V>.Read(a_Reader, ref value);
                OptzDictionaryFill.Add(items, key, value);
            }
            OptzDictionaryFill.Replace(ref a_Dictionary, items);
        }

        public static void Write(BinaryWriter a_Writer, TDict a_Dictionary)
        {
            OptzFormat.WriteCount(a_Writer, a_Dictionary == null ? 0 : a_Dictionary.Count);
            if (a_Dictionary == null)
            {
                return;
            }
            foreach (KeyValuePair<K, V> pair in a_Dictionary)
            {
                OptzSerializer<K>.Write(a_Writer, pair.Key);
                OptzSerializer<V>.Write(a_Writer, pair.Value);
            }
        }
    }

    /// <summary>
    /// The end of every dictionary Read: pairs are first read apart, then put in the caller's
    /// dictionary.
    /// </summary>
    internal static class OptzDictionaryFill
    {
        public static void Add<K, V>(Dictionary<K, V> a_Items, K a_Key, V a_Value)
        {
            if (a_Key == null)
            {
                throw new InvalidDataException("[OptimizedSerialization] A dictionary key in the stream is null.");
            }
            if (a_Items.ContainsKey(a_Key))
            {
                throw new InvalidDataException("[OptimizedSerialization] A dictionary key is twice in the stream: " + a_Key);
            }
            a_Items.Add(a_Key, a_Value);
        }

        public static void Replace<TDict, K, V>(ref TDict a_Dictionary, Dictionary<K, V> a_Items) where TDict : IDictionary<K, V>, new()
        {
            if (a_Dictionary == null)
            {
                a_Dictionary = new TDict();
            }
            a_Dictionary.Clear();
            foreach (KeyValuePair<K, V> pair in a_Items)
            {
                a_Dictionary.Add(pair.Key, pair.Value);
            }
        }
    }
}
