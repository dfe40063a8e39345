using UnityEngine;

/// <summary>
/// What the attacks can hit: its health, whether an attack command targets it, and its stun.
/// </summary>
public class BaseAttackableObject : MonoBehaviour
{
	public float m_Health = 10f;

	private float mStunEndTime;

	public bool IsTargeted
	{
		get;
		set;
	}

	/// <summary>
	/// True until the last Stun's time has passed, in scaled game time.
	/// </summary>
	public bool IsStunned
	{
		get { return Time.time < mStunEndTime; }
	}

	public void Stun(float aSeconds)
	{
		mStunEndTime = Time.time + aSeconds;
	}

	/// <summary>
	/// Takes aDamage off the health. The origin, the combo count, the hit effect and the attacker
	/// are the hit's description; nothing else here uses them.
	/// </summary>
	public void ReceiveDamage(Vector3 aOrigin, int aComboCount, float aDamage, FXManager.EHeroFX aHitFX, GameEnums.HEROES aAttacker)
	{
		m_Health -= aDamage;
	}
}
