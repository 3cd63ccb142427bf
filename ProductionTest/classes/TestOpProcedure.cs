using System;
using System.Linq;
using EnumExtensions;

namespace ProductionTest.classes
{
    /// <summary>
    /// This Test Operator extracts the NAME from the "Procedure" line of the test data.
    /// This is a subset of the TestOpName (to allow subclassing). 
    /// </summary>
    public class TestOpProcedure : TestOpName
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TestOpProcedure"/> class.
        /// </summary>
        /// <param name="data">Raw data constructing the operator.</param>
        /// <exception cref="Exception">An exception occurs if a problem is found with the raw data.</exception>
        public TestOpProcedure( String[] data) : base(data)
        {
            // The base constructor has already loaded the name; only the operator type changes
            // here.
            myType = OperatorTypes.PROCEDURE;
        }
    }
}
