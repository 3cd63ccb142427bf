using System;
using System.Linq;
using EnumExtensions;

namespace ProductionTest.classes
{
    /// <summary>
    /// This Test Operator extracts the equipment information from the equipment line of the test data.
    /// </summary>
    public class TestOpEquipment : TestOperator
    {
        private String myPart;
        private String mySer;

        /// <summary>
        /// Initializes a new instance of the <see cref="TestOpEquipment"/> class.
        /// </summary>
        /// <param name="data">Raw data constructing the operator.</param>
        /// <exception cref="Exception">An exception occurs if a problem is found with the raw data.</exception>
        public TestOpEquipment( String[] data)
        {
            myType = OperatorTypes.EQUIPMENT;
            String retStr = Load(data);

            if( retStr != null)
            {
                throw new Exception(retStr);
            }
        }

        /// <summary>
        /// Gets the part number.
        /// </summary>
        /// <value>String value containing the loaded part number.</value>
        public String PartNumber
        {
            get { return myPart; }
        }

        /// <summary>
        /// Gets or sets the serial number of the target unit.
        /// </summary>
        /// <value>String value of the loaded serial number.</value>
        public String SerialNumber
        {
            get { return mySer; }
            set { mySer = value; }
        }

        /// <summary>
        /// Provide a human readable string including the PartNumber and SerialNumber 
        /// associated with the operator.
        /// </summary>
        /// <returns>The PartNumber and SerialNumber separated by " # ".</returns>
        public override string ToString()
        {
            // The result is part number, " # ", then serial number. A member that is still null
            // appears as empty text.
            return myPart + " # " + mySer;
        }

        /// <summary>
        /// Run Operator has no target behavior.
        /// </summary>
        public override void Run(Object sender)
        {
            // EQUIP lines only carry header data, so running one throws.
            throw new Exception("TestOpEquipment does not implement run operation");
        }

        /// <summary>
        /// Load the EQUIPMENT tag into the object.
        /// </summary>
        /// <param name="data">String array of DUT data from the line containing the EQUIPMENT tag.</param>
        /// <returns>The error string on failure.</returns>
        public override String Load(String[] data)
        {
            String errStr = null;

            // Layout: [1] part number, [2] serial number. Extra fields are ignored.
            if (data.Length < 3)
            {
                errStr = "LoadEquipment: insufficient data fields.";
            }
            else
            {
                myPart = data[1].Trim();
                mySer = data[2].Trim();
            }
            return errStr;
        }
    }
}
