using System;
using EnumExtensions;

namespace ProductionTest.classes
{
    /// <summary>
    /// This operator class defines the behavior of the END sequence typically used
    /// to demark the end of a subunit (Lopp, While, etc.)
    /// </summary>
    public class TestOpEnd : TestOperator
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TestOpEnd"/> class.
        /// </summary>
        /// <param name="data">Raw data to construct the operator.</param>
        public TestOpEnd(String[] data)
        {
            myType = OperatorTypes.END;
            // Load always succeeds, so END never throws.
            String retStr = Load(data);

            if (retStr != null)
            {
                throw new Exception(retStr);
            }
        }

        public override void Run(object sender)
        {
            //This ends the loop, no additional behavior required.
        }

        /// <summary>
        /// Load the raw operator data and verify proper operator formatting.
        /// </summary>
        /// <param name="data">Raw input data for the test statement.</param>
        /// <returns>Null if there are no errors or an explaination of the error.</returns>
        public override String Load(String[] data)
        {
            // END takes no fields; anything after the keyword is ignored.
            return null;
        }
    }
}
