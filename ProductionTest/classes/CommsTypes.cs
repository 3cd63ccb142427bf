/*
 * Lists the communication types that a COMMS script line picks by number; TestOpComms casts the
 * parsed integer straight to this enum.
 */
using EnumExtensions;

namespace ProductionTest.classes
{
    /// <summary>
    /// Enumeration of the support communication types
    /// </summary>
    public enum CommsTypes
    {
        [EnumDescription("None")]
        NONE = 0,
        /// <summary>
        /// Values count up from NONE, so script value 1 selects this, 2 RS232_ASCII and 3
        /// RS232_MODBUS.
        /// </summary>
        [EnumDescription("Oz Test Station CAN Protocol")]
        OZ_TEST_CAN,
        [EnumDescription("RS-232 ASCII")]
        RS232_ASCII,
        [EnumDescription("RS-232 MOD BUS")]
        RS232_MODBUS,
        [EnumDescription("Illegal")]
        ILLEGAL
    }
}
