using System;
using EnumExtensions;

namespace ProductionTest.classes
{
    /// <summary>
    /// This Test Operator is used internally, but has no application during runtime.
    /// A "#" tag will be parsed as a comment and will launch this operator as its parse type.
    /// </summary>
    public class TestOpComment : TestOperator
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TestOpComment"/> class.
        /// </summary>
        /// <param name="data">Raw data constructing the operator.</param>
        public TestOpComment( String[] data)
        {
            // The line data is ignored and Load is never called, so construction never fails.
            myType = OperatorTypes.COMMENT;
        }

        public override void Run(object sender)
        {
            throw new Exception("TestOpComment does not support Run Operation");
        }

        public override String Load(String[] data)
        {
            // Any call to Load on a comment operator throws.
            throw new Exception("TestOpComment does not support Load Operation");
        }
    }
}
