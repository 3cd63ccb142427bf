/*
 * Builds and parses the request and reply frames for reading holding registers as lists of bytes.
 * A shared abstract base stores the data length in bytes and sets the function type. The request
 * subclass frames a start address and register count, and the response subclass frames a byte
 * count followed by register values. Each ByteStream getter rebuilds the frame from the current
 * fields and appends a CRC from CRC16.Calculate, or gives a three-byte error form when Status is
 * not NO_ERROR. Each setter parses a received frame back into the fields, and marks the message as
 * an exception response with a status code when the frame is null, three bytes long, too short or
 * fails its CRC check.
 */
using System;
using System.Collections.Generic;

namespace OzModbusLib
{
    /// <summary>
    /// Keeps twice the register count, so bytes and registers convert by a shift of one.
    /// </summary>
    public abstract class OzModbusMsgReadReg : OzModbusMsg
    {
        /// <summary>
        /// Set by the derived classes, either from a constructor's register count or from a parsed
        /// frame; until then it is zero, so RegisterCount is zero too.
        /// </summary>
        protected ushort myByteCount;

        public OzModbusMsgReadReg() : base()
        {
            InitClass();
        }
        /// <summary>
        /// Both constructors run InitClass after the base constructor has finished, so the function
        /// type set here replaces whatever the base set.
        /// </summary>
        public OzModbusMsgReadReg(byte deviceId, ushort address)
            : base(deviceId, address)
        {
            InitClass();
        }

        /// <summary>
        /// Private, so the derived classes' own InitClass methods do not replace it: a derived
        /// constructor first runs this one through the base constructor and then runs its own.
        /// </summary>
        private void InitClass()
        {
            myFuncType = FunctionType.READ_HOLDING_REGS;
            myByteCount = 0;
        }

        public ushort ByteCount
        {
            get { return myByteCount; }
        }

        public ushort RegisterCount
        {
            // The right shift halves the byte count and drops an odd byte, so a byte count of 5
            // gives 2 registers.
            get { return (ushort)(myByteCount >> 1); }
        }
    }

    /// <summary>
    /// Read request: id, 0x03, start address, register count, CRC, 8 bytes.
    /// </summary>
    public class OzModbusMsgReadRegRequest : OzModbusMsgReadReg
    {
        public OzModbusMsgReadRegRequest()
            : base()
        {
            InitClass();
        }
      
        /// <summary>
        /// The register count is doubled into a byte count, so a request for 10 registers stores
        /// 20.
        /// </summary>
        public OzModbusMsgReadRegRequest(byte deviceId, ushort address, ushort regCount)
            : base(deviceId, address)
        {
            InitClass();
            myByteCount = (ushort)(regCount << 1);
        }

        private void InitClass()
        {
            myFuncType = FunctionType.READ_HOLDING_REGS;
            // The setter rejects any frame shorter than this, apart from the three-byte error
            // form.
            myMinSize = 8;
        }

        /// <summary>
        /// Each get builds a new list and stores it in myByteStream, so a list returned by an
        /// earlier get is a separate object.
        /// </summary>
        public override List<byte> ByteStream
        {
            get
            {
                if (Status == OperationStatus.NO_ERROR)
                {
                    myByteStream = new List<byte>();
                    myByteStream.Add(DeviceId);
                    myByteStream.Add((byte)FunctionCode);
                    // Address and count go out high byte first, so address 0x0102 with 3 registers
                    // gives the bytes 01 02 00 03.
                    myByteStream.Add((byte)(RegisterAddress >> 8));
                    myByteStream.Add((byte)(RegisterAddress & 0xFF));
                    myByteStream.Add((byte)(RegisterCount >> 8));
                    myByteStream.Add((byte)(RegisterCount & 0xFF));
                    // The CRC covers the six bytes already in the list, and its high byte is
                    // appended first.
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
                // A null frame leaves the device id, address and count as they were and only marks
                // the error.
                if (null == value)
                {
                    myFuncType = FunctionType.READ_HOLDING_REGS | FunctionType.EXCEPTION_RESPONSE;
                    myStatusType = OperationStatus.ILLEGAL_FUNCTION;
                    return;
                }
                else if (value.Count == 3)
                {
                    // Exception message
                    myFuncType = FunctionType.READ_HOLDING_REGS | FunctionType.EXCEPTION_RESPONSE;
                    // The third byte is taken as the exception code, and the device id and address
                    // are left as they were.
                    myStatusType = (OperationStatus)value[2];
                    return;
                }
                else if (value.Count < myMinSize)
                {
                    // Message not of minimum expected size
                    myFuncType = FunctionType.READ_HOLDING_REGS | FunctionType.EXCEPTION_RESPONSE;
                    myStatusType = OperationStatus.ILLEGAL_DATA_VALUE;
                    return;
                }
                else
                {
                    // Fields are read from fixed offsets, so the frame must start at the device
                    // id.
                    myDeviceId = value[0];
                    myStartAddress = (ushort)(value[2] << 8);
                    myStartAddress |= value[3];
                    myByteCount = (ushort)(value[4] << 8);
                    myByteCount |= value[5];
                    // Bytes 4 and 5 are the register count on the wire; it is doubled to store a
                    // byte count.
                    myByteCount = (ushort)(myByteCount << 1);
                    int msgCRC = (ushort)(value[6] << 8);
                    msgCRC |= value[7];
                    int calCRC = CRC16.Calculate(value.Count - 2, value);
                    // On a mismatch the parsed id, address and count stay set; only the function
                    // type and status record the error.
                    if (msgCRC != calCRC)
                    {
                        // CRC error
                        myFuncType = FunctionType.READ_HOLDING_REGS | FunctionType.EXCEPTION_RESPONSE;
                        myStatusType = OperationStatus.ILLEGAL_DATA_VALUE;
                    }
                }
            }
        }

        /// <summary>
        /// A request carries no register values, so the getter returns null and the setter ignores
        /// what it is given.
        /// </summary>
        public override List<short> DataValues
        {
            get { return null; }
            set { ; }
        }
    }

    /// <summary>
    /// Read reply: id, 0x03, byte count, data bytes, CRC.
    /// </summary>
    public class OzModbusMsgReadRegResponse : OzModbusMsgReadReg
    {
        /// <summary>
        /// Register values in frame order; InitClass makes it empty, and only the ByteStream setter
        /// fills it.
        /// </summary>
        private List<short> myData;

        public OzModbusMsgReadRegResponse()
            : base()
        {
            InitClass();
        }
        /// <summary>
        /// Only the byte count is set here; register values come only from parsing a frame, because
        /// sets to DataValues are ignored.
        /// </summary>
        public OzModbusMsgReadRegResponse(byte deviceId, ushort address, ushort regCount)
            : base(deviceId, address)
        {
            InitClass();
            myByteCount = (ushort)(regCount << 1);
        }

        private void InitClass()
        {
            myFuncType = FunctionType.READ_HOLDING_REGS;
            // 7 = id + code + count + one register + 2 CRC bytes.
            myMinSize = 7;

            myData = new List<short>();
        }

        public override List<byte> ByteStream
        {
            get
            {
                if (Status == OperationStatus.NO_ERROR)
                {
                    myByteStream = new List<byte>();
                    myByteStream.Add(DeviceId);
                    myByteStream.Add((byte)FunctionCode);
                    // Reapplies the shift, so this is just the low byte of ByteCount.
                    myByteStream.Add((byte)(RegisterCount << 1));
                    // Each short goes out high byte first, so -1 becomes FF FF.
                    foreach (short curData in myData)
                    {
                        myByteStream.Add((byte)(curData >> 8));
                        myByteStream.Add((byte)(curData & 0xFF));
                    }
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
                    myFuncType = FunctionType.READ_HOLDING_REGS | FunctionType.EXCEPTION_RESPONSE;
                    myStatusType = OperationStatus.ILLEGAL_FUNCTION;
                    return;
                }
                else if (value.Count == 3)
                {
                    // Exception message
                    myDeviceId = value[0];
                    // Unlike the other error branches, this one also records the device id along
                    // with the exception code.
                    myFuncType = FunctionType.READ_HOLDING_REGS | FunctionType.EXCEPTION_RESPONSE;
                    myStatusType = (OperationStatus)value[2];
                    return;
                }
                else if (value.Count < myMinSize)
                {
                    // Message not of minimum expected size
                    myFuncType = FunctionType.READ_HOLDING_REGS | FunctionType.EXCEPTION_RESPONSE;
                    myStatusType = OperationStatus.ILLEGAL_DATA_VALUE;
                    return;
                }
                else
                {
                    myDeviceId = value[0];
                    // Byte count from the reply, so 4 here means 2 registers.
                    myByteCount = value[2];
                    // A new list replaces the old values on each parse, so a partial frame yields
                    // only the registers it already holds.
                    myData = new List<short>();
                    // Register data begins at index 3; for a byte count of 4 the loop reads
                    // indices 3 and 5.
                    for (int i = 3; i < this.ByteCount + 2; i += 2)
                    {
                        // Both bytes of a register must lie before the two CRC bytes.
                        if (i + 1 >= value.Count - 2)
                        {
                            // For example, with 7 bytes and a byte count of 4, the register at
                            // index 3 is read, and then at index 5 the check stops the loop.
                            break;
                        }
                        ushort curData = (ushort)(value[i] << 8);
                        curData |= value[i + 1];
                        // With an odd byte count such as 5, both the loop bound and this cap stop
                        // at 2 registers.
                        if (myData.Count >= this.RegisterCount)
                        {
                            break;
                        }
                        myData.Add((short)curData);
                    }
                    // Taken from the last two bytes, so the frame passed in must end at the CRC.
                    uint msgCRC = (ushort)(value[value.Count - 2] << 8);
                    msgCRC |= value[value.Count - 1];
                    // The CRC from the frame is stored whether or not it matches the computed one.
                    myCrc = (ushort)msgCRC;
                    // Checked once the frame holds all its data; ProcessMessage first passes only
                    // MinSize bytes to learn the byte count.
                    int calCRC = CRC16.Calculate(value.Count - 2, value);
                    // A reply with a byte count of 4 needs 9 bytes (4 + 5) before a mismatch
                    // counts as an error; a shorter frame gets no CRC error.
                    if (value.Count >= this.ByteCount + 5 && msgCRC != calCRC)
                    {
                        // CRC error
                        myFuncType = FunctionType.READ_HOLDING_REGS | FunctionType.EXCEPTION_RESPONSE;
                        myStatusType = OperationStatus.ILLEGAL_DATA_VALUE;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the stored list itself rather than a copy, so a caller that changes it changes
        /// what the next ByteStream get sends; sets are ignored.
        /// </summary>
        public override List<short> DataValues
        {
            get { return myData; }
            set { ; }
        }
    }
}
