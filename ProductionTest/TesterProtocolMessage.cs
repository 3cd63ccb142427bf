using System;
using EnumExtensions;

namespace ProductionTest
{
    /// <summary>
    /// This class encapsulates the PC Test Interface protocol message format.
    /// </summary>
    public class TesterProtocolMessage
    {
        /// <summary>
        /// Destination, type and priority together make up the 11-bit Id.
        /// </summary>
        private MsgPriority myPriority;
        private MsgType myType;
        private TestDevices myDest;
        private TestDevices mySource;

        private uint myRegAddr;
        /// <summary>
        /// One 64-bit field backs both Data and StatusData.
        /// </summary>
        private ulong myData;

        /// <summary>
        /// Initializes a new instance of the <see cref="TesterProtocolMessage"/> class.
        /// </summary>
        public TesterProtocolMessage()
        {
            // The defaults build a normal-priority READ from the PC to the PC.
            myRegAddr = 0;
            myData = 0;
            myPriority = MsgPriority.NORMAL;
            myType = MsgType.READ;
            myDest = TestDevices.PC_TEST_GUI;
            mySource = TestDevices.PC_TEST_GUI;
        }

        public enum MsgPriority
        {
            [EnumDescription("Reserved 0.")]
            RSVD_0 = 0,
            [EnumDescription("Reserved 1.")]
            RSVD_1 = 1,
            [EnumDescription("Reserved 2.")]
            RSVD_2 = 2,
            [EnumDescription("Normal Priority.")]
            NORMAL = 3
        };
        public enum MsgType
        {
            [EnumDescription("Read Message.")]
            READ = 0,
            [EnumDescription("Write Message.")]
            WRITE = 1,
            [EnumDescription("Response Message.")]
            RESPONSE = 2,
            [EnumDescription("Status Message.")]
            STATUS = 3
        };
        
        /// <summary>
        /// Gets or sets the message priority type.
        /// </summary>
        /// <value>The priority.</value>
        public MsgPriority Priority
        {
            get { return myPriority; }
            set { myPriority = value; }
        }

        /// <summary>
        /// Gets or sets the type of the message.
        /// </summary>
        /// <value>The type.</value>
        public MsgType Type
        {
            get { return myType; }
            set { myType = value; }
        }

        /// <summary>
        /// Gets or sets the destination device.
        /// </summary>
        /// <value>The requested detination.</value>
        public TestDevices Destination
        {
            get { return myDest; }
            set { myDest = value; }
        }

        /// <summary>
        /// Gets or sets the source device.
        /// </summary>
        /// <value>The requesting source.</value>
        public TestDevices Source
        {
            get { return mySource; }
            set { mySource = value; }
        }

        /// <summary>
        /// Gets or sets the message id.  Could be top 4 bits of reg addr (READ or WRITE).
        /// </summary>
        /// <value>The id.</value>
        public uint Id
        {
            get 
            {
                // Id bits: 0–5 destination, 6–8 type, 9–10 priority. For example, DUT_1 (2), WRITE
                // (1) and NORMAL (3) give 2 + 64 + 1536 = 1602 = 0x642.
                uint val = (uint)Destination & 0x3F;
                val |= ((uint)Type & 0x07) << 6;
                val |= ((uint)Priority & 0x3) << 9;
                // This keeps the result within 11 bits.
                val &= 0x7FF;
                return val; 
            }
            set 
            {
                //NOTE: Depending upon the message type, the value could be used as
                //part of the full register address.  For now we'll treat it as the
                //destination.
                uint val = value;
                // This is the inverse of the getter; bits above 10 are ignored. A type field of 4
                // to 7 casts to an undefined MsgType.
                Destination = (TestDevices)(val &            0x3F);
                Type        = (MsgType)((val >> 6) &         0x07);
                Priority    = (MsgPriority)((val >> 9) &     0x03);
            }
        }

        /// <summary>
        /// Gets or sets the register address.
        /// </summary>
        /// <value>The reg addr.</value>
        public uint Register
        {
            get { return myRegAddr; }
            set { myRegAddr = value; }
        }

        /// <summary>
        /// Gets or sets the data value.
        /// </summary>
        /// <value>The data.</value>
        public uint Data
        {
            // Reading Data drops the upper 32 bits of the shared field.
            get { return (uint)myData; }
            set { myData = value; }
        }

        /// <summary>
        /// Status register wire protocol is much different, so we need to access it 
        /// as a separate wide value compared to all other messsaging types.
        /// </summary>
        /// <value>The ulong encoded status_register_t.</value>
        public ulong StatusData
        {
            // StatusData shares storage with Data, so setting Data clears the upper 32 bits.
            get { return myData; }
            set { myData = value; }
        }

        /// <summary>
        /// Gets or sets the payload.
        /// </summary>
        /// <value>The payload.</value>
        public byte[] Payload
        {
            get 
            {
                byte[] data;

                //Only the READ and WRITE messages have enough info to 
                //format a payload.
                if (Type == MsgType.WRITE ||
                    Type == MsgType.RESPONSE)
                {
                    // Only the low 16 bits of Register and Data are carried. For example, register
                    // 0x1234 with data 0xABCD gives [src, 0x12, 0x34, 0xAB, 0xCD].
                    data = new byte[5];

                    //Enumerate the data into the transmit buffer bytes.
                    //TestDevces source = 0 = PC_TEST_GUI
                    data[0] = (byte)Source;
                    //Data is written in big-endian order.
                    data[1] = (byte)(Register >> 8);  //Write the upper 8-bits to position 1
                    data[2] = (byte)(Register & 0xFF);//Write the lower 8-bits to position 2
                    data[3] = (byte)(Data >> 8);      //Write the upper 8-bits to position 3
                    data[4] = (byte)(Data & 0xFF);    //Write the lower 8-bits to position 4
                }
                else if( Type == MsgType.READ)
                {
                    data = new byte[3];

                    //Enumerate the data into the transmit buffer bytes.
                    //TestDevces source = 0 = PC_TEST_GUI
                    data[0] = (byte)Source;
                    data[1] = (byte)(Register >> 8);  //Write the upper 8-bits to position 1
                    data[2] = (byte)(Register & 0xFF);//Write the lower 8-bits to position 2
                }
                else if (Type == MsgType.STATUS)
                {
                    // Byte 0 is always 0, followed by the low 48 bits of StatusData, high byte
                    // first; bits above 47 are dropped.
                    data = new byte[7];

                    //Enumerate the data into the transmit buffer bytes.
                    data[0] = (byte)0;
                    data[1] = (byte)((StatusData >> 40) & 0xFF);
                    data[2] = (byte)((StatusData >> 32) & 0xFF);
                    data[3] = (byte)((StatusData >> 24) & 0xFF);
                    data[4] = (byte)((StatusData >> 16) & 0xFF);
                    data[5] = (byte)((StatusData >> 8)  & 0xFF);
                    data[6] = (byte)((StatusData >> 0)  & 0xFF);
                }
                else
                {
                    data = null;
                }

                // A new array is built on every read of Payload.
                return data;
            }
            set 
            {
                byte[] data = value;
                // A null or empty payload leaves the message unchanged. Shorter arrays than the
                // type needs throw IndexOutOfRangeException.
                if (data == null || data.Length == 0)
                {
                    return;
                }

                //Only the READ and WRITE messages have enough info to 
                //format a payload.
                if (Type == MsgType.WRITE ||
                    Type == MsgType.RESPONSE)
                {
                    //Format the payload bytes into data.
                    Source = (TestDevices)data[0];
                    // Register and Data are rebuilt from two bytes each, so any upper bits are
                    // cleared.
                    Register = (UInt32)(data[1] << 8) | (data[2]);
                    Data = ((uint)(data[3] << 8) | data[4]);
                }
                else if (Type == MsgType.READ)
                {
                    //Format the payload bytes into data.
                    Source = (TestDevices)data[0];
                    Register = (UInt32)(data[1] << 8) | (data[2]);
                }
                else if (Type == MsgType.STATUS)
                {
                    //Format the payload bytes into data.
                    Source = TestDevices.PC_TEST_GUI;
                    StatusData = ((ulong)data[1] << 40) |
                                 ((ulong)data[2] << 32) |
                                 ((ulong)data[3] << 24) |
                                 ((ulong)data[4] << 16) |
                                 ((ulong)data[5] << 8)  |
                                 ((ulong)data[6] << 0);
                }
                else
                {
                    data = null;
                }
            }
        }


    }
}
