/*
 * Holds one configuration parameter as a named record with a register, a data type, an access
 * level, units, range limits, a password, status and display flags, and two decimal values exposed
 * as NewValue and TargetValue. The decimal values are kept in real units, and the _Int properties
 * convert them to and from fixed-point integers whenever Units contains "Q" followed by a count of
 * fractional bits. ToArray flattens the record into an 11-column row, formatting values as hex
 * when ShowHex is set. The constructor fills in placeholder text, zero values and a read register
 * built from the parameter id.
 */
using System;
using System.Linq;
using EnumExtensions;

namespace scr1000_gui.classes
{
    public class OzConfigParam
    {
        private Register myReg;
        private OzAccessLevel myAccessType;
        private OzDataTypes myDataType;
        private string myName;
        private string myDesc;
        private string myUnits;
        /// <summary>
        /// Both values are stored already scaled to real units, so the _Int getters and setters
        /// must run the Q conversion on every access.
        /// </summary>
        private decimal myNewValue;
        private decimal myRealValue;
        private decimal myDefValue;
        private decimal myMinValue;
        private decimal myMaxValue;
        private OzConfigDisplay myDisplay;
        private OzConfigStatus myStatus;
        private UInt32 myPassword;
        private bool showHex;
        /// <summary>
        /// Holds an OzUpdateStatus value as a plain int and starts at NOT_AVAILABLE.
        /// </summary>
        private int isUpdated;

        public OzConfigParam( UInt16 pId )
        {
            myName = "Parameter " + pId.ToString();
            myAccessType = OzAccessLevel.READ_ONLY;
            myPassword = 0;
            myDefValue = (decimal)0.0;
            myMaxValue = (decimal)0.0;
            myMinValue = (decimal)0.0;
            myNewValue = (decimal)0.0;
            myRealValue = (decimal)0.0;
            myUnits = "Units";
            myDesc = "Description";
            myStatus = OzConfigStatus.SUCCESS;
            myDisplay = OzConfigDisplay.ALL;
            myReg = new Register(Register.ModifierType.READ, 0, pId);
            showHex = false;
            isUpdated = OzUpdateStatus.NOT_AVAILABLE;
        }

        public string Name
        {
            get { return myName; }
            set { myName = value; }
        }

        public UInt16 PID
        {
            get
            {
                // The constructor always assigns a register, so the 0 fallback only applies if
                // that never happened; otherwise the id is whatever Address the register reports.
                if (myReg == null)
                    return (0);
                return (myReg.Address);
            }
        }

        public Register Register
        {
            get { return myReg; }
        }

        public decimal NewValue
        {
            get { return myNewValue; }
            set { myNewValue = value; }
        }

        public Int32 NewValue_Int
        {
            get { return GetQValue(myNewValue); }
            set
            {
                Int32 tmpValue;
                // Signed types are narrowed before scaling: for S16, 65535 casts to Int16 as -1,
                // so the stored value becomes negative rather than large. The S32 cast changes
                // nothing on an Int32, and other types pass through unchanged.
                if (DataType == OzDataTypes.S16)
                    tmpValue = (Int16)value;
                else if (DataType == OzDataTypes.S32)
                    tmpValue = (Int32)value;
                else
                    tmpValue = value;

                myNewValue = GetFloatValue(tmpValue);
            }
        }

        public decimal TargetValue
        {
            get { return myRealValue; }
            set { myRealValue = value; }
        }

        public Int32 TargetValue_Int
        {
            get { return GetQValue(myRealValue); }
            set
            {
                Int32 tmpValue;
                if (DataType == OzDataTypes.S16)
                    tmpValue = (Int16)value;
                else if (DataType == OzDataTypes.S32)
                    tmpValue = (Int32)value;
                else
                    tmpValue = value;
                myRealValue = GetFloatValue(tmpValue);
            }
        }

        /// <summary>
        /// Converts a real value to its raw fixed-point integer by scaling by 2^q. For example, 1.5
        /// with units "Q8" gives 1.5 × 256 = 384. The multiply is done in float and double, and the
        /// result is truncated toward zero. Without a Q, or with Q0, the value is simply truncated.
        /// </summary>
        private Int32 GetQValue(decimal value)
        {
            Int32 realValue = (Int32)value;
            if (this.Units.ToUpper().Contains("Q"))
            {
                string upperCase = this.Units.ToUpper();
                // Everything after the first Q is parsed, so "Q15" gives 15. Units of just "Q", or
                // with text after the digits, make Int32.Parse throw, and null Units throws
                // earlier at ToUpper.
                int qVal = Int32.Parse(upperCase.Substring(upperCase.IndexOf("Q") + 1));
                if (qVal > 0)
                {
                    double m = Math.Pow(2,qVal);
                    realValue = (Int32)(m * (float)value);
                }
            }
            return (realValue);
        }

        /// <summary>
        /// This is the inverse of GetQValue: it multiplies by 2^-q, so 384 with "Q8" becomes 1.5.
        /// The arithmetic runs in double, which limits precision before the result is converted to
        /// decimal.
        /// </summary>
        private decimal GetFloatValue(Int32 value)
        {
            decimal realValue = value;
            if (this.Units.ToUpper().Contains("Q"))
            {
                string upperCase = this.Units.ToUpper();
                int qVal = Int32.Parse(upperCase.Substring(upperCase.IndexOf("Q") + 1));
                if (qVal > 0)
                {
                    double m = Math.Pow(2, (qVal * -1));
                    realValue = (decimal) (m * value);
                }
            }
            return (realValue);
        }

        public OzDataTypes DataType
        {
            get { return myDataType; }
            set { myDataType = value; }
        }

        public OzAccessLevel AccessLevel
        {
            get { return myAccessType; }
            set { myAccessType = value; }
        }

        public decimal DefaultValue
        {
            get { return myDefValue; }
            set { myDefValue = value; }
        }

        public decimal MinValue
        {
            get { return myMinValue; }
            set { myMinValue = value; }
        }

        public decimal MaxValue
        {
            get { return myMaxValue; }
            set { myMaxValue = value; }
        }

        public UInt32 Password
        {
            get { return myPassword; }
            set { myPassword = value; }
        }

        public OzConfigStatus Status
        {
            get { return myStatus; }
            set { myStatus = value; }
        }

        public OzConfigDisplay Display
        {
            get { return myDisplay; }
            set { myDisplay = value; }
        }

        public string Units
        {
            get { return myUnits; }
            set { myUnits = value; }
        }

        public string Description
        {
            get { return myDesc; }
            set { myDesc = value; }
        }

        public bool ShowHex
        {
            get { return showHex; }
            set { showHex = value; }
        }

        public int IsUpdated
        {
            get { return isUpdated; }
            set { isUpdated = value; }
        }

        /// <summary>
        /// Returns the columns in a fixed order: PID, type text, name, description, new, target,
        /// units, default, min, max and access text. Callers index them by position.
        /// </summary>
        public object[] ToArray()
        {
            Object[] array = new Object[11];
            array[0] = this.PID;
            array[1] = this.DataType.ToDescription();
            array[2] = this.Name;
            array[3] = this.Description;
            array[4] = this.NewValue;
            array[5] = this.TargetValue;
            array[6] = this.Units;
            array[7] = this.DefaultValue;
            array[8] = this.MinValue;
            array[9] = this.MaxValue;
            array[10] = this.AccessLevel.ToDescription();

            // Only the new and target values go through Q scaling here. The default, min and max
            // values are truncated to Int32 without scaling. Negative values print as two's
            // complement, so -1 shows as 0xFFFFFFFF.
            if (ShowHex == true)
            {
                string tmpStr = "0x" + this.NewValue_Int.ToString("X");
                array[4] = tmpStr;
                tmpStr = "0x" + this.TargetValue_Int.ToString("X");
                array[5] = tmpStr;
                tmpStr = "0x" + ((Int32)(this.DefaultValue)).ToString("X");
                array[7] = tmpStr;
                tmpStr = "0x" + ((Int32)(this.MinValue)).ToString("X");
                array[8] = tmpStr;
                tmpStr = "0x" + ((Int32)(this.MaxValue)).ToString("X");
                array[9] = tmpStr;
            }
            return array;
        }
    }
}
