using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// An asset bundle the ResourcesLoader holds open, and how many requests hold it.
	/// </summary>
	public class OpenedBundle
	{
		public WWW m_Bundle = null;
		public int m_Request = 0;
		
		/// <summary>
		/// Opened for its first request.
		/// </summary>
		public OpenedBundle(WWW a_Bundle)
		{
			m_Bundle = a_Bundle;
			m_Request = 1;
		}
		
		/// <summary>
		/// Unloads the bundle, keeping the objects loaded from it, and ends the download.
		/// </summary>
		public void CloseBundle()
		{
			if(m_Bundle.isDone && string.IsNullOrEmpty(m_Bundle.error))
			{
				m_Bundle.assetBundle.Unload(false);
			}
			m_Bundle.Dispose();
		}
	}
}
