/*
 * Shows a modal dialog for choosing serial and, optionally, CAN connection settings, and hands
 * them back through CommsDesc objects. A caller uses one of the static Show methods. Show builds
 * the form, copies the passed settings into the controls through the property setters, then points
 * the serPort and canPort fields at the caller's objects. RefreshDevs then fills the port lists
 * from the system serial ports and the CAN driver and reselects the stored names. OK copies the
 * combo selections into those objects, and Show returns the static myResult. With a null canPort
 * the CAN tab is removed and every CAN step is skipped.
 */
using OzCanDriverLib;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace scr1000_gui.Forms
{
    public partial class CommsForm : Form
    {
        private IContainer components = null;
        private Panel pnlMain;
        /// <summary>
        /// Static, so it holds the outcome of the last OK or Cancel click on any instance; each new
        /// dialog sets it to Cancel, so closing one any other way counts as Cancel. Both Show
        /// methods read it after ShowDialog returns.
        /// </summary>
        private static DialogResult myResult;
        private SplitContainer spMain;
        private Label lblId;
        private Label lblBaud;
        private Label lblPort;
        private Button bOk;
        private Button bCancel;
        private TextBox txtId;
        private ComboBox cbBaud;
        private ComboBox cbPort;
        private Button bRefresh;
        private TabControl tbComms;
        private TabPage tbSerial;
        private TabPage tbCan;
        private ComboBox cbCanBaud;
        private Label lblCanPort;
        private ComboBox cbCanPort;
        private Label lblCanBaud;
        private CommsForm.CommsDesc serPort;
        private CommsForm.CommsDesc canPort;

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and places the controls: the tab control fills the upper split panel and the
        /// three buttons sit in the lower one.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(CommsForm));
            pnlMain = new Panel();
            spMain = new SplitContainer();
            tbComms = new TabControl();
            tbSerial = new TabPage();
            txtId = new TextBox();
            cbBaud = new ComboBox();
            lblPort = new Label();
            cbPort = new ComboBox();
            lblBaud = new Label();
            lblId = new Label();
            tbCan = new TabPage();
            cbCanBaud = new ComboBox();
            lblCanPort = new Label();
            cbCanPort = new ComboBox();
            lblCanBaud = new Label();
            bRefresh = new Button();
            bOk = new Button();
            bCancel = new Button();
            pnlMain.SuspendLayout();
            spMain.Panel1.SuspendLayout();
            spMain.Panel2.SuspendLayout();
            spMain.SuspendLayout();
            tbComms.SuspendLayout();
            tbSerial.SuspendLayout();
            tbCan.SuspendLayout();
            this.SuspendLayout();
            pnlMain.Controls.Add(spMain);
            pnlMain.Dock = DockStyle.Fill;
            pnlMain.Location = new Point(0, 0);
            pnlMain.Name = "pnlMain";
            pnlMain.Size = new Size(316, 185);
            pnlMain.TabIndex = 0;
            spMain.Dock = DockStyle.Fill;
            spMain.Location = new Point(0, 0);
            spMain.Name = "spMain";
            spMain.Orientation = Orientation.Horizontal;
            spMain.Panel1.Controls.Add(tbComms);
            spMain.Panel2.Controls.Add(bRefresh);
            spMain.Panel2.Controls.Add(bOk);
            spMain.Panel2.Controls.Add(bCancel);
            spMain.Size = new Size(316, 185);
            spMain.SplitterDistance = 131;
            spMain.TabIndex = 0;
            tbComms.Controls.Add(tbSerial);
            tbComms.Controls.Add(tbCan);
            tbComms.Dock = DockStyle.Fill;
            tbComms.Location = new Point(0, 0);
            tbComms.Name = "tbComms";
            tbComms.SelectedIndex = 0;
            tbComms.Size = new Size(316, 131);
            tbComms.TabIndex = 0;
            tbSerial.Controls.Add(txtId);
            tbSerial.Controls.Add(cbBaud);
            tbSerial.Controls.Add(lblPort);
            tbSerial.Controls.Add(cbPort);
            tbSerial.Controls.Add(lblBaud);
            tbSerial.Controls.Add(lblId);
            tbSerial.Location = new Point(4, 22);
            tbSerial.Name = "tbSerial";
            tbSerial.Padding = new Padding(3);
            tbSerial.Size = new Size(308, 105);
            tbSerial.TabIndex = 0;
            tbSerial.Text = "Serial";
            tbSerial.UseVisualStyleBackColor = true;
            txtId.Location = new Point(174, 74);
            txtId.Name = "txtId";
            txtId.Size = new Size(121, 20);
            txtId.TabIndex = 5;
            txtId.TextChanged += new EventHandler(txtId_TextChanged);
            cbBaud.FormattingEnabled = true;
            cbBaud.Location = new Point(174, 47);
            cbBaud.Name = "cbBaud";
            cbBaud.Size = new Size(121, 21);
            cbBaud.TabIndex = 4;
            lblPort.AutoSize = true;
            lblPort.Location = new Point(139, 22);
            lblPort.Name = "lblPort";
            lblPort.Size = new Size(29, 13);
            lblPort.TabIndex = 0;
            lblPort.Text = "Port:";
            lblPort.TextAlign = ContentAlignment.MiddleRight;
            cbPort.FormattingEnabled = true;
            cbPort.Location = new Point(174, 19);
            cbPort.Name = "cbPort";
            cbPort.Size = new Size(121, 21);
            cbPort.TabIndex = 3;
            lblBaud.AutoSize = true;
            lblBaud.Location = new Point(107, 50);
            lblBaud.Name = "lblBaud";
            lblBaud.Size = new Size(61, 13);
            lblBaud.TabIndex = 1;
            lblBaud.Text = "Baud Rate:";
            lblBaud.TextAlign = ContentAlignment.MiddleRight;
            lblId.AutoSize = true;
            lblId.Location = new Point(110, 77);
            lblId.Name = "lblId";
            lblId.Size = new Size(58, 13);
            lblId.TabIndex = 2;
            lblId.Text = "Device ID:";
            lblId.TextAlign = ContentAlignment.MiddleRight;
            tbCan.Controls.Add(cbCanBaud);
            tbCan.Controls.Add(lblCanPort);
            tbCan.Controls.Add(cbCanPort);
            tbCan.Controls.Add(lblCanBaud);
            tbCan.Location = new Point(4, 22);
            tbCan.Name = "tbCan";
            tbCan.Padding = new Padding(3);
            tbCan.Size = new Size(308, 105);
            tbCan.TabIndex = 1;
            tbCan.Text = "CAN";
            tbCan.UseVisualStyleBackColor = true;
            cbCanBaud.FormattingEnabled = true;
            cbCanBaud.Location = new Point(174, 58);
            cbCanBaud.Name = "cbCanBaud";
            cbCanBaud.Size = new Size(121, 21);
            cbCanBaud.TabIndex = 8;
            lblCanPort.AutoSize = true;
            lblCanPort.Location = new Point(136, 33);
            lblCanPort.Name = "lblCanPort";
            lblCanPort.Size = new Size(29, 13);
            lblCanPort.TabIndex = 5;
            lblCanPort.Text = "Port:";
            lblCanPort.TextAlign = ContentAlignment.MiddleRight;
            cbCanPort.FormattingEnabled = true;
            cbCanPort.Location = new Point(174, 30);
            cbCanPort.Name = "cbCanPort";
            cbCanPort.Size = new Size(121, 21);
            cbCanPort.TabIndex = 7;
            lblCanBaud.AutoSize = true;
            lblCanBaud.Location = new Point(112, 61);
            lblCanBaud.Name = "lblCanBaud";
            lblCanBaud.Size = new Size(53, 13);
            lblCanBaud.TabIndex = 6;
            lblCanBaud.Text = "Baudrate:";
            lblCanBaud.TextAlign = ContentAlignment.MiddleRight;
            bRefresh.Location = new Point(12, 15);
            bRefresh.Name = "bRefresh";
            bRefresh.Size = new Size(75, 23);
            bRefresh.TabIndex = 2;
            bRefresh.Text = "Refresh";
            bRefresh.UseVisualStyleBackColor = true;
            bRefresh.Click += new EventHandler(bRefresh_Click);
            bOk.Location = new Point(143, 15);
            bOk.Name = "bOk";
            bOk.Size = new Size(75, 23);
            bOk.TabIndex = 0;
            bOk.Text = "OK";
            bOk.UseVisualStyleBackColor = true;
            bOk.Click += new EventHandler(bOk_Click);
            bCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            bCancel.Location = new Point(224, 15);
            bCancel.Name = "bCancel";
            bCancel.Size = new Size(75, 23);
            bCancel.TabIndex = 1;
            bCancel.Text = "Cancel";
            bCancel.UseVisualStyleBackColor = true;
            bCancel.Click += new EventHandler(bCancel_Click);
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(316, 185);
            this.Controls.Add(pnlMain);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "CommsForm";
            this.Text = "Properties";
            pnlMain.ResumeLayout(false);
            spMain.Panel1.ResumeLayout(false);
            spMain.Panel2.ResumeLayout(false);
            spMain.ResumeLayout(false);
            tbComms.ResumeLayout(false);
            tbSerial.ResumeLayout(false);
            tbSerial.PerformLayout();
            tbCan.ResumeLayout(false);
            tbCan.PerformLayout();
            this.ResumeLayout(false);
        }

        public CommsForm()
        {
            this.InitializeComponent();
            CommsForm.myResult = DialogResult.Cancel;
            
            // These defaults hold until Show replaces the fields: serial at 19200 with id 1, CAN
            // at rate code 2 with id 1. The setters below then change the serial id to 2.
            this.serPort = new CommsForm.CommsDesc(null, 19200, 1);
            this.canPort = new CommsForm.CommsDesc(null, 2, 1);
            this.cbBaud.Items.Add(57600);
            this.cbBaud.Items.Add(38400);
            this.cbBaud.Items.Add(19200);
            // This matches only because the list was just filled: 19200 is the third item, so
            // index 2 is selected. Setting SerialDeviceId writes txtId, and its TextChanged
            // handler parses the text back into serPort.
            this.SerialBaudRate = 19200;
            this.SerialDeviceId = 2;
            // The item order fixes the CAN rate codes: index 0 is 1M, 1 is 2M and 2 is 500K. Both
            // CANBaudRate and bOk_Click depend on this order.
            this.cbCanBaud.Items.Add(EnumExtensions.EnumExtensions.ToDescription(OzCanBitRate._1M));
            this.cbCanBaud.Items.Add(EnumExtensions.EnumExtensions.ToDescription(OzCanBitRate._2M));
            this.cbCanBaud.Items.Add(EnumExtensions.EnumExtensions.ToDescription(OzCanBitRate._500K));
            // Code 2 falls to the else branch of the setter, which selects the 500K item.
            this.CANBaudRate = 2;
            this.CANDeviceId = 1;
        }

        public static DialogResult Show(ref CommsForm.CommsDesc serPort)
        {
            CommsForm commsForm = new CommsForm();
            // The port list is still empty here, so this setter matches nothing. The caller's name
            // takes effect through the field assignment below and is selected by RefreshDevs.
            commsForm.SerialPortName = serPort.portName;
            commsForm.SerialBaudRate = serPort.baudRate;
            commsForm.SerialDeviceId = serPort.deviceId;
            // Order matters here. The setters above selected combo items while the default object
            // was current. From this point the form reads and writes the caller's object itself,
            // so changes made by RefreshDevs and txtId_TextChanged reach the caller whichever
            // button closes the dialog.
            commsForm.serPort = serPort;
            // A null canPort makes RefreshDevs and bOk_Click skip every CAN step, and the CAN tab
            // is removed to match.
            commsForm.canPort = null;
            commsForm.RefreshDevs();
            commsForm.CenterToParent();
            commsForm.tbComms.TabPages.Remove(commsForm.tbCan);
            commsForm.ShowDialog();
            // This hands back the same reference that was passed in, because the field is never
            // reassigned while the dialog runs.
            serPort = commsForm.serPort;
            return CommsForm.myResult;
        }

        public static DialogResult Show(ref CommsForm.CommsDesc serPort, ref CommsForm.CommsDesc canPort)
        {
            CommsForm commsForm = new CommsForm();
            commsForm.SerialPortName = serPort.portName;
            commsForm.SerialBaudRate = serPort.baudRate;
            commsForm.SerialDeviceId = serPort.deviceId;
            // As with the serial name, the CAN list is empty at this point, so the name is picked
            // up later by RefreshDevs.
            commsForm.CANPortName = canPort.portName;
            commsForm.CANBaudRate = canPort.baudRate;
            commsForm.CANDeviceId = canPort.deviceId;
            commsForm.serPort = serPort;
            commsForm.canPort = canPort;
            commsForm.RefreshDevs();
            commsForm.CenterToParent();
            commsForm.ShowDialog();
            serPort = commsForm.serPort;
            canPort = commsForm.canPort;
            return CommsForm.myResult;
        }

        /// <summary>
        /// The getter reads the stored name. The setter accepts only a name already in cbPort; any
        /// other name leaves both the stored name and the selection unchanged. The loop has no
        /// break, so if a name appeared twice, the last match would be selected.
        /// </summary>
        public string SerialPortName
        {
            get
            {
                return this.serPort.portName;
            }
            set
            {
                for (int index = 0; index < this.cbPort.Items.Count; ++index)
                {
                    if (this.cbPort.Items[index].ToString() == value)
                    {
                        this.serPort.portName = value;
                        this.cbPort.SelectedIndex = index;
                        this.cbPort.Text = this.cbPort.Items[index].ToString();
                        this.cbPort.SelectedText = this.cbPort.Text;
                    }
                }
            }
        }

        /// <summary>
        /// Each item is parsed as an int and compared with the value; for example, 38400 selects
        /// index 1. A rate that is not in the list is ignored and the old rate stays.
        /// </summary>
        public int SerialBaudRate
        {
            get
            {
                return this.serPort.baudRate;
            }
            set
            {
                for (int index = 0; index < this.cbBaud.Items.Count; ++index)
                {
                    if (int.Parse(this.cbBaud.Items[index].ToString()) == value)
                    {
                        this.serPort.baudRate = value;
                        this.cbBaud.SelectedIndex = index;
                        this.cbBaud.Text = this.cbBaud.Items[index].ToString();
                        this.cbBaud.SelectedText = this.cbBaud.Text;
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the other setters, this one stores any value and mirrors it into txtId, which in
        /// turn fires txtId_TextChanged.
        /// </summary>
        public byte SerialDeviceId
        {
            get
            {
                return this.serPort.deviceId;
            }
            set
            {
                this.serPort.deviceId = value;
                this.txtId.Text = this.serPort.deviceId.ToString();
            }
        }

        public string CANPortName
        {
            get
            {
                return this.canPort.portName;
            }
            set
            {
                for (int index = 0; index < this.cbCanPort.Items.Count; ++index)
                {
                    if (this.cbCanPort.Items[index].ToString() == value)
                    {
                        this.canPort.portName = value;
                        this.cbCanPort.SelectedIndex = index;
                        this.cbCanPort.Text = this.cbCanPort.Items[index].ToString();
                        this.cbCanPort.SelectedText = this.cbCanPort.Text;
                    }
                }
            }
        }

        /// <summary>
        /// Each item's description is translated back to a code (1M is 0, 2M is 1, anything else is
        /// 2), and the item whose code equals the value is selected. For example, 1 selects the 2M
        /// item. Codes outside 0 to 2 match nothing and change nothing.
        /// </summary>
        public int CANBaudRate
        {
            get
            {
                return this.canPort.baudRate;
            }
            set
            {
                int num = 0;
                for (int index = 0; index < this.cbCanBaud.Items.Count; ++index)
                {
                    if (this.cbCanBaud.Items[index].ToString() == EnumExtensions.EnumExtensions.ToDescription(OzCanBitRate._1M))
                        num = 0;
                    else if (this.cbCanBaud.Items[index].ToString() == EnumExtensions.EnumExtensions.ToDescription(OzCanBitRate._2M))
                        num = 1;
                    else
                        num = 2;
                    if (num == value)
                    {
                        this.canPort.baudRate = value;
                        this.cbCanBaud.SelectedIndex = index;
                        this.cbCanBaud.Text = this.cbCanBaud.Items[index].ToString();
                        this.cbCanBaud.SelectedText = this.cbCanBaud.Text;
                    }
                }
            }
        }

        /// <summary>
        /// The CAN tab has no control for this id, so it is only stored and cannot be edited in the
        /// dialog.
        /// </summary>
        public byte CANDeviceId
        {
            get
            {
                return this.canPort.deviceId;
            }
            set
            {
                this.canPort.deviceId = value;
            }
        }

        private void bRefresh_Click(object sender, EventArgs e)
        {
            this.RefreshDevs();
        }

        /// <summary>
        /// Rebuilds both port lists from the devices present now. Clearing the items drops the
        /// selection, so each stored name is looked up again and reselected. A stored name that is
        /// no longer present leaves the combo unselected, but the name itself is kept.
        /// </summary>
        private void RefreshDevs()
        {
            string[] portNames = System.IO.Ports.SerialPort.GetPortNames();
            this.cbPort.Items.Clear();
            foreach (string obj in portNames)
                this.cbPort.Items.Add(obj);
            for (int index = 0; index < this.cbPort.Items.Count; ++index)
            {
                if (this.cbPort.Items[index].ToString() == this.SerialPortName)
                {
                    this.serPort.portName = this.SerialPortName;
                    this.cbPort.SelectedIndex = index;
                    this.cbPort.Text = this.cbPort.Items[index].ToString();
                    break;
                }
            }
            if (this.canPort == null)
                return;
            // Lists the CAN channels the driver finds for a fixed device name and shows each
            // channel's devName.
            List<OzCanChanDesc> devs = CanDriver.FindAllDevices("Lorrario SCC");
            this.cbCanPort.Items.Clear();
            foreach (OzCanChanDesc ozCanChanDesc in devs)
                this.cbCanPort.Items.Add(ozCanChanDesc.devName);
            for (int index = 0; index < this.cbCanPort.Items.Count; ++index)
            {
                if (this.cbCanPort.Items[index].ToString() == this.CANPortName)
                {
                    this.canPort.portName = this.CANPortName;
                    this.cbCanPort.SelectedIndex = index;
                    this.cbCanPort.Text = this.cbCanPort.Items[index].ToString();
                }
            }
        }

        private void bOk_Click(object sender, EventArgs e)
        {
            CommsForm.myResult = DialogResult.OK;
            // With no rate selected (one typed that is not in the list) the stored rate is kept.
            if (this.cbBaud.SelectedIndex >= 0)
                this.serPort.baudRate = int.Parse(this.cbBaud.Items[this.cbBaud.SelectedIndex].ToString());
            // With no port selected (none found, or the stored one is gone) the name is kept.
            if (this.cbPort.SelectedIndex >= 0)
                this.serPort.portName = this.cbPort.Items[this.cbPort.SelectedIndex].ToString();
            // Only the two-argument Show sets canPort, so this block runs only for that call.
            if (this.canPort != null)
            {
                // The list is filled in code order, so the selected index is the CANBaudRate code.
                this.canPort.baudRate = this.cbCanBaud.SelectedIndex;
                if (this.cbCanPort.SelectedIndex >= 0)
                    this.canPort.portName = this.cbCanPort.Items[this.cbCanPort.SelectedIndex].ToString();
            }
            // Closing ends the modal dialog, so ShowDialog returns. Show still reads serPort
            // and canPort afterwards because they are plain fields.
            this.Close();
        }

        /// <summary>
        /// Only the result is set here; values already written into the objects while the dialog
        /// was open stay as they are.
        /// </summary>
        private void bCancel_Click(object sender, EventArgs e)
        {
            CommsForm.myResult = DialogResult.Cancel;
            this.Close();
        }

        private void txtId_TextChanged(object sender, EventArgs e)
        {
            byte result;
            // Any text that is not a whole number from 0 to 255, including an empty box, is
            // replaced by 1; for example, 300 becomes 1. Writing Text fires this handler once
            // more, and "1" then parses.
            if (!byte.TryParse(this.txtId.Text, out result))
            {
                this.txtId.Text = "1";
                this.serPort.deviceId = 1;
            }
            else
                this.serPort.deviceId = result;
        }

        /// <summary>
        /// A reference type with public fields, so whoever holds a reference sees the dialog's
        /// edits. For serial, baudRate is in bits per second; for CAN it is the rate code 0 to 2
        /// used by CANBaudRate.
        /// </summary>
        public class CommsDesc
        {
            public int baudRate;
            public string portName;
            public byte deviceId;

            public CommsDesc(string portName, int baudRate, byte deviceId)
            {
                this.portName = portName;
                this.baudRate = baudRate;
                this.deviceId = deviceId;
            }
        }
    }
}
