/*
 * Keeps one scene-wide instance that tracks profile names, the current user and a first-load flag,
 * and stores them as one entry of a global save file. Awake records the persistent paths and
 * installs a PlayerPrefs or file backend into the static SaveMethodGlobal.ReadWriteInstance. It
 * then registers Load, Save and Reset with the advanced save method and loads that file at once.
 * Profile names merge the saved list with the user directory's subfolders, and selecting or
 * deleting a profile saves the global file again.
 */
using BelmeZa;
using AllalorTools;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace BelmeZa
{
[AllalorManager]
public class ProfileManager : UnityBehaviour
{
	#region DataMembers

	/// <summary>
	/// Placeholder for the current user's folder in user file paths (SaveMethodGlobal.SetPathUser).
	/// </summary>
	public const string m_RepertoryUser = "@CurUser";
	public const string m_ExtensionCopySave = "CopySave";
	/// <summary>
	/// ReadWriteData.SaveFileCheck reads this through ProfileManager.Instance and puts it on the
	/// backup copy's name, so changing it changes where backups land.
	/// </summary>
	public string m_ExtensionFile = ".svg";
	public string m_NameFileGlobalBase = "BaseGlobalFile";
    /// <summary>
    /// Save writes this as the first int of its payload, and Load checks the value it reads back to
    /// decide which fields follow.
    /// </summary>
    public int m_SaveVersion = 1;
    #endregion

    #region Private data
	private const string m_StringGuest = "Guest";

    /// <summary>
    /// LoadProfileList only ever adds folder names here; names leave the list through
    /// DestroyProfile, Reset, ResetProfiles or a Load that reads a new list.
    /// </summary>
    private List<string> m_Profiles = new List<string>();

    // Current user
    private string m_CurrentUser = m_StringGuest;
	private static ProfileManager m_Instance = null;
	private string m_Persistent = string.Empty;
	private string m_PersistentUser = string.Empty;

	private static BelmeZa.SaveMethodQuick m_SaveMethodQuick = null;
	private static BelmeZa.SaveMethodAdvanced m_SaveMethodAdvanced = null;

    #endregion
    #region Accessors
    public static ProfileManager Instance { get { return m_Instance; } }
	// Instance (un peu incomplete, mais pratique) pour sauver la mise
	public static BelmeZa.SaveMethodQuick InstanceQuick
	{
		get
		{
			if (m_SaveMethodQuick == null)
			{
				m_SaveMethodQuick = new SaveMethodQuick();
			}
			return m_SaveMethodQuick;
		}
	}

	public static BelmeZa.SaveMethodAdvanced InstanceAdvanced
	{
		get
		{
			if (m_SaveMethodAdvanced == null)
			{
				m_SaveMethodAdvanced = new SaveMethodAdvanced();
			}
			return m_SaveMethodAdvanced;
		}
	}

	public string Persistent { get { return m_Persistent; } }
	public string PersistentUser { get { return m_PersistentUser; } }

	public string CurrentUser { get { return m_CurrentUser; } }

    public bool FirstLoadComplete { get { return m_FirstLoadComplete; } set { m_FirstLoadComplete = value; } }

    /// <summary>
    /// Each read rescans the user folder first and returns the live list itself, so changes made by
    /// the caller alter the manager's state.
    /// </summary>
    public List<string> GetProfiles { get { LoadProfileList(); return m_Profiles; } }

	private bool m_FirstLoadComplete = false;

    #endregion

    //Initialisations
    protected void Awake()
    {
        
        // A duplicate destroys its own GameObject and returns before paths, backend or
        // registration are touched.
        if (m_Instance == null)
        {
            m_Instance = this;
        }
        else if (m_Instance != this)
        {
            DestroyImmediate(gameObject);
            return;
        }

        m_Persistent = Application.persistentDataPath;
		m_PersistentUser = Application.persistentDataPath + "/User/";
        if(Application.isWebPlayer)
        {
            SetReadWriteMethods(new BelmeZa.ReadWriteDataWebPlayer());
        }
        else
        {
            SetReadWriteMethods(new BelmeZa.ReadWriteData());
        }
       
        InitializeSelf();
    }

    [System.Obsolete("The ProfileManager is initialized itself at Awake time now.Use Load an save function from your registered managers to load and save your data when you want.", false)]
    public void InitSaveSettings()
    {

        BelmeZa.SaveMethodGlobal.RegisteredDataFile filesaveprofilemanager = new BelmeZa.SaveMethodGlobal.RegisteredDataFile(m_NameFileGlobalBase, "/", "ProfileManager", Load, Save, Reset, 0, false);
        InstanceAdvanced.Register(filesaveprofilemanager);
    }

    private void InitializeSelf()
    {
        BelmeZa.SaveMethodGlobal.RegisteredDataFile filesaveprofilemanager = new BelmeZa.SaveMethodGlobal.RegisteredDataFile(m_NameFileGlobalBase, "/", "ProfileManager", Load, Save, Reset, 0, false);
        InstanceAdvanced.Register(filesaveprofilemanager);

        // A false return, as for a global file that doesn't exist yet, is followed by a reset of
        // that same file.
        if (!InstanceAdvanced.LoadDataFromFile("/", m_NameFileGlobalBase, false))
        {
            InstanceAdvanced.ResetDataFile("/", m_NameFileGlobalBase, false);
        }
    }

    public void LoadDataManager()
    {
        InstanceAdvanced.LoadDataFromFile("/", m_NameFileGlobalBase, false);
    }

    public void SaveDataManager()
    {
        InstanceAdvanced.SaveDataToFile("/", m_NameFileGlobalBase, false);
        

    }

	//OnDestroy
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	//OnApplicationFocus (When minimize or un minimize iDevice)
	protected void OnApplicationFocus(bool a_Focus)
	{
		
	}

	protected void OnApplicationQuit()
	{
	}

	#region methods
	public void SetReadWriteMethods(BelmeZa.SaveLoadMethods a_ReadWriteInstance)
	{
		// The backend is a single static, so it applies to every registered file and each call
		// replaces the previous one.
		BelmeZa.SaveMethodGlobal.ReadWriteInstance = a_ReadWriteInstance;
	}

	//Load all global class for save/Load
	[System.Obsolete("Load data from your registered manager on your own, the profile manager will now settup itself on Awake",false)]
    public void InitProfileManager()
    {
		InstanceAdvanced.LoadGlobalFiles();
    }

    // Fonction to load the user files and save file, called by the save method manager
    public void Load(BinaryReader a_Binread, int a_Version)
    {
        // a_Version is the number the backend stores ahead of this payload; the int read here is
        // the separate one Save writes first, and it alone picks which fields are read.
        int version = 0;

        OptimizedSerialization.OptzSerializer<int>.Read(a_Binread, ref version);

        if (version >= 0)
        {
            OptimizedSerialization.OptzSerializer<bool>.Read(a_Binread, ref m_FirstLoadComplete);

            OptimizedSerialization.OptzSerializer<string>.Read(a_Binread, ref m_CurrentUser);
        }

        // Example: a payload whose first int is 0 ends after the current user, so m_Profiles keeps
        // its content; Save's default m_SaveVersion of 1 makes its own output load the list too.
        if (version >= 1)
        {
            OptimizedSerialization.OptzSerializer<List<string>, string>.Read(a_Binread, ref m_Profiles);
        }
    }

    // Fonction to save the user files and save file, called by the save method manager
    public void Save(BinaryWriter a_Binwrite)
    {
        OptimizedSerialization.OptzSerializer<int>.Write(a_Binwrite, m_SaveVersion);

        OptimizedSerialization.OptzSerializer<bool>.Write(a_Binwrite, m_FirstLoadComplete);

        OptimizedSerialization.OptzSerializer<string>.Write(a_Binwrite, m_CurrentUser);

        OptimizedSerialization.OptzSerializer<List<string>, string>.Write(a_Binwrite, m_Profiles);
    }

    // Fonction to reset the user files and save file, called by the save method manager
    public void Reset()
    {
        // Defaults are restored in memory only; no folder is deleted and nothing is saved.
        m_FirstLoadComplete = false;
        m_CurrentUser = m_StringGuest;
        m_Profiles.Clear();
    }

    //Select a profile, pass a string empty to select a guest profile
    public void SelectProfile(string a_ProfileName)
    {
        // The rescan comes first, so a profile with a folder on disk counts as existing and its
        // files are loaded instead of reset.
        LoadProfileList();

        string profileFind = m_Profiles.Find(user => user == a_ProfileName);

        // Create profile if doesnt exist yet
        if (profileFind == null)
        {
            // An unknown name becomes a new profile and the current user, then its user files are
            // reset rather than loaded.
            m_Profiles.Add(a_ProfileName);
			m_CurrentUser = a_ProfileName;

            InstanceAdvanced.ResetUserFiles();
        }
        else
        {
            m_CurrentUser = a_ProfileName;
			InstanceAdvanced.LoadUserFiles();
		}

        // save the save manager file
		InstanceAdvanced.SaveDataToFile("/", m_NameFileGlobalBase, false);
	}

    //To remove a profile
    public bool DestroyProfile(string a_ProfileName)
    {
        if (m_Profiles.Remove(a_ProfileName))
        {
            // Removing the active profile leaves m_CurrentUser empty, not Guest.
            if (m_CurrentUser == a_ProfileName)
            {
                m_CurrentUser = string.Empty;
            }

			// The folder is deleted recursively only for a name that was in the list; an unlisted
			// name returns false and leaves the disk as it is.
			if (AllalorTools.IO.Directory.Exists(m_PersistentUser + a_ProfileName))
			{
				AllalorTools.IO.Directory.Delete(m_PersistentUser + a_ProfileName, true);
			}

			InstanceAdvanced.SaveDataToFile("/", m_NameFileGlobalBase, false);
			return true;
        }
        return false;
    }

	public void ResetProfiles()
	{
		if (m_Profiles == null)
		{
			m_Profiles = new List<string>();
		}
		else
		{
			m_Profiles.Clear();
		}
	}
	#endregion

	#region IO/Load/Save

	/// <summary>
	/// Charge la liste des profils trouves
	/// </summary>
	private void LoadProfileList()
	{
		// No folders are scanned on the web player, so there the list comes only from saved data.
		if (!Application.isWebPlayer)
		{
			// For now check my player and browser
			if (AllalorTools.IO.Directory.Exists(m_PersistentUser))
			{
				// Get directories
				string[] dir = AllalorTools.IO.Directory.GetDirectories(m_PersistentUser);

				//Add a profile if not existing
				foreach (string users in dir)
				{
					string nameProf = Path.GetFileName(users);
					if (!m_Profiles.Contains(nameProf))
						m_Profiles.Add(nameProf);
				}
			}
		}
	}
	#endregion
}
}
