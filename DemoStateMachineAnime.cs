/*
 * Demo that declares four states and time-based transitions, then starts in PreProcess using
 * components prefixed "Test_". Because Update calls base first, each condition reads the elapsed
 * time from before this frame. PreProcess goes to Intro after 10 s, Intro to Idle after 15 s and
 * Idle to Outro after 16 s; Outro has no way out.
 */
using UnityEngine;
using BelmeZa;

public class DemoStateMachineAnime : StateMachineAnimation
{
    public enum StateDisplay
    {
        PreProcess,
        Intro,
        Idle,
        Outro
    };

    private float m_TimeElapsed = 0f;

    private void Awake()
    {

    }

    // Use this for initialization
    void Start()
    {
        InitialisationStateMachine();
        // AddState must run first, since initialisation writes a script into the entry of every
        // enum value.
        InitStateMachine(StateDisplay.PreProcess, "Test_");
    }

    protected override void Update()
    {
        base.Update();
        m_TimeElapsed += Time.deltaTime;
    }

    private void InitialisationStateMachine()
    {
        AddState(StateDisplay.PreProcess, StateDisplay.Intro, StateDisplay.Idle, StateDisplay.Outro);
        AddTransitionState(StateDisplay.PreProcess, StateDisplay.Intro, delegate()
        {
            return m_TimeElapsed > 10.0f;
        });

        AddTransitionState(StateDisplay.Intro, StateDisplay.Idle, delegate()
        {
            return m_TimeElapsed > 15.0f;
        });

        AddTransitionState(StateDisplay.Idle, StateDisplay.Outro, delegate()
        {
            return m_TimeElapsed > 16.0f;
        });
    }
}
