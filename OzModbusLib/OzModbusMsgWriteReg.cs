/*
 * Encodes and decodes the Modbus frame that writes one holding register, used for both the request
 * and its reply. The getter builds the 8-byte frame with a CRC while Status is NO_ERROR, and a
 * 3-byte exception frame otherwise. The setter parses received bytes; any problem it finds adds
 * the exception flag to the function code and records a status, which then switches the getter to
 * the short form.
 */
using System;
using System.Collections.Generic;

namespace OzModbusLib
{
    public class OzModbusMsgWriteReg : OzModbusMsg
    {
        private short myData;

        public OzModbusMsgWriteReg()
        {
            InitClass(0);            
        }

        public OzModbusMsgWriteReg(byte deviceId, ushort address, short theData)
            :base(deviceId, address)
        {
            InitClass(theData);
        }

        private void InitClass(short theData)
        {
            myData = theData;
            myFuncType = FunctionType.WRITE_HOLDING_REG;
            // Eight bytes: device id, function, address high and low, value high and low, then two
            // CRC bytes.
            myMinSize = 8;
        }

        public short Value
        {
            get { return myData; }
            set { myData = value; }
        }

        /// <summary>
        /// Always a one-element list; the setter takes only the first element and ignores a null or
        /// empty list.
        /// </summary>
        public override List<short> DataValues
        {
            get
            {
                List<short> results = new List<short>();
                results.Add(myData);
                return results;
            }
            set
            {
                if (null != value)
                {
                    if (value.Count > 0)
                    {
                        myData = value[0];
                    }
                }
            }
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
                    myByteStream.Add((byte)(Value >> 8));
                    myByteStream.Add((byte)(Value & 0xFF));
                    // CRC16.Calculate returns the CRC with its two bytes swapped, so sending its
                    // high byte first puts the CRC's low byte on the wire first.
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
                // The setter never reads the function byte at index 1, so the code stays the
                // single-register write, with the exception flag added when a check fails.
                if (null == value)
                {
                    myFuncType = FunctionType.WRITE_HOLDING_REG | FunctionType.EXCEPTION_RESPONSE;
                    myStatusType = OperationStatus.ILLEGAL_FUNCTION;
                    return;
                }
                else if (value.Count == 3)
                {
                    // Exception message
                    myFuncType = FunctionType.WRITE_HOLDING_REG | FunctionType.EXCEPTION_RESPONSE;
                    myStatusType = (OperationStatus)value[2];
                    return;
                }
                else if (value.Count < myMinSize)
                {
                    // Message not of minimum expected size
                    myFuncType = FunctionType.WRITE_HOLDING_REG | FunctionType.EXCEPTION_RESPONSE;
                    myStatusType = OperationStatus.ILLEGAL_DATA_VALUE;
                    return;
                }
                {
                    myDeviceId = value[0];
                    // Fields are big-endian: address bytes 0x00, 0x0A give 10, and value bytes
                    // 0x12, 0x34 give 0x1234.
                    myStartAddress = (ushort)(value[2] << 8);
                    myStartAddress |= value[3];
                    Value = (short)(value[4] << 8);
                    Value |= value[5];
                    int msgCRC = (ushort)(value[6] << 8);
                    msgCRC |= value[7];
                    myCrc = (ushort)msgCRC;
                    // The CRC covers the six bytes before it and is compared in the same swapped
                    // order the getter writes; bytes past the eighth are ignored.
                    int calCRC = CRC16.Calculate(6, value);
                    if (msgCRC != calCRC)
                    {
                        // CRC error
                        myFuncType = FunctionType.WRITE_HOLDING_REG | FunctionType.EXCEPTION_RESPONSE;
                        myStatusType = OperationStatus.ILLEGAL_DATA_VALUE;
                    }
                }
            }
        }
    }
}
