// OptzSerializer: reads and writes primitives (int, bool, string, byte[]) and the collections of
// them the save system stores. The byte layout is in OptzFormat.
using System;
using System.Collections.Generic;
using System.IO;

namespace OptimizedSerialization
{
    /// <summary>
    /// One primitive value: int, bool, string or byte[].
    /// </summary>
    public static class OptzSerializer<T>
    {
        private static readonly Func<BinaryReader, T> m_Reader = OptzFormat.GetReader<T>();
        private static readonly Action<BinaryWriter, T> m_Writer = OptzFormat.GetWriter<T>();

        public static void Read(BinaryReader a_Reader, ref T a_Value)
        {
            a_Value = m_Reader(a_Reader);
        }

        public static void Write(BinaryWriter a_Writer, T a_Value)
        {
            m_Writer(a_Writer, a_Value);
        }

        internal static T ReadOne(BinaryReader a_Reader)
        {
            return m_Reader(a_Reader);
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
            OptzCollections.ReadList(a_Reader, ref a_List, OptzSerializer<T>.ReadOne);
        }

        public static void Write(BinaryWriter a_Writer, TList a_List)
        {
            OptzCollections.WriteList(a_Writer, a_List, OptzSerializer<T>.Write);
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
            OptzCollections.ReadDictionary(a_Reader, ref a_Dictionary, OptzSerializer<K>.ReadOne, OptzSerializer<V>.ReadOne);
        }

        public static void Write(BinaryWriter a_Writer, TDict a_Dictionary)
        {
            OptzCollections.WriteDictionary(a_Writer, a_Dictionary, OptzSerializer<K>.Write, OptzSerializer<V>.Write);
        }
    }

    /// <summary>
    /// The lists and dictionaries of every serializer, given how one item is read and written:
    /// the items are first read apart, then put in the caller's collection.
    /// </summary>
    internal static class OptzCollections
    {
        public static void ReadList<TList, T>(BinaryReader a_Reader, ref TList a_List, Func<BinaryReader, T> a_ReadItem) where TList : IList<T>, new()
        {
            int count = a_Reader.Read7BitEncodedInt();
            List<T> items = new List<T>();
            for (int i = 0; i < count; i++)
            {
                items.Add(a_ReadItem(a_Reader));
            }
            if (a_List == null)
            {
                a_List = new TList();
            }
            a_List.Clear();
            foreach (T item in items)
            {
                a_List.Add(item);
            }
        }

        public static void WriteList<T>(BinaryWriter a_Writer, IList<T> a_List, Action<BinaryWriter, T> a_WriteItem)
        {
            int count = a_List == null ? 0 : a_List.Count;
            a_Writer.Write7BitEncodedInt(count);
            for (int i = 0; i < count; i++)
            {
                a_WriteItem(a_Writer, a_List[i]);
            }
        }

        public static void ReadDictionary<TDict, K, V>(BinaryReader a_Reader, ref TDict a_Dictionary, Func<BinaryReader, K> a_ReadKey, Func<BinaryReader, V> a_ReadValue) where TDict : IDictionary<K, V>, new()
        {
            int count = a_Reader.Read7BitEncodedInt();
            Dictionary<K, V> items = new Dictionary<K, V>();
            for (int i = 0; i < count; i++)
            {
                K key = a_ReadKey(a_Reader);
                items.Add(key, a_ReadValue(a_Reader));
            }
            if (a_Dictionary == null)
            {
                a_Dictionary = new TDict();
            }
            a_Dictionary.Clear();
            foreach (KeyValuePair<K, V> pair in items)
            {
                a_Dictionary.Add(pair.Key, pair.Value);
            }
        }

        public static void WriteDictionary<K, V>(BinaryWriter a_Writer, IDictionary<K, V> a_Dictionary, Action<BinaryWriter, K> a_WriteKey, Action<BinaryWriter, V> a_WriteValue)
        {
            a_Writer.Write7BitEncodedInt(a_Dictionary == null ? 0 : a_Dictionary.Count);
            if (a_Dictionary == null)
            {
                return;
            }
            foreach (KeyValuePair<K, V> pair in a_Dictionary)
            {
                a_WriteKey(a_Writer, pair.Key);
                a_WriteValue(a_Writer, pair.Value);
            }
        }
    }
}
