/*
 * Lets the user pick a programming file for one of three targets (main application, bootloader,
 * programmable logic) and writes it to a device over a serial link. Each tab's text box, plus the
 * selected tab, sets myProgFile and myTarget; SetProgButtonEnable then gates the Program button.
 * Clicking Program checks the file and starts bgFlashUpdate. Its DoWork handler connects to the
 * bootloader, sends a DOWNLOAD header, streams the file in 16-byte SEND_DATA packets while
 * building a CRC-16, verifies the CRC for the application, and sends RESET. RunWorkerCompleted
 * reports the outcome and re-enables the form. One static instance is reused as an MDI child, and
 * closing only hides it unless the parent is closing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using OzModbusLib;
using System.Threading;
using CommonForms;

namespace FlashChipLib {
    public partial class FlashChipForm : Form {
        /// <summary>
        /// Shared by every instance and set through SetParentClosingEvent. While false, an MDI
        /// child form only hides when closed, so GetChildInstance can hand back the same instance.
        /// </summary>
        private static bool ParentClosingEvent = false;
        
        /// <summary>
        /// Inside this class, this nested delegate hides System.EventHandler, which is why the
        /// event hookups in InitializeComponent use the fully qualified name.
        /// </summary>
        public delegate void EventHandler(Object sender, EventArgs e);
        /// <summary>
        /// Path of the file for the currently selected tab. An empty string keeps the Program
        /// button disabled.
        /// </summary>
        private string myProgFile = "";

        /// <summary>
        /// Created in the constructor and enabled and disabled around each download. The LogHandler
        /// event also subscribes to it.
        /// </summary>
        private PacketHandler myPacketHandler;
        /// <summary>
        /// Each value matches the tab index that ProgFileTabCtrl_SelectedIndexChanged maps to it.
        /// </summary>
        private enum target {
            APP = 0x00,
            BOOTLOADER = 0x01,
            FPGA = 0x02
        };
        /// <summary>
        /// Starts as APP (the zero value), which matches tab 0 being selected when the form opens.
        /// </summary>
        private target myTarget;

        private LogRequestor myLog;
        /// <summary>
        /// One subscription receives messages both from this form's own log and from the packet
        /// handler.
        /// </summary>
        public event LogRequestor.LogEventHandler LogHandler {
            add {
                myLog.WriteEvent += value;
                myPacketHandler.LogHandler += value;
            }
            remove {
                myLog.WriteEvent -= value;
                myPacketHandler.LogHandler -= value;
            }
        }

        /// <summary>
        /// Invoked from the worker thread with null arguments when the bootloader does not answer,
        /// so subscribers run off the UI thread.
        /// </summary>
        public event EventHandler RequestHandler { 
            add {
                myRequestDelegate += value;
            }
            remove {
                myRequestDelegate -= value;
            }
        }
        private EventHandler myRequestDelegate;


        /// <summary>
        /// The tab control does not raise SelectedIndexChanged on creation, so the constructor
        /// itself sets myProgFile from the application path and updates the button.
        /// </summary>
        public FlashChipForm(ModbusSerialDriver serPort) {
            InitializeComponent();
            FpgaGrpBox.Enabled = false;  //until FPGA functions are added!

            // default to the last programming file, if defined
            if (Properties.Settings.Default.lastAppPath != null)
                txtApp.Text = Properties.Settings.Default.lastAppPath;
            else
                txtApp.Text = "";
            if (Properties.Settings.Default.lastBootPath != null)
                txtBoot.Text = Properties.Settings.Default.lastBootPath;
            else
                txtBoot.Text = "";
            if (Properties.Settings.Default.lastPldPath != null)
                txtFpga.Text = Properties.Settings.Default.lastPldPath;
            else
                txtFpga.Text = "";
            // Tab 0 (application) is selected initially, so its path becomes the active file.
            myProgFile = txtApp.Text;
            SetProgButtonEnable();

            myPacketHandler = new PacketHandler(serPort);
            myLog = new LogRequestor();
        }

        static FlashChipForm m_FlashForm;
        /// <summary>
        /// Reuses the single instance unless it was never created or has been disposed, and
        /// re-attaches it to the given MDI owner on every call.
        /// </summary>
        public static FlashChipForm GetChildInstance(Form owner, ModbusSerialDriver serPort) {
            if (null == m_FlashForm || m_FlashForm.IsDisposed) {
                m_FlashForm = new FlashChipForm(serPort);
            }
            m_FlashForm.MdiParent = owner;
            return m_FlashForm;
        }

        /// <summary>
        /// Always copies the three paths into the settings. They are written to disk only when the
        /// form really closes; a hidden MDI child keeps them in memory until a later Save.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e) {
            // save programming file path as last programming file
            if (txtApp.Text != null)
                Properties.Settings.Default.lastAppPath = txtApp.Text;
            if (txtBoot.Text != null)
                Properties.Settings.Default.lastBootPath = txtBoot.Text;
            if (txtFpga.Text != null)
                Properties.Settings.Default.lastPldPath = txtFpga.Text;

            if (this.MdiParent != null) {
                // Only when the parent has announced it is closing does the child actually close
                // and dispose.
                if (FlashChipForm.ParentClosingEvent) {
                    Properties.Settings.Default.Save();          // save the user settings here!
                    base.OnClosing(e);
                    base.Dispose();
                } else {                /* Control.Visible */
                    // Cancelling the close keeps the instance alive for the next GetChildInstance
                    // call.
                    e.Cancel = true;
                    this.Visible = false;      /* hide; don't close! */
                }
            } else {
                Properties.Settings.Default.Save();              // save the user settings here!
                base.OnClosing(e);         /* do the default */
                base.Dispose();            /* force self-destructions! */
            }
        }
        /// <summary>
        /// The owner sets this to true before it closes, so its MDI child closes instead of hiding.
        /// </summary>
        public static void SetParentClosingEvent(bool parentClosing) {
            FlashChipForm.ParentClosingEvent = parentClosing;
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Existence is checked here, not when the file is chosen. A 4096-byte file is rejected as
        /// an application (it must be larger) but accepted as a bootloader (4096 or less).
        /// </summary>
        private void programButton_Click(object sender, EventArgs e) {
            FileInfo fi = new FileInfo(myProgFile);

            if (!fi.Exists) {
                MessageBox.Show("Error - Selected file does not exist!",
                  "Flash Programmer Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            switch (myTarget) {
                // update application image -----------------------------------
                case target.APP:
                    if (fi.Length <= (2 * 2048)) {
                        MessageBox.Show("Error - Selected application image is too small (must be greater than 4 KB)!" + Environment.NewLine +
                          "Please make sure you've selected the proper file.",
                          "Flash Programmer Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    } else {
                        // The form stays disabled until bgFlashUpdate_RunWorkerCompleted
                        // re-enables it.
                        DisableFormControls();
                        bgFlashUpdate.RunWorkerAsync();
                    }
                    break;
                // update bootloader image -----------------------------------
                case target.BOOTLOADER:
                    if (fi.Length > (2 * 2048)) {
                        MessageBox.Show("Error - Selected bootloader image is too large (must be 4 KB or less)!" + Environment.NewLine +
                          "Please make sure you've selected the proper file.",
                          "Flash Programmer Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    } else {
                        DialogResult drslt = MessageBox.Show("Warning - Bootloader image will be reprogrammed.\nSelect OK to continue or CANCEL to abort.",
                          "Flash Programmer Warning", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                        // Anything other than Cancel, that is OK, goes ahead with the bootloader
                        // write.
                        if (drslt != DialogResult.Cancel) {
                            DisableFormControls();
                            bgFlashUpdate.RunWorkerAsync();
                        }
                    }
                    break;

                case target.FPGA:
                    MessageBox.Show("FPGA Updates Not Presently Supported",
                     "Flash Programmer", MessageBoxButtons.OK, MessageBoxIcon.None);
                    break;
            }

        }

        /// <summary>
        /// Runs on the worker thread. A null e.Result means success; otherwise e.Result holds the
        /// error text that RunWorkerCompleted shows. Every early return leaves the packet handler
        /// enabled, and RunWorkerCompleted disables it.
        /// </summary>
        private void bgFlashUpdate_DoWork(object sender, DoWorkEventArgs e) {
            byte[] buf;
            int pct = 0;
            int crc = 0xFFFF;
            DateTime startTime = System.DateTime.Now;
            String errData = Environment.NewLine + Environment.NewLine +
              "The target update failed to complete - the resulting image on the target" +
              Environment.NewLine + "is most likely invalid. Try cycling the power to the target and attempt" +
              Environment.NewLine + "to reload your target again.";


            e.Result = null;

            // connect to the serial port
            myPacketHandler.Enable();

            // connect to the bootloader
            // This runs on the worker thread, so the label is set on the form's own thread.
            Invoke(new Action(() => statLbl.Text = "Connecting to bootloader ..."));
            myLog.Write(new DebugLog.LogMsg(DebugLogLevel.LOG_INFO, "Connecting to bootloader..."));
            // If the first sync fails, the port is closed and the application is asked to reset.
            // The port is then reopened, and after 500 ms a single PING must succeed.
            if (myPacketHandler.SyncTarget()) {
                myLog.Write(new DebugLog.LogMsg(DebugLogLevel.LOG_INFO, "Bootloader Connected..."));
            } else {
                myLog.Write(new DebugLog.LogMsg(DebugLogLevel.LOG_INFO, "Requesting App Reset..."));
                // close the serial port and request an app reset
                myPacketHandler.Disable();
                myRequestDelegate(null, null);  //Request reset
                myPacketHandler.Enable();
                Thread.Sleep(500);
                // send a timeout / resync
                buf = new byte[1];
                buf[0] = (byte)PacketHandler.Commands.PING;
                myLog.Write(new DebugLog.LogMsg(DebugLogLevel.LOG_INFO, "Pinging bootloader..."));
                // Throughout this method, a nonzero result from SendCommand is treated as failure.
                if (myPacketHandler.SendCommand(buf) != 0) {
                    // couldn't get in, exit with error...
                    e.Result = "Error - Failed to Connect to Bootloader!" +
                            Environment.NewLine + Environment.NewLine +
                            "Verify that the target is ON, the COM cable is properly attached," +
                            Environment.NewLine +
                            "and that the port settings match the configured target settings.";
                    myLog.Write(new DebugLog.LogMsg(DebugLogLevel.LOG_INFO, "Can't find Bootloader..."));
                    return;
                }
                myLog.Write(new DebugLog.LogMsg(DebugLogLevel.LOG_INFO, "Bootloader Connected..."));
            }

            // The application is loaded at 0x1000; the bootloader is loaded at address 0.
            int load = 0;
            if (myTarget == target.APP)
                load = 0x1000;

            // read binary file
            // Disposed when the method ends, so the file is released on an exception too.
            using FileStream fs = new FileStream(myProgFile, FileMode.Open, FileAccess.Read);

            int totalBytes = (int)fs.Length;
            int bytesLeft = totalBytes;

            // start up the download
            Invoke(new Action(() => statLbl.Text = "Sending data ...   (0% complete)"));
            // Header layout: command byte, 32-bit load address, then 32-bit length, both
            // big-endian. For a 5000-byte application this gives bytes 1–4 = 00 00 10 00 and bytes
            // 5–8 = 00 00 13 88.
            buf = new byte[9];
            buf[0] = (byte)PacketHandler.Commands.DOWNLOAD;
            buf[1] = (byte)(load >> 24);
            buf[2] = (byte)(load >> 16);
            buf[3] = (byte)(load >> 8);
            buf[4] = (byte)load;
            buf[5] = (byte)(totalBytes >> 24);
            buf[6] = (byte)(totalBytes >> 16);
            buf[7] = (byte)(totalBytes >> 8);
            buf[8] = (byte)(totalBytes);
            if (myPacketHandler.SendCommand(buf) != 0) {
                // couldn't download, exit with error...
                e.Result = "Error - Failed to initiate DOWNLOAD. " + errData;
                fs.Close();
                return;
            }
            myLog.Write(new DebugLog.LogMsg(DebugLogLevel.LOG_INFO, "Updating Image..."));

            // The buffer of 17 bytes (command plus 16 data bytes) is reused for every full packet.
            bytesLeft = totalBytes;
            fs.Seek(0, SeekOrigin.Begin);
            buf = new byte[17]; buf[0] = (byte)PacketHandler.Commands.SEND_DATA;
            // Update image from the file
            do {
                // Only the last packet can be short. A 5000-byte file goes out as 312 full packets
                // (4992 bytes), then one packet with 8 data bytes in a 9-byte buffer. The CRC
                // covers every data byte in send order.
                if (bytesLeft >= 16) {           /* full packet */
                    for (int i = 1; i <= 16; i++) {
                        buf[i] = (byte)fs.ReadByte();
                        crc16Update(ref crc, buf[i]);
                    }
                    bytesLeft -= 16;
                } else {                         /* partial packet */
                    buf = new byte[bytesLeft + 1];
                    buf[0] = (byte)PacketHandler.Commands.SEND_DATA;
                    for (int i = 1; i <= (bytesLeft); i++) {
                        buf[i] = (byte)fs.ReadByte();
                        crc16Update(ref crc, buf[i]);
                    }
                    bytesLeft = 0;
                }
                // send the DATA packet
                if (myPacketHandler.SendCommand(buf) != 0) {             // something bad happened!
                    e.Result = "Error - Lost communication with target while downloading!" + errData;
                    fs.Close();
                    return;
                }
                // pct counts packets and is post-incremented, so progress is reported on packets
                // 1, 11, 21 and so on. For 5000 bytes, the first report is (int)(100*16/5000) = 0
                // and the second is (int)(100*176/5000) = 3.
                if ((pct++ % 10) == 0) {
                    int pctDone = (int)(100 * ((float)(totalBytes - bytesLeft) / ((float)totalBytes)));
                    bgFlashUpdate.ReportProgress(pctDone);
                }
            } while (bytesLeft != 0);

            myLog.Write(new DebugLog.LogMsg(DebugLogLevel.LOG_INFO, "Image Update Complete."));
            // Always ends at 100%, since the periodic reports skip most packets.
            bgFlashUpdate.ReportProgress(100);
            fs.Close();

            // Only the application image gets a CRC check; the 16-bit CRC is sent high byte first.
            // A failed check still goes on to RESET, and a failed RESET overwrites the CRC error
            // text.
            if (myTarget == target.APP) {       /* verify the CRC */
                buf = new byte[3];
                buf[0] = (byte)PacketHandler.Commands.VERIFY_CRC;
                buf[1] = (byte)(crc >> 8);
                buf[2] = (byte)(crc);
                if (myPacketHandler.SendCommand(buf) != 0) {
                    e.Result = "Error - Bootloader failed CRC check!" + errData;
                }
            }

            myLog.Write(new DebugLog.LogMsg(DebugLogLevel.LOG_INFO, "Download Start Time: " + startTime.ToShortTimeString()));
            myLog.Write(new DebugLog.LogMsg(DebugLogLevel.LOG_INFO, "Download Finish Time: " + System.DateTime.Now.ToShortTimeString()));
            myLog.Write(new DebugLog.LogMsg(DebugLogLevel.LOG_INFO, "Restarting Target Application."));

            /* all done, let 'er go! */
            buf = new byte[1];
            buf[0] = (byte)PacketHandler.Commands.RESET;
            if (myPacketHandler.SendCommand(buf) != 0) {
                // couldn't restart, exit with error...
                e.Result = "Error - Failed to restart the Controller application!" + errData;
            }

            return;
        }

        /// <summary>
        /// BackgroundWorker raises this on the UI thread, so the controls can be set directly. This
        /// text replaces the "Sending data" label set in DoWork.
        /// </summary>
        private void bgFlashUpdate_ProgressChanged(object sender, ProgressChangedEventArgs e) {
            statProgBar.Value = e.ProgressPercentage;
            statLbl.Text = "Programming ...   (" + e.ProgressPercentage.ToString() + "%)";
        }

        /// <summary>
        /// Bit-reflected CRC-16 with polynomial 0xA001 and no final XOR; started at 0xFFFF, this is
        /// CRC-16/MODBUS. Example: 0xFFFF ^ 0x01 = 0xFFFE; its low bit is 0, so it shifts to
        /// 0x7FFF; that low bit is 1, so it becomes 0x3FFF ^ 0xA001 = 0x9FFE.
        /// </summary>
        private void crc16Update(ref int crc, byte dataByte) {
            crc ^= dataByte & 0x00ff;
            for (int bits = 0; bits < 8; bits++) {
                if ((crc & 0x0001) != 0)
                    crc = (crc >> 1) ^ 0xA001;
                else
                    crc = crc >> 1;
            }
        }

        private void bgFlashUpdate_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            // Result rethrows the worker's exception, so an exception is shown first.
            if (e.Error != null) {
                MessageBox.Show("Error - " + e.Error.Message,
                  "Flash Programmer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            } else if (e.Result != null) {
                MessageBox.Show(e.Result.ToString(),
                  "Flash Programmer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            } else {
                MessageBox.Show("Target Update Successfully Completed!",
                  "Flash Programmer", MessageBoxButtons.OK, MessageBoxIcon.None);
            }

            // Runs for every outcome (success, error text or exception), so the port is released
            // whichever path DoWork took.
            myPacketHandler.Disable();
            statProgBar.Value = 0;
            statLbl.Text = "Idle";
            EnableFormControls();
        }

        private void DisableFormControls() {
            // Disabling the form disables all of its child controls at once, including Close and
            // the tabs, so neither the target nor the file can change mid-download.
            this.Enabled = false;
        }
        private void EnableFormControls() {
            this.Enabled = true;
        }

        private void FlashChipForm_FormClosing(object sender, FormClosingEventArgs e) {
        }

        /// <summary>
        /// A cancelled dialog leaves the path and button unchanged. Each Browse button sits on its
        /// own tab, so the selected target already matches the file it sets.
        /// </summary>
        private void browseButton_Click(object sender, EventArgs e) {
            if (openAppFileDialog.ShowDialog() != DialogResult.OK)
                return;
            txtApp.Text = openAppFileDialog.FileName;
            myProgFile = txtApp.Text;
            SetProgButtonEnable();
        }

        private void BootBrowseButton_Click(object sender, EventArgs e) {
            if (openBootFileDialog.ShowDialog() != DialogResult.OK)
                return;
            txtBoot.Text = openBootFileDialog.FileName;
            myProgFile = txtBoot.Text;
            SetProgButtonEnable();
        }

        private void FpgaBrowseButton_Click(object sender, EventArgs e) {
            if (openFpgaFileDialog.ShowDialog() != DialogResult.OK)
                return;
            txtFpga.Text = openFpgaFileDialog.FileName;
            myProgFile = txtFpga.Text;
            SetProgButtonEnable();
        }

        private void CloseButton_Click(object sender, EventArgs e) {
            this.Close();
        }

        /// <summary>
        /// Only checks for a non-empty path; whether the file exists is checked in
        /// programButton_Click.
        /// </summary>
        private void SetProgButtonEnable() {
            if (myProgFile != "")
                programButton.Enabled = true;
            else
                programButton.Enabled = false;
        }

        private void ProgFileTabCtrl_SelectedIndexChanged(object sender, EventArgs e) {
            // Maps tab index to target and takes that tab's text box as the active file, then
            // refreshes the Program button.
            switch (ProgFileTabCtrl.SelectedIndex) {
                case 0:     //APP
                    myProgFile = txtApp.Text;
                    myTarget = target.APP;
                    break;
                case 1:     //BOOTLOADER
                    myProgFile = txtBoot.Text;
                    myTarget = target.BOOTLOADER;
                    break;
                case 2:     //FPGA
                    myProgFile = txtFpga.Text;
                    myTarget = target.FPGA;
                    break;
            }
            SetProgButtonEnable();
        }


    }
}
