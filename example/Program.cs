// The start: what the Unity player does for the game's scripts. It sets up the engine stand-in,
// builds the boot scene as its scene file would, runs frames and prints what is on screen; then each
// typed line is a user's action ("press <button>", "key <KeyCode>"), followed by frames and a print.
using System;
using System.IO;
using System.Linq;
using BelmeZa;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Main registers BuildBootScene as the builder of the Boot level, starts that level, then
/// alternates a fixed batch of frames with a printout, once at start and once after each typed
/// line. HandleLine turns a line into a key press or a click on a named GameObject and returns
/// false when it cannot. PrintScreen reads what the ScreenManager and the audio sources hold after
/// those frames. BuildBootScene runs on every load of Boot, and the managers it marks
/// DontDestroyOnLoad are the state the other methods share.
/// </summary>
public static class Program
{
    const string BOOT_LEVEL = "Boot";
    const int FRAMES_PER_STEP = 120;

    public static int Main(string[] args)
    {
        // The folder is created before StartLevel, which builds the boot scene and its managers.
        Host.PersistentDataPath = Path.Combine(AppContext.BaseDirectory, "save");
        Directory.CreateDirectory(Host.PersistentDataPath);
        Host.RegisterLevel(BOOT_LEVEL, BuildBootScene);
        Host.StartLevel(BOOT_LEVEL);
        // Every step gets the same 120 frames, whatever the line did, before the printout.
        Host.RunFrames(FRAMES_PER_STEP);
        PrintScreen();

        string line;
        // End of input, where ReadLine returns null, ends the loop and the program with 0.
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0)
                continue;
            // A line that is not understood is echoed with the usage, and frames and a printout
            // still follow.
            if (!HandleLine(line))
                Console.WriteLine("? " + line + "  (press <button> | key <KeyCode>)");
            Host.RunFrames(FRAMES_PER_STEP);
            PrintScreen();
        }
        return 0;
    }

    /// <summary>The boot scene: the managers on their GameObjects with their inspector fields.</summary>
    static void BuildBootScene()
    {
        // The hero-selector level's own objects.
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        new GameObject("Script").AddComponent<HeroSelectorLevel>();
        // The managers are kept across levels: a later load of Boot finds them.
        if (ScreenManager.IsInstantiate)
            return;
        GameObject managers = new GameObject("Managers");
        UnityEngine.Object.DontDestroyOnLoad(managers);
        managers.AddComponent<BelmeZa.ProfileManager>();
        managers.AddComponent<PlayerProfileManager>();
        managers.AddComponent<NGUIRetinaManager>();
        BelmeZa.ResourcesLoader loader = managers.AddComponent<BelmeZa.ResourcesLoader>();
        loader.m_DefaultSettings = new BelmeZa.RData("14ae5d5a74468c91624fa3ee6e5c46d6");
        // LoadConfig comes after m_DefaultSettings is set, so it reads the settings just assigned.
        loader.LoadConfig();
        managers.AddComponent<BelmeZa.PoolManager>();
        GameObject screens = new GameObject("ScreenManager");
        // The object stays inactive until its layers and defaults are set, and SetActive(true)
        // then wakes the screen manager with its fields filled.
        screens.SetActive(false);
        NGUIScreenManager screenManager = screens.AddComponent<NGUIScreenManager>();
        screenManager.m_MainLayer = new ScreenManager.Layer(1);
        screenManager.m_LoadingLayer = new ScreenManager.Layer(3);
        screenManager.m_TransitionLayer = new ScreenManager.Layer(4);
        screenManager.m_UseDefaultTransition = true;
        screenManager.m_DefaultTransitionScreen = GameEnums.SCREEN.WHITE_FADE.ToRData();
        screenManager.m_DefaultScreenScene = new RData("", BOOT_LEVEL, typeof(Object));
        Object.DontDestroyOnLoad(screens);
        ScreenManager.GetEditorLogLevel = () => ScreenManager.LogLevel.WARN;
        screens.SetActive(true);
        // The selector goes on the main layer through ChangeScreen, and its background is shown
        // beside it.
        screenManager.ChangeScreen(GameEnums.SCREEN.HERO_SELECTOR.ToRData());
        screenManager.ShowScreen(GameEnums.SCREEN.HERO_SELECTOR_BACKGROUND.ToRData());
        new GameObject("ApplicationManager").AddComponent<ApplicationManager>();
        CustomAudioManager audio = ((GameObject)Object.Instantiate(Resources.Load("Audio/AudioManager"))).GetComponent<CustomAudioManager>();
        Object.DontDestroyOnLoad(audio);
        // Music starts only from the callback, once the music bank has loaded.
        audio.LoadSoundcontroller(RData.FromPath("Audio/MusicBank", typeof(GameObject)), a_Bank => audio.PlayMusic(), false, RData.FromPath("Audio/SFXBank", typeof(GameObject)));
    }

    static bool HandleLine(string a_Line)
    {
        // At most two parts are split off, so "press Play Button" keeps "Play Button" whole as the
        // name to find.
        string[] words = a_Line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 2 && words[0] == "key")
        {
            KeyCode key;
            // Parsing ignores case, so "key space" and "key Space" give the same KeyCode.
            if (!Enum.TryParse(words[1], true, out key))
                return false;
            Host.PressKey(key);
            return true;
        }
        if (words.Length == 2 && words[0] == "press")
        {
            GameObject button = GameObject.Find(words[1]);
            if (button == null)
                return false;
            // A click the button does not take prints "no input", but the line still counts as
            // understood.
            Console.WriteLine(UICamera.Click(button) ? "pressed " + words[1] : words[1] + ": no input");
            return true;
        }
        return false;
    }

    /// <summary>A stand-in for the renderer: the shown screens and the text of their labels and buttons.</summary>
    static void PrintScreen()
    {
        Console.WriteLine("=== " + Application.loadedLevelName + " ===");
        bool any = false;
        if (ScreenManager.IsInstantiate)
            foreach (Transform layer in ScreenManager.Instance.transform)
                foreach (Transform screen in layer)
                {
                    UICamera ui = screen.GetComponentInChildren<UICamera>();
                    // No UICamera prints nothing, a disabled camera prints hidden, and otherwise
                    // AllowInputs picks input or no input.
                    string state = ui == null ? "" : !ui.GetComponent<Camera>().enabled ? " (hidden)" : ui.AllowInputs ? " (input)" : " (no input)";
                    Console.WriteLine(layer.name + ": " + screen.name + state
                        + Items("  buttons: ", screen.GetComponentsInChildren<Collider>(), c => c.name + (c.enabled ? "" : " (off)"))
                        + Items("  labels: ", screen.GetComponentsInChildren<UILabel>(), l => l.name + " \"" + l.text + "\"")
                        + Items("  sprites: ", screen.GetComponentsInChildren<UISprite>(), s => s.name + " " + s.spriteName + " " + s.alpha.ToString("0.##")));
                    any = true;
                }
        if (!any)
            Console.WriteLine("(nothing on screen)");
        foreach (AudioSource source in Object.FindObjectsOfType(typeof(AudioSource)))
            if (source.isPlaying)
                Console.WriteLine("Playing: " + source.clip.name + " (" + source.volume + ")");
    }

    static string Items<T>(string a_Title, T[] a_Items, Func<T, string> a_Text)
    {
        // An empty array returns "", so a screen with no sprites, for example, gets no "sprites:"
        // title.
        return a_Items.Length == 0 ? "" : a_Title + string.Join(", ", a_Items.Select(a_Text));
    }
}
