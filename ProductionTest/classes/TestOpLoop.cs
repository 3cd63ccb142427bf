using System;
using System.Collections.Generic;
using EnumExtensions;

namespace ProductionTest.classes
{
    /// <summary>
    /// This operator class defines the behavior of the Loop sequence typically used
    /// to check and control external sychronous behaviors with the DUT.
    /// </summary>
    public class TestOpLoop : TestOperator
    {
        /// <summary>
        /// This is the iteration count from the script; the reader expands the loop, and this class
        /// never counts it down.
        /// </summary>
        protected int myLoopCnt;    //Number of iterations of the loop.
        /// <summary>
        /// The list starts empty; the reader fills it after Load.
        /// </summary>
        protected List<TestOperator> myOps; //Pointer to the operators to loop through.
        protected bool myIncReport;     //Indicator to increment index markers of the reports for each pass through.

        /// <summary>
        /// Initializes a new instance of the <see cref="TestOpLoop"/> class.
        /// </summary>
        /// <param name="data">Raw data to construct the operator.</param>
        public TestOpLoop(String[] data)
        {
            myType = OperatorTypes.LOOP;
            String retStr = Load(data);

            if (retStr != null)
            {
                throw new Exception(retStr);
            }
        }

        /// <summary>
        /// Gets the loop count for LOOP operators.
        /// </summary>
        /// <value>The loop count.</value>
        public int LoopCnt
        {
            get { return myLoopCnt; }
        }

        /// <summary>
        /// Gets the operators for the loop (To be able to add the operators post loading).
        /// </summary>
        /// <value>The operators.</value>
        public List<TestOperator> Operators
        {
            get { return myOps; }
            set { myOps = value; }
        }

        /// <summary>
        /// Gets if increment of the report should be done.
        /// </summary>
        /// <value>
        /// <c>true</c> if [increment report]; otherwise, <c>false</c>.
        /// </value>
        public bool IncReport
        {
            get { return myIncReport; }
        }

        public override void Run(object sender)
        {
            //No behavior here; the loop is expanded by the reader.
        }

        /// <summary>
        /// Load the raw operator data and verify proper operator formatting.
        /// </summary>
        /// <param name="data">Raw input data for the test statement.</param>
        /// <returns>Null if there are no errors or an explaination of the error.</returns>
        public override String Load(String[] data)
        {
            String errStr = null;

            // Layout: [1] iterations, [2] operator count, [3] report flag (1 means increment ids).
            if (data.Length < 4)
            {
                return "LoadLoop:Insufficient field count.";
            }

            uint cnt = 0;

            int loop;
            int opCnt;
            uint flag;
            bool inc;

            if (uint.TryParse(data[1].Trim(), out cnt))
            {
                // A value above int.MaxValue wraps negative in this cast.
                loop = (int)cnt;
            }
            else
            {
                return "LoadLoop:Iteration field not a number.";
            }

            if (uint.TryParse(data[2].Trim(), out cnt))
            {
                opCnt = (int)cnt;
            }
            else
            {
                return "LoadLoop:Operator Count field not a number.";
            }

            if (uint.TryParse(data[3].Trim(), out flag))
            {
                // Only exactly 1 enables id incrementing; any other number disables it.
                if (flag == 1)
                {
                    inc = true;
                }
                else
                {
                    inc = false;
                }
            }
            else
            {
                return "LoadLoop:Report field not a number.";
            }

            //Post data
            myLoopCnt = loop;
            myIncReport = inc;
            // The operator count sets the list capacity only. A count that wrapped negative makes
            // the constructor throw ArgumentOutOfRangeException.
            myOps = new List<TestOperator>(opCnt);

            return errStr;
        }
    }
}
