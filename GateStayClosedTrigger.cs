/*
 * Keeps its parent ArenaGate closed once a Player-tagged collider enters while EnemyManager
 * reports no enemies, then broadcasts KILL_COMPASS and removes itself; it registers with
 * EnemyManager on Start and unregisters on destroy.
 */
using UnityEngine;
using BelmeZa;

public class GateStayClosedTrigger : MonoBehaviour {

    private ArenaGate mParentGate;

    void Start()
    {
        EnemyManager.RegisterGate(gameObject);
        mParentGate = gameObject.GetComponentInParent<ArenaGate>();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            if (EnemyManager.EnemyCount() == 0)
            {
                mParentGate.mStayClosed = true;
                Messenger.Broadcast(EventConstants.KILL_COMPASS);
                // Destroying only this component, not the object, runs OnDestroy and so
                // unregisters the gate; with enemies left the trigger stays armed for later
                // entries.
                Destroy(GetComponent<GateStayClosedTrigger>());
            }
            
        }
    }

    void OnDestroy()
    {
        EnemyManager.UnRegisterGate(gameObject);
    }
}
