namespace BelmeZa
{
	/// <summary>
	/// The web player has no disk: its bundles stay in the browser's cache
	/// (WWW.LoadFromCacheOrDownload), so there is nothing to write, move or delete.
	/// </summary>
	public class AssetBundleWebWriter : IAssetBundleWriter
	{
		public void WriteOnDisk(string a_Path, byte[] a_Data)
		{
		}
		
		public void Move(string a_From, string a_To)
		{
		}
		
		public void Delete(string a_Path)
		{
		}
	}
}
