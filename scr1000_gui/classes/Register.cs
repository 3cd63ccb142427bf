using System;

namespace scr1000_gui.classes
{
    /// <summary>
    /// One device register request or reply: direction, size, target device, address, raw value
    /// and the scaling that turns the raw value into the shown one (shown = raw × Scaling).
    /// Serialized by RegFileReader, so every field must stay serializable.
    /// </summary>
    [Serializable]
    public class Register
    {
        public enum ModifierType
        {
            READ,
            WRITE
        }

        /// <summary>
        /// The value is the number of 16-bit Modbus words.
        /// </summary>
        public enum DataSize
        {
            SIZE_16_BITS = 1,
            SIZE_32_BITS = 2
        }

        private ModifierType myAccessType;
        private DataSize mySize;
        private byte myTarget;
        private ushort myAddress;
        private int myDataValue;
        private decimal myScaling;
        private string myErrorString;

        public Register()
            : this(ModifierType.READ, 0, 0, 0, 1M, DataSize.SIZE_16_BITS)
        {
        }

        public Register(ModifierType access, byte target, ushort address)
            : this(access, target, address, 0, 1M, DataSize.SIZE_16_BITS)
        {
        }

        public Register(ModifierType access, byte target, ushort address, int data)
            : this(access, target, address, data, 1M, DataSize.SIZE_16_BITS)
        {
        }

        public Register(ModifierType access, byte target, ushort address, decimal scaling)
            : this(access, target, address, 0, scaling, DataSize.SIZE_16_BITS)
        {
        }

        public Register(ModifierType access, byte target, ushort address, DataSize size)
            : this(access, target, address, 0, 1M, size)
        {
        }

        public Register(ModifierType access, byte target, ushort address, int data, DataSize size)
            : this(access, target, address, data, 1M, size)
        {
        }

        public Register(ModifierType access, byte target, ushort address, int data, decimal scaling, DataSize size)
        {
            myAccessType = access;
            myTarget = target;
            myAddress = address;
            myDataValue = data;
            myScaling = scaling;
            mySize = size;
            myErrorString = null;
        }

        public ModifierType AccessType { get { return myAccessType; } }

        public DataSize Size { get { return mySize; } }

        /// <summary>Target device id.</summary>
        public byte Target { get { return myTarget; } }

        public ushort Address { get { return myAddress; } }

        /// <summary>Raw value sent or received (for a failed request, the error code).</summary>
        public int DataValue
        {
            get { return myDataValue; }
            set { myDataValue = value; }
        }

        public decimal Scaling { get { return myScaling; } }

        /// <summary>Null when the last transfer succeeded, else the reason it failed.</summary>
        public string ErrorString
        {
            get { return myErrorString; }
            set { myErrorString = value; }
        }
    }
}
