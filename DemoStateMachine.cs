using UnityEngine;

public class DemoStateMachine : MonoBehaviour {
    
    public enum StateDisplay
    {
        PreProcess,
        Intro,
        Idle,
        Outro
    };
    
    private StateMachine m_CurrentSM;
    
    private void Awake()
    {
        
    }
    
    // Use this for initialization
    void Start () {
        // The machine is built before the first SetState. Unity calls Update only after Start, so
        // m_CurrentSM is set by then.
        InitialisationStateMachine();
        // The initial state is set before any Update runs.
        m_CurrentSM.SetState((int)StateDisplay.PreProcess);
    }
    
    void OnDestroy()
    {
        
    }
    
    // Update is called once per frame
    void Update () {
        m_CurrentSM.SMUpdate();
    }
    
    private void InitialisationStateMachine()
    {
        m_CurrentSM = new StateMachine();

        // Exemple avec un seul et meme call back pour OnEnter et On update
        m_CurrentSM.AddStates( StateDisplay.PreProcess, StateDisplay.Intro, StateDisplay.Idle );

        // Exemple avec plus de call back en parametre
        m_CurrentSM.AddStates(StateDisplay.Outro, OutroLoad, null, OutroIdle, null, null);

        // Possible aussi d'ajouter un callback que pour un Update ou un Enter ou un Leave
        m_CurrentSM.AddState(StateDisplay.PreProcess, StateMachine.TypeActionState.OnEnter, PreProcessIntro);
    }


    // -------------- Call back setup -------------- //
    private void PreProcessIntro()
    {
        m_CurrentSM.SetState((int)StateDisplay.Outro);
    }
    private void OutroLoad()
    {
        Debug.Log("Pass by OutroLoad ........");
    }
    private void OutroIdle()
    {
        Debug.Log("IDLE");
    }
}
