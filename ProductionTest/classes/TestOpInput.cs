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
    public class TestOpInput : TestOpCheck
    {
        protected String myMsg;     //Data entry request message to the user.
        protected String myTitle;   //Title of the Data Entry dialog.

        /// <summary>
        /// Initializes a new instance of the <see cref="TestOpInput"/> class.
        /// </summary>
        /// <param name="data">Raw data loaded from the test configurations.</param>
        public TestOpInput(String[] data) : base(data)
        {
            // Load is virtual, so for a TestOpInputBool this call runs the InputBool override
            // while the type still reads INPUT_BOX; the derived constructor changes the type
            // afterwards.
            myType = OperatorTypes.INPUT_BOX;
            // Load returns null on success or an error text otherwise. Any error text becomes an
            // exception, so a half-loaded operator is never handed back.
            String retStr = Load(data);

            if (retStr != null)
            {
                throw new Exception(retStr);
            }
        }

        /// <summary>
        /// Run the Input Prompt opertation and store the desired value in the 
        /// desired register location.  The input value can be scaled by some factor
        /// in this routine before storing it to the desired location.
        /// </summary>
        /// <param name="sender">Sender of the operation (Typically the document reader).</param>
        public override void Run(object sender)
        {
            float inValue = 0;
            String input = null;
            
            // TryParse fails on null, so the dialog always shows at least once. It keeps
            // reappearing until the entry parses as a float; Cancel or close leaves without a
            // value, so a report of this register fails.
            while (!float.TryParse(input, out inValue))
            {
                // "0.0" is the default text offered to the operator. The entry comes back through
                // the ref argument.
                if (InputBox.Show(myTitle, myMsg, "0.0", ref input) != DialogResult.OK)
                    return;
            }

            // The parsed value is stored as entered; Scaling from Load is not applied in this
            // method.
            Value = inValue;

            // The sender must be a TestReader; any other object makes this cast throw
            // InvalidCastException.
            TestReader rdr = (TestReader)sender;
            Debug.WriteLine("Writing " + Value + " to Dev(" + myDevice + ")@" + myAddress);
            rdr.StoreValue(myDevice, myAddress, Value);
        }

        /// <summary>
        /// Loads the Input Prompt operator with data interpreted from the specified file 
        /// from the "Input" keyword the to end of the line.
        /// </summary>
        /// <param name="data">Test script data.</param>
        /// <returns>Null if successful or the error message if there is a problem.</returns>
        public override String Load(String[] data)
        {
            String errStr = null;
            TestDevices dev;

            uint val;
            // Field layout: [0] keyword, [1] device, [2] address, [3] scale, [4] min, [5] max, [6]
            // title, [7..] message lines. Fewer than seven fields throws IndexOutOfRangeException
            // instead of returning an error text.
            if (uint.TryParse(data[1].Trim(), out val))
            {
                // Any unsigned number is cast, even one that matches no TestDevices member.
                dev = (TestDevices)val;
            }
            else
            {
                return "LoadInput:Device field not a number.";
            }

            int addr;
            if (!int.TryParse(data[2].Trim(), out addr))
            {
                return "LoadInput:Address field not a number.";
            }

            float scale;
            if (!float.TryParse(data[3].Trim(), out scale))
            {
                return "LoadInput:Scale field not a number.";
            }

            float min;
            if (!float.TryParse(data[4].Trim(), out min))
            {
                return "LoadInput:Min field not a number.";
            }

            float max;
            if (!float.TryParse(data[5].Trim(), out max))
            {
                return "LoadInput:Max field not a number.";
            }

            // The title is kept untrimmed.
            String title = data[6];

            String msg = "";
            for (int i = 7; i < data.Length; i++)
            {
                // Each remaining field becomes one line with quotes removed. For example, fields
                // "\"Enter\"" and "volts" give "Enter\r\nvolts\r\n".
                msg += data[i].Trim().Replace("\"", "") + Environment.NewLine;
            }
            // The message is empty only when exactly seven fields exist, because even an empty
            // field adds a newline. Members are assigned only on success, so a failed load leaves
            // earlier values in place.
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
                errStr = "LoadInput: no message found.";
            }

            return errStr;
        }

    }
}
