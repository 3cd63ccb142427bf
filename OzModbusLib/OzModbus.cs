/*
 * Shared enumerations for the Modbus messages: function codes written into the second byte of each
 * frame, the request or response direction used to pick a message class, and the status codes
 * carried by exception replies, each tagged with a readable description.
 */
using System;
using EnumExtensions;

namespace OzModbusLib
{
    public enum FunctionType
    {
        [EnumDescription("Read Holding Registers")]
        READ_HOLDING_REGS = 0x03,

        [EnumDescription("Write Single Register")]
        WRITE_HOLDING_REG = 0x06,

        [EnumDescription("Write Multiple Registers")]
        WRITE_MULT_HOLDING_REG = 0x10,

        /// <summary>
        /// Used as a flag rather than a function of its own: it is OR'd into a code to mark an
        /// exception reply, so 0x06 becomes 0x86, and masked off again with its complement.
        /// </summary>
        [EnumDescription("Exception Response")]
        EXCEPTION_RESPONSE = 0x80,
    }

    public enum Direction
    {
        [EnumDescription("Request Message")]
        REQUEST_MSG,
        [EnumDescription("Response Message")]
        RESPONSE_MSG,
    }

    public enum OperationStatus
    {
        [EnumDescription("No Error")]
        NO_ERROR = 0,

        [EnumDescription("Illegal Function")]
        ILLEGAL_FUNCTION = 1,

        [EnumDescription("Illegal Data Address")]
        ILLEGAL_DATA_ADDRESS = 2,

        [EnumDescription("Illegal Data Value")]
        ILLEGAL_DATA_VALUE = 3,

        [EnumDescription("Slave Device Failure")]
        SLAVE_DEVICE_FAIL = 4,

        [EnumDescription("Acknowledge")]
        ACKNOWLEDGE = 5,

        [EnumDescription("Slave Device Busy")]
        SLAVE_DEVICE_BUSY = 6,

        [EnumDescription("Memory Parity Error")]
        MEM_PARITY_ERROR = 8,

        [EnumDescription("Gateway Path Unavailable")]
        GATEWAY_PATH_UNAVAILABLE = 10,

        [EnumDescription("Gateway Target Device Failed to Respond")]
        GATEWAY_TARGET_NO_RESPONSE = 11,
    }
}
