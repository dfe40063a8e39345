/*
 * Shows this object and moves it between four marker transforms in three timed legs of 0.1 s, 0.5
 * s and 0.1 s, then hides it.
 */
using UnityEngine;
using System.Collections;

public class EndWaveFeedback : MonoBehaviour
{
	public Transform mStartPos;
	public Transform mStartSlowPos;
	public Transform mEndSlowPos;
	public Transform mEndPos;

	public void Hide()
	{
		gameObject.SetActive(false);
	}
	public void StartFeedbackSequence()
	{
		// The object is activated first because StartCoroutine needs an active object; calling
		// this again while a sequence runs starts a second sequence alongside the first.
		gameObject.SetActive(true);
		StartCoroutine(FeedbackSequence());
	}
	
	/// <summary>
	/// Each leg lerps by elapsed over duration and stops once elapsed reaches the duration, so it
	/// may end short of its end point. For example, 0.04 s frames in the intro sample t = 0, 0.4
	/// and 0.8. Marker positions are re-read every frame.
	/// </summary>
	IEnumerator FeedbackSequence()
	{
		transform.position = mStartPos.position;
		float mCurrentTimeDone = 0;
		float mIntroTime = 0.1f;
		float mSlowTime = 0.5f;
		float mOutroTime = 0.1f;

		while(mCurrentTimeDone < mIntroTime)
		{
			transform.position = Vector3.Lerp(mStartPos.position, mStartSlowPos.position, mCurrentTimeDone / mIntroTime);
			// Unscaled time keeps the motion at real speed even when Time.timeScale is slowed or
			// zero.
			mCurrentTimeDone += Time.unscaledDeltaTime;
			yield return null;
		}

		mCurrentTimeDone = 0;
		while(mCurrentTimeDone < mSlowTime)
		{
			transform.position = Vector3.Lerp(mStartSlowPos.position, mEndSlowPos.position, mCurrentTimeDone / mSlowTime);
			mCurrentTimeDone += Time.unscaledDeltaTime;
			yield return null;
		}

		mCurrentTimeDone = 0;
		while(mCurrentTimeDone < mOutroTime)
		{
			transform.position = Vector3.Lerp(mEndSlowPos.position, mEndPos.position, mCurrentTimeDone / mOutroTime);
			mCurrentTimeDone += Time.unscaledDeltaTime;
			yield return null;
		}

		Hide();
	}
}
