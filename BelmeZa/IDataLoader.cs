using UnityEngine;
using System.Collections;

namespace BelmeZa {

    /// <summary>
    /// Interface to load Datas. We should be able to swap implementation while the game is running.
    /// 
    /// In editor, classes should implement the loader in the editor, using resource.load or asset bundle.
    /// On Application, classes should implement the loader using the AssetBundle class.
    /// </summary>
    public interface IDataLoader {

        /// <summary>
        /// Returns the MonoBehaviour that runs this loader's coroutines.
        /// </summary>
        MonoBehaviour GetInstance();

        /// <summary>
        /// The loaded object must be the last value the enumerator yields.
        /// </summary>
        IEnumerator LoadResources( RData data );

        IEnumerator LoadLevel( RData data );

        Object GetResources( RData data );
    }
}
