/*
 * Runs the Protector area attack. PerformAOEAttack activates the object at the given position. The
 * private AnimIn, RotateAndShoot, AnimOut and AnimOver steps, which nothing in this class calls,
 * then play the arrival, attack and leave sounds and effects, damage and later stun nearby
 * enemies, and finally deactivate the object.
 */
using UnityEngine;
using BelmeZa;

/// <summary>
/// Handling the behaviour of the Protector weapon
/// </summary>

public class ProtectorController : MonoBehaviour {

    public ProtectorController()
    { }

    public void PerformAOEAttack(Vector3 aPosition)
    {
		gameObject.SetActive(true);
		transform.position = aPosition;
    }

    private void AnimIn()
    {
		MonoSingleton<CustomAudioManager>.Instance.PlaySFX("protector_arrival", null, default(Vector3), 0f);
    }

    private void RotateAndShoot()
    {
		MonoSingleton<FXManager>.Instance.PlaySpiderFX(FXManager.ESpiderFX.PROTECTOR_FX, transform.position, transform.forward, 1.5f, true);
		MonoSingleton<CustomAudioManager>.Instance.PlaySFX("protector_attack", null, default(Vector3), 0f);
		
		HitEnemies(false);
    }
	
	private void AnimOut()
    {
		MonoSingleton<CustomAudioManager>.Instance.PlaySFX("protector_leave", null, default(Vector3), 0f);
		// The leave step calls Stun(5f) on enemies instead of dealing damage.
		HitEnemies(true);
    }
    
	private void AnimOver()
    {
		gameObject.SetActive(false);
    }
	
	private void HitEnemies(bool aStun)
	{
		// Gathers every collider on the enemy layer within 100 units of the protector. Each
		// collider found is expected to carry a BaseAttackableObject.
		Collider[] lEnemyColliders = Physics.OverlapSphere(transform.position, 100f, 1 << LayerConstants.ENEMY);
		
		foreach(Collider lCollider in lEnemyColliders)
		{
			if(aStun)
			{
				lCollider.GetComponent<BaseAttackableObject>().Stun(5f);
			}
			else {
				lCollider.GetComponent<BaseAttackableObject>().ReceiveDamage(transform.position, 0, 5f, FXManager.EHeroFX.NORMAL_HIT, GameEnums.HEROES.TAHU_FIRE);
			}
		}
	}
}
