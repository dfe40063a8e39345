using UnityEngine;
using System.Collections;

namespace BelmeZa
{
	/// <summary>
	/// An default LoadingScreen which will stay opened in infinite loop.
	/// </summary>
	public class UIScreenLoading : UIScreen
	{
        /// <summary>
        /// Boolean to specify if the UIScreenLoading has to wait ScreenManager.Instance.OnLoadingScreenReady in 
        /// order to load next screen.
        /// </summary>
        public bool m_WaitForLoadingAnswer = true;

        /// <summary>
        /// The time to wait if m_WaitForLoadingAnswer is false.
        ///
        /// **DON'T USE IT WITH TO ASYNCHRONOUS SCREENSSTACK (Object[] or RData[]).**
        /// </summary>
        public float m_DefaultLoadingTime = 2.0f;

        System.Action<RData, object, System.Action<UIScreen>> m_OnScreenLoaded = null;
        System.Action<UIScreenLoading> m_OnReady = null;
        
		[HideInInspector]
		/// <summary>
		/// In case of a synchronous LoadScreen function , specify the previous data of the screen.
		/// </summary>
		public RData m_PreviousScreen = null;

		[HideInInspector]
		/// <summary>
		/// In case of a synchronous LoadScreen function , specify the destination data of the loading process.
		/// </summary>
		public RData m_NextScreen = null;
		
		public override void InitInfos(object a_Infos)
		{
			base.InitInfos(a_Infos);
            // The only accepted shape is a four-item array: ready callback, loaded callback,
            // previous screen, next screen. Anything else leaves every field at its previous value
            // and only logs an error.
            if ( a_Infos is object[] )
            {
                object[] l_infos = (object[])a_Infos;
                if ( l_infos.Length == 4 )
                {
                    // A wrong element type here throws an invalid cast rather than logging.
                    m_OnReady = (System.Action<UIScreenLoading>)l_infos[0];
                    m_OnScreenLoaded = (System.Action<RData, object, System.Action<UIScreen>>)l_infos[1];
                    m_PreviousScreen = (RData)l_infos[2];
                    m_NextScreen = (RData)l_infos[3];
                }
                else
                {
                    Debug.LogError("[UIScreenLoading.InitInfos] Argument needed is : object[] {System.Action<UIScreenLoading>, System.Action}");
                    return;
                }
            }
            else
            {
                Debug.LogError ("[UIScreenLoading.InitInfos] Argument needed is : object[] {System.Action<UIScreenLoading>, System.Action}");
                return;
            }
        }

        protected override void OnAnimationDoneCall(bool a_IsIntro)
        {
            base.OnAnimationDoneCall(a_IsIntro);
            // Only the intro matters here; finishing the outro does nothing extra.
            if (a_IsIntro)
            {
                if (m_OnReady != null)
                {
                    m_OnReady(this);
                    // Cleared after the call so the ready callback fires at most once even if the
                    // intro replays.
                    m_OnReady = null;
                }
                else if (m_WaitForLoadingAnswer)
                    Debug.LogWarning("[UIScreenLoading] A UIScreenLoading has been instantiated but noboby is listening ScreenManager.OnLoadingScreenLoaded " +
                                     "Be sure to listen this event in order to continue LoadingScreen process when the loading is finished.");

                // Without waiting for an answer, loading ends on its own after
                // m_DefaultLoadingTime seconds.
                if (!m_WaitForLoadingAnswer)
                    MonoBehaviourExt.StartCoroutineAdvanced(this, WaitAndLoadNextScene());
            }
        }

        IEnumerator WaitAndLoadNextScene()
        {
            yield return new WaitForSeconds(m_DefaultLoadingTime);
            EndLoading();
        }

        /// <summary>
        /// Call this function when the loading (or what you want) is finished to spread the global LoadingScreen 
        /// event 'OnLoadingScreenLoaded' to the listeners in order to continue the process.
        /// </summary>
        public virtual void EndLoading()
        {
            if (m_OnScreenLoaded != null)
            {
                // The field is cleared before the call so a re-entrant EndLoading or BreakAndGoTo
                // from inside the callback does nothing, keeping the completion single-shot.
                System.Action<RData, object, System.Action<UIScreen>> temp = m_OnScreenLoaded;
                m_OnScreenLoaded = null;
                // Null arguments mean no redirect: the normal next screen is used.
                temp(null, null, null);
            }
        }

        // Called after this function, UIScreenLoading will be unloaded if PopsOnLoaded is true
        public virtual void BreakAndGoTo(RData a_Screen, System.Object aScreenInfos, System.Action<UIScreen> aCallback)
        {
            if (m_OnScreenLoaded != null)
            {
                // Same single-shot rule as EndLoading; whichever of the two runs first wins and
                // the other becomes a no-op.
                System.Action<RData, object, System.Action<UIScreen>> temp = m_OnScreenLoaded;
                m_OnScreenLoaded = null;
                temp(a_Screen, aScreenInfos, aCallback);
            }
        }
	}
}
