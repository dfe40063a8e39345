using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Save Methode Global, founding object for save class and working path
	/// </summary>
	public abstract class SaveMethodGlobal
	{
		#region Components Save/Load
		/// <summary>
		/// Backend shared by every save method instance, since the field is static; until it is
		/// set, every load and save returns false after logging.
		/// </summary>
		private static SaveLoadMethods m_ReadWriteData = null;
        /// <summary>
        /// The getter is private so outside code can plug in a backend but never read it back
        /// through this property.
        /// </summary>
        public static SaveLoadMethods ReadWriteInstance { 
            private get {return m_ReadWriteData; } 
            set { m_ReadWriteData = value; }
        }
		#endregion
        
		#region Registration datafile
		/// <summary>
		/// Registers the dictionary.
		/// </summary>
		/// <param name="a_Dico">A dictionary.</param>
		/// <param name="a_InfoRegistration">A info registration.</param>
		protected void RegisterDic(Dictionary<string, List<RegisteredDataFile>> a_Dico,
		                           RegisteredDataFile a_InfoRegistration)
		{
			// The dictionary key is path followed by file name with no separator, so m_Path should
			// end with "/" for keys to match the "dir/" + name form rebuilt when loading and
			// saving.
			string path = a_InfoRegistration.m_Path+a_InfoRegistration.m_File;
			RegisterDic(a_Dico, path, a_InfoRegistration);
		}
		
		/// <summary>
		/// Registers the dictionary.
		/// </summary>
		/// <param name="a_Dico">A dictionary.</param>
		/// <param name="a_Path">A path.</param>
		/// <param name="a_InfoRegistration">A info registration.</param>
		protected void RegisterDic(Dictionary<string, List<RegisteredDataFile>> a_Dico,
		                                   string a_Path, RegisteredDataFile a_InfoRegistration)
		{
			//If the dic contains the path and the dic already contains the association [path => manager]
			if (a_Dico.ContainsKey(a_Path) && a_Dico[a_Path].Find(x=>x.m_ManagerId == a_InfoRegistration.m_ManagerId) != null)
			{				
				// A second registration of the same manager on the same key is refused and logged,
				// not thrown, so the first callbacks stay in place.
				Debug.LogError(" you already have a manager "+a_InfoRegistration.m_ManagerId+" register to the filepath => "+a_Path);
				return;
			}
			
			//If dico doesn't have the current path, add it.
			if (!a_Dico.ContainsKey(a_Path))
			{
				// Every key gets its own list on first use, so several managers can share one file
				// key.
				a_Dico.Add(a_Path,new List<RegisteredDataFile>());
			}
			
			//Add callback to the list of managers saved in the current path
			a_Dico[a_Path].Add(a_InfoRegistration);
		}
		
		/// <summary>
		/// Unregisters the dictionary.
		/// </summary>
		/// <param name="a_Dico">A dictionary.</param>
		/// <param name="a_Path">A path.</param>
		/// <param name="a_ManagerId">A manager identifier.</param>
		protected void UnregisterDic(Dictionary<string, List<RegisteredDataFile>> a_Dico,
		                                     string a_Path, string a_ManagerId)
		{
			//If dico contains the path, we temp the list and iterate.
			if (a_Dico.ContainsKey(a_Path))
			{
				// Only the first entry with a matching manager id is removed; the loop stops right
				// after, so removing while indexing cannot skip or overrun.
				List<RegisteredDataFile> actualSaveInfo = a_Dico[a_Path];
				// The key stays in the dictionary even when its list becomes empty, so later full
				// loads and saves still visit it with no callbacks.
				int nbSaave = a_Dico[a_Path].Count;
				for (int i = 0; i < nbSaave; i ++)
				{
					//If we find the manager, we remove it from saves list.
					if (actualSaveInfo[i].m_ManagerId == a_ManagerId )
					{
						actualSaveInfo.Remove(actualSaveInfo[i]);
						break;
					}
				}
			}		
		}
		#endregion
		
		#region load files sequencly (global or user)
		
		/// <summary>
		/// Loads all files (Global and User).
		/// </summary>
		/// <returns><c>true</c>, if all files was loaded, <c>false</c> otherwise.</returns>
		public bool LoadAllFiles()
		{
			// Short-circuit means user files are not tried once global files fail.
			bool res = true;
			res = res && LoadGlobalFiles();
			
			// User files are skipped with no profile selected, so the result then only covers
			// global files.
			if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
			{
				res = res && LoadUserFiles();
			}
			return res;
		}

		/// <summary>
		/// Loads all global files.
		/// </summary>
		/// <returns><c>true</c>, if global files was loaded, <c>false</c> otherwise.</returns>
		public bool LoadGlobalFiles()
		{
			// Each key is split back into directory and name; for a key "/Options_Qu" the
			// directory is "/" and GetPath keeps it as "/", giving "/" + "Options_Qu" again for
			// the lookup.
			foreach (string key in m_DicDatasGlobal.Keys)
			{
				// GetFileNameWithoutExtension drops anything after the last dot, so a registered
				// name that contains a dot would not rebuild its own key.
				if (!LoadDataFromFileInternal(GetPath(Path.GetDirectoryName(key)),
				                              Path.GetFileNameWithoutExtension(key), false))
				{
					// Stops at the first failing file, so later files in the dictionary are not
					// loaded.
					return false;
				}
			}
			return true;
		}
		
		/// <summary>
		/// Loads all user files.
		/// </summary>
		/// <returns><c>true</c>, if user files was loaded, <c>false</c> otherwise.</returns>
		public bool LoadUserFiles()
		{
			// Same key split as for global files; a missing current user makes the first file fail
			// and stops the loop.
			foreach (string key in m_DicDatasUser.Keys)
			{
				if (!LoadDataFromFileInternal(GetPath(Path.GetDirectoryName(key)),
				                              Path.GetFileNameWithoutExtension(key), true)) 
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Loads the data from file called by sequencial load.
		/// </summary>
		/// <returns><c>true</c>, if data from file was loaded internaly, <c>false</c> otherwise.</returns>
		/// <param name="a_Path">A path.</param>
		/// <param name="a_NameFile">A name file.</param>
		/// <param name="a_UserFile">If set to <c>true</c> a user file.</param>
		protected bool LoadDataFromFileInternal(string a_Path, string a_NameFile, bool a_UserFile)
		{
			// The user branch needs a current user because the path embeds that user's folder.
			if (a_UserFile)
			{
				if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
				{
					// The key is rebuilt as path + name, which must equal the registered key, else
					// the indexer throws KeyNotFoundException.
					return LoadDataFromFile(SetPathUser(a_Path, a_NameFile), m_DicDatasUser[a_Path+a_NameFile]);
				}
				else
				{
					Debug.LogWarning("[IGLOO] ProfileManager: ProfileManager.Instance.CurrentUser == null");
					return false;
				}
			}
			else
			{
				// Global files use the shared persistent folder, not a per-user one.
				return LoadDataFromFile(SetPath(a_Path, a_NameFile), m_DicDatasGlobal[a_Path+a_NameFile]);
			}
		}
		#endregion

		#region load file (global or user)
		/// <summary>
		/// Load the specified save file.
		/// </summary>
		/// <returns><c>true</c>, if file was loaded, <c>false</c> otherwise.</returns>
		/// <param name="a_Path">A path.</param>
		/// <param name="a_RegsData">A regs data.</param>
		protected bool LoadDataFromFile(string a_Path, List<RegisteredDataFile> a_RegsData)
		{
			// With no backend set, nothing is read and false is returned after the log.
			if (ReadWriteInstance != null)
			{
				// The backend receives every manager registered on this file, so it decides their
				// order in the file.
				return ReadWriteInstance.LoadFromFile(a_Path, a_RegsData);
			}
			
			DisplayErrorInterface();
			return false;
		}

		/// <summary>
		/// Load only specific manager
		/// </summary>
		/// <returns><c>true</c>, if file was loaded, <c>false</c> otherwise.</returns>
		/// <param name="a_Path">A path.</param>
		/// <param name="a_ManagerId">A manager identifier.</param>
		/// <param name="a_RegsData">A regs data.</param>
		protected bool LoadDataPartialFromFile(string a_Path, string a_ManagerId, List<RegisteredDataFile> a_RegsData)
		{
			if (ReadWriteInstance != null)
			{
				// Only the manager with this id is meant to be read, but the whole list is passed
				// so the backend can locate its place in the file.
				return ReadWriteInstance.LoadPartialFromFile(a_Path, a_ManagerId, a_RegsData);
			}
			DisplayErrorInterface();
			return false;
		}
		#endregion
		
		#region Save files sequencly (global or user)
		/// <summary>
		/// Save all files (Global and User).
		/// </summary>
		/// <returns><c>true</c>, if all files was saved, <c>false</c> otherwise.</returns>
		public bool SaveAll()
		{
			// Same short-circuit order as loading: a global failure skips user saves.
			bool res = true;
			res = res && SaveGlobalFiles();

			if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
			{
				res = res && SaveUserFiles();
			}
			return res;
		}

		/// <summary>
		/// Save all global files.
		/// </summary>
		/// <returns><c>true</c>, if global files was saved, <c>false</c> otherwise.</returns>
		public bool SaveGlobalFiles()
		{
			// Iterating the dictionary while a save callback registers or unregisters a new key
			// would throw an invalid-operation exception.
			foreach (KeyValuePair<string, List<RegisteredDataFile>> a_KVP in m_DicDatasGlobal)
			{
				if (!SaveDataToFileInternal(GetPath(Path.GetDirectoryName(a_KVP.Key)),
				                            Path.GetFileNameWithoutExtension(a_KVP.Key), false) )
				{
					// Files after the first failure are not written.
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// Save all user files.
		/// </summary>
		/// <returns><c>true</c>, if user files was saved, <c>false</c> otherwise.</returns>
		public bool SaveUserFiles()
		{
			foreach (KeyValuePair<string, List<RegisteredDataFile>> a_KVP in m_DicDatasUser)
			{
				if (!SaveDataToFileInternal(GetPath(Path.GetDirectoryName(a_KVP.Key)),
				                            Path.GetFileNameWithoutExtension(a_KVP.Key), true))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Save the data to file called by sequencial load.
		/// </summary>
		/// <returns><c>true</c>, if data to file was saved internaly, <c>false</c> otherwise.</returns>
		/// <param name="a_Path">A path.</param>
		/// <param name="a_NameFile">A name file.</param>
		/// <param name="a_UserFile">If set to <c>true</c> a user file.</param>
		protected bool SaveDataToFileInternal(string a_Path, string a_NameFile, bool a_UserFile)
		{
			if (a_UserFile)
			{
				if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
				{
					// Written under the current user's folder, so switching users before this
					// changes the target file.
					return SaveDataToFile(SetPathUser(a_Path, a_NameFile), m_DicDatasUser[a_Path+a_NameFile]);
				}
				else
				{
					Debug.LogWarning("[IGLOO] ProfileManager: ProfileManager.Instance.CurrentUser == null");
					return false;
				}
			}
			else
			{
				return SaveDataToFile(SetPath(a_Path, a_NameFile),m_DicDatasGlobal[a_Path+a_NameFile]);
			}
		}
		#endregion
		
		#region Save files (global or user)
		
		/// <summary>
		/// Save the specified file.
		/// </summary>
		/// <returns><c>true</c>, if file was saved, <c>false</c> otherwise.</returns>
		/// <param name="a_Path">A path.</param>
		/// <param name="a_RegsData">A regs data.</param>
		protected bool SaveDataToFile(string a_Path, List<RegisteredDataFile> a_RegsData)
		{
			if (ReadWriteInstance != null)
			{
				// All registered managers for the file are written in one call.
				return ReadWriteInstance.SaveToFile(a_Path, a_RegsData);
			}

			DisplayErrorInterface();
			return false;
		}

		/// <summary>
		/// Save only specific manager.
		/// </summary>
		/// <returns><c>true</c>, if file was saved, <c>false</c> otherwise.</returns>
		/// <param name="a_Path">A path.</param>
		/// <param name="a_ManagerId">A manager identifier.</param>
		/// <param name="a_RegsData">A regs data.</param>
		protected bool SaveDataPartialFile(string a_Path, string a_ManagerId, List<RegisteredDataFile> a_RegsData)
		{
			//Saving only specific manager
			if (ReadWriteInstance != null)
			{
				// Other managers' data in the same file is left to the backend to preserve.
				return ReadWriteInstance.SavePartialToFile(a_Path, a_ManagerId, a_RegsData);
			}
			DisplayErrorInterface();
			return false;
		}
		#endregion

		#region Reset
		/// <summary>
		/// Resets all files (global and User).
		/// </summary>
		public void ResetAllFiles()
		{
			// Reset does not touch the disk; it only runs the reset callbacks.
			ResetGlobalFiles();
			if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
			{
				ResetUserFiles();
			}
		}
		
		/// <summary>
		/// Resets the global files.
		/// </summary>
		public void ResetGlobalFiles()
		{
			foreach (string key in m_DicDatasGlobal.Keys)
			{
				// The key itself is passed as the path; it only serves for the warning text.
				ResetDataFile(key, m_DicDatasGlobal[key]);
			}
		}
		
		/// <summary>
		/// Resets the user files.
		/// </summary>
		public void ResetUserFiles()
		{
			// Guarded here too, so calling it directly with no user does nothing.
			if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
			{
				foreach (string key in m_DicDatasUser.Keys)
				{
					ResetDataFile(key, m_DicDatasUser[key]);
				}
			}
		}
		
		/// <summary>
		/// Resets the data file.
		/// </summary>
		/// <param name="a_Path">A path.</param>
		/// <param name="a_RegsData">A registers data.</param>
		protected void ResetDataFile(string a_Path, List<RegisteredDataFile> a_RegsData)
		{
			//Launch all callbacks corresponding to the list of files path.
			for (int i = 0; i < a_RegsData.Count; i++) 
			{
				// A missing reset callback is logged and the remaining managers still reset.
				if (a_RegsData[i].m_ResetFunction != null)
				{
					a_RegsData[i].m_ResetFunction();
				}
				else
				{
					Debug.LogWarning("[ProfileManager] Reset Callback file ("+System.IO.Path.GetFileNameWithoutExtension(a_Path)
					                 +") and manager ("+a_RegsData[i].m_ManagerId+") is NULL");
				}
			}
		}
		
		/// <summary>
		/// Resets the partial file.
		/// </summary>
		/// <param name="a_Path">A path.</param>
		/// <param name="a_ManagerId">A manager identifier.</param>
		/// <param name="a_RegsData">A regs data.</param>
		protected void ResetPartialFile(string a_Path, string a_ManagerId, List<RegisteredDataFile> a_RegsData)
		{
			//Reset only specific manager.
			for (int i = 0; i < a_RegsData.Count; i++) 
			{
				// Only the first entry with this id is reset, matching the one-manager-per-key
				// rule kept at registration.
				if (a_RegsData[i].m_ManagerId == a_ManagerId)
				{
					if (a_RegsData[i].m_ResetFunction != null)
					{
						a_RegsData[i].m_ResetFunction();
					}
					else
					{
						Debug.LogWarning("[ProfileManager] Reset Callback for file ("+System.IO.Path.GetFileNameWithoutExtension(a_Path)
						                 +") and manager ("+a_RegsData[i].m_ManagerId+") is NULL");
					}
					break;
				}
			}
		}
		#endregion

		#region Make Path
        /// <summary>
        /// Paths to unix format (replace backslash to slash).
        /// </summary>
        /// <returns>The to unix format.</returns>
        /// <param name="a_Path">A path.</param>
        public static string PathToUnixFormat(string a_Path)
        {
            // Path.GetDirectoryName may yield backslashes on Windows, so they are turned into
            // slashes before comparing with "/".
            return a_Path.Replace("\\", "/");
        }

		/// <summary>
		/// Sets the path by User.
		/// </summary>
		/// <returns>The path user.</returns>
		/// <param name="a_Path">A path.</param>
		/// <param name="a_NameFile">A name file.</param>
		protected string SetPathUser(string a_Path, string a_NameFile)
		{
            a_Path = PathToUnixFormat(a_Path);
			// The root directory "/" is dropped so the name is not prefixed with a second slash.
			if (a_Path == "/")
			{
				// "@CurUser" is a placeholder swapped for the current user's name; any "@CurUser"
				// text inside the path or file name would be swapped too.
				return (ProfileManager.Instance.PersistentUser + "@CurUser/" + a_NameFile + ProfileManager.Instance.m_ExtensionFile).Replace("@CurUser", ProfileManager.Instance.CurrentUser);
			}
			else
			{
				// a_Path is expected to end with "/", as GetPath produces.
				return (ProfileManager.Instance.PersistentUser + "@CurUser/" + a_Path+a_NameFile + ProfileManager.Instance.m_ExtensionFile).Replace("@CurUser", ProfileManager.Instance.CurrentUser);
			}
		}
		
		/// <summary>
		/// Sets the path.
		/// </summary>
		/// <returns>The path.</returns>
		/// <param name="a_Path">A path.</param>
		/// <param name="a_NameFile">A name file.</param>
		protected string SetPath(string a_Path, string a_NameFile)
		{
            a_Path = PathToUnixFormat(a_Path);
			if (a_Path == "/")
			{
				// Example: Persistent "P", name "Options_Qu", extension ".sav" gives
				// "P/Options_Qu.sav".
				return ProfileManager.Instance.Persistent + "/" + a_NameFile + ProfileManager.Instance.m_ExtensionFile;
			}
			else
			{
				// Example: a_Path "Saves/" gives "P/Saves/Options_Qu.sav".
				return ProfileManager.Instance.Persistent + "/" + a_Path + a_NameFile + ProfileManager.Instance.m_ExtensionFile;
			}
		}
		
		/// <summary>
		/// Gets the path.
		/// </summary>
		/// <returns>The path.</returns>
		/// <param name="a_Path">A path.</param>
		protected string GetPath(string a_Path)
		{
            // "/" stays as is; any other directory, such as "Saves", gets a trailing slash to
            // become "Saves/".
            a_Path = PathToUnixFormat(a_Path);
			if (a_Path == "/")
			{
				return a_Path;
			}
			else
			{
				return a_Path+"/";
			}
		}
		#endregion
		
		#region private
		/// <summary>
		/// Display the loading error message.
		/// </summary>
		private void DisplayErrorInterface()
		{
			Debug.Log("No script ReadWriteData initialize, use SetReadWriteMethods from ProfileManager.");
		}
		#endregion
		
		#region Registered data file
		/// <summary>
		/// One manager's link to a file: its callbacks, id, location and whether it lives in the
		/// user folder.
		/// </summary>
		public class RegisteredDataFile
		{
			public string m_ManagerId = string.Empty;
			public string m_File = string.Empty;
			public string m_Path = string.Empty;
			
			public Action<BinaryReader, int> m_LoadFunction;
			public Action<BinaryWriter> m_SaveFunction;
			public Action m_ResetFunction;
			public bool m_UserFolder;
			public int m_Version;
			
			public RegisteredDataFile() {}
			
			/// <summary>
			/// Save file constructor.
			/// </summary>
			/// <param name="a_ManagerId">Identifier for corresponding manager.</param>
			/// <param name="a_Load">Method to load the corresponding manager 's datas (Called <see cref="SaveLoadMethods.LoadFromFile(string,List&lt;RegisteredDataFile&gt;)"/>).</param>
			/// <param name="a_Save">Method to save the corresponding manager 's datas (Called <see cref="SaveLoadMethods.SaveToFile(string,List&lt;RegisteredDataFile&gt;)"/>).</param>
			/// <param name="a_Reset">Method to reset (delete datas).</param>
			/// <param name="a_Version">Version of the file (maybe not use in the near future).</param>
			/// <param name="a_Userfolder">If set to <c>true</c>, this file should be save AFTER the call  <see cref="BelmeZa.ProfileManager.LoadUserInfo(bool,string,bool)"/> oe in a after a new user profile creation.</param>
			[Obsolete]
			public RegisteredDataFile(string a_ManagerId,
			                          Action<BinaryReader, int> a_Load,
			                          Action<BinaryWriter> a_Save,
			                          Action a_Reset,
			                          int a_Version,
			                          bool a_Userfolder)
			{
				// Only warns; a null callback is still stored.
				ErrorMessageDataFile(a_Load, a_Save, a_Reset);
				m_File = string.Empty;
				m_Path = string.Empty;
				m_ManagerId = a_ManagerId;
				m_LoadFunction = a_Load; 
				m_SaveFunction = a_Save;
				m_ResetFunction = a_Reset;
				m_Version = a_Version;
				m_UserFolder = a_Userfolder;
			}
			
			/// <summary>
			/// Save file constructor.
			/// </summary>
			/// <param name="a_ManagerId">Identifier for corresponding manager.</param>
			/// <param name="a_Load">Method to load the corresponding manager 's datas (Called <see cref="SaveLoadMethods.LoadFromFile(string,List&lt;RegisteredDataFile&gt;)"/>).</param>
			/// <param name="a_Save">Method to save the corresponding manager 's datas (Called <see cref="SaveLoadMethods.SaveToFile(string,List&lt;RegisteredDataFile&gt;)"/>).</param>
			/// <param name="a_Reset">Method to reset (delete datas).</param>
			/// <param name="a_Version">Version of the file (maybe not use in the near future).</param>
			/// <param name="a_Userfolder">If set to <c>true</c>, this file should be save AFTER the call  <see cref="BelmeZa.ProfileManager.LoadUserInfo(bool,string,bool)"/> oe in a after a new user profile creation.</param>
			public RegisteredDataFile(string a_File,
			                          string a_Path,
			                          string a_ManagerId,
			                          Action<BinaryReader, int> a_Load,
			                          Action<BinaryWriter> a_Save,
			                          Action a_Reset,
			                          int a_Version,
			                          bool a_Userfolder)
			{
				ErrorMessageDataFile(a_Load, a_Save, a_Reset);
				m_File = a_File;
				m_Path = a_Path;
				m_ManagerId = a_ManagerId;
				m_LoadFunction = a_Load;
				m_SaveFunction = a_Save;
				m_ResetFunction = a_Reset;
				m_Version = a_Version;
				m_UserFolder = a_Userfolder;
			}
			
			/// <summary>
			/// Errors the message data file.
			/// </summary>
			/// <param name="a_Load">A load.</param>
			/// <param name="a_Save">A save.</param>
			/// <param name="a_Reset">A reset.</param>
			private void ErrorMessageDataFile(Action<BinaryReader, int> a_Load,
			                                  Action<BinaryWriter> a_Save,
			                                  Action a_Reset)
			{
				// Only the first null callback is reported; later ones in the same call go
				// unlogged.
				if (a_Load == null)
				{
					Debug.LogWarning("Callback Load is null.");
					return;
				}
				
				if (a_Save == null)
				{
					Debug.LogWarning("Callback Save is null.");
					return;
				}
				
				if (a_Reset == null)
				{
					Debug.LogWarning("Callback Reset is null.");
					return;
				}
			}
		}
		#endregion
		
		#region Data dictionnary
		/// <summary>
		/// Keys are path + file name with the method's suffix; values list every manager sharing
		/// that file.
		/// </summary>
		protected Dictionary<string, List<RegisteredDataFile>> m_DicDatasGlobal = new Dictionary<string, List<RegisteredDataFile>>();
		protected Dictionary<string, List<RegisteredDataFile>> m_DicDatasUser = new Dictionary<string, List<RegisteredDataFile>>();
		protected List<string> m_Profiles = new List<string>();
		#endregion
	}
}
