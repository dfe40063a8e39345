/*
 * The remote catalogue as a binary record: the minimum application version, the bundle version,
 * then the list of BundleInfos, read and written through OptimizedSerialization.
 */
using System.Collections.Generic;
using System.IO;
using OptimizedSerialization;

namespace BelmeZa
{
	/// <summary>
	/// The remote catalogue of the asset bundles.
	/// </summary>
	public class AssetBundeData : IOptzSerializable
	{
		public int m_MinimumAppVersion = 0;
		public int m_BundleVersion = 0;
		public List<BundleInfos> m_AssetBundleInfos = new List<BundleInfos>();
		
		public IOptzSerializable ReadBinary(BinaryReader a_Reader)
		{
			// ReadBinary must read the fields in the order WriteBinary writes them; reordering
			// either one breaks every stored catalogue.
			OptzSerializer<int>.Read(a_Reader, ref m_MinimumAppVersion);
			OptzSerializer<int>.Read(a_Reader, ref m_BundleVersion);
			OptzSerializerClass<List<BundleInfos>, BundleInfos>.Read(a_Reader, ref m_AssetBundleInfos);
			
			return this;
		}
		
		public void WriteBinary(BinaryWriter a_Writer)
		{
			OptzSerializer<int>.Write(a_Writer, m_MinimumAppVersion);
			OptzSerializer<int>.Write(a_Writer, m_BundleVersion);
			OptzSerializerClass<List<BundleInfos>, BundleInfos>.Write(a_Writer, m_AssetBundleInfos);
		}
	}
}
