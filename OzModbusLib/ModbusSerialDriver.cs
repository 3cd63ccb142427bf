using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;

namespace OzModbusLib
{
    /// <summary>
    /// Owns one SerialPort for its whole life and wraps it with Modbus request/reply transfers that
    /// wait and retry.
    /// </summary>
    public class ModbusSerialDriver
    {
        #region Enumerations
        public enum PortStatus
        {
            [EnumExtensions.EnumDescription("Not Connected")]
            NOT_CONNECTED,  // Not Connected

            [EnumExtensions.EnumDescription("Connection Established")]
            CONNECTION_ESTABLISHED  // Connection Established
        };
        #endregion
        /************************** DATA MEMBERS **************************/
        #region Data Members

        private SerialPort myPort;  // The port that we are using
        /// <summary>
        /// Only OpenPort and a ClosePort that succeeds change this, so it can lag behind IsOpen if
        /// the port drops on its own.
        /// </summary>
        private PortStatus myStatus;    // Status of the port

        /// <summary>
        /// Counted in loop passes of roughly one millisecond each plus read time, so the real wait
        /// is at least this long and often longer.
        /// </summary>
        private uint xferTimeoutMS; // Timeout on a message transfer - how long to wait for a reply    
        /// <summary>
        /// Counts retries after the first send, so the default of 2 allows up to 3 sends in all.
        /// </summary>
        private uint xferRetryCnt;  // Number of retries - how many times to try the message before giving up

        #endregion Data Members
        /************************** FUNCTION DEFINITIONS **************************/
        #region Public Methods

        /*
         * ModbusSerialDriver
         * PARAMS: None
         * RETURNS: None
         * NOTES: Constructor - sets the initial port state and some defaults
         */
        public ModbusSerialDriver()
        {
            // Set the port to its initial state
            this.myStatus = PortStatus.NOT_CONNECTED;

            // Init the port with some defaults
            this.myPort = new SerialPort();

            // Set the timeout and transfer retry count
            this.xferTimeoutMS = 500;
            // With these defaults a silent device holds Transfer for at least about 1.5 seconds
            // before it returns false.
            this.xferRetryCnt = 2;
        }

        /*
         * openPort
         * PARAMS:  IN  port        - The name of the port we will vbe using (e.g. COM1)
         *          IN  baudRate    - The baud rate to use with the port    
         *          IN  parity      - The parity to use
         *          IN  dataBits    - The data bits to use
         *          IN  stopBits    - The stop bits to use
         *          IN  handshake   - The handshake value to use
         * RETURNS: bool            - True   - Successfully opened the port
         *                          - False  - Could not open the port
         * NOTES: Opens the desired port based on the params passed in.  Also sets the status accordingly
         */
        public bool OpenPort(String port, int baudRate, Parity parity,
                                int dataBits, StopBits stopBits, Handshake handshake)
        {
            // An open port is left as it is and the new settings are ignored, so close it first to
            // change them.
            if (myPort.IsOpen)
            {
                return true;
            }

            try
            {
                // Setup the port; a setting the port rejects is a problem opening it, as below
                myPort.PortName = port;
                myPort.BaudRate = baudRate;
                myPort.Parity = parity;
                myPort.DataBits = dataBits;
                myPort.StopBits = stopBits;
                myPort.Handshake = handshake;

                // Set some timeouts on the read and writes of the port
                myPort.ReadTimeout = 500;
                // These timeouts apply to single port reads and writes, not to the whole reply wait,
                // which xferTimeoutMS governs.
                myPort.WriteTimeout = 500;

                // Actually open the port
                myPort.Open();

                // Clear the buffers
                myPort.DiscardInBuffer();
                // Throws away stale bytes so the first reply parse does not begin partway through
                // an old frame.
                myPort.DiscardOutBuffer();
            }
            catch (Exception)
            {
                // An exception was thrown, signifying a problem with opening the port
                return false;
            }

            // Set the status to its connected state and return true for ok
            myStatus = PortStatus.CONNECTION_ESTABLISHED;

            return true;
        }

        /*
         * ClosePort
         * PARAMS: None
         * RETURNS: bool    - true: Closed the port without any errors
         *                  - false: Port was not open or there were errors closing the port
         * NOTES: Closes the port and clears the buffers for both in and out streams
         */
        public bool ClosePort()
        {
            bool Ret = true;    // The return value

            if (myPort.IsOpen)
            {
                try
                {
                    // Clean up the port buffers and close the port
                    myPort.DiscardInBuffer();
                    myPort.DiscardOutBuffer();
                    myPort.Close();

                    // Set the status for the port as not connected
                    myStatus = PortStatus.NOT_CONNECTED;
                }
                catch
                {
                    Ret = false;    // Had problems closing the port
                }
            }

            // Also true when the port was already closed; false only when a close step threw.
            return Ret;     // Return ok
        }

        /*
         * Transfer
         * PARAMS:  IN txMsg        - The data you would like to send 
         *          OUT rxData      - Variable to place any response data 
         * RETURNS: bool            - True   - Successfully transfered data, even if no response
         *                          - False  - Could not transfer sata, port error
         * NOTES: Transfers a data message across the serial port.  This function performs the send, checks for a response, and
         *          times out if the message transfer took too long.
         */
        public bool Transfer(OzModbusMsg txMsg, ref OzModbusMsg rxMsg)
        {
            // Cleared first so callers never see a reply left over from an earlier call.
            rxMsg = null;

            // Setup a couple of local vars
            ushort outerCnt = 0;
            int innerCnt = 0;
            bool keepTrying = true;

            byte[] rxData = null;
            List<byte> dataBuffer = new List<byte>();

            // Message was not properly transferred, so loop 
            //  around until we have the max transfer tries
            if (IsOpen)
            {
                // Each pass sends the whole request again; a late reply to an earlier send may
                // then mix into the new buffer.
                while (keepTrying)
                {
                    // Write the data; a write that times out or a port that fails is a port error
                    try
                    {
                        this.Write(txMsg.ByteStream.ToArray());
                    }
                    catch (Exception)
                    {
                        return false;
                    }

                    // Reset the inner counter and the buffer
                    innerCnt = 0;
                    // Starts a new reply buffer for each send so bytes from a timed-out attempt
                    // are not parsed again.
                    dataBuffer.Clear();

                    // Post-increment means a break on the last allowed pass leaves innerCnt at
                    // the limit, while running out leaves it one above.
                    while (innerCnt++ < this.xferTimeoutMS)
                    {
                        // Try to read the response
                        if (this.Read(ref rxData))
                        {
                            // Process what ever data we got,
                            //  we may have only gotten a portion of the total response  
                            foreach (byte myByte in rxData)
                            {
                                // Bytes build up across reads because a reply can come in over
                                // several reads.
                                dataBuffer.Add(myByte);
                            }

                            // Try to process the message
                            if (OzModbusLib.ProtocolModbus.ProcessMessage(dataBuffer, ref rxMsg))
                            {
                                // Process message was successful - break out
                                //  of the wait for response loop
                                break;
                            }
                        }
                        // let you catch a breather
                        Thread.Sleep(1);
                    }

                    // Passing the limit means no full reply was parsed during this attempt.
                    if (innerCnt > this.xferTimeoutMS)
                    {
                        // Did not process (or get a response to our) message
                        if (outerCnt++ >= this.xferRetryCnt)
                        {
                            // With outerCnt starting at 0 this returns after xferRetryCnt + 1
                            // failed attempts.
                            return false;
                        }
                    }
                    else
                    {
                        // Try to decode the response
                        keepTrying = false;

                        // rxMsg holds the device error reply; the caller can read its Status for
                        // the exception code.
                        if ((rxMsg.FunctionCode & FunctionType.EXCEPTION_RESPONSE) == FunctionType.EXCEPTION_RESPONSE)
                        {
                            // Exception response was returned - no point in continuing
                            return false;
                        }
                    }
                }
            }
            else
            {
                // A closed port is a port error: nothing was sent
                return false;
            }

            // Return that we were able to send the message, but maybe not 
            //   receive a response
            return true;
        }
        #endregion Public Methods
        /************************** ACCESSOR METHODS **************************/
        #region Properties

        /*
         * Status
         * PARAMS:  None
         * RETURNS: PortStatus  - Returns the Status attribute from the class
         * NOTES: Get method for the Status
         */
        public PortStatus Status
        {
            get
            {
                return this.myStatus;
            }
        }

        /*
         * PortName
         * PARAMS:  IN  portName    - Name of the port we will get/set
         * RETURNS: 
         * NOTES: Get/Set methods for the port name
         */
        public String PortName
        {
            get
            {
                return this.myPort.PortName;
            }
            set
            {
                // Only able to set if the port is not open
                if (!myPort.IsOpen)
                {
                    if (null != value && value.Length > 0)
                    {
                        this.myPort.PortName = value;
                    }
                }
            }
        }

        /*
         * BaudRate
         * PARAMS:  IN  baud    - Baud rate to use
         * RETURNS:
         * NOTES: Get/Set methods for the Baud Rate
         */
        public int BaudRate
        {
            get
            {
                return this.myPort.BaudRate;
            }
            set
            {
                // Only permit a baud change if the port is not open
                if (!myPort.IsOpen)
                {
                    this.myPort.BaudRate = value;
                }
            }
        }

        /*
         * Parity
         * PARAMS:  IN  parity  - The parity setting to use
         * RETURNS:
         * NOTES: Get/Set methods for the parity
         */
        public Parity Parity
        {
            get
            {
                return this.myPort.Parity;
            }
            set
            {
                // Only permit parity change if the port is not open
                if (!this.myPort.IsOpen)
                {
                    this.myPort.Parity = value;
                }
            }
        }

        /*
         * dataBits
         * PARAMS:  IN  bits    - Num of data bits we will use
         * RETURNS:
         * NOTES: Get/Set methods for the number of data bits
         */
        public int DataBits
        {
            get
            {
                return this.myPort.DataBits;
            }
            set
            {
                // Only permit changes if port is now open
                if (!this.myPort.IsOpen)
                {
                    this.myPort.DataBits = value;
                }
            }
        }

        /*
         * stopBits
         * PARAMS:  IN  bits    -  Num of stop bits we will use
         * RETURNS:
         * NOTES: Get/Set methods for the number of stop bits
         */
        public StopBits StopBits
        {
            get
            {
                return this.myPort.StopBits;
            }
            set
            {
                // Only permit stop bits change if port is not open
                if (!this.myPort.IsOpen)
                {
                    this.myPort.StopBits = value;
                }
            }
        }

        /*
         * handshake
         * PARAMS:  IN  hMode   - Handshake type to use
         * RETURNS:
         * NOTES: Get/Set methods for the handshake (flow control)
         */
        public Handshake Handshake
        {
            get
            {
                return this.myPort.Handshake;
            }
            set
            {
                // Only permit change if the port is not open
                if (!this.myPort.IsOpen)
                {
                    this.myPort.Handshake = value;
                }
            }
        }

        /*
         * isOpen
         * PARAMS:  None
         * RETURNS: bool    - True if open, false if not open
         * NOTES: Get method for the isOpen attribute
         */
        public bool IsOpen
        {
            get
            {
                return myPort.IsOpen;
            }
        }

        /*
         * TransferTimeout
         * PARAMS:  None
         * RETURNS:
         * NOTES: Gets/Sets for the transfer timeout (how long we will wait for commands)
         */
        public uint TransferTimeout
        {
            get
            {
                return this.xferTimeoutMS;
            }
            set
            {
                this.xferTimeoutMS = value;
            }
        }

        /*
         * TransferRetryCount
         * PARAMS:  None
         * RETURNS:
         * NOTES: Gets/Sets for the transfer retry count (how many times we will retry an unsuccessfull transfer
         */
        public uint TransferRetryCount
        {
            get
            {
                return this.xferRetryCnt;
            }
            set
            {
                this.xferRetryCnt = value;
            }
        }
        #endregion
        /************************** LOCAL/PRIVATE METHODS **************************/
        #region Local Methods
        /// <summary>
        /// Writes the specified data out to the serial port
        /// </summary>
        /// <param name="data"></param>
        private void Write(byte[] data)
        {
            // Blocking write, bounded by the port's 500 ms WriteTimeout.
            myPort.Write(data, 0, data.Length);
        }

        /*
         * Read
         * PARAMS:  OUT data    - The data returned
         * RETURNS: bool        - True: successfully read data
         *                      - False: no data
         * NOTES: Reads incoming data from the port
         */
        private bool Read(ref byte[] data)
        {
            bool rtnVal = false;

            // Drains every byte waiting now; data is left untouched when none arrived.
            List<byte> myBuff = new List<byte>();

            // Read until we run out of data; a port that fails or drops gives no more data
            try
            {
                while (myPort.BytesToRead > 0)
                {
                    // Read 1 byte at a time...yuck!
                    myBuff.Add((byte)myPort.ReadByte());
                    rtnVal = true;
                }
            }
            catch (Exception)
            {
            }
            if (rtnVal)
            {
                data = myBuff.ToArray();
            }

            return rtnVal;
        }
        #endregion Private Methods
    }
}
