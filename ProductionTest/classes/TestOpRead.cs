/*
 * Holds the register-value logic shared by the register steps, and the write and read steps built
 * on it. TestOpReg keeps a raw 16-bit register word and its scaled float form in step: setting
 * U16Data multiplies by Scaling and treats words with the top bit set as signed, while setting
 * Value divides by Scaling and truncates to a word. TestOpWrite and TestOpRead parse device,
 * address and scale from a field row in Load, which their constructors call. Run posts a write or
 * read request carrying the word when a target device is set.
 */
using System;

namespace ProductionTest.classes
{
    public abstract class TestOpReg : TestOperator
    {
        private ushort myData;
        private float myDataFloat;
        private float myScaling = 1.0f;

        /// <summary>
        /// With Scaling 0.1, the word 0xFFF6 has bit 15 set, so it is taken as the signed value -10
        /// and Value becomes -1.0; the word 0x000A gives 1.0.
        /// </summary>
        public ushort U16Data { get { return myData; } set { myData = value; myDataFloat = myData * myScaling; if ((myData >> 15) == 1) myDataFloat = ((short)myData) * myScaling; } }
        /// <summary>
        /// A quotient above 65535 is clamped to the word 65535; otherwise the cast truncates, so
        /// with Scaling 0.1 a Value of 2.57 stores the word 25 while Value keeps 2.57.
        /// </summary>
        public float Value { get { return myDataFloat; } set { float val = value; val /= myScaling; if (val > 65535.0f) { myData = 65535; myDataFloat = 65535.0f * myScaling; } else { myData = (ushort)val; myDataFloat = value; } } }
        public float Scaling { get { return myScaling; } set {myScaling = value;} }
    }//TestOpReg

    public class TestOpWrite : TestOpReg
    {
        public TestOpWrite(string[] data)
        {
            myType = OperatorTypes.WRITE_REG;
            string err = Load(data);
            if (err != null)
                throw new Exception(err);
        }

        public override void Run(object sender)
        {
            if (TargetDevice != TestDevices.NULL)
                myProtocol.RequestToSend(new TargetEventArgs(TargetEventArgs.EventTypes.WRITE_REQUEST, (int)TargetDevice, (ushort)RegisterAddress, U16Data));
        }

        public override string Load(string[] data)
        {
            string retVal = null;
            TestDevices theTarget = TestDevices.NULL;
            uint temp;
            if (uint.TryParse(data[1].Trim(), out temp))
                theTarget = (TestDevices)temp;
            else
                return "LoadWrite:Device field not a number.";

            int tempInt;
            if (int.TryParse(data[2].Trim(), out tempInt) == false)
                return "LoadWrite:Address field not a number.";

            float tempF;
            if (float.TryParse(data[3].Trim(), out tempF) == false)
                return "LoadWrite:Scale field not a number.";

            float dataValue;
            if (float.TryParse(data[4].Trim(), out dataValue) == false)
                return "LoadWrite:Data field not a number.";

            myAddress = tempInt;
            myDevice = theTarget;
            // Scaling is set before Value so the data word is computed with this row's scale and
            // not the previous one.
            Scaling = tempF;
            this.Value = dataValue;

            return retVal;
        }
    }//TestOpWrite

    public class TestOpRead : TestOpReg
    {
        public TestOpRead(string[] data)
        {
            myType = OperatorTypes.READ_REG;
            string err = Load(data);
            if (err != null)
                throw new Exception(err);
        }

        public override void Run(object sender)
        {
            if (TargetDevice != TestDevices.NULL)
                myProtocol.RequestToSend(new TargetEventArgs(TargetEventArgs.EventTypes.READ_REQUEST, (int)TargetDevice, (ushort)RegisterAddress, U16Data));
        }

        public override string Load(string[] data)
        {
            string retVal = null;
            TestDevices theTarget = TestDevices.NULL;
            uint temp;
            if (uint.TryParse(data[1].Trim(), out temp))
                theTarget = (TestDevices)temp;
            else
                return "LoadRead:Device field not a number.";

            int tempInt;
            if (int.TryParse(data[2].Trim(), out tempInt) == false)
                return "LoadRead:Address field not a number.";

            float tempF;
            if (float.TryParse(data[3].Trim(), out tempF) == false)
                return "LoadRead:Scale field not a number.";

            myAddress = tempInt;
            myDevice = theTarget;
            Scaling = tempF;

            return retVal;
        }
    }//TestOpRead
}//ProductionTest.classes
