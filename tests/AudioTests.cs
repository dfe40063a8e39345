// Audio (AudioManager through CustomAudioManager): the boot scene's manager
// prefab with its MUSIC and SFX categories and the two banks of Resources/Audio.
using System;
using System.Collections.Generic;
using System.Reflection;
using BelmeZa;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Drives a CustomAudioManager, instantiated from the AudioManager prefab, through its bank
/// lifecycle: loading a main bank with optional extras, adding and removing single banks, category
/// volumes and playback. Each test calls a bank method, then advances engine frames through Host so
/// the loads finish before CurrentAudioControllers or the AudioSources are read. Sounds are found
/// again by clip name with Source, so assertions address clips rather than controllers. A subclass
/// that returns a component as its controller checks that removal also works when the controller is
/// not the bank GameObject.
/// </summary>
public class AudioTests : EngineTest
{
    /// <summary>
    /// CurrentAudioControllers is keyed by these RData values, so its keys are compared against
    /// MUSIC and SFX directly.
    /// </summary>
    static readonly RData MUSIC = RData.FromPath("Audio/MusicBank", typeof(GameObject));
    static readonly RData SFX = RData.FromPath("Audio/SFXBank", typeof(GameObject));

    /// <summary>
    /// A second instance made in the same test destroys itself, as
    /// ADuplicateManagerDestroysItselfWithoutError shows, so only the first call gives a usable
    /// manager.
    /// </summary>
    static CustomAudioManager NewManager()
    {
        return ((GameObject)Object.Instantiate(Resources.Load("Audio/AudioManager"))).GetComponent<CustomAudioManager>();
    }

    /// <summary>
    /// Returns the first scene AudioSource whose clip has the given name, or null if none does, so
    /// clip names need to be unique across the loaded banks.
    /// </summary>
    static AudioSource Source(string a_Clip)
    {
        foreach (AudioSource source in Object.FindObjectsOfType(typeof(AudioSource)))
            if (source.clip.name == a_Clip)
                return source;
        return null;
    }

    [Fact]
    public void LoadSoundcontroller_SwapsBanksAfterLoadingOrAtOnce()
    {
        CustomAudioManager audio = NewManager();
        // The three frames let the bank load and be parented under the manager before it is read
        // from the dictionary.
        audio.LoadSoundcontroller(MUSIC, null, true);
        Host.RunFrames(3);
        GameObject music = (GameObject)audio.CurrentAudioControllers[MUSIC];
        Assert.Same(audio.transform, music.transform.parent);
        Source("music_menu").Play();

        // After loading: the old bank plays on until the new one is in.
        RData loaded = null;
        // With false, the current bank keeps playing until the new bank arrives, and the callback
        // then receives the loaded key.
        audio.LoadSoundcontroller(SFX, a_Bank => loaded = a_Bank, false);
        Assert.True(Source("music_menu").isPlaying);
        Host.RunFrames(3);
        Assert.Equal(SFX, loaded);
        // Destroyed Unity objects compare equal to null through UnityEngine.Object's overloaded
        // ==, so the test uses this comparison instead of Assert.Null.
        Assert.True(music == null);
        Assert.Equal(new[] { SFX }, audio.CurrentAudioControllers.Keys);

        // At once: the old banks stop and go at the call; extra banks load with the main one.
        AudioSource target = Source("target");
        target.Play();
        // With true, the current bank is stopped and removed at the call, before any frame runs,
        // and the extra SFX key loads alongside MUSIC in that order.
        audio.LoadSoundcontroller(MUSIC, null, true, SFX);
        Assert.False(target.isPlaying);
        Assert.Empty(audio.CurrentAudioControllers);
        Host.RunFrames(3);
        Assert.True(target == null);
        Assert.Equal(new[] { MUSIC, SFX }, audio.CurrentAudioControllers.Keys);
    }

    [Fact]
    public void ADuplicateManagerDestroysItselfWithoutError()
    {
        CustomAudioManager first = NewManager();
        // OnLog prefixes each entry with its LogType, so the "Exception" prefix catches exceptions
        // thrown while the duplicate destroys itself.
        CustomAudioManager second = NewManager();
        Host.RunFrame();
        Assert.True(second == null);
        Assert.Same(first, AudioManager.Instance);
        Assert.DoesNotContain(m_Logs, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void AddAndRemoveOneBank()
    {
        CustomAudioManager audio = NewManager();
        RData added = null;
        audio.AddSoundController(SFX, a_Bank => added = a_Bank);
        // A new bank gets the category given, here SFX for the music bank.
        audio.AddNewSoundController(MUSIC, "SFX", null);
        Host.RunFrames(3);
        Assert.Equal(SFX, added);
        audio.SetVolumeCategory("SFX", 0.5f);
        Assert.Equal(0.5f, Source("music_menu").volume);

        GameObject sfx = (GameObject)audio.CurrentAudioControllers[SFX];
        audio.RemoveSoundController(SFX);
        Host.RunFrame();
        Assert.True(sfx == null);
        Assert.Equal(new[] { MUSIC }, audio.CurrentAudioControllers.Keys);

        // A second removal of the same key and an empty category are reported as log messages,
        // which Logged matches by substring.
        audio.RemoveSoundController(SFX);
        Assert.True(Logged("doesn't link in AudioManager"));
        audio.AddNewSoundController(SFX, "", null);
        Assert.True(Logged("Category is invalid"));
    }

    class BankController : MonoBehaviour { }

    /// <summary>An AudioManager whose controllers are components of the bank.</summary>
    class ComponentAudioManager : AudioManager
    {
        /// <summary>
        /// The controller is a BankController added to the bank, so CurrentAudioControllers holds a
        /// component rather than the bank GameObject.
        /// </summary>
        protected override Object GetController(RData a_Name, GameObject a_InstanceBank)
        {
            return a_InstanceBank.AddComponent<BankController>();
        }
    }

    [Fact]
    public void ARemovedComponentControllerLeavesItsCategory()
    {
        // Unity delays Awake on an inactive GameObject, so the category and prefab arrays are
        // filled before the component wakes on SetActive(true).
        GameObject go = new GameObject("AudioManager");
        go.SetActive(false);
        ComponentAudioManager audio = go.AddComponent<ComponentAudioManager>();
        audio.m_Category = new[] { "SFX" };
        audio.m_PathPrefabs = new[] { new AudioManager.AudioInfo(SFX, "SFX") };
        go.SetActive(true);
        audio.AddSoundController(SFX, null);
        Host.RunFrames(3);
        BankController controller = (BankController)audio.CurrentAudioControllers[SFX];

        audio.RemoveSoundController(SFX);
        Host.RunFrame();
        Assert.True(controller == null);
        audio.SetVolumeCategory("SFX", 0.5f);
        // No "bank are delete" message means the destroyed component is no longer reached through
        // the SFX category.
        Assert.False(Logged("bank are delete"));
    }

    [Fact]
    public void SetVolumeCategory_ReachesTheLiveControllersAndTheLaterOnes()
    {
        CustomAudioManager audio = NewManager();
        // A volume set before any bank loads still applies to SFX clips loaded later, and the
        // unknown category VOICE leaves the others as they were.
        audio.SetVolumeCategory("SFX", 0.5f);
        audio.LoadSoundcontroller(MUSIC, null, true, SFX);
        Host.RunFrames(3);
        audio.SetVolumeCategory("MUSIC", 0.25f);
        audio.SetVolumeCategory("VOICE", 0f);

        Assert.Equal(0.25f, Source("music_menu").volume);
        Assert.Equal(0.25f, Source("music_game").volume);
        Assert.Equal(0.5f, Source("target").volume);
        Assert.Equal(0.5f, Source("protector_leave").volume);
    }

    [Fact]
    public void PlaySFXAndTheMusicOfTheGameState()
    {
        // PlayMusic picks the track from ApplicationManager.m_IsInGame: music_menu when false,
        // music_game when true, and switching stops the other track.
        ApplicationManager application = new GameObject("ApplicationManager").AddComponent<ApplicationManager>();
        NewManager().LoadSoundcontroller(MUSIC, null, true, SFX);
        Host.RunFrames(3);
        CustomAudioManager audio = MonoSingleton<CustomAudioManager>.Instance;

        audio.PlayMusic();
        audio.PlaySFX("target");
        Assert.True(Source("music_menu").isPlaying);
        Assert.True(Source("target").isPlaying);
        // After 0.6 s of run time the target one-shot has ended while the music keeps playing.
        Host.RunFor(0.6f);
        Assert.False(Source("target").isPlaying);
        Assert.True(Source("music_menu").isPlaying);

        application.m_IsInGame = true;
        audio.PlayMusic();
        Assert.False(Source("music_menu").isPlaying);
        Assert.True(Source("music_game").isPlaying);

        // The four-argument form: at the parent's position plus the offset, after the delay.
        GameObject protector = new GameObject("Protector");
        protector.transform.position = new Vector3(1f, 0f, 0f);
        // The position is the parent's (1,0,0) plus the offset (0,2,0), giving (1,2,0), and it is
        // set at the call. The 0.5 s delay shifts the clip so it still plays at 1.2 s and has
        // ended by 1.4 s.
        audio.PlaySFX("protector_attack", protector, new Vector3(0f, 2f, 0f), 0.5f);
        Assert.Equal(new Vector3(1f, 2f, 0f), Source("protector_attack").transform.position);
        Host.RunFor(1.2f);
        Assert.True(Source("protector_attack").isPlaying);
        Host.RunFor(0.2f);
        Assert.False(Source("protector_attack").isPlaying);

        audio.PlaySFX("unknown");
        Assert.True(Logged("No sound 'unknown'"));
    }
}
