using System;
using System.Collections.Generic;

/// <summary>
/// States keyed by their enum's integer value, each with up to one callback per kind of action.
/// SetState leaves the current state and enters the new one at once, also from inside a callback;
/// SMUpdate runs the current state's update callbacks.
/// </summary>
public class StateMachine
{
    /// <summary>
    /// The order of the five callbacks AddStates takes.
    /// </summary>
    public enum TypeActionState
    {
        OnEnter,        // SetState, on the state entered
        OnFirstUpdate,  // the first SMUpdate in the state, before OnUpdate
        OnUpdate,       // every SMUpdate
        OnLeave,        // SetState, on the state left, before the next one's OnEnter
        OnLeft          // SetState, on the state left, after the next one's OnEnter
    };

    private Dictionary<int, Action[]> m_States = new Dictionary<int, Action[]>();
    private int m_CurrentState = int.MaxValue;
    private bool m_FirstUpdate = false;

    public void AddStates(params Enum[] a_States)
    {
        for (int i = 0; i < a_States.Length; i++)
        {
            m_States.Add(Convert.ToInt32(a_States[i]), new Action[5]);
        }
    }

    public void AddStates(Enum a_State, Action a_OnEnter, Action a_OnFirstUpdate, Action a_OnUpdate, Action a_OnLeave, Action a_OnLeft)
    {
        m_States.Add(Convert.ToInt32(a_State), new Action[] { a_OnEnter, a_OnFirstUpdate, a_OnUpdate, a_OnLeave, a_OnLeft });
    }

    /// <summary>
    /// Adds one callback of one kind to a state already added.
    /// </summary>
    public void AddState(Enum a_State, TypeActionState a_Type, Action a_Action)
    {
        m_States[Convert.ToInt32(a_State)][(int)a_Type] += a_Action;
    }

    public void SetState(int a_State)
    {
        Action[] previous;
        m_States.TryGetValue(m_CurrentState, out previous);
        Action[] next = m_States[a_State];

        Call(previous, TypeActionState.OnLeave);
        // Current before OnEnter, so a SetState inside OnEnter moves on from the state entered.
        m_CurrentState = a_State;
        m_FirstUpdate = true;
        Call(next, TypeActionState.OnEnter);
        Call(previous, TypeActionState.OnLeft);
    }

    public void SMUpdate()
    {
        int state = m_CurrentState;
        Action[] current;
        if (m_States.TryGetValue(state, out current) == false)
        {
            return;
        }

        if (m_FirstUpdate == true)
        {
            m_FirstUpdate = false;
            Call(current, TypeActionState.OnFirstUpdate);
        }
        // A SetState in OnFirstUpdate leaves the state before its OnUpdate.
        if (m_CurrentState == state)
        {
            Call(current, TypeActionState.OnUpdate);
        }
    }

    private static void Call(Action[] a_Actions, TypeActionState a_Type)
    {
        if (a_Actions != null && a_Actions[(int)a_Type] != null)
        {
            a_Actions[(int)a_Type]();
        }
    }
}
