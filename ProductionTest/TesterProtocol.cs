using System;
using System.Linq;

namespace ProductionTest
{
    /// <summary>
    /// This delegate describes the expected methods available
    /// to the protocol encoder for communications.
    /// </summary>
    /// <param name="sender">Requesting operator identification, could be a communcitions object.</param>
    /// <param name="e">Target Event Arguments, ie. data to be passed as part of the message.</param>
    /// <returns>The TargetEventArgs returned from the protocol.</returns>
    public delegate Object ProtocolEventHandler(
        Object sender,
        TargetEventArgs e);

    /// <summary>
    /// Describes the signature of the send event handler to facilitate a method to send a
    /// targeted message.
    /// </summary>
    /// <param name="sender">The requesting object.</param>
    /// <param name="e">Any event data arguments.</param>
    public delegate void SendEventHandler(
        Object sender,
        EventArgs e);

    /// <summary>
    /// Values must fit in 6 bits, because Id masks the destination with 0x3F; BROADCAST uses the
    /// highest value.
    /// </summary>
    public enum TestDevices
    {
        [EnumExtensions.EnumDescription("PC (this app)")]
        PC_TEST_GUI = 0,        /*Reserved address/port for the PC*/
        [EnumExtensions.EnumDescription("IO Board")]
        IO_TESTER = 1,          /*Reserved address/port for IO Board*/
        [EnumExtensions.EnumDescription("DUT 1")]
        DUT_1 = 2,              /*Device Under Test 1 (CAN)*/
        [EnumExtensions.EnumDescription("DUT 2")]
        DUT_2,                  /*Device Under Test 2 (CAN)*/
        [EnumExtensions.EnumDescription("DUT 3")]
        DUT_3,                  /*Device Under Test 3 (CAN)*/
        [EnumExtensions.EnumDescription("Temp Chamber")]
        TEMP_CHAMBER    = 32,   /*Device is the temp. chamber device (RS232 PORT 2)*/
        [EnumExtensions.EnumDescription("Temp Probe")]
        TEMP_PROBE      = 48,   /*Device is the temp probe device (RS232 Port 1)*/
        [EnumExtensions.EnumDescription("Broadcast")]
        BROADCAST       = 0x3F, /*Device requests to broadcast messages to all devices.*/
        [EnumExtensions.EnumDescription("None")]
        NULL            = 0xFF  /*No device: outside the 6-bit device address range.*/
    };
    /// <summary>
    /// This static object will provide all of the capabilities needed to format target
    /// messages in order to make them gereralized to the target.
    /// </summary>
    public static class TesterProtocol
    {
        /// <summary>
        /// Given an Addr and data, provide a write message.
        /// </summary>
        public static int WriteReg( 
            TestDevices dest,
            UInt32 addr,
            UInt32 data,
            out TesterProtocolMessage regMsg)
        {
            // The status is always 0; the built message is the only result.
            int status = 0;

            regMsg = new TesterProtocolMessage();

            regMsg.Type = TesterProtocolMessage.MsgType.WRITE;
            regMsg.Source = TestDevices.PC_TEST_GUI;
            regMsg.Destination = dest;
            regMsg.Register = addr;
            // Only the low 16 bits of addr and data reach the payload.
            regMsg.Data = data;

            return status;
        }

        /// <summary>
        /// Given an Addr, provide a read message.
        /// </summary>
        public static int ReadReg(
            TestDevices dest,
            UInt32 addr, 
            out TesterProtocolMessage regMsg)
        {
            int status = 0;

            regMsg = new TesterProtocolMessage();

            // A READ payload carries no data, only the source and register.
            regMsg.Type = TesterProtocolMessage.MsgType.READ;
            regMsg.Source = TestDevices.PC_TEST_GUI;
            regMsg.Destination = dest;
            regMsg.Register = addr;

            return status;
        }

        /// <summary>
        /// This is only used by the DUTS to indicate that they are connected, etc. 
        /// No active request from PC is made.
        /// </summary>
        public static int WriteStatus(
            TestDevices dest,
            UInt32 addr,
            UInt32 data, 
            out TesterProtocolMessage regMsg)
        {
            int status = 0;

            regMsg = new TesterProtocolMessage();
          
            regMsg.Type = TesterProtocolMessage.MsgType.STATUS;
            regMsg.Source = TestDevices.PC_TEST_GUI;
            regMsg.Destination = dest;
            regMsg.Register = addr;
            // The status payload reads this value through StatusData, which shares storage with
            // Data.
            regMsg.Data = data;

            return status;
        }

        public static int ParseMessage(
            TesterProtocolMessage newMsg,
            out TargetEventArgs[] parms)
        {
            int status = 0;
            parms = null;

            // Payload is computed on each access, so this builds the array twice.
            if (newMsg.Payload == null ||
                newMsg.Payload.Length == 0)
            {
                return -1;
            }
            //Check first to see if we're a status register version.
            if(newMsg.Type != TesterProtocolMessage.MsgType.STATUS)
            {
                // Register and data are narrowed to 16 bits, matching the payload width.
                TargetEventArgs parm1 = new TargetEventArgs(
                    TargetEventArgs.EventTypes.RESPONSE,
                    (int)newMsg.Source,
                    (UInt16)newMsg.Register,
                    (UInt16)newMsg.Data);

                parms = new TargetEventArgs[1];
                parms[0] = parm1;
            }
            else if ( newMsg.Source != TestDevices.PC_TEST_GUI)
            {
                // A status from a device other than the PC yields an empty array with status 0.
                parms = new TargetEventArgs[0];
            }
            else 
            {
                // A status whose source is the PC returns -1, and parms stays null.
                status = -1;
            }

            return status;
        }
    }
}
