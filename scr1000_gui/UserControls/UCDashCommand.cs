using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using scr1000_gui.classes;

namespace scr1000_gui.UserControls
{
    /// <summary>
    /// One dashboard command row: a name and either a text box with a Set button (TEXT) or a list
    /// of named values (ENUMS). A user entry stores the raw value in the Register and raises
    /// ActionHandler with the Register as sender. Shown value = raw × Register.Scaling, as in
    /// UCDashMonitor; enum values are raw.
    /// </summary>
    public class UCDashCommand : UserControl
    {
        public enum CommandType
        {
            TEXT,
            ENUMS
        }

        /// <summary>
        /// Hides System.EventHandler inside the class, as the forms do.
        /// </summary>
        public delegate void EventHandler(object sender, EventArgs e);
        public event EventHandler ActionHandler;

        private CommandType myType;
        private Register myRegister;
        private List<EnumValue> myEnums;
        private int myRawValue;
        private int myUpdateRate;
        private DateTime myTime;

        private Label lblTitle;
        private TextBox txtValue;
        private Button bSet;
        private ComboBox cbValue;

        public UCDashCommand(CommandType type, Register reg)
        {
            myType = type;
            myRegister = reg;
            myEnums = new List<EnumValue>();
            myRawValue = reg.DataValue;
            myUpdateRate = -1;
            // LastUpdate starts at construction time until a value is first set.
            myTime = DateTime.Now;

            this.lblTitle = new Label();
            this.lblTitle.AutoEllipsis = true;
            this.lblTitle.Location = new Point(3, 4);
            this.lblTitle.Size = new Size(160, 16);
            this.lblTitle.Text = "Command Name";
            this.Controls.Add(this.lblTitle);

            if (type == CommandType.TEXT)
            {
                this.txtValue = new TextBox();
                this.txtValue.Location = new Point(168, 1);
                this.txtValue.Size = new Size(96, 20);
                this.txtValue.TextAlign = HorizontalAlignment.Right;
                this.txtValue.KeyDown += new KeyEventHandler(this.txtValue_KeyDown);
                this.Controls.Add(this.txtValue);

                this.bSet = new Button();
                this.bSet.Location = new Point(268, 0);
                this.bSet.Size = new Size(48, 22);
                this.bSet.Text = "Set";
                this.bSet.UseVisualStyleBackColor = true;
                this.bSet.Click += new System.EventHandler(this.bSet_Click);
                this.Controls.Add(this.bSet);
            }
            else
            {
                this.cbValue = new ComboBox();
                this.cbValue.DropDownStyle = ComboBoxStyle.DropDownList;
                this.cbValue.Location = new Point(168, 1);
                this.cbValue.Size = new Size(148, 21);
                this.cbValue.SelectionChangeCommitted += new System.EventHandler(this.cbValue_SelectionChangeCommitted);
                this.Controls.Add(this.cbValue);
            }

            this.MaximumSize = new Size(320, 24);
            this.MinimumSize = new Size(320, 24);
            this.Size = new Size(320, 24);
            ShowRaw();
        }

        public Register Register { get { return myRegister; } }

        public string CommandName
        {
            get { return lblTitle.Text; }
            set
            {
                // An empty name is ignored, so the title always keeps some text.
                if (value.Length == 0) { return; }
                lblTitle.Text = value;
            }
        }

        /// <summary>
        /// Scaled value; setting it stores value / Scaling (truncated) as the raw value.
        /// </summary>
        public decimal Value
        {
            get { return (decimal)myRawValue * myRegister.Scaling; }
            set { RawValue = (int)(value / myRegister.Scaling); }
        }

        /// <summary>
        /// The raw value written to the device; setting it (e.g. from a reply) updates the
        /// display and LastUpdate.
        /// </summary>
        public int RawValue
        {
            get { return myRawValue; }
            set
            {
                myRawValue = value;
                myTime = DateTime.Now;
                ShowRaw();
            }
        }

        public List<EnumValue> Enums
        {
            get { return myEnums; }
            set
            {
                myEnums = value;
                if (cbValue != null)
                {
                    cbValue.Items.Clear();
                    foreach (EnumValue enm in myEnums)
                    {
                        cbValue.Items.Add(enm.description);
                    }
                    ShowRaw();
                }
            }
        }

        /// <summary>
        /// Period in ms at which DashForm re-sends the raw value; zero or less never.
        /// </summary>
        public int UpdateRate
        {
            get { return myUpdateRate; }
            set { myUpdateRate = value; }
        }

        public DateTime LastUpdate { get { return myTime; } }

        /// <summary>
        /// Shows the raw value: scaled in the text box, or the matching enum entry (none if no
        /// entry has that value).
        /// </summary>
        private void ShowRaw()
        {
            if (myType == CommandType.TEXT)
            {
                txtValue.Text = Value.ToString();
            }
            else
            {
                cbValue.SelectedIndex = myEnums.FindIndex(enm => enm.value == myRawValue);
            }
        }

        /// <summary>
        /// Stores a user-chosen raw value in the Register and asks for it to be written.
        /// </summary>
        private void Send(int raw)
        {
            RawValue = raw;
            myRegister.DataValue = raw;
            if (ActionHandler != null)
            {
                ActionHandler(myRegister, EventArgs.Empty);
            }
        }

        private void bSet_Click(object sender, EventArgs e)
        {
            decimal newValue;
            if (decimal.TryParse(txtValue.Text, out newValue) &&
                Math.Abs(newValue / myRegister.Scaling) <= int.MaxValue)
            {
                Send((int)(newValue / myRegister.Scaling));
            }
            else
            {
                // Not a number, or beyond the raw range: put back the current value.
                ShowRaw();
            }
        }

        private void txtValue_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                bSet_Click(sender, e);
            }
        }

        private void cbValue_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (cbValue.SelectedIndex >= 0)
            {
                Send(myEnums[cbValue.SelectedIndex].value);
            }
        }
    }
}
