// The start: what the Unity player does for the game's scripts. It sets up the engine stand-in,
// builds the boot scene as its scene file would, runs frames and prints what is on screen; then each
// typed line is a user's action ("press <button>", "key <KeyCode>"), followed by frames and a print.
using System;
using System.IO;
using UnityEngine;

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
        GameObject managers = new GameObject("Managers");
        UnityEngine.Object.DontDestroyOnLoad(managers);
        managers.AddComponent<BelmeZa.ProfileManager>();
        BelmeZa.ResourcesLoader loader = managers.AddComponent<BelmeZa.ResourcesLoader>();
        loader.m_DefaultSettings = new BelmeZa.RData("14ae5d5a74468c91624fa3ee6e5c46d6");
        loader.LoadConfig();
        managers.AddComponent<BelmeZa.PoolManager>();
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
    }
}
