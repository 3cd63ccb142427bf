/*
 * Drives the dashboard end to end through MainForm. The test seeds device registers with Send,
 * opens the dashboard through the private LoadDashForm, and reaches the private controls by
 * reflection through ProgramFixture.Field and Call. Because the lamps and monitors update only
 * when polled, each check waits in ProgramFixture.Pump until the condition holds or the time runs
 * out. The form is stopped in finally, so a failed assertion still shuts it down.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using scr1000_gui.classes;
using scr1000_gui.Forms;
using scr1000_gui.UserControls;
using Xunit;
using static scr1000_gui.Tests.ProgramFixture;

namespace scr1000_gui.Tests
{
    /// <summary>
    /// The dashboard as MainForm.LoadDashForm opens it on the device stand-in: fault lamps,
    /// monitors, commands, Reset Faults and the monitor's decimal places.
    /// </summary>
    public class DashTests
    {
        /// <summary>
        /// Reads one register on target 1 and returns the value from the reply that Send hands
        /// back.
        /// </summary>
        static int Read(MainForm main, ushort address)
        {
            return Send(main, new Register(Register.ModifierType.READ, 1, address)).DataValue;
        }

        [Fact]
        public void DashboardShowsTheDeviceAndWritesItsCommands()
        {
            MainForm main = ProgramFixture.Start(true);
            try
            {
                // Phase A current fault only (bit 1), 250 V, state 0.
                Send(main, new Register(Register.ModifierType.WRITE, 1, 0x4001, 2));
                // Register 0x4002 feeds the first status monitor, which must show "250". Register
                // 0x4003 feeds the enumerated one, which must show "Enum Val 0".
                Send(main, new Register(Register.ModifierType.WRITE, 1, 0x4002, 250));
                Send(main, new Register(Register.ModifierType.WRITE, 1, 0x4003, 0));

                ProgramFixture.Call(main, "LoadDashForm");
                DashForm dash = (DashForm)ProgramFixture.Field(main, "myDash");
                // The lamps are taken in control order, so index 0 is bit 0 and index 1 is bit 1.
                // With the value 2, only index 1 must show FAULT.
                UCDashFault[] faults = ((GroupBox)ProgramFixture.Field(dash, "gbFaults")).Controls.OfType<UCDashFault>().ToArray();
                Control.ControlCollection status = ((GroupBox)ProgramFixture.Field(dash, "gbStatus")).Controls;
                // This relies on the voltage monitor coming before the state monitor in gbStatus.
                UCDashMonitor volts = (UCDashMonitor)status[0];
                UCDashMonitor state = (UCDashMonitor)status[1];
                ProgressBar bar = (ProgressBar)ProgramFixture.Field(volts, "progBar");

                // Monitors first poll 5 s after they are made.
                Assert.True(ProgramFixture.Pump(() => faults[0].Status == UCDashFault.FaultType.NONE &&
                    faults[1].Status == UCDashFault.FaultType.FAULT && volts.Value == "250" &&
                    state.Value == "Enum Val 0", 10000));
                Assert.Equal(50, bar.Value);   // 250 of 500

                // A fault on a second register is polled as well.
                Send(main, new Register(Register.ModifierType.WRITE, 1, 0x4004, 1));
                // The write above sets 0x4004 to 1, so the lamp added here must reach FAULT once
                // it is polled.
                dash.AddFault(0, "Second register", new Register(Register.ModifierType.READ, 0x0A, 0x4004, 1, Register.DataSize.SIZE_16_BITS));
                // Last() relies on AddFault appending the new lamp after the existing ones.
                UCDashFault second = ((GroupBox)ProgramFixture.Field(dash, "gbFaults")).Controls.OfType<UCDashFault>().Last();
                Assert.True(ProgramFixture.Pump(() => second.Status == UCDashFault.FaultType.FAULT));

                // Two decimal places from the monitor's menu.
                ProgramFixture.Call(volts, "cxAdjDec_Click", new ToolStripMenuItem("2"), EventArgs.Empty);
                // The same value "250", shown with two places, becomes "250.00".
                Assert.Equal("250.00", volts.Value);

                Control.ControlCollection commands = ((GroupBox)ProgramFixture.Field(dash, "gbCommands")).Controls;
                ((TextBox)ProgramFixture.Field(commands[0], "txtValue")).Text = "77";
                ProgramFixture.Call(commands[0], "bSet_Click", null, EventArgs.Empty);
                ((ComboBox)ProgramFixture.Field(commands[1], "cbValue")).SelectedIndex = 0;
                // Setting SelectedIndex from code does not raise SelectionChangeCommitted, so the
                // handler is called by hand.
                ProgramFixture.Call(commands[1], "cbValue_SelectionChangeCommitted", null, EventArgs.Empty);
                // The writes are queued ahead of these reads.
                Assert.Equal(77, Read(main, 0x0000));
                // Index 0 of the combo box writes 0 to register 0x0001.
                Assert.Equal(0, Read(main, 0x0001));

                // Reset Faults clears the fault register 0x4001.
                Send(main, new Register(Register.ModifierType.WRITE, 1, 0x4001, 3));
                // The faults array was taken before AddFault, so it holds only the lamps for
                // 0x4001. The value 3 sets bits 0 and 1, which turns both of them to FAULT.
                Assert.True(ProgramFixture.Pump(() => faults.All(f => f.Status == UCDashFault.FaultType.FAULT)));
                ((Button)ProgramFixture.Field(dash, "bReset")).PerformClick();
                // Both lamps back at NONE shows that the reset write reached 0x4001 and was polled
                // back.
                Assert.True(ProgramFixture.Pump(() => faults.All(f => f.Status == UCDashFault.FaultType.NONE)));
            }
            finally
            {
                ProgramFixture.Stop(main);
            }
        }
    }
}
