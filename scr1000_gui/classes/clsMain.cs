using System;
using System.Windows.Forms;

namespace scr1000_gui.classes
{
    /// <summary>
    /// Holds the program entry point. Main is marked STAThread because Windows Forms needs a
    /// single-threaded apartment for its windows and clipboard.
    /// </summary>
    class clsMain
    {



        /***************************************************************************************
         * 
         * Name:         main
         * 
         * Description:  Main execution entry point for the scr1000 control center GUI.  In  this
         *               procedure we instantiate our two iniital objects, the main GUI form and
         *               the debug log.
         * 
         **************************************************************************************/
        [STAThread]
        static void Main()
        {
            // The try covers both setup and Application.Run, so an exception escaping the message
            // loop ends in the same error box as a startup failure. The saved logLevel number is
            // cast straight to DebugLogLevel, so it must match one of that enum's values.
            try
            {
                // instantiate the two primary form objects
                clsGlobal.g_MainForm = new MainForm();
                // load the main form, to the center of the screen
                clsGlobal.g_MainForm.StartPosition = FormStartPosition.CenterScreen;


                // strap on the library's debug log
                clsGlobal.g_DebugLog = new CommonForms.DebugLog();
                // snag the main form's icon
                clsGlobal.g_DebugLog.Icon = clsGlobal.g_MainForm.Icon;
                // set the global debug log trace level to what was saved in our settings file (if any)
                clsGlobal.g_DebugLog.LogLevel = (CommonForms.DebugLogLevel) Properties.Settings.Default.logLevel;

                // fire up and display the main gui form
                Application.Run(clsGlobal.g_MainForm);
            }
            catch (Exception e)
            {
                // pass back any InnerException message info
                string strMsg = "";

                // first copy the error message
                if (e.Message != null)
                {
                    // The newline puts any inner message on its own line below the outer one.
                    strMsg = strMsg + e.Message + System.Environment.NewLine;
                }

                // if there is an inner exception, copy the inner error message too
                if (e.InnerException != null)
                {
                    // Only one level of inner exception is shown; deeper causes are not included.
                    strMsg = strMsg + e.InnerException.Message;
                }

                // Display to the user
                MessageBox.Show(strMsg, "Lorrario Corp", MessageBoxButtons.OK, MessageBoxIcon.Error);

                // exit the gui (there is none when its constructor threw)
                if (clsGlobal.g_MainForm != null)
                    clsGlobal.g_MainForm.Close();

            }
        }
    }
}
