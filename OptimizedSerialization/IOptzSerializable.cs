// IOptzSerializable: a class that writes and reads its own fields with the Optz serializers.
using System.IO;

namespace OptimizedSerialization
{
    public interface IOptzSerializable
    {
        /// <summary>
        /// Reads the fields in the order WriteBinary writes them and returns the object read
        /// (this, filled).
        /// </summary>
        IOptzSerializable ReadBinary(BinaryReader a_Reader);

        void WriteBinary(BinaryWriter a_Writer);
    }
}
