/*
 * Exercises the serial link at three levels. Through MainForm's queue, reads and writes reach the
 * device at ProgramFixture.DevicePort. A ModbusSerialDriver opened directly checks exception
 * replies, port errors and late replies. The dialogs and register windows run on top of these.
 * Modal dialogs are driven by WinForms Timers, whose ticks run on the UI thread inside the modal
 * loop. Each MainForm test stops the form in finally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using OzCanDriverLib;
using OzModbusLib;
using scr1000_gui.classes;
using scr1000_gui.Forms;
using Xunit;
using static scr1000_gui.Tests.ProgramFixture;

namespace scr1000_gui.Tests
{
    /// <summary>
    /// The serial link to the device stand-in as MainForm drives it, and the register windows on
    /// top of it.
    /// </summary>
    public class SerialLinkTests
    {
        [Fact]
        public void ReadsAndWritesGoThroughTheQueueToTheDevice()
        {
            MainForm main = ProgramFixture.Start(true);
            try
            {
                // Register 4080 on the device reads 2, and the driver tests below rely on the same
                // value.
                Assert.Equal(2, Send(main, new Register(Register.ModifierType.READ, 1, 4080)).DataValue);

                Send(main, new Register(Register.ModifierType.WRITE, 1, 0x1000, 1234));
                Assert.Equal(1234, Send(main, new Register(Register.ModifierType.READ, 1, 0x1000)).DataValue);

                // The value 0x00012345 does not fit in 16 bits. Reading it back whole shows that
                // both halves of the 32-bit write and read are combined.
                Send(main, new Register(Register.ModifierType.WRITE, 1, 0x1002, 0x00012345, Register.DataSize.SIZE_32_BITS));
                Assert.Equal(0x00012345, Send(main, new Register(Register.ModifierType.READ, 1, 0x1002, Register.DataSize.SIZE_32_BITS)).DataValue);

                // Disconnect and connect again with the production tester open: its CAN device is open again.
                ProgramFixture.Call(main, "mnuViewTest_Click", null, EventArgs.Empty);
                // The tester is opened before disconnecting, so reconnecting has to reopen its CAN
                // device as well.
                ProgramFixture.Call(main, "mnuCommsDis_Click", null, EventArgs.Empty);
                ProgramFixture.Call(main, "mnuCommsCon_Click", null, EventArgs.Empty);
                // The nested Field calls reach the tester's private canDevice through MainForm's
                // myTester.
                Assert.True(((CanDriver)ProgramFixture.Field(ProgramFixture.Field(main, "myTester"), "canDevice")).IsOpen);
            }
            finally
            {
                ProgramFixture.Stop(main);
            }
        }

        [Fact]
        public void StartWithAnUnusableSavedBaudRateEndsAfterItsMessage()
        {
            // Settings.Default is shared by every test, so the saved baud rate is restored in
            // finally.
            int baud = Properties.Settings.Default.serDevBaud;
            Properties.Settings.Default.serDevBaud = 0;
            clsGlobal.g_MainForm = null;
            // Presses OK on the error box that the start shows.
            Timer closer = new Timer { Interval = 100 };
            // Every 100 ms, each modal form is given DialogResult.OK. ToArray copies the list
            // first, because closing a form changes Application.OpenForms.
            closer.Tick += (s, e) => { foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray()) f.DialogResult = DialogResult.OK; };
            closer.Start();
            try
            {
                // Main is private and static, so it is called by reflection. The test passes only
                // if Main returns instead of hanging or throwing.
                typeof(clsMain).GetMethod("Main", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).Invoke(null, null);
            }
            finally
            {
                closer.Stop();
                Properties.Settings.Default.serDevBaud = baud;
            }
        }

        [Fact]
        public void DeviceExceptionReplyCarriesItsCode()
        {
            ModbusSerialDriver port = new ModbusSerialDriver();
            Assert.True(port.OpenPort(ProgramFixture.DevicePort, 57600, System.IO.Ports.Parity.None, 8, System.IO.Ports.StopBits.One, System.IO.Ports.Handshake.None));
            try
            {
                OzModbusMsg rx = null;
                // A count of 200 is refused by the device with ILLEGAL_DATA_VALUE. Transfer's own
                // return value is not checked here.
                port.Transfer(new OzModbusMsgReadRegRequest(1, 0x1000, 200), ref rx);
                Assert.Equal(FunctionType.EXCEPTION_RESPONSE, rx.FunctionCode & FunctionType.EXCEPTION_RESPONSE);
                Assert.Equal(OperationStatus.ILLEGAL_DATA_VALUE, rx.Status);
            }
            finally
            {
                port.ClosePort();
            }
        }

        [Fact]
        public void DriverReportsPortErrorsAndTakesAReplyOnItsLastPass()
        {
            ModbusSerialDriver port = new ModbusSerialDriver();
            OzModbusMsg rx = null;
            // Transfer before OpenPort returns false, and so does opening with an empty port name.
            Assert.False(port.Transfer(new OzModbusMsgReadRegRequest(1, 4080, 1), ref rx));
            Assert.False(port.OpenPort("", 57600, System.IO.Ports.Parity.None, 8, System.IO.Ports.StopBits.One, System.IO.Ports.Handshake.None));
            Assert.True(port.OpenPort(ProgramFixture.DevicePort, 57600, System.IO.Ports.Parity.None, 8, System.IO.Ports.StopBits.One, System.IO.Ports.Handshake.None));
            try
            {
                // One pass and no retry: the first reply comes too late, and is waiting when the
                // second request's only pass reads it.
                port.TransferTimeout = 1;
                port.TransferRetryCount = 0;
                // This first transfer gives up before the reply comes, so its result is not
                // checked. The sleep lets the late reply reach the port.
                port.Transfer(new OzModbusMsgReadRegRequest(1, 4080, 1), ref rx);
                System.Threading.Thread.Sleep(500);
                Assert.True(port.Transfer(new OzModbusMsgReadRegRequest(1, 4080, 1), ref rx));
                // The value 2 is the same one register 4080 gives through MainForm.
                Assert.Equal(new short[] { 2 }, rx.DataValues);
                System.Threading.Thread.Sleep(500);
            }
            finally
            {
                port.ClosePort();
            }
        }

        [Fact]
        public void CanBitRateIsKeptAsItsCode()
        {
            CommsForm.CommsDesc serial = new CommsForm.CommsDesc(ProgramFixture.DevicePort, 19200, 1);
            // The CAN rate is carried as the integer of an OzCanBitRate value, not as a bit rate.
            CommsForm.CommsDesc can = new CommsForm.CommsDesc(null, (int)OzCanBitRate._500K, 1);
            // Picks 1M and the CAN channel in the open dialog, then presses OK.
            Assert.Equal(DialogResult.OK, WhileOpen(f =>
            {
                ((ComboBox)ProgramFixture.Field(f, "cbCanBaud")).SelectedIndex = 0;
                ((ComboBox)ProgramFixture.Field(f, "cbCanPort")).SelectedIndex = 0;
                ((Button)ProgramFixture.Field(f, "bOk")).PerformClick();
            }, () => CommsForm.Show(ref serial, ref can)));
            // Index 0 of cbCanBaud gives the code for 1M, and the port name is the first device
            // that FindAllDevices lists.
            Assert.Equal((int)OzCanBitRate._1M, can.baudRate);
            Assert.Equal(CanDriver.FindAllDevices(null)[0].devName, can.portName);

            // With the saved ports gone nothing is selected; OK keeps their names.
            serial.portName = "/dev/ttyUSB99";
            // Neither name is in the dialog's lists, so nothing can be selected.
            can.portName = "gone";
            Assert.Equal(DialogResult.OK, WhileOpen(f => ((Button)ProgramFixture.Field(f, "bOk")).PerformClick(),
                () => CommsForm.Show(ref serial, ref can)));
            // OK with nothing selected keeps the names passed in, rather than clearing them.
            Assert.Equal("/dev/ttyUSB99", serial.portName);
            Assert.Equal("gone", can.portName);

            // Closed by its window button after that OK, the dialog is not confirmed.
            Assert.Equal(DialogResult.Cancel, WhileOpen(f => f.Close(), () => CommsForm.Show(ref serial)));
        }

        /// <summary>Shows the dialog and does the step on it once it is open.</summary>
        static DialogResult WhileOpen(Action<CommsForm> step, Func<DialogResult> show)
        {
            // show() blocks in the dialog's modal loop, and the timer ticks inside that loop, so
            // step runs while the dialog is open. Step runs on every tick until no CommsForm
            // remains. The timer is stopped in finally.
            Timer picker = new Timer { Interval = 100 };
            picker.Tick += (s, e) =>
            {
                // ToArray copies the list because step may close the form.
                foreach (CommsForm f in Application.OpenForms.OfType<CommsForm>().ToArray())
                {
                    step(f);
                }
            };
            picker.Start();
            try
            {
                return show();
            }
            finally
            {
                picker.Stop();
            }
        }

        [Fact]
        public void MonitorShowsScaledValueAndReopensAndDeletesFromItsMenu()
        {
            MainForm main = ProgramFixture.Start(true);
            try
            {
                ProgramFixture.Call(main, "mnuViewRxRegsAdd_Click", main, EventArgs.Empty);
                List<RegisterForm> monitors = (List<RegisterForm>)ProgramFixture.Field(main, "myMonitors");
                // Single asserts that the add created exactly one window.
                RegisterForm monitor = monitors.Single();
                ((TextBox)ProgramFixture.Field(monitor, "txtAddress")).Text = "4080";
                ((TextBox)ProgramFixture.Field(monitor, "txtScaling")).Text = "0.5";
                // This adds a row for register 4080 with scaling 0.5.
                ProgramFixture.Call(monitor, "bAdd_Click", monitor, EventArgs.Empty);

                DataGridView grid = (DataGridView)ProgramFixture.Field(monitor, "dgvParms");
                DataGridViewColumn value = (DataGridViewColumn)ProgramFixture.Field(monitor, "colValue");
                DataGridViewRow row = grid.Rows[grid.Rows.Count - 1];
                // The device returns 2 for register 4080, and 2 × 0.5 is shown as "1.0".
                Assert.True(ProgramFixture.Pump(() => row.Cells[value.Index].Value.ToString() == "1.0"));

                ToolStripMenuItem menu = (ToolStripMenuItem)ProgramFixture.Field(main, "mnuViewRxRegs");
                // The last menu entry is taken as this monitor's entry. Reopening from it after
                // Close shows the window was hidden rather than disposed.
                ToolStripItem item = menu.DropDownItems[menu.DropDownItems.Count - 1];
                monitor.Close();
                Assert.False(monitor.Visible);
                ProgramFixture.Call(main, "mnuViewRxRegsDev_Click", item, EventArgs.Empty);
                Assert.True(monitor.Visible);

                // A right click on a row header selects that row.
                grid.ClearSelection();
                System.Drawing.Rectangle header = grid.GetRowDisplayRectangle(row.Index, false);
                // The click is at x = 5, inside the row header, and at the vertical middle of the
                // row.
                ProgramFixture.Call(monitor, "dgvParms_MouseUp", grid, new MouseEventArgs(MouseButtons.Right, 1, 5, header.Y + header.Height / 2, 0));
                Assert.True(row.Selected);

                // Stop, Start and Stop again while the first Stop still waits for a value to be shown.
                Timer update = (Timer)ProgramFixture.Field(monitor, "tmrUpdate");
                // A value is queued and then Stop, Start, Stop are called. The timer must end
                // disabled, so the last Stop wins.
                monitor.UpdateValue(new Register(Register.ModifierType.READ, 1, 4080));
                monitor.Stop();
                monitor.Start();
                monitor.Stop();
                Assert.True(ProgramFixture.Pump(() => !update.Enabled));

                // The factory keeps one window for each direction.
                Assert.Equal(RegisterForm.RegisterDirection.TX_COMMANDS, RegisterForm.GetChildInstance(main, RegisterForm.RegisterDirection.TX_COMMANDS).FormType);
                // Each request must return a window of the direction asked for.
                Assert.Equal(RegisterForm.RegisterDirection.RX_MONITOR, RegisterForm.GetChildInstance(main, RegisterForm.RegisterDirection.RX_MONITOR).FormType);
            }
            finally
            {
                ProgramFixture.Stop(main);
            }
        }

        [Fact]
        public void CommandRowIsWrittenToTheDeviceAtItsRate()
        {
            MainForm main = ProgramFixture.Start(true);
            try
            {
                ProgramFixture.Call(main, "mnuViewTxRegsAdd_Click", main, EventArgs.Empty);
                RegisterForm command = ((List<RegisterForm>)ProgramFixture.Field(main, "myMonitors")).Single();
                ((TextBox)ProgramFixture.Field(command, "txtAddress")).Text = "4200";
                // This adds a command row for register 4200.
                ProgramFixture.Call(command, "bAdd_Click", command, EventArgs.Empty);
                DataGridView grid = (DataGridView)ProgramFixture.Field(command, "dgvParms");
                DataGridViewColumn raw = (DataGridViewColumn)ProgramFixture.Field(command, "colRawValue");
                DataGridViewRow row = grid.Rows[grid.Rows.Count - 1];

                // Edits that divide by a raw value or scaling of 0: an unreadable scaling becomes
                // 1, and with scaling 0 a value is restored from the raw value.
                DataGridViewColumn scaling = (DataGridViewColumn)ProgramFixture.Field(command, "colScaling");
                DataGridViewColumn value = (DataGridViewColumn)ProgramFixture.Field(command, "colValue");
                // Each tuple holds a column, the text entered and the text expected after
                // CellEndEdit. The "5" in Value falls back to "0" because scaling is 0 and the raw
                // value is still 0.
                foreach (var edit in new[] { Tuple.Create(scaling, "x", "1"), Tuple.Create(scaling, "0", "0"), Tuple.Create(value, "5", "0"), Tuple.Create(raw, "x", "0") })
                {
                    row.Cells[edit.Item1.Index].Value = edit.Item2;
                    // The handler is called directly with the edited cell's column and row.
                    ProgramFixture.Call(command, "dgvParms_CellEndEdit", grid, new DataGridViewCellEventArgs(edit.Item1.Index, row.Index));
                    Assert.Equal(edit.Item3, row.Cells[edit.Item1.Index].Value.ToString());
                }
                // The raw value is set without CellEndEdit, so the row's periodic write must pick
                // it up.
                row.Cells[raw.Index].Value = "77";

                // Replies reach every window, so the device is read back only after the row's rate.
                ProgramFixture.Pump(() => false, 1500);
                // The Pump above never succeeds, so it just runs the message loop for its 1500
                // limit before 77 is read back.
                Assert.Equal(77, Send(main, new Register(Register.ModifierType.READ, 1, 4200)).DataValue);
            }
            finally
            {
                ProgramFixture.Stop(main);
            }
        }
    }
}
