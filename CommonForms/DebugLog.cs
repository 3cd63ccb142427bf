using System;
using System.Drawing;
using System.Windows.Forms;

namespace CommonForms
{
    /// <summary>
    /// Window listing time-stamped log messages at or above LogLevel. Closing it only hides it.
    /// </summary>
    public class DebugLog : Form
    {
        /// <summary>
        /// One log message, stamped with the time it was made.
        /// </summary>
        public class LogMsg
        {
            public LogMsg(DebugLogLevel level, string message)
            {
                Time = DateTime.Now;
                Level = level;
                Message = message;
            }

            public DateTime Time { get; private set; }
            public DebugLogLevel Level { get; private set; }
            public string Message { get; private set; }

            public override string ToString()
            {
                return Time.ToString("HH:mm:ss.fff") + "  " + Level.ToString() + "  " + Message;
            }
        }

        private ListBox lbLog;

        public DebugLog()
        {
            lbLog = new ListBox();
            lbLog.Dock = DockStyle.Fill;
            lbLog.IntegralHeight = false;
            lbLog.HorizontalScrollbar = true;
            Controls.Add(lbLog);
            Text = "Debug Log";
            ClientSize = new Size(600, 400);
            LogLevel = DebugLogLevel.Any;
            // WriteLine marshals to the thread that made the window, so the handle must exist
            // before anything is written.
            CreateHandle();
        }

        /// <summary>Messages below this level are dropped.</summary>
        public DebugLogLevel LogLevel { get; set; }

        /// <summary>
        /// Adds the message if its level passes LogLevel. Safe to call from any thread; every call
        /// goes through BeginInvoke so messages stay in the order they were written.
        /// </summary>
        public void WriteLine(LogMsg msg)
        {
            if (msg.Level >= LogLevel)
                BeginInvoke(new Action<LogMsg>(AddLine), msg);
        }

        private void AddLine(LogMsg msg)
        {
            lbLog.Items.Add(msg);
            lbLog.TopIndex = lbLog.Items.Count - 1;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The user's close only hides the window so it can be shown again.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
            base.OnFormClosing(e);
        }
    }
}
