using System;
using System.Linq;
using EnumExtensions;

namespace ProductionTest.classes
{
    /// <summary>
    /// This operator introduces a message to be printed to the business logic
    /// and historial log.
    /// </summary>
    public class TestOpPrint : TestOperator
    {
        private String myMsg;   //Message to be printed at the requested point in the test script.
        protected TermRequestor myTerm;

        /// <summary>
        /// Initializes a new instance of the <see cref="TestOpPrint"/> class.
        /// </summary>
        /// <param name="data">Raw data to construct the operator.</param>
        public TestOpPrint(String[] data)
        {
            myType = OperatorTypes.PRINT;
            // A default terminal is created before Load; the Terminal setter may replace it before
            // Run.
            myTerm = new TermRequestor();
            String retStr = Load(data);

            if (retStr != null)
            {
                throw new Exception(retStr);
            }
        }

        /// <summary>
        /// This operation just prints out the data requested from the procedure file.
        /// </summary>
        /// <param name="sender">Allow the sender to identify itself.</param>
        public override void Run(Object sender)
        {
            // The message is written to whatever terminal is set at run time.
            myTerm.Write(myMsg);
        }

        public TermRequestor Terminal
        {
            set { myTerm = value; }
        }

        /// <summary>
        /// Load the raw operator data and verify proper operator formatting.
        /// </summary>
        /// <param name="data">Raw input data for the test statement.</param>
        /// <returns>Null if there are no errors or an explaination of the error.</returns>
        public override String Load(String[] data)
        {
            String errStr = null;
            String msg = "";

            for (int i = 1; i < data.Length; i++)
            {
                // Fields after the keyword are joined with ", " after quotes are removed. For
                // example, "\"Hello\"" and " world" become "Hello, world".
                msg += data[i].Replace("\"", "").Trim() + ", ";
            }

            // This strips the trailing ", " left by the loop.
            msg = msg.Trim().Trim(',');

            // The check uses the cleaned message, so a field of only quotes or spaces, or a line
            // with only the keyword, returns the error.
            if (msg.Length > 0)
            {
                myMsg = msg;
            }
            else
            {
                errStr = "LoadPrint: no message found.";
            }

            return errStr;
        }
    }
}
