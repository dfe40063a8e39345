// OptzFormat: the byte layout shared by the Optz serializers.
//   int     7-bit encoded (1 byte up to 127, 5 for a negative value)
//   bool    1 byte
//   string  7-bit encoded (UTF-8 byte count + 1), 0 for null, then the UTF-8 bytes
//   byte[]  7-bit encoded (length + 1), 0 for null, then the bytes
//   list    7-bit encoded count, then the items; a null list is written as an empty one
//   dict    7-bit encoded count, then key, value, key, value...; null written as empty
//   IOptzSerializable  1 byte (0 null, 1 present), then its own WriteBinary
// A cut-off stream throws EndOfStreamException.
using System;
using System.IO;
using System.Text;

namespace OptimizedSerialization
{
    internal static class OptzFormat
    {
        /// <summary>
        /// The reader of the primitive type T (int, bool, string or byte[]).
        /// </summary>
        public static Func<BinaryReader, T> GetReader<T>()
        {
            Type type = typeof(T);
            if (type == typeof(int))
                return (Func<BinaryReader, T>)(object)new Func<BinaryReader, int>(a_Reader => a_Reader.Read7BitEncodedInt());
            if (type == typeof(bool))
                return (Func<BinaryReader, T>)(object)new Func<BinaryReader, bool>(a_Reader => a_Reader.ReadBoolean());
            if (type == typeof(string))
                return (Func<BinaryReader, T>)(object)new Func<BinaryReader, string>(ReadString);
            return (Func<BinaryReader, T>)(object)new Func<BinaryReader, byte[]>(ReadByteArray);
        }

        /// <summary>
        /// The writer of the primitive type T (int, bool, string or byte[]).
        /// </summary>
        public static Action<BinaryWriter, T> GetWriter<T>()
        {
            Type type = typeof(T);
            if (type == typeof(int))
                return (Action<BinaryWriter, T>)(object)new Action<BinaryWriter, int>((a_Writer, a_Value) => a_Writer.Write7BitEncodedInt(a_Value));
            if (type == typeof(bool))
                return (Action<BinaryWriter, T>)(object)new Action<BinaryWriter, bool>((a_Writer, a_Value) => a_Writer.Write(a_Value));
            if (type == typeof(string))
                return (Action<BinaryWriter, T>)(object)new Action<BinaryWriter, string>((a_Writer, a_Value) => WriteByteArray(a_Writer, a_Value == null ? null : Encoding.UTF8.GetBytes(a_Value)));
            return (Action<BinaryWriter, T>)(object)new Action<BinaryWriter, byte[]>(WriteByteArray);
        }

        private static string ReadString(BinaryReader a_Reader)
        {
            byte[] bytes = ReadByteArray(a_Reader);
            return bytes == null ? null : Encoding.UTF8.GetString(bytes);
        }

        private static byte[] ReadByteArray(BinaryReader a_Reader)
        {
            int length = a_Reader.Read7BitEncodedInt() - 1;
            if (length == -1)
            {
                return null;
            }
            byte[] bytes = a_Reader.ReadBytes(length);
            if (bytes.Length != length)
            {
                throw new EndOfStreamException("[OptimizedSerialization] The stream ends inside an item.");
            }
            return bytes;
        }

        private static void WriteByteArray(BinaryWriter a_Writer, byte[] a_Value)
        {
            a_Writer.Write7BitEncodedInt(a_Value == null ? 0 : a_Value.Length + 1);
            if (a_Value != null)
            {
                a_Writer.Write(a_Value);
            }
        }
    }
}
