using System;
using EnumExtensions;
using System.Threading;

namespace ProductionTest.classes
{
    /// <summary>
    /// This operator class defines the behavior of the Poll sequence typically used
    /// to check and control external sychronous behaviors with the DUT.
    /// </summary>
    public class TestOpPoll : TestOpReg
    {
        protected float myMin;      //Minimum value to meet the POLL while loop condition.
        protected float myMax;      //Maximum value to meet the POLL while loop condition.

        protected int myUpdate;     //Periodic update duration for the poll underlying reads.
        protected int myTimeout;    //Poll timeout duration in ms (i.e. stop poll after x counts).
        /// <summary>
        /// The timer counts down by the update period on every Run, and reaching zero or below
        /// means timed out.
        /// </summary>
        protected int myTimer;      //Timer value used to determine if we have timed out (timeout - etime).
        
        /// <summary>
        /// Initializes a new instance of the <see cref="TestOpPoll"/> class.
        /// </summary>
        /// <param name="data">Raw data to construct the operator.</param>
        public TestOpPoll(String[] data)
        {
            myType = OperatorTypes.POLL;
            String retStr = Load(data);

            if (retStr != null)
            {
                throw new Exception(retStr);
            }
        }

        /// <summary>
        /// Gets the bottom limit to which poll will stop.
        /// </summary>
        /// <value>The minimum limit.</value>
        public float MinValue
        {
            get { return myMin; }
        }

        /// <summary>
        /// Gets the top limit to which poll will exit.
        /// </summary>
        /// <value>The maximum limit.</value>
        public float MaxValue
        {
            get { return myMax; }
        }

        /// <summary>
        /// Gets a value indicating whether the current value is within the limits.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is valid; otherwise, <c>false</c>.
        /// </value>
        public bool IsValid
        {
            get
            {
                if (Value >= MinValue &&
                    Value <= MaxValue)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Get if the tiemr value has gone beyond the timeout.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is timeout; otherwise, <c>false</c>.
        /// </value>
        public bool IsTimeout
        {
            get
            {
                // A configured timeout of 0 counts as timed out before any run.
                if (myTimer <= 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }


        /// <summary>
        /// Resets the timeout counter (i.e. reload).
        /// Call this to make the polling loop reset to its configured timeout, and resume polling.
        /// </summary>
        public void ResetTimer()
        {
            // Setting the timer back to the full timeout lets a poll that has timed out continue
            // for another full period.
            myTimer = myTimeout;
        }

        /// <summary>
        /// Run the Poll command sequence and update the operator values.
        /// </summary>
        /// <param name="sender">Allow the sender to identify itself.</param>
        public override void Run(Object sender)
        {
            // The read is only requested here; the reply arrives through the protocol, and Run
            // does not wait for it beyond the sleep below.
            myProtocol.RequestToSend(
                new TargetEventArgs(
                    TargetEventArgs.EventTypes.READ_REQUEST,
                    (int)myDevice,
                    (ushort)myAddress,
                    U16Data));

            // For example, update 1000 and timeout 5000 make IsTimeout true after five runs.
            Thread.Sleep(myUpdate);
            myTimer -= myUpdate;
        }

        /// <summary>
        /// Load the raw operator data and verify proper operator formatting.
        /// </summary>
        /// <param name="data">Raw input data for the test statement.</param>
        /// <returns>Null if there are no errors or an explaination of the error.</returns>
        public override String Load(String[] data)
        {
            String errStr = null;

            // Layout: [1] device, [2] address, [3] scale, [4] min, [5] max, [6] update ms, [7]
            // timeout ms.
            if (data.Length < 8)
            {
                return "LoadPoll:Insufficient field count.";
            }

            TestDevices dev;

            uint val;
            if (uint.TryParse(data[1].Trim(), out val))
            {
                dev = (TestDevices)val;
            }
            else
            {
                return "LoadPoll:Device field not a number.";
            }

            int addr;
            if (!int.TryParse(data[2].Trim(), out addr))
            {
                return "LoadPoll:Address field not a number.";
            }

            float scale;
            if (!float.TryParse(data[3].Trim(), out scale))
            {
                return "LoadPoll:Scale field not a number.";
            }

            float min;
            if (!float.TryParse(data[4].Trim(), out min))
            {
                return "LoadPoll:Min field not a number.";
            }

            float max;
            if (!float.TryParse(data[5].Trim(), out max))
            {
                return "LoadPoll:Max field not a number.";
            }

            int update;
            if (!int.TryParse(data[6].Trim(), out update))
            {
                return "LoadPoll:Update field not a number.";
            }

            int timeout;
            if (!int.TryParse(data[7].Trim(), out timeout))
            {
                return "LoadPoll:Timeout field not a number.";
            }


            myAddress = addr;
            myDevice = dev;
            myMax = max;
            myMin = min;
            Scaling = scale;
            // The sign of the update is ignored, so -500 means 500 ms, and 0 means 1 ms so the
            // timer still runs down.
            myUpdate = Math.Max(Math.Abs(update), 1);
            // Math.Abs throws OverflowException for int.MinValue.
            myTimer = myTimeout = Math.Abs(timeout);
            // Starting one below the minimum keeps IsValid false until a read replaces the value.
            Value = myMin - 1; //Prime the data to be controllable in the trigger setting in the derived object.
            return errStr;
        }
    }
}
