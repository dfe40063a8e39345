// OptzSerializerClass: reads and writes IOptzSerializable objects, alone, in a list, or as the
// values or the keys of a dictionary whose other side is a primitive (through OptzSerializer).
// The byte layout is in OptzFormat; a null object survives the round trip.
using System.Collections.Generic;
using System.IO;

namespace OptimizedSerialization
{
    public static class OptzSerializerClass<T> where T : class, IOptzSerializable, new()
    {
        /// <summary>
        /// A new T filled by its ReadBinary, or null when null was written.
        /// </summary>
        public static void Read(BinaryReader a_Reader, out T a_Value)
        {
            a_Value = null;
            if (!a_Reader.ReadBoolean())
            {
                return;
            }
            T value = new T();
            a_Value = (T)value.ReadBinary(a_Reader);
        }

        public static void Write(BinaryWriter a_Writer, T a_Value)
        {
            a_Writer.Write(a_Value != null);
            if (a_Value != null)
            {
                a_Value.WriteBinary(a_Writer);
            }
        }
    }

    /// <summary>
    /// A list of objects. Read replaces the contents of the list given, or makes one when it is
    /// null; nothing is changed when the stream cannot be read.
    /// </summary>
    public static class OptzSerializerClass<TList, T> where TList : IList<T>, new() where T : class, IOptzSerializable, new()
    {
        public static void Read(BinaryReader a_Reader, ref TList a_List)
        {
            int count = OptzFormat.ReadCount(a_Reader);
            List<T> items = new List<T>();
            for (int i = 0; i < count; i++)
            {
                T item;
                OptzSerializerClass<T>.Read(a_Reader, out item);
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
                OptzSerializerClass<T>.Write(a_Writer, a_List[i]);
            }
        }
    }

    /// <summary>
    /// A dictionary of primitive keys and object values. Read replaces the contents of the
    /// dictionary given, or makes one when it is null; nothing is changed when the stream cannot
    /// be read.
    /// </summary>
    public static class OptzSerializerClassValue<TDict, K, V> where TDict : IDictionary<K, V>, new() where V : class, IOptzSerializable, new()
    {
        public static void Read(BinaryReader a_Reader, ref TDict a_Dictionary)
        {
            int count = OptzFormat.ReadCount(a_Reader);
            Dictionary<K, V> items = new Dictionary<K, V>();
            for (int i = 0; i < count; i++)
            {
                K key = default(K);
                V value;
                OptzSerializer<K>.Read(a_Reader, ref key);
                OptzSerializerClass<V>.Read(a_Reader, out value);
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
                OptzSerializerClass<V>.Write(a_Writer, pair.Value);
            }
        }
    }

    /// <summary>
    /// A dictionary of object keys and primitive values. Read replaces the contents of the
    /// dictionary given, or makes one when it is null; nothing is changed when the stream cannot
    /// be read.
    /// </summary>
    public static class OptzSerializerClassKey<TDict, K, V> where TDict : IDictionary<K, V>, new() where K : class, IOptzSerializable, new()
    {
        public static void Read(BinaryReader a_Reader, ref TDict a_Dictionary)
        {
            int count = OptzFormat.ReadCount(a_Reader);
            Dictionary<K, V> items = new Dictionary<K, V>();
            for (int i = 0; i < count; i++)
            {
                K key;
                V value = default(V);
                OptzSerializerClass<K>.Read(a_Reader, out key);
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
                OptzSerializerClass<K>.Write(a_Writer, pair.Key);
                OptzSerializer<V>.Write(a_Writer, pair.Value);
            }
        }
    }
}
