// STAND-IN: this is not the real OzCanDriverLib CAN adapter driver. It opens no hardware. It offers
// one simulated CAN channel, and on that bus a simulated IO tester node (device 1) that keeps a
// register map: WRITE frames change it, READ frames are answered with a RESPONSE frame. Frame layout
// as in ProductionTest.TesterProtocolMessage: 11-bit id = destination (bits 0-5), type (bits 6-8),
// priority (bits 9-10); payload [source, regHi, regLo(, valHi, valLo)].
using System;
using System.Collections.Generic;
using System.Threading;
using EnumExtensions;

namespace OzCanDriverLib
{
    public enum OzCanBitRate
    {
        [EnumDescription("1 Mbit/s")]
        _1M = 0,
        [EnumDescription("2 Mbit/s")]
        _2M = 1,
        [EnumDescription("500 kbit/s")]
        _500K = 2
    }

    public enum OzCanIdFormat
    {
        Standard
    }

    /// <summary>
    /// Result of a driver call; ToString gives the error text.
    /// </summary>
    public class OzCanErrors
    {
        private readonly string myError;

        internal OzCanErrors(string error)
        {
            myError = error;
        }

        public bool ErrorExists
        {
            get { return myError != null; }
        }

        public override string ToString()
        {
            return myError ?? "No error.";
        }
    }

    /// <summary>
    /// One channel found by FindAllDevices.
    /// </summary>
    public class OzCanChanDesc
    {
        public string devName;
        public string devType;
    }

    /// <summary>
    /// One CAN frame.
    /// </summary>
    public class CanDriverMessage
    {
        public uint id;
        public int length;
        public OzCanIdFormat msgIdFormat;
        public byte[] data;
    }

    /// <summary>
    /// Driver for the simulated channel. DataReceived is raised on a thread-pool thread after a frame
    /// arrives; the handler reads frames with Get until it reports an error (queue empty).
    /// </summary>
    public class CanDriver
    {
        public delegate void EventHandler(object sender, EventArgs e);

        public event EventHandler DataReceived;

        private const string SimDevName = "Simulated CAN channel 1";
        private const string SimDevType = "Simulated";

        private readonly Queue<CanDriverMessage> myRxQueue = new Queue<CanDriverMessage>();
        private readonly object myEventLock = new object();
        private volatile bool myIsOpen;

        private CanDriver()
        {
        }

        public static List<OzCanChanDesc> FindAllDevices(string appName)
        {
            List<OzCanChanDesc> devs = new List<OzCanChanDesc>();
            devs.Add(new OzCanChanDesc { devName = SimDevName, devType = SimDevType });
            return devs;
        }

        /// <summary>
        /// Null when the device type is not known.
        /// </summary>
        public static CanDriver GetDriver(string devType, string appName)
        {
            return devType == SimDevType ? new CanDriver() : null;
        }

        public bool IsOpen
        {
            get { return myIsOpen; }
        }

        public OzCanErrors Init(string devName, OzCanBitRate bitRate)
        {
            if (devName != SimDevName)
                return new OzCanErrors("CAN device not found: " + devName);
            if (!Enum.IsDefined(typeof(OzCanBitRate), bitRate))
                return new OzCanErrors("Invalid CAN bit rate: " + (int)bitRate);

            lock (myRxQueue)
            {
                myRxQueue.Clear();
            }
            myIsOpen = true;
            return new OzCanErrors(null);
        }

        public void Close()
        {
            myIsOpen = false;
            lock (myRxQueue)
            {
                myRxQueue.Clear();
            }
        }

        /// <summary>
        /// Puts the frame on the bus; a reply from the IO tester is queued for Get.
        /// </summary>
        public OzCanErrors Send(CanDriverMessage msg)
        {
            if (!myIsOpen)
                return new OzCanErrors("CAN channel not open.");
            if (msg.data == null || msg.length < 0 || msg.length > 8 || msg.length > msg.data.Length || msg.id > 0x7FF)
                return new OzCanErrors("Invalid CAN frame.");

            CanDriverMessage reply = IoTesterNode.Receive(msg);
            if (reply != null)
            {
                lock (myRxQueue)
                {
                    myRxQueue.Enqueue(reply);
                }
                ThreadPool.QueueUserWorkItem(RaiseDataReceived);
            }
            return new OzCanErrors(null);
        }

        /// <summary>
        /// Takes the oldest received frame; an error when the channel is closed or nothing is waiting.
        /// </summary>
        public OzCanErrors Get(out CanDriverMessage msg)
        {
            msg = null;
            if (!myIsOpen)
                return new OzCanErrors("CAN channel not open.");
            lock (myRxQueue)
            {
                if (myRxQueue.Count == 0)
                    return new OzCanErrors("CAN receive queue empty.");
                msg = myRxQueue.Dequeue();
            }
            return new OzCanErrors(null);
        }

        private void RaiseDataReceived(object state)
        {
            // One handler at a time, so frames are read in the order they arrived.
            lock (myEventLock)
            {
                EventHandler handler = DataReceived;
                if (handler != null && myIsOpen)
                    handler(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// The simulated IO tester on the bus. Its registers start at 0 and outlive driver instances,
    /// like a powered board when the adapter is reopened.
    /// </summary>
    internal static class IoTesterNode
    {
        private const uint OwnId = 1;
        private const uint TypeRead = 0;
        private const uint TypeWrite = 1;
        private const uint TypeResponse = 2;
        private const uint PriorityNormal = 3;

        private static readonly Dictionary<ushort, ushort> registers = new Dictionary<ushort, ushort>();

        /// <summary>
        /// Handles a frame seen on the bus; returns the RESPONSE to a READ, else null.
        /// </summary>
        public static CanDriverMessage Receive(CanDriverMessage frame)
        {
            uint dest = frame.id & 0x3F;
            uint type = (frame.id >> 6) & 0x07;
            if (dest != OwnId || frame.length < 3)
                return null;

            byte source = frame.data[0];
            ushort reg = (ushort)((frame.data[1] << 8) | frame.data[2]);
            lock (registers)
            {
                if (type == TypeWrite && frame.length >= 5)
                {
                    registers[reg] = (ushort)((frame.data[3] << 8) | frame.data[4]);
                }
                else if (type == TypeRead)
                {
                    ushort val;
                    registers.TryGetValue(reg, out val);
                    CanDriverMessage reply = new CanDriverMessage();
                    reply.id = (source & 0x3Fu) | (TypeResponse << 6) | (PriorityNormal << 9);
                    reply.msgIdFormat = OzCanIdFormat.Standard;
                    reply.data = new byte[] { (byte)OwnId, frame.data[1], frame.data[2], (byte)(val >> 8), (byte)(val & 0xFF) };
                    reply.length = reply.data.Length;
                    return reply;
                }
            }
            return null;
        }
    }
}
