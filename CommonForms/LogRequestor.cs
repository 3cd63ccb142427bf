using System;

namespace CommonForms
{
    /// <summary>
    /// Lets a library hand log messages to whoever subscribes to WriteEvent.
    /// </summary>
    public class LogRequestor
    {
        public delegate void LogEventHandler(object sender, EventArgs e);

        /// <summary>Raised by Write with the DebugLog.LogMsg as sender.</summary>
        public event LogEventHandler WriteEvent;

        public LogRequestor()
        {
        }

        public void Write(DebugLog.LogMsg msg)
        {
            LogEventHandler handler = WriteEvent;
            if (handler != null)
                handler(msg, EventArgs.Empty);
        }
    }
}
