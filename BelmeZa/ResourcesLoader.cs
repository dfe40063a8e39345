#define ASSETBUNDLE
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using OptimizedSerialization;
using AllalorTools;
namespace BelmeZa
{
	/// <summary>
	/// ResourcesLoader.cs
	/// 
	/// This is the core of the ResourcesLoader system.
	/// It resolves RData resources from the downloaded assetbundles when they
	/// are known to be in one, otherwise from the Resources folder.
	///   
	/// You also have two function specific to the ResourcesLoader
	/// 
	/// ResourcesLoader.Instance.CheckForUpdates()
	///   This function will download and analyse the config ot assetbundle to determine what need to be updated or downloaded.
	///   You have to call it at leat once.
	/// 
	/// ResourcesLoader.Instance.UpdateAllBundle()
	///   This function will download, update, and remove assetbundle that are needed.
	/// </summary>
	[AllalorManager]
	public class ResourcesLoader : UnityBehaviour, IDataLoader
	{
		#region Variables
		public enum AssetBundleError
		{
			DownloadFailed,
			ParsingBinaryFailed,
			NotEnoughDiskSpace,
			WritingAssetBundleFailed,
			OpenAssetBundleFailed,
			DeprecatedApplication,
			MD5NotMatching,
		}
		
		public static ResourcesLoader Instance
		{
		    get
		    {
				if(m_Instance == null)
				{
					// Awake sets m_Instance and registers the loader; the engine's own Awake after
					// it then finds the set-up done.
					ResourcesLoader found = FindObjectOfType(typeof(ResourcesLoader)) as ResourcesLoader;
					if(found != null)
						found.Awake();
				}
                return m_Instance;
            }
        }

		
		private static ResourcesLoader m_Instance = null;
		private AssetBundleSettings m_CurrentSettings = null;
		
		public RData m_DefaultSettings = null;
		public float m_DefaultOpenTimer = 10.0f;
		
		internal string m_DirectoryOutput = string.Empty;
		internal string m_DirectoryTmpOutput = string.Empty;
		internal Dictionary<string, BundleInfos>		m_BundlesInfo = new Dictionary<string, BundleInfos>();
		private Dictionary<RData, string>				m_ResourcesInfos = new Dictionary<RData, string>();
		private Dictionary<string, OpenedBundle>		m_OpenedBundles = new Dictionary<string, OpenedBundle>();
		private Dictionary<string, float>				m_OpenedBundlesTimer = new Dictionary<string, float>();
		
		internal Dictionary<string, BundleInfos>		m_BundlesInfoToUpdate = new Dictionary<string, BundleInfos>();
		private Dictionary<RData, string>				m_ResourcesInfosToUpdate = new Dictionary<RData, string>();
		private List<string>							m_BundlesInfoToRemove = new List<string>();
		
		private int m_BundleVersion = 0;
		private int m_UpdateSize = 0;
		private int m_DownloadProgress = 0;
		private int m_BundleVersionToUpdate = 0;
		
		private IAssetBundleWriter m_FileWriter = null;
		#endregion
		
		#region Events
		public static event Action<AssetBundleError,string,string> OnAssetBundleError
		{
			add{m_OnAssetBundleError += value;}
			remove{m_OnAssetBundleError -= value;}
		}static Action<AssetBundleError,string,string> m_OnAssetBundleError = null;
		public static event Action OnCheckForUpdatesDone
		{
			add{m_OnCheckForUpdatesDone += value;}
			remove{m_OnCheckForUpdatesDone -= value;}
		}static Action m_OnCheckForUpdatesDone = null;
		
		public static event Action OnBundleUpdateBegin
		{
			add{m_OnBundleUpdateBegin += value;}
			remove{m_OnBundleUpdateBegin -= value;}
		}static Action m_OnBundleUpdateBegin = null;
		public static event Action OnBundleUpdateEnd
		{
			add{m_OnBundleUpdateEnd += value;}
			remove{m_OnBundleUpdateEnd -= value;}
		}static Action m_OnBundleUpdateEnd = null;
		public static event Action OnBundleLoadEnd
		{
			add{m_OnBundleLoadEnd += value;}
			remove{m_OnBundleLoadEnd -= value;}
		}static Action m_OnBundleLoadEnd = null;
		#endregion UnityStuff
		
		
		
	    
		/// <summary>
		/// Awake this instance.
		/// </summary>
		void Awake()
		{
			if(m_Instance == null)
			{
				m_Instance = this;
				
				Data.RegisterDataLoader(this);
			}
			else if(m_Instance != this)
			{
				DestroyImmediate(this.gameObject);
				return;
			}
			else if(m_FileWriter != null)
			{
				// already set up, through Instance
				return;
			}
			
			if(Application.isWebPlayer)
				m_FileWriter = new AssetBundleWebWriter();
			else
				m_FileWriter = new AssetBundleWriter();
			
			m_DirectoryOutput		= Application.persistentDataPath + "/" + "SavedAssets";
			m_DirectoryTmpOutput	= Application.persistentDataPath + "/" + "SavedAssets/Temp";
			
			// Register to profile manager
			
			ProfileManager.InstanceQuick.Register 	(this.GetType().Name,
		                                             BundleLoad,
		                                             BundleSave,
		                                             BundleReset, 0, false);
		}

		/// <summary>
		/// Raises the destroy event.
		/// </summary>
		protected override void OnDestroy()
		{
			base.OnDestroy();
			
			if(m_Instance == this)
			{
				Data.UnRegisterDataLoader(this);
				
				m_Instance = null;
			}
		}
		
		/// <summary>
		/// Gets the resources.
		/// </summary>
		/// <returns>The resources.</returns>
		/// <param name="a_RData">A RD ata.</param>
		public UnityEngine.Object GetResources(RData a_RData)
		{
			if(m_ResourcesInfos.ContainsKey(a_RData))
			{
				return GetDataFromBundle(a_RData);
			}
			
			return Resources.Load(a_RData.ResourcesName, a_RData.type);
		}
		
		/// <summary>
		/// Loads the resources.
		/// </summary>
		/// <returns>The resources.</returns>
		/// <param name="a_RData">A RD ata.</param>
		public IEnumerator LoadResources(RData a_RData)
		{
			if(m_ResourcesInfos.ContainsKey(a_RData))
			{
				Coroutine<UnityEngine.Object> co = this.StartCoroutine<UnityEngine.Object>(LoadDataFromBundle(a_RData)); //get the return value
				
				yield return co.coroutine; 						//wait the end
				
				yield return co.Value; 							//return the actual returned value
			}
			else
			{
				yield return Resources.Load(a_RData.ResourcesName, a_RData.type);
			}
		}
		
		/// <summary>
		/// Loads the data from bundle.
		/// </summary>
		/// <returns>The data from bundle.</returns>
		/// <param name="a_Data">A RD ata.</param>
		private IEnumerator LoadDataFromBundle(RData a_Data)
		{
			WWW www;
			
			www = OpenBundleForTime(m_ResourcesInfos[a_Data],m_DefaultOpenTimer);
			
			if(www != null)
			{
				yield return www;
				
				if(string.IsNullOrEmpty(www.error))
				{
					yield return www.assetBundle.Load(a_Data.name, a_Data.type);
					
					CloseBundle(m_ResourcesInfos[a_Data]);
				}
				else
				{
					CloseBundle(m_ResourcesInfos[a_Data]);
				}
			}
			
		}
		
		/// <summary>
		/// Gets the data from bundle.
		/// </summary>
		/// <returns>The data from bundle.</returns>
		/// <param name="a_Data">A RD ata.</param>
		private UnityEngine.Object GetDataFromBundle(RData a_Data)
		{
			WWW www;
			
			// if there is already an assetbundle opened
			if(m_OpenedBundles.ContainsKey(m_ResourcesInfos[a_Data]))
			{
				// get from the already open bundle
				www = OpenBundle(m_ResourcesInfos[a_Data],m_BundlesInfo[m_ResourcesInfos[a_Data]].m_Version);
				
				if(www.isDone && string.IsNullOrEmpty(www.error))
				{
					UnityEngine.Object obj;
					
					obj = www.assetBundle.Load(a_Data.name, a_Data.type);
					
					CloseBundle(m_ResourcesInfos[a_Data]);
					
					return obj;
				}
				CloseBundle(m_ResourcesInfos[a_Data]);
			}
			
			Debug.LogError("You are trying to .target a resources in an AssetBundle without having the assetbundle opened before or the resources in the caching system.\nTry to use .Load() on your RData before the .target or keep your assetbundle open with ResourcesLoader.Instance.OpenBundle()\nResource : "
				+a_Data.ToString() +"\nassetbundle : "
				+m_ResourcesInfos[a_Data]);
			
			
			return null;
		}
		
		/// <summary>
		/// Gets a value indicating whether this <see cref="BelmeZa.ResourcesLoader"/> is local config exist.
		/// </summary>
		/// <value><c>true</c> if local config exist; otherwise, <c>false</c>.</value>
		public bool LocalConfigExist
		{
			get
			{
				return m_BundlesInfo.Count > 0 ? true: false;
			}
		}
		
		/// <summary>
		/// Gets a value indicating whether this <see cref="BelmeZa.ResourcesLoader"/> is asset bundle ready.
		/// </summary>
		/// <value><c>true</c> if is asset bundle ready; otherwise, <c>false</c>.</value>
		public bool AssetBundleReady
		{
			get
			{
				return m_ResourcesInfos.Count > 0 ? true: false;
			}
		}
		
		/// <summary>
		/// Gets the size of the update.
		/// </summary>
		/// <value>The size of the update.</value>
		public int UpdateSize
		{
			get
			{
				return m_UpdateSize;
			}
		}
		
		/// <summary>
		/// Gets the download progress.
		/// </summary>
		/// <value>The download progress.</value>
		public float DownloadProgress
		{
			get
			{
				// Nothing to download yet: no progress.
				return m_UpdateSize > 0 ? (float)m_DownloadProgress/(float)m_UpdateSize : 0f;
			}
		}
		
		/// <summary>
		/// Gets the asset bundle version.
		/// </summary>
		/// <value>The asset bundle version.</value>
		public int AssetBundleVersion
		{
			get
			{
				return m_BundleVersion;
			}
		}
		
		private void BundleReset ()
		{
			m_BundlesInfo = new Dictionary<string, BundleInfos> ();
			m_ResourcesInfos = new Dictionary<RData, string> ();
		}
		
		private void BundleSave (BinaryWriter a_Writer)
		{
			OptzSerializer<int>.Write(a_Writer,m_BundleVersion);
			
			OptzSerializerClassValue<Dictionary<string, BundleInfos>, string, BundleInfos>.Write(a_Writer, m_BundlesInfo);
			OptzSerializerClassKey<Dictionary<RData, string>, RData, string>.Write(a_Writer, m_ResourcesInfos);
		}
		
		private void BundleLoad (BinaryReader a_Reader, int a_Version)
		{
			OptzSerializer<int>.Read(a_Reader, ref m_BundleVersion);
			
			m_BundlesInfo = new Dictionary<string, BundleInfos>();
			OptzSerializerClassValue<Dictionary<string, BundleInfos>, string, BundleInfos>.Read(a_Reader, ref m_BundlesInfo);
			m_ResourcesInfos = new Dictionary<RData, string>();
			OptzSerializerClassKey<Dictionary<RData, string>, RData, string>.Read(a_Reader, ref m_ResourcesInfos);
			
			foreach(RData key in m_ResourcesInfos.Keys)
			{
				RDataDictionary.AddValue(key.GUID, new RDataValue(key.path,key.name,key.type));
			}
		}
		
		/// <summary>
		/// Loads the config.
		/// </summary>
		public void LoadConfig ()
		{
			ProfileManager.InstanceQuick.LoadDataFromFile(this.GetType().Name, false);
		}
		#region Public Function
		/// <summary>
		/// Checks for updates.
		/// </summary>
		/// <returns>The for updates.</returns>
		public Coroutine CheckForUpdates(RData aSettings)
		{
			return CheckForUpdates(aSettings.target as AssetBundleSettings);
		}
		
		/// <summary>
		/// Checks for updates.
		/// </summary>
		/// <returns>The for updates.</returns>
		/// <param name="aSettings">Settings.</param>
		public Coroutine CheckForUpdates(AssetBundleSettings aSettings)
		{
			m_CurrentSettings = aSettings;
			
			return CheckForUpdates();
		}
		/// <summary>
		/// Checks for updates.
		/// </summary>
		/// <returns>The for updates.</returns>
		public Coroutine CheckForUpdates()
		{
			if(m_CurrentSettings == null)
			{
				m_CurrentSettings = m_DefaultSettings.target as AssetBundleSettings;
			}
			
			return StartCoroutine("CheckForUpdates_Internal");
		}
		
		/// <summary>
		/// Updates all bundle.
		/// </summary>
		/// <returns>The all bundle.</returns>
		public Coroutine UpdateAllBundle()
		{
			return StartCoroutine("UpdateAllBundle_Internal");
		}
		
		/// <summary>
		/// Preloads all bundle.
		/// </summary>
		/// <returns>The load all bundle.</returns>
		public Coroutine PreLoadAllBundle()
		{
			return StartCoroutine("PreLoadAllBundle_Internal");
		}
		
		#endregion
		
		#region Internal Function
		private System.Collections.IEnumerator CheckForUpdates_Internal()
		{
			AssetBundeData database = null;
			
			using(WWW www = new WWW(m_CurrentSettings.m_AssetsBundleRoot +  m_CurrentSettings.m_AssetsBundleName))
			{
				yield return www;
				
				if(string.IsNullOrEmpty(www.error) && www.bytes != null)
				{
					database = null;
					
					using(MemoryStream mem = new MemoryStream(www.bytes))
						using(BinaryReader reader  = new BinaryReader(mem))
					{
						try
						{
							OptzSerializerClass<AssetBundeData>.Read(reader, out database);
						}
						catch(Exception e)
						{
							LogAssetBundleError(AssetBundleError.ParsingBinaryFailed,www.url,e.Message);
						}
					}				
				
					if(database != null)
					{
						// if the new version is minor or equal of the app version
						if(database.m_MinimumAppVersion <= m_CurrentSettings.mAppVersion)
						{
							// Update only the file needed
							
							m_BundlesInfoToRemove = new List<string>(m_BundlesInfo.Keys);
							m_BundlesInfoToUpdate.Clear();
							
							
							m_UpdateSize = 0;
							m_BundleVersionToUpdate = database.m_BundleVersion;
		
							
							for(int i = 0; i < database.m_AssetBundleInfos.Count;++i)
							{		
								BundleInfos aInfo = database.m_AssetBundleInfos[i];
								
								string[] key = aInfo.m_Path.Split(new string[]{"-"},StringSplitOptions.None);
								System.Text.StringBuilder keyBuilt = new System.Text.StringBuilder();
								
								for(int k = 0; k < key.Length-2; ++k)
								{
									keyBuilt.Append(key[k]);
									keyBuilt.Append("-");
								}
								keyBuilt.Append(key[key.Length-2]);
								
								string bundleKey = keyBuilt.ToString();
								
								#if UNITY_IPHONE && !UNITY_EDITOR
								bundleKey = FileNameHackUtils.iPhoneHackShort(bundleKey);
								#endif

								bool NeedUpload = true;
								
								if(m_CurrentSettings.m_IncludedAssetbundles.Count > 0)
								{
									NeedUpload = false;
									
									for(int k = 0; k < m_CurrentSettings.m_IncludedAssetbundles.Count ; ++k)
									{
										if(System.Text.RegularExpressions.Regex.IsMatch(bundleKey,m_CurrentSettings.m_IncludedAssetbundles[k]))
										{
										    NeedUpload = true;
											break;
										}
									}
								}
								
								// if the current version is included in the included asset bundle list
								// Remove the file from the ones to remove
								
								#if UNITY_IPHONE  && !UNITY_EDITOR
								bundleKey = FileNameHackUtils.iPhoneHackShort(bundleKey);
								#endif
								
								m_BundlesInfoToRemove.Remove(bundleKey);
								
								if(aInfo.m_LinkedToStreamedScene)
								{
									m_BundlesInfoToRemove.Remove(bundleKey+"_StreamedScene");
								}
									
								
								// if the file is included, check whether it must be downloaded
								if(NeedUpload)
								{
									string pathForUpdateTest = m_DirectoryOutput+"/"+aInfo.m_Path.Replace("/","_");
									
									#if UNITY_IPHONE && !UNITY_EDITOR
									pathForUpdateTest = FileNameHackUtils.iPhoneHack(pathForUpdateTest);
									#endif
									
									if(!m_BundlesInfo.ContainsKey(bundleKey) 			// File does not exist
								           || m_BundlesInfo[bundleKey].m_Version < aInfo.m_Version	// File exist but do not have the same version
								           || (m_BundlesInfo[bundleKey].m_Version == aInfo.m_Version && !FilesUtils.CompareMD5WithFile(m_BundlesInfo[bundleKey].m_MD5,pathForUpdateTest)))
									{
										m_BundlesInfoToUpdate.Add(bundleKey,aInfo);
										m_UpdateSize += aInfo.m_Size;
										m_UpdateSize += aInfo.m_StreamedSceneSize;
									}
								}
							}
						}
						else
						{
							LogAssetBundleError(AssetBundleError.DeprecatedApplication,www.url,
							                    	"Minimum app version is "+database.m_MinimumAppVersion + " while current app is at version "+m_CurrentSettings.mAppVersion);
						}
					}
				}
				else
				{
					LogAssetBundleError(AssetBundleError.DownloadFailed,www.url,www.error);
				}
			}
			
			if(m_OnCheckForUpdatesDone != null)
				m_OnCheckForUpdatesDone();
			
			yield break;
		}
		
		private System.Collections.IEnumerator UpdateAllBundle_Internal()
		{
			bool errorOccured = false;
			
			// Notify event
			
			if(m_OnBundleUpdateBegin != null)
				m_OnBundleUpdateBegin();
			
			m_DownloadProgress = 0;
			
			m_ResourcesInfosToUpdate = new Dictionary<RData, string>();
			
			errorOccured = false;
			
			foreach(KeyValuePair<string,BundleInfos> aBundleInfo in m_BundlesInfoToUpdate)
			{
				string fName = aBundleInfo.Value.m_Path.Replace("/", "_");
				string outputPath = m_DirectoryTmpOutput+"/"+fName;
				#if UNITY_IPHONE && !UNITY_EDITOR
					outputPath = FileNameHackUtils.iPhoneHack(outputPath);
				#endif
				
				// Start downloading asset from server
				WWW www = null;
				
				//	Try to fetch data from cache
				if(!Application.isWebPlayer && AllalorTools.IO.File.Exists(""+m_DirectoryTmpOutput+"/"+fName))
				{
					if(FilesUtils.CompareMD5WithFile(aBundleInfo.Value.m_MD5,""+m_DirectoryTmpOutput+"/"+fName))
					{
						www = new WWW("file:///"+outputPath);
					}
				}	
				
				if(www == null)
				{
					if(Application.isWebPlayer){
                        www = WWW.LoadFromCacheOrDownload(m_CurrentSettings.m_AssetsBundleRoot +  "../V"+aBundleInfo.Value.m_Version+"/"+aBundleInfo.Value.m_Path, aBundleInfo.Value.m_Version);
					}else{	
						www = new WWW(m_CurrentSettings.m_AssetsBundleRoot +  "../V"+aBundleInfo.Value.m_Version+"/"+aBundleInfo.Value.m_Path);
					}
				}
				
				int initialProgress = m_DownloadProgress;

				while(!www.isDone && string.IsNullOrEmpty(www.error))
				{
					m_DownloadProgress = Mathf.CeilToInt(initialProgress+(www.progress*aBundleInfo.Value.m_Size));
					
					yield return null;
				}
				
				m_DownloadProgress = initialProgress+ aBundleInfo.Value.m_Size;
				
				if(!string.IsNullOrEmpty(www.error))
				{
					LogAssetBundleError(AssetBundleError.DownloadFailed,www.url,www.error);
					
					errorOccured = true;
				}
				else
				{
					try
					{
						AssetBundle testCheck = www.assetBundle;
					}
					catch
					{
						LogAssetBundleError(AssetBundleError.DownloadFailed,www.url,www.error);
						
						errorOccured = true;
					}
				}
				
				if(!errorOccured)
				{
					if(!SaveBundleOnDisk(www,fName,aBundleInfo.Key))
					{
						UnityEngine.Debug.LogWarning("Failed : "+aBundleInfo.Key);
						
						errorOccured = true;
					}
					else if(aBundleInfo.Value.m_LinkedToStreamedScene)
					{
						string fNameStreamed = aBundleInfo.Value.m_Path.Replace("/", "_").Replace(".assetbundle",".unity3d");
						
						outputPath = m_DirectoryTmpOutput+"/"+fNameStreamed;
						#if UNITY_IPHONE && !UNITY_EDITOR
							outputPath = FileNameHackUtils.iPhoneHack(outputPath);
						#endif
						
						// Start downloading asset from server
						WWW wwwStreamed = null;
						
						//	Try to fetch data from cache
						if(!Application.isWebPlayer && AllalorTools.IO.File.Exists(""+m_DirectoryTmpOutput+"/"+fNameStreamed))
						{
							if(FilesUtils.CompareMD5WithFile(aBundleInfo.Value.m_MD5,""+m_DirectoryTmpOutput+"/"+fNameStreamed))
							{
								wwwStreamed = new WWW("file:///"+m_DirectoryTmpOutput+"/"+fNameStreamed);
							}
						}	
						
						if(wwwStreamed == null)
						{
							if(Application.isWebPlayer){
								wwwStreamed = WWW.LoadFromCacheOrDownload(m_CurrentSettings.m_AssetsBundleRoot +  "../V"+aBundleInfo.Value.m_Version+"/"+aBundleInfo.Value.m_Path.Replace(".assetbundle",".unity3d"), aBundleInfo.Value.m_Version);
							}else{	
								wwwStreamed = new WWW(m_CurrentSettings.m_AssetsBundleRoot +  "../V"+aBundleInfo.Value.m_Version+"/"+aBundleInfo.Value.m_Path.Replace(".assetbundle",".unity3d"));
							}
						}
						
						initialProgress = m_DownloadProgress;
						
						while(!wwwStreamed.isDone)
						{
							m_DownloadProgress = Mathf.CeilToInt(initialProgress+(wwwStreamed.progress*aBundleInfo.Value.m_StreamedSceneSize));
							
							yield return null;
						}
						
						m_DownloadProgress = initialProgress+ aBundleInfo.Value.m_StreamedSceneSize;
						
						if(!string.IsNullOrEmpty(wwwStreamed.error))
						{
							LogAssetBundleError(AssetBundleError.DownloadFailed,wwwStreamed.url,wwwStreamed.error);
							
							errorOccured = true;
						}
						else if(!Application.isWebPlayer)
						{
							if(!SaveWWWOnDisk(wwwStreamed.bytes,wwwStreamed.url,fNameStreamed))
							{
								UnityEngine.Debug.LogWarning("Failed : "+fNameStreamed);
								
								errorOccured = true;
							}
						}
						
						wwwStreamed.Dispose ();
					}
					// The web player keeps the bundle in its cache and writes no file to check.
					else if(!Application.isWebPlayer)
					{
						if(!FilesUtils.CompareMD5WithFile (aBundleInfo.Value.m_MD5,outputPath)) 
						{
							LogAssetBundleError(AssetBundleError.MD5NotMatching,www.url,www.error);
							
							errorOccured = true;
						}
					}
				}
					
				www.Dispose ();
				
				if(errorOccured)
				{
					break;
				}
			}

			if(!errorOccured)
			{
				FinalizeUpdate();
			}
			
			// Loading finished, Event GUI about this
			

			if(m_OnBundleUpdateEnd != null)
				m_OnBundleUpdateEnd();
			
			yield break;
		}
		
		private bool SaveWWWOnDisk(byte[] download, string a_URL, string aBundleName)
		{
			bool ret = true;
			string outputPath = m_DirectoryTmpOutput+"/"+aBundleName;
			#if UNITY_IPHONE && !UNITY_EDITOR
				outputPath = FileNameHackUtils.iPhoneHack(outputPath);
			#endif
			
			try
			{
				m_FileWriter.WriteOnDisk(outputPath, download);
			}
			catch(Exception e)
			{
				LogAssetBundleError(AssetBundleError.WritingAssetBundleFailed,a_URL,e.Message);
				ret = false;
			}
			
			return ret;
		}
		
		private bool SaveBundleOnDisk(WWW download, string aBundleName, string aKey)
		{
			bool ret = true;
			
			if(!Application.isWebPlayer)
			{
				// Save the raw bytes of the assetbundle (static versions are not saved)
				if(!SaveWWWOnDisk(download.bytes,download.url,aBundleName))
				{
					return false;
				}
			}
			
			TextAsset settings = download.assetBundle.Load("IGLOO_CONFIG",typeof(TextAsset)) as TextAsset;
			
			if(settings == null || settings.bytes == null)
			{
				ret = false;
				LogAssetBundleError(AssetBundleError.OpenAssetBundleFailed,download.url,
				                                    "Unable to read AssetBundleContent file in the assetbundle package.");
			}
			else
			{
				foreach(KeyValuePair<RData,string> key in GetBundleResourcesInfo(settings,aKey))
				{
					if(m_ResourcesInfosToUpdate.ContainsKey(key.Key))
					{
						
						Debug.LogError("A RData exist in two assetbundle : "+key.Key + 
							"\nAsset 1 : " + m_ResourcesInfosToUpdate[key.Key]+
							"\nAsset 2 : " + aKey);
					}
					else
					{
						m_ResourcesInfosToUpdate.Add(key.Key,key.Value);
					}
				}
			}
			settings = null;
			
			download.assetBundle.Unload(true);
			

			return ret;
		}
		
		private void FinalizeUpdate()
		{
			// Move all byte files, and update the dictionaries
			
			foreach(KeyValuePair<string,BundleInfos> key in m_BundlesInfoToUpdate)
			{
				
				string outputPath = m_DirectoryOutput+"/"+key.Value.m_Path.Replace("/","_");
				#if UNITY_IPHONE  && !UNITY_EDITOR
					 outputPath = FileNameHackUtils.iPhoneHack(outputPath);
				#endif
				m_FileWriter.Move(m_DirectoryTmpOutput+"/"+key.Value.m_Path.Replace("/","_"),outputPath);
				
				if(key.Value.m_LinkedToStreamedScene)
				{
					outputPath = m_DirectoryOutput+"/"+key.Value.m_Path.Replace("/","_").Replace(".assetbundle",".unity3d");
					#if UNITY_IPHONE  && !UNITY_EDITOR
						outputPath = FileNameHackUtils.iPhoneHack(outputPath);
					#endif
					m_FileWriter.Move(m_DirectoryTmpOutput+"/"+key.Value.m_Path.Replace("/","_").Replace(".assetbundle",".unity3d"),outputPath);
					
					BundleInfos streamedBundleInfos = new BundleInfos(key.Value.m_Path.Replace(".assetbundle",".unity3d"),key.Value.m_Version,0,key.Value.m_MD5,false,0,String.Empty);
					if(m_BundlesInfo.ContainsKey(key.Key+"_StreamedScene"))
					{
						m_BundlesInfo[key.Key+"_StreamedScene"] = streamedBundleInfos;
					}
					else
					{
						m_BundlesInfo.Add(key.Key+"_StreamedScene",streamedBundleInfos);
					}
				}
				
				if(m_BundlesInfo.ContainsKey(key.Key))
				{
					m_BundlesInfo[key.Key] = key.Value;
				}
				else
				{
					m_BundlesInfo.Add(key.Key,key.Value);					
				}
			}
			
			foreach(string key in m_BundlesInfoToRemove)
			{
				// already removed by an earlier update of the same check
				if(!m_BundlesInfo.ContainsKey(key))
				{
					continue;
				}
				
				// the file is saved under the bundle's path, not its key
				string fName = m_BundlesInfo[key].m_Path.Replace("/","_");
				m_BundlesInfo.Remove(key);
				
				if(m_ResourcesInfos.ContainsValue(key))
				{
					List<RData> keyToRemove = new List<RData>();
					
					foreach(KeyValuePair<RData,string> assetRemove in m_ResourcesInfos)
					{
						if(assetRemove.Value == key)
						{
							keyToRemove.Add(assetRemove.Key);
						}
					}
					
					foreach(RData keyRemove in keyToRemove)
					{
						m_ResourcesInfos.Remove(keyRemove);
					}
				}
				
				// delete the file
				string outputPath = m_DirectoryOutput+"/"+fName;
				#if UNITY_IPHONE && !UNITY_EDITOR
					outputPath = FileNameHackUtils.iPhoneHack(outputPath);
				#endif
				m_FileWriter.Delete(outputPath);
				string toDelete = fName.Replace(".assetbundle",".unity3d");
				outputPath = m_DirectoryOutput+"/"+toDelete;
				#if UNITY_IPHONE && !UNITY_EDITOR
					outputPath = FileNameHackUtils.iPhoneHack(outputPath);
				#endif
				m_FileWriter.Delete(outputPath);
			}
			
			foreach(KeyValuePair<RData,string> key in m_ResourcesInfosToUpdate)
			{
				if(m_ResourcesInfos.ContainsKey(key.Key))
				{
					m_ResourcesInfos[key.Key] = key.Value;
				}
				else
				{
					m_ResourcesInfos.Add(key.Key,key.Value);
				}
			}
			
			
			m_BundleVersion = m_BundleVersionToUpdate;
			// Save internal data on disk
			ProfileManager.InstanceQuick.SaveDataToFile(this.GetType().Name, false);
		}
		
		/// <summary>
		/// Preload all bundle internal.
		/// </summary>
		/// <returns>The load all bundle internal.</returns>
		private IEnumerator PreLoadAllBundle_Internal()
		{
			// clear the reference
			m_ResourcesInfos.Clear();
			
			foreach(KeyValuePair<string,BundleInfos> key in m_BundlesInfo)
			{
				// a streamed scene holds no IGLOO_CONFIG: its bundle lists its level
				if(key.Key.EndsWith("_StreamedScene"))
				{
					continue;
				}
				
				WWW www = OpenBundle(key.Key,key.Value.m_Version);
				yield return www;
				
				if(string.IsNullOrEmpty(www.error) && www.assetBundle != null)
				{
					TextAsset settings = www.assetBundle.Load("IGLOO_CONFIG",typeof(TextAsset)) as TextAsset;
					
					if(settings == null || settings.bytes == null)
					{
						LogAssetBundleError(AssetBundleError.OpenAssetBundleFailed,www.url,
						                                    "Unable to read AssetBundleContent file in the assetbundle package.");
					}
					else
					{
						foreach(KeyValuePair<RData,string> key2 in GetBundleResourcesInfo(settings,key.Key))
						{
							if(m_ResourcesInfos.ContainsKey(key2.Key))
							{
								
								Debug.LogError("A RData exist in two assetbundle : "+key2.Key + 
									"\nAsset 1 : " + m_ResourcesInfos[key2.Key]+
									"\nAsset 2 : " + key.Key);
							}
							else
							{
								m_ResourcesInfos.Add(key2.Key,key2.Value);
							}
						}
					}
					
					settings = null;
				}
				else
				{
					LogAssetBundleError(AssetBundleError.OpenAssetBundleFailed,www.url,www.error);
				}
				CloseBundle(key.Key);
			}			
			
			if(m_OnBundleLoadEnd != null)
				m_OnBundleLoadEnd();
			
			yield break;
		}
		
		private Dictionary<RData, string> GetBundleResourcesInfo(TextAsset data, string aBundleKey)
		{
			Dictionary<RData, string> ret = new Dictionary<RData, string>();
			List<BundleData> bundleData = new List<BundleData>();
		
			using(MemoryStream memory = new MemoryStream(data.bytes))
				using(BinaryReader reader  = new BinaryReader(memory))
			{
				try
				{	
					OptzSerializerClass<List<BundleData>, BundleData>.Read(reader, ref bundleData);
				}
				catch(IOException e)
				{
					LogAssetBundleError(AssetBundleError.ParsingBinaryFailed,aBundleKey,e.Message);
				}
			}
			
			foreach(BundleData key in bundleData)
			{
				if(key.m_RData.type == null)
				{
					Debug.LogError(key.m_RData);
				}
			
				RDataDictionary.AddValue(key.m_RData.GUID, new RDataValue(key.m_RData.path,key.m_RData.name,key.m_RData.type));
				
				if(ret.ContainsKey(key.m_RData))
				{
					Debug.LogWarning("Key is already in dictionary : "+key.m_RData);
				}
				else
				{
					ret.Add(key.m_RData,aBundleKey);
				}
			}
			
			return ret;
		}
		
		public WWW OpenBundle(string aBundleKey)
		{	
			int aVersion = 0;
			if(m_BundlesInfo.ContainsKey(aBundleKey))
			{
				aVersion = m_BundlesInfo[aBundleKey].m_Version;
			}
			else
			{
				Debug.LogError("This Bundle does not exist : "+aBundleKey);
				
				return null;
			}
			
			return OpenBundle(aBundleKey,aVersion);
		}
		
		private WWW OpenBundle(string aBundleKey, int a_Version)
		{
			if(m_OpenedBundles.ContainsKey(aBundleKey))
			{
				m_OpenedBundles[aBundleKey].m_Request++;
				
				return m_OpenedBundles[aBundleKey].m_Bundle;
			}
			
			string fName = m_BundlesInfo[aBundleKey].m_Path.Replace("/", "_");
			
			#if UNITY_IPHONE && !UNITY_EDITOR
				fName = FileNameHackUtils.iPhoneHack(fName);
			#endif
			
			WWW www;
			
			if(!Application.isWebPlayer){
				www = WWW.LoadFromCacheOrDownload("file:///"+m_DirectoryOutput+"/"+fName, a_Version);
			}else{	
				www = WWW.LoadFromCacheOrDownload(m_CurrentSettings.m_AssetsBundleRoot +  "../V"+a_Version+"/"+m_BundlesInfo[aBundleKey].m_Path, a_Version);
			}
			m_OpenedBundles.Add(aBundleKey,new OpenedBundle(www));
			
			return m_OpenedBundles[aBundleKey].m_Bundle;
		}
		
		/// <summary>
		/// Closes the bundle.
		/// </summary>
		/// <param name="aBundleKey">A bundle key.</param>
		public void CloseBundle(string aBundleKey)
		{
			if(m_OpenedBundles.ContainsKey(aBundleKey))
			{
				if(--m_OpenedBundles[aBundleKey].m_Request <= 0)
				{
					m_OpenedBundles[aBundleKey].m_Request = 0;
					
					if(!m_OpenedBundlesTimer.ContainsKey(aBundleKey))
					{
						m_OpenedBundles[aBundleKey].CloseBundle();
						
						m_OpenedBundles.Remove(aBundleKey);
					}
				}
			}
		}
		
		/// <summary>
		/// Tries the close bundle.
		/// </summary>
		/// <param name="aBundleKey">A bundle key.</param>
		private void TryCloseBundle(string aBundleKey)
		{
			// if the bundle is not used anymore
			if(m_OpenedBundles[aBundleKey].m_Request <= 0)
			{
				m_OpenedBundles[aBundleKey].CloseBundle();
				
				m_OpenedBundles.Remove(aBundleKey);
			}
		}
		
		/// <summary>
		/// Opens the bundle.
		/// </summary>
		/// <returns>The bundle.</returns>
		/// <param name="aBundleKey">A bundle key.</param>
		private WWW OpenBundleForTime(string aBundleKey, float aTimeToClose)
		{
			WWW www = OpenBundle(aBundleKey,m_BundlesInfo[aBundleKey].m_Version);
			
			// if this bundle is already scheduled to close
			if(m_OpenedBundlesTimer.ContainsKey(aBundleKey))
			{
				// If we ask for a time closing bigger
				if(aTimeToClose > m_OpenedBundlesTimer[aBundleKey])
				{
					m_OpenedBundlesTimer[aBundleKey] = aTimeToClose;
				}
			}
			// the bundle is not toggled
			else
			{
				// If the openning success
				if(www != null)
				{
					// Schedule the close
					m_OpenedBundlesTimer.Add(aBundleKey,aTimeToClose);
					
					// toggle the system
					if(m_OpenedBundlesTimer.Count == 1)
					{
						StartCoroutine("CloseBundleForTime");
					}
				}
			}
			
			return www;
		}
		
		/// <summary>
		/// Closes the bundle for time.
		/// </summary>
		/// <returns>The bundle for time.</returns>
		private IEnumerator CloseBundleForTime()
		{
			while(m_OpenedBundlesTimer.Count > 0)
			{
				float prevTime = Time.realtimeSinceStartup;
				
				yield return new WaitForSeconds(0.5f);
				
				prevTime = Time.realtimeSinceStartup - prevTime;
			
					foreach(string key in new List <string>(m_OpenedBundlesTimer.Keys))
					{
						m_OpenedBundlesTimer[key] -= prevTime;
						
						if(m_OpenedBundlesTimer[key] <= 0.0f)
						{
							m_OpenedBundlesTimer.Remove(key);
							
							TryCloseBundle(key);
						}
						
					}
			}
		}
		
		/// <summary>
		/// Logs the asset bundle error.
		/// </summary>
		/// <param name="aErrorType">A error type.</param>
		/// <param name="a_File">A file.</param>
		/// <param name="a_Message">A message.</param>
		internal void LogAssetBundleError(AssetBundleError aErrorType,string a_File, string a_Message)
		{
			if(m_OnAssetBundleError != null)
			{
				m_OnAssetBundleError(aErrorType, a_File, a_Message);
			}
			else
			{
				UnityEngine.Debug.LogWarning("An Asset bundle failed with error ["+aErrorType+"]("+a_File+") and message ["+a_Message+"], but nobody is listening for OnAssetBundleError.");
			}
		}
		
		/// <summary>
		/// Loads the level.
		/// </summary>
		/// <returns>The level.</returns>
		/// <param name="a_Data">A RD ata.</param>
		public IEnumerator LoadLevel(RData a_Data)
		{
			if(m_ResourcesInfos.ContainsKey(a_Data))
			{
				yield return this.StartCoroutineAdvanced(LoadStreamedLevel(a_Data));
			}
			else
			{
				yield return Application.LoadLevelAsync(a_Data.name);
			}
		}
		
		/// <summary>
		/// Loads the streamed level.
		/// </summary>
		/// <returns>The streamed level.</returns>
		/// <param name="a_StreamedName">A streamed name.</param>
		private IEnumerator LoadStreamedLevel(RData a_StreamedName)
		{
			WWW www = OpenBundle(m_ResourcesInfos[a_StreamedName]+"_StreamedScene",m_BundlesInfo[m_ResourcesInfos[a_StreamedName]].m_Version);
			
			yield return www;
			
			if(!string.IsNullOrEmpty(www.error))
			{
				Debug.LogError("[ResourcesLoader] LoadStreamedLevel : Unable to load the corresponding streamed scene : "+www.error);
				CloseBundle(m_ResourcesInfos[a_StreamedName]+"_StreamedScene");
			}
			else
			{
				AssetBundle testCheck = www.assetBundle;
				
				yield return Application.LoadLevelAsync(a_StreamedName.name);
				
				CloseBundle(m_ResourcesInfos[a_StreamedName]+"_StreamedScene");
			}
		}
		
		/// <summary>
		/// Gets the instance.
		/// </summary>
		/// <returns>The instance.</returns>
		public MonoBehaviour GetInstance()
		{
			return this;
		}
		
		#endregion
	}
}
