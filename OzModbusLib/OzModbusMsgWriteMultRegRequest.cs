/*
 * Frames and parses requests that write several holding registers at once. The abstract base holds
 * the data length in bytes and sets the function type, and the request subclass adds the register
 * values. The ByteStream getter lays out the id, function code, start address, register count,
 * byte count, the values high byte first and then a CRC. Its setter reads the same layout back and
 * turns a null, three-byte, short or CRC-failing frame into an exception response with a status
 * code. DataValues copies values both in and out.
 */
using System;
using System.Collections.Generic;

namespace OzModbusLib
{
    /// <summary>
    /// Keeps the data length in bytes; the register count comes from it, 2 bytes per register.
    /// </summary>
    public abstract class OzModbusMsgWriteMultReg : OzModbusMsg
    {
        /// <summary>
        /// Zero after the base InitClass; the request constructor sets it from regCount, and the
        /// setter sets it from byte 6 of a parsed frame.
        /// </summary>
        protected ushort myByteCount;

        public OzModbusMsgWriteMultReg() : base()
        {
            InitClass();
        }
        public OzModbusMsgWriteMultReg(byte deviceId, ushort address)
            : base(deviceId, address)
        {
            InitClass();
        }

        /// <summary>
        /// Private, so the request class's InitClass of the same name is a separate method that
        /// runs after this one.
        /// </summary>
        private void InitClass()
        {
            myFuncType = FunctionType.WRITE_MULT_HOLDING_REG;
            myByteCount = 0;
        }

        public ushort ByteCount
        {
            get { return myByteCount; }
        }

        public ushort RegisterCount
        {
            // Halves the byte count, so 6 bytes give 3 registers.
            get { return (ushort)(myByteCount >> 1); }
        }
    }

    /// <summary>
    /// The request frame has a 7-byte header, two bytes for each register and 2 CRC bytes, so 3
    /// registers make a 15-byte frame.
    /// </summary>
    public class OzModbusMsgWriteMultRegRequest : OzModbusMsgWriteMultReg
    {
        private List<short> myData;

        /// <summary>
        /// Runs the base parameterless constructor implicitly, so the message starts with no values
        /// and a byte count of zero.
        /// </summary>
        public OzModbusMsgWriteMultRegRequest() 
        {
            InitClass();
        }

        public OzModbusMsgWriteMultRegRequest(byte deviceId, ushort address, ushort regCount, List<short> theData)
            : base(deviceId, address)
        {
            InitClass();
            // For example 3 registers give a byte count of 6. regCount is not checked against the
            // size of theData.
            myByteCount = (ushort)(regCount << 1);
            // The values are copied one by one, so later changes to the caller's list do not reach
            // the message.
            myData = new List<short>();
            foreach (short curData in theData)
            {
                myData.Add(curData);
            }
        }

        private void InitClass()
        {
            // 0x0B = 11 bytes: 7 header bytes, one register, 2 CRC bytes.
            myMinSize = 0x0B;     
            myData = new List<short>();
        }

        /// <summary>
        /// Both accessors copy, so neither the caller's list nor the returned list shares storage
        /// with the message.
        /// </summary>
        public override List<short> DataValues
        {
            get 
            {
                List<short> results = new List<short>();
                for (int i = 0; i < this.myData.Count; i++)
                {
                    results.Add(myData[i]);
                }

                return results;
            }
            set
            {
                myData = new List<short>();
                for(int i = 0; i < value.Count; i++)
                {
                    myData.Add(value[i]);
                }
            }

        }

        public override List<byte> ByteStream
        {
            get
            {
                if(Status == OperationStatus.NO_ERROR)
                {
                    myByteStream = new List<byte>();
                    myByteStream.Add(DeviceId);
                    myByteStream.Add((byte)FunctionCode);
                    myByteStream.Add((byte)(RegisterAddress >> 8));
                    myByteStream.Add((byte)(RegisterAddress & 0xFF));
                    myByteStream.Add((byte)(RegisterCount >> 8));
                    myByteStream.Add((byte)(RegisterCount & 0xFF));
                    // Only the low byte is sent, so more than 127 registers cannot be framed
                    // correctly.
                    myByteStream.Add((byte)myByteCount);
                    // Every stored value is written, whatever ByteCount says.
                    foreach (short data in myData)
                    {
                        myByteStream.Add((byte)(data >> 8));
                        myByteStream.Add((byte)(data & 0xFF));
                    }
                    // The CRC covers every byte before it, header and values alike, and its high
                    // byte is appended first.
                    ushort CRC = CRC16.Calculate(myByteStream.Count, myByteStream);
                    myByteStream.Add((byte)(CRC >> 8));
                    myByteStream.Add((byte)(CRC & 0xFF));
                }
                else
                {
                    // Something screwy
                    myByteStream = new List<byte>();
                    myByteStream.Add(DeviceId);
                    myByteStream.Add((byte)FunctionCode);
                    myByteStream.Add((byte)Status);
                }
                return myByteStream;
            }
            set
            {
                if (null == value)
                {
                    // A null frame leaves all parsed fields as they were and only marks the error.
                    myFuncType = FunctionType.WRITE_MULT_HOLDING_REG | FunctionType.EXCEPTION_RESPONSE;
                    myStatusType = OperationStatus.ILLEGAL_FUNCTION;
                    return; 
                }
                else if (value.Count == 3)
                {
                    // Exception message
                    myFuncType = FunctionType.WRITE_MULT_HOLDING_REG | FunctionType.EXCEPTION_RESPONSE;
                    myStatusType = (OperationStatus) value[2];
                    return;
                }
                else if (value.Count < myMinSize)
                {
                    // Message not of minimum expected size
                    myFuncType = FunctionType.WRITE_MULT_HOLDING_REG | FunctionType.EXCEPTION_RESPONSE;
                    myStatusType = OperationStatus.ILLEGAL_DATA_VALUE;
                    return;                
                }
                else
                {
                    {
                        myDeviceId = value[0];
                        // The byte count comes from byte 6; the register count in bytes 4 and 5 is
                        // not read.
                        myByteCount = value[6];
                        myStartAddress = (ushort)(value[2] << 8);
                        myStartAddress |= value[3];
                        myData = new List<short>();
                        // Register bytes begin at index 7 after the byte-count field.
                        for (int i = 7; i < this.ByteCount + 6; i += 2)
                        {
                            // Both bytes of a register must lie before the two CRC bytes.
                            if (i + 1 >= value.Count - 2)
                            {
                                break;
                            }
                            // For a byte count of 4 the loop reads indices 7 and 8, then 9 and 10,
                            // because the bound is 4 + 6 = 10.
                            ushort curData = (ushort)(value[i] << 8);
                            curData |= value[i + 1];
                            // Stops at the register count given by the byte count, even when the
                            // frame holds more bytes.
                            if (myData.Count >= this.RegisterCount)
                            {
                                break;
                            }
                            myData.Add((short)curData);
                        }
                        // The CRC is taken from the last two bytes.
                        int msgCRC = (ushort)(value[value.Count-2] << 8);
                        msgCRC |= value[value.Count-1];
                        // The CRC from the frame is stored whether or not it matches.
                        myCrc = (ushort)msgCRC;
                        int calCRC = CRC16.Calculate(value.Count - 2, value);
                        // On a mismatch the parsed address, byte count and values stay in place;
                        // only the function type and status change.
                        if (msgCRC != calCRC)
                        {
                            // CRC error
                            myFuncType = FunctionType.WRITE_MULT_HOLDING_REG | FunctionType.EXCEPTION_RESPONSE;
                            myStatusType = OperationStatus.ILLEGAL_DATA_VALUE;
                        }
                    }

                }
            }
        }
    }
}
