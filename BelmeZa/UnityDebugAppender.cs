/*
 * Forwards log4net events to the Unity console, picking Debug.Log, LogWarning or LogError by
 * testing the event level against rising thresholds. Each message is rendered through the layout
 * and cropped. When the message object is a LogMessageWithContext, its Context is passed along
 * too.
 */
using log4net.Appender;
using log4net.Core;
using log4net.Repository.Hierarchy;
using System.Text;
using UnityEngine;

namespace BelmeZa
{
	using Debug = UnityEngine.Debug;

	public class UnityDebugAppender : AppenderSkeleton
	{
		/// <summary>
		/// Longer text keeps only its first 12288 characters, followed by a truncation note.
		/// </summary>
		private static readonly ushort mMaxLength = 12288;

		public UnityDebugAppender()
		{
		}

		/// <summary>
		/// Returning true makes log4net require a layout, which RenderLoggingEvent uses.
		/// </summary>
		protected override bool RequiresLayout
		{
			get
			{
				return true;
			}
		}

		private string Crop(string aStr)
		{
			if (aStr.Length <= mMaxLength)
			{
				return aStr;
			}
			else
			{
				StringBuilder s = new StringBuilder(aStr.Remove(mMaxLength));
				s.AppendLine().AppendFormat("(This message was too long and was trucated at {0:N0} characters.)",
					mMaxLength).AppendLine();
				return s.ToString();
			}
		}

		protected override void Append(LoggingEvent loggingEvent)
		{
			// Each event takes the first branch whose threshold its level does not exceed. Levels
			// above Level.Log4Net_Debug match no branch and are not written.
			if (loggingEvent.Level <= Level.Info)
			{
				if (!(loggingEvent.MessageObject is LogMessageWithContext))
				{
					Debug.Log(Crop(RenderLoggingEvent(loggingEvent)));
				}
				else
				{
					Debug.Log(Crop(RenderLoggingEvent(loggingEvent)),
						((LogMessageWithContext)loggingEvent.MessageObject).Context);
				}
			}
			else if (loggingEvent.Level <= Level.Warn)
			{
				if (!(loggingEvent.MessageObject is LogMessageWithContext))
				{
					Debug.LogWarning(Crop(RenderLoggingEvent(loggingEvent)));
				}
				else
				{
					Debug.LogWarning(Crop(RenderLoggingEvent(loggingEvent)),
						((LogMessageWithContext)loggingEvent.MessageObject).Context);
				}
			}
			else if (loggingEvent.Level <= Level.Log4Net_Debug)
			{
				if (!(loggingEvent.MessageObject is LogMessageWithContext))
				{
					Debug.LogError(Crop(RenderLoggingEvent(loggingEvent)));
				}
				else
				{
					Debug.LogError(Crop(RenderLoggingEvent(loggingEvent)),
						((LogMessageWithContext)loggingEvent.MessageObject).Context);
				}
			}
		}
	}
}
