// The tests' base: each test starts from a reset engine with its own temporary persistentDataPath,
// and sees what was written to the console through UnityEngine.Debug.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class EngineTest : IDisposable
{
    protected readonly string m_DataPath;
    protected readonly List<string> m_Logs = new List<string>();

    protected EngineTest()
    {
        Host.Reset();
        m_DataPath = Path.Combine(Path.GetTempPath(), "belmeza-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(m_DataPath);
        Host.PersistentDataPath = m_DataPath;
        ResetGameStatics();
        UnityEngine.Debug.messageLogged += OnLog;
    }

    /// <summary>
    /// The game's static state outlives the engine's reset (in Unity a new play session reloads it):
    /// the registered RData loaders, the RData cache and table, the save system, the ResourcesLoader's
    /// and the Messenger's listeners, the live enemies and the arena gates.
    /// </summary>
    /// <summary>
    /// Starts (or restarts) the program: a reset engine and game statics, then the boot scene's
    /// "Managers" GameObject, kept across levels, with ProfileManager first.
    /// </summary>
    protected static GameObject Restart()
    {
        Host.Reset();
        ResetGameStatics();
        return Managers();
    }

    /// <summary>The boot scene's "Managers" GameObject, kept across levels, with ProfileManager first.</summary>
    protected static GameObject Managers()
    {
        GameObject managers = new GameObject("Managers");
        UnityEngine.Object.DontDestroyOnLoad(managers);
        managers.AddComponent<BelmeZa.ProfileManager>();
        return managers;
    }

    protected static void ResetGameStatics()
    {
        Type data = typeof(BelmeZa.Data);
        data.GetField("s_DataLoader", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        data.GetField("s_TempLoader", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        object instances = typeof(BelmeZa.RDataDictionary).GetField("m_RDataInstances", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        ((System.Collections.IDictionary)instances).Clear();
        foreach (string field in new[] { "m_Instance", "m_SaveMethodQuick", "m_SaveMethodAdvanced" })
            typeof(BelmeZa.ProfileManager).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        BelmeZa.SaveMethodGlobal.ReadWriteInstance = null;
        foreach (FieldInfo field in typeof(BelmeZa.ResourcesLoader).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
            field.SetValue(null, null);
        ((System.Collections.IDictionary)typeof(Messenger).GetField("s_EventTable", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
        SkullWarriorUtil.SkullWarriors.Clear();
        EnemyManager.mGates.Clear();
        typeof(BelmeZa.RDataDictionary).GetMethod("LoadDictionary", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
    }

    void OnLog(LogType a_Type, string a_Message)
    {
        m_Logs.Add(a_Type + ": " + a_Message);
    }

    protected bool Logged(string a_Part)
    {
        return m_Logs.Exists(l => l.Contains(a_Part));
    }

    public virtual void Dispose()
    {
        UnityEngine.Debug.messageLogged -= OnLog;
        Host.Reset();
        try { Directory.Delete(m_DataPath, true); } catch (IOException) { }
    }
}
