using System.Collections.Generic;
using System.Threading;
using System.IO.Ports;
using CommonForms;

namespace FlashChipLib
{
    class PacketHandler
    {
        /// <summary>
        /// Members after PING count up by one, so DOWNLOAD is 0x21 through VERIFY_CRC at 0x26, and
        /// RET_UNKNOWN_CMD is 0x41 through RET_FLASH_FAIL at 0x44. These bytes go on the wire, so
        /// inserting a member shifts every later code.
        /// </summary>
        public enum Commands { PING = 0x20,
                                DOWNLOAD,
                                RUN,
                                GET_STATUS,
                                SEND_DATA,
                                RESET,
                                VERIFY_CRC,
                                RET_SUCCESS = 0x40,
                                RET_UNKNOWN_CMD,
                                RET_INVALID_CMD,
                                RET_INVALID_ADDR,
                                RET_FLASH_FAIL,
                                ACK = 0xCC,
                                NAK = 0x33,
                                SYNC = 0x55,
                                };

        /// <summary>
        /// Used as a count of 1 ms sleep passes, not a measured time, so the real wait can run
        /// longer.
        /// </summary>
        const int WAIT_TIME_MILLISECONDS = 2000;

        /// <summary>
        /// Subscribers are attached straight to the internal log writer.
        /// </summary>
        public event CommonForms.LogRequestor.LogEventHandler LogHandler
        {
            add
            {
                myLog.WriteEvent += value;
            }
            remove
            {
                myLog.WriteEvent -= value;
            }
        }

        private SerialPort port;
        private Thread msgPacketThread;
        private ManualResetEvent msgEvent = new ManualResetEvent(false);
        enum BusState { IDLE, TX_PENDING, RX_PENDING, CLOSED, ERROR };
        BusState myState;
        bool myEnabled;
        Queue<SendData> myTxQueue;
        Queue<byte[]> myRxQueue;
        CommonForms.LogRequestor myLog;
        int errorCount;
        

        /// <summary>
        /// Only the settings are copied; this is a new port, opened later in Enable.
        /// </summary>
        public PacketHandler(OzModbusLib.ModbusSerialDriver thePort)
        {
            port = new SerialPort();
            port.Handshake = thePort.Handshake;
            port.StopBits = thePort.StopBits;
            port.Parity = thePort.Parity;
            port.PortName = thePort.PortName;
            port.BaudRate = thePort.BaudRate;
            port.DataBits = thePort.DataBits;

            myState = BusState.CLOSED;

            myTxQueue = new Queue<SendData>();
            myRxQueue = new Queue<byte[]>();
            myLog = new LogRequestor();
            myEnabled = false;
            
        }
        ~PacketHandler()
        {

        }

        public bool Enable()
        {
            try
            {
                port.Open();
            }
            catch (System.Exception)
            {
                // A port that cannot be opened is reported as not open below.
            }
            if (port == null || !port.IsOpen)
            {
                myEnabled = false;
                return false;
            }
            else
            {
                // Queues and the error count are reset before the thread starts so nothing from an
                // earlier session is delivered.
                myEnabled = true;
                myTxQueue.Clear();
                myRxQueue.Clear();
                errorCount = 0;
                myState = BusState.IDLE;

                msgPacketThread = new Thread(MsgThread);
                msgPacketThread.Name = "PacketHandler.ReceiveThread";
                // A foreground thread keeps the process alive until Disable aborts it.
                msgPacketThread.IsBackground = false;
                msgPacketThread.Start();

                return true;
            }
        }

        public void Disable()
        {
            // Cleared first so no new messages are queued while the thread is stopped and the port
            // closed.
            myEnabled = false;
            myTxQueue.Clear();
            myRxQueue.Clear();

            myState = BusState.CLOSED;

            if (msgPacketThread != null)
                msgPacketThread.Abort();

            port.Close();
            myLog.Write(new DebugLog.LogMsg(DebugLogLevel.Warring, "Packet Handler Error Count: " + errorCount.ToString("X")));
        }

        //sends sync command
        public bool SyncTarget()
        {
            // Sync must succeed before the ping, and true is returned only when both get an ACK.
            if (SendSync() != 0)
            {
                return false;
            }
            else
            {
                //ping the target
                byte[] data;
                data = new byte[1] { (byte)Commands.PING };
                if (SendCommand(data) != 0)
                {
                    return false;
                }
            }
            return true;
        }

        //Think of this as your wrapper function - send command to bootloader, error check, and get return data
        public int SendCommand(byte[] cmdData)
        {
            // Returns 0 on success, -1 when the command is not acknowledged, and -2 when the
            // status reply is missing or not RET_SUCCESS.
            SendData sendData;
            int retError = 0;

            sendData = new SendData();
            sendData.data = cmdData;
            sendData.needsResponse = true;

            if (SendPacket(sendData) != 0)
            {
                return -1;
            }

            // cmdData is non-empty here, because SendPacket rejects an empty array. No GET_STATUS
            // follows RUN or RESET; the ACK alone counts as success.
            if (cmdData[0] == (byte)Commands.RUN || cmdData[0] == (byte)Commands.RESET)
            {
                return 0;
            }

            //Get Status Data
            byte[] ackPacket = null;
            sendData = new SendData();
            sendData.data = new byte[] { (byte)Commands.GET_STATUS };
            sendData.needsResponse = true;
            // needsData keeps the thread receiving after the ACK, so the Rx queue gets the ACK and
            // then the status packet. SendPacket consumes the ACK and the read below gets the
            // status packet.
            sendData.needsData = true;
            SendPacket(sendData);

            // With framing stripped, the first payload byte is the RET_ code.
            if ((GetRcvdMessage(ref ackPacket)) && (ackPacket[0] == (byte)Commands.RET_SUCCESS))
            {
                retError = 0;
            }
            else
            {
                retError = -2;  //Got our ACK packet but the data received from the target wasn't success
            }
            return retError;
        }

        //Send Sync - the bootloader locks onto the SYNC bytes and answers with an ACK
        private int SendSync()
        {
            if (myEnabled)
            {
                SendData sendData = new SendData();
                // Sent raw, without length or checksum, and answered by a bare ACK.
                sendData.data = new byte[2] { (byte)Commands.SYNC, (byte)Commands.SYNC };
                sendData.needsResponse = true;
                QueueSendMessage(sendData);
            }
            else
            {
                return -1;
            }

            int t = WAIT_TIME_MILLISECONDS;
            while (((myState == BusState.TX_PENDING) || (myState == BusState.RX_PENDING)) && (t-- > 0))
            {
                Thread.Sleep(1);
            }

            byte[] ackPacket = null;
            if (!GetRcvdMessage(ref ackPacket))
            {
                return -1;
            }

            return CheckAck(ackPacket);
        }

        int AckPacket()
        {
            if (myEnabled)
            {
                SendData sendData = new SendData();
                sendData.data = new byte[1] { (byte)Commands.ACK };
                // The thread goes back to IDLE right after writing this byte and reads nothing.
                sendData.needsResponse = false;

                QueueSendMessage(sendData);
            }
            else
            {
                return -1;
            }
            return 0;
        }
        int NakPacket()
        {
            if (myEnabled)
            {
                SendData sendData = new SendData();
                sendData.data = new byte[1] { (byte)Commands.NAK };
                sendData.needsResponse = false;

                QueueSendMessage(sendData);
            }
            else
            {
                return -1;
            }
            
            return 0;
        }

        // A simple ack checker - just wait for the ACK from either the target
        int CheckAck(byte[] data)
        {
            // Null or empty counts as no ACK.
            if (data == null || data.Length == 0)
                return -1;

            if (data[0] != (byte)Commands.ACK)
            {
                myLog.Write(new DebugLog.LogMsg(DebugLogLevel.ErrorLevel4, "PacketHandler.GetAck: data is not ACK: " + data[0].ToString("X")));
                return -1;
            }
            return 0;
        }

        int SendPacket(SendData packet)
        {
            if ((packet.data == null) || (packet.data.Length == 0))
            {
                return -1;
            }
            // SendData is a struct, so this is a copy and packet.data still holds the payload the
            // loop below reads. If SendData were a class, the payload would be overwritten before
            // it is copied.
            SendData outPacket = packet;
            outPacket.data = new byte[packet.data.Length + 2];

            // The frame is length, checksum, payload, and the length counts every byte. PING
            // becomes { 0x03, 0x20, 0x20 }. The length must fit one byte, so payloads are at most
            // 253 bytes.
            outPacket.data[0] = (byte)outPacket.data.Length;
            outPacket.data[1] = GetCheckSum(packet.data);

            int index = 2;
            for (int i = 0; i < packet.data.Length; i++)
            {
                outPacket.data[index] = packet.data[i];
                index++;
            }

            QueueSendMessage(outPacket);

            //Return true if you're not waiting for a response
            if (outPacket.needsResponse == false)
                return 0;

            // QueueSendMessage has already waited for the thread, so this normally ends at once.
            int t = WAIT_TIME_MILLISECONDS;
            while (((myState == BusState.TX_PENDING) || (myState == BusState.RX_PENDING)) && (t-- > 0))
            {
                Thread.Sleep(1);
            }

            //Get ACK
            byte[] ackPacket = null;
            if (!GetRcvdMessage(ref ackPacket))
            {
                return -1;
            }

            return CheckAck(ackPacket);
        }

        //Checksum calculator (sum of all values in array)
        byte GetCheckSum(byte[] pucData)
        {
            // The sum wraps modulo 256; { 0x23, 0xF0 } gives 0x13.
            byte ucCheckSum = 0;
            for (int i = 0; i < pucData.Length; i++)
            {
                ucCheckSum += pucData[i];
            }
            return ucCheckSum;
        }

        /// <summary>
        /// Blocks with no timeout of its own until the thread leaves TX_PENDING and RX_PENDING. The
        /// thread's receive timeout ends the wait by setting ERROR, which is reported as false.
        /// </summary>
        bool QueueSendMessage(SendData data)
        {
            try
            {
                if (myEnabled)
                {
                    myTxQueue.Enqueue(data);
                    // The state is set before the event is signalled so the thread sees TX_PENDING
                    // when it wakes.
                    myState = BusState.TX_PENDING;
                    msgEvent.Set();

                    
                    while ((myState == BusState.TX_PENDING) || (myState == BusState.RX_PENDING))
                    {
                        Thread.Sleep(1);
                    }
                }
            }
            catch
            {
                return false;
            }

            if (myState == BusState.ERROR)
                return false;
            else
                return true;
        }

        bool GetRcvdMessage(ref byte[] data)
        {
            data = null;
            if (myRxQueue.Count > 0)
            {
                byte[] packet = myRxQueue.Dequeue();
                if (packet == null || packet.Length == 0)
                    return false;

                // Only the first byte is kept at this point, so on ACK or NAK the caller sees that
                // byte.
                data = new byte[1];
                data[0] = packet[0];

                //If we're acked we're done here
                if (packet[0] == (byte)Commands.ACK)
                    return true;
                else if (packet[0] == (byte)Commands.NAK)
                    return false;

                // Incoming frames use the outgoing layout, and the length counts the whole frame.
                // { 0x04, 0x41, 0x40, 0x01 } yields { 0x40, 0x01 }.
                int dataLength = data[0];
                // A length below 2 leaves no room for the length and checksum bytes, so it is no frame.
                if (packet.Length != dataLength || dataLength < 2)
                {
                    return false;
                }
                data = new byte[dataLength - 2];
                int j = 0;
                int i = 2;
                while (j < data.Length)
                {
                    data[j] = packet[i];
                    j++;
                    i++;
                }
                //Check to see if the checksum is valid
                byte checkSum = GetCheckSum(data);
                if (packet[1] != checkSum) //validate checksum 
                    return false;

                //Send ACK
                if (AckPacket() != 0)
                    return false;
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only this thread touches the port; callers queue messages and wait on myState.
        /// </summary>
        void MsgThread()
        {
            SendData data = new SendData();
            int retryCount = 0;
            byte[] rdData = new byte[0];
            List<byte> rawMsg = new List<byte>();

            data.needsData = false;

            // IsAlive is always true from inside this thread, so the loop ends only when Disable
            // aborts it.
            do
            {
                //send message - it'll test the state to see what it needs to do
                if (myState == BusState.TX_PENDING && myTxQueue.Count >0)
                {
                    data = myTxQueue.Dequeue();
                    try
                    {
                        port.Write(data.data, 0, data.data.Length);

                        if (data.needsResponse)
                            myState = BusState.RX_PENDING;
                        else
                            myState = BusState.IDLE;
                    }
                    catch (System.Exception)
                    {
                        // A port that fails or is gone ends the exchange as an error, so the
                        // waiting caller is released and the thread lives on.
                        errorCount++;
                        myState = BusState.ERROR;
                    }
                }

                //receive messages
                while (myState == BusState.RX_PENDING)
                {
                    //read available bytes
                    if (Read(ref rdData))
                    {
                        foreach (byte b in rdData)
                        {
                            rawMsg.Add(b);
                        }
                    }

                    // Works on the buffer built up over several passes, since a frame can arrive
                    // in pieces.
                    if (ProcessData(rawMsg, ref rdData))
                    {
                        //check if our data is an ACK if it is, don't process.  Also, if the data is garbage, don't try to process.
                        if ((rdData.Length != 1) || (rdData[0] != 0))
                        {
                            // A lone 0x00 never reaches the queue, though it is still removed from
                            // the buffer below.
                            myRxQueue.Enqueue(rdData);
                            // For GET_STATUS the first item is the ACK; needsData is cleared so
                            // the status packet that follows ends the wait.
                            if (data.needsData == false)  //didn't need data, so our state goes IDLE
                            {
                                myState = BusState.IDLE;
                            }
                            else	//we needed data, so we'll wait for the data that the target is going to send us
                            {
                                data.needsData = false;
                            }
                        }

                        //set up for next transmission    
                        rawMsg.RemoveRange(0, rdData.Length);   // if all that data was good, take it out of our buffer and move on.
                        // A complete item restarts the timeout count.
                        retryCount = 0;

                    }
                    else //we don't have all our data yet - wait for the next pass
                    {
                        // After WAIT_TIME_MILLISECONDS passes with no complete item, the partial
                        // buffer is dropped and ERROR releases the waiting caller.
                        if (retryCount++ >= WAIT_TIME_MILLISECONDS)  //arbitrary timeout check
                        {
                            rawMsg.Clear(); //clear our message
                            errorCount++;
                            myState = BusState.ERROR;  // we hit our timeout value waiting on a response
                            retryCount = 0;
                        }
                        else
                        {
                       
                            Thread.Sleep(1);  //cheap wait for next data if we're not going anywhere.
                        }
                    }
                }   
                
                
                // Sleeps until QueueSendMessage signals new work.
                msgEvent.WaitOne();
                msgEvent.Reset();
            }
            while (msgPacketThread.IsAlive);

            msgPacketThread.Abort();
        }
        

        /// <summmary>
        /// You only need to know if there's anything from the buffer.  However, that kind of is subjective - the receptions come in bytes,
        /// so if data hasn't caught up to the end of your message / the start of your message, it's not done reading out
        /// So Read is designed to read any buffer and hand back anything when it finds something - just don't forget to save it
        /// </summmary>
        bool Read(ref byte[] data)
        {
            // Drains whatever is buffered now. When nothing is read, data is left as it was and
            // false is returned; a port that fails or is gone reads as nothing, so the receive
            // timeout ends the exchange.
            bool retVal = false;
            List<byte> readData = new List<byte>();

            try
            {
                while (port.BytesToRead > 0)
                {
                    readData.Add((byte)port.ReadByte());
                    retVal = true;
                }
            }
            catch (System.Exception)
            {
                retVal = false;
            }
            if (retVal)
            {
                data = readData.ToArray();
            }

            return retVal;
        }

        /// <summmary>
        /// Extracts a single ACK/NAK byte or a complete length-prefixed packet from the raw buffer
        /// </summmary>
        bool ProcessData(List<byte> rawMsg, ref byte[] outData)
        {
            if (rawMsg == null || rawMsg.Count == 0)
            {
                return false;
            }

            // A leading 0xCC, 0x33 or 0x00 is always taken as a one-byte item, before any length
            // is read.
            if (rawMsg[0] == (byte)Commands.ACK || rawMsg[0] == (byte)Commands.NAK || rawMsg[0] == 0x00)
            {
                outData = new byte[1];
                outData[0] = rawMsg[0];
                return true;
            }
            int size = rawMsg[0];
            // A frame is returned only once all size bytes are buffered; bytes after it stay for
            // the next call.
            if (rawMsg.Count >= size)
            {
                outData = new byte[size];
                for (int i = 0; i < size; i++)
                {
                    outData[i] = rawMsg[i];
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// needsResponse makes the thread wait for a reply; needsData makes it wait for a second
        /// item after the first.
        /// </summary>
        struct SendData
        {
            public byte[] data;
            public bool needsResponse;
            public bool needsData;

        }
    }
}
