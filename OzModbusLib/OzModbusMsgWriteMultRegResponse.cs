/*
 * Frames and parses the reply to a write of several registers, which holds the start address and
 * register count but no values. The getter builds the eight-byte frame with a CRC from
 * CRC16.Calculate, or a three-byte error form when Status is not NO_ERROR. The setter reads the
 * address and count back and doubles the count into the shared byte-count field. It marks the
 * message as an exception response when the frame is null, three bytes long, shorter than eight
 * bytes or fails its CRC check.
 */
using System;
using System.Collections.Generic;

namespace OzModbusLib
{
    /// <summary>
    /// Write multiple reply: id, 0x10, address, register count, CRC, 8 bytes in all.
    /// </summary>
    public class OzModbusMsgWriteMultRegResponse : OzModbusMsgWriteMultReg
    {
        public OzModbusMsgWriteMultRegResponse()
            : base()
        {
            InitClass();
        }
      
        public OzModbusMsgWriteMultRegResponse(byte deviceId, ushort address, ushort regCount)
            : base(deviceId, address)
        {
            InitClass();
            // Stored doubled, so a reply for 5 registers keeps a byte count of 10.
            myByteCount = (ushort)(regCount << 1);
        }

        private void InitClass()
        {
            // The function type comes from the base InitClass, which has already run.
            myMinSize = 8;
        }

        /// <summary>
        /// Every get returns a new empty list, and sets are ignored.
        /// </summary>
        public override List<short> DataValues
        {
            get 
            {
                List<short> results = new List<short>();

                return results; 
            }
            set { ; }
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
                    myByteStream.Add((byte)(RegisterAddress >> 8));
                    myByteStream.Add((byte)(RegisterAddress & 0xFF));
                    // The register count is derived back from the byte count and sent high byte
                    // first, so a byte count of 10 gives the bytes 00 05.
                    myByteStream.Add((byte)(RegisterCount >> 8));
                    myByteStream.Add((byte)(RegisterCount & 0xFF));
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
                    // A null frame leaves the id, address and count as they were and only marks
                    // the error.
                    myFuncType = FunctionType.WRITE_MULT_HOLDING_REG | FunctionType.EXCEPTION_RESPONSE;
                    myStatusType = OperationStatus.ILLEGAL_FUNCTION;
                    return;
                }
                else if (value.Count == 3)
                {
                    // Exception message
                    myFuncType = FunctionType.WRITE_MULT_HOLDING_REG | FunctionType.EXCEPTION_RESPONSE;
                    // The third byte is taken as the exception code, and the device id is left as
                    // it was.
                    myStatusType = (OperationStatus)value[2];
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
                        myStartAddress = (ushort)(value[2] << 8);
                        myStartAddress |= value[3];
                        ushort regCount = (ushort)(value[4] << 8);
                        regCount |= value[5];
                        // The register count is read high byte first and then doubled, so the
                        // bytes 00 05 give a byte count of 10.
                        myByteCount = (ushort)(regCount << 1);
                        // The CRC is taken from the last two bytes, so the frame passed in must
                        // end at the CRC.
                        int msgCRC = (ushort)(value[value.Count - 2] << 8);
                        msgCRC |= value[value.Count - 1];
                        // Computed over all bytes but the CRC, in the same swapped order as the
                        // two CRC bytes read back big-endian.
                        int calCRC = CRC16.Calculate(value.Count - 2, value);
                        // On a mismatch the parsed id, address and count stay set; only the
                        // function type and status record the error.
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
