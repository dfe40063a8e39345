/*
 * Maps GUIDs to asset values and back, and keeps a reference-counted cache of loaded objects keyed
 * by RData. Both maps are filled from the config asset in the static constructor, and AddValue can
 * extend them later. Data's load path calls AddToCache before loading, UpdateCacheInstance when
 * the load finishes, and RData.Dispose calls DisposeCache.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using AllalorTools;

namespace BelmeZa
{

	/// <summary>
	/// Dynamic pointer dictionary contains all the avaible game object that can be called at runtime.
	/// The dictionary is based on the RData config asset, and must be up to date. When a new object is created, you must update the config asset too.
	/// </summary>
	public class RDataDictionary
	{
		#region Constants
		public const string DICTIONARY_PATH = "Configs/RData";
        #endregion

        #region Private fields
        static InternalLogWrapper mLogger = null;
		#endregion

		#region Properties
		internal static Dictionary<string, RDataValue> m_RDataDictionary;

		/// <summary>
		/// This dictionary is used to retrieve the Pointer's GUID based on its value.
		/// </summary>
		internal static Dictionary<RDataValue, string> m_ReversedDictionary;
		#endregion

		#region Public Properties

		public static bool m_DictionaryValid { get; private set; }
		public static bool m_DictionaryLoaded { get; private set; }

		/// <summary>
		/// The count starts at 1 because an entry is only created by the first AddToCache. Loaded
		/// stays false until Update stores the result.
		/// </summary>
		public class InstanceCount {
			private UnityEngine.Object mInstance = null;
			private int mCount = 1;
			private bool mLoaded = false;

			public UnityEngine.Object Instance {
				get {
					return mInstance;
				}
				internal set {
					mInstance = value;
				}
			}

			public int Count {
				get {
					return mCount;
				}
				internal set {
					mCount = value;
				}
			}

			public  bool Loaded {
				get {
					return mLoaded;
				}
				set {
					mLoaded = value;
				}
			}

            public InstanceCount() {
            }

            public void Update( UnityEngine.Object aInstance ) {
                mInstance = aInstance;
                mLoaded = true;
            }
		}
		/// <summary>
		/// The keys are RData handles hashed by GUID, so separate handles for one asset share a
		/// single entry and count.
		/// </summary>
		private static Dictionary<RData, InstanceCount> m_RDataInstances = new Dictionary<RData, InstanceCount>();
		private static AllalorTools.ReadOnlyDictionary<RData, InstanceCount> m_ReadOnlyRDataInstances;
        public static AllalorTools.ReadOnlyDictionary<RData, InstanceCount> ReadOnlyRDataInstances {
            get {
                return m_ReadOnlyRDataInstances;
            }
        }
		#endregion

		#region Static Methdos
        static RDataDictionary() {
            if ( !m_DictionaryLoaded ) {
                LoadDictionary();
                m_DictionaryLoaded = true;
            }
            // Wraps the live dictionary, so readers see later additions and removals.
            m_ReadOnlyRDataInstances = new AllalorTools.ReadOnlyDictionary<RData, InstanceCount>( m_RDataInstances );

        }


		/// <summary>
		/// Loads the RData Dictionary based on the config asset
		/// </summary>
		private static void LoadDictionary() {

            mLogger = mLogger ?? Debug.GetInternalLogger( Debug.GenerateLoggerName( typeof( RDataDictionary ) ) );
            mLogger.Info( "[RDataDictionary] Init - Log" );

            // The path is relative to a Resources folder. "as" yields null if the asset there is
            // not an RDataConfig.
            RDataConfig loadedConfig = UnityEngine.Resources.Load( DICTIONARY_PATH ) as RDataConfig;

			if ( loadedConfig != null ) {

				m_RDataDictionary = new Dictionary<string, RDataValue>( loadedConfig.m_RDataConfig.Count );
				m_ReversedDictionary = new Dictionary<RDataValue, string>( loadedConfig.m_RDataConfig.Count );

				for ( int i = 0; i < loadedConfig.m_RDataConfig.Count; ++i ) {

                    // Entries without a GUID are logged and skipped.
                    if ( string.IsNullOrEmpty( loadedConfig.m_RDataConfig[ i ].m_RDataGUID ) ) {
                        //I care to have this Debug.
                        mLogger.Error( "[RData] An entry value in the RData.asset is null ! : " + loadedConfig.m_RDataConfig[ i ].m_Value.ToString() );
                        continue;
                    }
                    // On a duplicate GUID or value, the first entry in the list wins. This keeps
                    // the two maps one-to-one.
                    if ( m_RDataDictionary.ContainsKey( loadedConfig.m_RDataConfig[ i ].m_RDataGUID ) || m_ReversedDictionary.ContainsKey( loadedConfig.m_RDataConfig[ i ].m_Value ) ) {
						continue;
					}

					m_RDataDictionary.Add( loadedConfig.m_RDataConfig[ i ].m_RDataGUID, loadedConfig.m_RDataConfig[ i ].m_Value );
					m_ReversedDictionary.Add( loadedConfig.m_RDataConfig[ i ].m_Value, loadedConfig.m_RDataConfig[ i ].m_RDataGUID );
				}

			} else {
				mLogger.Error( "[RData] Unable to load the RData Dictionary, RData in playmode will fail." );
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Never returns null. An empty or unknown GUID yields a new placeholder with an empty path
		/// and name and the GameObject type.
		/// </summary>
		internal static RDataValue GetRDataValue( string guid ) {
			if ( string.IsNullOrEmpty( guid ) )
				return new RDataValue();

			RDataValue value = null;
			if ( !m_RDataDictionary.TryGetValue( guid, out value ) ) {
				value = new RDataValue();
			}

			return value;
		}

		/// <summary>
		/// Returns an empty string for null or unregistered values.
		/// </summary>
		internal static string FindGUID( RDataValue aValue ) {
			if ( aValue == null )
				return string.Empty;
			
			string guid = string.Empty;
			if ( !m_ReversedDictionary.TryGetValue( aValue, out guid ) ) {
			    guid = string.Empty;
			}

			return guid;
		}

		internal static UnityEngine.Object GetRDataInstance( RData data ) {
			if ( m_RDataInstances.ContainsKey( data ) )
				return m_RDataInstances[ data ].Instance;

			return null;
		}

		internal static bool IsCacheLoaded( RData data ) {
			return m_RDataInstances.ContainsKey( data ) && m_RDataInstances[ data ].Loaded;
		}

		/// <summary>
		/// With a count of 2, the first call leaves 1 and keeps the entry; the second reaches 0 and
		/// removes it.
		/// </summary>
		internal static RDataAddError DisposeCache( RData data ) {
			if ( m_RDataInstances.ContainsKey( data ) ) {
				if ( --m_RDataInstances[ data ].Count <= 0 ) {
					m_RDataInstances[ data ].Instance = null;
					m_RDataInstances.Remove( data );
				}

				return RDataAddError.None;
			}

			return RDataAddError.UnknowError;
		}

		/// <summary>
		/// Returns true only to the caller that created the entry; that caller must start the real
		/// load.
		/// </summary>
		internal static bool AddToCache( RData data ) {
			if ( m_RDataInstances.ContainsKey( data ) ) {
				++m_RDataInstances[ data ].Count;
				return false;
			} else {
				m_RDataInstances.Add( data, new InstanceCount() );
				return true;
			}
		}

		/// <summary>
		/// Does nothing and returns None when the entry is already gone.
		/// </summary>
		internal static RDataAddError UpdateCacheInstance( RData data, UnityEngine.Object obj ) {
			if ( m_RDataInstances.ContainsKey( data ) ) {
                m_RDataInstances[ data ].Update( obj );
				return RDataAddError.Added;
			}

			return RDataAddError.None;
		}
		#endregion

		#region Public Methodss

		/// <summary>
		/// A value already mapped to a non-empty GUID is left unchanged and returns None. A value
		/// mapped to an empty GUID is remapped and returns Modified. Otherwise the value is added
		/// and Added is returned.
		/// </summary>
		public static RDataAddError AddValue( string guid, RDataValue value ) {

			RDataAddError result = RDataAddError.Added;

			if ( string.IsNullOrEmpty( guid ) ) {
				mLogger.Error( "You are trying to add a null GUID to the Dictionary, this is not allowed : " + value.ToString() );
				return RDataAddError.UnknowError;
			}

            if ( m_ReversedDictionary.ContainsKey( value ) ) {
                if ( !string.IsNullOrEmpty( m_ReversedDictionary[ value ] ) )
                    return RDataAddError.None;

                result = RDataAddError.Modified;
                m_ReversedDictionary.Remove( value );
            }
            //This should not happen, but it might because of the random number generator colliding.
            if(m_RDataDictionary.ContainsKey( guid ))
				guid = value.name + value.GetHashCode(); //We get the GetHashcode now becasuse we need that to compare against the same value.

			// If the GUID is already taken, a name plus hash key replaces it before insertion; for
			// example, name "Hero" with hash 42 would give "Hero42".
			m_RDataDictionary.Add( guid, value );
			m_ReversedDictionary.Add( value, guid );

			return result;
        }
        #endregion
    }
}
