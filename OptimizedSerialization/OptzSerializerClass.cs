// OptzSerializerClass: reads and writes IOptzSerializable objects, alone, in a list, or as the
// values or the keys of a dictionary whose other side is a primitive (through OptzSerializer).
// The byte layout is in OptzFormat; a null object survives the round trip.
using System;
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
            a_Value = (T)new T().ReadBinary(a_Reader);
        }

        public static void Write(BinaryWriter a_Writer, T a_Value)
        {
            a_Writer.Write(a_Value != null);
            if (a_Value != null)
            {
                a_Value.WriteBinary(a_Writer);
            }
        }

        internal static T ReadOne(BinaryReader a_Reader)
        {
            T value;
            Read(a_Reader, out value);
            return value;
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
            OptzCollections.ReadList(a_Reader, ref a_List, OptzSerializerClass<T>.ReadOne);
        }

        public static void Write(BinaryWriter a_Writer, TList a_List)
        {
            OptzCollections.WriteList(a_Writer, a_List, OptzSerializerClass<T>.Write);
        }
    }

    /// <summary>
    /// A dictionary of primitive keys and object values, read and written as OptzSerializer's.
    /// </summary>
    public static class OptzSerializerClassValue<TDict, K, V> where TDict : IDictionary<K, V>, new() where V : class, IOptzSerializable, new()
    {
        public static void Read(BinaryReader a_Reader, ref TDict a_Dictionary)
        {
            OptzCollections.ReadDictionary(a_Reader, ref a_Dictionary, OptzSerializer<K>.ReadOne, OptzSerializerClass<V>.ReadOne);
        }

        public static void Write(BinaryWriter a_Writer, TDict a_Dictionary)
        {
            OptzCollections.WriteDictionary(a_Writer, a_Dictionary, OptzSerializer<K>.Write, OptzSerializerClass<V>.Write);
        }
    }

    /// <summary>
    /// A dictionary of object keys and primitive values, read and written as OptzSerializer's.
    /// </summary>
    public static class OptzSerializerClassKey<TDict, K, V> where TDict : IDictionary<K, V>, new() where K : class, IOptzSerializable, new()
    {
        public static void Read(BinaryReader a_Reader, ref TDict a_Dictionary)
        {
            OptzCollections.ReadDictionary(a_Reader, ref a_Dictionary, OptzSerializerClass<K>.ReadOne, OptzSerializer<V>.ReadOne);
        }

        public static void Write(BinaryWriter a_Writer, TDict a_Dictionary)
        {
            OptzCollections.WriteDictionary(a_Writer, a_Dictionary, OptzSerializerClass<K>.Write, OptzSerializer<V>.Write);
        }
    }
}
