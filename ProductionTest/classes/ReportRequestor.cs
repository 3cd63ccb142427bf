/*
 * Relays a write request to every subscriber of WriteEvent, with the test operator as the sender
 * and null event arguments; Write does nothing while nobody has subscribed.
 */
using System;

namespace ProductionTest.classes
{
    public class ReportRequestor
    {
        public delegate void EventHandler(object sender, EventArgs e);
        private EventHandler WriteHandlerDelegate;

        public ReportRequestor()
        {
            WriteHandlerDelegate = null;
        }

        public event EventHandler WriteEvent
        {
            add { WriteHandlerDelegate += value; }
            remove { WriteHandlerDelegate -= value; }
        }

        public void Write(TestOperator theOp)
        {
            if (WriteHandlerDelegate != null)
                WriteHandlerDelegate(theOp, null);
        }
    }
}
