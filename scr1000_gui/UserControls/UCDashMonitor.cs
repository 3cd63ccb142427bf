/*
 * Shows one register's value as a row with a title label, a value label and an optional progress
 * bar, plus a right-click menu for decimal places, bar maximum and display name. Text comes in
 * through Value, or as a raw count through RawValue, which scales it to text first. Value writes
 * the result back into the register's DataValue, either by enum lookup or by dividing by Scaling,
 * and stamps LastUpdate. The menu handlers change a setting and then reassign the current label
 * text to Value so the display is redrawn. Right mouse-up on the control, panel, labels or bar
 * opens the menu.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Threading;

using scr1000_gui.Forms;
using scr1000_gui.classes;

using CommonForms;

namespace scr1000_gui.UserControls
{
    public partial class UCDashMonitor : UserControl
    {
        /// <summary>
        /// Written by the Value setter on each accepted numeric or matched enum value; RawValue
        /// reads it back.
        /// </summary>
        private Register myRegister;
        /// <summary>
        /// Input value that fills the bar; the default of 100 makes the value read directly as a
        /// percentage.
        /// </summary>
        private decimal myProgBarMax;
        private uint myDecPlaces;
        /// <summary>
        /// When non-empty, numbers are matched by their integer part and shown by description, and
        /// neither DecimalPlaces nor the bar is applied.
        /// </summary>
        private List<EnumValue> myEnums;
        private int myUpdateRate;
        private DateTime myTime;

        public UCDashMonitor()
        {
            InitClass(new Register());
        }

        public UCDashMonitor(Register reg)
        {
            InitClass(reg);
        }

        private void InitClass(Register reg)
        {
            // Must run before the ShowProgress assignment below, which reads progBar and would
            // throw on a null control.
            InitializeComponent();

            //Setup Members
            myRegister = reg;
            myProgBarMax = 100;
            ShowProgress = false;
            myDecPlaces = 0;
            myEnums = new List<EnumValue>();
            myUpdateRate = -1;
            myTime = DateTime.Now;

            //Setup Right Click Menus
            cxAdjust = new ContextMenuStrip(this.components);

            // The MouseUp handler finds "Maximum Value..." as Items[1], so the three top-level
            // items must keep this order.
            ToolStripMenuItem item = new ToolStripMenuItem();
            item.Text = "Decimal Places";

            ToolStripMenuItem cxAdjDec0 = new ToolStripMenuItem();
            cxAdjDec0.Click += new System.EventHandler(this.cxAdjDec_Click);
            cxAdjDec0.Text = "0";
            item.DropDownItems.Add(cxAdjDec0);

            ToolStripMenuItem cxAdjDec1 = new ToolStripMenuItem();
            cxAdjDec1.Click += new System.EventHandler(this.cxAdjDec_Click);
            cxAdjDec1.Text = "1";
            item.DropDownItems.Add(cxAdjDec1);

            ToolStripMenuItem cxAdjDec2 = new ToolStripMenuItem();
            cxAdjDec2.Click += new System.EventHandler(this.cxAdjDec_Click);
            cxAdjDec2.Text = "2";
            item.DropDownItems.Add(cxAdjDec2);

            ToolStripMenuItem cxAdjDec3 = new ToolStripMenuItem();
            cxAdjDec3.Click += new System.EventHandler(this.cxAdjDec_Click);
            cxAdjDec3.Text = "3";
            item.DropDownItems.Add(cxAdjDec3);

            ToolStripMenuItem cxAdjDec4 = new ToolStripMenuItem();
            cxAdjDec4.Click += new System.EventHandler(this.cxAdjDec_Click);
            cxAdjDec4.Text = "4";
            item.DropDownItems.Add(cxAdjDec4);

            // cxAdjDec_Click tells this entry apart only because its text does not parse as a
            // uint.
            ToolStripMenuItem cxAdjDecOther = new ToolStripMenuItem();
            cxAdjDecOther.Click += new System.EventHandler(this.cxAdjDec_Click);
            cxAdjDecOther.Text = "Other...";
            item.DropDownItems.Add(cxAdjDecOther);

            cxAdjust.Items.Add(item);

            item = new ToolStripMenuItem();
            item.Text = "Maximum Value...";
            item.Click += new System.EventHandler(this.cxAdjMax_Click);
            cxAdjust.Items.Add(item);

            item = new ToolStripMenuItem();
            item.Text = "Change Name...";
            item.Click += new System.EventHandler(this.cxAdjName_Click);
            cxAdjust.Items.Add(item);
        }

        public Register Register { get { return myRegister; } }

        public string MonitorName
        {
            get { return lblTitle.Text; }

            set
            {
                // Empty names are ignored, so the title can never be blanked.
                if (value.Length == 0) { return; }
                lblTitle.Text = value;
            }
        }

        public bool ShowProgress { get { return progBar.Visible; } set { progBar.Visible = value; } }
        public decimal ProgressMax { get { return myProgBarMax; } set { myProgBarMax = value; } }

        public string Value
        {
            get { return lblValue.Text; }


            set
            {
                // Empty input changes nothing: label, register and LastUpdate stay as they were.
                if (value.Length == 0) { return; }

                decimal valueConverted;

                if (decimal.TryParse(value, out valueConverted))   //value is a number
                {
                    //Lookup the number in the Enums list
                    if ((myEnums != null) && (myEnums.Count > 0))
                    {
                        foreach (EnumValue enm in myEnums)
                        {
                            // The cast truncates toward zero, so "2.7" matches value 2; with no
                            // match the label shows the input text and the register is not
                            // written.
                            if (enm.value == (int)valueConverted)
                            {
                                myRegister.DataValue = enm.value;
                                value = enm.description;
                                break;
                            }
                        }
                    }
                    else    //Convert it to internal value by diving by scaler
                    {
                        // Example: with Scaling 2 and input "7" this stores (int)3.5 = 3; a
                        // Scaling of zero throws DivideByZeroException.
                        myRegister.DataValue = (int)(valueConverted / myRegister.Scaling);
                        // Shown with DecimalPlaces places; the bar shows the value as a share of
                        // ProgressMax, held within 0–100 %.
                        value = valueConverted.ToString("F" + myDecPlaces);
                        if (myProgBarMax > 0)
                        {
                            // Example: ProgressMax 500 and input 250 give 250 * 100 / 500 = 50;
                            // with ProgressMax of zero or less the bar keeps its last position.
                            progBar.Value = (int)Math.Max(0, Math.Min(100, valueConverted * 100 / myProgBarMax));
                        }
                    }
                }
                else if (myEnums.Count > 0)   //value is a string         
                {
                    //Lookup the string in the Enums list
                    foreach (EnumValue enm in myEnums)
                    {
                        // Non-numeric text must equal a description exactly; the label shows the
                        // text as given whether or not it matched.
                        if (enm.description == value)
                        {
                            myRegister.DataValue = enm.value;
                            break;
                        }
                    }
                }

                lblValue.Text = value;
                myTime = DateTime.Now;
            }
        }

        public int RawValue
        {
            get { return myRegister.DataValue; }
            // Scales the count up and routes it through Value, which divides it back: raw 3 with
            // Scaling 2 becomes "6" and DataValue 3. With enums, the scaled number is what gets
            // looked up.
            set { Value = ((decimal)value * myRegister.Scaling).ToString(); }
        }

        public uint DecimalPlaces { get { return myDecPlaces; } set { myDecPlaces = value; } }

        /// <summary>
        /// Only the setter is overridden, so reads come from the base control; the progress bar
        /// keeps its own color.
        /// </summary>
        public override Color BackColor { set 
        { 
            base.BackColor = value;  
            panel1.BackColor = value;
            lblTitle.BackColor = value;
            lblValue.BackColor = value;
        } }

        public List<EnumValue> Enums { 
            get { return myEnums; }
            set { myEnums = value; }
        }

        public int UpdateRate {
            get { return myUpdateRate; }
            set { myUpdateRate = value; }
        }                

        /// <summary>
        /// Refreshed by every non-empty Value assignment, including the re-formatting done by the
        /// menu handlers.
        /// </summary>
        public DateTime LastUpdate { get { return myTime; } }

        private void UCDashMonitor_MouseUp(object sender, MouseEventArgs e)
        {
            //Only respond to right mouse up
            if (e.Button != MouseButtons.Right) {
                return;
            }

            // "Maximum Value..." only affects the bar, so it is offered only while the bar is
            // visible.
            if (ShowProgress)
            {
                cxAdjust.Items[1].Visible = true;
            }
            else
            {
                cxAdjust.Items[1].Visible = false;
            }

            cxAdjust.Show(this, e.Location);
        }

        private void cxAdjDec_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            uint newValue;
            float newSizef;

            // The "0" to "4" entries parse directly; "Other..." fails here and opens the dialog.
            if (uint.TryParse(item.Text, out newValue)) //Was it a hardcoded selection item
            {
                DecimalPlaces = newValue;
            }
            else  //It was the Custom item, get the new value
            {

                DialogResult newData = InputBox.Show("Edit Monitor", "Enter decimal places", DecimalPlaces.ToString(), out newSizef);

                // Cancelling the dialog keeps the old setting.
                if (newData == DialogResult.OK)
                {
                    // The cast drops any fraction, so an entry of 2.9 gives 2 places.
                    DecimalPlaces = (uint)newSizef;
                }
            }

            //Update the display to reform the places
            // Re-runs the Value setter on the current label text, which also sets LastUpdate to
            // now.
            Value = Value;
        }        
        
        private void cxAdjMax_Click(object sender, EventArgs e)
        {
            float newSizef;

            DialogResult newData = InputBox.Show("Edit Monitor", "Enter Max Value", ProgressMax.ToString(), out newSizef);
            if (newData == DialogResult.OK)
            {
                // A maximum of zero or less stops the bar from moving, because the Value setter
                // only updates it when ProgressMax is positive.
                ProgressMax = (decimal)newSizef;
                // Re-runs the Value setter so the bar follows the new maximum.
                Value = Value;
            }
        }

        private void cxAdjName_Click(object sender, EventArgs e)
        {
            string newValue=null;

            DialogResult newData = InputBox.Show("Edit Monitor", "Enter Display Name", MonitorName, ref newValue);
            // MonitorName ignores an empty string, so an empty entry keeps the old title.
            if (newData == DialogResult.OK && newValue != null)
            {
                MonitorName = newValue;
            }
        }
    }
}
