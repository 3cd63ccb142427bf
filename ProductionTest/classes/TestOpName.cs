using System;
using System.Linq;
using EnumExtensions;

namespace ProductionTest.classes
{
    /// <summary>
    /// This Test Operator extracts the NAME from the "Name" line of the test data.
    /// </summary>
    public class TestOpName : TestOperator
    {
        private String myName;

        /// <summary>
        /// Initializes a new instance of the <see cref="TestOpName"/> class.
        /// </summary>
        /// <param name="data">Raw data constructing the operator.</param>
        /// <exception cref="Exception">An exception occurs if a problem is found with the raw data.</exception>
        public TestOpName( String[] data)
        {
            myType = OperatorTypes.TEST_NAME;
            String retStr = Load(data);

            if( retStr != null)
            {
                throw new Exception(retStr);
            }
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public String Name
        {
            get { return myName; }
        }

        /// <summary>
        /// Load the TEST NAME tag into the object.
        /// </summary>
        /// <param name="data">String array of DUT data from the line containing the Name tag.</param>
        /// <returns>The error string on failure.</returns>
        public override String Load(String[] data)
        {
            String errStr = null;

            // At least the keyword and one name field are required.
            if (data.Length <= 1)
            {
                myName = null;
                errStr = "LoadTestName: insufficient data fields.";
            }
            else
            {
                // Fields after [1] are ignored.
                myName = data[1].Trim();
            }
            return errStr;
        }

        public override void Run(object sender)
        {
            // Name lines are header data only, so running one throws.
            throw new Exception("TestOpName does not support Run Operation");
        }
    }
}
