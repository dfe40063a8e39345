using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace BelmeZa
{
	/// <summary>
	/// An animation component built for UIScreen. Every IUIScreenAnimation component is automatically detected when a Screen is displayed. You just need to add the component on the screen object and assign your animations in the inspector. Each animation can be played forward or reverse.
	/// </summary>
	public class UIScreenAnimation : UnityBehaviour, IUIScreenAnimation
	{
		#region Serialized members
		/// <summary>
		/// List of animations played when the intro is called.
		/// </summary>
		public List<UIScreenAnimationInfos>	m_AnimationsIn;
		
		/// <summary>
		/// List of animations played when the outro is called
		/// </summary>
		public List<UIScreenAnimationInfos>	m_AnimationsOut;
		#endregion
		
		/// <summary>
		/// Plays the intro and waits until all animations are finished
		/// </summary>
		/// <returns>The coroutine as IEnumerator</returns>
		public IEnumerator PlayIntro()
		{
			if (m_AnimationsIn != null)
			{
                float biggest_time = 0;

				foreach (UIScreenAnimationInfos l_AnimInfos in m_AnimationsIn)
				{
					if (l_AnimInfos.m_Animation != null && !string.IsNullOrEmpty(l_AnimInfos.m_AnimationName))
					{
						AnimationState anim = l_AnimInfos.m_Animation[l_AnimInfos.m_AnimationName];
						if (anim != null)
						{
							// Reverse mode plays at speed -1 from the end, so the clip runs
							// backwards to time 0.
							anim.speed = (l_AnimInfos.m_AnimationMode == AnimationMode.Forward) ? 1 : -1;
							// Reverse must start at the clip length; starting at 0 with negative
							// speed would end at once.
							anim.time = (l_AnimInfos.m_AnimationMode == AnimationMode.Forward) ? 0 : anim.length;
							l_AnimInfos.m_Animation.Play(l_AnimInfos.m_AnimationName);

                            // The wait covers the longest clip, e.g. clips of 0.5s and 1.2s wait
                            // 1.2s. Speed is forced to plus or minus 1, so length equals play
                            // time.
                            if ( biggest_time < anim.length )
                                biggest_time = anim.length;
						}
					}
				}

                // With no valid entries the wait is zero seconds, still costing one yield before
                // completion.
                yield return new WaitForSeconds(biggest_time);
            }
		}
		
		/// <summary>
		/// Plays the outro and waits until all animations are finished
		/// </summary>
		/// <returns>The coroutine as IEnumerator</returns>
		public IEnumerator PlayOutro()
		{
			// A null list skips the wait entirely, so the routine ends with no yield at all.
			if (m_AnimationsOut != null)
			{
                float biggest_time = 0;

                foreach (UIScreenAnimationInfos l_AnimInfos in m_AnimationsOut)
                {
					if (l_AnimInfos.m_Animation != null && !string.IsNullOrEmpty(l_AnimInfos.m_AnimationName))
					{
						AnimationState anim = l_AnimInfos.m_Animation[l_AnimInfos.m_AnimationName];
						if (anim != null)
						{
							anim.speed = (l_AnimInfos.m_AnimationMode == AnimationMode.Forward) ? 1 : -1;
							anim.time = (l_AnimInfos.m_AnimationMode == AnimationMode.Forward) ? 0 : anim.length;
							l_AnimInfos.m_Animation.Play(l_AnimInfos.m_AnimationName);
                            
                            if ( biggest_time < anim.length )
                                biggest_time = anim.length;
						}
					}
				}

                yield return new WaitForSeconds(biggest_time);
            }
		}
		
		/// <summary>
		/// Specify the animation mode of an animation and is used to store animation infos
		/// </summary>
		public enum AnimationMode
		{
			Forward,
			Reverse
		}
		
		/// <summary>
		/// Useful class used to store animation infos
		/// </summary>
		[System.Serializable]
		public class UIScreenAnimationInfos
		{
			public Animation m_Animation;
			public string m_AnimationName;
			public AnimationMode m_AnimationMode;
		}
	}
}
