// Screens (ScreenManager with NGUIScreenManager): the manager as the boot scene holds it, screens from
// Resources/Screens, frames run through Host.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BelmeZa;
using UnityEngine;
using Xunit;
using SCREEN = GameEnums.SCREEN;

/// <summary>
/// Each test starts level Boot and builds a fresh screen manager. The static events it raises are
/// recorded in m_Events, and its layer objects are read through Shown.
/// </summary>
public class ScreensTests : EngineTest
{
	class ClickRecorder : MonoBehaviour
	{
		public int m_Clicks;
		void OnClick() { m_Clicks++; }
	}

	readonly NGUIScreenManager m;
	readonly List<string> m_Events = new List<string>();
	/// <summary>
	/// The time of the last intro end, used to time the intro.
	/// </summary>
	float m_InDoneAt;
	/// <summary>
	/// Layer ids are main 1, pop-up 2, loading 3 and transition 4.
	/// </summary>
	static readonly ScreenManager.Layer MAIN = new ScreenManager.Layer(1), POPUP = new ScreenManager.Layer(2), TRANSITION = new ScreenManager.Layer(4);

	public ScreensTests()
	{
		Host.StartLevel("Boot");
		GameObject go = new GameObject("ScreenManager");
		// AddComponent on an inactive object defers Awake until activation, so the fields below
		// are all set before the manager starts.
		go.SetActive(false);
		m = go.AddComponent<NGUIScreenManager>();
		m.m_MainLayer = MAIN;
		m.m_TransitionLayer = TRANSITION;
		m.m_LoadingLayer = new ScreenManager.Layer(3);
		// With the default transition on, ChangeScreen plays WHITE_FADE over the change.
		m.m_UseDefaultTransition = true;
		m.m_DefaultTransitionScreen = SCREEN.WHITE_FADE.ToRData();
		m.m_DefaultScreenScene = new RData("", "Boot", typeof(Object));
		Object.DontDestroyOnLoad(go);
		go.SetActive(true);
		// The events are static, so each test subscribes here and unsubscribes in Dispose;
		// otherwise handlers of finished tests would keep recording.
		ScreenManager.OnScreenLoaded += Loaded;
		ScreenManager.OnScreenAnimationInDone += InDone;
		ScreenManager.OnScreenAnimationOutBegin += OutBegin;
		ScreenManager.OnScreenDestroyed += Destroyed;
		ScreenManager.OnScreenChangeEnd += ChangeEnd;
	}

	public override void Dispose()
	{
		ScreenManager.OnScreenLoaded -= Loaded;
		ScreenManager.OnScreenAnimationInDone -= InDone;
		ScreenManager.OnScreenAnimationOutBegin -= OutBegin;
		ScreenManager.OnScreenDestroyed -= Destroyed;
		ScreenManager.OnScreenChangeEnd -= ChangeEnd;
		// A test sets this; null restores the default level for the next test.
		ScreenManager.GetEditorLogLevel = null;
		base.Dispose();
	}

	void Loaded(RData r, UIScreen s) { m_Events.Add("loaded " + s.name); }
	void InDone(RData r, UIScreen s) { m_Events.Add("in " + s.name); m_InDoneAt = Time.time; }
	void OutBegin(RData r, UIScreen s) { m_Events.Add("out " + s.name); }
	void Destroyed(RData r, UIScreen s) { m_Events.Add("destroyed " + s.name); }
	/// <summary>
	/// Records the screen changed to, not the one left.
	/// </summary>
	void ChangeEnd(RData from, RData to) { m_Events.Add("change " + to.name); }

	static RData R(SCREEN a_Screen) { return a_Screen.ToRData(); }

	/// <summary>The screens under a layer's object, as the example prints them.</summary>
	string Shown(string a_Layer)
	{
		List<string> names = new List<string>();
		foreach (Transform layer in m.transform)
			if (layer.name.EndsWith(a_Layer))
				foreach (Transform screen in layer)
					names.Add(screen.name);
		return string.Join(",", names);
	}

	/// <summary>
	/// Reads the first UICamera found under the screen.
	/// </summary>
	static bool HasInput(UIScreen a_Screen) { return a_Screen.GetComponentInChildren<UICamera>().AllowInputs; }

	/// <summary>
	/// 500 is the bound given to RunUntil; failing to reach a_Done fails the test.
	/// </summary>
	static void Run(System.Func<bool> a_Done) { Assert.True(Host.RunUntil(a_Done, 500)); }

	/// <summary>Shows the screen on its prefab's layer and runs to the frame its intro starts.</summary>
	UIScreen Show(SCREEN a_Screen, int a_Priority = 0, bool a_HideOther = false)
	{
		// Value stays null until the screen has loaded. The extra frame lets its intro start
		// before the test looks.
		Coroutine<UIScreen> shown = m.ShowAndGetScreen(R(a_Screen), null, a_Priority, a_HideOther);
		Run(() => shown.Value != null);
		Host.RunFrame();
		return shown.Value;
	}

	[Fact]
	public void ShowScreen_PutsScreensInPriorityOrderWithDepthsAndPlaysTheIntro()
	{
		UIScreen title = Show(SCREEN.TITLE_SCREEN);
		UIScreen terms = null;
		// Terms goes on POPUP, above the main layer, and is returned through the callback.
		m.ShowScreen(R(SCREEN.TERMS_OF_USE), s => terms = s, POPUP);
		UIScreen settings = Show(SCREEN.SETTING, 5);
		UIScreen howTo = Show(SCREEN.HOW_TO_PLAY, 2);
		Host.RunFor(1f);

		Assert.Equal("TitleScreen", title.name);
		Assert.Equal("TermsOfUse", terms.name);
		// Within the main layer, depths rise with priority from 10: title (0) gets 10, howTo (2)
		// 11 and settings (5) 12, whatever the order they were shown. The pop-up layer comes above
		// with 13.
		Assert.Equal(new[] { 10f, 11f, 12f, 13f }, new[] { title, howTo, settings, terms }.Select(s => s.m_ScreenCameras[0].depth));
		Assert.Equal(2, terms.m_DefaultLayer.m_LayerID);
		Assert.True(title.m_ScreenCameras[0].enabled);
		// The first event recorded is the title's load.
		Assert.Equal("loaded TitleScreen", m_Events[0]);
		Assert.Contains(m_Events, e => e.StartsWith("in TermsOfUse"));
	}

	[Fact]
	public void UIScreenAnimation_PlaysClipsForwardOrReversedAndWaitsForTheLongest()
	{
		UIScreen title = Show(SCREEN.TITLE_SCREEN);
		float introAt = Time.time;
		AnimationState fade = title.GetComponent<Animation>()["FadeIn"];
		// The screen's own clip and the Play button's clip play together.
		Assert.True(title.GetComponent<Animation>().isPlaying);
		Assert.True(title.transform.Find("Camera/Play").GetComponent<Animation>().isPlaying);
		Run(() => m_Events.Contains("in TitleScreen"));
		// The intro-done event arrives about 0.5 s after the intro starts, by which time the
		// screen's animation has stopped.
		Assert.InRange(m_InDoneAt - introAt, 0.5f, 0.52f);
		Assert.False(title.GetComponent<Animation>().isPlaying);

		m.HideScreen(title);
		// Hiding plays FadeIn backwards at speed -1 from time 0.3, and the screen is destroyed
		// about 0.3 s later.
		Assert.Equal(-1f, fade.speed);
		Assert.Equal(0.3f, fade.time);
		float hiddenAt = Time.time;
		Run(() => m_Events.Contains("destroyed TitleScreen"));
		Assert.InRange(Time.time - hiddenAt, 0.3f, 0.32f);
	}

	[Fact]
	public void HideScreen_PlaysTheOutroAndDestroysByEachLookup()
	{
		UIScreen title = Show(SCREEN.TITLE_SCREEN);
		Show(SCREEN.SETTING);
		Show(SCREEN.HOW_TO_PLAY);
		m.ShowScreen(R(SCREEN.TERMS_OF_USE), POPUP);
		Host.RunFor(1f);

		// A screen can be hidden by its RData, by its instance, or by its RData on a given layer.
		// The outros begin in the order the hides were asked.
		m.HideScreen(R(SCREEN.SETTING));
		m.HideScreen(title);
		m.HideScreen(R(SCREEN.TERMS_OF_USE), POPUP);
		Host.RunFor(1f);
		Assert.Equal("HowToPlay", Shown("MainMenu"));
		Assert.Equal("", Shown("PopUp"));
		Assert.True(title == null);
		Assert.Equal(new[] { "out SettingPage", "out TitleScreen", "out TermsOfUse" }, m_Events.FindAll(e => e.StartsWith("out")));

		// Hiding a whole layer returns a coroutine; when it is done, the layer is inactive and its
		// last screen is destroyed.
		Assert.NotNull(m.HideScreenLayer(MAIN));
		Host.RunFor(0.5f);
		Assert.False(m.IsLayerActive(MAIN));
		Assert.Contains("destroyed HowToPlay", m_Events);
		// Hiding a screen that is not on the layer logs and returns null.
		Assert.Null(m.HideScreen(R(SCREEN.SETTING), MAIN));
		Assert.True(Logged("No instance of"));
	}

	[Fact]
	public void ChangeScreen_RunsQueuedChangesInRequestOrder()
	{
		// Four changes asked in one frame run one after another in request order, each ending with
		// its own change event.
		m.ChangeScreen(R(SCREEN.TITLE_SCREEN));
		m.ChangeScreenWithoutTransition(R(SCREEN.SETTING));
		m.ChangeScreenWithTransition(R(SCREEN.TERMS_OF_USE), R(SCREEN.WHITE_FADE));
		Coroutine<UIScreen> howTo = m.ChangeAndGetScreenInstant(R(SCREEN.HOW_TO_PLAY));
		Run(() => m_Events.FindAll(e => e.StartsWith("change")).Count == 4);

		Assert.Equal(new[] { "change TitleScreen", "change SettingPage", "change TermsOfUse", "change HowToPlay" }, m_Events.FindAll(e => e.StartsWith("change")));
		Assert.Equal("HowToPlay", howTo.Value.name);
		// Across the four changes WhiteFade is loaded exactly twice.
		Assert.Equal(2, m_Events.FindAll(e => e == "loaded WhiteFade").Count);
		Host.RunFrame();
		Assert.Equal("HowToPlay", Shown("MainMenu"));
		// Once the queue is done, only the last screen is on the main layer and no transition
		// screen remains.
		Assert.Equal("", Shown("Transition"));
	}

	[Fact]
	public void ChangeLevel_LoadsTheLevelBehindTheTransition()
	{
		List<string> levels = new List<string>();
		// OnLevelChange fires with the level name before the load; OnLevelChanged fires after,
		// when the loaded level is already Game.
		System.Action<string> change = l => levels.Add("change " + l), changed = l => levels.Add("changed " + l + " " + Application.loadedLevelName);
		ScreenManager.OnLevelChange += change;
		ScreenManager.OnLevelChanged += changed;
		m.ChangeScreenWithoutTransition(R(SCREEN.TITLE_SCREEN));
		m.ChangeLevel("Game");
		Run(() => levels.Count == 2);
		ScreenManager.OnLevelChange -= change;
		ScreenManager.OnLevelChanged -= changed;

		Assert.Equal(new[] { "change Game", "changed Game Game" }, levels);
		// The level change plays the default transition.
		Assert.Contains("loaded WhiteFade", m_Events);
		Host.RunFrame();
		// The earlier title screen does not survive the level change, and the transition is gone.
		Assert.Equal("", Shown("MainMenu") + Shown("Transition"));
		// The manager is enabled again once the change has ended.
		Assert.True(ScreenManager.IsEnabled);
	}

	[Fact]
	public void LoadingScreen_RedirectsTheChangeOrEndsOnItsTimer()
	{
		UIScreenLoading loading = null;
		System.Action<UIScreenLoading> onLoaded = l => loading = l;
		ScreenManager.OnLoadingScreenLoaded += onLoaded;
		UIScreen redirected = null;
		// With a loading screen set, the next change shows that loading screen on the loading
		// layer instead of the target.
		m.LoadingScreen_SetLoading(R(SCREEN.LOADING_COMIC));
		m.ChangeScreenWithoutTransition(R(SCREEN.SETTING));
		Run(() => loading != null);
		Host.RunFor(1f);
		Assert.Equal("LoadingCOMIC", Shown("Loading"));
		Assert.Equal("", Shown("MainMenu"));
		// BreakAndGoTo drops the pending change, changes to HOW_TO_PLAY instead and returns the
		// screen through the callback. The loading screen then goes.
		loading.BreakAndGoTo(R(SCREEN.HOW_TO_PLAY), null, s => redirected = s);
		Run(() => m_Events.Contains("change HowToPlay"));
		Assert.Equal("HowToPlay", redirected.name);
		Host.RunFrame();
		Assert.Equal("HowToPlay", Shown("MainMenu"));
		Assert.Equal("", Shown("Loading"));

		loading = null;
		m.LoadingScreen_SetLoading(R(SCREEN.LOADING_GENERIC));
		// Without a redirect, the loading screen ends on its own between 1 and 2 s after it loads.
		// It records the screen it came from and the one it leads to.
		m.ChangeScreenWithoutTransition(R(SCREEN.TITLE_SCREEN));
		Run(() => loading != null);
		float loadedAt = Time.time;
		Run(() => Shown("MainMenu") == "TitleScreen");
		ScreenManager.OnLoadingScreenLoaded -= onLoaded;
		Assert.True(loading.m_PreviousScreen == R(SCREEN.HOW_TO_PLAY) && loading.m_NextScreen == R(SCREEN.TITLE_SCREEN));
		Assert.InRange(Time.time - loadedAt, 1f, 2f);
	}

	[Fact]
	public void LoadPrevious_GoesBackThroughScreensAndALevel()
	{
		// The history is built in order: the title in Boot, then level Game, then SETTING, which
		// the asserts show back in Boot.
		m.ChangeScreenWithoutTransition(R(SCREEN.TITLE_SCREEN));
		m.ChangeLevelWithoutTransition("Game");
		m.ChangeScreen(R(SCREEN.SETTING));
		Run(() => m_Events.FindAll(e => e.StartsWith("change")).Count == 2);
		Host.RunFrame();
		Assert.Equal("Boot SettingPage", Application.loadedLevelName + " " + Shown("MainMenu"));

		// Each LoadPrevious steps back one entry: first to Game with no screen, then, with a
		// transition, to the title in Boot.
		m.LoadPrevious();
		Run(() => Application.loadedLevelName == "Game" && Shown("MainMenu") == "");
		m.LoadPreviousWithTransition(R(SCREEN.WHITE_FADE));
		Run(() => Application.loadedLevelName == "Boot" && Shown("MainMenu") == "TitleScreen");
		Host.RunFor(1f);
		// With the history used up, this only logs.
		m.LoadPreviousWithoutTransition();
		Host.RunFor(0.2f);
		Assert.True(Logged("No Previous screen or scene to load"));
	}

	[Fact]
	public void Input_MovesBetweenLayersAsScreensComeAndGo()
	{
		UIScreen title = Show(SCREEN.TITLE_SCREEN);
		Host.RunFor(1f);
		ClickRecorder play = title.transform.Find("Camera/Play").gameObject.AddComponent<ClickRecorder>();
		Assert.True(UICamera.Click(play.gameObject));

		// Terms covers the title, which loses input. A click on Play no longer reaches it while
		// Accept works, so Play counts one click.
		UIScreen terms = Show(SCREEN.TERMS_OF_USE);
		Assert.False(HasInput(title));
		Assert.False(UICamera.Click(play.gameObject));
		Assert.True(UICamera.Click(terms.transform.Find("Camera/Accept").gameObject));
		Assert.Equal(1, play.m_Clicks);

		// During the change's transition terms has no input, and it gets input back once the
		// change ends. After terms is hidden, SETTING gets input.
		m.ChangeScreen(R(SCREEN.SETTING));
		Run(() => m_Events.Contains("loaded WhiteFade"));
		Assert.False(HasInput(terms));
		Run(() => m_Events.Contains("change SettingPage"));
		Assert.True(HasInput(terms));
		m.HideScreen(terms);
		Run(() => HasInput(m.GetScreen(R(SCREEN.SETTING), MAIN)));
	}

	[Fact]
	public void Input_OnTopOnlyLayerGoesToTheTopScreenAndHideOtherHidesBelow()
	{
		// Settings, at priority 5 and hiding the others, stays on top. HowTo at priority 0 goes
		// below it with its camera off and no input.
		UIScreen settings = Show(SCREEN.SETTING, 5, true);
		UIScreen howTo = Show(SCREEN.HOW_TO_PLAY, 0);
		Assert.True(HasInput(settings));
		Assert.False(HasInput(howTo));
		Assert.False(howTo.m_ScreenCameras[0].enabled);
		Assert.False(UICamera.Click(howTo.transform.Find("Camera/Next").gameObject));

		m.HideScreen(settings);
		Run(() => settings == null);
		// When settings is destroyed, howTo gets its camera and input back.
		Assert.True(HasInput(howTo));
		Assert.True(howTo.m_ScreenCameras[0].enabled);
	}

	[Fact]
	public void AddCamera_RegistersARigOnTheGivenLayerUntilRemoved()
	{
		UIScreen title = Show(SCREEN.TITLE_SCREEN);
		GameObject rig = new GameObject("Rig");
		UIScreen rigScreen = rig.AddComponent<UIScreen>();
		rigScreen.m_DefaultLayer = new ScreenManager.Layer(0);
		GameObject cam = new GameObject("Camera", typeof(Camera), typeof(UICamera));
		cam.transform.parent = rig.transform;
		rigScreen.m_ScreenCameras = new List<Camera> { cam.GetComponent<Camera>() };

		// AddCamera puts the rig on POPUP above the title, at depth 11 against the title's 10, and
		// the title loses input.
		m.AddCamera(rigScreen, POPUP, 0, false);
		Assert.True(m.ContainsScreen(rigScreen));
		Assert.Equal(11f, cam.GetComponent<Camera>().depth);
		Assert.False(HasInput(title));

		GameObject second = new GameObject("Second", typeof(Camera), typeof(UICamera));
		second.GetComponent<UICamera>().AllowInputs = false;
		rigScreen.m_ScreenCameras.Add(second.GetComponent<Camera>());
		// UpdateScreenCameras gives the added camera the next depth, 12, and turns its input on.
		// RestoreScreenCamerasInputs turns it on again after it has been turned off.
		rigScreen.UpdateScreenCameras();
		Assert.Equal(12f, second.GetComponent<Camera>().depth);
		Assert.True(second.GetComponent<UICamera>().AllowInputs);
		second.GetComponent<UICamera>().AllowInputs = false;
		rigScreen.RestoreScreenCamerasInputs();
		Assert.True(second.GetComponent<UICamera>().AllowInputs);

		// Removing the rig gives input back to the title and leaves the rig object alive.
		m.RemoveCamera(rigScreen);
		Assert.False(m.ContainsScreen(rigScreen));
		Assert.True(HasInput(title));
		Assert.True(rig != null);
	}

	[Fact]
	public void Queries_FindScreensAndLayers()
	{
		// TERMS_OF_USE's prefab puts the screen on POPUP, so it is found there or when no layer is
		// given, but not on MAIN.
		Show(SCREEN.TERMS_OF_USE);
		Assert.True(m.ContainsScreen(R(SCREEN.TERMS_OF_USE)));
		Assert.True(m.ContainsScreen(R(SCREEN.TERMS_OF_USE), POPUP));
		Assert.False(m.ContainsScreen(R(SCREEN.TERMS_OF_USE), MAIN));
		Assert.Equal("TermsOfUse", m.GetScreen(R(SCREEN.TERMS_OF_USE)).name);
		Assert.Null(m.GetScreen(R(SCREEN.TERMS_OF_USE), MAIN));
		Assert.True(m.IsLayerActive(POPUP));
		Assert.False(m.IsLayerActive(MAIN));
		Assert.Equal(2, m.GetLayerByName("PopUp").m_LayerID);
		Assert.Null(m.GetLayerByName("Unknown"));
		// A SCREEN value maps to its layer; POP_UP maps to id 2.
		Assert.Equal(2, SCREEN.POP_UP.ToScreenLayer().m_LayerID);
	}

	[Fact]
	public void DebugLog_WritesAtOrAboveTheEditorLogLevel()
	{
		// An empty RData logs an error. At the default level, the load messages of the next screen
		// are logged too, each prefixed with its level.
		m.ShowScreen(new RData());
		Show(SCREEN.TITLE_SCREEN);
		Assert.True(Logged("Error: ShowScreen_Internal - RData is null"));
		Assert.True(Logged("Log: ShowScreen_Internal - Loading RData"));

		m_Logs.Clear();
		// At ERROR, only errors are written.
		ScreenManager.GetEditorLogLevel = () => ScreenManager.LogLevel.ERROR;
		m.ShowScreen(new RData());
		Show(SCREEN.SETTING);
		Assert.True(Logged("RData is null"));
		Assert.False(Logged("Loading RData"));
	}
}
