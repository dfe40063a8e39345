using System.IO;
using OptimizedSerialization;

namespace BelmeZa
{
	/// <summary>
	/// One asset bundle of the catalogue. Its path ends with "-" and a part of its own
	/// ("Chars/Heroes-3.assetbundle"); without that part it is the bundle's key ("Chars/Heroes").
	/// A bundle linked to a streamed scene has it beside it, with ".unity3d" for ".assetbundle".
	/// </summary>
	public class BundleInfos : IOptzSerializable
	{
		public string m_Path = string.Empty;
		public int m_Version = 0;
		public int m_Size = 0;
		/// <summary>
		/// MD5 of the bundle's file, in hexadecimal.
		/// </summary>
		public string m_MD5 = string.Empty;
		public bool m_LinkedToStreamedScene = false;
		public int m_StreamedSceneSize = 0;
		
		public BundleInfos()
		{
		}
		
		/// <param name="a_StreamedSceneMD5">MD5 of the streamed scene's file; nothing reads it, so it is not kept.</param>
		public BundleInfos(string a_Path, int a_Version, int a_Size, string a_MD5, bool a_LinkedToStreamedScene, int a_StreamedSceneSize, string a_StreamedSceneMD5)
		{
			m_Path = a_Path;
			m_Version = a_Version;
			m_Size = a_Size;
			m_MD5 = a_MD5;
			m_LinkedToStreamedScene = a_LinkedToStreamedScene;
			m_StreamedSceneSize = a_StreamedSceneSize;
		}
		
		public IOptzSerializable ReadBinary(BinaryReader a_Reader)
		{
			OptzSerializer<string>.Read(a_Reader, ref m_Path);
			OptzSerializer<int>.Read(a_Reader, ref m_Version);
			OptzSerializer<int>.Read(a_Reader, ref m_Size);
			OptzSerializer<string>.Read(a_Reader, ref m_MD5);
			OptzSerializer<bool>.Read(a_Reader, ref m_LinkedToStreamedScene);
			OptzSerializer<int>.Read(a_Reader, ref m_StreamedSceneSize);
			
			return this;
		}
		
		public void WriteBinary(BinaryWriter a_Writer)
		{
			OptzSerializer<string>.Write(a_Writer, m_Path);
			OptzSerializer<int>.Write(a_Writer, m_Version);
			OptzSerializer<int>.Write(a_Writer, m_Size);
			OptzSerializer<string>.Write(a_Writer, m_MD5);
			OptzSerializer<bool>.Write(a_Writer, m_LinkedToStreamedScene);
			OptzSerializer<int>.Write(a_Writer, m_StreamedSceneSize);
		}
	}
}
