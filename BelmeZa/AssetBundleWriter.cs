/*
 * Stores the downloaded bundles on the real disk; writing and moving first create the target
 * folder, and a move overwrites any file already at its destination.
 */
using System.IO;

namespace BelmeZa
{
	/// <summary>
	/// Keeps the asset bundles on the disk.
	/// </summary>
	public class AssetBundleWriter : IAssetBundleWriter
	{
		public void WriteOnDisk(string a_Path, byte[] a_Data)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(a_Path));
			File.WriteAllBytes(a_Path, a_Data);
		}
		
		public void Move(string a_From, string a_To)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(a_To));
			File.Move(a_From, a_To, true);
		}
		
		public void Delete(string a_Path)
		{
			File.Delete(a_Path);
		}
	}
}
