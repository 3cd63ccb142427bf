/*
 * Wraps a pair of protocol callbacks so one object can pass on send and parse requests, and
 * defines the event arguments those requests carry. The arguments hold a request or response kind,
 * a target id, a 16-bit address and 16-bit data.
 */
using System;

namespace ProductionTest
{
    public class ProtocolRequester
    {
        public ProtocolRequester(ProtocolEventHandler sendCb, ProtocolEventHandler parseCb)
        {
            mySendDelegate = sendCb;
            myParseDelegate = parseCb;
        }
        /// <summary>
        /// Calls the send callback with a null sender and returns whatever it returns. With no
        /// callback it returns null, which a caller cannot tell apart from a callback that itself
        /// returned null.
        /// </summary>
        public object RequestToSend(TargetEventArgs e)
        {
            if (mySendDelegate != null)
                return mySendDelegate(null, e);

            return null;
        }
        /// <summary>
        /// Same rule as RequestToSend, but with the parse callback.
        /// </summary>
        public object RequestToParse(TargetEventArgs e)
        {
            if (myParseDelegate != null)
                return myParseDelegate(null, e);

            return null;
        }

        private ProtocolEventHandler mySendDelegate;
        private ProtocolEventHandler myParseDelegate;
    }

    public class TargetEventArgs : EventArgs
    {
        public enum EventTypes { READ_REQUEST, WRITE_REQUEST, RESPONSE };

        /// <summary>
        /// All four values are fixed here and exposed read-only, so one instance can be handed to
        /// several callbacks without any of them changing it.
        /// </summary>
        public TargetEventArgs(EventTypes type, int targetId, ushort address, ushort data)
        {
            myType = type;
            myTarget = targetId;
            myAddress = address;
            myData = data;
        }
        public EventTypes Type
        {
            get { return myType; }
        }
        public int TargetId
        {
            get { return myTarget; }
        }
        public ushort Address
        {
            get { return myAddress; }
        }
        public ushort Data
        {
            get { return myData; }
        }

        private readonly int myTarget;
        private readonly ushort myAddress;
        private readonly ushort myData;
        private readonly EventTypes myType;
    }
}
