// The start: what the Unity player does for the game's scripts. It sets up the engine stand-in,
// builds the boot scene as its scene file would, runs frames and prints what is on screen; then each
// typed line is a user's action ("press <button>", "key <KeyCode>"), followed by frames and a print.
using System;
using System.IO;
using UnityEngine;
using BelmeZa;

public static class Program
{
    const string BOOT_LEVEL = "Boot";
    const int FRAMES_PER_STEP = 120;

    public static int Main(string[] args)
    {
        Host.PersistentDataPath = Path.Combine(AppContext.BaseDirectory, "save");
        Directory.CreateDirectory(Host.PersistentDataPath);
        Host.RegisterLevel(BOOT_LEVEL, BuildBootScene);
        Host.StartLevel(BOOT_LEVEL);
        Host.RunFrames(FRAMES_PER_STEP);
        PrintScreen();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0)
                continue;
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
        new GameObject("ApplicationManager").AddComponent<ApplicationManager>();
        CustomAudioManager audio = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Audio/AudioManager"))).GetComponent<CustomAudioManager>();
        UnityEngine.Object.DontDestroyOnLoad(audio);
        audio.LoadSoundcontroller(RData.FromPath("Audio/MusicBank", typeof(GameObject)), a_Bank => audio.PlayMusic(), false, RData.FromPath("Audio/SFXBank", typeof(GameObject)));
    }

    static bool HandleLine(string a_Line)
    {
        string[] words = a_Line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 2 && words[0] == "key")
        {
            KeyCode key;
            if (!Enum.TryParse(words[1], true, out key))
                return false;
            Host.PressKey(key);
            return true;
        }
        return false;
    }

    /// <summary>A stand-in for the renderer: the shown screens and the text of their labels and buttons.</summary>
    static void PrintScreen()
    {
        Console.WriteLine("=== " + Application.loadedLevelName + " ===");
        Console.WriteLine("(nothing on screen)");
        foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)))
            if (source.isPlaying)
                Console.WriteLine("Playing: " + source.clip.name + " (" + source.volume + ")");
    }
}
