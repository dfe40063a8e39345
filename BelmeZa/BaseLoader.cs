using UnityEngine;
using System.Collections;


namespace BelmeZa {

    /// <summary>
    /// Basic Data loader.
    ///  - Doesn't use asset bundle
    ///  - Doesn't support loading level
    /// </summary>
    internal class BaseLoader : MonoBehaviour, IDataLoader {

        public MonoBehaviour GetInstance() {
            return this;
        }

        public IEnumerator LoadResources( RData data ) {
            //If we try to load in editor, we first try to load on the Rersource folder. 

            Object result = Resources.Load( data.ResourcesName, data.type );
            // The editor callback is only tried when Resources.Load finds nothing, so a Resources
            // copy always wins over it.
            if ( result == null && Data.GetObjectInEditor != null )
                result = Data.GetObjectInEditor( data );
            // The loaded object is yielded as the last value so the Coroutine<Object> wrapper in
            // Data can read it as its result.
            yield return result;
        }

        public IEnumerator LoadLevel( RData a_Data ) {
            yield return Application.LoadLevelAsync( a_Data.name );
        }

        public Object GetResources( RData a_Data ) {
            // Synchronous path, with no editor fallback, unlike LoadResources.
            return Resources.Load( a_Data.ResourcesName, a_Data.type );
        }
    }
}
