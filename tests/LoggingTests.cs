// The project's Debug through log4net to the console, its configuration, named
// loggers, level conversion, and UnityBehaviour's cached shortcuts.
using System;
using BelmeZa;
using log4net;
using log4net.Core;
using UnityEngine;
using Xunit;

public class LoggingTests : EngineTest
{
    [Fact]
    public void DebugWritesEachLevelToTheConsoleThroughLog4Net()
    {
        GameObject context = new GameObject("Context");
        global::Debug.Log("plain log");
        global::Debug.Log("log with context", context);
        global::Debug.LogWarning("a warning");
        global::Debug.LogError("an error", context);
        global::Debug.LogException(new InvalidOperationException("boom"));

        // Each Debug level reaches the console log with its own prefix, and plain Log carries the
        // DEBUG level name.
        Assert.Contains(m_Logs, l => l.StartsWith("Log: ") && l.Contains("DEBUG") && l.Contains("plain log"));
        Assert.Contains(m_Logs, l => l.StartsWith("Log: ") && l.Contains("log with context"));
        Assert.Contains(m_Logs, l => l.StartsWith("Warning: ") && l.Contains("a warning"));
        Assert.Contains(m_Logs, l => l.StartsWith("Error: ") && l.Contains("an error"));
        Assert.Contains(m_Logs, l => l.Contains("boom"));
    }

    [Fact]
    public void ConfigurationComesFromTheResourcesAssetAndFallsBackWhenInitThrows()
    {
        global::Debug.Log("start");
        // After a log call, the repository holds the appender named UnityDebugAppender.
        Assert.Contains(LogManager.GetRepository().GetAppenders(), a => a.Name == "UnityDebugAppender");

        UnityEditorConfigurator broken = ScriptableObject.CreateInstance<UnityEditorConfigurator>();
        broken.m_Log4NetConfig = "<log4net><not closed";
        global::Debug.LoadConfig(broken);

        // The unclosed XML makes Init fail, and the failure is logged as an error.
        Assert.Contains(m_Logs, l => l.StartsWith("Error: ") && l.Contains("UnityEditorConfigurator.Init() has failed"));
        global::Debug.LogWarning("still logging");
        // Logging still works after the failed load.
        Assert.Contains(m_Logs, l => l.Contains("still logging"));
    }

    [Fact]
    public void NamedLoggersWriteAtTheirLevels()
    {
        LogWrapper logger = global::Debug.GetLogger("Named.Logger");
        // A named logger has info enabled, and its name shows in each line it writes.
        Assert.True(logger.IsInfoEnabled);
        logger.InfoFormat("info {0}", 1);
        logger.Warn("warn with context", new GameObject("Ctx"));
        logger.Error("error with exception", new Exception("inner"));
        InternalLogWrapper internalLogger = global::Debug.GetInternalLogger("Internal.Logger");
        internalLogger.Info("internal info");

        Assert.Contains(m_Logs, l => l.StartsWith("Log: ") && l.Contains("Named.Logger") && l.Contains("info 1"));
        Assert.Contains(m_Logs, l => l.StartsWith("Warning: ") && l.Contains("warn with context"));
        Assert.Contains(m_Logs, l => l.StartsWith("Error: ") && l.Contains("error with exception") && l.Contains("inner"));
        // The internal logger's name and message also reach the console.
        Assert.Contains(m_Logs, l => l.Contains("Internal.Logger") && l.Contains("internal info"));
    }

    [Fact]
    public void LevelValuesConvertBothWays()
    {
        Assert.Equal(Level.Warn, LevelValues.Warn.ToLevel());
        Assert.Null(LevelValues.Undefined.ToLevel());
        Assert.False(LevelValues.Undefined.IsDefined());
        // Undefined converts to a null Level and is not defined. Every other value converts to a
        // Level and back to itself.
        foreach (LevelValues value in new[] { LevelValues.All, LevelValues.Debug, LevelValues.Info, LevelValues.Error, LevelValues.Fatal, LevelValues.Off })
            Assert.Equal(value, value.ToLevel().ToLevelValue());
    }

    /// <summary>
    /// An empty subclass, so UnityBehaviour can be added to a GameObject.
    /// </summary>
    class Probe : UnityBehaviour
    {
    }

    [Fact]
    public void UnityBehaviourShortcutsAreCachedAndLookedUpAgainOnceDestroyed()
    {
        GameObject go = new GameObject("Probe");
        Probe probe = go.AddComponent<Probe>();
        Assert.Same(go, probe.gameObject);
        Assert.Same(go.transform, probe.transform);
        // With no collider on the object, the shortcut returns null.
        Assert.Null(probe.collider);

        Collider first = go.AddComponent<Collider>();
        Assert.Same(first, probe.collider);
        UnityEngine.Object.DestroyImmediate(first);
        Collider second = go.AddComponent<Collider>();
        // Once the cached collider is destroyed, the shortcut finds the new one.
        Assert.Same(second, probe.collider);
    }
}
