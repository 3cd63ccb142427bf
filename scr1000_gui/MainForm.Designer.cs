namespace scr1000_gui
{
  partial class MainForm
  {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
      this.mnuStrip = new System.Windows.Forms.MenuStrip();
      this.mnuFile = new System.Windows.Forms.ToolStripMenuItem();
      this.mnuFileExit = new System.Windows.Forms.ToolStripMenuItem();
      this.mnuComms = new System.Windows.Forms.ToolStripMenuItem();
      this.mnuCommsCon = new System.Windows.Forms.ToolStripMenuItem();
      this.mnuCommsDis = new System.Windows.Forms.ToolStripMenuItem();
      this.mnuCommsSep = new System.Windows.Forms.ToolStripSeparator();
      this.mnuCommsProp = new System.Windows.Forms.ToolStripMenuItem();
      this.mnuView = new System.Windows.Forms.ToolStripMenuItem();
      this.mnuViewRxRegs = new System.Windows.Forms.ToolStripMenuItem();
      this.mnuViewRxRegsAdd = new System.Windows.Forms.ToolStripMenuItem();
      this.mnuViewRxRegsDel = new System.Windows.Forms.ToolStripMenuItem();
      this.mnuViewTxRegs = new System.Windows.Forms.ToolStripMenuItem();
      this.mnuViewTxRegsAdd = new System.Windows.Forms.ToolStripMenuItem();
      this.mnuViewTxRegsDel = new System.Windows.Forms.ToolStripMenuItem();
      this.mnuViewDash = new System.Windows.Forms.ToolStripMenuItem();
      this.mnuViewTest = new System.Windows.Forms.ToolStripMenuItem();
      this.mnuViewConfig = new System.Windows.Forms.ToolStripMenuItem();
      this.mnuViewProg = new System.Windows.Forms.ToolStripMenuItem();
      this.mnuHelp = new System.Windows.Forms.ToolStripMenuItem();
      this.mnuHelpUserManual = new System.Windows.Forms.ToolStripMenuItem();
      this.mnuHelpProdLiterature = new System.Windows.Forms.ToolStripMenuItem();
      this.mnuHelpSep1 = new System.Windows.Forms.ToolStripSeparator();
      this.mnuHelpAbout = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this.mnuHelpRevs = new System.Windows.Forms.ToolStripMenuItem();
      this.stsStrip = new System.Windows.Forms.StatusStrip();
      this.stsComms = new System.Windows.Forms.ToolStripStatusLabel();
      this.stsSep1 = new System.Windows.Forms.ToolStripStatusLabel();
      this.stsCan = new System.Windows.Forms.ToolStripStatusLabel();
      this.toolStrip = new System.Windows.Forms.ToolStrip();
      this.toolOpen = new System.Windows.Forms.ToolStripButton();
      this.toolClose = new System.Windows.Forms.ToolStripButton();
      this.toolProps = new System.Windows.Forms.ToolStripButton();
      this.toolSep1 = new System.Windows.Forms.ToolStripSeparator();
      this.toolCfg = new System.Windows.Forms.ToolStripButton();
      this.toolProg = new System.Windows.Forms.ToolStripButton();
      this.tmrStatus = new System.Windows.Forms.Timer(this.components);
      this.mnuStrip.SuspendLayout();
      this.stsStrip.SuspendLayout();
      this.toolStrip.SuspendLayout();
      this.SuspendLayout();
      // 
      // mnuStrip
      // 
      this.mnuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
      this.mnuFile,
      this.mnuComms,
      this.mnuView,
      this.mnuHelp});
      this.mnuStrip.Location = new System.Drawing.Point(0, 0);
      this.mnuStrip.Name = "mnuStrip";
      this.mnuStrip.Size = new System.Drawing.Size(912, 24);
      this.mnuStrip.TabIndex = 1;
      this.mnuStrip.Text = "menuStrip1";
      // 
      // mnuFile
      // 
      this.mnuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
      this.mnuFileExit});
      this.mnuFile.Name = "mnuFile";
      this.mnuFile.Size = new System.Drawing.Size(37, 20);
      this.mnuFile.Text = "&File";
      // 
      // mnuFileExit
      // 
      this.mnuFileExit.Name = "mnuFileExit";
      this.mnuFileExit.Size = new System.Drawing.Size(92, 22);
      this.mnuFileExit.Text = "E&xit";
      this.mnuFileExit.Click += new System.EventHandler(this.mnuFileExit_Click);
      // 
      // mnuComms
      // 
      this.mnuComms.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
      this.mnuCommsCon,
      this.mnuCommsDis,
      this.mnuCommsSep,
      this.mnuCommsProp});
      this.mnuComms.Name = "mnuComms";
      this.mnuComms.Size = new System.Drawing.Size(61, 20);
      this.mnuComms.Text = "C&omms";
      // 
      // mnuCommsCon
      // 
      this.mnuCommsCon.Name = "mnuCommsCon";
      this.mnuCommsCon.Size = new System.Drawing.Size(133, 22);
      this.mnuCommsCon.Text = "C&onnect";
      this.mnuCommsCon.Click += new System.EventHandler(this.mnuCommsCon_Click);
      // 
      // mnuCommsDis
      // 
      this.mnuCommsDis.Name = "mnuCommsDis";
      this.mnuCommsDis.Size = new System.Drawing.Size(133, 22);
      this.mnuCommsDis.Text = "Di&sconnect";
      this.mnuCommsDis.Click += new System.EventHandler(this.mnuCommsDis_Click);
      // 
      // mnuCommsSep
      // 
      this.mnuCommsSep.Name = "mnuCommsSep";
      this.mnuCommsSep.Size = new System.Drawing.Size(130, 6);
      // 
      // mnuCommsProp
      // 
      this.mnuCommsProp.Name = "mnuCommsProp";
      this.mnuCommsProp.Size = new System.Drawing.Size(133, 22);
      this.mnuCommsProp.Text = "Proper&ties";
      this.mnuCommsProp.Click += new System.EventHandler(this.mnuCommsProp_Click);
      // 
      // mnuView
      // 
      this.mnuView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
      this.mnuViewRxRegs,
      this.mnuViewTxRegs,
      this.mnuViewDash,
      this.mnuViewTest,
      this.mnuViewConfig,
      this.mnuViewProg});
      this.mnuView.Name = "mnuView";
      this.mnuView.Size = new System.Drawing.Size(48, 20);
      this.mnuView.Text = "&Tools";
      // 
      // mnuViewRxRegs
      // 
      this.mnuViewRxRegs.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
      this.mnuViewRxRegsAdd,
      this.mnuViewRxRegsDel});
      this.mnuViewRxRegs.Name = "mnuViewRxRegs";
      this.mnuViewRxRegs.Size = new System.Drawing.Size(158, 22);
      this.mnuViewRxRegs.Text = "&Read Registers";
      // 
      // mnuViewRxRegsAdd
      // 
      this.mnuViewRxRegsAdd.Name = "mnuViewRxRegsAdd";
      this.mnuViewRxRegsAdd.Size = new System.Drawing.Size(116, 22);
      this.mnuViewRxRegsAdd.Text = "&Add";
      this.mnuViewRxRegsAdd.Click += new System.EventHandler(this.mnuViewRxRegsAdd_Click);
      // 
      // mnuViewRxRegsDel
      // 
      this.mnuViewRxRegsDel.Name = "mnuViewRxRegsDel";
      this.mnuViewRxRegsDel.Size = new System.Drawing.Size(116, 22);
      this.mnuViewRxRegsDel.Text = "&Delete...";
      this.mnuViewRxRegsDel.Click += new System.EventHandler(this.mnuViewRxRegsDel_Click);
      // 
      // mnuViewTxRegs
      // 
      this.mnuViewTxRegs.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
      this.mnuViewTxRegsAdd,
      this.mnuViewTxRegsDel});
      this.mnuViewTxRegs.Name = "mnuViewTxRegs";
      this.mnuViewTxRegs.Size = new System.Drawing.Size(158, 22);
      this.mnuViewTxRegs.Text = "&Write Registers";
      // 
      // mnuViewTxRegsAdd
      // 
      this.mnuViewTxRegsAdd.Name = "mnuViewTxRegsAdd";
      this.mnuViewTxRegsAdd.Size = new System.Drawing.Size(116, 22);
      this.mnuViewTxRegsAdd.Text = "&Add";
      this.mnuViewTxRegsAdd.Click += new System.EventHandler(this.mnuViewTxRegsAdd_Click);
      // 
      // mnuViewTxRegsDel
      // 
      this.mnuViewTxRegsDel.Name = "mnuViewTxRegsDel";
      this.mnuViewTxRegsDel.Size = new System.Drawing.Size(116, 22);
      this.mnuViewTxRegsDel.Text = "&Delete...";
      this.mnuViewTxRegsDel.Click += new System.EventHandler(this.mnuViewTxRegsDel_Click);
      // 
      // mnuViewDash
      // 
      this.mnuViewDash.Name = "mnuViewDash";
      this.mnuViewDash.Size = new System.Drawing.Size(158, 22);
      this.mnuViewDash.Text = "&Dashboard";
      this.mnuViewDash.Click += new System.EventHandler(this.mnuViewDash_Click);
      // 
      // mnuViewTest
      // 
      this.mnuViewTest.Name = "mnuViewTest";
      this.mnuViewTest.Size = new System.Drawing.Size(158, 22);
      this.mnuViewTest.Text = "Production &Test";
      this.mnuViewTest.Click += new System.EventHandler(this.mnuViewTest_Click);
      // 
      // mnuViewConfig
      // 
      this.mnuViewConfig.Name = "mnuViewConfig";
      this.mnuViewConfig.Size = new System.Drawing.Size(158, 22);
      this.mnuViewConfig.Text = "&Configuration";
      this.mnuViewConfig.Click += new System.EventHandler(this.mnuViewConfig_Click);
      // 
      // mnuViewProg
      // 
      this.mnuViewProg.Name = "mnuViewProg";
      this.mnuViewProg.Size = new System.Drawing.Size(158, 22);
      this.mnuViewProg.Text = "&Program";
      this.mnuViewProg.Click += new System.EventHandler(this.mnuViewProg_Click);
      // 
      // mnuHelp
      // 
      this.mnuHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
      this.mnuHelpUserManual,
      this.mnuHelpProdLiterature,
      this.mnuHelpSep1,
      this.mnuHelpAbout,
      this.toolStripSeparator1,
      this.mnuHelpRevs});
      this.mnuHelp.Name = "mnuHelp";
      this.mnuHelp.Size = new System.Drawing.Size(44, 20);
      this.mnuHelp.Text = "&Help";
      // 
      // mnuHelpUserManual
      // 
      this.mnuHelpUserManual.Name = "mnuHelpUserManual";
      this.mnuHelpUserManual.Size = new System.Drawing.Size(254, 22);
      this.mnuHelpUserManual.Text = "SCC User's Manual";
      this.mnuHelpUserManual.Click += new System.EventHandler(this.mnuHelpUserManual_Click);
      // 
      // mnuHelpProdLiterature
      // 
      this.mnuHelpProdLiterature.Name = "mnuHelpProdLiterature";
      this.mnuHelpProdLiterature.Size = new System.Drawing.Size(254, 22);
      this.mnuHelpProdLiterature.Text = "SCR Controllers Product Literature";
      this.mnuHelpProdLiterature.Click += new System.EventHandler(this.mnuHelpProdLiterature_Click);
      // 
      // mnuHelpSep1
      // 
      this.mnuHelpSep1.Name = "mnuHelpSep1";
      this.mnuHelpSep1.Size = new System.Drawing.Size(251, 6);
      // 
      // mnuHelpAbout
      // 
      this.mnuHelpAbout.Name = "mnuHelpAbout";
      this.mnuHelpAbout.Size = new System.Drawing.Size(254, 22);
      this.mnuHelpAbout.Text = "&About";
      this.mnuHelpAbout.Click += new System.EventHandler(this.mnuHelpAbout_Click);
      // 
      // toolStripSeparator1
      // 
      this.toolStripSeparator1.Name = "toolStripSeparator1";
      this.toolStripSeparator1.Size = new System.Drawing.Size(251, 6);
      // 
      // mnuHelpRevs
      // 
      this.mnuHelpRevs.Name = "mnuHelpRevs";
      this.mnuHelpRevs.Size = new System.Drawing.Size(254, 22);
      this.mnuHelpRevs.Text = "Target Revision Information";
      this.mnuHelpRevs.Click += new System.EventHandler(this.mnuHelpRevs_Click);
      // 
      // stsStrip
      // 
      this.stsStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
      this.stsComms,
      this.stsSep1,
      this.stsCan});
      this.stsStrip.Location = new System.Drawing.Point(0, 484);
      this.stsStrip.Name = "stsStrip";
      this.stsStrip.Size = new System.Drawing.Size(912, 22);
      this.stsStrip.TabIndex = 3;
      this.stsStrip.Text = "statusStrip1";
      // 
      // stsComms
      // 
      this.stsComms.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.stsComms.Name = "stsComms";
      this.stsComms.Size = new System.Drawing.Size(41, 17);
      this.stsComms.Text = "closed";
      // 
      // stsSep1
      // 
      this.stsSep1.Name = "stsSep1";
      this.stsSep1.Size = new System.Drawing.Size(10, 17);
      this.stsSep1.Text = "|";
      this.stsSep1.Visible = false;
      // 
      // stsCan
      // 
      this.stsCan.Name = "stsCan";
      this.stsCan.Size = new System.Drawing.Size(72, 17);
      this.stsCan.Text = "CAN: closed";
      this.stsCan.Visible = false;
      // 
      // toolStrip
      // 
      this.toolStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
      this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
      this.toolOpen,
      this.toolClose,
      this.toolProps,
      this.toolSep1,
      this.toolCfg,
      this.toolProg});
      this.toolStrip.Location = new System.Drawing.Point(0, 24);
      this.toolStrip.Margin = new System.Windows.Forms.Padding(0, 0, 0, 4);
      this.toolStrip.Name = "toolStrip";
      this.toolStrip.Padding = new System.Windows.Forms.Padding(0, 0, 1, 1);
      this.toolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
      this.toolStrip.Size = new System.Drawing.Size(912, 32);
      this.toolStrip.TabIndex = 5;
      this.toolStrip.Text = "toolStrip1";
      // 
      // toolOpen
      // 
      this.toolOpen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.toolOpen.Image = global::scr1000_gui.Properties.Resources.green_circle;
      this.toolOpen.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolOpen.Name = "toolOpen";
      this.toolOpen.Size = new System.Drawing.Size(28, 28);
      this.toolOpen.Text = "C&onnect";
      this.toolOpen.Click += new System.EventHandler(this.toolOpen_Click);
      // 
      // toolClose
      // 
      this.toolClose.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.toolClose.Image = global::scr1000_gui.Properties.Resources.red_circle;
      this.toolClose.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolClose.Name = "toolClose";
      this.toolClose.Size = new System.Drawing.Size(28, 28);
      this.toolClose.Text = "Di&sconnect";
      this.toolClose.Click += new System.EventHandler(this.toolClose_Click);
      // 
      // toolProps
      // 
      this.toolProps.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.toolProps.Image = global::scr1000_gui.Properties.Resources.blue_wrench;
      this.toolProps.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolProps.Name = "toolProps";
      this.toolProps.Size = new System.Drawing.Size(28, 28);
      this.toolProps.Text = "Communication Proper&ties";
      this.toolProps.Click += new System.EventHandler(this.toolProps_Click);
      // 
      // toolSep1
      // 
      this.toolSep1.Name = "toolSep1";
      this.toolSep1.Size = new System.Drawing.Size(6, 31);
      // 
      // toolCfg
      // 
      this.toolCfg.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.toolCfg.Image = global::scr1000_gui.Properties.Resources.blue_gears;
      this.toolCfg.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolCfg.Name = "toolCfg";
      this.toolCfg.Size = new System.Drawing.Size(28, 28);
      this.toolCfg.Text = "&Configuration Data";
      this.toolCfg.Click += new System.EventHandler(this.toolCfg_Click);
      // 
      // toolProg
      // 
      this.toolProg.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.toolProg.Image = global::scr1000_gui.Properties.Resources.blue_down_arrow;
      this.toolProg.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolProg.Name = "toolProg";
      this.toolProg.Size = new System.Drawing.Size(28, 28);
      this.toolProg.Text = "&Program Device";
      this.toolProg.Click += new System.EventHandler(this.toolProg_Click);
      // 
      // tmrStatus
      // 
      this.tmrStatus.Tick += new System.EventHandler(this.tmrStatus_Tick);
      // 
      // MainForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackgroundImage = global::scr1000_gui.Properties.Resources.logo_background_trans;
      this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
      this.ClientSize = new System.Drawing.Size(912, 506);
      this.Controls.Add(this.toolStrip);
      this.Controls.Add(this.stsStrip);
      this.Controls.Add(this.mnuStrip);
      this.DoubleBuffered = true;
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.IsMdiContainer = true;
      this.MainMenuStrip = this.mnuStrip;
      this.Name = "MainForm";
      this.Text = "MainForm";
      this.SizeChanged += new System.EventHandler(this.MainForm_SizeChanged);
      this.mnuStrip.ResumeLayout(false);
      this.mnuStrip.PerformLayout();
      this.stsStrip.ResumeLayout(false);
      this.stsStrip.PerformLayout();
      this.toolStrip.ResumeLayout(false);
      this.toolStrip.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    private System.Windows.Forms.MenuStrip mnuStrip;
    private System.Windows.Forms.ToolStripMenuItem mnuFile;
    private System.Windows.Forms.ToolStripMenuItem mnuFileExit;
    private System.Windows.Forms.ToolStripMenuItem mnuHelp;
    private System.Windows.Forms.ToolStripSeparator mnuHelpSep1;
    private System.Windows.Forms.ToolStripMenuItem mnuHelpAbout;
    private System.Windows.Forms.ToolStripMenuItem mnuComms;
    private System.Windows.Forms.ToolStripMenuItem mnuCommsCon;
    private System.Windows.Forms.ToolStripMenuItem mnuCommsDis;
    private System.Windows.Forms.ToolStripSeparator mnuCommsSep;
    private System.Windows.Forms.ToolStripMenuItem mnuCommsProp;
    private System.Windows.Forms.ToolStripMenuItem mnuView;
    private System.Windows.Forms.ToolStripMenuItem mnuViewRxRegs;
    private System.Windows.Forms.ToolStripMenuItem mnuViewRxRegsAdd;
    private System.Windows.Forms.ToolStripMenuItem mnuViewRxRegsDel;
    private System.Windows.Forms.ToolStripMenuItem mnuViewTxRegs;
    private System.Windows.Forms.ToolStripMenuItem mnuViewDash;
    private System.Windows.Forms.ToolStripMenuItem mnuViewTxRegsAdd;
    private System.Windows.Forms.ToolStripMenuItem mnuViewTxRegsDel;
    private System.Windows.Forms.ToolStripMenuItem mnuViewTest;
    private System.Windows.Forms.ToolStripMenuItem mnuViewConfig;
    private System.Windows.Forms.ToolStripMenuItem mnuViewProg;
    private System.Windows.Forms.StatusStrip stsStrip;
    private System.Windows.Forms.ToolStripStatusLabel stsComms;
    private System.Windows.Forms.ToolStripStatusLabel stsCan;
    private System.Windows.Forms.ToolStripStatusLabel stsSep1;
    private System.Windows.Forms.ToolStrip toolStrip;
    private System.Windows.Forms.ToolStripButton toolOpen;
    private System.Windows.Forms.ToolStripButton toolClose;
    private System.Windows.Forms.ToolStripButton toolProps;
    private System.Windows.Forms.ToolStripSeparator toolSep1;
    private System.Windows.Forms.ToolStripButton toolCfg;
    private System.Windows.Forms.ToolStripButton toolProg;
    private System.Windows.Forms.Timer tmrStatus;
    private System.Windows.Forms.ToolStripMenuItem mnuHelpUserManual;
    private System.Windows.Forms.ToolStripMenuItem mnuHelpProdLiterature;
    private System.Windows.Forms.ToolStripMenuItem mnuHelpRevs;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
  }
}
