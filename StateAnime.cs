/*
 * Base for per-state behaviours: OnEnter enables the component and records the time of entry,
 * OnExit disables it and clears that time, so TimeStart gives the seconds spent in the state.
 */
using UnityEngine;
using BelmeZa;

/// <summary>
/// State anime.
/// </summary>
public abstract class StateAnime : UnityBehaviour {

	public AnimationClip m_AnimationClip;
    /// <summary>
    /// In seconds
    /// </summary>
    public float m_TimeAnimation = 1;

    /// <summary>
    /// Infinity while outside the state, so TimeStart then returns negative infinity.
    /// </summary>
    private float m_TimeEnter = float.PositiveInfinity;

	protected virtual void Start () {
		if (m_AnimationClip != null) {
			// A set clip replaces the inspector value with its length.
			m_TimeAnimation = m_AnimationClip.length;
		}
	}

    protected override void OnDestroy()
    {
        base.OnDestroy();
        m_AnimationClip = null;
    }

    public float TimeStart()
    {
        return Time.time - m_TimeEnter;
    }

    public virtual void OnEnter(int a_PreviousState)
    {
        enabled = true;
        m_TimeEnter = Time.time;
    }

    public virtual void OnExit(int a_NextState)
    {
        enabled = false;
        m_TimeEnter = float.PositiveInfinity;
    }
}
