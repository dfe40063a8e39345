// The tests' base: each test starts from a reset engine with its own temporary persistentDataPath,
// and sees what was written to the console through UnityEngine.Debug.
using System;
using System.Collections.Generic;
using System.IO;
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
        UnityEngine.Debug.messageLogged += OnLog;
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
