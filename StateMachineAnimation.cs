/*
 * State machine keyed by enum values cast to int, driving Mecanim Animators through bool
 * parameters named after the states. States and transitions are declared first, then
 * InitStateMachine is called once. It binds to each state the StateAnime component whose type name
 * is the prefix plus the enum name, enters the first state and enables Update. From then on,
 * Update tests the current state's transitions each frame. SetState calls OnExit on the old script
 * and OnEnter on the new one, clears the old bool and sets the new one on each Animator, then
 * raises m_StateChanged.
 */
using System.Collections.Generic;
using UnityEngine;
using BelmeZa;

/// <summary>
/// State machine animation.
/// </summary>
public class StateMachineAnimation : UnityBehaviour {

    /// <summary>
    /// Edge tested each frame while m_FromState is current; when m_Condition returns true the
    /// machine moves to m_ToState.
    /// </summary>
    public class Transition
    {
        public int m_FromState;
        public int m_ToState;
        public CallbackCondition m_Condition;

        public Transition()
        {
            m_FromState = -1;
            m_ToState = -1;
            m_Condition = null;
        }

        /// <summary>
        /// Enums become their numbers, so values of different enum types with the same number share
        /// one id.
        /// </summary>
        public Transition(System.Enum a_FromState, System.Enum a_ToState, CallbackCondition a_Condition)
        {
            m_FromState = System.Convert.ToInt32(a_FromState);
            m_ToState = System.Convert.ToInt32(a_ToState);
            m_Condition = a_Condition;
        }
    }

    /// <summary>
    /// m_Id is the Animator parameter hash of the state name, not the enum number that keys the
    /// dictionary.
    /// </summary>
    public class InfoState
    {
        public int m_Id;
        public StateAnime m_StateScript;
        public List<Transition> m_Transitions;

        public InfoState()
        {
            m_Id = int.MaxValue;
            m_StateScript = null;
            m_Transitions = new List<Transition>();
        }

        public InfoState(int a_Id, StateAnime a_Script, List<Transition> a_Transition)
        {
            m_Id = a_Id;
            m_StateScript = a_Script;
            m_Transitions = a_Transition;

            if(m_Transitions == null)
            {
                m_Transitions = new List<Transition>();
            }
        }
    }

    public List<Animator> m_Animators = new List<Animator>();

    /// <summary>
    /// Keyed by enum number; adding the same state twice makes Dictionary.Add throw.
    /// </summary>
    private Dictionary<int, InfoState> m_DicAssociationStateId = new Dictionary<int, InfoState>();
    /// <summary>
    /// Parameter enum number to the hash of its name, used by the enum overloads of AnimatorsSet*.
    /// </summary>
    private Dictionary<int, int> m_DicParameterStateId = new Dictionary<int, int>();
    private string m_PrefixState = string.Empty;

    /// <summary>
    /// int.MaxValue means no state yet, and SetState's lookups skip it unless a state with that
    /// number was added.
    /// </summary>
    private int m_CurrentState = int.MaxValue;

    private bool m_InitDone = false;

    // Event send when state are change;
    public static event System.Action<int> m_StateChanged;

    private const string m_ErrorState = "Error State not existe : ";

    public int CurrentState
    {
        get
        {
            return m_CurrentState;
        }
    }

    protected virtual void Update()
    {
        // Before init m_CurrentState is not a key, so UpdateTransition would throw.
        if (m_InitDone == true)
        {
            UpdateTransition();
        }
    }

    public void AddState(params System.Enum[] a_States)
    {
        for(int i = 0; i < a_States.Length; i++)
        {
            int StateId = System.Convert.ToInt32(a_States[i]);
            // Example: state Idle gets the hash of "Idle", which SetAnimatorSate uses as a bool
            // parameter.
            InfoState InfosForState = new InfoState(Animator.StringToHash(a_States[i].ToString()), null, new List<Transition>());
            
            m_DicAssociationStateId.Add(StateId, InfosForState);
        }
    }

    public void AddParameterState(params System.Enum[] a_ParameterStates)
    {
        for (int i = 0; i < a_ParameterStates.Length; i++)
        {
            int StateId = System.Convert.ToInt32(a_ParameterStates[i]);
            m_DicParameterStateId.Add(StateId, Animator.StringToHash(a_ParameterStates[i].ToString()));
        }
    }

    public void AddTransitionState(System.Enum a_FromState, System.Enum a_ToState, CallbackCondition a_Condition)
    {
        int StateFromId = System.Convert.ToInt32(a_FromState);
        // A transition from a state not yet added is logged and dropped, so AddState must come
        // first; the target is checked only when SetState runs.
        if (m_DicAssociationStateId.ContainsKey(StateFromId) == true)
        {
            m_DicAssociationStateId[StateFromId].m_Transitions.Add(new Transition(a_FromState, a_ToState, a_Condition));
        }
        else
        {
            Debug.LogError(m_ErrorState + a_FromState);
        }
    }

    /// <summary>
    /// One condition delegate is shared by every source state.
    /// </summary>
    public void AddTransitionState(System.Enum[] a_FromState, System.Enum a_ToState, CallbackCondition a_Condition)
    {
        for (int i = 0; i < a_FromState.Length; i++ )
        {
            AddTransitionState(a_FromState[i], a_ToState, a_Condition);    
        }
    }

    // Init is made after all declaration
    public void InitStateMachine(System.Enum a_State, string a_Prefixe)
    {
        // The prefix must be stored before InitComponent builds component names from it.
        m_PrefixState = a_Prefixe;
        // Every value of a_State's enum type must have been added, or the lookup in
        // GetComponentState throws.
        InitComponent(a_State);
        // The flag is set after entering the first state, so Update never runs on an unset state.
        SetState(System.Convert.ToInt32(a_State));

        m_InitDone = true;
    }

    public void AnimatorsSetFloat(string a_RefParam, float a_Value)
    {
        for (int i = 0; i < m_Animators.Count; i++)
        {
            m_Animators[i].SetFloat(a_RefParam, a_Value);
        }
    }
    public void AnimatorsSetInt(string a_RefParam, int a_Value)
    {
        for (int i = 0; i < m_Animators.Count; i++)
        {
            m_Animators[i].SetInteger(a_RefParam, a_Value);
        }
    }
    public void AnimatorsSetBool(string a_RefParam, bool a_Value)
    {
        for (int i = 0; i < m_Animators.Count; i++)
        {
            m_Animators[i].SetBool(a_RefParam, a_Value);
        }
    }

    public void AnimatorsSetFloat(System.Enum a_RefParam, float a_Value)
    {
        for (int i = 0; i < m_Animators.Count; i++)
        {
            // Throws if the parameter was not registered through AddParameterState.
            m_Animators[i].SetFloat(m_DicParameterStateId[System.Convert.ToInt32(a_RefParam)], a_Value);
        }
    }
    public void AnimatorsSetInt(System.Enum a_RefParam, int a_Value)
    {
        for (int i = 0; i < m_Animators.Count; i++)
        {
            m_Animators[i].SetInteger(m_DicParameterStateId[System.Convert.ToInt32(a_RefParam)], a_Value);
        }
    }
    public void AnimatorsSetBool(System.Enum a_RefParam, bool a_Value)
    {
        for (int i = 0; i < m_Animators.Count; i++)
        {
            m_Animators[i].SetBool(m_DicParameterStateId[System.Convert.ToInt32(a_RefParam)], a_Value);
        }
    }

    /// <summary>
    /// Returns null both for an unknown state and for a state with no matching component.
    /// </summary>
    public StateAnime GetStateScript(System.Enum a_State)
    {
        int StateId = System.Convert.ToInt32(a_State);
        if (m_DicAssociationStateId.ContainsKey(StateId) == true)
        {
            return m_DicAssociationStateId[StateId].m_StateScript;
        }

        return null;
    }

    private void UpdateTransition()
    {
        // Transitions are tested in the order they were added.
        for (int i = 0; i < m_DicAssociationStateId[m_CurrentState].m_Transitions.Count; i++ )
        {
            if (m_DicAssociationStateId[m_CurrentState].m_Transitions[i].m_Condition() == true)
            {
                SetState(m_DicAssociationStateId[m_CurrentState].m_Transitions[i].m_ToState);
                // The first transition that fires ends this frame's scan.
                break;
            }
        }
    }

    //-------------------------------------------------------------------------------
    // Private region
    //-------------------------------------------------------------------------------
    private void SetState(int a_NewState)
    {
        // Re-entering the current state runs no OnExit or OnEnter and raises no event.
        if (m_CurrentState == a_NewState)
            return;

        if(m_DicAssociationStateId.ContainsKey(a_NewState) == false)
        {
            Debug.LogError("State : " + a_NewState + " don't exist or script can't be get, Make sur prefixe is correctly specify and state is adding to the initilisation.");
            return;
        }

        // State scripts are notified for every added state, whatever its enum value; the first
        // call has no current state to leave.
        if(m_DicAssociationStateId.ContainsKey(m_CurrentState) &&
            m_DicAssociationStateId[m_CurrentState] != null &&
            m_DicAssociationStateId[m_CurrentState].m_StateScript != null)
        {
            m_DicAssociationStateId[m_CurrentState].m_StateScript.OnExit(a_NewState);
        }

        if (m_DicAssociationStateId.ContainsKey(a_NewState) &&
            m_DicAssociationStateId[a_NewState] != null &&
            m_DicAssociationStateId[a_NewState].m_StateScript != null)
        {
            m_DicAssociationStateId[a_NewState].m_StateScript.OnEnter(m_CurrentState); 
        }

        // Called before m_CurrentState changes; on the first call the old state is int.MaxValue,
        // which is usually not a key, so only the new bool is set.
        SetAnimatorSate(m_CurrentState, a_NewState);

        m_CurrentState = a_NewState;
        if (m_StateChanged != null)
        {
            m_StateChanged(m_CurrentState);
        }
    }

    /// <summary>
    /// Example: Intro to Idle sets "Intro" false and "Idle" true on every Animator. An empty list
    /// only logs a warning; the state still changes.
    /// </summary>
    private void SetAnimatorSate(int a_FromState, int a_ToState)
    {
        if(m_Animators.Count <= 0)
        {
            Debug.LogWarning("No Animator link to the State Machine Anime, Mecanime can't be active !!!! ");
        }
        for (int i = 0; i < m_Animators.Count; i++)
        {
            if (m_DicAssociationStateId.ContainsKey(a_FromState))
            {
                m_Animators[i].SetBool(m_DicAssociationStateId[a_FromState].m_Id, false);
            }

            if (m_DicAssociationStateId.ContainsKey(a_ToState))
            {
                m_Animators[i].SetBool(m_DicAssociationStateId[a_ToState].m_Id, true);
            }
        }
    }

    private void InitComponent(System.Enum a_StateRef)
    {
        // GetComponent by string looks up the type name: with the prefix "Test_", state Idle binds
        // Test_Idle, or null when none is attached.
        foreach (System.Enum State in System.Enum.GetValues(a_StateRef.GetType()))
        {
            GetComponentState(State, GetComponent(m_PrefixState + State.ToString()) as StateAnime);
        }
    }

    private void GetComponentState(System.Enum a_State, StateAnime a_Script)
    {
        // Found scripts are disabled so that only the entered state runs; because SetState follows
        // in InitStateMachine, the first state's script is enabled again.
        m_DicAssociationStateId[System.Convert.ToInt32(a_State)].m_StateScript = a_Script;

        if (a_Script != null)
        {
            a_Script.enabled = false;   
        }  
    }
}
