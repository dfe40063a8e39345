using System;
using System.Diagnostics;
using System.Reflection;
using log4net.Core;
using UnityEngine;
using log4net;
using log4net.Config;
using log4net.Repository;
using log4net.Layout;
using BelmeZa;
using Object = UnityEngine.Object;


/// <summary>
/// Encapsulates a set of output utility functions for debugging.
/// </summary>
public sealed class Debug
{
    /// <summary>
    /// The path to the expected configuration file that is where the configuration information for this debug class is located.
    /// </summary>
    /// <remarks>
    /// <para>
    /// It is the location within the Resources directory where debug initialization data is expected to be stored within Resource.Load calls.
    /// On build startup, this file will be loaded and configured automatically. This is only used in the PLAYER, not the EDITOR.
    /// </para>
    /// </remarks>
    public static readonly string LOG4NET_CONFIG_PATH = string.Concat("Configs/" , typeof(UnityEditorConfigurator).Name);

    /// <summary>
    /// The internal static log4net logger used to do the logging.
    /// Initially null as it is a static field, is only configured once.
    /// </summary>
    private static ILogger mLogger = null;

    /// <summary>
    /// The declaring type passed to the logger as the boundary for caller location.
    /// </summary>
    private static readonly Type mDeclaringType = typeof(Debug);

    /// <summary>
    /// Forces class construction.
    /// </summary>
    static Debug()
    {
        // Configuration has to run before the logger is fetched, so that the logger comes from a
        // repository that has already been set up.
        LoadConfig();
        // LoadConfig only assigns mLogger when the configurator's Init throws, so this fills it on
        // every other path. Logging methods dereference mLogger without a null check, so it must
        // be non-null by the time the static constructor ends.
        mLogger = mLogger ?? LogManager.GetLogger(typeof(Debug)).Logger;
    }

    /// <summary>
    /// Loads the configuration data into log4net for formatted diagnostic building.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Internal use only. It is the public in that is meant to be called by the the Editor to load the editor configuration.
    /// </para>
    /// </remarks>
    /// <param name="aConfig">Reference to the expected configuration class that actually configures log4net.</param>
    internal static void LoadConfig(UnityEditorConfigurator aConfig)
    {
        // A null configurator only leads to the default setup and never throws.
        if(aConfig != null)
        {
            try
            {
                aConfig.Init();
            }
            catch(Exception e)
            {
                // This mirrors the failure path of the private LoadConfig, so an editor-side
                // configurator failure still leaves logging usable.
                DefaultLog4NetSetup();
                mLogger = LogManager.GetLogger(typeof(Debug)).Logger;
                // This reports at Log4Net_Debug, the lowest level, rather than Severe. A
                // configured threshold may therefore hide this report, unlike the player path.
                mLogger.Log(mDeclaringType, Level.Log4Net_Debug, "UnityEditorConfigurator.Init() has failed. See Unity's editor.log for details.", e);
            }
        }
        else
        {
            // Passing null is the intended way to get the default console output from the editor.
            DefaultLog4NetSetup();
        }
    }

    /// <summary>
    /// Loads the configuration data into log4net for formatted diagnostic building.
    /// </summary>
    private static void LoadConfig()
    {
        UnityEditorConfigurator aConfig = null;
        // Resources are loaded only while playing. Outside play mode aConfig stays null, and the
        // default console setup is used unless something has already configured the repository.
        if(Application.isPlaying)
        {
            // A missing or mistyped resource returns null here rather than throwing, which falls
            // through to the default setup below.
            aConfig = Resources.Load<UnityEditorConfigurator>(LOG4NET_CONFIG_PATH);
        }

        if(aConfig != null)
        {
            try
            {
                aConfig.Init();
            }
            catch (Exception e)
            {
                // A configurator that throws partway through may leave the repository marked as
                // configured, and in that case the default setup below adds no appender.
                DefaultLog4NetSetup();
                // mLogger is assigned here because the static constructor's null-coalesce keeps
                // this value instead of replacing it.
                mLogger = LogManager.GetLogger(typeof(Debug)).Logger;
                // This reports the failure through log4net itself, and Severe lies above Error, so
                // it passes ordinary thresholds.
                mLogger.Log(mDeclaringType, Level.Severe, "UnityEditorConfigurator.Init() has failed. See Unity's editor.log for details.", e);
            }
        }
        else
        {
            DefaultLog4NetSetup();
        }
    }

    /// <summary>
    /// Method that sets up the LOg4Net for a default setup if it has not been configured already.
    /// Done so that no matter what this class will always generate something when used.
    /// </summary>
    private static void DefaultLog4NetSetup()
    {
        ILoggerRepository lDefaultRepository = LogManager.GetRepository();

        // The default setup applies only when nothing else has configured the repository. A
        // configuration loaded earlier is never overwritten, and calling this more than once adds
        // no second appender.
        if(!lDefaultRepository.Configured)
        {
            //Create a default pattern layout
            PatternLayout aDefaultPattern = new PatternLayout();
            // %-4timestamp is milliseconds since startup, left-aligned and padded to 4 characters.
            // %-5level pads the level name to 5 characters so the columns line up.
            aDefaultPattern.ConversionPattern = "* %-4timestamp [%thread] %-5level %logger - %message%newline";
            // log4net options take effect only after ActivateOptions, so this must follow the
            // property assignments and come before the layout is attached.
            aDefaultPattern.ActivateOptions();
            //Apply the pattern to the appender
            UnityDebugAppender aDebugConsoleAppender = new UnityDebugAppender();
            aDebugConsoleAppender.Name = "DefaultUnityDebugAppender";
            // Level.All lets the appender pass everything. Filtering is then decided by the logger
            // and repository levels, and by which Conditional symbols are compiled in.
            aDebugConsoleAppender.Threshold = Level.All;
            aDebugConsoleAppender.Layout = aDefaultPattern;
            // This must come after Layout is set, because the appender validates its options here.
            aDebugConsoleAppender.ActivateOptions();
            // BasicConfigurator attaches the appender to the root logger of the default repository
            // and marks that repository as configured.
            BasicConfigurator.Configure(aDebugConsoleAppender);
        }
    }


    #region////  UNITY METHODS  ////

    /// <summary>
    /// Whether the developer console is visible or not.
    /// </summary>
    public static bool developerConsoleVisible { get { return UnityEngine.Debug.developerConsoleVisible; } set { UnityEngine.Debug.developerConsoleVisible = value; } }

    /// <summary>
	/// In the editor and in development builds this is set to true. In shipping (release) builds it is set to false.
	/// </summary>
    public static bool isDebugBuild { get { return UnityEngine.Debug.isDebugBuild; } }


    #region ////  UNITY DRAW METHODS  ////

    /// <summary>
    /// Draws a line between specified start and end points.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Fixed: Draws a line between specified start and end points.
    /// </para>
    /// <para>Conditional based upon compile flag LOG_INFO, LOG_DEBUG, or LOG_ALL.</para>
    /// </remarks>
    /// <param name="start"></param>
    /// <param name="end"></param>
    /// <param name="color"></param>
    /// <param name="duration"></param>
    /// <param name="depthTest"></param>
    [Conditional("LOG_INFO"), Conditional("LOG_ALL"), Conditional("LOG_DEBUG")]
    public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest)
    {
        // Because of Conditional, call sites and their argument expressions are stripped unless
        // LOG_INFO, LOG_DEBUG or LOG_ALL is defined in the calling assembly.
        UnityEngine.Debug.DrawLine(start, end, color, duration, depthTest);
    }

    /// <summary>
    /// Draws a line between specified start and end points.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Fixed: Draws a line between specified start and end points.
    /// </para>
    /// <para>Conditional based upon compile flag LOG_INFO, LOG_DEBUG, or LOG_ALL.</para>
    /// </remarks>
    /// <param name="start"></param>
    /// <param name="end"></param>
    /// <param name="color"></param>
    /// <param name="duration"></param>
    [Conditional("LOG_DEBUG"), Conditional("LOG_ALL"), Conditional("LOG_INFO")]
    public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
    {
        UnityEngine.Debug.DrawLine(start, end, color, duration);
    }

    /// <summary>
    /// Draws a line between specified start and end points.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Fixed: Draws a line between specified start and end points.
    /// </para>
    /// <para>Conditional based upon compile flag LOG_INFO, LOG_DEBUG, or LOG_ALL.</para>
    /// </remarks>
    /// <param name="start"></param>
    /// <param name="end"></param>
    /// <param name="color"></param>
    [Conditional("LOG_ALL"), Conditional("LOG_INFO"), Conditional("LOG_DEBUG")]
    public static void DrawLine(Vector3 start, Vector3 end, Color color)
    {
        UnityEngine.Debug.DrawLine(start, end, color);
    }


    /// <summary>
    /// Draws a line between specified start and end points.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Fixed: Draws a line between specified start and end points.
    /// </para>
    /// <para>Conditional based upon compile flag LOG_INFO, LOG_DEBUG, or LOG_ALL.</para>
    /// </remarks>
    /// <param name="start"></param>
    /// <param name="end"></param>
    [Conditional("LOG_DEBUG"), Conditional("LOG_ALL"), Conditional("LOG_INFO")]
    public static void DrawLine(Vector3 start, Vector3 end)
    {
        UnityEngine.Debug.DrawLine(start, end);
    }

    /// <summary>
    /// Draws a line from start to start + dir in world coordinates.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Fixed: Draws a line from start to start + dir in world coordinates.
    /// </para>
    /// <para>Conditional based upon compile flag LOG_INFO, LOG_DEBUG, or LOG_ALL.</para>
    /// </remarks>
    /// <param name="start"></param>
    /// <param name="dir"></param>
    /// <param name="color"></param>
    /// <param name="duration"></param>
    [Conditional("LOG_DEBUG"), Conditional("LOG_ALL"), Conditional("LOG_INFO")]
    public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
    {
        UnityEngine.Debug.DrawRay(start, dir, color, duration);
    }

    /// <summary>
    /// Draws a line from start to start + dir in world coordinates.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Fixed: Draws a line from start to start + dir in world coordinates.
    /// </para>
    /// <para>Conditional based upon compile flag LOG_INFO, LOG_DEBUG, or LOG_ALL.</para>
    /// </remarks>
    /// <param name="start"></param>
    /// <param name="dir"></param>
    /// <param name="color"></param>
    [Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO")]
    public static void DrawRay(Vector3 start, Vector3 dir, Color color)
    {
        UnityEngine.Debug.DrawRay(start, dir, color);
    }


    /// <summary>
    /// Draws a line from start to start + dir in world coordinates.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Fixed: Draws a line from start to start + dir in world coordinates.
    /// </para>
    /// <para>Conditional based upon compile flag LOG_INFO, LOG_DEBUG, or LOG_ALL.</para>
    /// </remarks>
    /// <param name="start"></param>
    /// <param name="dir"></param>
    [Conditional("LOG_ALL"), Conditional("LOG_INFO"), Conditional("LOG_DEBUG")]
    public static void DrawRay(Vector3 start, Vector3 dir)
    {
        UnityEngine.Debug.DrawRay(start, dir);
    }

    /// <summary>
    /// Draws a line from start to start + dir in world coordinates.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Fixed: Draws a line from start to start + dir in world coordinates.
    /// </para>
    /// <para>Conditional based upon compile flag LOG_INFO, LOG_DEBUG, or LOG_ALL.</para>
    /// </remarks>
    /// <param name="start"></param>
    /// <param name="dir"></param>
    /// <param name="color"></param>
    /// <param name="duration"></param>
    /// <param name="depthTest"></param>
    [Conditional("LOG_ALL"), Conditional("LOG_INFO"), Conditional("LOG_DEBUG")]
    public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest)
    {
        UnityEngine.Debug.DrawRay(start, dir, color, duration, depthTest);
    }

    #endregion

    #region////  LOGGING METHODS  ////

    /// <summary>
    /// Logs message to the Unity Console.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Conditional based upon compile flag LOG_INFO.
    /// </para>
    /// </remarks>
    /// <param name="message"></param>
    [Conditional("LOG_DEBUG"), Conditional("LOG_ALL"), Conditional("LOG_INFO")]
    public static void Log(object message)
    {
        // Passing mDeclaringType as the boundary lets log4net report the caller of Debug.Log as
        // the location, rather than this wrapper.
        mLogger.Log(mDeclaringType, Level.Debug, message, null);
    }
            
    /// <summary>
    /// Logs message to the Unity Console.
    /// </summary>
    /// <param name="message">String or object to be converted to string representation for display.</param>
    /// <param name="context"></param>
    [Conditional("LOG_DEBUG"), Conditional("LOG_ALL"), Conditional("LOG_INFO")]
    public static void Log(object message, Object context)
    {
        // The context object is wrapped together with the message so the appender can receive both
        // in a single event.
        mLogger.Log(mDeclaringType, Level.Debug, new LogMessageWithContext(message, context), null);
    }

    /// <summary>
    /// A variant of Log that logs the exception message together with the exception details.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Conditional based upon compile flag LOG_INFO, LOG_DEBUG, or LOG_ALL.
    /// </para>
    /// </remarks>
    /// <param name="exception"></param>
    [Conditional("LOG_DEBUG"), Conditional("LOG_ALL"), Conditional("LOG_INFO")]
    public static void LogException(Exception exception)
    {
        // A null exception throws NullReferenceException here, because Message is read before
        // logging. The exception is logged at Debug level, not Error.
        mLogger.Log(mDeclaringType, Level.Debug, exception.Message, exception);
    }

    /// <summary>
    /// A variant of Log that logs the exception message together with the exception details.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Conditional based upon compile flag LOG_INFO, LOG_DEBUG, or LOG_ALL.
    /// </para>
    /// </remarks>
    /// <param name="exception"></param>
    /// <param name="context"></param>
    [Conditional("LOG_DEBUG"), Conditional("LOG_ALL"), Conditional("LOG_INFO")]
    public static void LogException(Exception exception, Object context)
    {
        // The same null rule applies as in the overload without a context. The exception is passed
        // separately so its stack trace is rendered.
        mLogger.Log(mDeclaringType, Level.Debug, new LogMessageWithContext(exception.Message, context), exception);
    }


    /// <summary>
    /// Logs a warning message to the console.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Conditional based upon compile flags LOG_WARN.
    /// It will show up in the console as a "Warning" entry as of Unity v4.2.
    /// </para>
    /// </remarks>
    /// <param name="message"></param>
    [Conditional("LOG_DEBUG"), Conditional("LOG_ALL"), Conditional("LOG_INFO"), Conditional("LOG_WARN")]
    public static void LogWarning(object message)
    {
        // This call exists only when the LOG_DEBUG, LOG_ALL, LOG_INFO or LOG_WARN symbol is
        // defined.
        mLogger.Log(mDeclaringType, Level.Warn, message, null);
    }

    /// <summary>
    /// Logs a warning message to the console.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Conditional based upon compile flags LOG_WARN.
    /// It will show up in the console as a "Warning" entry as of Unity v4.2.
    /// </para>
    /// </remarks>
    /// <param name="message"></param>
    /// <param name="context"></param>
    [Conditional("LOG_DEBUG"), Conditional("LOG_ALL"), Conditional("LOG_INFO"), Conditional("LOG_WARN")]
    public static void LogWarning(object message, Object context)
    {
        mLogger.Log(mDeclaringType, Level.Warn, new LogMessageWithContext(message, context), null);
    }


    /// <summary>
    /// Logs a error message to the console.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Conditional based upon compile flag LOG_ERROR. However, it will always show up in the console as an "Error" as of Unity v4.2.
    /// </para>
    /// </remarks>
    /// <param name="message"></param>
    [Conditional("LOG_ERROR"), Conditional("LOG_FATAL"), Conditional("LOG_DEBUG"), Conditional("LOG_ALL"), Conditional("LOG_INFO"), Conditional("LOG_WARN")]
    public static void LogError(object message)
    {
        // Error calls are compiled in when any of the LOG_* symbols is defined, including
        // LOG_ERROR and LOG_FATAL. Without any of them, the call and its argument evaluation are
        // removed entirely.
        mLogger.Log(mDeclaringType, Level.Error, message, null);
    }

    /// <summary>
    /// Logs a error message to the console.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Conditional based upon compile flag LOG_ERROR. However, it will always show up in the console as an "Error" as of Unity v4.2.
    /// </para>
    /// </remarks>
    /// <param name="message"></param>
    /// <param name="context"></param>
    [Conditional("LOG_WARN"), Conditional("LOG_DEBUG"), Conditional("LOG_ERROR"), Conditional("LOG_INFO"), Conditional("LOG_FATAL"), Conditional("LOG_ALL")]
    public static void LogError(object message, Object context)
    {
        mLogger.Log(mDeclaringType, Level.Error, new LogMessageWithContext(message, context), null);
    }

    #endregion

    #region////  UTIL METHODS  ////
        
    /// <summary>
    /// Makes the game enter Pause mode.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Conditional based upon compile flags LOG_DEBUG.
    /// </para>
    /// </remarks>
    [Conditional("LOG_ALL"), Conditional("LOG_INFO"), Conditional("LOG_DEBUG")]
    public static void Break()
    {
        // Break is compiled in only when LOG_ALL, LOG_INFO or LOG_DEBUG is defined, so builds that
        // define only LOG_WARN or LOG_ERROR never pause.
        UnityEngine.Debug.Break();
    }

    /// <summary>
    /// Breaks execution of the game in the Editor.
    /// </summary>
    [Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO")]
    public static void DebugBreak()
    {
        UnityEngine.Debug.DebugBreak();
    }


    /// <summary>
    /// Clear the developer console.
    /// </summary>
    [Conditional("LOG_ALL"), Conditional("LOG_INFO"), Conditional("LOG_DEBUG")]
    public static void ClearDeveloperConsole()
    {
        UnityEngine.Debug.ClearDeveloperConsole();
    }

    #endregion

    #endregion



    
    #region ////  LOG4NET LOGGERS  ////

    /// <summary>
    /// Gets a logger of a specific name using the default repository's assembly. 
    /// </summary>
    /// <param name="name">The name of the logger to retrieve.</param>
    /// <returns>
    /// The <see cref="LogWrapper"/> of the named logger.
    /// </returns>
    /// <remarks>
    /// <para>
    /// Returns a wrapper for the named logger. If this logger does not exist it
    /// is created and set in the hierarchy.
    /// </para>
    /// <para>
    /// Uses a the default repository calling assembly.
    /// It is expected therefore that the config will always be based upon the default configured log4Net since it will match this classes repository.
    /// </para>
    /// </remarks>
    /// <see cref="LogManager.GetLogger(String)"  />
    public static LogWrapper GetLogger(string name)
    {
        // log4net returns the same underlying logger for a repeated name, although each call
        // creates a new wrapper around it.
        return new LogWrapper(LogManager.GetLogger(name));
    }

    /// <summary>
    /// Gets a logger of a specific name using the repository of the assembly specified. 
    /// </summary>
    /// <param name="repository">The repository the Logger is to be created in</param>
    /// <param name="name">The name of the logger to retrieve.</param>
    /// <returns>
    /// The <see cref="LogWrapper"/> of the named logger.
    /// </returns>
    /// <remarks>
    /// <para>
    /// Returns a wrapper for the named logger using the repository name for the assembly specifed.
    /// If this logger does not exist it is created and set in the hierarchy.
    /// </para>
    /// <para>
    /// Uses the "repository name" of the assembly specified meaning to use the assembly name string.
    /// Thus all assemblies except repeats will have repositories of the same name.
    /// The Current and Calling Assembly names always return the same value `log4net-default-repository`.
    /// If you want to use a specific assembly name string pass it in.
    /// </para>
    /// </remarks>
    /// <see cref="LogManager.GetLogger(String,String)"  />
    public static LogWrapper GetLogger(string repository, string name)
    {
        // The repository must already exist under this name, because log4net does not create a
        // repository here.
        return new LogWrapper(LogManager.GetLogger(repository, name));
    }

    /// <summary>
    /// Gets a logger of a specific name using the repository of the assembly specified. 
    /// </summary>
    /// <param name="repositoryAssembly">Assembly to use to lookup the repository the Logger is to be created in</param>
    /// <param name="name">The name of the logger to retrieve.</param>
    /// <returns>
    /// The <see cref="LogWrapper"/> of the named logger.
    /// </returns>
    /// <remarks>
    /// <para>
    /// Returns a wrapper for the named logger using the repository of the assembly specifed.
    /// If this logger does not exist it is created and set in the hierarchy.
    /// </para>
    /// <para>
    /// Uses the "repository name" of the assembly specified meaning to use the assembly name string.
    /// Thus all assemblies except repeats will have repositories of the same name.
    /// The Current and Calling Assembly names always return the same value `log4net-default-repository`.
    /// If you want to use a specific assembly name string pass it in.
    /// </para>
    /// </remarks>
    /// <see cref="LogManager.GetLogger(Assembly,String)"  />
    public static LogWrapper GetLogger(Assembly repositoryAssembly, string name)
    {
        return new LogWrapper(LogManager.GetLogger(repositoryAssembly, name));
    }

    /// <summary>
    /// Gets a logger for the named <see cref="Type"/>. 
    /// </summary>
    /// <param name="type">The <see cref="Type"/> of which the name will be used.</param>
    /// <returns>
    /// The <see cref="LogWrapper"/> of the named logger.
    /// </returns>
    /// <remarks>
    /// <para>
    /// Returns a wrapper for the named logger. If this logger does not
    /// exist it is created and set in the hierarchy.
    /// </para>
    /// <para>
    /// The name of the type will be used as the name of the logger to retrieve.
    /// Uses a the default repository calling assembly.
    /// It is expected therefore that the config will always be based upon the default configured log4Net since it will match this classes repository.
    /// </para>
    /// </remarks>
    /// <see cref="LogManager.GetLogger(Type)"  />
    public static LogWrapper GetLogger(Type type)
    {
        // The logger name is the type's full name, so it differs from GenerateLoggerName's
        // "Assembly.TypeName" form.
        return new LogWrapper(LogManager.GetLogger(type));
    }

    /// <summary>
    /// Gets a logger for the named <see cref="Type"/> using the repository of the assembly specified.
    /// </summary>
    /// <param name="repository">The repository the Logger is to be created in</param>
    /// <param name="type">The <see cref="Type"/> of which the name will be used.</param>
    /// <returns>
    /// The <see cref="LogWrapper"/> of the named logger.
    /// </returns>
    /// <remarks>
    /// <para>
    /// Returns a wrapper for the named logger using the repository name for the assembly specifed.
    /// If this logger does not exist it is created and set in the hierarchy.
    /// <para>
    /// The name of the type will be used as the name of the logger to retrieve.
    /// </para>
    /// <para>
    /// Uses the "repository name" of the assembly specified meaning to use the assembly name string.
    /// Thus all assemblies except repeats will have repositories of the same name.
    /// The Current and Calling Assembly names always return the same value `log4net-default-repository`.
    /// If you want to use a specific assembly name string pass it in.
    /// </para>
    /// </remarks>
    /// <see cref="LogManager.GetLogger(String,Type)"  />
    public static LogWrapper GetLogger(string repository, Type type)
    {
        return new LogWrapper(LogManager.GetLogger(repository, type));
    }

    /// <summary>
    /// Gets a logger for the named <see cref="Type"/> using the repository of the assembly specified.
    /// </summary>
    /// <param name="repositoryAssembly">Assembly to use to lookup the repository the Logger is to be created in</param>
    /// <param name="type">The <see cref="Type"/> of which the name will be used.</param>
    /// <returns>
    /// The <see cref="LogWrapper"/> of the named logger.
    /// </returns>
    /// <remarks>
    /// <para>
    /// Returns a wrapper for the named logger using the repository name for the assembly specifed.
    /// If this logger does not exist it is created and set in the hierarchy.
    /// <para>
    /// The name of the type will be used as the name of the logger to retrieve.
    /// </para>
    /// <para>
    /// Uses the "repository name" of the assembly specified meaning to use the assembly name string.
    /// Thus all assemblies except repeats will have repositories of the same name.
    /// The Current and Calling Assembly names always return the same value `log4net-default-repository`.
    /// If you want to use a specific assembly name string pass it in.
    /// </para>
    /// </remarks>
    /// <see cref="LogManager.GetLogger(Assembly,Type)"  />
    public static LogWrapper GetLogger(Assembly repositoryAssembly, Type type)
    {
        return new LogWrapper(LogManager.GetLogger(repositoryAssembly, type));
    }

    /// <summary>
    /// Gets an internal logger of a specific name using the default repository's assembly. 
    /// </summary>
    /// <param name="name">The name of the logger to retrieve.</param>
    /// <returns>
    /// The <see cref="InternalLogWrapper"/> of the named logger.
    /// </returns>
    /// <remarks>
    /// <para>
    /// Returns a wrapper for the named logger. If this logger does not exist it
    /// is created and set in the hierarchy.
    /// </para>
    /// <para>
    /// Uses a the default repository calling assembly.
    /// It is expected therefore that the config will always be based upon the default configured log4Net since it will match this classes repository.
    /// </para>
    /// </remarks>
    /// <see cref="LogManager.GetLogger(String)"  />
    internal static InternalLogWrapper GetInternalLogger(string name)
    {
        // This wraps in InternalLogWrapper instead of LogWrapper, but it resolves the logger the
        // same way as GetLogger(string).
        return new InternalLogWrapper(LogManager.GetLogger(name));
    }

    /// <summary>
    /// Gets an internal logger of a specific name using the repository of the assembly specified. 
    /// </summary>
    /// <param name="repository">The repository the Logger is to be created in</param>
    /// <param name="name">The name of the logger to retrieve.</param>
    /// <returns>
    /// The <see cref="InternalLogWrapper"/> of the named logger.
    /// </returns>
    /// <remarks>
    /// <para>
    /// Returns a wrapper for the named logger using the repository name for the assembly specifed.
    /// If this logger does not exist it is created and set in the hierarchy.
    /// </para>
    /// <para>
    /// Uses the "repository name" of the assembly specified meaning to use the assembly name string.
    /// Thus all assemblies except repeats will have repositories of the same name.
    /// The Current and Calling Assembly names always return the same value `log4net-default-repository`.
    /// If you want to use a specific assembly name string pass it in.
    /// </para>
    /// </remarks>
    /// <see cref="LogManager.GetLogger(String,String)"  />
    internal static InternalLogWrapper GetInternalLogger(string repository, string name)
    {
        return new InternalLogWrapper(LogManager.GetLogger(repository, name));
    }

    /// <summary>
    /// Gets an internal logger of a specific name using the repository of the assembly specified. 
    /// </summary>
    /// <param name="repositoryAssembly">Assembly to use to lookup the repository the Logger is to be created in</param>
    /// <param name="name">The name of the logger to retrieve.</param>
    /// <returns>
    /// The <see cref="InternalLogWrapper"/> of the named logger.
    /// </returns>
    /// <remarks>
    /// <para>
    /// Returns a wrapper for the named logger using the repository of the assembly specifed.
    /// If this logger does not exist it is created and set in the hierarchy.
    /// </para>
    /// <para>
    /// Uses the "repository name" of the assembly specified meaning to use the assembly name string.
    /// Thus all assemblies except repeats will have repositories of the same name.
    /// The Current and Calling Assembly names always return the same value `log4net-default-repository`.
    /// If you want to use a specific assembly name string pass it in.
    /// </para>
    /// </remarks>
    /// <see cref="LogManager.GetLogger(Assembly,String)"  />
    internal static InternalLogWrapper GetInternalLogger(Assembly repositoryAssembly, string name)
    {
        return new InternalLogWrapper(LogManager.GetLogger(repositoryAssembly, name));
    }

    /// <summary>
    /// Gets a logger for the named <see cref="Type"/>. 
    /// </summary>
    /// <param name="type">The <see cref="Type"/> of which the name will be used.</param>
    /// <returns>
    /// The <see cref="InternalLogWrapper"/> of the named logger.
    /// </returns>
    /// <remarks>
    /// <para>
    /// Returns a wrapper for the named logger. If this logger does not
    /// exist it is created and set in the hierarchy.
    /// </para>
    /// <para>
    /// The name of the type will be used as the name of the logger to retrieve.
    /// Uses a the default repository calling assembly.
    /// It is expected therefore that the config will always be based upon the default configured log4Net since it will match this classes repository.
    /// </para>
    /// </remarks>
    /// <see cref="LogManager.GetLogger(Type)"  />
    internal static InternalLogWrapper GetInternalLogger(Type type)
    {
        return new InternalLogWrapper(LogManager.GetLogger(type));
    }

    /// <summary>
    /// Gets an internal logger for the named <see cref="Type"/> using the repository of the assembly specified.
    /// </summary>
    /// <param name="repository">The repository the Logger is to be created in</param>
    /// <param name="type">The <see cref="Type"/> of which the name will be used.</param>
    /// <returns>
    /// The <see cref="InternalLogWrapper"/> of the named logger.
    /// </returns>
    /// <remarks>
    /// <para>
    /// Returns a wrapper for the named logger using the repository name for the assembly specifed.
    /// If this logger does not exist it is created and set in the hierarchy.
    /// <para>
    /// The name of the type will be used as the name of the logger to retrieve.
    /// </para>
    /// <para>
    /// Uses the "repository name" of the assembly specified meaning to use the assembly name string.
    /// Thus all assemblies except repeats will have repositories of the same name.
    /// The Current and Calling Assembly names always return the same value `log4net-default-repository`.
    /// If you want to use a specific assembly name string pass it in.
    /// </para>
    /// </remarks>
    /// <see cref="LogManager.GetLogger(String,Type)"  />
    internal static InternalLogWrapper GetInternalLogger(string repository, Type type)
    {
        return new InternalLogWrapper(LogManager.GetLogger(repository, type));
    }

    /// <summary>
    /// Gets a logger for the named <see cref="Type"/> using the repository of the assembly specified.
    /// </summary>
    /// <param name="repositoryAssembly">Assembly to use to lookup the repository the Logger is to be created in</param>
    /// <param name="type">The <see cref="Type"/> of which the name will be used.</param>
    /// <returns>
    /// The <see cref="InternalLogWrapper"/> of the named logger.
    /// </returns>
    /// <remarks>
    /// <para>
    /// Returns a wrapper for the named logger using the repository name for the assembly specifed.
    /// If this logger does not exist it is created and set in the hierarchy.
    /// <para>
    /// The name of the type will be used as the name of the logger to retrieve.
    /// </para>
    /// <para>
    /// Uses the "repository name" of the assembly specified meaning to use the assembly name string.
    /// Thus all assemblies except repeats will have repositories of the same name.
    /// The Current and Calling Assembly names always return the same value `log4net-default-repository`.
    /// If you want to use a specific assembly name string pass it in.
    /// </para>
    /// </remarks>
    /// <see cref="LogManager.GetLogger(Assembly,Type)"  />
    internal static InternalLogWrapper GetInternalLogger(Assembly repositoryAssembly, Type type)
    {
        return new InternalLogWrapper(LogManager.GetLogger(repositoryAssembly, type));
    }


    #endregion

    #region////  UTILITIES  ////

    /// <summary>
    /// Generates the name of the logger using the assembly name and the class name.
    /// 
    /// On the Web Player the assembly name might return empty because it is sandboxed,
    /// in this case we return just the class name.
    /// </summary>
    /// <param name="aType">The declaring type for this class who's name for the logger will be generated.</param>
    /// <returns></returns>
    internal static string GenerateLoggerName(Type aType)
    {
        if (!Application.isWebPlayer)
        {
            // Builds "AssemblyName.TypeName", so two types with the same short name in different
            // assemblies get distinct loggers. For example, a type Foo in assembly Game yields
            // "Game.Foo".
            return string.Concat(aType.Assembly.GetName().Name, ".", aType.Name);
        }

        // On the Web Player only the short type name is used, so same-named types from different
        // assemblies share one logger there.
        return aType.Name;
    }

    #endregion
}
