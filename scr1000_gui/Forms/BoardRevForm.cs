using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace scr1000_gui.Forms {
    /// <summary>
    /// Display form that shows the part numbers and revision versions read out from the device
    /// </summary>
    public class BoardRevForm : Form {

        /// <summary> Number of table rows for ease of access</summary>
        private const int NUM_REVS = 8;

        private IContainer components;
        private DataGridView dgvRevs;
        private DataGridViewTextBoxColumn Parameter;
        private DataGridViewTextBoxColumn Value;
        private Button btnOkay;

        /// <summary> Display name of each revision row</summary>
        public List<string> regName;
        /// <summary> Register addresses read for each revision row</summary>
        public List<ushort>[] regAddr;
        /// <summary> Text shown for each revision row</summary>
        public List<string> values;

        #region Designer
        /// <summary>
        /// Clean up any resources being used
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Build the controls of the form
        /// </summary>
        private void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(BoardRevForm));
            dgvRevs = new DataGridView();
            Parameter = new DataGridViewTextBoxColumn();
            Value = new DataGridViewTextBoxColumn();
            btnOkay = new Button();
            ((ISupportInitialize)dgvRevs).BeginInit();
            this.SuspendLayout();

            //dgvRevs
            dgvRevs.AllowUserToAddRows = false;
            dgvRevs.AllowUserToDeleteRows = false;
            dgvRevs.AllowUserToResizeColumns = false;
            dgvRevs.AllowUserToResizeRows = false;
            dgvRevs.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgvRevs.BackgroundColor = SystemColors.Control;
            dgvRevs.BorderStyle = BorderStyle.None;
            dgvRevs.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvRevs.ColumnHeadersVisible = false;
            dgvRevs.Columns.AddRange(new DataGridViewColumn[] { Parameter, Value });
            dgvRevs.Location = new Point(12, 12);
            dgvRevs.Name = "dgvRevs";
            dgvRevs.ReadOnly = true;
            dgvRevs.RowHeadersVisible = false;
            dgvRevs.RowTemplate.ReadOnly = true;
            dgvRevs.Size = new Size(249, 196);
            dgvRevs.TabIndex = 0;
            dgvRevs.SelectionChanged += new EventHandler(dgvRevs_SelectionChanged);

            //Parameter
            Parameter.HeaderText = "Parameter";
            Parameter.Name = "Parameter";
            Parameter.ReadOnly = true;

            //Value
            Value.HeaderText = "Value";
            Value.Name = "Value";
            Value.ReadOnly = true;

            //btnOkay
            btnOkay.Location = new Point(103, 214);
            btnOkay.Name = "btnOkay";
            btnOkay.Size = new Size(75, 36);
            btnOkay.TabIndex = 1;
            btnOkay.Text = "OK";
            btnOkay.UseVisualStyleBackColor = true;
            btnOkay.Click += new EventHandler(btnOkay_Click);

            //BoardRevForm
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(300, 320);
            this.Controls.Add(btnOkay);
            this.Controls.Add(dgvRevs);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BoardRevForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Target Revisions";
            ((ISupportInitialize)dgvRevs).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        #region Constructor & Destructor
        /// <summary>
        /// Initialize form and create object lists
        /// </summary>
        public BoardRevForm() {
            InitializeComponent();

            //create objects
            regName = new List<string>();
            regAddr = new List<ushort>[NUM_REVS];
            values = new List<string>();
            for (int i = 0; i < NUM_REVS; i++) {
                regAddr[i] = new List<ushort>();
                // Pre-filled so setValue can index and append to any row before it is first set.
                values.Add("");
            }

            //fill the list of register addresses
            fillAddresses();

            //create rows in the table for each part
            for (int i = 0; i < NUM_REVS; i++) {
                // regName must hold at least NUM_REVS names by now, or this indexing throws; row i
                // lines up with regAddr[i] and values[i].
                dgvRevs.Rows.Add(regName[i], "");
                dgvRevs.Rows[i].DefaultCellStyle.BackColor = SystemColors.Control;
            }
        }

        /// <summary>
        /// Fill register list for determining board rev
        /// </summary>
        private void fillAddresses() {
            regName.Add("Factory Config");
            // Row index here must match the order of the regName.Add calls, since rows are matched
            // by position only. Rows with two addresses show one dotted value.
            regAddr[0].Add(4265);
            regAddr[0].Add(4266);

            regName.Add("User Application Config");
            regAddr[1].Add(4267);

            regName.Add("Software Part #");
            regAddr[2].Add(4084);

            regName.Add("Software Rev");
            regAddr[3].Add(4080);
            regAddr[3].Add(4081);

            regName.Add("Bootloader Part #");
            regAddr[4].Add(4085);
            
            regName.Add("Bootloader Rev");
            regAddr[5].Add(4086);
            regAddr[5].Add(4087);

            regName.Add("FPGA Rev");
            regAddr[6].Add(4082);

            regName.Add("Board H/W Rev");
            regAddr[7].Add(4083);
        }
        #endregion

        /// <summary>
        /// Add text to a value
        /// </summary>
        public void setValue(int revNum, int valueNum, string value) {
            // valueNum 0 replaces the text so a fresh read does not stack onto old parts; later
            // parts join with a dot, e.g. parts "2" and "5" give "2.5". Callers must send part 0
            // first for each row.
            if (valueNum == 0)
                values[revNum] = value;
            else
                values[revNum] += "." + value;
        }

        /// <summary>
        /// Update table for a specific revision
        /// </summary>
        public void updateTable(int revNum) {

            // Column 1 is the Value column; column 0 keeps the fixed name.
            dgvRevs.Rows[revNum].Cells[1].Value = values[revNum];
            
            //fit to the data
            this.Width = dgvRevs.Width + 36;
            this.Height = btnOkay.Bottom + 36;
        }

        /// <summary>
        /// Number of service revision rows
        /// </summary>
        public int REV_COUNT {
            // Callers loop over rows with this instead of a hard-coded count.
            get { return NUM_REVS; }
        }

        /// <summary>
        /// Clears selection on data grid since this will never happen on purpose
        /// </summary>
        private void dgvRevs_SelectionChanged(object sender, EventArgs e) {
            dgvRevs.ClearSelection();
        }

        /// <summary>
        /// Close form on OK click
        /// </summary>
        private void btnOkay_Click(object sender, EventArgs e) {
            Close();
        }
    }
}
