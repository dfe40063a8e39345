using System;
using System.IO;

namespace BelmeZa
{
	/// <summary>
	/// Save method quick, derived of Save method Global
	/// Save class specific for quick save
	/// </summary>

	public class SaveMethodQuick  : SaveMethodGlobal
	{
		#region Constant
		/// <summary>
		/// Quick keys always end in this suffix, keeping them apart from advanced files.
		/// </summary>
		private const string m_SuffixeQuick = "_Qu";
		/// <summary>
		/// Quick files always sit at the root of the persistent folder.
		/// </summary>
		private const string m_PathFolderBase = "/";
		/// <summary>
		/// Every quick registration uses this same id, so only one manager can register per quick
		/// file; a second one is refused by RegisterDic.
		/// </summary>
		private const string m_NameManagerDefault = "QuickManagerId";
		#endregion
		
		#region Register data file
		/// <summary>
		/// Register callback to build a file independently, -on file === on object.
		/// </summary>
		/// <param name="a_NameFile">Filename.</param>
		/// <param name="a_Load">Method to load the corresponding manager 's datas (Called <see cref="SaveLoadMethods.LoadFromFile(string,List&lt;RegisteredDataFile&gt;)"/>).</param>
		/// <param name="a_Save">Method to save the corresponding manager 's datas (Called <see cref="SaveLoadMethods.SaveToFile(string,List&lt;RegisteredDataFile&gt;)"/>).</param>
		/// <param name="a_Reset">Method to reset (delete datas).</param>
		/// <param name="a_Version">Version of the file (maybe not use in the near future).</param>
		/// <param name="a_Userfolder">If set to <c>true</c>, this file should be save AFTER the call  <see cref="BelmeZa.ProfileManager.LoadUserInfo(bool,string,bool)"/> oe in a after a new user profile creation.</param>
		public void Register(string a_NameFile,
		                     Action<BinaryReader, int> a_Load,
		                     Action<BinaryWriter> a_Save,
		                     Action a_Reset,
		                     int a_Version,
		                     bool a_Userfolder)
		{
			// The key carries the suffix, while info.m_File holds the bare name.
			string nameFile = a_NameFile + m_SuffixeQuick;
			
			//Collecting info about registered file
			RegisteredDataFile info = new RegisteredDataFile(a_NameFile, m_PathFolderBase, m_NameManagerDefault, a_Load, a_Save, a_Reset, a_Version, a_Userfolder);
			
			if (a_Userfolder)
			{
				// Key example: name "Options" becomes "/Options_Qu".
				RegisterDic(m_DicDatasUser, m_PathFolderBase+nameFile, info);
				return;
			}

			RegisterDic(m_DicDatasGlobal, m_PathFolderBase+nameFile, info); 
		}
		#endregion
		
		#region Unregister
		/// <summary>
		/// Unregister callback to build a file independently, -on file === on object.
		/// </summary>
		/// <param name="a_NameFile">Filename.</param>
		/// <param name="a_UserOnly">If set to <c>true</c> this manager is only for user .</param>
		public void Unregister(string a_NameFile, bool a_UserOnly)
		{
			string nameFile = a_NameFile + m_SuffixeQuick;
			
			if (a_UserOnly)	
			{
				// The fixed id is removed, matching the one used at registration.
				UnregisterDic(m_DicDatasUser, m_PathFolderBase+nameFile, m_NameManagerDefault);
			}
			else
			{
				UnregisterDic(m_DicDatasGlobal, m_PathFolderBase+nameFile, m_NameManagerDefault);
			}
		}
		#endregion
		
		#region Load file (global or user)
		/// <summary>
		/// Loads a quick save file.
		/// </summary>
		/// <returns><c>true</c>, if quick save file was loaded, <c>false</c> otherwise.</returns>
		/// <param name="a_NameFile">Name file.</param>
		/// <param name="a_UserFile">If set to <c>true</c> this save profile is for user only, else is a global profile.</param>
		public bool LoadDataFromFile(string a_NameFile, bool a_UserFile)
		{
			string nameFile = a_NameFile + m_SuffixeQuick;
			
			if (a_UserFile)
			{
				if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
				{
					// "/" makes SetPathUser drop the folder part, giving the user folder plus
					// "Options_Qu" and the extension.
					return LoadDataFromFile(SetPathUser(m_PathFolderBase, nameFile), m_DicDatasUser[m_PathFolderBase+nameFile]);
				}
				else
				{
					UnityEngine.Debug.LogWarning("[IGLOO] ProfileManager: ProfileManager.Instance.CurrentUser == null");
					return false;
				}
			}
			else
			{
				// Throws KeyNotFoundException if this name was never registered as a global file.
				return LoadDataFromFile(SetPath(m_PathFolderBase, nameFile), m_DicDatasGlobal[m_PathFolderBase+nameFile]);
			}
		}
		#endregion
		
		#region Save file (global or user)
		/// <summary>
		/// Saves a quick save file.
		/// </summary>
		/// <returns><c>true</c>, if quick save file was saved, <c>false</c> otherwise.</returns>
		/// <param name="a_NameFile">Name file.</param>
		/// <param name="a_UserFile">If set to <c>true</c> this save profile is for user only, else is a global profile.</param>
		public bool SaveDataToFile(string a_NameFile, bool a_UserFile)
		{
			string nameFile = a_NameFile + m_SuffixeQuick;
			
			if (a_UserFile)
			{
				if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
				{
					// Requires a current user; otherwise logs and returns false without writing.
					return SaveDataToFile(SetPathUser(m_PathFolderBase, nameFile), m_DicDatasUser[m_PathFolderBase+nameFile]);
				}
				else
				{
					UnityEngine.Debug.LogWarning("[IGLOO] ProfileManager: ProfileManager.Instance.CurrentUser == null");
					return false;
				}
			}
			else
			{
				return SaveDataToFile(SetPath(m_PathFolderBase, nameFile), m_DicDatasGlobal[m_PathFolderBase+nameFile]);
			}
		}
		#endregion
		
		#region Reset
		/// <summary>
		/// Resets a quick save file.
		/// </summary>
		/// <param name="a_NameFile">Name file.</param>
		/// <param name="a_UserFile">If set to <c>true</c> this save profile is for user only, else is a global profile.</param>
		public void ResetDataFile(string a_NameFile, bool a_UserFile)
		{
			string nameFile = a_NameFile + m_SuffixeQuick;
			
			if (a_UserFile)
			{
				if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
				{
					// Runs the single reset callback; with no current user this does nothing.
					ResetDataFile(m_PathFolderBase+nameFile, m_DicDatasUser[m_PathFolderBase+nameFile]);
				}
			}
			else
			{
				ResetDataFile(m_PathFolderBase+nameFile, m_DicDatasGlobal[m_PathFolderBase+nameFile]);
			}
		}
		#endregion
	}
}
