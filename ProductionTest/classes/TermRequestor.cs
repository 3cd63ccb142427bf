/*
 * Relays a message string to WriteEvent subscribers, with the string as the event's sender and
 * null event arguments; Write does nothing while nobody has subscribed.
 */
using System;


namespace ProductionTest.classes
{
    public class TermRequestor
    {
        public delegate void EventHandler(object sender, EventArgs e);
        private EventHandler WriteHandlerDelegate;

        public TermRequestor()
        {
            WriteHandlerDelegate = null;
        }

        public event EventHandler WriteEvent
        {
            add { WriteHandlerDelegate += value; }
            remove { WriteHandlerDelegate -= value; }
        }

        public void Write(string msg)
        {
            if (WriteHandlerDelegate != null)
                WriteHandlerDelegate(msg, null);
        }
    }
}
