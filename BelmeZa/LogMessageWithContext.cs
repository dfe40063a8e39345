namespace BelmeZa
{
    /// <summary>
    /// A log message with the engine object it is about; the appender hands the context on to the
    /// console, and the layout renders the message through ToString.
    /// </summary>
    public class LogMessageWithContext
    {
        private readonly object mMessage;
        private readonly UnityEngine.Object mContext;

        public LogMessageWithContext(object aMessage, UnityEngine.Object aContext)
        {
            mMessage = aMessage;
            mContext = aContext;
        }

        public UnityEngine.Object Context { get { return mContext; } }

        public override string ToString()
        {
            return mMessage == null ? string.Empty : mMessage.ToString();
        }
    }
}
