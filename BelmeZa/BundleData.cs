using System.IO;
using OptimizedSerialization;

namespace BelmeZa
{
	/// <summary>
	/// One resource of an asset bundle, an entry of the bundle's IGLOO_CONFIG list.
	/// </summary>
	public class BundleData : IOptzSerializable
	{
		public RData m_RData = null;
		
		public IOptzSerializable ReadBinary(BinaryReader a_Reader)
		{
			OptzSerializerClass<RData>.Read(a_Reader, out m_RData);
			
			return this;
		}
		
		public void WriteBinary(BinaryWriter a_Writer)
		{
			OptzSerializerClass<RData>.Write(a_Writer, m_RData);
		}
	}
}
