// State machines and animation playback: StateMachineAnimation with its StateAnime states,
// StateMachine, TokenStateMachine and AllalorAnimation, from the prefabs in Resources/Prefabs/Demos.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using S = DemoStateMachineAnime.StateDisplay;

/// <summary>
/// Each test builds a machine in code or spawns a demo prefab, advances play time with Host, then
/// checks recorded state changes, callback order, component flags or log lines.
/// </summary>
public class StateMachineTests : EngineTest
{
	/// <summary>
	/// Loads a prefab from Resources/Prefabs/Demos by name and instantiates it; the cast to
	/// GameObject fails if the asset loaded is of another type.
	/// </summary>
	static GameObject Spawn(string a_Prefab)
	{
		return (GameObject)Object.Instantiate(Resources.Load("Prefabs/Demos/" + a_Prefab));
	}

	[Fact]
	public void DemoStateMachineAnime_RunsThroughItsStatesOnTime()
	{
		List<string> changes = new List<string>();
		System.Action<int> record = s => changes.Add((S)s + "@" + Time.time.ToString("0.0"));
		// Subscribed before spawning so the entry into PreProcess at time zero is caught; the
		// event is static, hence the removal in finally, or later tests would keep feeding this
		// list.
		StateMachineAnimation.m_StateChanged += record;
		GameObject go = Spawn("DemoStateMachineAnime");
		Animator animator = go.GetComponent<Animator>();
		try
		{
			// After one frame the machine has entered PreProcess: its script component is enabled,
			// Intro's is not, and the Animator bool of the same name is set.
			Host.RunFrame();
			Assert.True(go.GetComponent<Test_PreProcess>().enabled);
			Assert.False(go.GetComponent<Test_Intro>().enabled);
			Assert.True(animator.GetBool("PreProcess"));
			// Seventeen seconds covers the last expected change at sixteen.
			Host.RunFor(17f);
		}
		finally
		{
			StateMachineAnimation.m_StateChanged -= record;
		}
		Assert.Equal(new[] { "PreProcess@0.0", "Intro@10.0", "Idle@15.0", "Outro@16.0" }, changes);
		// Each state's script ran while its state was current, and only the current one is left enabled.
		foreach (string text in new[] { "TEST Preprocess", "TEST Intro", "TEST IDLE", "TEST Outro" })
			Assert.True(Logged(text), text);
		Assert.Equal(new[] { "Test_Outro" }, go.GetComponents<StateAnime>().Where(a => a.enabled).Select(a => a.GetType().Name));
		Assert.Equal(new[] { false, false, false, true }, new[] { "PreProcess", "Intro", "Idle", "Outro" }.Select(animator.GetBool));
		Assert.False(Logged("No Animator"));
	}

	[Fact]
	public void StateMachineAnimation_StopsAtTheFirstTransitionThatFires()
	{
		// A bare GameObject with no Animator or per-state components; only CurrentState is
		// checked.
		StateMachineAnimation machine = new GameObject("Machine").AddComponent<StateMachineAnimation>();
		machine.AddState(S.PreProcess, S.Intro, S.Idle, S.Outro);
		machine.AddTransitionState(S.PreProcess, S.Intro, delegate() { return true; });
		machine.AddTransitionState(S.Intro, S.PreProcess, delegate() { return false; });
		// Intro's first transition returns false, so this second one decides, sending Intro on to
		// Idle.
		machine.AddTransitionState(S.Intro, S.Idle, delegate() { return true; });
		machine.InitStateMachine(S.PreProcess, "Test_");
		// Only one transition is taken per frame: PreProcess to Intro now, Intro to Idle on the
		// next frame.
		Host.RunFrame();
		Assert.Equal((int)S.Intro, machine.CurrentState);
		Host.RunFrame();
		Assert.Equal((int)S.Idle, machine.CurrentState);
	}

	/// <summary>
	/// Values 10 and 20 rather than 0 and 1, so the machine must not treat state values as indices.
	/// </summary>
	enum Sparse { PreProcess = 10, Intro = 20 }

	[Fact]
	public void StateMachineAnimation_EntersAndLeavesStatesWhateverTheirValues()
	{
		GameObject go = new GameObject("Machine");
		Test_PreProcess preProcess = go.AddComponent<Test_PreProcess>();
		Test_Intro intro = go.AddComponent<Test_Intro>();
		StateMachineAnimation machine = go.AddComponent<StateMachineAnimation>();
		machine.AddState(Sparse.PreProcess, Sparse.Intro);
		machine.AddTransitionState(Sparse.PreProcess, Sparse.Intro, delegate() { return true; });
		// The prefix joined with a state name picks that state's component, Test_ plus PreProcess
		// giving Test_PreProcess, which is enabled at once without waiting for a frame.
		machine.InitStateMachine(Sparse.PreProcess, "Test_");
		Assert.True(preProcess.enabled);
		Host.RunFrame();
		Assert.Equal((int)Sparse.Intro, machine.CurrentState);
		Assert.False(preProcess.enabled);
		Assert.True(intro.enabled);
	}

	[Fact]
	public void DemoStateMachine_EntersPreProcessAndIsSentOnToOutro()
	{
		Spawn("DemoStateMachine");
		Host.RunFrames(3);
		// PreProcess's OnEnter sent it on to Outro: Outro's enter callback once, its update callback each frame.
		Assert.Single(m_Logs, l => l.Contains("Pass by OutroLoad"));
		Assert.Equal(3, m_Logs.Count(l => l.Contains("IDLE")));
	}

	[Fact]
	public void StateMachine_CallsEachKindOfCallbackInItsTurn()
	{
		List<string> calls = new List<string>();
		StateMachine machine = new StateMachine();
		// Callbacks in order: on enter, on first update, on update, on leave, on left.
		machine.AddStates(S.PreProcess, () => calls.Add("enter"), () => calls.Add("first"), () => calls.Add("update"), () => calls.Add("leave"), () => calls.Add("left"));
		machine.AddStates(S.Intro);
		machine.AddState(S.Intro, StateMachine.TypeActionState.OnEnter, () => calls.Add("enter Intro"));
		// No state is set yet, so this update calls nothing.
		machine.SMUpdate();
		machine.SetState((int)S.PreProcess);
		machine.SMUpdate();
		machine.SMUpdate();
		machine.SetState((int)S.Intro);
		machine.SMUpdate();
		// Trace: SetState gives enter; each update gives update, the first one also first;
		// switching to Intro gives leave, then Intro's enter, and left only after that.
		Assert.Equal("enter,first,update,update,leave,enter Intro,left", string.Join(",", calls));
	}

	[Fact]
	public void TokenStateMachine_RunsTokensInOrderWithTheirSuccessAndFailureStates()
	{
		List<string> ran = new List<string>();
		List<System.Enum> states = new List<System.Enum>();
		TokenStateMachine machine = new TokenStateMachine();
		// The recorded states show PreProcess current from the first Update.
		machine.AddState(S.PreProcess, true);
		machine.AddState(S.Intro);
		machine.AddState(S.Idle);
		machine.AddState(S.Outro);
		// Dropped on the first pass, since its condition fails and it is not kept.
		machine.AddToken(new TokenStateMachine.SimpleToken(s => S.Idle.Equals(s), t => ran.Add("dropped")));
		// Kept until its state comes.
		machine.AddToken(s => S.Intro.Equals(s), t => { ran.Add("intro"); t.ActionCompleted(true); }, S.Idle, S.Outro);
		machine.AddToken(s => S.PreProcess.Equals(s), t => { ran.Add("pre"); t.ActionCompleted(true); }, S.Intro);
		// Success leads to the first listed state, failure to the second: this token reports
		// false, so Outro follows Idle.
		machine.AddToken(s => S.Idle.Equals(s), t => { ran.Add("idle"); t.ActionCompleted(false); }, S.Intro, S.Outro);
		for (int i = 0; i < 6; i++)
		{
			machine.Update();
			states.Add(machine.CurrentState);
		}
		Assert.Equal(new[] { "pre", "intro", "idle" }, ran);
		Assert.Equal(new System.Enum[] { S.PreProcess, S.Intro, S.Intro, S.Idle, S.Idle, S.Outro }, states);

		// An outcome into a state never added is refused.
		machine.AddToken(s => true, t => t.ActionCompleted(true), DemoStateMachine.StateDisplay.Outro);
		machine.Update();
		// The token ran on the previous Update; applying its outcome into the unknown state
		// throws.
		Assert.Throws<System.InvalidOperationException>(() => machine.Update());
	}

	[Theory]
	[InlineData(1f, 1.0f)]   // the sub-animation ends while the clip plays: called back when the clip ends
	[InlineData(0.1f, 3.1f)] // the sub-animation outlasts the clip: called back when it ends
	public void AllalorAnimation_CallsBackOnceAfterTheClipAndItsSubAnimation(float a_SubSpeed, float a_End)
	{
		GameObject go = Spawn("AllalorAnimation");
		// Changes only the speed of the child Sub's clip, so the expected callback time follows
		// that speed.
		go.transform.Find("Sub").GetComponent<Animation>()["AllalorSub"].speed = a_SubSpeed;
		List<float> calls = new List<float>();
		go.GetComponent<AllalorAnimation>().PlayAnim(a => calls.Add(Time.time));
		Host.RunFor(4f);
		// Exactly one callback, allowing up to a tenth of a second for frame steps.
		Assert.InRange(Assert.Single(calls), a_End, a_End + 0.1f);
	}

	[Fact]
	public void AllalorAnimation_PlayedAgainBeforeItsEnd_CallsBackOnce()
	{
		AllalorAnimation animation = Spawn("AllalorAnimation").GetComponent<AllalorAnimation>();
		List<float> calls = new List<float>();
		animation.PlayAnim(a => calls.Add(Time.time));
		Host.RunFor(0.5f);
		// Played again halfway; the single callback still comes near one second, so replaying
		// neither adds a callback nor moves the end.
		animation.PlayAnim(a => calls.Add(Time.time));
		Host.RunFor(4f);
		Assert.InRange(Assert.Single(calls), 1f, 1.1f);
	}
}
