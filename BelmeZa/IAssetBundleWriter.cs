namespace BelmeZa
{
	/// <summary>
	/// Where the ResourcesLoader keeps the asset bundles it downloads.
	/// </summary>
	public interface IAssetBundleWriter
	{
		/// <summary>
		/// Writes the file, making its folder; throws when it cannot.
		/// </summary>
		void WriteOnDisk(string a_Path, byte[] a_Data);
		
		/// <summary>
		/// Moves the file over any file at a_To.
		/// </summary>
		void Move(string a_From, string a_To);
		
		/// <summary>
		/// A missing file is not an error.
		/// </summary>
		void Delete(string a_Path);
	}
}
