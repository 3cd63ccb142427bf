using System;
using System.Windows.Forms;

namespace ProductionTest.classes
{
    public class TestOpPrompt:TestOperator
    {
        private string myMsg;
        private string myTitle;

        public TestOpPrompt(string[] data)
        {
            myType = OperatorTypes.PROMPT_BOX;
            string err = Load(data);
            if (err != null)
                throw new Exception(err);
        }

        public override void Run(object sender)
        {
            // Blocks the calling thread until the operator dismisses the box.
            MessageBox.Show(myMsg, myTitle);
        }

        public override string Load(string[] data)
        {
            string retVal = null;
            //fine the title that is next to the operator type.

            string title = data[1];
            string msg = "";

            //lop through the rest of the fields of the operator type

            for (int i = 2; i < data.Length; i++)
            {
                //add the each message to the formated string
                msg += (data[i].Trim().Replace("\"", "") + System.Environment.NewLine);
            }

            //The message must contain content
            if (msg.Length > 0)
            {
                myTitle = title;
                myMsg = msg;
            }
            else
            {
                retVal = "LoadPrompt: no message found.";
            }
            return retVal;
        }
    }
}
