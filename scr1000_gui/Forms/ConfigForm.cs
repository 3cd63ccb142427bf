/*
 * Shows a target's configuration parameters in a grid, lets the user pick which ones appear, and
 * reads or writes their values as register requests raised through the RequestHandler event.
 * LoadFromFile fills the parameter list, the grid and the sort checklist through AddConfigElement.
 * ShowItem, ReadOne and WriteOne then build Register objects and pass each one to the listeners as
 * the sender. Replies come back through UpdateValue into a locked queue, which tmrUpdate_Tick
 * drains on the UI thread through GetParameters to update the matching rows. Start must run before
 * any request is sent; Stop disables sending and lets a background worker wait for the queue to
 * empty before the timer stops. The Tag strings "user", "ignore" and "deleted" on cbList and
 * cbSelect tell the check handlers whether a change came from the user or from code.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

using scr1000_gui.classes;
using EnumExtensions;

namespace scr1000_gui.Forms
{
    public partial class ConfigForm : Form
    {
        /// <summary>
        /// The one shared instance handed out by GetChildInstance. It is replaced once the old form
        /// has been disposed.
        /// </summary>
        private static ConfigForm m_ConfigForm;
        /// <summary>
        /// Path of the last file loaded or saved. It stays null until then, and bSave_Click uses
        /// that null to build a default file name.
        /// </summary>
        private string myConfigFile;
        /// <summary>
        /// This delegate type hides System.EventHandler inside the class and returns bool. Every
        /// request raised through it passes a Register as the sender and null as the arguments.
        /// </summary>
        public delegate bool EventHandler(object sender, EventArgs e);

        /// <summary>
        /// Replies accepted by UpdateValue wait here until GetParameters takes them. Both sides
        /// lock on the queue object itself.
        /// </summary>
        private Queue<Register> toBeUpdated;
        /// <summary>
        /// Set by Start and cleared by Stop. While it is false, ReadOne, ReadAll, WriteOne and
        /// WriteAll send nothing, and UpdateValue refuses replies.
        /// </summary>
        private bool isEnabled;

        /// <summary>
        /// The password is written to this address before any read or write of a parameter whose
        /// Password is nonzero, and always before a reset.
        /// </summary>
        private const ushort CFG_PW_ADDR = 8;
        /// <summary>
        /// Writing 1 here asks the target to reset its configuration. A successful reply triggers a
        /// read of CFG_STATUS_ADDR and a full re-read.
        /// </summary>
        private const ushort CFG_RESET_ADDR = 9;
        /// <summary>
        /// Writing 1 here asks the target to reload its values. A successful reply triggers a read
        /// of CFG_STATUS_ADDR.
        /// </summary>
        private const ushort CFG_RELOAD_ADDR = 10;
        /// <summary>
        /// This address is read after a reset or reload, and its value is compared against
        /// ConfigCmdStatus. GetParameters treats addresses below 0x1000 as commands and addresses
        /// from 0x1000 up as parameters, so these never collide with a PID.
        /// </summary>
        private const ushort CFG_STATUS_ADDR = 0x0800;

        /// <summary>
        /// Name shown in the title bar; it is empty until Rename runs.
        /// </summary>
        private string m_DeviceName = "";
        /// <summary>
        /// Set when a reset or reload reply arrives and before the status read is sent. The status
        /// reply uses it to pick "Reload" or "Reset" for its message.
        /// </summary>
        private bool cfgCmdWasReload;

        /// <summary>
        /// Parameter reads and writes carry this as a byte, so only its low 8 bits are sent.
        /// GetParameters drops parameter replies whose Target differs from it.
        /// </summary>
        private int myDestId;
        /// <summary>
        /// Index i here matches item i in cbList, because AddConfigElement appends to both
        /// together. Grid row order does not follow this list once rows have been hidden and shown
        /// again.
        /// </summary>
        private List<OzConfigParam> myConfig;

        /// <summary>
        /// Listeners added through RequestHandler. While it is null, reads and writes show an error
        /// box instead of sending.
        /// </summary>
        private event EventHandler myRequestDelegate;

        private const ushort CFG_BUSY_LABEL_PERSIST_CNT = 10; //number of persist cycles for busy label to remain
        /// <summary>
        /// Countdown in timer ticks. A tick that finds queued replies reloads it, and the busy
        /// label hides when it reaches zero.
        /// </summary>
        private ushort statLblPersCnt;

        /// <summary>
        /// Values the target reports at CFG_STATUS_ADDR after a reset or reload. GetParameters
        /// compares DataValue against these; FAIL_CTRL_ERR and any unlisted value both produce the
        /// "Failed Unexpectedly" message.
        /// </summary>
        public enum ConfigCmdStatus : int
        {
            [EnumDescription("Config Command Completed Successfully")]
            SUCCESS = 0,
            [EnumDescription("Config Command Failed - System is on")]
            FAIL_SYS_ON = 1,
            [EnumDescription("Config Command Failed - Invalid password")]
            FAIL_BAD_PW = 2,
            [EnumDescription("Config Command Failed - Controller error")]
            FAIL_CTRL_ERR = 3
        }

        public ConfigForm()
        {
            InitializeComponent();
            // With CheckOnClick, a single click toggles an item's check, so
            // cbList_SelectedIndexChanged sees the new state on the first click.
            this.cbList.CheckOnClick = true;
            toBeUpdated = new Queue<Register>();

            myConfig = new List<OzConfigParam>();

            // Write, Reload and Reset stay disabled until Start enables them.
            this.SetButtonStates(false);
            this.statLblPersCnt = 0;

            // With no saved folder, the open dialog starts in the executable's folder.
            if (String.IsNullOrEmpty(Properties.Settings.Default.configFilePath))
            {
                Properties.Settings.Default.configFilePath = System.IO.Path.GetDirectoryName(Application.ExecutablePath);
            }

            // Places the sort panel against the data panel before the form is first shown.
            this.resizeSortPanel();
        }

        /// <summary>
        /// The finalizer goes through the public Dispose, which reaches Dispose(bool) below.
        /// </summary>
        ~ConfigForm() { this.Dispose(); }

        /// <summary>
        /// Callers use this instead of new, so one window is kept. A fresh form is built only when
        /// none exists yet or the last one was disposed when the parent closed.
        /// </summary>
        public static ConfigForm GetChildInstance()
        {
            if ((m_ConfigForm == null) || (m_ConfigForm.IsDisposed))
            {
                m_ConfigForm = new ConfigForm();
            }
            return m_ConfigForm;
        }

        /// <summary>
        /// Unless MainForm is itself closing, closing this form only hides it, so the loaded
        /// parameters and grid survive. The form must be an MDI child of MainForm, because
        /// MdiParent is cast to it.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            MainForm myParent = (MainForm)MdiParent;
            if (!myParent.ParentClosingEvent)
            {
                e.Cancel = true;
                this.Visible = false;
                return;
            }

            base.OnClosing(e);
            this.Dispose();
        }

        /// <summary>
        /// The timer is stopped first so that no later tick runs GetParameters against disposed
        /// controls. Pending replies are then dropped; the null check allows Dispose to run before
        /// the queue exists.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            this.tmrUpdate.Stop();

            if ((this.toBeUpdated != null))
            {
                this.toBeUpdated.Clear();
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /* SORT OPTIONS RELATED FUNCTIONS ****************************/

        private void ConfigForm_Resize(object sender, EventArgs e)
        {
            // Keeps the sort panel beside the grid as the form is resized.
            this.resizeSortPanel();
        }

        /// <summary>
        /// Places pnlSort 3 px to the right of pnData, stretches it to the form width less 18, then
        /// sizes the filter boxes and list to end 12 px inside the group box. With the designer
        /// sizes, pnData Left 12 and Width 658 give Left 673. A form width of 838 gives 838 - 18 -
        /// 673 = 147. txtHideFilter at Left 23 gets 147 - 12 - 23 = 112.
        /// </summary>
        private void resizeSortPanel()
        {
            this.pnlSort.Location = new Point(this.pnData.Width + this.pnData.Left + 3, this.pnlSort.Top);

            this.pnlSort.Width = (this.Width - 18) - this.pnlSort.Left;
            this.txtHideFilter.Width = (this.gbSort.Width - 12) - this.txtHideFilter.Left;
            this.txtShowFilter.Width = (this.gbSort.Width - 12) - this.txtShowFilter.Left;
            this.cbList.Width = (this.gbSort.Width - 12) - this.cbList.Left;
        }

        /// <summary>
        /// Pins the Select/Deselect box near the panel bottom and stretches the list down to 7 px
        /// above it. With pnlSort Bottom 469 and a box height of 17, the box lands at 469 - 34 - 3
        /// = 432, and the list height becomes 432 - 139 - 7 = 286.
        /// </summary>
        private void gbSort_Resize(object sender, EventArgs e)
        {
            this.cbSelect.Location = new Point(this.cbSelect.Location.X, (this.pnlSort.Bottom - (this.cbSelect.Height * 2)) - 3);
            this.cbList.Height = (this.cbSelect.Top - this.cbList.Top) - 7;
        }

        /* PROPERTIES **********************************************/

        public event EventHandler RequestHandler
        {
            //Adding Events listener.
            add
            {
                // Each subscriber receives every Register this form wants sent, as the sender
                // argument.
                this.myRequestDelegate += value;
            }
            //Removing Event listener.
            remove
            {
                this.myRequestDelegate -= value;
            }
        }

        /// <summary>
        /// An empty name gives the plain title. The name is stored for TargetName either way, and
        /// it must not be null because its Length is read.
        /// </summary>
        public void Rename(string name)
        {
            if (name.Length > 0)
            {
                Text = name + " : Target Config";
            }
            else
            {
                Text = "Target Config";
            }

            m_DeviceName = name;
        }

        /// <summary>
        /// The setter goes through Rename so the title follows the name.
        /// </summary>
        public string TargetName
        {
            get { return this.m_DeviceName; }
            set { this.Rename(value); }
        }

        public int DestinationId
        {
            get { return this.myDestId; }
            set { this.myDestId = value; }
        }

        public string ConfigFile
        {
            get { return this.myConfigFile; }
            // Only the file name, not its folder, is shown. A missing file is logged and shown in
            // red but still stored, because FileInfo does not require the file to exist.
            set
            {
                this.myConfigFile = value;
                this.lblFile.ForeColor = Color.Black;
                if (!System.IO.File.Exists(this.myConfigFile))
                {
                    clsGlobal.g_DebugLog.WriteLine(new CommonForms.DebugLog.LogMsg(CommonForms.DebugLogLevel.DLL_ERROR, "ConfigForm.ConfigFile \"" + this.myConfigFile + "\" does not exist."));
                    this.lblFile.ForeColor = Color.Red;
                }

                FileInfo myFile = new FileInfo(this.myConfigFile);
                this.lblFile.Text = myFile.Name;
            }
        }

        /// <summary>
        /// The getter parses the box text as hex through GetPassword. The setter writes uppercase
        /// hex without a prefix, so 4660 shows as "1234". MaxLength limits only typing, so a value
        /// above 0xFFFF shows more than four digits.
        /// </summary>
        public uint Password
        {
            get { return this.GetPassword(); }
            set { this.txtPw.Text = value.ToString("X"); }
        }

        /* SORT CONTROLS EVENT HANDLERS ***************************/

        private void txtShowFilter_TextChanged(object sender, EventArgs e)
        {
            // Each keystroke re-runs the show filter, but only while Show Filter mode is selected.
            if (this.rbShowFilter.Checked)
            {
                this.RunFilter(true, this.txtShowFilter.Text);
            }
        }

        private void txtHideFilter_TextChanged(object sender, EventArgs e)
        {
            // Each keystroke re-runs the hide filter, but only while Hide Filter mode is selected.
            if (this.rbHideFilter.Checked)
            {
                this.RunFilter(false, this.txtHideFilter.Text);
            }
        }

        /// <summary>
        /// The check state read below has already been toggled by CheckOnClick. Setting a check
        /// from code does not raise this event, so ShowItem and HideItem do not call back into it.
        /// </summary>
        private void cbList_SelectedIndexChanged(object sender, EventArgs e)
        {
            int index = this.cbList.SelectedIndex;

            // The Select/Deselect box is refreshed only for user clicks; bulk changes refresh it
            // once at their end instead.
            if (this.cbList.Tag.ToString() == "user")
            {
                this.UpdateAllCb();
            }

            if (this.cbList.GetItemChecked(index))
            {
                this.ShowItem(index);
            }
            else
            {
                this.HideItem(index);
            }
        }

        private void cbList_Click(object sender, EventArgs e)
        {
            // Any click in the list switches to Custom mode, which disables both filter boxes.
            this.rbCustom.Checked = true;
        }

        /// <summary>
        /// Index is a position in myConfig and cbList, not a grid row.
        /// </summary>
        private void SetItemState(int index, bool visible)
        {
            if (visible)
            {
                this.ShowItem(index);
            }
            else
            {
                this.HideItem(index);
            }
        }

        private void ShowItem(int index)
        {
            // Checking the item from code raises no SelectedIndexChanged, so this cannot loop back
            // into cbList_SelectedIndexChanged.
            this.cbList.SetItemChecked(index, true);

            int j;
            //index is index of sort list, not data grid
            for (j = 0; j < dgvConfig.RowCount; j++)
            {
                // The PID cell holds either a number or "0x" text when Show Hex is on. "0x1000" is
                // turned into "4096" so it can be compared with the decimal PID text.
                string id = dgvConfig.Rows[j].Cells[dgColId.Index].Value.ToString();
                if (id.Contains("x"))
                {
                    id = HexStringToObject(id).ToString();
                }
                if (this.myConfig[index].PID.ToString() == id)
                {
                    break;
                }
            }
            //stop searching if we found it already in data grid
            if (j >= dgvConfig.RowCount)
            {
                //add emtpy row to datagrid, then add param data from config
                dgvConfig.Rows.Add(myConfig[index].ToArray());
                //convert to hex if option is checked
                if (this.cmxHex.Checked)
                {
                    // A new row arrives with the decimal PID from ToArray. In hex mode it is
                    // rewritten as text, so 4096 becomes "0x1000".
                    dgvConfig[dgColId.Index, dgvConfig.RowCount - 1].Value = DecToHexString(int.Parse(dgvConfig[dgColId.Index, dgvConfig.RowCount - 1].Value.ToString()));
                }
                else
                {
                    // The string overload turns plain digits such as "4096" into a decimal, so the
                    // cell then holds a decimal rather than ToArray's original value.
                    dgvConfig[dgColId.Index, dgvConfig.RowCount - 1].Value = HexStringToObject(dgvConfig[dgColId.Index, dgvConfig.RowCount - 1].Value.ToString());
                }
                //add text to cell
                int newValIndex = this.dgColNewValue.Index;
                // The row just added is always the last one.
                int irow = dgvConfig.Rows.Count - 1;
                if (myConfig[index].IsUpdated == OzUpdateStatus.NOT_AVAILABLE)
                {
                    // A parameter that has never been read shows "---" as its target value.
                    dgvConfig[dgColRealValue.Index, irow].Value = "---";
                }

                //make red if different from target's value
                if (dgvConfig[newValIndex, irow].Value.ToString() != dgvConfig[newValIndex + 1, irow].Value.ToString())
                {
                    // newValIndex + 1 is the Target's Value column, given the designer's column
                    // order. Any difference in text marks the user's value red.
                    dgvConfig[newValIndex, irow].Style.ForeColor = Color.Red;
                }

                //gray out for unknown or not updated, otherwise make clean
                if (myConfig[index].IsUpdated < OzUpdateStatus.UPDATED)
                {
                    // Any status that compares below UPDATED is shown with the pending background.
                    dgvConfig[dgColRealValue.Index, irow].Style.BackColor = Color.PaleGoldenrod;
                }
                else
                {
                    // Copying the user's value cell background clears the pending highlight.
                    dgvConfig[dgColRealValue.Index, irow].Style.BackColor = dgvConfig[newValIndex, irow].Style.BackColor;
                }
            }

            //read from target, by the ID as the grid shows it
            this.ReadOne(this.cmxHex.Checked ? DecToHexString(myConfig[index].PID) : myConfig[index].PID.ToString());
        }

        /// <summary>
        /// Sets every parameter shown or hidden by a case-insensitive substring test on its trimmed
        /// Name or Description. Matches get showMatches and the rest get the opposite; an empty
        /// filter shows everything in either mode. For example, "gain" in Show mode keeps only
        /// parameters mentioning gain, and Hide mode keeps all the others. Every parameter shown
        /// this way also requests a read.
        /// </summary>
        private void RunFilter(bool showMatches, string filter)
        {
            if (myConfig == null)
            {
                // The list is created in the constructor, so this guard only matters if that ever
                // changes.
                return;
            }

            for (int i = 0; i < myConfig.Count; i++)
            {
                if (filter.Length == 0)
                {
                    this.SetItemState(i, true);  //show all
                }
                else
                {
                    // A filter of spaces only is not empty, but it trims to "", which every string
                    // contains. So Show mode then shows all parameters and Hide mode hides all of
                    // them.
                    if ((myConfig[i].Name.ToLower().Trim().Contains(filter.ToLower().Trim()) ||
                        (myConfig[i].Description.ToLower().Trim().Contains(filter.ToLower().Trim()))))
                    {
                        this.SetItemState(i, showMatches);
                    }
                    else
                    {
                        this.SetItemState(i, !showMatches);
                    }
                }
            }
            // The "ignore" tag keeps cbSelect_CheckedChanged from treating the refreshed box state
            // as a user request to check or clear every item.
            this.cbSelect.Tag = "ignore";
            this.UpdateAllCb();
            this.cbSelect.Tag = "user";
        }

        /// <summary>
        /// Unchecks the list item and removes the grid row whose normalised PID matches
        /// myConfig[index]. When no row matches, nothing is removed. RemoveAt raises RowsRemoved,
        /// which is handled by dgvConfig_RowsRemoved.
        /// </summary>
        private void HideItem(int index)
        {
            this.cbList.SetItemChecked(index, false);
            //remove from dgv

            int j;
            //index is index of sort list, not data grid
            for (j = 0; j < dgvConfig.RowCount; j++)
            {
                // PID text is normalised from "0x" form in the same way as in ShowItem.
                string id = dgvConfig.Rows[j].Cells[dgColId.Index].Value.ToString();
                if (id.Contains("x"))
                {
                    id = HexStringToObject(id).ToString();
                }
                if (this.myConfig[index].PID.ToString() == id)
                {
                    break;
                }
            }
            //stop searching when we find id
            if (j < dgvConfig.RowCount)
            {
                dgvConfig.Rows.RemoveAt(j);
            }
        }

        /// <summary>
        /// Shows the list's overall state on the Select/Deselect box: Unchecked when nothing is
        /// checked, Checked when every item is, and Indeterminate otherwise. An empty list counts
        /// as nothing checked.
        /// </summary>
        private void UpdateAllCb()
        {
            // The "ignore" tag stops the box's CheckedChanged handler from applying this state
            // back onto every item.
            this.cbSelect.Tag = "ignore";
            if (this.cbList.CheckedItems.Count == 0)
            {
                this.cbSelect.CheckState = CheckState.Unchecked;
            }
            else if (this.cbList.CheckedItems.Count == this.cbList.Items.Count)
            {
                this.cbSelect.CheckState = CheckState.Checked;
            }
            else
            {
                this.cbSelect.CheckState = CheckState.Indeterminate;
            }
            this.cbSelect.Tag = "user";
        }

        /// <summary>
        /// This handler also runs when the button is unchecked, which is why the filter re-runs
        /// only when it becomes checked. Switching into this mode applies the current filter text
        /// at once.
        /// </summary>
        private void rbShowFilter_CheckedChanged(object sender, EventArgs e)
        {
            this.txtShowFilter.Enabled = true;
            this.txtHideFilter.Enabled = false;

            if (this.rbShowFilter.Checked)
            {
                this.RunFilter(true, this.txtShowFilter.Text);
            }
        }

        private void rbHideFilter_CheckedChanged(object sender, EventArgs e)
        {
            // This handler mirrors the Show Filter one: it enables only the hide box and re-runs
            // only when its button becomes checked.
            this.txtShowFilter.Enabled = false;
            this.txtHideFilter.Enabled = true;

            if (this.rbHideFilter.Checked)
            {
                this.RunFilter(false, this.txtHideFilter.Text);
            }
        }

        /// <summary>
        /// Custom mode leaves the current rows as they are and only disables both filter boxes.
        /// </summary>
        private void rbCustom_CheckedChanged(object sender, EventArgs e)
        {
            if (this.rbCustom.Checked)
            {
                this.txtShowFilter.Enabled = false;
                this.txtHideFilter.Enabled = false;
            }
        }

        /// <summary>
        /// On a user click, every item is set to the box's state; Indeterminate counts as hide.
        /// Changes made from code arrive with the "ignore" tag and are skipped.
        /// </summary>
        private void cbSelect_CheckedChanged(object sender, EventArgs e)
        {
            if (this.cbList.Items == null || this.cbList.Items.Count == 0)
            {
                return;
            }
            if (this.cbSelect.Tag.ToString() != "ignore")
            {
                bool vis = this.cbSelect.Checked;
                if (this.cbSelect.CheckState == CheckState.Indeterminate)
                {
                    vis = false;
                }
                this.cbList.Tag = "ignore";

                int i = 0;
                for (i = 0; i < this.cbList.Items.Count - 1; i++)
                {
                    this.SetItemState(i, vis);
                }

                this.cbList.Tag = "user";

                this.SetItemState(i, vis);

                // Any bulk change leaves the form in Custom mode.
                this.rbCustom.Checked = true;
            }
            this.cbSelect.Tag = "user";
        }

        /* BUTTON EVENT HANDLERS ***************************/
        private void bSave_Click(object sender, EventArgs e)
        {
            this.dlgSave.Title = "Save Target Congiguration to File";
            // With no file yet, the default name comes from the target name with spaces turned
            // into underscores, so "Unit 1" gives "Unit_1_config.ozCfg".
            if (this.ConfigFile == null)
            {
                this.dlgSave.FileName = this.TargetName.Replace(" ", "_") + "_config.ozCfg";
            }
            else
            {
                this.dlgSave.FileName = this.ConfigFile;
            }
            this.dlgSave.DefaultExt = "ozCfg";
            this.dlgSave.Filter = "OZCFG (Lorrario Corp Config) (*.ozCfg)|*.ozCfg";
            this.dlgSave.FilterIndex = 0;
            // Cancelling the dialog does not clear FileName, so its result decides.
            if (this.dlgSave.ShowDialog() != DialogResult.OK || this.dlgSave.FileName.Length == 0) { return; }

            // The whole parameter list is saved, including parameters currently hidden from the
            // grid.
            ConfigFileHandler.Error err =
                ConfigFileHandler.Write(this.dlgSave.FileName, this.myConfig);

            if (err.Id != ConfigFileHandler.ErrorTypes.NONE)
            {
                clsGlobal.g_DebugLog.WriteLine(new CommonForms.DebugLog.LogMsg(CommonForms.DebugLogLevel.DLL_ERROR, "ConfigForm.SaveToFile Error: " + err.errString));
                MessageBox.Show(err.errString, "Save File Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // The label switches to the chosen file even when the write reported an error. The
            // setter shows it in red if the file does not exist.
            this.ConfigFile = this.dlgSave.FileName;
        }

        private void bLoad_Click(object sender, EventArgs e)
        {
            this.dlgOpen.DefaultExt = "ozCfg";
            this.dlgOpen.Filter = "OZCFG (Lorrario Corp Config) (*.ozCfg)|*.ozCfg";
            this.dlgOpen.FilterIndex = 0;
            // Clearing the name first lets an empty name after the dialog mean that it was
            // cancelled.
            this.dlgOpen.FileName = "";
            this.dlgOpen.InitialDirectory = (Properties.Settings.Default.configFilePath); //set the directory to the last one used
            this.dlgOpen.Title = "Select Target Configuration File";
            this.dlgOpen.CheckFileExists = true;
            this.dlgOpen.ShowDialog(); // Show the dialog.

            if (this.dlgOpen.FileName.Length == 0) { return; }
            else
            {
                // The folder is remembered in the settings so the next open dialog starts there.
                Properties.Settings.Default.configFilePath = Path.GetDirectoryName(this.dlgOpen.FileName);
            }

            this.LoadFromFile(this.dlgOpen.FileName);
            // ReadAll sends nothing until Start has run.
            this.ReadAll();
        }

        /// <summary>
        /// Reads the file into a fresh list. On error, the current parameters and grid are kept and
        /// the error is shown. On success, the list, grid and checklist are cleared and rebuilt
        /// through AddConfigElement, which shows every parameter and requests its read.
        /// </summary>
        public void LoadFromFile(string fileName)
        {
            List<OzConfigParam> newConfig = null;
            ConfigFileHandler.Error err = ConfigFileHandler.Read(fileName, ref newConfig);

            if (err.Id != ConfigFileHandler.ErrorTypes.NONE)
            {
                clsGlobal.g_DebugLog.WriteLine(new CommonForms.DebugLog.LogMsg(CommonForms.DebugLogLevel.DLL_ERROR, "ConfigForm.LoadFile Error: " + err.errString));
                MessageBox.Show(err.errString, "Load File Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                this.ConfigFile = fileName;

                this.myConfig.Clear();
                this.dgvConfig.Rows.Clear();
                this.cbList.Items.Clear();
                foreach (OzConfigParam item in newConfig)
                {
                    this.AddConfigElement(item);
                }
            }
            // This runs after a failed read too. Turning Show Hex off rewrites the PID column of
            // whatever rows remain back to numbers.
            this.cmxHex.Checked = false;
        }

        /// <summary>
        /// Accepts a PID as decimal text or "0x" text. Only rows whose Access text contains R are
        /// read. For the matching parameter, it first writes the password when the parameter has
        /// one, then sends a 32-bit read for F32, U32 and S32 and a 16-bit read otherwise, to the
        /// destination id at the parameter's register address.
        /// </summary>
        private void ReadOne(string pid)
        {
            // The missing-listener check comes before the isEnabled check, so even an unstarted
            // form shows this box when no listener is set.
            if (this.myRequestDelegate == null)
            {
                MessageBox.Show("Read Event Handler not Set.", "Config Form", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (!isEnabled)
            {
                return;
            }

            // The busy label is set even when no row ends up matching.
            this.setStatLabel(true);

            Register myReg;
            Register.DataSize mySize;

            /* check if pid is hex */
            string hexPid = pid;
            // Despite its name, hexPid holds the decimal form: "0x1000" gives "4096". A row or
            // parameter matches on either form.
            if (pid.Contains("x"))
            {
                hexPid = HexStringToObject(pid).ToString();
            }
            //only read if config read allowed (R)
            foreach (DataGridViewRow myRow in this.dgvConfig.Rows)
            {
                if ((myRow.Cells[dgColId.Index].Value.ToString().ToLower() == pid.ToLower()) || (myRow.Cells[dgColId.Index].Value.ToString().ToLower() == hexPid.ToLower()))
                {
                    if (myRow.Cells[this.dgColAccess.Index].Value.ToString().ToUpper().Contains("R"))
                    {
                        foreach (OzConfigParam obj in this.myConfig)
                        {
                            if (obj.PID.ToString() == pid || obj.PID.ToString() == hexPid)
                            {
                                if (obj.Password != 0)
                                {
                                    // The password goes out with 0x00 in the argument where
                                    // parameter requests pass the destination id, just as the
                                    // reset and reload commands do.
                                    myReg = new Register(Register.ModifierType.WRITE, 0x00, CFG_PW_ADDR, (int)this.GetPassword());
                                    this.myRequestDelegate(myReg, null);
                                }

                                if ((obj.DataType == OzDataTypes.F32) ||
                                    (obj.DataType == OzDataTypes.U32) ||
                                    (obj.DataType == OzDataTypes.S32))
                                {
                                    mySize = Register.DataSize.SIZE_32_BITS;
                                }
                                else
                                {
                                    mySize = Register.DataSize.SIZE_16_BITS;
                                }


                                myReg = new Register(Register.ModifierType.READ, (byte)this.myDestId,
                                     obj.Register.Address, mySize);
                                this.myRequestDelegate(myReg, null);

                                obj.IsUpdated = OzUpdateStatus.NOT_UPDATED;
                                myRow.Cells[dgColRealValue.Index].Style.BackColor = Color.PaleGoldenrod;

                                // The row stays read-only until GetParameters applies the reply,
                                // so the value cannot be edited while a read is in flight.
                                myRow.ReadOnly = true;
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only parameters shown in the grid are read, one ReadOne per row, using the PID text as
        /// the grid shows it.
        /// </summary>
        private void ReadAll()
        {
            if (this.myRequestDelegate == null)
            {
                MessageBox.Show("Read Event Handler not Set.", "Config Form", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (!isEnabled)
            {
                return;
            }

            foreach (DataGridViewRow row in this.dgvConfig.Rows)
            {
                ReadOne(row.Cells[dgColId.Index].Value.ToString());
            }
        }

        /// <summary>
        /// tmrUpdate_Tick hides this label again once replies stop arriving.
        /// </summary>
        private void setStatLabel(bool read)
        {
            if (read)
            {
                this.lblStatus.Text = "Busy Reading Target...";
            }
            else
            {
                this.lblStatus.Text = "Busy Writing Target...";
            }
            this.lblStatus.Visible = true;
        }

        private void bWrite_Click(object sender, EventArgs e)
        {
            this.WriteAll();
        }

        /// <summary>
        /// Works like ReadOne, but requires W in the Access text and sends NewValue_Int with a
        /// WRITE. The row is neither locked nor recoloured here. Any write that is sent turns the
        /// Reload button red.
        /// </summary>
        private void WriteOne(string pid)
        {
            if (this.myRequestDelegate == null)
            {
                MessageBox.Show("Write Event Handler not Set.", "Config Form", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (!isEnabled)
            {
                return;
            }

            this.setStatLabel(false);

            Register myReg;
            Register.DataSize mySize;

            /* check if pid is hex */
            string hexPid = pid;
            // As in ReadOne, "0x" text is turned into its decimal form for matching.
            if (pid.Contains("x"))
            {
                hexPid = HexStringToObject(pid).ToString();
            }
            bool wrote = false;
            foreach (DataGridViewRow myRow in this.dgvConfig.Rows)

            {
                //only write if config write allowed (W)
                if ((myRow.Cells[dgColId.Index].Value.ToString().ToLower() == pid.ToLower()) || (myRow.Cells[dgColId.Index].Value.ToString().ToLower() == hexPid.ToLower()))
                {
                    if (myRow.Cells[this.dgColAccess.Index].Value.ToString().ToUpper().Contains("W"))
                    {
                        foreach (OzConfigParam obj in this.myConfig)
                        {
                            if (obj.PID.ToString() == pid || obj.PID.ToString() == hexPid)
                            {
                                if (obj.Password != 0)
                                {
                                    myReg = new Register(Register.ModifierType.WRITE, 0x00, CFG_PW_ADDR, (int)this.GetPassword());
                                    this.myRequestDelegate(myReg, null);
                                }

                                if ((obj.DataType == OzDataTypes.F32) ||
                                   (obj.DataType == OzDataTypes.U32) ||
                                   (obj.DataType == OzDataTypes.S32))
                                {
                                    mySize = Register.DataSize.SIZE_32_BITS;
                                }
                                else
                                {
                                    mySize = Register.DataSize.SIZE_16_BITS;
                                }

                                // The value sent is the integer form of the user's value, 32-bit
                                // or 16-bit by data type, just as the read size is chosen.
                                myReg = new Register(Register.ModifierType.WRITE, (byte)this.myDestId,
                                    obj.Register.Address, obj.NewValue_Int, mySize);
                                this.myRequestDelegate(myReg, null);

                                obj.IsUpdated = OzUpdateStatus.NOT_UPDATED; //make reload button red below - user needs to read the target values
                                wrote = true;
                                break;
                            }
                        }
                    }
                }
            }

            if (wrote)
            {
                /* color the reload button red */
                this.bReload.BackColor = System.Drawing.Color.Red;
                this.bReload.ForeColor = System.Drawing.Color.White;
            }
        }

        /// <summary>
        /// Writes every parameter shown in the grid and none that are hidden.
        /// </summary>
        private void WriteAll()
        {
            if (this.myRequestDelegate == null)
            {
                MessageBox.Show("Write Event Handler not Set.", "Config Form", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (!isEnabled)
            {
                return;
            }

            foreach (DataGridViewRow row in this.dgvConfig.Rows)
            {
                WriteOne(row.Cells[dgColId.Index].Value.ToString());
            }
        }

        /// <summary>
        /// Always sends the password before the reset command, whatever the parameters' own
        /// password settings. The button is only enabled between Start and Stop. The reply is
        /// handled in GetParameters, which blanks the target column, requests the status and
        /// re-reads every row.
        /// </summary>
        private void bReset_Click(object sender, EventArgs e)
        {
            this.setStatLabel(false);
            Register myReg = new Register(Register.ModifierType.WRITE, 0x00, CFG_PW_ADDR, (int)this.GetPassword());
            this.myRequestDelegate(myReg, null);

            myReg = new Register(Register.ModifierType.WRITE, 0x00, CFG_RESET_ADDR, 1);
            this.myRequestDelegate(myReg, null);

            clsGlobal.g_DebugLog.WriteLine(new CommonForms.DebugLog.LogMsg(CommonForms.DebugLogLevel.DLL_ERROR, this.TargetName + " config reset requested."));
        }

        /// <summary>
        /// Sends the reload command without a password. Without a listener it returns before
        /// logging. A successful reply requests the status and restores the Reload button's normal
        /// colours.
        /// </summary>
        private void bReload_Click(object sender, EventArgs e)
        {
            this.setStatLabel(false);
            Register myReg = new Register(Register.ModifierType.WRITE, 0x00, CFG_RELOAD_ADDR, 1);
            if (myRequestDelegate != null)
            {
                this.myRequestDelegate(myReg, null);
            }
            else
            {
                return;
            }

            clsGlobal.g_DebugLog.WriteLine(new CommonForms.DebugLog.LogMsg(CommonForms.DebugLogLevel.DLL_ERROR, this.TargetName + " config reload requested."));
        }

        /// <summary>
        /// Appends the parameter to myConfig, the grid and the checklist in the same order, so all
        /// three indexes match. SetItemState then finds the row just added and requests its read.
        /// Using myConfig.Count - 1 as the row index assumes the grid has exactly one row per
        /// parameter, as it does while LoadFromFile rebuilds both from empty.
        /// </summary>
        private void AddConfigElement(OzConfigParam cfgElement)
        {
            if (this.myConfig == null)
            {
                this.myConfig = new List<OzConfigParam>();
            }
            // The update status starts as NOT_AVAILABLE, which shows "---" until a reply arrives.
            cfgElement.IsUpdated = OzUpdateStatus.NOT_AVAILABLE;
            this.myConfig.Add(cfgElement);
            object[] row = cfgElement.ToArray();
            this.dgvConfig.Rows.Add(row);
            this.cbList.Items.Add(cfgElement.Name);
            this.SetItemState(this.myConfig.Count - 1, true);

            this.dgvConfig.Rows[this.myConfig.Count - 1].Cells[this.dgColNewValue.Index].Style.ForeColor = Color.Red;

            this.dgvConfig.Rows[this.myConfig.Count - 1].Cells[this.dgColRealValue.Index].Style.BackColor = Color.PaleGoldenrod;
            this.dgvConfig.Rows[this.myConfig.Count - 1].Cells[this.dgColRealValue.Index].Value = "---";
            this.UpdateAllCb();

        }

        private void dgvConfig_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            //uncheck the corresponding items in checkbox list
            if (dgvConfig.DeletedRows.Count > 0)
            {
                // The "deleted" tag is anything but "user", so list changes made here do not
                // refresh the Select/Deselect box one by one.
                cbList.Tag = "deleted";  //don't check/uncheck
                while (dgvConfig.DeletedRows.Count > 0)
                {
                    // Each row the grid control has queued in DeletedRows has its PID read back,
                    // whether that PID is held as a number or as "0x" text.
                    DataGridViewRow deletedRow = dgvConfig.DeletedRows.Dequeue();
                    // Column 0 holds the PID as ToArray boxed it, or as text once Show Hex has
                    // run, so it is read through its text like the other PID lookups.
                    ushort pidToRemove = Convert.ToUInt16(HexStringToObject(deletedRow.Cells[0].Value.ToString()));
                    for (ushort index = 0; index < myConfig.Count; index++)
                    {
                        if (myConfig[index].PID == pidToRemove)
                        {
                            // HideItem finds no grid row, since the row is already gone, so it
                            // only unchecks the list item.
                            SetItemState(index, false);
                        }
                    }
                }
                // After rows are removed, the form is in Custom mode and the Select/Deselect box
                // is refreshed once.
                rbCustom.Checked = true;
                cbList.Tag = "user";
                UpdateAllCb();
            }
        }


        /*****************************************/
        /* Events for right-click on data grid l */
        /*****************************************/

        private void dgvConfig_MouseUp(object sender, MouseEventArgs e)
        {
            // Only a right-click that hits column 0, the PID column, opens the Show Hex menu.
            if (e.Button == MouseButtons.Right)
            {
                DataGridView.HitTestInfo hitTestInfo = this.dgvConfig.HitTest(e.X, e.Y);

                if (hitTestInfo.ColumnIndex == 0)
                {
                    //only show for id column
                    cmxDgv.Show(this.dgvConfig, e.Location);
                }

            }
        }

        private void cmxHex_CheckedChanged(object sender, EventArgs e)
        {
            // Column 0 is dgColId, given the designer's column order. The menu item toggles on
            // each click, so the column alternates between its hex and decimal forms.
            this.ConvertColToHex(0, cmxHex.Checked);
        }

        /// <summary>
        /// When maximised, the Description column fills the spare width. In the Normal state it
        /// fills once, the grid redraws, and NotSet then keeps that width while letting the user
        /// resize the column. A minimised form changes nothing.
        /// </summary>
        private void dgvConfig_Resize(object sender, EventArgs e)
        {
            if (this.WindowState == FormWindowState.Maximized)
            {
                this.dgColFunc.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            }
            else if (this.WindowState == FormWindowState.Normal)
            {
                this.dgColFunc.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                this.dgvConfig.Update();
                this.dgColFunc.AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
            }

        }

        /// <summary>
        /// Holds the value a cell had when its edit began. HexStringToObject and UpdateParameter
        /// fall back to it when typed text does not parse, and it is null until the first edit
        /// starts.
        /// </summary>
        private object prevCellValue;

        private void dgvConfig_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            if (e.ColumnIndex >= 0 && e.RowIndex >= 0)
            {
                // This is saved for any column, though only the User's Value column uses it later.
                prevCellValue = dgvConfig[e.ColumnIndex, e.RowIndex].Value;
                // Mono parses the typed text with the converter of the value the cell holds, so a
                // decimal there refuses hex such as "0x200"; the cell keeps the value as text.
                if (prevCellValue != null)
                {
                    dgvConfig[e.ColumnIndex, e.RowIndex].Value = prevCellValue.ToString();
                }
            }
        }

        /// <summary>
        /// After an edit of the User's Value column, the text is parsed by data type and clamped
        /// into the row's Min..Max, with a row error when clamped. The parameter is updated and
        /// written at once; WriteOne sends only when started and the row allows W. For example,
        /// with Min 0 and Max 100, typing 150 sets the error text and the cell to 100, and 100 is
        /// written.
        /// </summary>
        private void dgvConfig_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex >= 0 && e.RowIndex >= 0 && dgvConfig.Columns[e.ColumnIndex].Index == this.dgColNewValue.Index)
            {
                if (dgvConfig[e.ColumnIndex, e.RowIndex].Value == null)
                {
                    return;
                }
                object min = dgvConfig[dgColMin.Index, e.RowIndex].Value,
                  max = dgvConfig[dgColMax.Index, e.RowIndex].Value;
                // Despite its name, this variable holds the Data Type column text, which OzTypes
                // maps to a type.
                String unit = dgvConfig[dgColDataType.Index, e.RowIndex].Value.ToString();
                object res = dgvConfig[e.ColumnIndex, e.RowIndex].Value;
                OzDataTypes type;

                if (dgvConfig[dgColUnit.Index, e.RowIndex].Value.ToString().ToUpper().Contains("Q"))
                {
                    type = OzDataTypes.F32; //FIXED-POINT is float
                }
                else
                {
                    type = OzTypes.GetDataType(unit);
                }

                // Value, Min and Max are parsed with the same type, so "0x20" on a U16 row becomes
                // 32 and is compared as an unsigned value.
                res = this.HexStringToObject(type, res.ToString());
                min = this.HexStringToObject(type, min.ToString());
                max = this.HexStringToObject(type, max.ToString());

                if (OzTypes.IsLessThan(type, res, min))
                {
                    dgvConfig.Rows[e.RowIndex].ErrorText = "Value must be greater than or equal to " + min.ToString();
                    dgvConfig[e.ColumnIndex, e.RowIndex].Value = min;
                }
                else if (OzTypes.IsMoreThan(type, res, max))
                {
                    dgvConfig.Rows[e.RowIndex].ErrorText = "Value must be less than or equal to " + max.ToString();
                    dgvConfig[e.ColumnIndex, e.RowIndex].Value = max;
                }
                else
                {
                    //Required below to clear icon after being corrected
                    dgvConfig.Rows[e.RowIndex].ErrorText = String.Empty;
                }

                // pidHexStr keeps the grid text for WriteOne, which accepts either form. pidStr is
                // converted to decimal for ushort.Parse.
                string pidStr = dgvConfig[dgColId.Index, e.RowIndex].Value.ToString();
                string pidHexStr = pidStr;
                if (pidStr.Contains("x"))
                {
                    pidStr = HexStringToObject(pidStr).ToString();
                }

                UpdateParameter(ushort.Parse(pidStr), dgvConfig[dgColNewValue.Index, e.RowIndex].Value);
                WriteOne(pidHexStr);

                //update value in dgv if showing hex
                foreach (OzConfigParam ozcp in myConfig)
                {
                    // Parameters flagged ShowHex have their value shown again as "0x" text in
                    // uppercase.
                    if ((ozcp.PID.ToString() == pidStr) && (ozcp.ShowHex))
                    {
                        dgvConfig[dgColNewValue.Index, e.RowIndex].Value = "0x" + ozcp.NewValue_Int.ToString("X");
                        break;
                    }
                }
            } //endif column index is correct
        }

        /// <summary>
        /// Runs whenever the User's Value cell is validated. An empty cell takes the target's value
        /// from the next column. The value is marked red or black by text comparison, then the text
        /// is normalised and stored in the parameter. For example, "ff" contains hex letters and
        /// becomes 255, "0x10" becomes 16 and "12.5" stays the decimal 12.5.
        /// </summary>
        private void dgvConfig_CellValidated(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex >= 0 && e.RowIndex >= 0 && e.ColumnIndex == this.dgColNewValue.Index)
            {
                if (dgvConfig[e.ColumnIndex, e.RowIndex].Value == null)
                {
                    dgvConfig[e.ColumnIndex, e.RowIndex].Value = dgvConfig[e.ColumnIndex + 1, e.RowIndex].Value;
                }
                if (dgvConfig[e.ColumnIndex, e.RowIndex].Value.ToString() != dgvConfig[e.ColumnIndex + 1, e.RowIndex].Value.ToString())
                {
                    dgvConfig[e.ColumnIndex, e.RowIndex].Style.ForeColor = Color.Red;
                }
                else
                {
                    dgvConfig[e.ColumnIndex, e.RowIndex].Style.ForeColor = Color.Black;
                }

                // The colour above is decided on the text before this normalisation.
                dgvConfig[e.ColumnIndex, e.RowIndex].Value = HexStringToObject(dgvConfig[e.ColumnIndex, e.RowIndex].Value.ToString());

                //update cell value in obj (needed when user changes hex/dec)
                string pid = dgvConfig[dgColId.Index, e.RowIndex].Value.ToString();
                if (pid.Contains("x"))
                {
                    pid = HexStringToObject(pid).ToString();
                }
                this.UpdateParameter(ushort.Parse(pid), dgvConfig[e.ColumnIndex, e.RowIndex].Value);

                //update value in dgv if showing hex
                foreach (OzConfigParam ozcp in myConfig)
                {
                    if ((ozcp.PID.ToString() == pid) && (ozcp.ShowHex))
                    {
                        dgvConfig[dgColNewValue.Index, e.RowIndex].Value = "0x" + ozcp.NewValue_Int.ToString("X");
                        break;
                    }
                }
            } //endif column index is correct
        }

        /// <summary>
        /// Clicking User's Value on a row whose last column, Access, lacks W makes that cell
        /// read-only so it cannot be edited. The column is matched by its Name string.
        /// </summary>
        private void dgvConfig_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            //Make New value editable only when we're clicking on it
            if (e.ColumnIndex >= 0 && e.RowIndex >= 0 && dgvConfig.Columns[e.ColumnIndex].Name == "dgColNewValue"
             && !dgvConfig[this.dgvConfig.Columns.Count - 1, e.RowIndex].Value.ToString().ToUpper().Contains("W")) //access write not allowed
            {
                this.dgvConfig[e.ColumnIndex, e.RowIndex].ReadOnly = true;
            }
        }

        /// <summary>
        /// Returns true only when the reply was queued. When the form is stopped or queuing throws,
        /// it returns false and the reply is dropped. Queued replies are applied later by
        /// GetParameters on a timer tick.
        /// </summary>
        public bool UpdateValue(Register newVal)
        {
            try
            {
                if (isEnabled)
                {
                    // Replies come from MainForm's handler thread, so the queue is changed under its lock.
                    lock (this.toBeUpdated)
                        this.toBeUpdated.Enqueue(newVal);
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// For the parameter with this PID, text containing x is stored as hex in NewValue_Int.
        /// Other text is parsed as a decimal into NewValue, falling back to the value held before
        /// the edit and then to 0. So "0x1F" gives 31, "12.5" gives 12.5, and unparsable text keeps
        /// the earlier number. Empty text changes nothing.
        /// </summary>
        private void UpdateParameter(int pid, object value)
        {
            if (value.ToString().Length > 0)
            {
                foreach (OzConfigParam obj in this.myConfig)
                {
                    if (pid == obj.PID)
                    {
                        if (value.ToString().ToLower().Contains("x"))
                        {
                            obj.NewValue_Int = (Int32)HexStringToObject(value.ToString());
                        }
                        else
                        {
                            decimal dec = 0;
                            if (Decimal.TryParse(value.ToString(), out dec))
                            {
                                obj.NewValue = dec;
                            }
                            else
                            {
                                if (Decimal.TryParse(prevCellValue.ToString(), out dec))
                                {
                                    obj.NewValue = dec;
                                }
                                else
                                {
                                    obj.NewValue = 0;
                                }
                            }
                        }
                        break;
                    }
                }
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Applies queued replies one by one. Replies at 0x1000 and above are parameter values;
        /// reset, reload and status replies are command results. Only one item is taken per lock,
        /// so UpdateValue can keep adding while a row is being redrawn.
        /// </summary>
        private void GetParameters()
        {
            while (this.toBeUpdated.Count > 0)
            {
                Register regUpd;
                lock (this.toBeUpdated)
                    regUpd = this.toBeUpdated.Dequeue();

                ushort addr = regUpd.Address;
                string disp;
                int size;
                string intAsHexStr;

                if (addr >= 0x1000)
                {
                    foreach (OzConfigParam obj in this.myConfig)
                    {
                        if (obj.PID == addr)
                        {
                            // A reply for another target is dropped without touching the
                            // parameter.
                            if (regUpd.Target != this.DestinationId)
                            {
                                break;
                            }
                            if (regUpd.ErrorString != null)
                            {
                                // With an error, DataValue is read as a status. Anything other
                                // than INVALID_PID is then reported as a bad password.
                                obj.Status = (OzConfigStatus)regUpd.DataValue;

                                if (obj.Status != OzConfigStatus.INVALID_PID)
                                {
                                    obj.Status = OzConfigStatus.BAD_PW;
                                }
                            }
                            else
                            {
                                obj.Status = OzConfigStatus.SUCCESS;
                                obj.TargetValue_Int = regUpd.DataValue;
                                obj.IsUpdated = OzUpdateStatus.UPDATED;
                            }

                            foreach (DataGridViewRow myRow in this.dgvConfig.Rows)
                            {
                                // Rows are matched on column 0, the PID, after turning any "0x"
                                // text into decimal.
                                string pid = myRow.Cells[0].Value.ToString();
                                if (pid.Contains("x"))
                                {
                                    pid = HexStringToObject(pid).ToString();
                                }
                                if (obj.PID.ToString() == pid)
                                {
                                    if (obj.Status == OzConfigStatus.SUCCESS)
                                    {
                                        if (!(obj.ShowHex))
                                        {
                                            disp = obj.NewValue.ToString();
                                            // The user's value keeps at most five digits after the
                                            // point and the target's value at most six. For
                                            // example, "1.23456789" becomes "1.23456" and
                                            // "1.234567", while "2.5" is shorter than either limit
                                            // and stays as it is.
                                            if (disp.Contains("."))
                                            {
                                                if ((disp.IndexOf(".") + 6) > disp.Length)
                                                {
                                                    size = disp.Length;
                                                }
                                                else
                                                {
                                                    size = disp.IndexOf(".") + 6;
                                                }
                                                disp = disp.Substring(0, size);
                                            }
                                            myRow.Cells[this.dgColNewValue.Index].Value = disp;

                                            disp = obj.TargetValue.ToString();
                                            if (disp.Contains("."))
                                            {
                                                if ((disp.IndexOf(".") + 7) > disp.Length)
                                                {
                                                    size = disp.Length;
                                                }
                                                else
                                                {
                                                    size = disp.IndexOf(".") + 7;
                                                }
                                                disp = disp.Substring(0, size);
                                            }
                                            myRow.Cells[this.dgColRealValue.Index].Value = disp;
                                        }
                                        else
                                        {
                                            intAsHexStr = "0x" + obj.NewValue_Int.ToString("X");
                                            myRow.Cells[this.dgColNewValue.Index].Value = intAsHexStr;

                                            intAsHexStr = "0x" + obj.TargetValue_Int.ToString("X");
                                            myRow.Cells[this.dgColRealValue.Index].Value = intAsHexStr;
                                        }

                                        // Red flags a difference in the integer forms of the two
                                        // values, which is what a write sends.
                                        if (obj.NewValue_Int != obj.TargetValue_Int)
                                        {
                                            myRow.Cells[this.dgColNewValue.Index].Style.ForeColor = Color.Red;
                                        }
                                        else
                                        {
                                            myRow.Cells[this.dgColNewValue.Index].Style.ForeColor = Color.Black;
                                        }

                                        myRow.ErrorText = String.Empty;
                                    }
                                    else
                                    {
                                        // A failed reply shows the status description as the row
                                        // error and leaves the old values in place.
                                        myRow.ErrorText = obj.Status.ToDescription();
                                    }

                                    if (obj.IsUpdated == OzUpdateStatus.UPDATED)
                                    {
                                        myRow.Cells[this.dgColRealValue.Index].Style.BackColor = myRow.Cells[this.dgColNewValue.Index].Style.BackColor;
                                    }
                                    else
                                    {
                                        myRow.Cells[this.dgColRealValue.Index].Style.BackColor = Color.PaleGoldenrod;
                                    }
                                    // After a failed reply, IsUpdated is unchanged, so a
                                    // never-read parameter still shows "---".
                                    if (obj.IsUpdated == OzUpdateStatus.NOT_AVAILABLE)
                                    {
                                        myRow.Cells[this.dgColRealValue.Index].Value = "---";
                                    }

                                    // This undoes the read-only lock ReadOne set, for replies that
                                    // succeed and fail alike.
                                    myRow.ReadOnly = false;
                                    break;
                                }
                            }
                            break;
                        }
                    }
                }
                else if (addr == CFG_RESET_ADDR || addr == CFG_RELOAD_ADDR || addr == CFG_STATUS_ADDR)
                {
                    //check if it's an error status
                    if (regUpd.ErrorString != null)
                    {
                        if (regUpd.Address == CFG_RESET_ADDR)
                        {
                            MessageBox.Show("Error Reseting Target: " + regUpd.ErrorString, "Reset Failed.", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else if (regUpd.Address == CFG_RELOAD_ADDR)
                        {
                            MessageBox.Show("Error Reloading Target: " + regUpd.ErrorString, "Reload Failed.", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else if (regUpd.Address == CFG_STATUS_ADDR)
                        {
                            MessageBox.Show("Error Reading Config Status From Target: " + regUpd.ErrorString, "Config Status Failed.", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }

                        clsGlobal.g_DebugLog.WriteLine(new CommonForms.DebugLog.LogMsg(CommonForms.DebugLogLevel.DLL_ERROR, TargetName + ": Config Error for PID: " + regUpd.Address + " - " + regUpd.ErrorString));
                    }
                    else //no error
                    {
                        /* reset success - now read to update PC side */
                        if (regUpd.Address == CFG_RESET_ADDR)
                        {
                            // After a reset, every target value is stale, so each row is blanked
                            // and marked pending.
                            foreach (DataGridViewRow myRow in this.dgvConfig.Rows)
                            {
                                myRow.Cells[this.dgColRealValue.Index].Style.BackColor = Color.PaleGoldenrod;
                                myRow.Cells[this.dgColRealValue.Index].Value = "---";
                            }

                            // The flag is set before the status request, so the status reply
                            // reports this command as a reset.
                            this.cfgCmdWasReload = false;
                            Register myReg = new Register(Register.ModifierType.READ, 0x00, CFG_STATUS_ADDR, Register.DataSize.SIZE_16_BITS);
                            myRequestDelegate(myReg, null);

                            this.bReload.BackColor = System.Drawing.Color.Red;
                            this.bReload.ForeColor = System.Drawing.Color.White;
                            // The Reload button is turned red and every shown row is read again.
                            this.ReadAll();
                        }

                        /* reload success - now read to update PC side */
                        if (regUpd.Address == CFG_RELOAD_ADDR)
                        {
                            // The flag makes the coming status reply report "Reload".
                            this.cfgCmdWasReload = true;
                            Register myReg = new Register(Register.ModifierType.READ, 0x00, CFG_STATUS_ADDR, Register.DataSize.SIZE_16_BITS);
                            myRequestDelegate(myReg, null);

                            this.bReload.BackColor = System.Drawing.SystemColors.Control;
                            this.bReload.ForeColor = System.Drawing.Color.Black;
                        }
                        /* check status register to see if command was successful */
                        if (regUpd.Address == CFG_STATUS_ADDR)
                        {
                            string myStr;
                            if (this.cfgCmdWasReload)
                            {
                                myStr = "Configuration Reload ";
                            }
                            else
                            {
                                myStr = "Configuration Reset ";
                            }
                            // Status 0 means success, 1 means firing was active, 2 means a bad
                            // password, and anything else is reported as an unexpected failure.
                            if (regUpd.DataValue == (int)ConfigCmdStatus.SUCCESS)
                            {
                                MessageBox.Show(myStr + "Completed Successfully!", "Config Command Status", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                            else if (regUpd.DataValue == (int)ConfigCmdStatus.FAIL_SYS_ON)
                            {
                                MessageBox.Show(myStr + "Failed - the target controller is actively firing." + Environment.NewLine + "Firing must be inhibited in order to execute requested command.", "Config Command Status", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                            else if (regUpd.DataValue == (int)ConfigCmdStatus.FAIL_BAD_PW)
                            {
                                MessageBox.Show(myStr + "Failed - a valid password was not provided.", "Config Command Status", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                            else
                            {
                                MessageBox.Show(myStr + "Failed Unexpectedly - please try again.", "Config Command Status", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only Write, Reload and Reset change here; Save and Open stay enabled at all times.
        /// </summary>
        public void SetButtonStates(bool enabled)
        {
            if (enabled)
            {
                bWrite.Enabled = true;
                bReload.Enabled = true;
                bReset.Enabled = true;
            }
            else
            {
                bWrite.Enabled = false;
                bReload.Enabled = false;
                bReset.Enabled = false;
            }
        }

        /// <summary>
        /// Stale replies are dropped before the timer starts. Every shown row is then read. It
        /// always returns true.
        /// </summary>
        public bool Start()
        {
            this.isEnabled = true;
            // Lock as in UpdateValue, so a reply arriving during Start does not race the Clear.
            lock (this.toBeUpdated)
                this.toBeUpdated.Clear();
            tmrUpdate.Start();
            this.SetButtonStates(true);
            this.ReadAll();

            return true;
        }

        /// <summary>
        /// Returns false when already stopped. Otherwise sending stops at once, while the worker
        /// lets the still-running timer drain the replies already queued before it stops the timer.
        /// </summary>
        public bool Stop()
        {
            if (isEnabled)
            {
                this.SetButtonStates(false);
                this.isEnabled = false;
                this.lblStatus.Visible = false;
                // A worker still busy from an earlier Stop does that for this one too.
                if (!this.bgStop.IsBusy)
                    this.bgStop.RunWorkerAsync();
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The busy label shows while replies are waiting. Once the queue is empty, it stays for
        /// CFG_BUSY_LABEL_PERSIST_CNT more ticks, about one second at the default 100 ms interval,
        /// then hides. A label shown by setStatLabel with no replies ever queued is not hidden
        /// here.
        /// </summary>
        private void tmrUpdate_Tick(object sender, EventArgs e)
        {
            if (this.toBeUpdated.Count != 0)
            {
                this.lblStatus.Visible = true;
                this.statLblPersCnt = ConfigForm.CFG_BUSY_LABEL_PERSIST_CNT;
            }
            else if (this.statLblPersCnt != 0)
            {
                this.statLblPersCnt--;
                if (this.statLblPersCnt == 0)
                {
                    this.lblStatus.Visible = false;
                }
            }
            this.GetParameters();
        }

        /// <summary>
        /// Polls the queue length once per timer interval on the worker thread, and ends once
        /// GetParameters has emptied it.
        /// </summary>
        private void bgStop_DoWork(object sender, DoWorkEventArgs e)
        {
            while (toBeUpdated.Count > 0)
            {
                System.Threading.Thread.Sleep(tmrUpdate.Interval);
            }

        }

        /// <summary>
        /// The timer keeps running if Start was called after this Stop.
        /// </summary>
        private void bgStop_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A Start since the Stop keeps the timer running.
            if (!isEnabled)
            {
                tmrUpdate.Stop();
            }
        }

        /* ***** UTILITY FUNCTION *** */
        private object HexStringToObject(OzDataTypes myType, string hex)
        {
            // Text containing x is read as hex after its first x: S8, S16 and S32 as Int32; U8,
            // U16, U32 and BOOL as UInt32; F32 and any other type as an integer converted to
            // Single, so "0x40" becomes 64.0. "0xFFFF" on an S16 gives 65535, because it is parsed
            // at 32 bits. Bad digits make Parse throw a FormatException.
            object myObj;

            if (hex.ToLower().Contains("x"))
            {
                string hexVal = hex.Substring(hex.ToLower().IndexOf("x") + 1);
                switch (myType)
                {
                    case OzDataTypes.S16:
                    case OzDataTypes.S32:
                    case OzDataTypes.S8:
                        myObj = Int32.Parse(hexVal, System.Globalization.NumberStyles.AllowHexSpecifier);
                        break;
                    case OzDataTypes.U16:
                    case OzDataTypes.U32:
                    case OzDataTypes.BOOL:
                    case OzDataTypes.U8:
                        myObj = UInt32.Parse(hexVal, System.Globalization.NumberStyles.AllowHexSpecifier);
                        break;
                    case OzDataTypes.F32:
                        // Single.Parse takes no hex digits, so the hex is read as an integer.
                        myObj = (Single)Int32.Parse(hexVal, System.Globalization.NumberStyles.AllowHexSpecifier);
                        break;
                    default:
                        myObj = (System.Single)Int32.Parse(hexVal, System.Globalization.NumberStyles.AllowHexSpecifier);
                        break;
                }
            }
            else
            {
                // Without an x, the text is read as a decimal, and unparsable text falls back to
                // the value held before the edit.
                decimal res;
                if (Decimal.TryParse(hex, out res))
                {
                    myObj = res;
                }
                else
                {
                    myObj = HexStringToObject(prevCellValue.ToString());
                }
            }

            return myObj;
        }

        /// <summary>
        /// There are three cases. Text with an x is read as hex after the x into an int. Text
        /// holding any letter from a to f is read whole as hex, so "1f" gives 31 and "1e5" gives
        /// 485. Anything else is read as a decimal. Failed parses fall back to the value held
        /// before the edit. The result may be an int or a decimal, so callers use ToString or
        /// Convert on it.
        /// </summary>
        private object HexStringToObject(string hex)
        {
            object myObj;

            if (hex.ToLower().Contains("x"))
            {
                string hexVal = hex.Substring(hex.ToLower().IndexOf("x") + 1);

                int res;
                if (Int32.TryParse(hexVal, System.Globalization.NumberStyles.AllowHexSpecifier, null, out res))
                {
                    myObj = res;
                }
                else
                {
                    myObj = prevCellValue;
                }
            }
            else if (hex.ToLower().Contains("a") ||
                hex.ToLower().Contains("b") ||
                hex.ToLower().Contains("c") ||
                hex.ToLower().Contains("d") ||
                hex.ToLower().Contains("e") ||
                hex.ToLower().Contains("f"))
            {
                int res;
                if (Int32.TryParse(hex, System.Globalization.NumberStyles.AllowHexSpecifier, null, out res))
                {
                    myObj = res;
                }
                else
                {
                    myObj = prevCellValue;
                }
            }
            else
            {
                decimal res;
                if (Decimal.TryParse(hex, out res))
                {
                    myObj = res;
                }
                else
                {
                    myObj = HexStringToObject(prevCellValue.ToString());
                }
            }

            return myObj;
        }


        /// <summary>
        /// The box text is always read as hex. An empty box is first set to "0". For example,
        /// "12AB" becomes "0x12AB", which gives 4779. txtPw_Validated keeps the text to hex digits
        /// once the box loses focus.
        /// </summary>
        private uint GetPassword()
        {
            uint myPw = 0;
            if (this.txtPw.Text.Length == 0)
            {
                txtPw.Text = "0";
            }

            string myNum = txtPw.Text;
            myNum = "0x" + myNum;

            object myObj = this.HexStringToObject(myNum);
            myPw = uint.Parse(myObj.ToString());

            return myPw;
        }

        /// <summary>
        /// Uppercase hex with a "0x" prefix: 4096 gives "0x1000", and -1 gives "0xFFFFFFFF".
        /// </summary>
        private string DecToHexString(int val)
        {
            string myStr = "0x";
            myStr += val.ToString("X");
            return myStr;
        }

        /// <summary>
        /// Switching to hex requires every cell in the column to be plain integer text such as
        /// "4096". Switching back goes through the string overload, so "0x1000" becomes 4096. The
        /// alternating menu check keeps the column in the opposite form from the one requested.
        /// </summary>
        private void ConvertColToHex(int colIndex, bool useHex)
        {
            for (int i = 0; i < this.dgvConfig.Rows.Count; i++)
            {
                if (useHex)
                {
                    this.dgvConfig[colIndex, i].Value =
                        DecToHexString(int.Parse(this.dgvConfig[colIndex, i].Value.ToString()));
                }
                else
                {
                    this.dgvConfig[colIndex, i].Value =
                        HexStringToObject(this.dgvConfig[colIndex, i].Value.ToString());
                }
            }
        }

        /// <summary>
        /// Keeps at most five digits after the point, the same rule GetParameters applies to the
        /// user's value. "3.14159265" becomes "3.14159", and "2.5" is returned unchanged.
        /// </summary>
        private string TruncateDigits(string value)
        {
            if (value.Contains("."))
            {
                int decLoc = value.IndexOf(".");
                decLoc = decLoc + 6;
                if (decLoc > value.Length)
                {
                    return value;
                }
                return value.Substring(0, value.IndexOf(".") + 6);
            }
            else
            {
                return value;
            }
        }

        /// <summary>
        /// Every character must be 0 to 9 or A to F. CharacterCasing.Upper turns typed lowercase
        /// letters into uppercase before they reach this check. At the first other character, the
        /// box is reset to "0" after a message, so "12G4" becomes "0". Empty text passes, and
        /// GetPassword later treats it as "0".
        /// </summary>
        private void txtPw_Validated(object sender, EventArgs e)
        {
            string myStr = txtPw.Text;
            for (int i = 0; i < myStr.Length; i++)
            {
                char myC = myStr[i];
                if (myC != 'A' &&
                    myC != 'B' &&
                    myC != 'C' &&
                    myC != 'D' &&
                    myC != 'E' &&
                    myC != 'F' &&
                    myC != '0' &&
                    myC != '1' &&
                    myC != '2' &&
                    myC != '3' &&
                    myC != '4' &&
                    myC != '5' &&
                    myC != '6' &&
                    myC != '7' &&
                    myC != '8' &&
                    myC != '9')
                {
                    MessageBox.Show("Password must only contain hexadecimal digits (0-9,A-F)", "Password Text", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    txtPw.Text = "0";
                    break;
                }
            }
        }
    }
}
