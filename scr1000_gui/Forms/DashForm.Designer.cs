namespace scr1000_gui.Forms
{
    partial class DashForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DashForm));
            this.pnlMain = new System.Windows.Forms.Panel();
            this.pnlCmds = new System.Windows.Forms.Panel();
            this.gbCommands = new System.Windows.Forms.GroupBox();
            this.pnlStatus = new System.Windows.Forms.Panel();
            this.gbStatus = new System.Windows.Forms.GroupBox();
            this.pnlFaults = new System.Windows.Forms.Panel();
            this.gbFaults = new System.Windows.Forms.GroupBox();
            this.bReset = new System.Windows.Forms.Button();
            this.tmrUpdate = new System.Windows.Forms.Timer(this.components);
            this.pnlMain.SuspendLayout();
            this.pnlCmds.SuspendLayout();
            this.pnlStatus.SuspendLayout();
            this.pnlFaults.SuspendLayout();
            this.gbFaults.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlMain
            // 
            this.pnlMain.Controls.Add(this.pnlCmds);
            this.pnlMain.Controls.Add(this.pnlStatus);
            this.pnlMain.Controls.Add(this.pnlFaults);
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Location = new System.Drawing.Point(0, 0);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(601, 427);
            this.pnlMain.TabIndex = 0;
            // 
            // pnlCmds
            // 
            this.pnlCmds.Controls.Add(this.gbCommands);
            this.pnlCmds.Location = new System.Drawing.Point(210, 192);
            this.pnlCmds.Name = "pnlCmds";
            this.pnlCmds.Size = new System.Drawing.Size(384, 225);
            this.pnlCmds.TabIndex = 4;
            // 
            // gbCommands
            // 
            this.gbCommands.AutoSize = true;
            this.gbCommands.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbCommands.Location = new System.Drawing.Point(0, 0);
            this.gbCommands.Name = "gbCommands";
            this.gbCommands.Size = new System.Drawing.Size(384, 225);
            this.gbCommands.TabIndex = 0;
            this.gbCommands.TabStop = false;
            this.gbCommands.Text = "Commands";
            // 
            // pnlStatus
            // 
            this.pnlStatus.Controls.Add(this.gbStatus);
            this.pnlStatus.Location = new System.Drawing.Point(209, 3);
            this.pnlStatus.Name = "pnlStatus";
            this.pnlStatus.Size = new System.Drawing.Size(385, 188);
            this.pnlStatus.TabIndex = 3;
            // 
            // gbStatus
            // 
            this.gbStatus.AutoSize = true;
            this.gbStatus.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbStatus.Location = new System.Drawing.Point(0, 0);
            this.gbStatus.Name = "gbStatus";
            this.gbStatus.Size = new System.Drawing.Size(385, 188);
            this.gbStatus.TabIndex = 0;
            this.gbStatus.TabStop = false;
            this.gbStatus.Text = "Status";
            // 
            // pnlFaults
            // 
            this.pnlFaults.Controls.Add(this.gbFaults);
            this.pnlFaults.Location = new System.Drawing.Point(3, 3);
            this.pnlFaults.Name = "pnlFaults";
            this.pnlFaults.Size = new System.Drawing.Size(200, 415);
            this.pnlFaults.TabIndex = 2;
            // 
            // gbFaults
            // 
            this.gbFaults.AutoSize = true;
            this.gbFaults.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.gbFaults.Controls.Add(this.bReset);
            this.gbFaults.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbFaults.Location = new System.Drawing.Point(0, 0);
            this.gbFaults.Name = "gbFaults";
            this.gbFaults.Size = new System.Drawing.Size(200, 415);
            this.gbFaults.TabIndex = 1;
            this.gbFaults.TabStop = false;
            this.gbFaults.Text = "Faults";
            // 
            // bReset
            // 
            this.bReset.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.bReset.Location = new System.Drawing.Point(9, 386);
            this.bReset.Name = "bReset";
            this.bReset.Size = new System.Drawing.Size(75, 23);
            this.bReset.TabIndex = 0;
            this.bReset.Text = "Reset Faults";
            this.bReset.UseVisualStyleBackColor = true;
            this.bReset.Click += new System.EventHandler(this.bReset_Click);
            // 
            // tmrUpdate
            // 
            this.tmrUpdate.Tick += new System.EventHandler(this.tmrUpdate_Tick);
            // 
            // DashForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(601, 427);
            this.Controls.Add(this.pnlMain);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "DashForm";
            this.Text = "Dashboard";
            this.Load += new System.EventHandler(this.DashForm_Load);
            this.pnlMain.ResumeLayout(false);
            this.pnlCmds.ResumeLayout(false);
            this.pnlCmds.PerformLayout();
            this.pnlStatus.ResumeLayout(false);
            this.pnlStatus.PerformLayout();
            this.pnlFaults.ResumeLayout(false);
            this.pnlFaults.PerformLayout();
            this.gbFaults.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.Panel pnlMain;
        private System.Windows.Forms.Panel pnlStatus;
        private System.Windows.Forms.Panel pnlFaults;
        private System.Windows.Forms.GroupBox gbFaults;
        private System.Windows.Forms.GroupBox gbCommands;
        private System.Windows.Forms.GroupBox gbStatus;
        private System.Windows.Forms.Button bReset;
        private System.Windows.Forms.Panel pnlCmds;
        private System.Windows.Forms.Timer tmrUpdate;

    }
}
