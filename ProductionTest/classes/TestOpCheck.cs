/*
 * Defines a register check step. Load parses a field row into device, register address, scale and
 * the allowed minimum and maximum. Run sends a read request for that register. IsValid compares
 * the scaled Value, held by the inherited register setters, against the range.
 */
using System;

namespace ProductionTest.classes
{
    public class TestOpCheck : TestOpReg
    {
        protected float myMin;
        protected float myMax;

        public TestOpCheck(string[] data)
        {
            myType = OperatorTypes.CHECK_REG;
            // Load runs inside the constructor, so a bad row throws and no half-loaded check comes
            // back; CreateOp turns that exception into its error string.
            string err = Load(data);
            if (err != null)
            {
                throw new Exception(err);
            }
        }

        public float MinValue { get { return myMin; } }
        public float MaxValue { get { return myMax; } }
        /// <summary>
        /// Both bounds are inclusive: with min 4.5 and max 5.5, a Value of 5.5 passes and 5.6
        /// fails.
        /// </summary>
        public bool IsValid { get { if (this.Value >= this.MinValue && this.Value <= this.MaxValue) return true; return false; } }

        public override void Run(object sender)
        {
            if (TargetDevice != TestDevices.NULL)
                myProtocol.RequestToSend(new TargetEventArgs(TargetEventArgs.EventTypes.READ_REQUEST, (int)TargetDevice, (ushort)RegisterAddress, U16Data));
        }

        public override string Load(string[] data)
        {
            string retVal = null;

            // Field 0 holds the operator keyword and fields 1 to 5 hold device, address, scale,
            // min and max, so a row of fewer than six fields is refused before any of them is
            // indexed.
            if (data.Length < 6)
                return "LoadCheck:Insufficient field count.";

            TestDevices theTarget = TestDevices.NULL;
            uint temp;
            if (uint.TryParse(data[1].Trim(), out temp))
                theTarget = (TestDevices)temp;
            else
                return "LoadCheck:Device field not a number.";

            int tempInt;
            if (int.TryParse(data[2].Trim(), out tempInt) == false)
                return "LoadCheck:Address field not a number.";

            float tempF;
            if (float.TryParse(data[3].Trim(), out tempF) == false)
                return "LoadCheck:Scale field not a number.";

            float tempMin;
            if (float.TryParse(data[4].Trim(), out tempMin) == false)
                return "LoadCheck:Min field not a number.";

            float tempMax;
            if (float.TryParse(data[5].Trim(), out tempMax) == false)
                return "LoadCheck:Max field not a number.";

            myAddress = tempInt;
            myDevice = theTarget;
            myMax = tempMax;
            myMin = tempMin;
            Scaling = tempF;

            return retVal;
        }
    }//TestOpCheck
}//ProductionTest.classes
