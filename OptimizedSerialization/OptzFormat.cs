// OptzFormat: the byte layout shared by the Optz serializers.
//   int     7-bit encoded (1 byte up to 127, 5 for a negative value)
//   bool    1 byte
//   string  7-bit encoded (UTF-8 byte count + 1), 0 for null, then the UTF-8 bytes
//   byte[]  7-bit encoded (length + 1), 0 for null, then the bytes
//   list    7-bit encoded count, then the items; a null list is written as an empty one
//   dict    7-bit encoded count, then key, value, key, value...; null written as empty
//   IOptzSerializable  1 byte (0 null, 1 present), then its own WriteBinary
// A cut-off stream throws EndOfStreamException, a damaged size InvalidDataException.
using System;
using System.IO;
using System.Text;

namespace OptimizedSerialization
{
    internal static class OptzFormat
    {
        private static readonly UTF8Encoding m_Utf8 = new UTF8Encoding(false, true);

        #region Sizes

        public static void WriteCount(BinaryWriter a_Writer, int a_Count)
        {
            a_Writer.Write7BitEncodedInt(a_Count);
        }

        public static int ReadCount(BinaryReader a_Reader)
        {
            int count = a_Reader.Read7BitEncodedInt();
            CheckSize(a_Reader, count);
            return count;
        }

        /// <summary>
        /// Writes the size of a string or byte array; null is written as its own value.
        /// </summary>
        private static void WriteNullableSize(BinaryWriter a_Writer, int a_Size, bool a_IsNull)
        {
            a_Writer.Write7BitEncodedInt(a_IsNull ? 0 : a_Size + 1);
        }

        /// <summary>
        /// -1 for null.
        /// </summary>
        private static int ReadNullableSize(BinaryReader a_Reader)
        {
            int size = a_Reader.Read7BitEncodedInt() - 1;
            if (size == -1)
            {
                return -1;
            }
            CheckSize(a_Reader, size);
            return size;
        }

        /// <summary>
        /// Every item takes at least one byte, so a size beyond what is left of a seekable stream
        /// means a cut-off stream; checking it first also keeps a damaged size from allocating.
        /// </summary>
        private static void CheckSize(BinaryReader a_Reader, int a_Size)
        {
            if (a_Size < 0)
            {
                throw new InvalidDataException("[OptimizedSerialization] Negative size " + a_Size + " in the stream.");
            }

            Stream stream = a_Reader.BaseStream;
            if (stream.CanSeek && a_Size > stream.Length - stream.Position)
            {
                throw new EndOfStreamException("[OptimizedSerialization] Size " + a_Size + " goes past the end of the stream.");
            }
        }

        private static byte[] ReadExactly(BinaryReader a_Reader, int a_Length)
        {
            byte[] bytes = a_Reader.ReadBytes(a_Length);
            if (bytes.Length != a_Length)
            {
                throw new EndOfStreamException("[OptimizedSerialization] The stream ends inside an item.");
            }
            return bytes;
        }
        #endregion

        #region Primitives

        /// <summary>
        /// The reader of the primitive type T, or null when T is not supported.
        /// </summary>
        public static Func<BinaryReader, T> GetReader<T>()
        {
            Type type = typeof(T);
            if (type == typeof(int))
                return (Func<BinaryReader, T>)(object)new Func<BinaryReader, int>(ReadInt);
            if (type == typeof(bool))
                return (Func<BinaryReader, T>)(object)new Func<BinaryReader, bool>(ReadBool);
            if (type == typeof(string))
                return (Func<BinaryReader, T>)(object)new Func<BinaryReader, string>(ReadString);
            if (type == typeof(byte[]))
                return (Func<BinaryReader, T>)(object)new Func<BinaryReader, byte[]>(ReadByteArray);
            return null;
        }

        /// <summary>
        /// The writer of the primitive type T, or null when T is not supported.
        /// </summary>
        public static Action<BinaryWriter, T> GetWriter<T>()
        {
            Type type = typeof(T);
            if (type == typeof(int))
                return (Action<BinaryWriter, T>)(object)new Action<BinaryWriter, int>(WriteInt);
            if (type == typeof(bool))
                return (Action<BinaryWriter, T>)(object)new Action<BinaryWriter, bool>(WriteBool);
            if (type == typeof(string))
                return (Action<BinaryWriter, T>)(object)new Action<BinaryWriter, string>(WriteString);
            if (type == typeof(byte[]))
                return (Action<BinaryWriter, T>)(object)new Action<BinaryWriter, byte[]>(WriteByteArray);
            return null;
        }

        private static int ReadInt(BinaryReader a_Reader)
        {
            return a_Reader.Read7BitEncodedInt();
        }

        private static void WriteInt(BinaryWriter a_Writer, int a_Value)
        {
            a_Writer.Write7BitEncodedInt(a_Value);
        }

        private static bool ReadBool(BinaryReader a_Reader)
        {
            return a_Reader.ReadBoolean();
        }

        private static void WriteBool(BinaryWriter a_Writer, bool a_Value)
        {
            a_Writer.Write(a_Value);
        }

        private static string ReadString(BinaryReader a_Reader)
        {
            int length = ReadNullableSize(a_Reader);
            if (length < 0)
            {
                return null;
            }
            try
            {
                return m_Utf8.GetString(ReadExactly(a_Reader, length));
            }
            catch (DecoderFallbackException e)
            {
                throw new InvalidDataException("[OptimizedSerialization] A string is not valid UTF-8.", e);
            }
        }

        private static void WriteString(BinaryWriter a_Writer, string a_Value)
        {
            if (a_Value == null)
            {
                WriteNullableSize(a_Writer, 0, true);
                return;
            }
            byte[] bytes = m_Utf8.GetBytes(a_Value);
            WriteNullableSize(a_Writer, bytes.Length, false);
            a_Writer.Write(bytes);
        }

        private static byte[] ReadByteArray(BinaryReader a_Reader)
        {
            int length = ReadNullableSize(a_Reader);
            return length < 0 ? null : ReadExactly(a_Reader, length);
        }

        private static void WriteByteArray(BinaryWriter a_Writer, byte[] a_Value)
        {
            WriteNullableSize(a_Writer, a_Value == null ? 0 : a_Value.Length, a_Value == null);
            if (a_Value != null)
            {
                a_Writer.Write(a_Value);
            }
        }
        #endregion
    }
}
