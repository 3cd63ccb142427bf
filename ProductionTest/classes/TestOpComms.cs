using System;
using System.Linq;
using EnumExtensions;

namespace ProductionTest.classes
{
    /// <summary>
    /// This Test Operator extracts the communication type from the COMMS line of the test data.
    /// </summary>
    public class TestOpComms : TestOperator
    {
        private CommsTypes myCommType;

        /// <summary>
        /// Initializes a new instance of the <see cref="TestOpComms"/> class.
        /// </summary>
        /// <param name="data">Raw data constructing the operator.</param>
        /// <exception cref="Exception">An exception occurs if a problem is found with the raw data.</exception>
        public TestOpComms( String[] data)
        {
            myType = OperatorTypes.COMMS;
            // NONE is kept when the field fails to parse.
            myCommType = CommsTypes.NONE;
            String retStr = Load(data);

            if( retStr != null)
            {
                throw new Exception(retStr);
            }
        }

        /// <summary>
        /// Gets the communication type requested in the Load the COMMS tag parameters.
        /// </summary>
        /// <value>Type of communications path to construct.</value>
        public CommsTypes Type
        {
            get { return myCommType; }
        }

        /// <summary>
        /// Load the COMMS tag into the object.
        /// </summary>
        /// <param name="data">String array of DUT data from the line containing the COMMS tag.</param>
        /// <returns>The error string on failure.</returns>
        public override String Load(String[] data)
        {
            String errStr = null;

            int val;
            if (data.Length < 2)
            {
                errStr = "LoadComms: insufficient data fields.";
            }
            else if (int.TryParse(data[1].Trim(), out val))
            {
                // Any integer is cast, even one outside the defined CommsTypes values.
                myCommType = (CommsTypes)val;
            }
            else
            {
                errStr = "LoadComms:Comms field not a number.";
            }
            return errStr;
        }

        public override void Run(object sender)
        {
            // COMMS lines only configure the connection, so running one throws.
            throw new Exception("TestOpComms does not support Run Operation");
        }
    }
}
