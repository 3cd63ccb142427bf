using System;
using EnumExtensions;
using System.Threading;

namespace ProductionTest.classes
{
    /// <summary>
    /// This test operator introduces timed delays in the test sequence to allow the system
    /// to settle before moving on to the next operation.
    /// </summary>
    public class TestOpWait : TestOperator
    {
        /// <summary>
        /// The wait is in milliseconds.
        /// </summary>
        private int myData; //Storage location fo the operation data, in ms to wait.

        /// <summary>
        /// Initializes a new instance of the <see cref="TestOpWait"/> class.
        /// </summary>
        /// <param name="data">Raw data to construct the operator.</param>
        public TestOpWait(String[] data)
        {
            myType = OperatorTypes.WAIT;
            // Any error text from Load is thrown, so the operator never exists half-loaded.
            String retStr = Load(data);

            if (retStr != null)
            {
                throw new Exception(retStr);
            }
        }

        /// <summary>
        /// Gets the wait time in ms.
        /// </summary>
        /// <value>The wait time in ms.</value>
        public int WaitTime
        {
            get { return myData; }
        }

        /// <summary>
        /// This operation causes the test sequence to delay/sleep a specified amount of time.
        /// </summary>
        /// <param name="sender">Allow the sender to identify itself.</param>
        public override void Run(Object sender)
        {
            DateTime start = DateTime.Now;
            // This blocks the calling thread. A value of -1 waits forever, and other negative
            // values make Thread.Sleep throw ArgumentOutOfRangeException.
            Thread.Sleep(myData);

            DateTime stop = DateTime.Now;
            TimeSpan span = stop - start;
        }

        /// <summary>
        /// Load the raw operator data and verify proper operator formatting.
        /// </summary>
        /// <param name="data">Raw input data for the test statement.</param>
        /// <returns>Null if there are no errors or an explaination of the error.</returns>
        public override String Load(String[] data)
        {
            String errStr = null;

            int val;

            // Only field [1] is read; a line with a single field throws IndexOutOfRangeException.
            if (!int.TryParse(data[1].Trim(), out val))
            {
                return "LoadWait: Timer field not a number.";
            }
            else
            {
                myData = val;
            }

            return errStr;
        }
    }
}
