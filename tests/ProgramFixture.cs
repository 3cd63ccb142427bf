using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using scr1000_gui.classes;
using Xunit;

// One serial port and one set of forms: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace scr1000_gui.Tests
{
    /// <summary>
    /// Starts the program the way clsMain does, with the serial port pointed at the device
    /// stand-in that test.sh links at SCR_DEVICE_PORT, and drives it through its own handlers.
    /// </summary>
    static class ProgramFixture
    {
        public static string DevicePort
        {
            get { return Environment.GetEnvironmentVariable("SCR_DEVICE_PORT") ?? "/dev/ttyUSB7"; }
        }

        public static MainForm Start(bool connect)
        {
            if (clsGlobal.g_DebugLog == null)
            {
                clsGlobal.g_DebugLog = new CommonForms.DebugLog();
            }
            Properties.Settings.Default.serDevName = DevicePort;
            Properties.Settings.Default.devModbusId = 1;
            clsGlobal.g_MainForm = new MainForm();
            clsGlobal.g_MainForm.Show();
            if (connect)
            {
                Call(clsGlobal.g_MainForm, "OpenComms");
            }
            Pump(() => false, 100);
            return clsGlobal.g_MainForm;
        }

        /// <summary>Calls a private member of the program, such as a menu's Click handler.</summary>
        public static object Call(object target, string method, params object[] args)
        {
            MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            return m.Invoke(target, args);
        }

        public static object Field(object target, string name)
        {
            return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
        }

        /// <summary>
        /// Sends a register the way the program's windows do (MainForm.Form_RequestHandler) and
        /// waits for the reply to be put in it.
        /// </summary>
        public static Register Send(MainForm main, Register reg)
        {
            reg.ErrorString = "pending";
            Assert.True(main.Form_RequestHandler(reg, EventArgs.Empty));
            Assert.True(Pump(() => reg.ErrorString != "pending"));
            return reg;
        }

        /// <summary>Runs the message loop until the condition holds or the time runs out.</summary>
        public static bool Pump(Func<bool> until, int milliseconds = 5000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                if (until())
                {
                    return true;
                }
                Thread.Sleep(10);
            }
            return until();
        }

        public static void Stop(MainForm main)
        {
            main.ParentClosingEvent = true;
            Call(main, "CloseComms");
            main.Dispose();
        }
    }
}
