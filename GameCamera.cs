/*
 * Moves the camera to a tracked transform every frame, placing it at the target's position plus a
 * view offset and a result-screen offset, with optional shake. Initialize measures close-up and
 * gameplay offsets and rotations from two dummy cameras relative to the target, and the Goto
 * methods tween between them. SetTarget either switches at once or hands a short slide to a
 * coroutine that restores the target when it ends. All placement goes through SetCamProperties,
 * called from Update while a target exists and from the slide coroutine.
 */
using UnityEngine;
using System.Collections;

public class GameCamera : MonoBehaviour 
{
    public Camera m_CloseUpDummy;
    public Camera m_GameplayDummy;
	// hud camera
    [HideInInspector]
    public Camera mHudCamera;
    private Transform mTarget;

    private Vector3 mCloseUpOffset;
    private Quaternion mCloseUpRotation;
    private Vector3 mGameplayOffset;
    private Quaternion mGameplayRotation;

    private Vector3 mTargetOffset;
    private Vector3 mResultScreenOffset;
    private Quaternion mTargetRotation;

    private float mShakeDuration;
    private float mShakeIntensity;
    private float mShakeDamping;

    private bool mIgnoreY;
    private Coroutine mSmoothChange;

    void Update()
    {
        FollowTarget();
    }

    /// <summary>
    /// Starts from the close-up dummy's pose and field of view, before Initialize has measured any
    /// offsets.
    /// </summary>
    void Awake()
    {
        mResultScreenOffset = new Vector3(0, 0, 0);
		transform.position = m_CloseUpDummy.transform.position;
		transform.rotation = m_CloseUpDummy.transform.rotation;
		camera.fieldOfView = m_CloseUpDummy.fieldOfView;
    }

    public void SetResultScreenOffset(Vector3 aOffset)
    {
        mResultScreenOffset = aOffset;
    }

    /// <summary>
    /// With aSmooth the current target is cleared so FollowTarget stops fighting the coroutine,
    /// which sets the new target when done. Smoothing needs a current target to start from. A new
    /// call ends a smooth change still running, so its target does not come back at its end.
    /// </summary>
    public void SetTarget(GameObject aTarget, bool aSmooth = false)
    {
        if(mSmoothChange != null)
            StopCoroutine(mSmoothChange);
        if(aTarget != null)
        {
            if(aSmooth && mTarget)
            {
                mSmoothChange = StartCoroutine(SmoothChangeTarget(aTarget.transform, mTarget.position));
                mTarget = null;
            }
            else
                mTarget = aTarget.transform;
        }
        else
            mTarget = null;
    }

    /// <summary>
    /// Runs for 0.5 seconds of scaled time, so a zero time scale stalls it; at 0.25 s the point is
    /// halfway along the slerp from the old target position to the new target's live position. The
    /// last frame does not place the camera at t=1; Update does that once mTarget is set.
    /// </summary>
    private IEnumerator SmoothChangeTarget(Transform aTarget, Vector3 aOldTargetPos)
    {
        float totalTime = 0.5f;
        float timeDone = 0;
        Vector3 startPos = aOldTargetPos;

        while (timeDone < totalTime)
        {
            Vector3 targetPos = Vector3.Slerp(startPos, aTarget.transform.position, timeDone / totalTime);
            SetCamProperties(targetPos);
            timeDone += Time.deltaTime;
            yield return null;
        }
        // done!
        mTarget = aTarget;
        yield break;
    }

    public GameObject GetTarget()
    {
        return mTarget.gameObject;
    }

    /// <summary>
    /// Offsets are taken against aTarget's current position, so each dummy must already sit where
    /// the camera belongs for its view; both dummies are then disabled.
    /// </summary>
    public void Initialize(Transform aTarget, bool aStartInCloseUp)
    {
		mTarget = aTarget;

		mGameplayOffset = m_GameplayDummy.transform.position - mTarget.position;
		mGameplayRotation = m_GameplayDummy.transform.rotation;
		m_GameplayDummy.gameObject.SetActive(false);
		
		mCloseUpOffset = m_CloseUpDummy.transform.position - mTarget.position;
		mCloseUpRotation = m_CloseUpDummy.transform.rotation;
		m_CloseUpDummy.gameObject.SetActive(false);

		if(aStartInCloseUp)
		{
			mTargetOffset = mCloseUpOffset;
			mTargetRotation = mCloseUpRotation;
		}
		else 
		{
			mTargetOffset = mGameplayOffset;
			mTargetRotation = mGameplayRotation;
		}
    }

    private void FollowTarget()
    {
        if(mTarget != null)
            SetCamProperties(mTarget.position);
    }

    /// <summary>
    /// With mIgnoreY the target's height is dropped, so in gameplay view the camera's height comes
    /// from the offsets alone.
    /// </summary>
    private void SetCamProperties(Vector3 aNewPos)
    {
        if(mIgnoreY)
            aNewPos.y = 0;

        aNewPos += mTargetOffset;
        aNewPos += mResultScreenOffset;

        // shake!
        Vector3 shakeOffset = Vector3.zero;
        if(mShakeDuration > 0f)
        {
            // Duration counts down in unscaled time, so a shake still runs out while the time
            // scale is zero.
            mShakeDuration -= Time.unscaledDeltaTime;
            shakeOffset = Random.insideUnitSphere * mShakeIntensity;
            // Damping scales intensity once per frame: intensity 1 with damping 0.9 falls to 0.729
            // after three frames, whatever the frame rate.
            mShakeIntensity *= mShakeDamping;
        }

        transform.position = aNewPos + shakeOffset;
        transform.rotation = mTargetRotation;
    }

	public void GotoGameplayView(float aTweenTime)
	{	
		// Set before the tween starts, so the height drop applies at once rather than at the end.
		mIgnoreY = true;
		StopCoroutine("TweenToCloseUpView");
		StopCoroutine("TweenToGameplayView");
		// Started by name so the StopCoroutine calls by name can cancel it.
		StartCoroutine("TweenToGameplayView", aTweenTime);
	}

	private IEnumerator TweenToGameplayView(float aTweenTime)
	{
		// The offset always starts from the stored close-up offset, while rotation starts from the
		// camera's current rotation. With aTweenTime 2, at 0.5 s i is 0.25; a zero time skips the
		// loop and snaps to the end values.
		Vector3 startOffset = mCloseUpOffset;
		Quaternion startRotation = transform.rotation;
		float timeDone = 0;
		while(timeDone < aTweenTime)
		{
			float i = timeDone / aTweenTime;		
			mTargetOffset = Vector3.Slerp(startOffset, mGameplayOffset, i);
			mTargetRotation = Quaternion.Slerp(startRotation, mGameplayRotation, i);

			timeDone += Time.unscaledDeltaTime;
			yield return null;
		}
		// done!
		mTargetOffset = mGameplayOffset;
		mTargetRotation = mGameplayRotation;
	}

	public void GotoCloseUpView(float aTweenTime)
	{
		mIgnoreY = false;
		StopCoroutine("TweenToCloseUpView");
		StopCoroutine("TweenToGameplayView");
		StartCoroutine("TweenToCloseUpView", aTweenTime);
	}

	private IEnumerator TweenToCloseUpView(float aTweenTime)
	{
		Vector3 startOffset = mGameplayOffset;
		Quaternion startRotation = transform.rotation;
		float timeDone = 0;
		while(timeDone < aTweenTime)
		{
			float i = timeDone / aTweenTime;		
			mTargetOffset = Vector3.Slerp(startOffset, mCloseUpOffset, i);
			mTargetRotation = Quaternion.Slerp(startRotation, mCloseUpRotation, i);
			
			timeDone += Time.unscaledDeltaTime;
			yield return null;
		}
		// done!
		mTargetOffset = mCloseUpOffset;
		mTargetRotation = mCloseUpRotation;
	}

    public void AddCameraShake(float aDuration, float aIntensity, float aDamping)
    {
        // A new call replaces any shake still running instead of adding to it.
        mShakeDuration = aDuration;
        mShakeIntensity = aIntensity;
        mShakeDamping = aDamping;
    }
}
