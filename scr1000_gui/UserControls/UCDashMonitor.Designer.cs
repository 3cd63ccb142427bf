namespace scr1000_gui.UserControls
{
    partial class UCDashMonitor
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panel1 = new System.Windows.Forms.Panel();
            this.progBar = new System.Windows.Forms.ProgressBar();
            this.cxAdjust = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.lblValue = new System.Windows.Forms.Label();
            this.lblTitle = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.progBar);
            this.panel1.Controls.Add(this.lblValue);
            this.panel1.Controls.Add(this.lblTitle);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(320, 20);
            this.panel1.TabIndex = 0;
            this.panel1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.UCDashMonitor_MouseUp);
            // 
            // progBar
            // 
            this.progBar.ContextMenuStrip = this.cxAdjust;
            this.progBar.Location = new System.Drawing.Point(168, 3);
            this.progBar.Name = "progBar";
            this.progBar.Size = new System.Drawing.Size(148, 13);
            this.progBar.TabIndex = 20;
            this.progBar.MouseUp += new System.Windows.Forms.MouseEventHandler(this.UCDashMonitor_MouseUp);
            // 
            // cmAdjust
            // 
            this.cxAdjust.Name = "cmAdjust";
            this.cxAdjust.Size = new System.Drawing.Size(61, 4);
            // 
            // lblValue
            // 
            this.lblValue.AutoEllipsis = true;
            this.lblValue.ContextMenuStrip = this.cxAdjust;
            this.lblValue.Location = new System.Drawing.Point(108, 3);
            this.lblValue.Name = "lblValue";
            this.lblValue.Size = new System.Drawing.Size(56, 13);
            this.lblValue.TabIndex = 19;
            this.lblValue.Text = "Monitor Value";
            this.lblValue.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblValue.MouseUp += new System.Windows.Forms.MouseEventHandler(this.UCDashMonitor_MouseUp);
            // 
            // lblTitle
            // 
            this.lblTitle.AutoEllipsis = true;
            this.lblTitle.AutoSize = true;
            this.lblTitle.ContextMenuStrip = this.cxAdjust;
            this.lblTitle.Location = new System.Drawing.Point(3, 3);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(73, 13);
            this.lblTitle.TabIndex = 18;
            this.lblTitle.Text = "Monitor Name";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitle.MouseUp += new System.Windows.Forms.MouseEventHandler(this.UCDashMonitor_MouseUp);
            // 
            // UCDashMonitor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.panel1);
            this.MinimumSize = new System.Drawing.Size(320, 20);
            this.Name = "UCDashMonitor";
            this.Size = new System.Drawing.Size(320, 20);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.UCDashMonitor_MouseUp);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ProgressBar progBar;
        private System.Windows.Forms.Label lblValue;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.ContextMenuStrip cxAdjust;

    }
}
