using System;
using System.Linq;
using EnumExtensions;

namespace ProductionTest.classes
{
    /// <summary>
    /// This Test Operator extracts the local document path from the PATH line of the test data.
    /// </summary>
    public class TestOpPath : TestOperator
    {
        private String myPath;

        /// <summary>
        /// Initializes a new instance of the <see cref="TestOpPath"/> class.
        /// </summary>
        /// <param name="data">Raw data constructing the operator.</param>
        /// <exception cref="Exception">An exception occurs if a problem is found with the raw data.</exception>
        public TestOpPath(String[] data)
        {
            // Path stays null when the load fails.
            myPath = null;
            myType = OperatorTypes.PATH;
            String retStr = Load(data);

            if (retStr != null)
            {
                throw new Exception(retStr);
            }
        }

        /// <summary>
        /// Gets the saved path to reference as the local document path.
        /// </summary>
        /// <value>Path for the current working directory.</value>
        public String Path
        {
            get { return myPath; }
        }

        /// <summary>
        /// Load the PATH tag into the object.
        /// </summary>
        /// <param name="data">String array of DUT data from the line containing the PATH tag.</param>
        /// <returns>The error string on failure.</returns>
        public override String Load(String[] data)
        {
            String errStr = null;

            // Layout: [1] path. Further fields are ignored.
            if (data.Length < 2)
            {
                errStr = "LoadPath: insufficient data fields.";
            }
            else
            {
                // Only the text is stored; the folder's existence is not checked.
                myPath = data[1].Trim();
            }
            return errStr;
        }

        public override void Run(object sender)
        {
            //No applicable behavior here is defined.
        }
    }
}
