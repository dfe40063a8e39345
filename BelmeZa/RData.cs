/*
 * Resolves asset handles to Unity objects and loads them through a pluggable loader. The static
 * Data facade sends each request to the registered IDataLoader, or else to a hidden BaseLoader it
 * creates on first need. RData is a serializable handle that stores only a GUID and looks up its
 * path, name and type in RDataDictionary on demand. Asynchronous loads are reference counted in
 * RDataDictionary's cache: the first Load for a GUID starts the loader coroutine and later ones
 * wait for it. Each Load must be matched by a Dispose so the cache entry can be released.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using OptimizedSerialization;
using Object = UnityEngine.Object;

#pragma warning disable 660,661

namespace BelmeZa
{

	/// <summary>
	/// A replacement for <typeparamref name="Resources.Load" />. This adds path management.
	/// </summary>
	/// 
    public static class Data {

        /// <summary>
        /// Callback to override the way the objects are loaded in Editor only.
        /// </summary>
        public static Func<RData, Object> GetObjectInEditor;

        /// <summary>
        /// s_DataLoader is the loader registered from outside; s_TempLoader is the lazily created
        /// fallback used while no loader is registered.
        /// </summary>
        static IDataLoader s_DataLoader = null;
        static IDataLoader s_TempLoader = null;


        /// <summary>
        /// The first registration wins, and later calls are ignored until that loader is
        /// unregistered.
        /// </summary>
        public static void RegisterDataLoader( IDataLoader a_DataLoaderInstance ) {
            if ( s_DataLoader == null )
                s_DataLoader = a_DataLoaderInstance;
        }

        /// <summary>
        /// Only the loader currently registered can clear the slot, so a stale instance
        /// unregistering itself cannot remove a newer one.
        /// </summary>
        public static void UnRegisterDataLoader( IDataLoader a_DataLoaderInstance ) {
            if(s_DataLoader == a_DataLoaderInstance)
                s_DataLoader = null;
        }

        /// <summary>
        /// Synchronous load that bypasses the reference-counted cache, so the result is never
        /// stored there.
        /// </summary>
        public static Object GetResources( RData data ) {
            if(s_DataLoader == null)
                return GetResources_Default( data );

            return s_DataLoader.GetResources( data );
        }

        /// <summary>
        /// Two calls for the same RData: the first creates a cache entry with count 1 and starts
        /// the real load, and the second raises the count to 2 and only waits. Both need a Dispose
        /// to free the entry.
        /// </summary>
        public static Coroutine LoadResources(RData data ) {

            if ( s_DataLoader == null )
                return LoadResources_Default( data );

            MonoBehaviour instance = s_DataLoader.GetInstance();

            //The resources is already been loading
            if ( RDataDictionary.AddToCache( data ) )
                return instance.StartCoroutineAdvanced( LoadResources_Internal( data ) );
            else
                return instance.StartCoroutineAdvanced( WaitForRDataLoading( data ) );
        }

        /// <summary>
        /// Polls once per frame until the coroutine started by the first caller has stored its
        /// result.
        /// </summary>
        static IEnumerator WaitForRDataLoading( RData data ) { 
            while ( !data.IsLoaded )
                yield return null;
        }

        static IEnumerator LoadResources_Internal( RData data ) {

			// The loader's enumerator runs as a nested coroutine, and the object it yields is read
			// from Value once that coroutine has finished.
			Coroutine<Object> loadingResourcesCoroutine = s_DataLoader.GetInstance().StartCoroutine<Object>( s_DataLoader.LoadResources( data ));
			yield return loadingResourcesCoroutine.coroutine;

			Object result = loadingResourcesCoroutine.Value;

            // Stores the object and marks the entry loaded, which releases any WaitForRDataLoading
            // waiters. If the entry was disposed during the load, nothing is stored.
            RDataAddError addResult = RDataDictionary.UpdateCacheInstance( data, result );
            switch ( addResult ) {
                case RDataAddError.None:
                case RDataAddError.Added:
                case RDataAddError.Modified:
                break;
                default: break;
            }
		}

        /// <summary>
        /// Level loads bypass the cache and are not reference counted.
        /// </summary>
        public static Coroutine LoadLevel( RData a_Data ) {

            if ( s_DataLoader == null )
                return LoadLevel_Default( a_Data );

            return s_DataLoader.GetInstance().StartCoroutineAdvanced( s_DataLoader.LoadLevel( a_Data ) );
        }

        /// <summary>
        /// Same flow as the registered-loader path, but creates the fallback loader first if
        /// needed.
        /// </summary>
        static Object GetResources_Default(RData data) {
            if ( s_TempLoader == null )
                CreateDefaultLoader();

            return s_TempLoader.GetResources( data );
        }

        public static Coroutine LoadResources_Default( RData data ) {

            if ( s_TempLoader == null )
                CreateDefaultLoader();

            MonoBehaviour instance = s_TempLoader.GetInstance();

            //The resources is already been loading
            if ( RDataDictionary.AddToCache( data ) )
                return instance.StartCoroutineAdvanced( LoadResources_Internal_Default( data ) );
            else
                return instance.StartCoroutineAdvanced( WaitForRDataLoading( data ) );

        }

        static IEnumerator LoadResources_Internal_Default( RData data ) {


            Coroutine<Object> loadingResourcesCoroutine = s_TempLoader.GetInstance().StartCoroutine<Object>( s_TempLoader.LoadResources( data ) );

            yield return loadingResourcesCoroutine.coroutine;

            RDataAddError addResult = RDataDictionary.UpdateCacheInstance( data, loadingResourcesCoroutine.Value );
            switch (addResult) {
                case RDataAddError.None:
                case RDataAddError.Added:
                case RDataAddError.Modified:
                    break;
                default: break;
            }
        }

        /// <summary>
        /// The host object survives scene changes, so coroutines running on it, level loads
        /// included, are not stopped when a scene is unloaded.
        /// </summary>
        static void CreateDefaultLoader() {
            GameObject temp = new GameObject( "BaseLoader" );

            Object.DontDestroyOnLoad( temp );
            temp.hideFlags = HideFlags.HideInHierarchy | HideFlags.DontSaveInEditor | HideFlags.NotEditable;

            s_TempLoader = temp.AddComponent<BaseLoader>();


        }

        static Coroutine LoadLevel_Default( RData data ) {
            if ( s_TempLoader == null )
                CreateDefaultLoader();

            return s_TempLoader.GetInstance().StartCoroutineAdvanced( s_TempLoader.LoadLevel(data));
        }

        // Legacy support
        [System.Obsolete("Use RData.target instead")]
        public static Object Load( string a_Name, string a_Path, System.Type a_Type ) {
            return new RData(a_Path, a_Name, a_Type).target;
        }

        [System.Obsolete("Use RData.target instead")]
        public static Object Load( RData a_Data ) {
            return a_Data.target;
        }


        [System.Obsolete("Use RData.Load(), RData.target and RData.Dispose() functions instead.")]
        public static void LoadAsync( string a_Name, string a_Path, System.Type a_Type, System.Action<string, Object> a_OnLoaded, string a_LoadID ) {
            // Despite the name, the callback runs synchronously with the object from RData.target.
            RData temp = new RData(a_Path,a_Name, a_Type );
            if ( a_OnLoaded != null )
                a_OnLoaded( a_LoadID, temp.target );
        }

        [System.Obsolete("Use RData.Load(), RData.target and RData.Dispose() functions instead.")]
        public static void LoadAsync( RData a_Data, System.Action<string, Object> a_OnLoaded, string a_LoadID ) {
            if ( a_OnLoaded != null )
                a_OnLoaded( a_LoadID, a_Data.target );
        }

        [System.Obsolete("Use Data.LoadLevel(RData) function and yield the result instead.")]
        public static void LoadLevelAsync( RData a_Data, System.Action<string> a_OnLoaded, string a_LoadID ) {
            // The callback fires as soon as the level coroutine has started, before the level has
            // finished loading.
            LoadLevel( a_Data );

            if ( a_OnLoaded != null )
                a_OnLoaded( a_LoadID );
        }
	}


    /// <summary>
    /// Equality and hashing use only the GUID, so every handle with the same GUID shares one cache
    /// entry.
    /// </summary>
    [System.Serializable]
    public class RData : IOptzSerializable, System.IEquatable<RData> {

        #region Members
        /// <summary>
        /// Only the GUID (and the async flag) is serialized by Unity; m_Data is rebuilt from
        /// RDataDictionary when first needed.
        /// </summary>
        [SerializeField]
        string RDataGUID;

        /// <summary>
        /// Use ansynchronous loading
        /// </summary>
        public bool m_ShouldBeLoadedAsync;

        RDataValue m_Data = null;

        /// <summary>
        /// A missing value, or one with an empty name such as the placeholder returned for an
        /// unknown GUID, triggers a new lookup on every access.
        /// </summary>
        RDataValue Data {
            get {
                if ( m_Data == null || string.IsNullOrEmpty(m_Data.name) ) {
                    m_Data = RDataDictionary.GetRDataValue( RDataGUID );
                }
                return m_Data;
            }
        }
        #endregion

        #region Properties
        public string path {
            get {
                return Data.path;
            }
        }

        public string name {
            get {
                return Data.name;
            }
        }

        /// <summary>
        /// An empty GUID is filled in by reverse lookup of the stored value and then kept. It stays
        /// empty if the value is not registered.
        /// </summary>
        public string GUID {
            get {
                if ( string.IsNullOrEmpty( RDataGUID ) )
                    RDataGUID = RDataDictionary.FindGUID( m_Data );
                return RDataGUID;
            }
        }

        /// <summary>
        /// True only after the loading coroutine has stored its result and the cache entry still
        /// exists.
        /// </summary>
        public bool IsLoaded {
            get {
                return RDataDictionary.IsCacheLoaded( this );
            }
        }

        /// <summary>
        /// The resolved Type is cached. If the assembly-qualified name cannot be resolved, it stays
        /// null and is looked up again on the next access.
        /// </summary>
        private System.Type m_CalculatedType = null;
        public System.Type type {
            get {
                if ( m_CalculatedType == null )
                    m_CalculatedType = System.Type.GetType( Data.type );

                return m_CalculatedType;

            }
        }

        /// <summary>
        /// Reading GUID first makes sure a value-built handle has its GUID before the cache lookup,
        /// which hashes by GUID. The order is: cached instance, then a synchronous uncached load in
        /// play mode, then the editor callback, then null.
        /// </summary>
        public UnityEngine.Object target {
            get {
                
                // Resolves the GUID from the value when it is not set yet.
                string guid = GUID;

                UnityEngine.Object instance = RDataDictionary.GetRDataInstance( this );

                if ( instance == null ) {
                    if(Application.isPlaying)
                        return BelmeZa.Data.GetResources( this );

                    //We just use the built in GetObjectInEditor if it's available.
                    if(BelmeZa.Data.GetObjectInEditor != null)
                        return BelmeZa.Data.GetObjectInEditor( this );

                    return null;

                } else {
                    return instance;
                }
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Returns null and adds no cache entry when the handle has no GUID, so no Dispose is
        /// needed in that case.
        /// </summary>
        public Coroutine Load() {
            if ( !string.IsNullOrEmpty( GUID ) )
                return BelmeZa.Data.LoadResources( this );
            return null;
        }


        /// <summary>
        /// Lowers the cache count and removes the entry at zero.
        /// </summary>
        public void Dispose() {
            RDataDictionary.DisposeCache( this );
        }
        #endregion

        #region Constructors
        //Protip: To create a RData following a path, use RData.FromPath(path, type) function;

        public RData() {
            RDataGUID = string.Empty;
        }

        /// <summary>
        /// Create a RData using it's GUID.
        /// </summary>
        /// <param name="guid"></param>
        public RData( string guid ) {
            // The value is resolved at once; an unknown GUID yields the default placeholder value.
            RDataGUID = guid;
            m_Data = RDataDictionary.GetRDataValue( RDataGUID );
        }

        [System.Obsolete("You should specify the Type of the required object.", true)]
        public RData( string path, string name ) {
            m_Data = new RDataValue( path, name );
            RDataGUID = RDataDictionary.FindGUID( m_Data );
        }

        /// <summary>
        /// The GUID comes from reverse lookup and is empty for unregistered values. Two
        /// unregistered handles therefore compare equal, since both GUIDs are empty.
        /// </summary>
        public RData( string path, string name, System.Type type ) {
            m_Data = new RDataValue( path, name, type );
            RDataGUID = RDataDictionary.FindGUID( m_Data );
        }

        public RData( string path, string name, string type ) {
            m_Data = new RDataValue( path, name, type );
            RDataGUID = RDataDictionary.FindGUID( m_Data );
        }

        #endregion

        #region Helper Methods

        [System.Obsolete("You should specified the type of the object.", true)]
        public static RData FromPath( string a_Path ) {
            return FromPath( a_Path, typeof( GameObject ) );
        }

        /// <summary>
        /// "UI/Menus/Main" splits into three parts, giving name "Main" and path "UI/Menus". Extra
        /// slashes are dropped, and "Main" alone gives an empty path. The path must contain at
        /// least one non-slash segment, or folders[-1] throws.
        /// </summary>
        public static RData FromPath( string a_Path, System.Type a_Type ) {
            string[] folders = a_Path.Split( new string[]{ "/" }, System.StringSplitOptions.RemoveEmptyEntries );

            int i = folders.Length - 1;

            // Get the new file name, and remove it from the path
            string name = folders[i];
            string path = string.Join( "/", folders, 0, i );

            return new RData( path, name, a_Type );
        }
        #endregion

        #region Overriden Methods
        public override string ToString() {
            return string.Format( "[RData: path={0}, name={1}, type={2}, guid={3}]", path, name, type, GUID );
        }


        /// <summary>
        /// Other object types fall back to reference equality.
        /// </summary>
        public override bool Equals( object obj ) {

            if ( obj != null && obj is RData ) {
                RData anOtherData = obj as RData;
                return Equals( anOtherData );
            }

            return base.Equals( obj );
        }

        /// <summary>
        /// Against null, base.Equals returns false.
        /// </summary>
        public bool Equals( RData other ) {
            if ( (object)other != null )
                return GUID == other.GUID;

            return base.Equals( other );
        }

        /// <summary>
        /// Must agree with Equals. An RData used as a cache key must not change its GUID while it
        /// is cached.
        /// </summary>
        public override int GetHashCode() {
            return GUID.GetHashCode();
        }
        #endregion

        #region Operator Overrides
        /// <summary>
        /// This compare the two Pointer for equality.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator == (RData a, RData b) {
            // Two nulls are equal; a single null is unequal to anything else.
            if ( (object)a != null )
                return a.Equals(b);

            
            else if ( (object)b != null )
                return false;

            return true;
        }

        /// <summary>
        /// This compare the two Pointer for inequality.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator != ( RData a, RData b ) {
            if ( (object)a != null )
                return !a.Equals( b );

            else if ( (object)b != null )
                return true;

            return false;
        }

        /// <summary>
        /// Checks if the data is null or empty
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static bool IsNullOrEmpty( RData data ) {
            // True for null, for an unregistered handle, and for one whose value has an empty
            // name.
            return data == null || string.IsNullOrEmpty( data.GUID ) || string.IsNullOrEmpty( data.name );
        }
        #endregion

        #region Properties
        /// <summary>
        /// Path "UI/Menus" and name "Main" give "UI/Menus/Main"; an empty path gives just "Main".
        /// BaseLoader passes this to Resources.Load.
        /// </summary>
        public string ResourcesName {
            get {
                if ( !string.IsNullOrEmpty( path ) )
                    return path + "/" + name;
                else
                    return name;
            }
        }

        /// <summary>
        /// Path "UI/Menus" and name "Main" give "UI_Menus_Main".
        /// </summary>
        public string AssetBundleName {
            get {
                if ( !string.IsNullOrEmpty( path ) )
                    return path.Replace( "/", "_" ) + "_" + name;
                else
                    return name;
            }
        }

        #endregion

        #region OptimizedSerialization Implementation

        /// <summary>
        /// The read order must match WriteBinary: GUID first, then the value.
        /// </summary>
        IOptzSerializable IOptzSerializable.ReadBinary( System.IO.BinaryReader aInput ) {
            OptzSerializer<string>.Read( aInput, ref RDataGUID );
            OptzSerializerClass<RDataValue>.Read( aInput, out m_Data );

            return this;
        }

        void IOptzSerializable.WriteBinary( System.IO.BinaryWriter aOutput ) {
            OptzSerializer<string>.Write( aOutput, RDataGUID );
            OptzSerializerClass<RDataValue>.Write( aOutput, m_Data );

        }
        #endregion


    }
}
