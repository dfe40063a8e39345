using System.IO;
using System;

namespace BelmeZa
{
	/// <summary>
	/// Save method advanced, derived of Save method global
	/// Save class specific for advanced save
	/// </summary>
	public class SaveMethodAdvanced : SaveMethodGlobal
	{
		#region Constant
		/// <summary>
		/// Appended to every file name so advanced files never share keys or files with quick ones.
		/// </summary>
		private const string m_SuffixeAdvanced = "_Ad";
		#endregion
		
		#region Register data file	
		/// <summary>
		/// Register advanced managers.
		/// </summary>
		/// <param name="a_Path">Path for the file.</param>
		/// <param name="a_NameFile">Filename.</param>
		/// <param name="a_InfoRegistration">Manager 's callback association.</param>
		[Obsolete]
		public void Register(string a_Path,
		                     string a_NameFile,
		                     RegisteredDataFile a_InfoRegistration)
		{
			// The key here is a_Path + name + suffix, so a_Path must carry its own trailing "/" to
			// match the loading key.
			string nameFile = a_NameFile + m_SuffixeAdvanced;
			
			if (a_InfoRegistration.m_UserFolder)
			{
				RegisterDic(m_DicDatasUser, a_Path+nameFile, a_InfoRegistration);
			}
			else
			{
				RegisterDic(m_DicDatasGlobal, a_Path+nameFile, a_InfoRegistration);
			}
		}
		/// <summary>
		/// Register advanced managers.
		/// </summary>
		/// <param name="a_InfoRegistration">Manager 's callback association.</param>
		public void Register(RegisteredDataFile a_InfoRegistration)
		{
			// The caller's m_File gains the suffix too. Registering the same object twice would
			// append the suffix twice and build a different key.
			a_InfoRegistration.m_File += m_SuffixeAdvanced;
			
			if (a_InfoRegistration.m_UserFolder)
			{
				RegisterDic(m_DicDatasUser, a_InfoRegistration);
			}
			else
			{
				RegisterDic(m_DicDatasGlobal, a_InfoRegistration);
			}
		}
		#endregion
		
		#region Unregister
		/// <summary>
		/// Unregister advanced managers.
		/// </summary>
		/// <param name="a_Path">Path for the file.</param>
		/// <param name="a_NameFile">Filename.</param>
		/// <param name="a_ManagerId">Identifier to find the manager.</param>
		/// <param name="a_UserOnly">If set to <c>true</c> this manager is only for user .</param>
		public void Unregister(string a_Path,
		                       string a_NameFile,
		                       string a_ManagerId,
		                       bool a_UserOnly)
		{
			// The suffix is added here, so callers pass the bare file name.
			string nameFile = a_NameFile + m_SuffixeAdvanced;
			
			if (a_UserOnly)	
			{
				UnregisterDic(m_DicDatasUser, a_Path+nameFile, a_ManagerId);
			}
			else
			{
				UnregisterDic(m_DicDatasGlobal, a_Path+nameFile, a_ManagerId);
			}
		}
		/// <summary>
		/// Unregister advanced managers.
		/// </summary>
		/// <param name="a_InfoRegistration">Manager 's callback association.</param>
		public void Unregister(RegisteredDataFile a_InfoRegistration)
		{
			// m_File already holds the suffix Register added, so the key is m_Path + m_File as is.
			UnregisterDic(a_InfoRegistration.m_UserFolder ? m_DicDatasUser : m_DicDatasGlobal, a_InfoRegistration.m_Path+a_InfoRegistration.m_File, a_InfoRegistration.m_ManagerId);
		}
		#endregion
		
		#region Load file (global or user)
		/// <summary>
		/// Loads a advanced save file.
		/// </summary>
		/// <returns><c>true</c>, if datas was loaded, <c>false</c> otherwise.</returns>
		/// <param name="a_Path">Path.</param>
		/// <param name="a_NameFile">Name file.</param>
		/// <param name="a_UserFile">If set to <c>true</c> this save profile is for user only, else is a global profile.</param>
		public bool LoadDataFromFile(string a_Path, string a_NameFile, bool a_UserFile)
		{
			// The same path and name must be given as at registration, else the indexer below
			// throws KeyNotFoundException.
			string nameFile = a_NameFile + m_SuffixeAdvanced;
			
			if (a_UserFile)
			{
				if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
				{
					// A user file is looked up only in the user dictionary; a global registration
					// of the same name is not found here.
					return LoadDataFromFile(SetPathUser(a_Path, nameFile), m_DicDatasUser[a_Path+nameFile]);
				}
				else
				{
					UnityEngine.Debug.LogWarning("[IGLOO] ProfileManager: ProfileManager.Instance.CurrentUser == null");
					return false;
				}
			}
			else
			{
				return LoadDataFromFile(SetPath(a_Path, nameFile), m_DicDatasGlobal[a_Path+nameFile]);
			}
		}

		/// <summary>
		/// Load only specific manager.
		/// </summary>
		/// <returns><c>true</c>, if data from file was loaded, <c>false</c> otherwise.</returns>
		/// <param name="a_Path">A path.</param>
		/// <param name="a_NameFile">A name file.</param>
		/// <param name="a_ManagerId">A manager identifier.</param>
		/// <param name="a_UserFile">If set to <c>true</c> a user file.</param>
		public bool LoadPartialFromFile(string a_Path, string a_NameFile, string a_ManagerId, bool a_UserFile)
		{
			// The whole list for the file is looked up, then the backend reads only this manager.
			string nameFile = a_NameFile + m_SuffixeAdvanced;
			
			if (a_UserFile)
			{
				if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
				{
					return LoadDataPartialFromFile(SetPathUser(a_Path, nameFile), a_ManagerId, m_DicDatasUser[a_Path+nameFile]);
				}
				else
				{
					UnityEngine.Debug.LogWarning("[IGLOO] ProfileManager: ProfileManager.Instance.CurrentUser == null");
					return false;
				}
			}
			else
			{
				return LoadDataPartialFromFile(SetPath(a_Path, nameFile), a_ManagerId, m_DicDatasGlobal[a_Path+nameFile]);
			}
		}
		#endregion
		
		#region Save file (global or user)
		/// <summary>
		/// Saves a advanced save file.
		/// </summary>
		/// <returns><c>true</c>, if datas was saved, <c>false</c> otherwise.</returns>
		/// <param name="a_Path">Path.</param>
		/// <param name="a_NameFile">Name file.</param>
		/// <param name="a_UserFile">If set to <c>true</c> this save profile is for user only, else is a global profile.</param>
		public bool SaveDataToFile(string a_Path, string a_NameFile, bool a_UserFile)
		{
			// Writes every manager registered on this file, not only the caller's.
			string nameFile = a_NameFile + m_SuffixeAdvanced;
			
			if (a_UserFile)
			{
				if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
				{
					return SaveDataToFile(SetPathUser(a_Path, nameFile), m_DicDatasUser[a_Path+nameFile]);
				}
				else
				{
					UnityEngine.Debug.LogWarning("[IGLOO] ProfileManager: ProfileManager.Instance.CurrentUser == null");
					return false;
				}
			}
			else
			{
				return SaveDataToFile(SetPath(a_Path, nameFile),m_DicDatasGlobal[a_Path+nameFile]);
			}
		}
		
		/// <summary>
		/// Saves a advanced save file.
		/// </summary>
		/// <returns><c>true</c>, if file was saved, <c>false</c> otherwise.</returns>
		/// <param name="a_Path">A path.</param>
		/// <param name="a_NameFile">A name file.</param>
		/// <param name="a_ManagerId">A manager identifier.</param>
		/// <param name="a_UserFile">If set to <c>true</c> a user file.</param>
		public bool SavePartialFile(string a_Path, string a_NameFile, string a_ManagerId, bool a_UserFile)
		{
			//Partial Save always advanced on resource
			string nameFile = a_NameFile + m_SuffixeAdvanced;
			
			// With no current user nothing is written and false is returned.
			if (a_UserFile)
			{
				if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
				{
					return SaveDataPartialFile(SetPathUser(a_Path, nameFile), a_ManagerId, m_DicDatasUser[a_Path+nameFile]);
				}
				else
				{
					UnityEngine.Debug.LogWarning("[IGLOO] ProfileManager: ProfileManager.Instance.CurrentUser == null");
					return false;
				}
			}
			else
			{
				return SaveDataPartialFile(SetPath(a_Path, nameFile), a_ManagerId, m_DicDatasGlobal[a_Path+nameFile]);
			}
		}
		#endregion
		
		#region Reset
		/// <summary>
		/// Resets a advanced save file.
		/// </summary>
		/// <param name="a_Path">Path.</param>
		/// <param name="a_NameFile">Name file.</param>
		/// <param name="a_UserFile">If set to <c>true</c> this save profile is for user only, else is a global profile.</param>
		public void ResetDataFile(string a_Path, string a_NameFile, bool a_UserFile)
		{
			// The suffix is added here, matching the registered key.
			string nameFile = a_NameFile + m_SuffixeAdvanced;
			
			if (a_UserFile)
			{
				if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
				{
					// With no current user the user reset silently does nothing.
					ResetDataFile(a_Path+nameFile, m_DicDatasUser[a_Path+nameFile]);
				}
			}
			else
			{
				ResetDataFile(a_Path+nameFile, m_DicDatasGlobal[a_Path+nameFile]);
			}
		}

		/// <summary>
		/// Resets only the named manager; other managers on the same file keep their state.
		/// </summary>
		public void ResetPartialFile(string a_Path, string a_NameFile, string a_ManagerId, bool a_UserFile)
		{
			string nameFile = a_NameFile + m_SuffixeAdvanced;
			
			if (a_UserFile)
			{
				if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
				{
					ResetPartialFile(a_Path+nameFile, a_ManagerId, m_DicDatasUser[a_Path+nameFile]);
				}
			}
			else
			{
				ResetPartialFile(a_Path+nameFile, a_ManagerId, m_DicDatasGlobal[a_Path+nameFile]);
			}
		
		}
		#endregion
	}
}
