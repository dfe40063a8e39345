/*
 * Plays a legacy Animation on this object and reports its end through a callback, but only once
 * the clip has stopped and every registered sub-animation has reported back. PlayAnim stores the
 * callback and restarts the CheckEndAnimation coroutine. That coroutine polls isPlaying each
 * frame, then sets m_LocalAnimEnded and calls CallbackSubAnimation with null. Sub-animations
 * started by StartSubAnim are other AllalorAnimation components whose end callbacks also land in
 * CallbackSubAnimation, where each one removes itself from m_AllalorAnimRegistered. The stored
 * callback fires only when the local clip has ended and that list is empty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AllalorAnimation : MonoBehaviour
{

    [System.Serializable]
    public class AllalorSetting
    {
        public string m_NameAnim;
        public AllalorAnimation m_AllalorAnim;
    }


    public Animation m_LocalAnim;
    public List<AllalorSetting> m_SubAnims;

    /// <summary>
    /// Sub-animations still running; an entry leaves this list when its own end callback arrives.
    /// </summary>
    private List<AllalorAnimation> m_AllalorAnimRegistered;
    private Action<AllalorAnimation> m_CallbackEndAnim;
    private bool m_LocalAnimEnded;

    public void Awake()
    {
        // Built here because StartSubAnim and CallbackSubAnimation both read this list.
        m_AllalorAnimRegistered = new List<AllalorAnimation>();

        if (m_LocalAnim == null)
        {
            m_LocalAnim = GetComponent<Animation>();
            if (m_LocalAnim == null)
            {
                Debug.LogWarning("No Animation on this object.", this);
            }
        }
    }

    public void PlayAnim(string a_NameAnimation, Action<AllalorAnimation> a_CallbackEnd)
    {
        if (m_LocalAnim != null)
        {
            // A null or empty name falls back to the overload that plays the default clip.
            if (string.IsNullOrEmpty(a_NameAnimation))
            {
                PlayAnim(a_CallbackEnd);
            }
            else
            {
                m_LocalAnim.Play(a_NameAnimation);
                m_CallbackEndAnim = a_CallbackEnd;

                // Started by name, so StopCoroutine("CheckEndAnimation") can cancel the wait
                // of an earlier call: one wait, one callback.
                StopCoroutine("CheckEndAnimation");
                StartCoroutine("CheckEndAnimation");
            }
        }
    }

    public void PlayAnim(Action<AllalorAnimation> a_CallbackEnd)
    {
        if (m_LocalAnim != null)
        {
            m_LocalAnim.Play();
        }

        // The callback and the wait are set even without an Animation: the coroutine's loop is
        // then skipped and it reports before StartCoroutine returns.
        m_CallbackEndAnim = a_CallbackEnd;
        StopCoroutine("CheckEndAnimation");
        StartCoroutine("CheckEndAnimation");
    }

    private void StartSubAnim(int a_IndexAnimation)
    {
        // Skips indices outside the list and null entries.
        if (a_IndexAnimation >= 0 &&
            a_IndexAnimation < m_SubAnims.Count &&
            m_SubAnims[a_IndexAnimation] != null)
        {
            m_SubAnims[a_IndexAnimation].m_AllalorAnim.PlayAnim(m_SubAnims[a_IndexAnimation].m_NameAnim, CallbackSubAnimation);
            m_AllalorAnimRegistered.Add(m_SubAnims[a_IndexAnimation].m_AllalorAnim);
        }
    }

    private System.Collections.IEnumerator CheckEndAnimation()
    {
        // Reset on each restart, so an earlier end cannot satisfy a later call's check.
        m_LocalAnimEnded = false;
        // Polled once per frame; without an Animation there is no clip to wait for.
        while (m_LocalAnim != null && m_LocalAnim.isPlaying == true)
        {
            yield return 0;
        }

        m_LocalAnimEnded = true;
        CallbackSubAnimation(null);
    }

    private void CallbackSubAnimation(AllalorAnimation a_AllalorSubAnim)
    {
        if (a_AllalorSubAnim != null)
        {
            m_AllalorAnimRegistered.Remove(a_AllalorSubAnim);
        }

        // Example: with two subs registered, the local end finds a count of 2 and does nothing;
        // the first sub brings it to 1, and the second brings it to 0 and fires the callback.
        if (m_LocalAnimEnded && m_AllalorAnimRegistered.Count == 0 && m_CallbackEndAnim != null)
        {
            m_CallbackEndAnim(this);
        }
    }
}
