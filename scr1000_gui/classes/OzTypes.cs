// Enumerations for data types that will
// map to REGISTERS and other Teltetix classes

using System;

using EnumExtensions;

namespace scr1000_gui.classes
{
    // Data Types for Registers
    // All information in this project will
    // be stored in a 4 hex digit format to
    // maintain operational correctness.
    // It is up to upstream processors to 
    // coerce into the right data type.
    //
    // For example:
    //   integer 8:  register x1000, bits(7..0) 
    //   integer 16: register x1000
    //   integer 32: register x1000,x1001
    //   float32: sensor floating point value...
    //
    // every single one of these values gets
    // loaded into the same byte arrays but
    // gets reconstructed differently
    public enum OzDataTypes
    {
        /// <summary>
        /// The description strings are the names GetDataType matches against, so changing one
        /// changes which text is accepted.
        /// </summary>
        [EnumDescription("U16")]
        U16,
        [EnumDescription("U32")]
        U32,
        [EnumDescription("S16")]
        S16,
        [EnumDescription("S32")]
        S32,
        [EnumDescription("Bool")]
        BOOL,
        [EnumDescription("U8")]
        U8,
        [EnumDescription("S8")]
        S8,
        [EnumDescription("F32")]
        F32
    }

    // Access levels - for generic parameters
    public enum OzAccessLevel 
    {
        [EnumDescription("NONE")]
        NONE,
        [EnumDescription("R")]
        READ_ONLY,
        [EnumDescription("W")]
        WRITE_ONLY,
        [EnumDescription("RW")]
        READ_WRITE
    };


    // Status types for config
    public enum OzConfigStatus 
    {
        [EnumDescription("Success")]
        SUCCESS,
        [EnumDescription("FAIL - invalid PID")]
        INVALID_PID,
        [EnumDescription("FAIL - parameter not read-able")]
        NO_READ,
        [EnumDescription("FAIL - paramter not write-able")]
        NO_WRITE,
        [EnumDescription("FAIL - write data out of range")]
        DATA_OOR,
        [EnumDescription("FAIL - memory fault (timeout)")]
        MEM_FAULT,
        [EnumDescription("FAIL - incorrect data CRC")]
        BAD_CRC,
        [EnumDescription("FAIL - invalid password")]
        BAD_PW
    };

    // Status types for reads
    public enum OzConfigDisplay 
    {
        [EnumDescription("All")]
        ALL,
        [EnumDescription("Manufacturing ONLY")]
        MANUF,
        [EnumDescription("Engineering ONLY")]
        ENG
    };

    /// <summary>
    /// Helpers that map type names to OzDataTypes and compare values as the given type.
    /// </summary>
    public class OzTypes
    {
        // Generic Class Constructor
        public OzTypes()
        {
        }

        // Data type functions

        // Get the type
        public static OzDataTypes GetDataType(String dataType)
        {
            // Defualt return
            OzDataTypes ret = OzDataTypes.U8;

            // Matching is exact and case-sensitive on the description text. Null, empty or unknown
            // names fall through to U8.
            if( dataType == OzDataTypes.BOOL.ToDescription() )
                ret = OzDataTypes.BOOL;
            else if (dataType == OzDataTypes.F32.ToDescription() )
                ret = OzDataTypes.F32;
            else if (dataType == OzDataTypes.S16.ToDescription() )
                ret= OzDataTypes.S16;
            else if (dataType == OzDataTypes.S32.ToDescription() )
                ret= OzDataTypes.S32;
            else if (dataType == OzDataTypes.S8.ToDescription() )
                ret= OzDataTypes.S8;
            else if (dataType == OzDataTypes.U16.ToDescription() )
                ret = OzDataTypes.U16;
            else if (dataType == OzDataTypes.U32.ToDescription() )
                ret = OzDataTypes.U32;
            else if (dataType == OzDataTypes.U8.ToDescription() )
                ret = OzDataTypes.U8;

            return ret;
        }

        //
        // Type comparison functions...
        //

        // Per Data64 bug, use real number compairson for
        // all unsigned object
        public static Boolean IsLessThan(OzDataTypes type, object left, object right)
        {
            // Values are compared through their ToString text, so left and right may be any
            // objects whose text parses. Text that does not parse throws FormatException, which is
            // not caught here.
            switch (type)
            {
                case OzDataTypes.F32:
                    return (float.Parse(left.ToString()) < float.Parse(right.ToString()));
                case OzDataTypes.S16:
                case OzDataTypes.S32:
                case OzDataTypes.S8:
                    // All signed types are read as Int32, so S32 values outside the Int32 range
                    // throw OverflowException.
                    return (Int32.Parse(left.ToString()) < Int32.Parse(right.ToString()));
                case OzDataTypes.BOOL:
                case OzDataTypes.U16:
                case OzDataTypes.U32:
                case OzDataTypes.U8:
                    // Per Data64, negative values can create
                    // a false OOR error...
                    if (float.Parse(left.ToString()) < 0 || float.Parse(right.ToString()) < 0)
                        return true;
                    // Compared as float, so U32 values above 2^24 lose precision; 16777217 and
                    // 16777216 compare as equal.
                    return (float.Parse(left.ToString()) < float.Parse(right.ToString()));
                default:
                    break;
            }
            // Reached only for values outside the defined enum members.
            return false;
        }

        // Per Data64 bug, use real number compairson for
        // all unsigned object
        public static Boolean IsLessThanEqual(OzDataTypes type, object left, object right)
        {
            switch (type)
            {
                case OzDataTypes.F32:
                    return (float.Parse(left.ToString()) <= float.Parse(right.ToString()));
                case OzDataTypes.S16:
                case OzDataTypes.S32:
                case OzDataTypes.S8:
                    return (Int32.Parse(left.ToString()) <= Int32.Parse(right.ToString()));
                case OzDataTypes.BOOL:
                case OzDataTypes.U16:
                case OzDataTypes.U32:
                case OzDataTypes.U8:
                    // Per Data64, negative values can create
                    // a false OOR error...
                    if (float.Parse(left.ToString()) < 0 || float.Parse(right.ToString()) < 0)
                        return true;
                    return (float.Parse(left.ToString()) <= float.Parse(right.ToString()));
                default:
                    break;
            }
            return false;
        }

        // Per Data64 bug, use real number compairson for
        // all unsigned object
        public static Boolean IsMoreThan(OzDataTypes type, object left, object right)
        {
            switch (type)
            {
                case OzDataTypes.F32:
                    return (float.Parse(left.ToString()) > float.Parse(right.ToString()));
                case OzDataTypes.S16:
                case OzDataTypes.S32:
                case OzDataTypes.S8:
                    return (Int32.Parse(left.ToString()) > Int32.Parse(right.ToString()));
                case OzDataTypes.BOOL:
                case OzDataTypes.U16:
                case OzDataTypes.U32:
                case OzDataTypes.U8:
                    // Per Data64, negative values can create
                    // a false OOR error...
                    if (float.Parse(left.ToString()) < 0 || float.Parse(right.ToString()) < 0)
                        return true;
                    return (float.Parse(left.ToString()) > float.Parse(right.ToString()));
               default:
                    break;
            }
            return false;
        }

        // Per Data64 bug, use real number compairson for
        // all unsigned object
        public static Boolean IsMoreThanEqual(OzDataTypes type, object left, object right)
        {
            switch (type)
            {
                case OzDataTypes.F32:
                    return (float.Parse(left.ToString()) >= float.Parse(right.ToString()));
                case OzDataTypes.S16:
                case OzDataTypes.S32:
                case OzDataTypes.S8:
                    return (Int32.Parse(left.ToString()) >= Int32.Parse(right.ToString()));
                case OzDataTypes.BOOL:
                case OzDataTypes.U16:
                case OzDataTypes.U32:
                case OzDataTypes.U8:
                    // Per Data64, negative values can create
                    // a false OOR error...
                    if (float.Parse(left.ToString()) < 0 || float.Parse(right.ToString()) < 0)
                        return true;
                    return (float.Parse(left.ToString()) >= float.Parse(right.ToString()));
                default:
                    break;
            }
            return false;
        }
    }

}

namespace scr1000_gui.UserControls
{
    // for the IComboBox
     public struct EnumValue
    {
        /// <summary>
        /// Integer value of an enum member, paired with its display text in description.
        /// </summary>
        public int value;
        public string description;
    }

}
