using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Where the ResourcesLoader finds its remote catalogue, and which of its bundles it takes.
	/// </summary>
	public class AssetBundleSettings : ScriptableObject
	{
		/// <summary>
		/// URL of the catalogue's folder, ending with "/"; bundles of version N are at Root + "../VN/" + their path.
		/// </summary>
		public string m_AssetsBundleRoot = string.Empty;
		/// <summary>
		/// File name of the catalogue (an AssetBundeData) under the root.
		/// </summary>
		public string m_AssetsBundleName = string.Empty;
		/// <summary>
		/// A catalogue whose minimum application version is above this one is refused.
		/// </summary>
		public int mAppVersion = 0;
		/// <summary>
		/// Regular expressions of the bundle keys to download; empty takes them all.
		/// </summary>
		public List<string> m_IncludedAssetbundles = new List<string>();
	}
}
