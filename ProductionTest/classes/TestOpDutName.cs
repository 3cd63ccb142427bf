using System;
using System.Linq;
using EnumExtensions;

namespace ProductionTest.classes
{
    /// <summary>
    /// This Test Operator extracts the NAME from the "DUTName" line of the test data.
    /// This is a subset of the TestOpName (to allow subclassing). 
    /// </summary>
    public class TestOpDutName : TestOpName
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TestOpDutName"/> class.
        /// </summary>
        /// <param name="data">Raw data constructing the operator.</param>
        /// <exception cref="Exception">An exception occurs if a problem is found with the raw data.</exception>
        public TestOpDutName( String[] data) : base(data)
        {
            // The base constructor has already run Load under TEST_NAME; the type becomes
            // TARGET_NAME only after that.
            myType = OperatorTypes.TARGET_NAME;
        }
    }
}
