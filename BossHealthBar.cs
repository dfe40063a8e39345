/*
 * Switches the boss health bar between locked and unlocked states when the boss shield up and down
 * messages arrive, and shows a live enemy count while it is locked. Shield-up fires the Lock
 * animator trigger and starts RefreshEnemyCount. That coroutine polls EnemyManager every frame and
 * rewrites m_EnemyCountLabel only when the count changes. Shield-down fires Unlock and stops the
 * coroutine by name.
 */
using System.Collections;
using UnityEngine;
using BelmeZa;

/// <summary>
/// Holds logic for the boss health bar
/// </summary>
public class BossHealthBar : MonoBehaviour
{
    void Awake()
    {
		// Each handler is removed before it is added, so running both Awake and OnEnable should
		// leave one registration per event. This relies on delegates built from the same instance
		// method comparing equal.
		Messenger.RemoveListener(EventConstants.BOSS_SHIELD_UP, 	new System.Action(LockHealthBar));
        Messenger.RemoveListener(EventConstants.BOSS_SHIELD_DOWN, 	new System.Action(UnlockHealthBar));
		
        Messenger.AddListener(EventConstants.BOSS_SHIELD_UP, 		new System.Action(LockHealthBar));
        Messenger.AddListener(EventConstants.BOSS_SHIELD_DOWN, 		new System.Action(UnlockHealthBar));
    }
    void OnEnable()
    {
		Messenger.RemoveListener(EventConstants.BOSS_SHIELD_UP, 	new System.Action(LockHealthBar));
        Messenger.RemoveListener(EventConstants.BOSS_SHIELD_DOWN, 	new System.Action(UnlockHealthBar));
		
		Messenger.AddListener(EventConstants.BOSS_SHIELD_UP, 		new System.Action(LockHealthBar));
        Messenger.AddListener(EventConstants.BOSS_SHIELD_DOWN, 		new System.Action(UnlockHealthBar));
    }

    void OnDisable()
    {
		Messenger.RemoveListener(EventConstants.BOSS_SHIELD_UP, 	new System.Action(LockHealthBar));
        Messenger.RemoveListener(EventConstants.BOSS_SHIELD_DOWN, 	new System.Action(UnlockHealthBar));
		
		// Ends the enemy count loop while the bar is disabled.
		StopAllCoroutines();
    }

    void Destroy()
    {
		Messenger.RemoveListener(EventConstants.BOSS_SHIELD_UP, 	new System.Action(LockHealthBar));
        Messenger.RemoveListener(EventConstants.BOSS_SHIELD_DOWN, 	new System.Action(UnlockHealthBar));
    }

    private void LockHealthBar()
    {
        gameObject.GetComponent<Animator>().SetTrigger("Lock");
        // The coroutine is started by name so that the name-based StopCoroutine in UnlockHealthBar
        // can stop it.
        StartCoroutine("RefreshEnemyCount");
    }
    private void UnlockHealthBar()
    {
        gameObject.GetComponent<Animator>().SetTrigger("Unlock");
        StopCoroutine("RefreshEnemyCount");
	}
	
	public UILabel 	m_EnemyCountLabel;
	
    private IEnumerator RefreshEnemyCount()
    {
		// Starting at 0 means a count of 0 never writes the label. For example, if the first poll
		// returns 0, the label keeps its previous text until the count changes.
		int displayedEnemyCount 		= 0;
        while (true)
        {
            int currentCount 			= EnemyManager.EnemyCount();
            if (displayedEnemyCount 	!= currentCount)
            {
                displayedEnemyCount 	= currentCount;
                m_EnemyCountLabel.text 	= displayedEnemyCount.ToString();
            }
            yield return null;
        }
    }
}
