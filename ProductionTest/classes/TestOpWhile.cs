using System;
using System.Collections.Generic;
using EnumExtensions;

namespace ProductionTest.classes
{
    /// <summary>
    /// This operator class defines the behavior of the While poll sequence typically used
    /// to check and control external sychronous behaviors with the DUT.
    /// It will behave very similar to the LOOP operator, with the exclusion of not requiring
    /// a specified number of loops, but rather be looping until the poll operation is true.
    /// The poll itself can have its own timeout which would be recovered similar to any poll
    /// operation as a value value is preloaded into the polling register and it times out only
    /// after reading back an incorrect value fo the allotted timeout time.
    /// By looping forever (i.e. arbitrarily large loop counter), it can use polling and the while
    /// operator to monitor the status of the DUT and the test, but still report on any exceptions.
    /// </summary>
    public class TestOpWhile : TestOpReg
    {
        /// <summary>
        /// This counts down once per Run and keeps going below zero.
        /// </summary>
        private int myLoopCnt;    //Remaining number of loop iterations.
        private int myLoopMax;    //Configured maximum number of loop iterations.
        private List<TestOperator> myOps; //Pointer to the operators to loop through.
        private bool myIncReport;     //Indicator to increment index markers of the reports for each pass through.
        /// <summary>
        /// The poller is built from this line's own device, address and limit fields.
        /// </summary>
        private TestOpPoll myPoll;  //Test Service Operator to Process the Polling Action

        /// <summary>
        /// Initializes a new instance of the <see cref="TestOpWhile"/> class.
        /// </summary>
        /// <param name="data">Raw data to construct the operator.</param>
        public TestOpWhile(String[] data)
        {
            myType = OperatorTypes.WHILE;
            String retStr = Load(data);

            if (retStr != null)
            {
                throw new Exception(retStr);
            }
        }

        /// <summary>
        /// Gets the TestOpPoll for this test op.
        /// </summary>
        /// <value>The poller operator.</value>
        public TestOpPoll Poller
        {
            get { return myPoll; }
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

        /// <summary>
        /// This method causes the update to evaluate whether the loop is done or not.
        /// If the loop is not done, the count is updated so that the TestReaders while
        /// operator can indicate if the loop is done or not.
        /// </summary>
        /// <param name="sender">The requesting test operator.</param>
        public override void Run(object sender)
        {
            int prevCnt = myLoopCnt;
            // The count is taken before decrementing, so the pass that reaches zero still
            // increments ids.
            myLoopCnt--;

            // Ids advance only while passes remain and the script asked for incrementing.
            if (prevCnt > 0 && myIncReport == true)
            {
                //Find out how many reports there exist in the loop.
                int numRep = 0;
                foreach (TestOperator o in myOps)
                {
                    if (o.OpType == OperatorTypes.REPORT_ITEM)
                    {
                        // Each report's last id segment advances by the number of reports in the
                        // body. For example, 1.1 and 1.2 with two reports become 1.3 and 1.4, so
                        // ids stay unique across passes.
                        numRep++;
                    }
                }

                //For each report located within the loop, update the operators
                //id to report in a unique manner.
                if (numRep > 0)
                {
                    foreach (TestOperator o in myOps)
                    {
                        if (o.OpType == OperatorTypes.REPORT_ITEM)
                        {
                            TestOpReportItem rep = (TestOpReportItem)o;
                            rep.IncrementId(numRep);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Load the raw operator data and verify proper operator formatting.
        /// </summary>
        /// <param name="data">Raw input data for the test statement.</param>
        /// <returns>Null if there are no errors or an explaination of the error.</returns>
        public override String Load(String[] data)
        {
            String errStr = null;

            // Layout: [1] to [5] as for POLL, [6] loop count, [7] report flag.
            if (data.Length < 8)
            {
                return "LoadWhile:Insufficient field count.";
            }

            //To use the poll, we need to build up the string array and pass it to the poll
            String[] polldata = new String[data.Length];
            // Working on a copy leaves the caller's fields [6] and [7] intact for the parsing
            // below.
            data.CopyTo(polldata, 0);

            //The poller itself doesn't loop, so just hardcode the update to 1 sec and the timeout to 5 sec.
            polldata[6] = "1000";
            polldata[7] = "5000";

            //Create the poller now.
            myPoll = new TestOpPoll(polldata);

            int loop;
            uint flag;
            bool inc;

            if (int.TryParse(data[6].Trim(), out loop) == false)
            {
                return "LoadWhile:Loop Count field not a number.";
            }

            if (uint.TryParse(data[7].Trim(), out flag) == true)
            {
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
            myLoopMax = myLoopCnt = loop;
            myIncReport = inc;
            // The list starts empty; the reader adds the body operators.
            myOps = new List<TestOperator>();

            return errStr;
        }
    }
}
