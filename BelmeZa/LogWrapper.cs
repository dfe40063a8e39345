/*
 * Routes game log calls at five severity levels into a log4net ILog, with variants that add an
 * exception, build the text with String.Format, or attach a UnityEngine.Object as context. Each
 * logging method carries ConditionalAttribute, so which severities exist in a build is decided at
 * compile time by the calling code's preprocessor symbols. log4net's own configured thresholds
 * then filter whatever survives at run time. Every call goes straight to ILog.Logger.Log with this
 * class's type as the stack boundary, and the IsXxxEnabled properties expose log4net's run-time
 * checks so callers can skip costly argument building.
 */
using System;
using System.Diagnostics;
using log4net;
using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Holds one ILog, set once by the public constructor, plus a shared Type used as the log4net
	/// stack boundary. Each method is a one-line forward with no state of its own, so an instance
	/// can be shared as widely as the ILog it wraps.
	/// </summary>
	public class LogWrapper
	{
		/// <summary>
		/// Gives code in the same assembly the raw ILog. Calls made through it skip both the
		/// Conditional stripping and the stack-boundary type, so they are always compiled in and
		/// report their location differently from the wrapper methods.
		/// </summary>
		internal ILog Log {
			get {
				return mLog;
			}
		}
		
		/// <summary>
		/// Do not use
		/// </summary>
		private LogWrapper()
		{
		}

		/// <summary>
		/// The only public way to build an instance. Because the private constructor above stays
		/// inaccessible from outside, every externally created wrapper has mLog assigned here.
		/// </summary>
		public LogWrapper(ILog aLog)
		{
            // A null argument does not fail: it falls back to the logger named "root" from
            // LogManager. For example, new LogWrapper(null) still logs, through that named
            // logger's settings.
            mLog = aLog ?? LogManager.GetLogger("root");
		}

		#region LOG_DEBUG overloads

		/// <summary>
		/// Debug is kept only when LOG_ALL or LOG_DEBUG is defined where the call is compiled.
		/// Otherwise the compiler removes the call and never evaluates its arguments, so side
		/// effects inside them vanish too. The method body itself is always compiled.
		/// </summary>
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG")]
			public void Debug(object aMessage)                                                                                                { mLog.Logger.Log(mThisType, log4net.Core.Level.Debug, aMessage, null); }
		
		/// <summary>
		/// The exception goes to log4net as its own argument rather than being merged into the
		/// message, so layouts can render its type and stack trace separately.
		/// </summary>
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG")]
			public void Debug(object aMessage, Exception aException)                                                                          { mLog.Logger.Log(mThisType, log4net.Core.Level.Debug, aMessage, aException); }
		
		/// <summary>
		/// String.Format runs here, before log4net checks whether Debug is enabled, so the
		/// formatting cost is paid even when the configured threshold drops the event. A null
		/// aFormat or a placeholder with no matching argument, such as "{1}" with one argument,
		/// throws out of the logging call itself.
		/// </summary>
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG")]
			public void DebugFormat(string aFormat, params object[] aArgs)                                                                    { mLog.Logger.Log(mThisType, log4net.Core.Level.Debug, String.Format(aFormat, aArgs), null); }
		
		/// <summary>
		/// The fixed-arity overloads avoid allocating a params array. DebugFormat("hp {0}", 5)
		/// binds here, boxing 5 but creating no object[].
		/// </summary>
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG")]
			public void DebugFormat(string aFormat, object aArg0)                                                                             { mLog.Logger.Log(mThisType, log4net.Core.Level.Debug, String.Format(aFormat, aArg0), null); }
		
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG")]
			public void DebugFormat(string aFormat, object aArg0, object aArg1)                                                               { mLog.Logger.Log(mThisType, log4net.Core.Level.Debug, String.Format(aFormat, aArg0, aArg1), null); }
		
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG")]
			public void DebugFormat(string aFormat, object aArg0, object aArg1, object aArg2)                                                 { mLog.Logger.Log(mThisType, log4net.Core.Level.Debug, String.Format(aFormat, aArg0, aArg1, aArg2), null); }
		
		/// <summary>
		/// The provider controls culture-specific formatting. With CultureInfo.InvariantCulture,
		/// 1.5 renders as "1.5", while a culture that uses a decimal comma renders it as "1,5".
		/// </summary>
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG")]
			public void DebugFormat(IFormatProvider aProvider, string aFormat, params object[] aArgs)                                         { mLog.Logger.Log(mThisType, log4net.Core.Level.Debug, String.Format(aProvider, aFormat, aArgs), null); }
		
		/// <summary>
		/// The context overloads wrap the message and the Unity object in a LogMessageWithContext.
		/// That wrapper, not a plain string, becomes the log4net message object, so whatever
		/// renders the event receives both together.
		/// </summary>
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG")]
			public void Debug(object aMessage, UnityEngine.Object aContext)                                                                   { mLog.Logger.Log(mThisType, log4net.Core.Level.Debug, new LogMessageWithContext(aMessage, aContext), null); }
		
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG")]
			public void Debug(object aMessage, UnityEngine.Object aContext, Exception aException)                                             { mLog.Logger.Log(mThisType, log4net.Core.Level.Debug, new LogMessageWithContext(aMessage, aContext), aException); }
		
		/// <summary>
		/// Context overloads take the Unity object right after the format string. Because
		/// UnityEngine.Object is more specific than object, DebugFormat(fmt, someUnityObject, x)
		/// resolves to the one-argument context overload below, not to the two-argument overload
		/// above. The Unity object then becomes the context and is not a format argument.
		/// </summary>
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG")]
			public void DebugFormat(string aFormat, UnityEngine.Object aContext, params object[] aArgs)                                       { mLog.Logger.Log(mThisType, log4net.Core.Level.Debug, new LogMessageWithContext(String.Format(aFormat, aArgs), aContext), null); }
		
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG")]
			public void DebugFormat(string aFormat, UnityEngine.Object aContext, object aArg0)                                                { mLog.Logger.Log(mThisType, log4net.Core.Level.Debug, new LogMessageWithContext(String.Format(aFormat, aArg0), aContext), null); }
		
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG")]
			public void DebugFormat(string aFormat, UnityEngine.Object aContext, object aArg0, object aArg1)                                  { mLog.Logger.Log(mThisType, log4net.Core.Level.Debug, new LogMessageWithContext(String.Format(aFormat, aArg0, aArg1), aContext), null); }
		
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG")]
			public void DebugFormat(string aFormat, UnityEngine.Object aContext, object aArg0, object aArg1, object aArg2)                    { mLog.Logger.Log(mThisType, log4net.Core.Level.Debug, new LogMessageWithContext(String.Format(aFormat, aArg0, aArg1, aArg2), aContext), null); }
		
		/// <summary>
		/// The provider comes before the format string and the context after it, matching the order
		/// of the non-context provider overload with aContext inserted.
		/// </summary>
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG")]
			public void DebugFormat(IFormatProvider aProvider, string aFormat, UnityEngine.Object aContext, params object[] aArgs)      { mLog.Logger.Log(mThisType, log4net.Core.Level.Debug, new LogMessageWithContext(String.Format(aProvider, aFormat, aArgs), aContext), null); }
		#endregion LOG_DEBUG overloads
				

		#region LOG_INFO overloads
		/// <summary>
		/// The Info overloads add LOG_INFO to the Debug symbols, so the symbols are cumulative. For
		/// example, defining LOG_DEBUG keeps both Debug and Info calls, while defining only
		/// LOG_INFO keeps Info but strips Debug.
		/// </summary>
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO")]
			public void Info(object aMessage)                                                                                           { mLog.Logger.Log(mThisType, log4net.Core.Level.Info, aMessage, null); }
		
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO")]
			public void Info(object aMessage, Exception aException)                                                                     { mLog.Logger.Log(mThisType, log4net.Core.Level.Info, aMessage, aException); }
		
		/// <summary>
		/// Same formatting rules as the Debug variants: formatting happens eagerly, and an invalid
		/// format throws to the caller.
		/// </summary>
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO")]
			public void InfoFormat(string aFormat, params object[] aArgs)                                                               { mLog.Logger.Log(mThisType, log4net.Core.Level.Info, String.Format(aFormat, aArgs), null); }
		
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO")]
			public void InfoFormat(string aFormat, object aArg0)                                                                        { mLog.Logger.Log(mThisType, log4net.Core.Level.Info, String.Format(aFormat, aArg0), null); }
		
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO")]
			public void InfoFormat(string aFormat, object aArg0, object aArg1)                                                          { mLog.Logger.Log(mThisType, log4net.Core.Level.Info, String.Format(aFormat, aArg0, aArg1), null); }
		
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO")]
			public void InfoFormat(string aFormat, object aArg0, object aArg1, object aArg2)                                            { mLog.Logger.Log(mThisType, log4net.Core.Level.Info, String.Format(aFormat, aArg0, aArg1, aArg2), null); }
		
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO")]
			public void InfoFormat(IFormatProvider aProvider, string aFormat, params object[] aArgs)                                    { mLog.Logger.Log(mThisType, log4net.Core.Level.Info, String.Format(aProvider, aFormat, aArgs), null); }
		
		/// <summary>
		/// Like Debug with context: the pair is passed to log4net at Info level.
		/// </summary>
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO")]
			public void Info(object aMessage, UnityEngine.Object aContext)                                                              { mLog.Logger.Log(mThisType, log4net.Core.Level.Info, new LogMessageWithContext(aMessage, aContext), null); }
		
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO")]
			public void Info(object aMessage, UnityEngine.Object aContext, Exception aException)                                        { mLog.Logger.Log(mThisType, log4net.Core.Level.Info, new LogMessageWithContext(aMessage, aContext), aException); }
		
		/// <summary>
		/// As with DebugFormat, a UnityEngine.Object in second position binds to aContext here when
		/// the remaining arguments also fit.
		/// </summary>
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO")]
			public void InfoFormat(string aFormat, UnityEngine.Object aContext, params object[] aArgs)                                  { mLog.Logger.Log(mThisType, log4net.Core.Level.Info, new LogMessageWithContext(String.Format(aFormat, aArgs), aContext), null); }
		
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO")]
			public void InfoFormat(string aFormat, UnityEngine.Object aContext, object aArg0)                                           { mLog.Logger.Log(mThisType, log4net.Core.Level.Info, new LogMessageWithContext(String.Format(aFormat, aArg0), aContext), null); }
		
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO")]
			public void InfoFormat(string aFormat, UnityEngine.Object aContext, object aArg0, object aArg1)                             { mLog.Logger.Log(mThisType, log4net.Core.Level.Info, new LogMessageWithContext(String.Format(aFormat, aArg0, aArg1), aContext), null); }
		
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO")]
			public void InfoFormat(string aFormat, UnityEngine.Object aContext, object aArg0, object aArg1, object aArg2)               { mLog.Logger.Log(mThisType, log4net.Core.Level.Info, new LogMessageWithContext(String.Format(aFormat, aArg0, aArg1, aArg2), aContext), null); }
		
		/// <summary>
		/// The last Info overload. Its provider-first, context-after parameter order is repeated in
		/// every level's final overload.
		/// </summary>
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO")]
			public void InfoFormat(IFormatProvider aProvider, string aFormat, UnityEngine.Object aContext, params object[] aArgs) { mLog.Logger.Log(mThisType, log4net.Core.Level.Info, new LogMessageWithContext(String.Format(aProvider, aFormat, aArgs), aContext), null); }
		#endregion LOG_INFO overloads
		
		
		#region LOG_WARN overloads
		/// <summary>
		/// Warn survives under any of four symbols. For example, with only LOG_WARN defined, Warn,
		/// Error and Fatal calls compile while Debug and Info calls disappear. If log4net is then
		/// configured at Error, Warn calls still reach Logger.Log but are dropped there.
		/// </summary>
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN")]
			public void Warn(object aMessage)                                                                                           { mLog.Logger.Log(mThisType, log4net.Core.Level.Warn, aMessage, null); }
		
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN")]
			public void Warn(object aMessage, Exception aException)                                                                     { mLog.Logger.Log(mThisType, log4net.Core.Level.Warn, aMessage, aException); }
		
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN")]
			public void WarnFormat(string aFormat, params object[] aArgs)                                                               { mLog.Logger.Log(mThisType, log4net.Core.Level.Warn, String.Format(aFormat, aArgs), null); }
		
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN")]
			public void WarnFormat(string aFormat, object aArg0)                                                                        { mLog.Logger.Log(mThisType, log4net.Core.Level.Warn, String.Format(aFormat, aArg0), null); }
		
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN")]
			public void WarnFormat(string aFormat, object aArg0, object aArg1)                                                          { mLog.Logger.Log(mThisType, log4net.Core.Level.Warn, String.Format(aFormat, aArg0, aArg1), null); }
		
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN")]
			public void WarnFormat(string aFormat, object aArg0, object aArg1, object aArg2)                                            { mLog.Logger.Log(mThisType, log4net.Core.Level.Warn, String.Format(aFormat, aArg0, aArg1, aArg2), null); }
		
		/// <summary>
		/// The provider variant formats with aProvider before the event is created, exactly as at
		/// the other levels.
		/// </summary>
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN")]
			public void WarnFormat(IFormatProvider aProvider, string aFormat, params object[] aArgs)                                    { mLog.Logger.Log(mThisType, log4net.Core.Level.Warn, String.Format(aProvider, aFormat, aArgs), null); }
		
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN")]
			public void Warn(object aMessage, UnityEngine.Object aContext)                                                              { mLog.Logger.Log(mThisType, log4net.Core.Level.Warn, new LogMessageWithContext(aMessage, aContext), null); }
		
		/// <summary>
		/// The exception travels in log4net's exception slot, and the message is wrapped together
		/// with the Unity context.
		/// </summary>
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN")]
			public void Warn(object aMessage, UnityEngine.Object aContext, Exception aException)                                        { mLog.Logger.Log(mThisType, log4net.Core.Level.Warn, new LogMessageWithContext(aMessage, aContext), aException); }
		
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN")]
			public void WarnFormat(string aFormat, UnityEngine.Object aContext, params object[] aArgs)                                  { mLog.Logger.Log(mThisType, log4net.Core.Level.Warn, new LogMessageWithContext(String.Format(aFormat, aArgs), aContext), null); }
		
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN")]
			public void WarnFormat(string aFormat, UnityEngine.Object aContext, object aArg0)                                           { mLog.Logger.Log(mThisType, log4net.Core.Level.Warn, new LogMessageWithContext(String.Format(aFormat, aArg0), aContext), null); }
		
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN")]
			public void WarnFormat(string aFormat, UnityEngine.Object aContext, object aArg0, object aArg1)                             { mLog.Logger.Log(mThisType, log4net.Core.Level.Warn, new LogMessageWithContext(String.Format(aFormat, aArg0, aArg1), aContext), null); }
		
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN")]
			public void WarnFormat(string aFormat, UnityEngine.Object aContext, object aArg0, object aArg1, object aArg2)               { mLog.Logger.Log(mThisType, log4net.Core.Level.Warn, new LogMessageWithContext(String.Format(aFormat, aArg0, aArg1, aArg2), aContext), null); }
		
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN")]
			public void WarnFormat(IFormatProvider aProvider, string aFormat, UnityEngine.Object aContext, params object[] aArgs)       { mLog.Logger.Log(mThisType, log4net.Core.Level.Warn, new LogMessageWithContext(String.Format(aProvider, aFormat, aArgs), aContext), null); }
		#endregion LOG_WARN overloads
		
		
		#region LOG_ERROR overloads
		/// <summary>
		/// Error is kept by five symbols. Defining only LOG_ERROR strips Debug, Info and Warn but
		/// keeps Error and Fatal.
		/// </summary>
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN"), Conditional("LOG_ERROR")]
			public void Error(object aMessage)                                                                                           { mLog.Logger.Log(mThisType, log4net.Core.Level.Error, aMessage, null); }
		
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN"), Conditional("LOG_ERROR")]
			public void Error(object aMessage, Exception aException)                                                                     { mLog.Logger.Log(mThisType, log4net.Core.Level.Error, aMessage, aException); }
		
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN"), Conditional("LOG_ERROR")]
			public void ErrorFormat(string aFormat, params object[] aArgs)                                                               { mLog.Logger.Log(mThisType, log4net.Core.Level.Error, String.Format(aFormat, aArgs), null); }
		
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN"), Conditional("LOG_ERROR")]
			public void ErrorFormat(string aFormat, object aArg0)                                                                        { mLog.Logger.Log(mThisType, log4net.Core.Level.Error, String.Format(aFormat, aArg0), null); }
		
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN"), Conditional("LOG_ERROR")]
			public void ErrorFormat(string aFormat, object aArg0, object aArg1)                                                          { mLog.Logger.Log(mThisType, log4net.Core.Level.Error, String.Format(aFormat, aArg0, aArg1), null); }
		
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN"), Conditional("LOG_ERROR")]
			public void ErrorFormat(string aFormat, object aArg0, object aArg1, object aArg2)                                            { mLog.Logger.Log(mThisType, log4net.Core.Level.Error, String.Format(aFormat, aArg0, aArg1, aArg2), null); }
		
		/// <summary>
		/// The format-provider variant at Error level follows the same eager-formatting rule.
		/// </summary>
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN"), Conditional("LOG_ERROR")]
			public void ErrorFormat(IFormatProvider aProvider, string aFormat, params object[] aArgs)                                    { mLog.Logger.Log(mThisType, log4net.Core.Level.Error, String.Format(aProvider, aFormat, aArgs), null); }
		
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN"), Conditional("LOG_ERROR")]
			public void Error(object aMessage, UnityEngine.Object aContext)                                                              { mLog.Logger.Log(mThisType, log4net.Core.Level.Error, new LogMessageWithContext(aMessage, aContext), null); }
		
		/// <summary>
		/// Context plus exception at Error level: the wrapped message and the exception are passed
		/// to log4net separately.
		/// </summary>
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN"), Conditional("LOG_ERROR")]
			public void Error(object aMessage, UnityEngine.Object aContext, Exception aException)                                        { mLog.Logger.Log(mThisType, log4net.Core.Level.Error, new LogMessageWithContext(aMessage, aContext), aException); }
		
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN"), Conditional("LOG_ERROR")]
			public void ErrorFormat(string aFormat, UnityEngine.Object aContext, params object[] aArgs)                                  { mLog.Logger.Log(mThisType, log4net.Core.Level.Error, new LogMessageWithContext(String.Format(aFormat, aArgs), aContext), null); }
		
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN"), Conditional("LOG_ERROR")]
			public void ErrorFormat(string aFormat, UnityEngine.Object aContext, object aArg0)                                           { mLog.Logger.Log(mThisType, log4net.Core.Level.Error, new LogMessageWithContext(String.Format(aFormat, aArg0), aContext), null); }
		
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN"), Conditional("LOG_ERROR")]
			public void ErrorFormat(string aFormat, UnityEngine.Object aContext, object aArg0, object aArg1)                             { mLog.Logger.Log(mThisType, log4net.Core.Level.Error, new LogMessageWithContext(String.Format(aFormat, aArg0, aArg1), aContext), null); }
		
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN"), Conditional("LOG_ERROR")]
			public void ErrorFormat(string aFormat, UnityEngine.Object aContext, object aArg0, object aArg1, object aArg2)               { mLog.Logger.Log(mThisType, log4net.Core.Level.Error, new LogMessageWithContext(String.Format(aFormat, aArg0, aArg1, aArg2), aContext), null); }
		
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN"), Conditional("LOG_ERROR")]
			public void ErrorFormat(IFormatProvider aProvider, string aFormat, UnityEngine.Object aContext, params object[] aArgs)       { mLog.Logger.Log(mThisType, log4net.Core.Level.Error, new LogMessageWithContext(String.Format(aProvider, aFormat, aArgs), aContext), null); }
		#endregion LOG_ERROR overloads
		
		
		#region LOG_FATAL overloads

		/// <summary>
		/// Fatal lists all six symbols, so it is the most widely kept level. LOG_FATAL alone keeps
		/// only Fatal calls. With none of the six defined, every logging call is removed, although
		/// the IsXxxEnabled properties below still work.
		/// </summary>
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN"), Conditional("LOG_ERROR"), Conditional("LOG_FATAL")]
			public void Fatal(object aMessage)                                                                                           { mLog.Logger.Log(mThisType, log4net.Core.Level.Fatal, aMessage, null); }
		
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN"), Conditional("LOG_ERROR"), Conditional("LOG_FATAL")]
			public void Fatal(object aMessage, Exception aException)                                                                     { mLog.Logger.Log(mThisType, log4net.Core.Level.Fatal, aMessage, aException); }
		
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN"), Conditional("LOG_ERROR"), Conditional("LOG_FATAL")]
			public void FatalFormat(string aFormat, params object[] aArgs)                                                               { mLog.Logger.Log(mThisType, log4net.Core.Level.Fatal, String.Format(aFormat, aArgs), null); }
		
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN"), Conditional("LOG_ERROR"), Conditional("LOG_FATAL")]
			public void FatalFormat(string aFormat, object aArg0)                                                                        { mLog.Logger.Log(mThisType, log4net.Core.Level.Fatal, String.Format(aFormat, aArg0), null); }
		
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN"), Conditional("LOG_ERROR"), Conditional("LOG_FATAL")]
			public void FatalFormat(string aFormat, object aArg0, object aArg1)                                                          { mLog.Logger.Log(mThisType, log4net.Core.Level.Fatal, String.Format(aFormat, aArg0, aArg1), null); }
		
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN"), Conditional("LOG_ERROR"), Conditional("LOG_FATAL")]
			public void FatalFormat(string aFormat, object aArg0, object aArg1, object aArg2)                                            { mLog.Logger.Log(mThisType, log4net.Core.Level.Fatal, String.Format(aFormat, aArg0, aArg1, aArg2), null); }
		
		/// <summary>
		/// Same eager String.Format behaviour as at the other levels. A null aArgs array throws
		/// before anything is logged.
		/// </summary>
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN"), Conditional("LOG_ERROR"), Conditional("LOG_FATAL")]
			public void FatalFormat(IFormatProvider aProvider, string aFormat, params object[] aArgs)                                    { mLog.Logger.Log(mThisType, log4net.Core.Level.Fatal, String.Format(aProvider, aFormat, aArgs), null); }
		
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN"), Conditional("LOG_ERROR"), Conditional("LOG_FATAL")]
			public void Fatal(object aMessage, UnityEngine.Object aContext)                                                              { mLog.Logger.Log(mThisType, log4net.Core.Level.Fatal, new LogMessageWithContext(aMessage, aContext), null); }
		
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN"), Conditional("LOG_ERROR"), Conditional("LOG_FATAL")]
			public void Fatal(object aMessage, UnityEngine.Object aContext, Exception aException)                                        { mLog.Logger.Log(mThisType, log4net.Core.Level.Fatal, new LogMessageWithContext(aMessage, aContext), aException); }
		
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN"), Conditional("LOG_ERROR"), Conditional("LOG_FATAL")]
			public void FatalFormat(string aFormat, UnityEngine.Object aContext, params object[] aArgs)                                  { mLog.Logger.Log(mThisType, log4net.Core.Level.Fatal, new LogMessageWithContext(String.Format(aFormat, aArgs), aContext), null); }
		
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN"), Conditional("LOG_ERROR"), Conditional("LOG_FATAL")]
			public void FatalFormat(string aFormat, UnityEngine.Object aContext, object aArg0)                                           { mLog.Logger.Log(mThisType, log4net.Core.Level.Fatal, new LogMessageWithContext(String.Format(aFormat, aArg0), aContext), null); }
		
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN"), Conditional("LOG_ERROR"), Conditional("LOG_FATAL")]
			public void FatalFormat(string aFormat, UnityEngine.Object aContext, object aArg0, object aArg1)                             { mLog.Logger.Log(mThisType, log4net.Core.Level.Fatal, new LogMessageWithContext(String.Format(aFormat, aArg0, aArg1), aContext), null); }
		
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN"), Conditional("LOG_ERROR"), Conditional("LOG_FATAL")]
			public void FatalFormat(string aFormat, UnityEngine.Object aContext, object aArg0, object aArg1, object aArg2)               { mLog.Logger.Log(mThisType, log4net.Core.Level.Fatal, new LogMessageWithContext(String.Format(aFormat, aArg0, aArg1, aArg2), aContext), null); }
		
		/// <summary>
		/// The final context overload mirrors those at the other levels, formatting with aProvider
		/// and wrapping the text with aContext.
		/// </summary>
		[Conditional("LOG_ALL"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN"), Conditional("LOG_ERROR"), Conditional("LOG_FATAL")]
			public void FatalFormat(IFormatProvider aProvider, string aFormat, UnityEngine.Object aContext, params object[] aArgs)       { mLog.Logger.Log(mThisType, log4net.Core.Level.Fatal, new LogMessageWithContext(String.Format(aProvider, aFormat, aArgs), aContext), null); }
		#endregion LOG_FATAL overloads
		

		/// <summary>
		/// Not Conditional, so it is always compiled and reads the wrapped logger's run-time
		/// setting. Use it to guard costly argument building. If the Debug symbols are absent, the
		/// if-test stays in the build even though the call inside it is removed.
		/// </summary>
		public bool IsDebugEnabled {
			get {
				return mLog.IsDebugEnabled;
			}
		}
		
		/// <summary>
		/// Reports log4net's run-time Info threshold, independent of whether the Info symbols were
		/// defined at compile time.
		/// </summary>
		public bool IsInfoEnabled {
			get {
				return mLog.IsInfoEnabled;
			}
		}
		
		/// <summary>
		/// Reports the Warn threshold of the wrapped logger. It can be true even when Warn calls
		/// were stripped from the build, and false when they were compiled in.
		/// </summary>
		public bool IsWarnEnabled {
			get {
				return mLog.IsWarnEnabled;
			}
		}
		
		/// <summary>
		/// Reports the Error threshold of the wrapped logger at run time.
		/// </summary>
		public bool IsErrorEnabled {
			get {
				return mLog.IsErrorEnabled;
			}
		}
		
		/// <summary>
		/// Reports the Fatal threshold. Fatal is the highest of the five levels, so it is the most
		/// likely to be enabled under a given log4net configuration.
		/// </summary>
		public bool IsFatalEnabled {
			get {
				return mLog.IsFatalEnabled;
			}
		}

		
		/// <summary>
		/// log4net uses this as the stack-boundary type: it reports the first frame outside
		/// LogWrapper as the event's location, so log lines point at the caller rather than at this
		/// class. It is static and shared by every instance. Any other helper type that wraps these
		/// calls would itself be reported as the location.
		/// </summary>
		private static Type mThisType = typeof(LogWrapper);
		/// <summary>
		/// Assigned only in the public constructor and never reassigned in this class. Every
		/// logging method and property dereferences it without a null check, relying on that
		/// constructor's fallback.
		/// </summary>
		private ILog mLog;
	}
}
