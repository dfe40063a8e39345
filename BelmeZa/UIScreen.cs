using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace BelmeZa
{
	/// <summary>
	/// A UI Screen which represents an entire screen. This component has to be put on the root of the screen view, a UICollider is needed to let the screen receives click and touch from the user if the property context is true.<br />
	/// A screen contains every IUIScreenAnimation componnents which can be an UIScreenAnimation or an UIScreenTweenAnimation.
	/// </summary>
	public class UIScreen : UnityBehaviour
	{
        public List<Camera> m_ScreenCameras = null;

        public ScreenManager.Layer m_DefaultLayer;

		/// <summary>
		/// Inits the infos of the Screen if needed. This function is called in the ScreenManager just after the Screen instantiation.
		/// </summary>
		/// <param name="a_Infos">System.Object for any kind of data.</param>
		public virtual void InitInfos(System.Object a_Infos) { }
        
		protected override void OnDestroy()
		{
			base.OnDestroy();
			// The guard keeps destruction during shutdown from recreating or touching a manager
			// that is gone, and avoids hiding a screen the manager never registered.
			if (ScreenManager.IsEnabled && ScreenManager.Instance.ContainsScreen(this))
			{
				ScreenManager.Instance.HideScreen(this);
			}
		}
		
		/// <summary>
		/// Start all animations of the screen in an intro fashion. Animation components have to implement the IUIScreenAnimation interface.
		/// </summary>
		/// <returns>The coroutine to yield while all animations are not done.</returns>
		public virtual Coroutine StartIntro()
		{
			// Coroutines cannot start on an inactive object, so callers must handle a null return
			// instead of yielding on it.
			if (!gameObject.activeInHierarchy) // If the gameObject is de-activated, return null.
				return null;
			
			// Get every UIScreenAnimation in order to run them.
			List<IEnumerator> animations = new List<IEnumerator>();
			// Every component on the root is scanned, so several animation components on one
			// screen all run together; with none, the list is empty and completion is still
			// reported.
			foreach (Component comp in GetComponents<Component>())
			{
				if (comp is IUIScreenAnimation)	animations.Add((comp as IUIScreenAnimation).PlayIntro());
			}
			
			// Running through PlayAnimations means OnAnimationDoneCall fires only after every
			// animation routine has finished.
			return MonoBehaviourExt.StartCoroutineAdvanced(this, PlayAnimations(animations, true));
		}
		
		/// <summary>
		/// Start all animations of the screen in an outro fashion. Animation components have to implement the IUIScreenAnimation interface.
		/// </summary>
		/// <returns>The coroutine to yield while all animations are not done.</returns>
		public virtual Coroutine StartOutro()
		{
			// Same rule as the intro: an inactive screen returns null and never reports outro
			// completion.
			if (!gameObject.activeInHierarchy) // If the gameObject is de-activated, return null.
				return null;
			
			// Get every UIScreenAnimation in order to run them.
			List<IEnumerator> animations = new List<IEnumerator>();
			foreach (Component comp in GetComponents<Component>())
			{
				if (comp is IUIScreenAnimation)	animations.Add((comp as IUIScreenAnimation).PlayOutro());
			}
			
			return MonoBehaviourExt.StartCoroutineAdvanced(this, PlayAnimations(animations, false));
		}
		
		/// <summary>
		/// Update every cameras found in ScreenCameras. It will update cameras to 
		/// adapt to the screen's LayerMask and light up/down 
		/// cameras' inputs depending on the screen's Interactive property.
		/// </summary>
		public void UpdateScreenCameras()
		{
			ScreenManager.Instance.UpdateScreenCameras(this);
		}
		
		/// <summary>
		/// Restore every cameras found in ScreenCameras before updating them. It will update cameras to 
		/// adapt to the screen's LayerMask and light up/down 
		/// cameras' inputs depending on the screen's Interactive property.
		/// </summary>
		public void RestoreScreenCamerasInputs()
		{
			ScreenManager.Instance.RestoreScreenCamerasInputs(this);
		}

        /// <summary>
        /// All routines are started in parallel and awaited as a group; the flag tells the override
        /// which phase ended.
        /// </summary>
        IEnumerator PlayAnimations(List<IEnumerator> animations, bool aIsIntro)
        {
            yield return MultiRoutine.StartCoroutines(this, animations.ToArray());
            OnAnimationDoneCall(aIsIntro);
        }

        protected virtual void OnAnimationDoneCall(bool a_IsIntro)
        { }
	}
}
