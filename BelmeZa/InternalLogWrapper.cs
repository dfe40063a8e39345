/*
 * Routes log calls for the five log4net levels Debug, Info, Warn, Error and Fatal into one wrapped
 * ILog, with one group of overloads per level. Every overload ends in a single call to
 * mLog.Logger.Log with mThisType, a fixed Level, a message object and an optional exception.
 * Format overloads build the text with String.Format first. Context overloads wrap the message and
 * a UnityEngine.Object into a LogMessageWithContext, which log4net then receives as its message
 * object. An instance holds no state besides the wrapped ILog, so calls need no set order.
 */
using System;
using log4net;
using log4net.Core;
using UnityEngine;

namespace BelmeZa {
  /// <summary>
  /// The only way to build an instance is the internal constructor, so code outside this assembly
  /// needs an instance handed to it.
  /// </summary>
  public class InternalLogWrapper {
    /// <summary>
    /// Passed as the caller stack boundary type on every call, so log4net location info skips this
    /// wrapper's frames and reports the method that called Debug, Info and so on.
    /// </summary>
    private static Type mThisType = typeof(InternalLogWrapper);

    /// <summary>
    /// Set once by the internal constructor and never reassigned.
    /// </summary>
    private ILog mLog;

    /// <summary>
    /// Gives same-assembly code the wrapped ILog, for example to read its level flags; calls made
    /// through it skip this wrapper's overloads.
    /// </summary>
    internal ILog Log { get { return mLog; } }

    /// <summary>
    /// Blocks creating an instance without an ILog.
    /// </summary>
    private InternalLogWrapper() {}

    /// <summary>
    /// aLog is not checked, so a null here surfaces later as a NullReferenceException at the first
    /// log call, not at construction.
    /// </summary>
    internal InternalLogWrapper(ILog aLog) { mLog = aLog; }

    /// <summary>
    /// The message object goes to log4net unchanged; turning it into text and deciding whether
    /// Debug is enabled are left to the logger.
    /// </summary>
    public void Debug(object aMessage) { mLog.Logger.Log(mThisType, Level.Debug, aMessage, null); }
    public void Debug(object aMessage, Exception aException) { mLog.Logger.Log(mThisType, Level.Debug, aMessage, aException); }
    /// <summary>
    /// String.Format runs before the logger sees the level, so the text is built, and a
    /// FormatException can be thrown, even when Debug is filtered out; for example "{0} of {1}"
    /// with one argument throws.
    /// </summary>
    public void DebugFormat(string aFormat, params object[] aArgs) { mLog.Logger.Log(mThisType, Level.Debug, String.Format(aFormat, aArgs), null); }
    /// <summary>
    /// The 1, 2 and 3 argument overloads let such calls bind without the compiler building a params
    /// array.
    /// </summary>
    public void DebugFormat(string aFormat, object aArg0) { mLog.Logger.Log(mThisType, Level.Debug, String.Format(aFormat, aArg0), null); }
    public void DebugFormat(string aFormat, object aArg0, object aArg1) { mLog.Logger.Log(mThisType, Level.Debug, String.Format(aFormat, aArg0, aArg1), null); }
    public void DebugFormat(string aFormat, object aArg0, object aArg1, object aArg2) { mLog.Logger.Log(mThisType, Level.Debug, String.Format(aFormat, aArg0, aArg1, aArg2), null); }
    /// <summary>
    /// The provider controls culture-dependent formatting: "{0:N2}" with 1234.5 gives "1,234.50"
    /// under the invariant culture and "1.234,50" under de-DE.
    /// </summary>
    public void DebugFormat(IFormatProvider aProvider, string aFormat, params object[] aArgs) { mLog.Logger.Log(mThisType, Level.Debug, String.Format(aProvider, aFormat, aArgs), null); }
    /// <summary>
    /// The exception-free context overloads pass null as the exception, while the overload below
    /// keeps aException separate from the wrapped message.
    /// </summary>
    public void Debug(object aMessage, UnityEngine.Object context) { mLog.Logger.Log(mThisType, Level.Debug, new LogMessageWithContext(aMessage, context), null); }
    public void Debug(object aMessage, UnityEngine.Object context, Exception aException) {
      mLog.Logger.Log(mThisType, Level.Debug, new LogMessageWithContext(aMessage, context), aException);
    }
    /// <summary>
    /// The context comes between the format and the arguments; a call like DebugFormat("{0}",
    /// unityObject) binds here, because UnityEngine.Object beats object, leaving no argument for
    /// {0}, so String.Format throws.
    /// </summary>
    public void DebugFormat(string aFormat, UnityEngine.Object context, params object[] aArgs) { mLog.Logger.Log(mThisType, Level.Debug, new LogMessageWithContext(String.Format(aFormat, aArgs), context), null); }
    public void DebugFormat(string aFormat, UnityEngine.Object context, object aArg0) { mLog.Logger.Log(mThisType, Level.Debug, new LogMessageWithContext(String.Format(aFormat, aArg0), context), null); }
    public void DebugFormat(string aFormat, UnityEngine.Object context, object aArg0, object aArg1) {
      mLog.Logger.Log(mThisType, Level.Debug, new LogMessageWithContext(String.Format(aFormat, aArg0, aArg1), context), null);
    }
    public void DebugFormat(string aFormat, UnityEngine.Object context, object aArg0, object aArg1, object aArg2) {
      mLog.Logger.Log(mThisType, Level.Debug, new LogMessageWithContext(String.Format(aFormat, aArg0, aArg1, aArg2), context), null);
    }
    /// <summary>
    /// Parameter order is provider, format, context, then arguments, matching the non-context
    /// provider overload with context inserted after the format.
    /// </summary>
    public void DebugFormat(IFormatProvider aProvider, string aFormat, UnityEngine.Object context, params object[] aArgs) {
      mLog.Logger.Log(mThisType, Level.Debug, new LogMessageWithContext(String.Format(aProvider, aFormat, aArgs), context), null);
    }

    /// <summary>
    /// This group mirrors the Debug overloads one for one and differs only in Level.Info, so edits
    /// to one level's group should be carried to the other four.
    /// </summary>
    public void Info(object aMessage) { mLog.Logger.Log(mThisType, Level.Info, aMessage, null); }
    public void Info(object aMessage, Exception aException) { mLog.Logger.Log(mThisType, Level.Info, aMessage, aException); }
    public void InfoFormat(string aFormat, params object[] aArgs) { mLog.Logger.Log(mThisType, Level.Info, String.Format(aFormat, aArgs), null); }
    public void InfoFormat(string aFormat, object aArg0) { mLog.Logger.Log(mThisType, Level.Info, String.Format(aFormat, aArg0), null); }
    public void InfoFormat(string aFormat, object aArg0, object aArg1) { mLog.Logger.Log(mThisType, Level.Info, String.Format(aFormat, aArg0, aArg1), null); }
    public void InfoFormat(string aFormat, object aArg0, object aArg1, object aArg2) { mLog.Logger.Log(mThisType, Level.Info, String.Format(aFormat, aArg0, aArg1, aArg2), null); }
    /// <summary>
    /// Same culture rule as the Debug provider overload; with no provider, String.Format uses the
    /// current culture.
    /// </summary>
    public void InfoFormat(IFormatProvider aProvider, string aFormat, params object[] aArgs) { mLog.Logger.Log(mThisType, Level.Info, String.Format(aProvider, aFormat, aArgs), null); }
    public void Info(object aMessage, UnityEngine.Object context) { mLog.Logger.Log(mThisType, Level.Info, new LogMessageWithContext(aMessage, context), null); }
    public void Info(object aMessage, UnityEngine.Object context, Exception aException) { mLog.Logger.Log(mThisType, Level.Info, new LogMessageWithContext(aMessage, context), aException); }
    public void InfoFormat(string aFormat, UnityEngine.Object context, params object[] aArgs) { mLog.Logger.Log(mThisType, Level.Info, new LogMessageWithContext(String.Format(aFormat, aArgs), context), null); }
    public void InfoFormat(string aFormat, UnityEngine.Object context, object aArg0) { mLog.Logger.Log(mThisType, Level.Info, new LogMessageWithContext(String.Format(aFormat, aArg0), context), null); }
    public void InfoFormat(string aFormat, UnityEngine.Object context, object aArg0, object aArg1) {
      mLog.Logger.Log(mThisType, Level.Info, new LogMessageWithContext(String.Format(aFormat, aArg0, aArg1), context), null);
    }
    public void InfoFormat(string aFormat, UnityEngine.Object context, object aArg0, object aArg1, object aArg2) {
      mLog.Logger.Log(mThisType, Level.Info, new LogMessageWithContext(String.Format(aFormat, aArg0, aArg1, aArg2), context), null);
    }
    public void InfoFormat(IFormatProvider aProvider, string aFormat, UnityEngine.Object context, params object[] aArgs) {
      mLog.Logger.Log(mThisType, Level.Info, new LogMessageWithContext(String.Format(aProvider, aFormat, aArgs), context), null);
    }

    /// <summary>
    /// Warn overloads, identical in shape to Debug and Info, with Level.Warn.
    /// </summary>
    public void Warn(object aMessage) { mLog.Logger.Log(mThisType, Level.Warn, aMessage, null); }
    public void Warn(object aMessage, Exception aException) { mLog.Logger.Log(mThisType, Level.Warn, aMessage, aException); }
    public void WarnFormat(string aFormat, params object[] aArgs) { mLog.Logger.Log(mThisType, Level.Warn, String.Format(aFormat, aArgs), null); }
    public void WarnFormat(string aFormat, object aArg0) { mLog.Logger.Log(mThisType, Level.Warn, String.Format(aFormat, aArg0), null); }
    public void WarnFormat(string aFormat, object aArg0, object aArg1) { mLog.Logger.Log(mThisType, Level.Warn, String.Format(aFormat, aArg0, aArg1), null); }
    public void WarnFormat(string aFormat, object aArg0, object aArg1, object aArg2) { mLog.Logger.Log(mThisType, Level.Warn, String.Format(aFormat, aArg0, aArg1, aArg2), null); }
    public void WarnFormat(IFormatProvider aProvider, string aFormat, params object[] aArgs) { mLog.Logger.Log(mThisType, Level.Warn, String.Format(aProvider, aFormat, aArgs), null); }
    public void Warn(object aMessage, UnityEngine.Object context) { mLog.Logger.Log(mThisType, Level.Warn, new LogMessageWithContext(aMessage, context), null); }
    /// <summary>
    /// The exception is the fourth argument to Logger.Log, not part of the message, so log4net
    /// layouts can print it apart from the text.
    /// </summary>
    public void Warn(object aMessage, UnityEngine.Object context, Exception aException) { mLog.Logger.Log(mThisType, Level.Warn, new LogMessageWithContext(aMessage, context), aException); }
    public void WarnFormat(string aFormat, UnityEngine.Object context, params object[] aArgs) { mLog.Logger.Log(mThisType, Level.Warn, new LogMessageWithContext(String.Format(aFormat, aArgs), context), null); }
    public void WarnFormat(string aFormat, UnityEngine.Object context, object aArg0) { mLog.Logger.Log(mThisType, Level.Warn, new LogMessageWithContext(String.Format(aFormat, aArg0), context), null); }
    public void WarnFormat(string aFormat, UnityEngine.Object context, object aArg0, object aArg1) {
      mLog.Logger.Log(mThisType, Level.Warn, new LogMessageWithContext(String.Format(aFormat, aArg0, aArg1), context), null);
    }
    public void WarnFormat(string aFormat, UnityEngine.Object context, object aArg0, object aArg1, object aArg2) {
      mLog.Logger.Log(mThisType, Level.Warn, new LogMessageWithContext(String.Format(aFormat, aArg0, aArg1, aArg2), context), null);
    }
    public void WarnFormat(IFormatProvider aProvider, string aFormat, UnityEngine.Object context, params object[] aArgs) {
      mLog.Logger.Log(mThisType, Level.Warn, new LogMessageWithContext(String.Format(aProvider, aFormat, aArgs), context), null);
    }

    /// <summary>
    /// Error overloads; a logger whose threshold is Error passes only these and Fatal calls,
    /// dropping Debug, Info and Warn.
    /// </summary>
    public void Error(object aMessage) { mLog.Logger.Log(mThisType, Level.Error, aMessage, null); }
    public void Error(object aMessage, Exception aException) { mLog.Logger.Log(mThisType, Level.Error, aMessage, aException); }
    public void ErrorFormat(string aFormat, params object[] aArgs) { mLog.Logger.Log(mThisType, Level.Error, String.Format(aFormat, aArgs), null); }
    public void ErrorFormat(string aFormat, object aArg0) { mLog.Logger.Log(mThisType, Level.Error, String.Format(aFormat, aArg0), null); }
    public void ErrorFormat(string aFormat, object aArg0, object aArg1) { mLog.Logger.Log(mThisType, Level.Error, String.Format(aFormat, aArg0, aArg1), null); }
    public void ErrorFormat(string aFormat, object aArg0, object aArg1, object aArg2) { mLog.Logger.Log(mThisType, Level.Error, String.Format(aFormat, aArg0, aArg1, aArg2), null); }
    public void ErrorFormat(IFormatProvider aProvider, string aFormat, params object[] aArgs) { mLog.Logger.Log(mThisType, Level.Error, String.Format(aProvider, aFormat, aArgs), null); }
    public void Error(object aMessage, UnityEngine.Object context) { mLog.Logger.Log(mThisType, Level.Error, new LogMessageWithContext(aMessage, context), null); }
    public void Error(object aMessage, UnityEngine.Object context, Exception aException) {
      mLog.Logger.Log(mThisType, Level.Error, new LogMessageWithContext(aMessage, context), aException);
    }
    /// <summary>
    /// As with the other levels, a lone UnityEngine.Object after the format binds to this context
    /// overload and not to the single-argument one.
    /// </summary>
    public void ErrorFormat(string aFormat, UnityEngine.Object context, params object[] aArgs) { mLog.Logger.Log(mThisType, Level.Error, new LogMessageWithContext(String.Format(aFormat, aArgs), context), null); }
    public void ErrorFormat(string aFormat, UnityEngine.Object context, object aArg0) { mLog.Logger.Log(mThisType, Level.Error, new LogMessageWithContext(String.Format(aFormat, aArg0), context), null); }
    public void ErrorFormat(string aFormat, UnityEngine.Object context, object aArg0, object aArg1) {
      mLog.Logger.Log(mThisType, Level.Error, new LogMessageWithContext(String.Format(aFormat, aArg0, aArg1), context), null);
    }
    public void ErrorFormat(string aFormat, UnityEngine.Object context, object aArg0, object aArg1, object aArg2) {
      mLog.Logger.Log(mThisType, Level.Error, new LogMessageWithContext(String.Format(aFormat, aArg0, aArg1, aArg2), context), null);
    }
    public void ErrorFormat(IFormatProvider aProvider, string aFormat, UnityEngine.Object context, params object[] aArgs) {
      mLog.Logger.Log(mThisType, Level.Error, new LogMessageWithContext(String.Format(aProvider, aFormat, aArgs), context), null);
    }

    /// <summary>
    /// Fatal is the highest of the five levels used here, so these calls pass every threshold
    /// except Off.
    /// </summary>
    public void Fatal(object aMessage) { mLog.Logger.Log(mThisType, Level.Fatal, aMessage, null); }
    public void Fatal(object aMessage, Exception aException) { mLog.Logger.Log(mThisType, Level.Fatal, aMessage, aException); }
    public void FatalFormat(string aFormat, params object[] aArgs) { mLog.Logger.Log(mThisType, Level.Fatal, String.Format(aFormat, aArgs), null); }
    public void FatalFormat(string aFormat, object aArg0) { mLog.Logger.Log(mThisType, Level.Fatal, String.Format(aFormat, aArg0), null); }
    public void FatalFormat(string aFormat, object aArg0, object aArg1) { mLog.Logger.Log(mThisType, Level.Fatal, String.Format(aFormat, aArg0, aArg1), null); }
    public void FatalFormat(string aFormat, object aArg0, object aArg1, object aArg2) { mLog.Logger.Log(mThisType, Level.Fatal, String.Format(aFormat, aArg0, aArg1, aArg2), null); }
    public void FatalFormat(IFormatProvider aProvider, string aFormat, params object[] aArgs) { mLog.Logger.Log(mThisType, Level.Fatal, String.Format(aProvider, aFormat, aArgs), null); }
    public void Fatal(object aMessage, UnityEngine.Object context) { mLog.Logger.Log(mThisType, Level.Fatal, new LogMessageWithContext(aMessage, context), null); }
    public void Fatal(object aMessage, UnityEngine.Object context, Exception aException) {
      mLog.Logger.Log(mThisType, Level.Fatal, new LogMessageWithContext(aMessage, context), aException);
    }
    public void FatalFormat(string aFormat, UnityEngine.Object context, params object[] aArgs) { mLog.Logger.Log(mThisType, Level.Fatal, new LogMessageWithContext(String.Format(aFormat, aArgs), context), null); }
    public void FatalFormat(string aFormat, UnityEngine.Object context, object aArg0) { mLog.Logger.Log(mThisType, Level.Fatal, new LogMessageWithContext(String.Format(aFormat, aArg0), context), null); }
    public void FatalFormat(string aFormat, UnityEngine.Object context, object aArg0, object aArg1) {
      mLog.Logger.Log(mThisType, Level.Fatal, new LogMessageWithContext(String.Format(aFormat, aArg0, aArg1), context), null);
    }
    public void FatalFormat(string aFormat, UnityEngine.Object context, object aArg0, object aArg1, object aArg2) {
      mLog.Logger.Log(mThisType, Level.Fatal, new LogMessageWithContext(String.Format(aFormat, aArg0, aArg1, aArg2), context), null);
    }
    /// <summary>
    /// Last of the provider overloads; each of the five levels has one with and one without a
    /// context.
    /// </summary>
    public void FatalFormat(IFormatProvider aProvider, string aFormat, UnityEngine.Object context, params object[] aArgs) {
      mLog.Logger.Log(mThisType, Level.Fatal, new LogMessageWithContext(String.Format(aProvider, aFormat, aArgs), context), null);
    }
  } // class
} // namespace
