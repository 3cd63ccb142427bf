/*
 * Base for every Modbus message: it holds the fields common to all frames and leaves encoding and
 * decoding to the abstract ByteStream, whose getter builds the wire bytes and whose setter parses
 * received ones. GetMsgOfType maps a function code and direction to the subclass that handles it,
 * which is how a received frame gets an object to parse into.
 */
using System;
using System.Collections.Generic;

namespace OzModbusLib
{
    public abstract class OzModbusMsg
    {
        protected byte myDeviceId;
        protected FunctionType myFuncType;
        protected OperationStatus myStatusType;
        protected ushort myStartAddress;
        protected ushort myCrc;
        protected List<byte> myByteStream;

        /// <summary>
        /// Bytes a received frame must hold before a subclass parses it as a normal message; 3 here
        /// matches the short exception form, and subclasses raise it.
        /// </summary>
        protected byte myMinSize;

        #region Constructors

        protected OzModbusMsg() : base()
        {
            InitalizeClass();
        }
        /// <summary>
        /// Defaults are applied first so the given device id and address overwrite them.
        /// </summary>
        protected OzModbusMsg(byte deviceId, ushort startAddress)
        {
            InitalizeClass();
            myDeviceId = deviceId;
            myStartAddress = startAddress;

            myStatusType = OperationStatus.NO_ERROR;

        }

        private void InitalizeClass()
        {
            myDeviceId = 1;
            myFuncType = FunctionType.READ_HOLDING_REGS;
            myStartAddress = 0;
            myByteStream = new List<byte>();
            myCrc = 0;

            myStatusType = OperationStatus.NO_ERROR;
            myMinSize = 3;
        }
        #endregion Constructors
        #region Properties

        public byte DeviceId
        {
            get { return myDeviceId; }
        }

        public FunctionType FunctionCode
        {
            get { return myFuncType; }
        }

        public ushort RegisterAddress
        {
            get { return myStartAddress; }
        }

        public abstract List<byte> ByteStream
        {
            get;
            set;
        }

        public abstract List<short> DataValues
        {
            get;
            set;
        }

        public UInt32 CRC
        {
            get { return myCrc; }
        }

        public ushort MinSize
        {
            get { return myMinSize; }
        }

        public OperationStatus Status
        {
            get { return myStatusType; }
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// The single-register write uses one class for both directions; any code without a case,
        /// including one still carrying the exception flag, returns null.
        /// </summary>
        public static OzModbusMsg GetMsgOfType(FunctionType funcType, Direction dir)
        {
            switch (funcType)
            {
                case FunctionType.READ_HOLDING_REGS:
                    if (dir == Direction.REQUEST_MSG)
                    {
                        return new OzModbusMsgReadRegRequest();
                    }
                    return new OzModbusMsgReadRegResponse();
                case FunctionType.WRITE_HOLDING_REG:
                    return new OzModbusMsgWriteReg();
                case FunctionType.WRITE_MULT_HOLDING_REG:
                    if (dir == Direction.REQUEST_MSG)
                    {
                        return new OzModbusMsgWriteMultRegRequest();
                    }
                    return new OzModbusMsgWriteMultRegResponse();
            }
            return null;
        }

        /// <summary>
        /// Reads ByteStream, so the frame is rebuilt on each call; bytes print as unpadded hex, so
        /// 1, 6, 0x0A gives "1 6 A".
        /// </summary>
        public override string ToString()
        {
            string outStr = "";
            foreach (byte curByte in ByteStream)
            {
                outStr += curByte.ToString("X") + " ";
            }
            return outStr.Trim();
        }
        #endregion
    }
}
