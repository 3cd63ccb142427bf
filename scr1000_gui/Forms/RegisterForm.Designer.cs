namespace scr1000_gui.Forms
{
    partial class RegisterForm
    {
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle10 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle11 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RegisterForm));
            this.pnlMain = new System.Windows.Forms.Panel();
            this.spMain = new System.Windows.Forms.SplitContainer();
            this.gbConfig = new System.Windows.Forms.GroupBox();
            this.txtTarget = new System.Windows.Forms.TextBox();
            this.lblTarget = new System.Windows.Forms.Label();
            this.txtName = new System.Windows.Forms.TextBox();
            this.lblName = new System.Windows.Forms.Label();
            this.bAdd = new System.Windows.Forms.Button();
            this.txtScaling = new System.Windows.Forms.TextBox();
            this.txtRate = new System.Windows.Forms.TextBox();
            this.txtAddress = new System.Windows.Forms.TextBox();
            this.lblScaling = new System.Windows.Forms.Label();
            this.lblUpdate = new System.Windows.Forms.Label();
            this.lblAddress = new System.Windows.Forms.Label();
            this.dgvParms = new System.Windows.Forms.DataGridView();
            this.cmxDgv = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmDgvDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.tmrUpdate = new System.Windows.Forms.Timer(this.components);
            this.tmrRequest = new System.Windows.Forms.Timer(this.components);
            this.bgStop = new System.ComponentModel.BackgroundWorker();
            this.colEnabled = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colTargetId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colAddress = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colScaling = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colRawValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colRate = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colTxTimer = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colRxTimer = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.pnlMain.SuspendLayout();
            this.spMain.Panel1.SuspendLayout();
            this.spMain.Panel2.SuspendLayout();
            this.spMain.SuspendLayout();
            this.gbConfig.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvParms)).BeginInit();
            this.cmxDgv.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlMain
            // 
            this.pnlMain.Controls.Add(this.spMain);
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Location = new System.Drawing.Point(0, 0);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(686, 321);
            this.pnlMain.TabIndex = 0;
            // 
            // spMain
            // 
            this.spMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.spMain.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.spMain.Location = new System.Drawing.Point(0, 0);
            this.spMain.Name = "spMain";
            this.spMain.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // spMain.Panel1
            // 
            this.spMain.Panel1.Controls.Add(this.gbConfig);
            // 
            // spMain.Panel2
            // 
            this.spMain.Panel2.Controls.Add(this.dgvParms);
            this.spMain.Size = new System.Drawing.Size(686, 321);
            this.spMain.SplitterDistance = 56;
            this.spMain.TabIndex = 0;
            // 
            // gbConfig
            // 
            this.gbConfig.Controls.Add(this.txtTarget);
            this.gbConfig.Controls.Add(this.lblTarget);
            this.gbConfig.Controls.Add(this.txtName);
            this.gbConfig.Controls.Add(this.lblName);
            this.gbConfig.Controls.Add(this.bAdd);
            this.gbConfig.Controls.Add(this.txtScaling);
            this.gbConfig.Controls.Add(this.txtRate);
            this.gbConfig.Controls.Add(this.txtAddress);
            this.gbConfig.Controls.Add(this.lblScaling);
            this.gbConfig.Controls.Add(this.lblUpdate);
            this.gbConfig.Controls.Add(this.lblAddress);
            this.gbConfig.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbConfig.Location = new System.Drawing.Point(0, 0);
            this.gbConfig.Name = "gbConfig";
            this.gbConfig.Size = new System.Drawing.Size(686, 56);
            this.gbConfig.TabIndex = 0;
            this.gbConfig.TabStop = false;
            this.gbConfig.Text = "Configuration";
            // 
            // txtTarget
            // 
            this.txtTarget.Location = new System.Drawing.Point(93, 30);
            this.txtTarget.Name = "txtTarget";
            this.txtTarget.Size = new System.Drawing.Size(64, 20);
            this.txtTarget.TabIndex = 0;
            this.txtTarget.Text = "1";
            this.txtTarget.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtTarget.TextChanged += new System.EventHandler(this.txtTarget_TextChanged);
            // 
            // lblTarget
            // 
            this.lblTarget.AutoSize = true;
            this.lblTarget.Location = new System.Drawing.Point(90, 14);
            this.lblTarget.Name = "lblTarget";
            this.lblTarget.Size = new System.Drawing.Size(53, 13);
            this.lblTarget.TabIndex = 8;
            this.lblTarget.Text = "Target Id:";
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(242, 30);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(92, 20);
            this.txtName.TabIndex = 2;
            this.txtName.Text = "register";
            this.txtName.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Location = new System.Drawing.Point(239, 14);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(38, 13);
            this.lblName.TabIndex = 7;
            this.lblName.Text = "Name:";
            // 
            // bAdd
            // 
            this.bAdd.Location = new System.Drawing.Point(3, 28);
            this.bAdd.Name = "bAdd";
            this.bAdd.Size = new System.Drawing.Size(84, 22);
            this.bAdd.TabIndex = 5;
            this.bAdd.Text = "Add";
            this.bAdd.UseVisualStyleBackColor = true;
            this.bAdd.Click += new System.EventHandler(this.bAdd_Click);
            // 
            // txtScaling
            // 
            this.txtScaling.Location = new System.Drawing.Point(422, 30);
            this.txtScaling.Name = "txtScaling";
            this.txtScaling.Size = new System.Drawing.Size(79, 20);
            this.txtScaling.TabIndex = 3;
            this.txtScaling.Text = "1";
            this.txtScaling.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtScaling.TextChanged += new System.EventHandler(this.txtScaling_TextChanged);
            // 
            // txtRate
            // 
            this.txtRate.Location = new System.Drawing.Point(589, 30);
            this.txtRate.Name = "txtRate";
            this.txtRate.Size = new System.Drawing.Size(85, 20);
            this.txtRate.TabIndex = 4;
            this.txtRate.Text = "1000";
            this.txtRate.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtRate.TextChanged += new System.EventHandler(this.txtRate_TextChanged);
            // 
            // txtAddress
            // 
            this.txtAddress.Location = new System.Drawing.Point(163, 30);
            this.txtAddress.Name = "txtAddress";
            this.txtAddress.Size = new System.Drawing.Size(73, 20);
            this.txtAddress.TabIndex = 1;
            this.txtAddress.Text = "1";
            this.txtAddress.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtAddress.TextChanged += new System.EventHandler(this.txtAddress_TextChanged);
            // 
            // lblScaling
            // 
            this.lblScaling.AutoSize = true;
            this.lblScaling.Location = new System.Drawing.Point(419, 14);
            this.lblScaling.Name = "lblScaling";
            this.lblScaling.Size = new System.Drawing.Size(45, 13);
            this.lblScaling.TabIndex = 2;
            this.lblScaling.Text = "Scaling:";
            // 
            // lblUpdate
            // 
            this.lblUpdate.AutoSize = true;
            this.lblUpdate.Location = new System.Drawing.Point(586, 14);
            this.lblUpdate.Name = "lblUpdate";
            this.lblUpdate.Size = new System.Drawing.Size(93, 13);
            this.lblUpdate.TabIndex = 1;
            this.lblUpdate.Text = "Update Rate (ms):";
            // 
            // lblAddress
            // 
            this.lblAddress.AutoSize = true;
            this.lblAddress.Location = new System.Drawing.Point(169, 14);
            this.lblAddress.Name = "lblAddress";
            this.lblAddress.Size = new System.Drawing.Size(51, 13);
            this.lblAddress.TabIndex = 0;
            this.lblAddress.Text = " Address:";
            // 
            // dgvParms
            // 
            this.dgvParms.AllowUserToAddRows = false;
            this.dgvParms.AllowUserToResizeColumns = false;
            this.dgvParms.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.dgvParms.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvParms.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dgvParms.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvParms.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colEnabled,
            this.colTargetId,
            this.colAddress,
            this.colName,
            this.colValue,
            this.colScaling,
            this.colRawValue,
            this.colRate,
            this.colTxTimer,
            this.colRxTimer});
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvParms.DefaultCellStyle = dataGridViewCellStyle3;
            this.dgvParms.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvParms.Location = new System.Drawing.Point(0, 0);
            this.dgvParms.Name = "dgvParms";
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.dgvParms.RowsDefaultCellStyle = dataGridViewCellStyle4;
            this.dgvParms.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dgvParms.ShowCellErrors = false;
            this.dgvParms.Size = new System.Drawing.Size(686, 261);
            this.dgvParms.TabIndex = 5;
            this.dgvParms.MouseUp += new System.Windows.Forms.MouseEventHandler(this.dgvParms_MouseUp);
            this.dgvParms.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvParms_CellEndEdit);
            // 
            // cmxDgv
            // 
            this.cmxDgv.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmDgvDelete});
            this.cmxDgv.Name = "cmxDgv";
            this.cmxDgv.ShowImageMargin = false;
            this.cmxDgv.Size = new System.Drawing.Size(92, 26);
            // 
            // tsmDgvDelete
            // 
            this.tsmDgvDelete.Name = "tsmDgvDelete";
            this.tsmDgvDelete.Size = new System.Drawing.Size(91, 22);
            this.tsmDgvDelete.Text = "Delete";
            this.tsmDgvDelete.ToolTipText = "Delete the selected row.";
            this.tsmDgvDelete.Click += new System.EventHandler(this.tsmDgvDelete_Click);
            // 
            // tmrUpdate
            // 
            this.tmrUpdate.Tick += new System.EventHandler(this.tmrUpdate_Tick);
            // 
            // tmrRequest
            // 
            this.tmrRequest.Tick += new System.EventHandler(this.tmrRequest_Tick);
            // 
            // bgStop
            // 
            this.bgStop.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgStop_DoWork);
            this.bgStop.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgStop_RunWorkerCompleted);
            // 
            // colEnabled
            // 
            this.colEnabled.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.colEnabled.FalseValue = "false";
            this.colEnabled.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.colEnabled.HeaderText = "Update";
            this.colEnabled.IndeterminateValue = "";
            this.colEnabled.MinimumWidth = 10;
            this.colEnabled.Name = "colEnabled";
            this.colEnabled.ToolTipText = "Enables or disables updating of this parameter";
            this.colEnabled.TrueValue = "true";
            this.colEnabled.Width = 48;
            // 
            // colTargetId
            // 
            this.colTargetId.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.colTargetId.DefaultCellStyle = dataGridViewCellStyle5;
            this.colTargetId.HeaderText = "Target Id";
            this.colTargetId.MaxInputLength = 4;
            this.colTargetId.MinimumWidth = 40;
            this.colTargetId.Name = "colTargetId";
            this.colTargetId.ReadOnly = true;
            this.colTargetId.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.colTargetId.ToolTipText = "Which target the register applies too.";
            this.colTargetId.Width = 75;
            // 
            // colAddress
            // 
            this.colAddress.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.colAddress.DefaultCellStyle = dataGridViewCellStyle6;
            this.colAddress.HeaderText = "Address";
            this.colAddress.MaxInputLength = 30;
            this.colAddress.MinimumWidth = 80;
            this.colAddress.Name = "colAddress";
            this.colAddress.ReadOnly = true;
            this.colAddress.ToolTipText = "The parameter\'s register address on the target device.";
            this.colAddress.Width = 80;
            // 
            // colName
            // 
            this.colName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.colName.DefaultCellStyle = dataGridViewCellStyle7;
            this.colName.HeaderText = "Name";
            this.colName.MinimumWidth = 100;
            this.colName.Name = "colName";
            this.colName.ReadOnly = true;
            this.colName.ToolTipText = "Name of the parameter.";
            // 
            // colValue
            // 
            this.colValue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.colValue.DefaultCellStyle = dataGridViewCellStyle8;
            this.colValue.HeaderText = "Value";
            this.colValue.MinimumWidth = 80;
            this.colValue.Name = "colValue";
            this.colValue.ReadOnly = true;
            this.colValue.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colValue.ToolTipText = "The reported value, scaled from the Raw Value";
            this.colValue.Width = 80;
            // 
            // colScaling
            // 
            this.colScaling.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            dataGridViewCellStyle9.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.colScaling.DefaultCellStyle = dataGridViewCellStyle9;
            this.colScaling.HeaderText = "Scaling";
            this.colScaling.MinimumWidth = 80;
            this.colScaling.Name = "colScaling";
            this.colScaling.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colScaling.ToolTipText = "Value used to convert the Raw Value into the Real Value";
            this.colScaling.Width = 80;
            // 
            // colRawValue
            // 
            this.colRawValue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            dataGridViewCellStyle10.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.colRawValue.DefaultCellStyle = dataGridViewCellStyle10;
            this.colRawValue.HeaderText = "Raw Data";
            this.colRawValue.MinimumWidth = 80;
            this.colRawValue.Name = "colRawValue";
            this.colRawValue.ReadOnly = true;
            this.colRawValue.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            this.colRawValue.ToolTipText = "The actual data value received from the device.";
            this.colRawValue.Width = 80;
            // 
            // colRate
            // 
            this.colRate.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            dataGridViewCellStyle11.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.colRate.DefaultCellStyle = dataGridViewCellStyle11;
            this.colRate.HeaderText = "Sample Time (ms)";
            this.colRate.MaxInputLength = 7;
            this.colRate.MinimumWidth = 100;
            this.colRate.Name = "colRate";
            this.colRate.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colRate.ToolTipText = "The update rate for this parameter.";
            // 
            // colTxTimer
            // 
            this.colTxTimer.HeaderText = "Tx Timer";
            this.colTxTimer.Name = "colTxTimer";
            this.colTxTimer.Visible = false;
            // 
            // colRxTimer
            // 
            this.colRxTimer.HeaderText = "Rx Timer";
            this.colRxTimer.Name = "colRxTimer";
            this.colRxTimer.Visible = false;
            // 
            // RegisterForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(686, 321);
            this.Controls.Add(this.pnlMain);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "RegisterForm";
            this.Text = "Monitor";
            this.pnlMain.ResumeLayout(false);
            this.spMain.Panel1.ResumeLayout(false);
            this.spMain.Panel2.ResumeLayout(false);
            this.spMain.ResumeLayout(false);
            this.gbConfig.ResumeLayout(false);
            this.gbConfig.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvParms)).EndInit();
            this.cmxDgv.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel pnlMain;
        private System.Windows.Forms.SplitContainer spMain;
        private System.Windows.Forms.GroupBox gbConfig;
        private System.Windows.Forms.Label lblUpdate;
        private System.Windows.Forms.Label lblAddress;
        private System.Windows.Forms.Button bAdd;
        private System.Windows.Forms.TextBox txtScaling;
        private System.Windows.Forms.TextBox txtRate;
        private System.Windows.Forms.TextBox txtAddress;
        private System.Windows.Forms.Label lblScaling;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.DataGridView dgvParms;
        private System.Windows.Forms.Timer tmrUpdate;
        private System.Windows.Forms.Timer tmrRequest;
        private System.ComponentModel.BackgroundWorker bgStop;
        private System.Windows.Forms.TextBox txtTarget;
        private System.Windows.Forms.Label lblTarget;
        private System.Windows.Forms.ContextMenuStrip cmxDgv;
        private System.Windows.Forms.ToolStripMenuItem tsmDgvDelete;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colEnabled;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTargetId;
        private System.Windows.Forms.DataGridViewTextBoxColumn colAddress;
        private System.Windows.Forms.DataGridViewTextBoxColumn colName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colValue;
        private System.Windows.Forms.DataGridViewTextBoxColumn colScaling;
        private System.Windows.Forms.DataGridViewTextBoxColumn colRawValue;
        private System.Windows.Forms.DataGridViewTextBoxColumn colRate;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTxTimer;
        private System.Windows.Forms.DataGridViewTextBoxColumn colRxTimer;
    }
}
