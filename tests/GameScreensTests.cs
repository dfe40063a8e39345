// Game screens and managers: the hero selector and its background, the popups,
// ApplicationManager, NGUIRetinaManager and the player data, joined as the boot scene joins them;
// buttons are pressed through UICamera.Click.
using System;
using System.Collections.Generic;
using System.IO;
using BelmeZa;
using UnityEngine;
using Xunit;
using Boss = GameEnums.Boss;
using ELEMENTS = GameEnums.ELEMENTS;
using HEROES = GameEnums.HEROES;
using SCREEN = GameEnums.SCREEN;
using Object = UnityEngine.Object;

/// <summary>
/// Each test starts the Boot level and adds the objects the screens look up by name or type: the
/// profile manager on the managers object, an ApplicationManager, a camera tagged MainCamera so
/// Camera.main finds it, a HeroSelectorLevel on the object named Script, and the screen manager.
/// </summary>
public class GameScreensTests : EngineTest
{
	/// <summary>
	/// The NGUIScreenManager the constructor builds; Show, ContainsScreen and HideScreen in every
	/// test go through it.
	/// </summary>
	readonly NGUIScreenManager m;
	/// <summary>
	/// The profile the screens read and write; each test seeds it before showing the selector.
	/// </summary>
	readonly PlayerProfileManager m_Profile;

	public GameScreensTests()
	{
		Host.StartLevel("Boot");
		m_Profile = Managers().AddComponent<PlayerProfileManager>();
		new GameObject("ApplicationManager").AddComponent<ApplicationManager>();
		new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		new GameObject("Script").AddComponent<HeroSelectorLevel>();
		GameObject go = new GameObject("ScreenManager");
		// The object stays inactive while its component is configured; Unity holds back Awake and
		// OnEnable until activation, so they run with the three layers and the default scene
		// already set.
		go.SetActive(false);
		m = go.AddComponent<NGUIScreenManager>();
		m.m_MainLayer = new ScreenManager.Layer(1);
		m.m_TransitionLayer = new ScreenManager.Layer(4);
		m.m_LoadingLayer = new ScreenManager.Layer(3);
		// An empty path with the name of the level just started.
		m.m_DefaultScreenScene = new RData("", "Boot", typeof(Object));
		go.SetActive(true);
	}

	/// <summary>
	/// Turns a SCREEN value into the RData the manager takes.
	/// </summary>
	static RData R(SCREEN a_Screen) { return a_Screen.ToRData(); }

	/// <summary>
	/// Starts the show coroutine and waits through Host.RunUntil, bounded at 100, until it yields a
	/// screen, failing the test if none comes. It then runs one more frame before returning the
	/// screen. a_Infos is passed through as the screen's show data, which the popups read.
	/// </summary>
	UIScreen Show(RData a_Screen, object a_Infos = null)
	{
		Coroutine<UIScreen> shown = m.ShowAndGetScreen(a_Screen, a_Infos);
		Assert.True(Host.RunUntil(() => shown.Value != null, 100));
		Host.RunFrame();
		return shown.Value;
	}

	/// <summary>
	/// The cast holds only while HERO_SELECTOR shows a HeroSelector2; any other screen type throws
	/// InvalidCastException here.
	/// </summary>
	HeroSelector2 Selector() { return (HeroSelector2)Show(R(SCREEN.HERO_SELECTOR)); }

	/// <summary>
	/// GameObject.Find searches active objects by name, so button names must be unique among them.
	/// The button name is the failure message when the click is not taken.
	/// </summary>
	static void Press(string a_Button) { Assert.True(UICamera.Click(GameObject.Find(a_Button)), a_Button); }

	/// <summary>
	/// Reads UIButton.isEnabled, not whether the button's object is active.
	/// </summary>
	static bool Enabled(string a_Button) { return GameObject.Find(a_Button).GetComponent<UIButton>().isEnabled; }

	/// <summary>
	/// Paths are relative to the screen's Camera child. activeSelf ignores parents, so a child can
	/// read active under an inactive panel. A missing path makes Transform.Find return null and
	/// throws here.
	/// </summary>
	static bool Active(UIScreen a_Screen, string a_Path) { return a_Screen.transform.Find("Camera/" + a_Path).gameObject.activeSelf; }

	/// <summary>
	/// Uses the same Camera-relative lookup as Active but reads the UILabel text.
	/// </summary>
	static string Label(UIScreen a_Screen, string a_Path) { return a_Screen.transform.Find("Camera/" + a_Path).GetComponent<UILabel>().text; }

	/// <summary>The title and text of the completion popup on screen.</summary>
	static string[] PopupTexts()
	{
		// Found by name among active objects, so this throws once the popup has closed.
		UIScreen popup = GameObject.Find("PopUp").GetComponent<UIScreen>();
		return new[] { Label(popup, "Title"), Label(popup, "Text") };
	}

	/// <summary>
	/// Steps through the Boss enum by value, marking every value from SkullSpider to SkullGrinder,
	/// both included, as killed.
	/// </summary>
	static void KillAll(BossKillHeroInfo a_Info)
	{
		for (Boss b = Boss.SkullSpider; b <= Boss.SkullGrinder; b++)
			a_Info.SetKill(b);
	}

	/// <summary>
	/// Browsing the heroes wraps at both ends, and each hero keeps the edition it was switched to.
	/// </summary>
	[Fact]
	public void HeroSelector_BrowsingWrapsAndKeepsEachHerosEdition()
	{
		m_Profile.SetCurrentHero(HEROES.KOPAKA_ICE_SPECIAL);
		m_Profile.m_UnlockedPieces.AddRange(new[] { 3, 12, 40 });
		m_Profile.m_UnseenParts[(int)ELEMENTS.ICE] = true;
		HeroSelector2 selector = Selector();
		// Three unlocked pieces read as "3 / 54". Swap is open, but Customization is closed in the
		// special edition, and the ice unseen flag lights the marker.
		Assert.Equal("3 / 54", Label(selector, "FullScreen/Pieces"));
		Assert.True(Enabled("Swap"));
		Assert.False(Enabled("Customization"));
		Assert.True(Active(selector, "FullScreen/Customization/Unseen"));

		// Back past Tahu wraps to Ekimu, who has no edition, customization, or confirm while locked.
		Press("Left");
		Press("Left");
		Assert.Equal(HEROES.EKIMU_BLACKSMITH, m_Profile.GetCurrentHero());
		// The buttons are joined with ||, so the test fails if any one of the three is enabled.
		Assert.False(Enabled("Swap") || Enabled("Customization") || Enabled("Confirm"));
		Press("Right");
		Press("Right");
		// Two Rights undo the two Lefts, wrapping forward from Ekimu, and bring back the special
		// edition the profile held.
		Assert.Equal(HEROES.KOPAKA_ICE_SPECIAL, m_Profile.GetCurrentHero());

		// Swap switches Kopaka to the normal edition, where Customization opens.
		Press("Swap");
		Assert.True(Enabled("Customization"));
		Press("Right");
		Press("Left");
		// After leaving and coming back, the swapped edition is kept: KOPAKA_ICE, not the special
		// edition the test started on.
		Assert.Equal(HEROES.KOPAKA_ICE, m_Profile.GetCurrentHero());
		// A left swipe steps to the next hero, Onua, and the marker set only for ice hides.
		Messenger.Broadcast(EventConstants.SWIPE_LEFT);
		Assert.Equal(HEROES.ONUA_EARTH, m_Profile.GetCurrentHero());
		Assert.False(Active(selector, "FullScreen/Customization/Unseen"));
	}

	/// <summary>
	/// The unlock path and trophies follow the kills stored in the profile. The completion popup
	/// shows once per hero, and once more at the very end.
	/// </summary>
	[Fact]
	public void TrophiesUnlockPathAndTheCompletionPopupFollowThePlayerData()
	{
		m_Profile.SetCurrentHero(HEROES.EKIMU_BLACKSMITH);
		m_Profile.GetBossKillInfo(HEROES.ONUA_EARTH).SetKill(Boss.SkullSlicer);
		HeroSelector2 selector = Selector();
		Assert.False(Active(selector, "FullScreen/Trophies"));
		// Ekimu's unlock path lights the slicer from Onua's kill, so it counts bosses beaten by
		// any hero. The spider stays off and no trophies show.
		Assert.True(Active(selector, "FullScreen/UnlockPath/SlicerOn") && Active(selector, "FullScreen/UnlockPath/SpiderOff"));
		Assert.False(Active(selector, "FullScreen/UnlockPath/SpiderOn"));

		// Tahu has beaten every boss: his trophies, Ekimu unlocked, and the popup once.
		KillAll(m_Profile.GetBossKillInfo(HEROES.TAHU_FIRE));
		// Right from Ekimu wraps to Tahu; the half second gives the popup time to open.
		Press("Right");
		Host.RunFor(0.5f);
		Assert.True(Active(selector, "FullScreen/Trophies/GrinderOn"));
		Assert.True(m.ContainsScreen(R(SCREEN.POP_UP)));
		Assert.Equal(new[] { "Campaign complete", "This hero has beaten every boss." }, PopupTexts());
		// Opening the popup marks Tahu's token as seen, and that flag keeps it from opening on his
		// next visit.
		Assert.True(m_Profile.GetBossKillInfo(HEROES.TAHU_FIRE).HasSeenEveryoneToken());
		Press("Close");
		Host.RunFor(0.5f);
		Press("Left");
		// Back on Ekimu, both confirm buttons are now enabled and the trophies show, since Tahu
		// has beaten every boss.
		Assert.True(Enabled("Confirm") && selector.m_DescConfirmButton.isEnabled);
		Assert.True(Active(selector, "FullScreen/Trophies"));
		Press("Right");
		Host.RunFor(0.5f);
		// On the second visit to Tahu the token is already seen, so no popup opens.
		Assert.False(m.ContainsScreen(R(SCREEN.POP_UP)));

		// The last hero to beat every boss gets the final popup.
		for (int i = 0; i < 7; i++)
			KillAll(m_Profile.GetBossKillInfo((HEROES)i));
		// Heroes 0 to 6 now have every kill; the next step right brings the final popup's texts
		// instead of the per-hero ones.
		Press("Right");
		Host.RunFor(0.5f);
		Assert.True(m.ContainsScreen(R(SCREEN.POP_UP)));
		Assert.Equal(new[] { "The end", "Every hero has beaten every boss." }, PopupTexts());
	}

	[Fact]
	public void DescriptionShowsTheLocalizedTextAndIsRefusedInTransition()
	{
		m_Profile.SetCurrentHero(HEROES.GALI_WATER);
		HeroSelector2 selector = Selector();
		HeroSelectorLevel level = GameObject.Find("Script").GetComponent<HeroSelectorLevel>();
		// While the level reports a transition, the Description press is ignored and the panel
		// stays closed.
		level.m_IsInTransition = true;
		Press("Description");
		Assert.False(Active(selector, "DescriptionPanel"));

		level.m_IsInTransition = false;
		Press("Description");
		// Once open, the description hides the full-screen view and shows the hero's name and
		// text.
		Assert.False(Active(selector, "FullScreen"));
		Assert.Equal("Gali - Water", Label(selector, "DescriptionPanel/Title"));
		Assert.Equal("The hero of the water region.", Label(selector, "DescriptionPanel/Info"));
		// The description moves both cameras: the main camera to -2.25 on x and the screen camera
		// to 520.
		Assert.Equal(-2.25f, Camera.main.transform.localPosition.x);
		Assert.Equal(520f, selector.m_ScreenCamera.transform.localPosition.x);
		// Browsing is ignored while the description is open, so calling the handler directly
		// leaves Gali current.
		selector.OnRightButtonClicked();
		Assert.Equal(HEROES.GALI_WATER, m_Profile.GetCurrentHero());

		// Closing restores the full-screen view and puts both cameras back at 0.
		Press("DescClose");
		Assert.True(Active(selector, "FullScreen") && !Active(selector, "DescriptionPanel"));
		Assert.Equal(0f, Camera.main.transform.localPosition.x);
		Assert.Equal(0f, selector.m_ScreenCamera.transform.localPosition.x);
	}

	[Fact]
	public void ConfirmOpensTheHerosMapOrTheRegion_CustomizationOpensOnTheHud()
	{
		// The selector is hidden through the ScreenManager, and the map is its own mapping.
		m_Profile.SetCurrentHero(HEROES.POHATU_STONE);
		Selector();
		Press("Description");
		// Confirming from the description shows Pohatu's stone map in place of the selector,
		// resets the main camera and records stone as the current map element.
		Press("DescConfirm");
		Host.RunFor(0.5f);
		Assert.Equal(0f, Camera.main.transform.localPosition.x);
		Assert.False(m.ContainsScreen(R(SCREEN.HERO_SELECTOR)));
		Assert.True(m.ContainsScreen(R(SCREEN.MAP_STONE)));
		Assert.Equal(ELEMENTS.STONE, m_Profile.m_CurrentMapElement);

		m.HideScreen(R(SCREEN.MAP_STONE));
		// With STONE_04 stored as stone's completed level, Confirm opens the region map instead of
		// the stone map.
		m_Profile.m_CompletedLevels[(int)ELEMENTS.STONE] = (int)GameEnums.STONE_LEVEL_ID.STONE_04;
		Selector();
		Press("Confirm");
		Host.RunFor(0.5f);
		Assert.True(m.ContainsScreen(R(SCREEN.MAP_REGION)));

		m.HideScreen(R(SCREEN.MAP_REGION));
		Selector();
		// Customization stores the selector on ApplicationManager as the screen to return to,
		// hides it, and opens on the layer named Hud.
		Press("Customization");
		Host.RunFor(0.5f);
		Assert.Equal(R(SCREEN.HERO_SELECTOR), ApplicationManager.Instance.m_UIToShowInHeroSelector);
		Assert.False(m.ContainsScreen(R(SCREEN.HERO_SELECTOR)));
		Assert.True(m.ContainsScreen(R(SCREEN.CUSTOMIZATION), m.GetLayerByName("Hud")));
	}

	[Fact]
	public void TheBackgroundCrossFadesToTheHerosElement()
	{
		// The background is shown first and its sprites then follow the selector's hero.
		HeroSelectorBackground background = (HeroSelectorBackground)Show(R(SCREEN.HERO_SELECTOR_BACKGROUND));
		UISprite first = background.m_Background1, second = background.m_Background2;
		Selector();
		Assert.Equal("Fire_Background", second.spriteName);
		// On open, the second sprite already holds the fire background but stays at alpha 0 behind
		// the first.
		Assert.Equal(new[] { 1f, 0f }, new[] { first.alpha, second.alpha });

		// A hero change moves the old sprite into the first slot and loads the new element's
		// sprite and atlas into the second.
		Press("Right");
		Assert.Equal("Fire_Background", first.spriteName);
		Assert.Equal("Ice_Background", second.spriteName);
		Assert.Equal("HeroSelector_Ice_Background_Atlas", second.atlasName);
		Host.RunFrames(50);
		// The cross-fade is near half after 50 frames and complete, at 0 and 1, after 110.
		Assert.InRange(second.alpha, 0.4f, 0.6f);
		Host.RunFrames(60);
		Assert.Equal(new[] { 0f, 1f }, new[] { first.alpha, second.alpha });

		// SwapBackground shows that element's background as a hero change does.
		background.SwapBackground(ELEMENTS.WATER);
		Assert.Equal("Ice_Background", first.spriteName);
		Assert.Equal("Water_Background", second.spriteName);
		// Another 110 frames complete this fade too.
		Host.RunFrames(110);
		Assert.Equal(new[] { 0f, 1f }, new[] { first.alpha, second.alpha });
		// The blacksmith's sprite, not its atlas's name.
		background.SwapBackground(ELEMENTS.BLACKSMITH);
		Assert.Equal("Ekimu_Background", second.spriteName);
		Assert.Equal("HeroSelector_Ekimu_Background_Atlas", second.atlasName);
	}

	[Fact]
	public void PopupsShowTheirMessageAndAnswerTheCallback()
	{
		// A message wins over the completion keys left on ApplicationManager.
		ApplicationManager.Instance.m_FinalPopupTitle = "campaign_title";
		ApplicationManager.Instance.m_FinalPopupDescription = "campaign_description";
		// A string given as show data becomes the popup text, ahead of the keys set above.
		UIScreen popup = Show(R(SCREEN.POP_UP), "Saved");
		Assert.Equal("Saved", Label(popup, "Text"));
		Press("Close");
		Host.RunFor(0.5f);
		// Unity's == treats a destroyed object as null, so Close destroys the popup rather than
		// only hiding it.
		Assert.True(popup == null);

		// A screen loaded from a resource path rather than from a SCREEN value.
		RData confirmation = RData.FromPath("Screens/ConfirmationPopup", typeof(GameObject));
		List<bool> answers = new List<bool>();
		Action<bool> answer = answers.Add;
		// A confirmation takes an object array as show data: the callback first, then the
		// question.
		Assert.Equal("Quit?", Label(Show(confirmation, new object[] { answer, "Quit?" }), "Text"));
		Press("Yes");
		Host.RunFor(0.5f);
		Show(confirmation, new object[] { answer, "Quit?" });
		Press("No");
		Host.RunFor(0.5f);
		// Yes answers true and No answers false, once each and in order, and each answer closes
		// its popup.
		Assert.Equal(new[] { true, false }, answers);
		Assert.False(m.ContainsScreen(confirmation));

		// RESULT_SCREEN shows a ResultScreenStandAlone.
		Assert.IsType<ResultScreenStandAlone>(Show(R(SCREEN.RESULT_SCREEN)));
	}

	[Fact]
	public void ApplicationManagerPlaysTheStatesMusic_ClassifiesTheDevice_AndOutlivesLevels()
	{
		ApplicationManager application = ApplicationManager.Instance;
		CustomAudioManager audio = ((GameObject)Object.Instantiate(Resources.Load("Audio/AudioManager"))).GetComponent<CustomAudioManager>();
		// Loads the music bank into a fresh audio manager and runs three frames before its sources
		// are searched.
		audio.LoadSoundcontroller(RData.FromPath("Audio/MusicBank", typeof(GameObject)), null, true);
		Host.RunFrames(3);
		// Array.Find returns null when no source has the music_game clip.
		AudioSource game = Array.Find(audio.GetComponentsInChildren<AudioSource>(), s => s.clip.name == "music_game");
		application.m_IsInGame = true;
		// Setting the flag to true starts the game music.
		Assert.True(game.isPlaying);
		game.Stop();
		application.m_IsInGame = true;
		// Setting it to true again after a manual Stop does not restart the music, so playback
		// follows changes of the flag, not each assignment.
		Assert.False(game.isPlaying);

		// Set before the level change so the test can check that it survives.
		application.m_UIToShowInHeroSelector = R(SCREEN.HERO_SELECTOR);
		Assert.Equal(ApplicationManager.DEVICE_TYPE.OTHERS, ApplicationManager.GetDeviceType());
		SystemInfo.SetDeviceModel("samsung GT-I9300");
		// An unknown device reads as OTHERS, and the model set next is classed as GENERIC_LOWEND.
		Assert.Equal(ApplicationManager.DEVICE_TYPE.GENERIC_LOWEND, ApplicationManager.GetDeviceType());

		Application.LoadLevelAsync("Game");
		Host.RunFrames(2);
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.Same(application, ApplicationManager.Instance);
		// After the Game level loads, the same instance is still current and the field keeps its
		// value.
		Assert.Equal(R(SCREEN.HERO_SELECTOR), application.m_UIToShowInHeroSelector);
	}

	[Fact]
	public void NGUIRetinaManagerPicksTheDefinitionForTheScreenSize()
	{
		Screen.SetResolution(480, 320, true);
		NGUIRetinaManager retina = new GameObject("Retina").AddComponent<NGUIRetinaManager>();
		Host.RunFrame();
		// A 480 by 320 screen selects SD.
		Assert.Equal("SD", retina.CurrentDefUsed);
		// 320/384 here and 200/384 at the end of the test: the result follows the screen height.
		Assert.Equal(320f / 384f, retina.GetPixelSize(0, null));
		Assert.Equal(4f, retina.GetPixelSizeFont(1536, "Fonts_SD/Main"));
		// With the same size of 1536, a font path gives 4 and an atlas path gives 1.
		Assert.Equal(1f, retina.GetPixelSize(1536, "Atlases/Main"));
		RData hd = new RData("Atlases/HD", "HeroSelector", typeof(GameObject));
		// Converting to the current SD definition swaps HD for SD in the path.
		Assert.Equal("Atlases/SD", NGUIRetinaManager.ConvertRDataToCurrenDef(hd).path);

		// Above every range: the definition whose top is closest below; no UHD atlas, the HD one stays.
		Object.DestroyImmediate(retina.gameObject);
		Screen.SetResolution(4000, 2000, true);
		retina = new GameObject("Retina").AddComponent<NGUIRetinaManager>();
		Host.RunFrame();
		Assert.Equal("UHD", retina.CurrentDefUsed);
		// With no UHD atlas, the very same RData object is returned.
		Assert.Same(hd, NGUIRetinaManager.ConvertRDataToCurrenDef(hd));

		// Below every range: the definition whose bottom is closest above.
		Object.DestroyImmediate(retina.gameObject);
		((NGUIRetinaSettings)Resources.Load("Configs/RetinaConfig")).m_Resolutions[0].m_MinHeight = 300;
		// With the first entry's minimum height raised to 300, a 200-high screen still gets SD.
		Screen.SetResolution(400, 200, true);
		retina = new GameObject("Retina").AddComponent<NGUIRetinaManager>();
		Host.RunFrame();
		Assert.Equal("SD", retina.CurrentDefUsed);
		Assert.Equal(200f / 384f, retina.GetPixelSize(0, ""));
	}

	[Fact]
	public void PlayerDataIsKeptPerProfileAndAcrossARestart()
	{
		Assert.Equal(ELEMENTS.ICE, m_Profile.GetHeroElement(HEROES.KOPAKA_ICE_SPECIAL));
		Assert.Equal(ELEMENTS.BLACKSMITH, m_Profile.GetHeroElement(HEROES.EKIMU_BLACKSMITH));
		Assert.Equal("Earth", m_Profile.GetHeroElementFolderName(HEROES.ONUA_EARTH_SPECIAL));
		// Special editions share their hero's element and Ekimu has BLACKSMITH. A fresh profile's
		// equipped water foot part is the water element's own index.
		Assert.Equal((int)ELEMENTS.WATER, m_Profile.GetEquippedPart(ELEMENTS.WATER, GameEnums.CUSTOMIZATION_PART.FOOT));

		m_Profile.GetBossKillInfo(HEROES.LEWA_JUNGLE).SetKill(Boss.SkullBasher);
		m_Profile.TagAllBossTokenSeen(HEROES.GALI_WATER);
		m_Profile.SetCurrentHero(HEROES.ONUA_EARTH_SPECIAL);
		Assert.True(m_Profile.IsCurrentHeroSpecialEdition());
		// Another profile starts on TAHU_FIRE and sees none of the kills made under the first.
		ProfileManager.Instance.SelectProfile("Bob");
		Assert.Equal(HEROES.TAHU_FIRE, m_Profile.GetCurrentHero());
		Assert.False(m_Profile.IsBossBeatenByAnyHero(Boss.SkullBasher));
		// Selecting the first profile again restores its current hero.
		ProfileManager.Instance.SelectProfile("Guest");
		Assert.Equal(HEROES.ONUA_EARTH_SPECIAL, m_Profile.GetCurrentHero());

		// Restart gives a fresh managers object, and the new profile manager loads what was saved
		// under User for that profile.
		PlayerProfileManager profile = Restart().AddComponent<PlayerProfileManager>();
		Assert.True(File.Exists(Path.Combine(m_DataPath, "User", "Guest", "PlayerProfile_Ad.svg")));
		Assert.Equal(HEROES.ONUA_EARTH_SPECIAL, profile.GetCurrentHero());
		Assert.True(profile.IsBossBeaten(Boss.SkullBasher, HEROES.LEWA_JUNGLE));
		Assert.True(profile.GetBossKillInfo(HEROES.GALI_WATER).HasSeenEveryoneToken());
		// Lewa's kill and Gali's seen token survive the restart, and a kill alone does not mark a
		// token as seen.
		Assert.False(profile.GetBossKillInfo(HEROES.LEWA_JUNGLE).HasSeenEveryoneToken());
	}
}
