/*
 * Builds outgoing Modbus frames and turns received bytes into message objects. An instance must
 * have Init called before any BuildMessage overload that takes separate fields; each then picks a
 * message class by function code and returns it or its bytes. The static ProcessMessage is what
 * the serial driver calls after each read: it returns false until the buffer holds a complete
 * frame, so the caller keeps adding bytes and trying again.
 */
using System;
using System.Collections.Generic;

namespace OzModbusLib
{
    public class ProtocolModbus
    {
        /// <summary>
        /// False until Init runs; the field-based overloads return false with a null result while
        /// it is false.
        /// </summary>
        private bool isInitialized;
        public ProtocolModbus()
        {
            isInitialized = false;
        }

        public bool Init()
        {
            isInitialized = true;
            return true;
        }

        /// <summary>
        /// regCount is used only for reads and theData only for the single write; any other
        /// function code returns false with msg null.
        /// </summary>
        public bool BuildMessage(byte deviceId, FunctionType funcCode, ushort startAddress, ushort regCount, short theData, ref OzModbusMsg msg)
        {
            msg = null;

            // do some checks.  We need to have had Init() called.
            if (!isInitialized)
            {
                return false;
            }


            switch (funcCode)
            {
                case FunctionType.READ_HOLDING_REGS:
                    msg = new OzModbusMsgReadRegRequest(deviceId, startAddress, regCount);
                    break;
                case FunctionType.WRITE_HOLDING_REG:
                    msg = new OzModbusMsgWriteReg(deviceId, startAddress, theData);
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Same as the first overload but hands back the encoded bytes; the function code comes
        /// before the device id here.
        /// </summary>
        public bool BuildMessage(FunctionType funcCode, byte deviceId, ushort startAddress, ushort regCount, short theData, ref List<byte> msg)
        {
            msg = null;

            // do some checks.  We need to have had Init() called.
            if (!isInitialized)
            {
                return false;
            }

            OzModbusMsg newMsg;

            switch (funcCode)
            {
                case FunctionType.READ_HOLDING_REGS:
                    newMsg = new OzModbusMsgReadRegRequest(deviceId, startAddress, regCount);
                    break;
                case FunctionType.WRITE_HOLDING_REG:
                    newMsg = new OzModbusMsgWriteReg(deviceId, startAddress, theData);
                    break;
                default:
                    return false;
            }
            msg = newMsg.ByteStream;
            return true;
        }

        public bool BuildMessage(byte deviceId, FunctionType funcCode, ushort startAddress, ushort regCount, List<short> theData, ref OzModbusMsg msg)
        {
            msg = null;

            // do some checks.  We need to have had Init() called.
            if (!isInitialized)
            {
                return false;
            }

            switch (funcCode)
            {
                case FunctionType.READ_HOLDING_REGS:
                    msg = new OzModbusMsgReadRegRequest(deviceId, startAddress, regCount);
                    break;
                case FunctionType.WRITE_HOLDING_REG:
                    // The single write takes only the first element of theData.
                    msg = new OzModbusMsgWriteReg(deviceId, startAddress, theData[0]);
                    break;
                case FunctionType.WRITE_MULT_HOLDING_REG:
                    msg = new OzModbusMsgWriteMultRegRequest(deviceId, startAddress, regCount, theData);
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Needs no Init; on a null message it returns false and leaves msg as the caller passed
        /// it.
        /// </summary>
        public bool BuildMessage(OzModbusMsg theMsg, ref List<byte> msg)
        {
            if (null != theMsg)
            {
                msg = theMsg.ByteStream;
            }
            else
            {
                return false;
            }
            return true;
        }

        public static bool ProcessMessage(List<Byte> rawMsg, ref OzModbusMsg msg)
        {
            msg = null;
            if (null == rawMsg)
            {
                return false;
            }

            // We need to have at least 3 bytes in the message to set the function code of the message
            if (rawMsg.Count >= 3)
            {
                FunctionType rxFuncCode = (FunctionType)rawMsg[1];

                // The exception flag is masked off to find the class, so a reply with code 0x86
                // still gets a single-write message.
                msg = OzModbusMsg.GetMsgOfType(rxFuncCode & ~FunctionType.EXCEPTION_RESPONSE, Direction.RESPONSE_MSG);
                if (null == msg)
                {
                    return false;
                }
                List<byte> byteStream = new List<byte>();
                // An exception frame is three bytes, id, code and status, so it is complete as
                // soon as three have arrived.
                if ((rxFuncCode & FunctionType.EXCEPTION_RESPONSE) == FunctionType.EXCEPTION_RESPONSE)
                {
                    // Exception response
                    byteStream.Add(rawMsg[0]);
                    byteStream.Add(rawMsg[1]);
                    byteStream.Add(rawMsg[2]);
                    msg.ByteStream = byteStream;
                    return true;
                }
                else if (rawMsg.Count >= msg.MinSize)
                {
                    // Only MinSize bytes go to the setter first; later bytes are not copied here.
                    for (int i = 0; i < msg.MinSize; i++)
                    {
                        byteStream.Add(rawMsg[i]);
                    }
                    msg.ByteStream = byteStream;

                    if (msg.FunctionCode == FunctionType.READ_HOLDING_REGS)
                    {
                        // A read reply is id, function, a byte count, the data, then two CRC
                        // bytes, so it ends at ByteCount + 5: a count of 4 needs 9 bytes.
                        // ByteCount is read only after the header bytes were assigned above.
                        for (int i = msg.MinSize; i < ((OzModbusMsgReadRegResponse)msg).ByteCount + 5; i++)
                        {
                            if (i >= rawMsg.Count)
                            {
                                // Too few bytes yet: returns false so the caller keeps reading,
                                // with msg still set to the partly filled message.
                                return false;
                            }
                            byteStream.Add(rawMsg[i]);
                        }
                        msg.ByteStream = byteStream;
                    }

                    return true;
                }
            }
            // Fewer than three bytes, or a normal reply shorter than MinSize, counts as
            // incomplete.
            return false;
        }

        public static bool CheckCRC(OzModbusMsg msg)
        {
            bool rtnVal = false;
            long crcCalc = CRC16.Calculate(msg.ByteStream.Count - 2, msg.ByteStream);
            ushort byteStreamCRC = msg.ByteStream[msg.ByteStream.Count - 2];
            byteStreamCRC += (ushort)(msg.ByteStream[msg.ByteStream.Count - 1] << 8);

            return rtnVal;
        }
    }
}
