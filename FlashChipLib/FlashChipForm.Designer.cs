namespace FlashChipLib {
    partial class FlashChipForm {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlashChipForm));
            this.AppBrowseButton = new System.Windows.Forms.Button();
            this.txtApp = new System.Windows.Forms.TextBox();
            this.AppGrpBox = new System.Windows.Forms.GroupBox();
            this.programButton = new System.Windows.Forms.Button();
            this.openAppFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.bgFlashUpdate = new System.ComponentModel.BackgroundWorker();
            this.flashUdateStatStrip = new System.Windows.Forms.StatusStrip();
            this.statProgBar = new System.Windows.Forms.ToolStripProgressBar();
            this.statLbl = new System.Windows.Forms.ToolStripStatusLabel();
            this.ProgFileTabCtrl = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.BootGrpBox = new System.Windows.Forms.GroupBox();
            this.txtBoot = new System.Windows.Forms.TextBox();
            this.BootBrowseButton = new System.Windows.Forms.Button();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.FpgaGrpBox = new System.Windows.Forms.GroupBox();
            this.txtFpga = new System.Windows.Forms.TextBox();
            this.FpgaBrowseButton = new System.Windows.Forms.Button();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.button1 = new System.Windows.Forms.Button();
            this.openBootFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.openFpgaFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.CloseButton = new System.Windows.Forms.Button();
            this.AppGrpBox.SuspendLayout();
            this.flashUdateStatStrip.SuspendLayout();
            this.ProgFileTabCtrl.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.BootGrpBox.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.FpgaGrpBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // AppBrowseButton
            // 
            this.AppBrowseButton.Location = new System.Drawing.Point(279, 19);
            this.AppBrowseButton.Name = "AppBrowseButton";
            this.AppBrowseButton.Size = new System.Drawing.Size(75, 23);
            this.AppBrowseButton.TabIndex = 0;
            this.AppBrowseButton.Text = "Browse";
            this.AppBrowseButton.UseVisualStyleBackColor = true;
            this.AppBrowseButton.Click += new System.EventHandler(this.browseButton_Click);
            // 
            // txtApp
            // 
            this.txtApp.BackColor = System.Drawing.SystemColors.Control;
            this.txtApp.Location = new System.Drawing.Point(6, 20);
            this.txtApp.Name = "txtApp";
            this.txtApp.ReadOnly = true;
            this.txtApp.Size = new System.Drawing.Size(267, 20);
            this.txtApp.TabIndex = 1;
            // 
            // AppGrpBox
            // 
            this.AppGrpBox.Controls.Add(this.txtApp);
            this.AppGrpBox.Controls.Add(this.AppBrowseButton);
            this.AppGrpBox.Location = new System.Drawing.Point(3, 3);
            this.AppGrpBox.Name = "AppGrpBox";
            this.AppGrpBox.Size = new System.Drawing.Size(361, 58);
            this.AppGrpBox.TabIndex = 2;
            this.AppGrpBox.TabStop = false;
            this.AppGrpBox.Text = "Select .bin file";
            // 
            // programButton
            // 
            this.programButton.Enabled = false;
            this.programButton.Location = new System.Drawing.Point(77, 127);
            this.programButton.Name = "programButton";
            this.programButton.Size = new System.Drawing.Size(75, 23);
            this.programButton.TabIndex = 4;
            this.programButton.Text = "Program";
            this.programButton.UseVisualStyleBackColor = true;
            this.programButton.Click += new System.EventHandler(this.programButton_Click);
            // 
            // openAppFileDialog
            // 
            this.openAppFileDialog.DefaultExt = "bin";
            this.openAppFileDialog.Filter = "Binary programming files (*.bin)|*.bin";
            this.openAppFileDialog.Title = "\"Select Programming File\"";
            // 
            // bgFlashUpdate
            // 
            this.bgFlashUpdate.WorkerReportsProgress = true;
            this.bgFlashUpdate.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgFlashUpdate_DoWork);
            this.bgFlashUpdate.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgFlashUpdate_RunWorkerCompleted);
            this.bgFlashUpdate.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.bgFlashUpdate_ProgressChanged);
            // 
            // flashUdateStatStrip
            // 
            this.flashUdateStatStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statProgBar,
            this.statLbl});
            this.flashUdateStatStrip.Location = new System.Drawing.Point(0, 168);
            this.flashUdateStatStrip.Name = "flashUdateStatStrip";
            this.flashUdateStatStrip.Size = new System.Drawing.Size(402, 22);
            this.flashUdateStatStrip.TabIndex = 6;
            this.flashUdateStatStrip.Text = "statusStrip1";
            // 
            // statProgBar
            // 
            this.statProgBar.Margin = new System.Windows.Forms.Padding(10, 3, 1, 3);
            this.statProgBar.Name = "statProgBar";
            this.statProgBar.Size = new System.Drawing.Size(160, 16);
            // 
            // statLbl
            // 
            this.statLbl.AutoSize = false;
            this.statLbl.Name = "statLbl";
            this.statLbl.Size = new System.Drawing.Size(170, 17);
            this.statLbl.Text = "Idle";
            this.statLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ProgFileTabCtrl
            // 
            this.ProgFileTabCtrl.Controls.Add(this.tabPage1);
            this.ProgFileTabCtrl.Controls.Add(this.tabPage2);
            this.ProgFileTabCtrl.Controls.Add(this.tabPage3);
            this.ProgFileTabCtrl.Location = new System.Drawing.Point(12, 12);
            this.ProgFileTabCtrl.Name = "ProgFileTabCtrl";
            this.ProgFileTabCtrl.SelectedIndex = 0;
            this.ProgFileTabCtrl.Size = new System.Drawing.Size(377, 99);
            this.ProgFileTabCtrl.TabIndex = 7;
            this.ProgFileTabCtrl.SelectedIndexChanged += new System.EventHandler(this.ProgFileTabCtrl_SelectedIndexChanged);
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.AppGrpBox);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(369, 73);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Main Application";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.BootGrpBox);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(369, 73);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Embedded Bootloader";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // BootGrpBox
            // 
            this.BootGrpBox.Controls.Add(this.txtBoot);
            this.BootGrpBox.Controls.Add(this.BootBrowseButton);
            this.BootGrpBox.Location = new System.Drawing.Point(3, 3);
            this.BootGrpBox.Name = "BootGrpBox";
            this.BootGrpBox.Size = new System.Drawing.Size(361, 58);
            this.BootGrpBox.TabIndex = 3;
            this.BootGrpBox.TabStop = false;
            this.BootGrpBox.Text = "Select .bin file";
            // 
            // txtBoot
            // 
            this.txtBoot.BackColor = System.Drawing.SystemColors.Control;
            this.txtBoot.Location = new System.Drawing.Point(6, 20);
            this.txtBoot.Name = "txtBoot";
            this.txtBoot.ReadOnly = true;
            this.txtBoot.Size = new System.Drawing.Size(267, 20);
            this.txtBoot.TabIndex = 1;
            // 
            // BootBrowseButton
            // 
            this.BootBrowseButton.Location = new System.Drawing.Point(279, 19);
            this.BootBrowseButton.Name = "BootBrowseButton";
            this.BootBrowseButton.Size = new System.Drawing.Size(75, 23);
            this.BootBrowseButton.TabIndex = 0;
            this.BootBrowseButton.Text = "Browse";
            this.BootBrowseButton.UseVisualStyleBackColor = true;
            this.BootBrowseButton.Click += new System.EventHandler(this.BootBrowseButton_Click);
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.FpgaGrpBox);
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Size = new System.Drawing.Size(369, 73);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "HW - Programmable Logic";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // FpgaGrpBox
            // 
            this.FpgaGrpBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.FpgaGrpBox.Controls.Add(this.txtFpga);
            this.FpgaGrpBox.Controls.Add(this.FpgaBrowseButton);
            this.FpgaGrpBox.Location = new System.Drawing.Point(3, 3);
            this.FpgaGrpBox.Name = "FpgaGrpBox";
            this.FpgaGrpBox.Size = new System.Drawing.Size(361, 58);
            this.FpgaGrpBox.TabIndex = 3;
            this.FpgaGrpBox.TabStop = false;
            this.FpgaGrpBox.Text = "Select .svf file";
            // 
            // txtFpga
            // 
            this.txtFpga.BackColor = System.Drawing.SystemColors.Control;
            this.txtFpga.Location = new System.Drawing.Point(6, 20);
            this.txtFpga.Name = "txtFpga";
            this.txtFpga.ReadOnly = true;
            this.txtFpga.Size = new System.Drawing.Size(267, 20);
            this.txtFpga.TabIndex = 1;
            // 
            // FpgaBrowseButton
            // 
            this.FpgaBrowseButton.Location = new System.Drawing.Point(279, 19);
            this.FpgaBrowseButton.Name = "FpgaBrowseButton";
            this.FpgaBrowseButton.Size = new System.Drawing.Size(75, 23);
            this.FpgaBrowseButton.TabIndex = 0;
            this.FpgaBrowseButton.Text = "Browse";
            this.FpgaBrowseButton.UseVisualStyleBackColor = true;
            this.FpgaBrowseButton.Click += new System.EventHandler(this.FpgaBrowseButton_Click);
            // 
            // textBox1
            // 
            this.textBox1.BackColor = System.Drawing.SystemColors.Control;
            this.textBox1.Location = new System.Drawing.Point(6, 20);
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.Size = new System.Drawing.Size(267, 20);
            this.textBox1.TabIndex = 1;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(279, 19);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 0;
            this.button1.Text = "Browse";
            this.button1.UseVisualStyleBackColor = true;
            // 
            // openBootFileDialog
            // 
            this.openBootFileDialog.DefaultExt = "bin";
            this.openBootFileDialog.Filter = "Binary programming files (*.bin)|*.bin";
            this.openBootFileDialog.Title = "\"Select Programming File\"";
            // 
            // openFpgaFileDialog
            // 
            this.openFpgaFileDialog.DefaultExt = "svf";
            this.openFpgaFileDialog.Filter = "Serial Vector File (*.svf)|*.svf";
            this.openFpgaFileDialog.Title = "\"Select Programming File\"";
            // 
            // CloseButton
            // 
            this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CloseButton.Location = new System.Drawing.Point(238, 127);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(75, 23);
            this.CloseButton.TabIndex = 8;
            this.CloseButton.Text = "Close";
            this.CloseButton.UseVisualStyleBackColor = true;
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // FlashChipForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(402, 190);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.ProgFileTabCtrl);
            this.Controls.Add(this.flashUdateStatStrip);
            this.Controls.Add(this.programButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "FlashChipForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Flash Programmer";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FlashChipForm_FormClosing);
            this.AppGrpBox.ResumeLayout(false);
            this.AppGrpBox.PerformLayout();
            this.flashUdateStatStrip.ResumeLayout(false);
            this.flashUdateStatStrip.PerformLayout();
            this.ProgFileTabCtrl.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.BootGrpBox.ResumeLayout(false);
            this.BootGrpBox.PerformLayout();
            this.tabPage3.ResumeLayout(false);
            this.FpgaGrpBox.ResumeLayout(false);
            this.FpgaGrpBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button AppBrowseButton;
        private System.Windows.Forms.TextBox txtApp;
        private System.Windows.Forms.GroupBox AppGrpBox;
        private System.Windows.Forms.Button programButton;
        private System.Windows.Forms.OpenFileDialog openAppFileDialog;
        private System.ComponentModel.BackgroundWorker bgFlashUpdate;
        private System.Windows.Forms.StatusStrip flashUdateStatStrip;
        private System.Windows.Forms.ToolStripProgressBar statProgBar;
        private System.Windows.Forms.ToolStripStatusLabel statLbl;
        private System.Windows.Forms.TabControl ProgFileTabCtrl;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.GroupBox BootGrpBox;
        private System.Windows.Forms.TextBox txtBoot;
        private System.Windows.Forms.Button BootBrowseButton;
        private System.Windows.Forms.GroupBox FpgaGrpBox;
        private System.Windows.Forms.TextBox txtFpga;
        private System.Windows.Forms.Button FpgaBrowseButton;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.OpenFileDialog openBootFileDialog;
        private System.Windows.Forms.OpenFileDialog openFpgaFileDialog;
        private System.Windows.Forms.Button CloseButton;
    }
}
