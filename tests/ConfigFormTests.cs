using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using scr1000_gui.classes;
using scr1000_gui.Forms;
using Xunit;
using static scr1000_gui.Tests.ProgramFixture;

namespace scr1000_gui.Tests
{
    /// <summary>
    /// The configuration window as Tools › Configuration opens it (MainForm.LoadConfigForm), its
    /// requests going through MainForm's queue to the device stand-in.
    /// </summary>
    public class ConfigFormTests
    {
        /// <summary>
        /// Starts the program connected, with 0x1100 = deviceValue, and opens the window on a
        /// file of a read/write U16 and a write-only F32 in Q8; returns once the U16 row has its
        /// device value.
        /// </summary>
        static ConfigForm Open(MainForm main, int deviceValue)
        {
            string file = Path.Combine(Path.GetTempPath(), "ConfigFormTests.ozCfg");
            File.WriteAllLines(file, new[] {
                "PID,DataType,Name,Description,Units,Value,Default,Min,Max,Access",
                "4352,0,Limit,Current limit,A,100,100,0,500,3",
                "4354,7,Gain,Loop gain,Q8,1.5,1,0,1000,2" });
            Send(main, new Register(Register.ModifierType.WRITE, 1, 0x1100, deviceValue));
            Send(main, new Register(Register.ModifierType.WRITE, 1, 0x1102, 0, Register.DataSize.SIZE_32_BITS));
            Properties.Settings.Default.lastConfigFile = file;
            ProgramFixture.Call(main, "mnuViewConfig_Click", main, EventArgs.Empty);
            ConfigForm cfg = (ConfigForm)ProgramFixture.Field(main, "myConfig");
            DataGridView grid = Grid(cfg);
            int target = ((DataGridViewColumn)ProgramFixture.Field(cfg, "dgColRealValue")).Index;
            Assert.True(ProgramFixture.Pump(() => grid.Rows[0].Cells[target].Value.ToString() == deviceValue.ToString() &&
                !grid.Rows[0].ReadOnly));
            return cfg;
        }

        static DataGridView Grid(ConfigForm cfg)
        {
            return (DataGridView)ProgramFixture.Field(cfg, "dgvConfig");
        }

        [Fact]
        public void ReadsParametersAndWritesAnEditedValue()
        {
            MainForm main = ProgramFixture.Start(true);
            try
            {
                ConfigForm cfg = Open(main, 321);
                DataGridView grid = Grid(cfg);

                // Hex typed into the Q8 row (never read, so it holds the file's decimal) is its
                // register value: 0x200 is 2.0, written by 0x10.
                grid.CurrentCell = grid[((DataGridViewColumn)ProgramFixture.Field(cfg, "dgColNewValue")).Index, 1];
                Assert.True(grid.BeginEdit(true));
                grid.EditingControl.Text = "0x200";
                Assert.True(grid.EndEdit());
                Assert.Equal(0x200, Send(main, new Register(Register.ModifierType.READ, 1, 0x1102, Register.DataSize.SIZE_32_BITS)).DataValue);

                // Closed and opened at once, as Comms › Properties › OK does when connected: the
                // window still applies replies once the stop's worker is done. The write goes as for
                // destination 0, so its echo does not reach the row.
                Send(main, new Register(Register.ModifierType.WRITE, 0, 0x1100, 654));
                ProgramFixture.Call(main, "CloseComms");
                ProgramFixture.Call(main, "OpenComms");
                int target = ((DataGridViewColumn)ProgramFixture.Field(cfg, "dgColRealValue")).Index;
                BackgroundWorker stop = (BackgroundWorker)ProgramFixture.Field(cfg, "bgStop");
                Assert.True(ProgramFixture.Pump(() => grid.Rows[0].Cells[target].Value.ToString() == "654" && !stop.IsBusy));
                Assert.True(((Timer)ProgramFixture.Field(cfg, "tmrUpdate")).Enabled);

                // Save › Cancel (its dialog closed) leaves the file as it was.
                string saved = File.ReadAllText(cfg.ConfigFile);
                Timer cancel = new Timer { Interval = 300 };
                cancel.Tick += (o, a) => { foreach (Form f in Application.OpenForms) if (f.Modal) { f.Close(); break; } };
                cancel.Start();
                ProgramFixture.Call(cfg, "bSave_Click", cfg, EventArgs.Empty);
                cancel.Stop();
                Assert.Equal(saved, File.ReadAllText(cfg.ConfigFile));

                // A file with no parameters empties the lists; Select/Deselect All has nothing to change.
                string empty = Path.Combine(Path.GetTempPath(), "ConfigFormTestsEmpty.ozCfg");
                File.WriteAllLines(empty, new[] { "PID,DataType,Name,Description,Units,Value,Default,Min,Max,Access" });
                cfg.LoadFromFile(empty);
                ((CheckBox)ProgramFixture.Field(cfg, "cbSelect")).Checked = false;
                Assert.Equal(0, grid.Rows.Count);
            }
            finally
            {
                ProgramFixture.Stop(main);
            }
        }

        [Fact]
        public void RowDeletedAfterShowHexComesBackFromTheCustomListWithItsDeviceValue()
        {
            MainForm main = ProgramFixture.Start(true);
            try
            {
                ConfigForm cfg = Open(main, 10);
                DataGridView grid = Grid(cfg);
                CheckedListBox list = (CheckedListBox)ProgramFixture.Field(cfg, "cbList");
                ((ToolStripMenuItem)ProgramFixture.Field(cfg, "cmxHex")).Checked = true;

                grid.Rows[0].Selected = true;
                ProgramFixture.Call(grid, "ProcessDataGridViewKey", new KeyEventArgs(Keys.Delete));
                Assert.Equal(1, grid.Rows.Count);
                Assert.False(list.GetItemChecked(0));

                // Ticking it again in the custom list reads it anew. The write goes as for
                // destination 0, so its echo does not reach the row.
                Send(main, new Register(Register.ModifierType.WRITE, 0, 0x1100, 77));
                list.SetItemChecked(0, true);
                list.SelectedIndex = 0;
                int target = ((DataGridViewColumn)ProgramFixture.Field(cfg, "dgColRealValue")).Index;
                Assert.Equal("0x1100", grid.Rows[1].Cells[0].Value);
                Assert.True(ProgramFixture.Pump(() => grid.Rows[1].Cells[target].Value.ToString() == "77"));
            }
            finally
            {
                ProgramFixture.Stop(main);
            }
        }
    }
}
