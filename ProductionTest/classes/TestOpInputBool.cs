using System;
using System.Linq;
using EnumExtensions;
using System.Diagnostics;
using System.Windows.Forms;
using CommonForms;

namespace ProductionTest.classes
{
    /// <summary>
    /// This test operation will have the input prompt dialog come up and update the 
    /// interface when data is entered.
    /// </summary>
    public class TestOpInputBool : TestOpInput
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="TestOpInputBool"/> class.
        /// </summary>
        /// <param name="data">Raw data loaded from the test configurations.</param>
        public TestOpInputBool(String[] data)
            : base(data)
        {
            // This runs after the base constructor has already called this class's Load, so the
            // type is corrected only at this point.
            myType = OperatorTypes.INPUT_BOOL;
        }

        /// <summary>
        /// Run the Input Prompt opertation and store the desired value in the 
        /// desired register location.  The input value can be scaled by some factor
        /// in this routine before storing it to the desired location.
        /// </summary>
        /// <param name="sender">Sender of the operation (Typically the document reader).</param>
        public override void Run(object sender)
        {
            /*Bool version of prompt has no exit.  Requires a button click to continue */
            bool ret = false;
            // The dialog returns only on a button click, and ret carries the operator's choice
            // back.
            InputBox.Show(myTitle, myMsg, ref ret);
            // Yes is stored as 1 and No as 0, so limits and register writes see a numeric value.
            if (ret == true)
            {
                Value = 1;
            }
            else
            {
                Value = 0;
            }

            // The sender must be a TestReader, otherwise the cast throws.
            TestReader rdr = (TestReader)sender;
            Debug.WriteLine("Writing " + Value + " to Dev(" + myDevice + ")@" + myAddress);
            rdr.StoreValue(myDevice, myAddress, Value);
        }

        /// <summary>
        /// Loads the Input Prompt Bool operator with data interpreted from the specified file 
        /// from the "InputBool" keyword the to end of the line.
        /// </summary>
        /// <param name="data">Test script data.</param>
        /// <returns>Null if successful or the error message if there is a problem.</returns>
        public override String Load(String[] data)
        {
            String errStr = null;
            TestDevices dev;

            uint val;
            // The field layout matches TestOpInput: [1] device, [2] address, [3] scale, [4] min,
            // [5] max, [6] title, [7..] message. Fewer than seven fields throws
            // IndexOutOfRangeException.
            if (uint.TryParse(data[1].Trim(), out val))
            {
                // Any unsigned number is cast, even one without a matching device.
                dev = (TestDevices)val;
            }
            else
            {
                return "LoadInputBool:Device field not a number.";
            }

            int addr;
            if (!int.TryParse(data[2].Trim(), out addr))
            {
                return "LoadInputBool:Address field not a number.";
            }

            float scale;
            if (!float.TryParse(data[3].Trim(), out scale))
            {
                return "LoadInputBool:Scale field not a number.";
            }

            float min;
            if (!float.TryParse(data[4].Trim(), out min))
            {
                return "LoadInputBool:Min field not a number.";
            }

            float max;
            if (!float.TryParse(data[5].Trim(), out max))
            {
                return "LoadInputBool:Max field not a number.";
            }

            String title = data[6];

            String msg = "";
            for (int i = 7; i < data.Length; i++)
            {
                // Each field becomes one quote-free line followed by a newline.
                msg += data[i].Trim().Replace("\"", "") + Environment.NewLine;
            }
            // Members are assigned only on success; a failure leaves earlier values untouched.
            if (msg.Length > 0)
            {
                myAddress = addr;
                myDevice = dev;
                myTitle = title;
                Scaling = scale;
                myMsg = msg;
                myMin = min;
                myMax = max;
            }
            else
            {
                errStr = "LoadInputBool: no message found.";
            }

            return errStr;
        }

    }
}
