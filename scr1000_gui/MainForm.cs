/*
 * Runs an MDI parent window that owns one Modbus serial link and passes every register request
 * from its child windows through that link. Register windows, the dashboard and the configuration
 * window call Form_RequestHandler; QueueMessage puts the Register on txQueue under queueLock and
 * signals msgHandlerEvent. The background msgHandler_CB thread then builds and transfers each
 * frame and puts the finished Register on rxQueue, and UpdateAllChildren hands every reply to
 * every open child. OpenComms and CloseComms open or close the port, clear both queues, start or
 * stop the children and keep the toolbar, menus and status strip in step; the production tester
 * also drives a CAN device. The user level chosen with F8 decides which Tools entries show and the
 * debug log level, and settings keep the window size, port, baud, device id and last configuration
 * file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Ports;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.Threading;

using EnumExtensions;
using OzModbusLib;
using ProductionTest;
using OzCanDriverLib;
using CommonForms;
using FlashChipLib;

using scr1000_gui.Forms;
using scr1000_gui.classes;

namespace scr1000_gui
{
  public partial class MainForm : Form
  {
    /// <summary>
    /// Win32 system-command message and its close code; WndProc uses them to catch a close from the
    /// title bar or system menu.
    /// </summary>
    const int WM_SYSCOMMAND = 0x112;
    const int SC_CLOSE = 0xF060;

    /// <summary>
    /// Password checked by UserLevelChange before the level is raised to Manufacturing.
    /// </summary>
    const string MANUF_PW = "<MANUFACTURING_PASSWORD>";
    /// <summary>
    /// Password checked by UserLevelChange before the level is raised to Engineering.
    /// </summary>
    const string ENG_PW = "<ENGINEERING_PASSWORD>";

    /// <summary>
    /// Set true on a system-menu close or on File &gt; Exit, and passed to the static setters of
    /// TestForm and FlashChipForm before the window closes.
    /// </summary>
    public bool   ParentClosingEvent;

    /// <summary>
    /// Serial link state. It is a struct field, so members are changed directly on myComms.
    /// rxMissed is written by the handler thread and read by the status timer. The queues are
    /// shared by the UI thread and the handler thread, so every use of them holds queueLock.
    /// </summary>
    struct CommsPort
    {
      /// <summary>
      /// Created in the constructor but only opened by OpenComms or flasher_RequestHandler; the
      /// same driver object is also handed to FlashChipForm.
      /// </summary>
      public ModbusSerialDriver port;
      /// <summary>
      /// Modbus slave address used for every frame msgHandler_CB builds, whatever Target the
      /// Register holds; saved to settings on a successful open.
      /// </summary>
      public byte               deviceId;

      /// <summary>
      /// Replaced by a new ProtocolModbus on each open, so it stays null until the port has been
      /// opened once.
      /// </summary>
      public ProtocolModbus     protocol;

      /// <summary>
      /// Background loop that drains txQueue; it waits on msgHandlerEvent between batches.
      /// </summary>
      public Thread             msgHandlerThread;
      public ManualResetEvent   msgHandlerEvent;

      /// <summary>
      /// Requests waiting to be sent; filled by QueueMessage and emptied by msgHandler_CB.
      /// </summary>
      public Queue<Register>    txQueue;
      /// <summary>
      /// Finished requests with their reply value or error; filled by msgHandler_CB and emptied by
      /// UpdateAllChildren.
      /// </summary>
      public Queue<Register>    rxQueue;
      public object             queueLock;

      /// <summary>
      /// True after the last transfer threw or got no reply, false after any reply; tmrStatus shows
      /// it as an orange or green icon.
      /// </summary>
      public bool               rxMissed;
    }

    struct FlashChip
    {
      /// <summary>
      /// Kept across uses and built again only once it has been disposed.
      /// </summary>
      public FlashChipForm      flasher;
    }

    struct ManufTest
    {
      /// <summary>
      /// Only one tester window exists; LoadTestForm shows it again instead of making a second one.
      /// </summary>
      public TestForm           tester;
      /// <summary>
      /// Null until OpenCanTestPort finds and initializes the named device, and set back to null if
      /// Init fails.
      /// </summary>
      public CanDriver          canDevice;
    }

    /// <summary>
    /// Both read and write register windows; it is locked on change because the handler thread
    /// walks it in UpdateAllChildren.
    /// </summary>
    List<RegisterForm>  myMonitors;
    DashForm            myDash;
    ManufTest           myTester;      // have to manage this, > 1 form open on CAN port not allowed
    FlashChip           myFlasher;
    CommsPort           myComms;       // need to manage this too, > 1 form open on serial port still not allowed
    ConfigForm          myConfig;

    /// <summary>
    /// Id of this process, used by the F7 thread dump.
    /// </summary>
    int                 myProcId;


    public MainForm()
    {
      // Settings are applied after InitializeComponent because UserLevelSet changes menu items it
      // creates.
      InitializeComponent();

      Size = Properties.Settings.Default.mainSize;
      UserLevelSet(Properties.Settings.Default.userLevel);

      myMonitors = new List<RegisterForm>();

      // The queues and their lock must exist before the thread starts, since msgHandler_CB reads
      // txQueue.Count at once.
      myComms.txQueue = new Queue<Register>();
      myComms.rxQueue = new Queue<Register>();
      myComms.queueLock = new object();

      // The about box is used here only to read the assembly title for the caption.
      AboutBox ab = new AboutBox();
      this.Text = ab.AssemblyTitle;

      // The port gets its name and baud from settings but is not opened; the link starts closed.
      myComms.port = new ModbusSerialDriver();
      myComms.port.PortName = Properties.Settings.Default.serDevName;
      myComms.port.BaudRate = Properties.Settings.Default.serDevBaud;
      myComms.deviceId      = Properties.Settings.Default.devModbusId;

      // Starts unsignalled, so after its first empty pass the handler thread blocks until
      // QueueMessage calls Set.
      myComms.msgHandlerEvent = new ManualResetEvent(false);
      myComms.msgHandlerThread = new Thread(new ThreadStart(msgHandler_CB));
      myComms.msgHandlerThread.Name = "MainForm.MsgHandlerThread";
      // A background thread does not keep the process alive after the window closes.
      myComms.msgHandlerThread.IsBackground = true;
      myComms.msgHandlerThread.Start();

      // Initial state matches a closed link: red icons and only Connect enabled.
      stsCan.Image = Properties.Resources.red_circle;
      stsComms.Image = Properties.Resources.red_circle;
      mnuCommsDis.Enabled = false;
      toolClose.Enabled = false;

      myProcId = Process.GetCurrentProcess().Id;

    }

    /// <summary>
    /// F12 shows the debug log, F8 changes the user level and F7 logs the process's threads; every
    /// key still goes on to the base handling.
    /// </summary>
    protected override bool ProcessDialogKey(Keys keyData)
    {
      if (keyData == Keys.F12)
      {
        classes.clsGlobal.g_DebugLog.Show();
      }
      else if (keyData == Keys.F8)
      {
        UserLevelChange();
      }
      else if (keyData == Keys.F7)
      {
        classes.clsGlobal.g_DebugLog.WriteLine(new DebugLog.LogMsg(DebugLogLevel.Any,
            Process.GetProcessById(myProcId).MainWindowTitle + " Thread Count: " +
            Process.GetProcessById(myProcId).Threads.Count.ToString()));
        // Mono lists the threads of a process as null entries, which have nothing to show.
        foreach (ProcessThread pt in Process.GetProcessById(myProcId).Threads)
        {
          if (pt != null)
            classes.clsGlobal.g_DebugLog.WriteLine(new DebugLog.LogMsg(DebugLogLevel.Any,
                "Thread Id, State, StartAddress: " + pt.Id.ToString("X") + " , " + pt.ThreadState.ToString()));
        }
      }
      return base.ProcessDialogKey(keyData);
    }

    protected override void WndProc(ref Message m)
    {
      // Flags the close before the base handler runs, so the test and flash windows already know
      // the parent is closing when they get their own close.
      if (m.Msg == WM_SYSCOMMAND && m.WParam == (IntPtr)SC_CLOSE)
      {
        ParentClosingEvent = true;
        TestForm.SetParentClosingEvent(ParentClosingEvent);
        FlashChipForm.SetParentClosingEvent(ParentClosingEvent);
      }
      base.WndProc(ref m);
    }
    /// <summary>
    /// Closes the link and CAN device, stops the handler thread, then saves the window size and the
    /// open configuration file name.
    /// </summary>
    protected override void OnClosing(CancelEventArgs e)
    {
      CloseComms();

      if (myComms.msgHandlerThread != null)
        myComms.msgHandlerThread.Abort();

      Properties.Settings.Default.mainSize = Size;
      if (myConfig != null)
        Properties.Settings.Default.lastConfigFile = myConfig.ConfigFile;
      Properties.Settings.Default.Save();

      base.OnClosing(e);
    }
    private void mnuHelpAbout_Click(object sender, EventArgs e)
    {
      AboutBox ab = new AboutBox();
      ab.ShowDialog();

    }

    private void mnuHelpUserManual_Click(object sender, EventArgs e)
    {
      // The manual is expected in the executable's folder and is opened by the shell's default
      // viewer; any failure is shown in a message box.
      string exePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

      try
      {
        Process.Start(Path.Combine(exePath, "UM-0041_SCR_Config_Tool_Users_Manual.pdf"));
      }
      catch (Exception ex)
      {
        MessageBox.Show("Could not open User Manual: " + ex.Message, "SCC Tool");
      }
    }

    private void mnuHelpProdLiterature_Click(object sender, EventArgs e)
    {
      // Opens the product literature page in the default browser through the shell.
      Process.Start("http://www.fabrikam.example/product-support/Product-Literature-Technical-Documents");
    }

    /// <summary>
    /// Reads the revision registers at once on the UI thread with direct Transfer calls, bypassing
    /// the request queue. A closed port fills every row with "Not Connected".
    /// </summary>
    private void mnuHelpRevs_Click(object sender, EventArgs e)
    {
      BoardRevForm brf = new BoardRevForm();
      if (myComms.port == null || myComms.port.IsOpen == false)
      {
        for (int revCtr = 0; revCtr < brf.REV_COUNT; revCtr++)
        {
          brf.setValue(revCtr, 0, "Not Connected");
          brf.updateTable(revCtr);
        }
      }
      else
      {
        for (int revCtr = 0; revCtr < brf.REV_COUNT; revCtr++)
        {
          for (int regLoc = 0; regLoc < brf.regAddr[revCtr].Count; regLoc++)
          {
            OzModbusMsg txMsg = null, rxMsg = null;
            // One holding register per address; if BuildMessage fails, that cell is left as it
            // was.
            if (myComms.protocol.BuildMessage(myComms.deviceId, FunctionType.READ_HOLDING_REGS, brf.regAddr[revCtr][regLoc], 1, new List<Int16>(), ref txMsg))
            {
              try
              {
                myComms.port.Transfer(txMsg, ref rxMsg);
              }
              catch (Exception)
              {
                rxMsg = null;
              }

              // With no reply this row and all later ones show "Comm Error"; setting revCtr to the
              // last index makes the outer loop stop after the updateTable below.
              if (rxMsg == null)
              {
                // device error
                for (int errLoc = revCtr; errLoc < brf.REV_COUNT; errLoc++)
                {
                  brf.setValue(errLoc, 0, "Comm Error");
                  brf.updateTable(errLoc);
                }
                regLoc = brf.regAddr.Length - 1;
                revCtr = brf.REV_COUNT - 1;
                break;
              }

              // An exception reply leaves the cell unchanged.
              if ((rxMsg.FunctionCode & FunctionType.EXCEPTION_RESPONSE) != FunctionType.EXCEPTION_RESPONSE)
              {
                UInt32 tmp = 0;
                string prefix = "";
                // Rows whose name contains "Part #" get a fixed text prefix before the number.
                if (brf.regName[revCtr].Contains("Part #"))
                {
                  prefix = "SW90";
                }

                if (rxMsg.DataValues.Count >= 1)
                {
                  // Only one word is read, so the value is that word taken as unsigned: a
                  // DataValues entry of -1 (0xFFFF) shows as 65535.
                  for (int regCtr = 0; regCtr < 1; regCtr++)
                  {
                    tmp |= ((UInt32)(UInt16)rxMsg.DataValues[regCtr]) << (regCtr * 16);
                  }
                  brf.setValue(revCtr, regLoc, prefix + tmp);
                }
                else
                {
                  brf.setValue(revCtr, regLoc, "Payload too small");
                }
              }
            }
          }
          brf.updateTable(revCtr);
        }
      }
      brf.ShowDialog();

    }

    private void mnuCommsProp_Click(object sender, EventArgs e)
    {
      ShowCommsProps();
    }

    private void mnuCommsCon_Click(object sender, EventArgs e)
    {
      OpenComms();
    }

    private void mnuCommsDis_Click(object sender, EventArgs e)
    {
      CloseComms();
    }

    /// <summary>
    /// Opens a new read-register window, numbers it, starts it only when the link is open and adds
    /// a menu entry that brings it forward.
    /// </summary>
    private void mnuViewRxRegsAdd_Click(object sender, EventArgs e)
    {
      RegisterForm rf = new RegisterForm(RegisterForm.RegisterDirection.RX_MONITOR);
      rf.RequestHandler += new RegisterForm.EventHandler(Form_RequestHandler);

      rf.SampleTime = Properties.Settings.Default.minSampleTime;
      int devCount;
      // The menu starts with Add and Delete; the first window also adds a separator, so with n
      // windows it holds n+3 items and Count-2 gives n+1. First window: 2 items gives 1; second: 4
      // items gives 2.
      if (mnuViewRxRegs.DropDownItems.Count == 2)
      {
        devCount = 1;
      }
      else
      {
        devCount = mnuViewRxRegs.DropDownItems.Count - 2;
      }
      // After a Delete… that number can still be in use: take the next free one.
      while (myMonitors.Exists(f => f.Text == "Monitor " + devCount))
        devCount++;

      if (myComms.port.IsOpen)
      {
        rf.Start();
      }
      else
      {
        rf.Stop();
      }
      rf.Text = "Monitor " + devCount.ToString();

      // Shown as an MDI child inside this window.
      rf.MdiParent = this;
      rf.Show();
      // Locked because the handler thread walks myMonitors in UpdateAllChildren.
      lock (myMonitors)
        myMonitors.Add(rf);

      if (mnuViewRxRegs.DropDownItems.Count == 2)
      {
        // A "-" entry becomes a separator; it is added once, before the first window button.
        mnuViewRxRegs.DropDownItems.Add("-");
      }

      // The button text must equal the window title, since the click handlers and DeleteMonitor
      // match windows by text.
      ToolStripButton devButton = new ToolStripButton();
      devButton.Text = rf.Text;
      devButton.Click += new EventHandler(mnuViewRxRegsDev_Click);
      mnuViewRxRegs.DropDownItems.Add(devButton);
    }

    /// <summary>
    /// Finds the clicked button in the menu, then the window whose title equals its text, and shows
    /// and focuses it.
    /// </summary>
    private void mnuViewRxRegsDev_Click(object sender, EventArgs e)
    {
      for (int foundCount = 0; foundCount < mnuViewRxRegs.DropDownItems.Count; foundCount++)
      {
        // The clicked item is the button that raised this click.
        if (mnuViewRxRegs.DropDownItems[foundCount] == sender)
        {
          foreach (RegisterForm rf in myMonitors)
          {
            if (rf.Text == mnuViewRxRegs.DropDownItems[foundCount].Text)
            {
              rf.Show();
              rf.Focus();
              return;
            }
          }
        }
      }
    }

    private void mnuViewRxRegsDel_Click(object sender, EventArgs e)
    {
      DeleteMonitor(mnuViewRxRegs);
    }

    /// <summary>
    /// Asks which window of the menu to delete, then closes it and drops its menu item.
    /// </summary>
    void DeleteMonitor(ToolStripMenuItem menu)
    {
      // Only window buttons are ToolStripButton items; Add, Delete and the separator are skipped.
      List<string> names = new List<string>();
      foreach (ToolStripItem item in menu.DropDownItems)
      {
        if (item is ToolStripButton)
          names.Add(item.Text);
      }
      string result = "";
      if (names.Count == 0 || InputBox.Show("Delete", "Choose window: ", names.ToArray(), ref result) != DialogResult.OK)
        return;

      RegisterForm rf = myMonitors.Find(f => f.Text == result);
      lock (myMonitors)
        myMonitors.Remove(rf);
      rf.Dispose();
      // The window buttons are the last names.Count items, so the offset is Count minus that. With
      // 5 items and 2 windows the offset is 3, and deleting the second name removes item 4.
      menu.DropDownItems.RemoveAt(names.IndexOf(result) + menu.DropDownItems.Count - names.Count);
    }

    /// <summary>
    /// Same as the read version, but makes a TX_COMMANDS window named "Command n" on the Write
    /// Registers menu.
    /// </summary>
    private void mnuViewTxRegsAdd_Click(object sender, EventArgs e)
    {
      RegisterForm rf = new RegisterForm(RegisterForm.RegisterDirection.TX_COMMANDS);
      rf.RequestHandler += new RegisterForm.EventHandler(Form_RequestHandler);

      rf.SampleTime = Properties.Settings.Default.minSampleTime;
      int devCount;
      if (mnuViewTxRegs.DropDownItems.Count == 2)
      {
        devCount = 1;
      }
      else
      {
        devCount = mnuViewTxRegs.DropDownItems.Count - 2;
      }
      // After a Delete… that number can still be in use: take the next free one.
      while (myMonitors.Exists(f => f.Text == "Command " + devCount))
        devCount++;

      if (myComms.port.IsOpen)
      {
        rf.Start();
      }
      else
      {
        rf.Stop();
      }
      rf.Text = "Command " + devCount.ToString();

      rf.MdiParent = this;
      rf.Show();
      lock (myMonitors)
        myMonitors.Add(rf);

      if (mnuViewTxRegs.DropDownItems.Count == 2)
      {
        mnuViewTxRegs.DropDownItems.Add("-");
      }

      ToolStripButton devButton = new ToolStripButton();
      devButton.Text = rf.Text;
      devButton.Click += new EventHandler(mnuViewTxRegsDev_Click);
      mnuViewTxRegs.DropDownItems.Add(devButton);
    }
    /// <summary>
    /// Same lookup as mnuViewRxRegsDev_Click, on the Write Registers menu.
    /// </summary>
    private void mnuViewTxRegsDev_Click(object sender, EventArgs e)
    {
      for (int foundCount = 0; foundCount < mnuViewTxRegs.DropDownItems.Count; foundCount++)
      {
        if (mnuViewTxRegs.DropDownItems[foundCount] == sender)
        {
          foreach (RegisterForm rf in myMonitors)
          {
            if (rf.Text == mnuViewTxRegs.DropDownItems[foundCount].Text)
            {
              rf.Show();
              rf.Focus();
              return;
            }
          }
        }
      }
    }

    private void mnuViewTxRegsDel_Click(object sender, EventArgs e)
    {
      DeleteMonitor(mnuViewTxRegs);
    }

    private void mnuViewDash_Click(object sender, EventArgs e)
    {
      LoadDashForm();
    }

    private void mnuViewTest_Click(object sender, EventArgs e)
    {
      LoadTestForm();
    }

    private void mnuViewConfig_Click(object sender, EventArgs e)
    {
      LoadConfigForm();
    }

    private void mnuViewProg_Click(object sender, EventArgs e)
    {
      LoadFlashForm();
    }

    private void mnuFileExit_Click(object sender, EventArgs e)
    {
      // Sets the same closing flag as a system-menu close before Close runs OnClosing.
      ParentClosingEvent = true;
      TestForm.SetParentClosingEvent(ParentClosingEvent);
      FlashChipForm.SetParentClosingEvent(ParentClosingEvent);
      Close();
    }

    /// <summary>
    /// Shared by register windows, the dashboard and the configuration window; sender is the
    /// Register, and false means the port was closed so nothing was queued.
    /// </summary>
    public bool Form_RequestHandler(object sender, EventArgs e)
    {
      return QueueMessage((Register)sender);
    }

    /// <summary>
    /// Opens the port directly, without OpenComms, so children and status stay as they are, and
    /// queues a write of value 13531 to address 11 on target 0.
    /// </summary>
    public void flasher_RequestHandler(object sender, EventArgs e)
    {
      Register reg = new Register(Register.ModifierType.WRITE, 0, 11, 13531);
      bool portOpen;
      portOpen = myComms.port.OpenPort(myComms.port.PortName, myComms.port.BaudRate, System.IO.Ports.Parity.None, 8, System.IO.Ports.StopBits.One, System.IO.Ports.Handshake.None);
      myComms.protocol = new ProtocolModbus();
      myComms.protocol.Init();
      if (portOpen)
        QueueMessage(reg);
      // Gives the handler thread half a second to send the queued write before the port closes.
      Thread.Sleep(500);
      myComms.port.ClosePort();
    }

    private void myLog_LogHandler(object sender, EventArgs e)
    {
      // The sender carries the log message itself.
      classes.clsGlobal.g_DebugLog.WriteLine((DebugLog.LogMsg)sender);
    }

    /// <summary>
    /// Requests for the IO tester go out as tester protocol frames on CAN; any other target becomes
    /// a Register on the serial queue, opening the link first if needed. Replies come back later
    /// through canDevice_DataReceived or UpdateAllChildren, so null is returned.
    /// </summary>
    private object testSend_Request(object sender, TargetEventArgs e)
    {
      if (e.TargetId == (int)TestDevices.IO_TESTER)
      {
        TesterProtocolMessage m = null;
        if (e.Type == TargetEventArgs.EventTypes.READ_REQUEST)
        {
          TesterProtocol.ReadReg((TestDevices)e.TargetId, e.Address, out m);
        }
        else if (e.Type == TargetEventArgs.EventTypes.WRITE_REQUEST)
        {
          TesterProtocol.WriteReg((TestDevices)e.TargetId, e.Address, (uint)e.Data, out m);
        }

        if (m != null)
        {
          CanDriverMessage msg = new CanDriverMessage();
          msg.id = m.Id;
          msg.length = m.Payload.Length;
          msg.msgIdFormat = OzCanIdFormat.Standard;
          msg.data = m.Payload;
          myTester.canDevice.Send(msg);
        }
      }
      else
      {
        if (myComms.port.IsOpen == false)
        {
          OpenComms();
        }

        Register reg = null;
        if (e.Type == TargetEventArgs.EventTypes.READ_REQUEST)
        {
          // Target is kept on the Register so UpdateAllChildren can report it back to the tester;
          // the frame itself goes to myComms.deviceId.
          reg = new Register(Register.ModifierType.READ, (byte)e.TargetId, e.Address);
        }
        else if (e.Type == TargetEventArgs.EventTypes.WRITE_REQUEST)
        {
          reg = new Register(Register.ModifierType.WRITE, (byte)e.TargetId, e.Address, (int)e.Data);
        }

        if (reg != null)
        {
          QueueMessage(reg);
        }
      }

      return null;
    }

    private object testParse_Request(object sender, TargetEventArgs e)
    {
      // Replies reach the tester through AddResponse, so nothing is parsed here.
      return null;
    }

    /// <summary>
    /// Drains every waiting CAN frame until Get reports an error, parses each into events and hands
    /// them to the tester; the same message object is reused for each frame.
    /// </summary>
    private void canDevice_DataReceived(object sender, System.EventArgs e)
    {
      TesterProtocolMessage m = new TesterProtocolMessage();
      CanDriverMessage msg = new CanDriverMessage();
      while (myTester.canDevice.Get(out msg).ErrorExists == false)
      {
        m.Id = msg.id;
        m.Payload = msg.data;
        TargetEventArgs[] events = null;
        TesterProtocol.ParseMessage(m, out events);
        foreach (TargetEventArgs ev in events)
        {
          myTester.tester.AddResponse(ev);
        }
      }
    }

    private void OpenComms()
    {
      if (myComms.port == null)
      {
        myComms.port = new ModbusSerialDriver();
      }
      // An open port is closed first so that a new name or baud takes effect.
      if (myComms.port.IsOpen == true)
      {
        myComms.port.ClosePort();
      }

      // Framing is fixed at 8 data bits, no parity, one stop bit and no handshake; only name and
      // baud come from settings.
      bool portOpen = myComms.port.OpenPort(myComms.port.PortName, myComms.port.BaudRate, System.IO.Ports.Parity.None, 8, System.IO.Ports.StopBits.One, System.IO.Ports.Handshake.None);
      if (portOpen == true)
      {
        clsGlobal.g_DebugLog.WriteLine(new DebugLog.LogMsg(DebugLogLevel.Low, myComms.port.PortName + " opened with " + myComms.port.BaudRate.ToString() + "," + myComms.port.DataBits.ToString() + "," + myComms.port.Parity.ToString() + "," + myComms.port.StopBits.ToDescription()));

        // Requests and replies left over from an earlier session are dropped.
        if (myComms.txQueue != null)
        {
          lock (myComms.queueLock)
            myComms.txQueue.Clear();
        }
        if (myComms.rxQueue != null)
        {
          lock (myComms.queueLock)
            myComms.rxQueue.Clear();
        }
        // A new protocol object for each session.
        myComms.protocol = new ProtocolModbus();
        myComms.protocol.Init();

        StartAllChildren();
        // CloseComms closed the tester's CAN device; it is opened again with the link.
        if (myTester.canDevice != null && myTester.canDevice.IsOpen == false)
        {
          OpenCanTestPort();
        }

        // Settings are stored only after a successful open.
        Properties.Settings.Default.serDevName = myComms.port.PortName;
        Properties.Settings.Default.serDevBaud = myComms.port.BaudRate;
        Properties.Settings.Default.devModbusId = myComms.deviceId;

        stsComms.Text = myComms.port.PortName + " open";
        stsComms.Image = Properties.Resources.green_circle;
        // The timer shows rxMissed only while the link is open.
        tmrStatus.Start();
        toolClose.Enabled = true;
        toolOpen.Enabled = false;
        mnuCommsCon.Enabled = false;
        mnuCommsDis.Enabled = true;
      }
      else
      {
        // On failure the buttons and menus stay as they were, and the status goes orange.
        MessageBox.Show("Unable to open COM Port." + Environment.NewLine + "Check Settings.", "COM Port Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        stsComms.Text = "Unable to open COM Port";
        stsComms.Image = Properties.Resources.orange_circle;
      }
    }

    /// <summary>
    /// Children are stopped before the port closes so they stop issuing requests. The CAN test
    /// device is closed here too, and OpenComms opens it again.
    /// </summary>
    private void CloseComms()
    {
      if (myDash != null)
        myDash.Stop();
      if (myConfig != null)
        myConfig.Stop();
      // Register windows stop polling before the port goes away.
      foreach (RegisterForm rf in myMonitors)
      {
        rf.Stop();
      }
      if (myComms.port != null)
      {
        myComms.port.ClosePort();
      }
      if (myComms.txQueue != null)
      {
        lock (myComms.queueLock)
          myComms.txQueue.Clear();
      }
      if (myComms.rxQueue != null)
      {
        lock (myComms.queueLock)
          myComms.rxQueue.Clear();
      }

      clsGlobal.g_DebugLog.WriteLine(new DebugLog.LogMsg(DebugLogLevel.Low, "Closing " + myComms.port.PortName));

      if (myTester.canDevice != null)
        CloseCanTestPort();

      // The status timer stops, so rxMissed no longer changes the icon.
      tmrStatus.Stop();
      stsComms.Text = "Closed";
      stsComms.Image = Properties.Resources.red_circle;
      toolClose.Enabled = false;
      toolOpen.Enabled = true;
      mnuCommsCon.Enabled = true;
      mnuCommsDis.Enabled = false;
    }

    /// <summary>
    /// CAN settings are offered only when the tester has a CAN device; serial changes are applied
    /// with the link closed and the link is reopened if it was open.
    /// </summary>
    private void ShowCommsProps()
    {
      CommsForm.CommsDesc dev = new CommsForm.CommsDesc(myComms.port.PortName, myComms.port.BaudRate, myComms.deviceId);
      CommsForm.CommsDesc can = new CommsForm.CommsDesc(Properties.Settings.Default.canDevName, Properties.Settings.Default.canDevBaud, 1);
      System.Windows.Forms.DialogResult result;

      if (myTester.canDevice != null)
        result = CommsForm.Show(ref dev, ref can);
      else
        result = CommsForm.Show(ref dev);

      if (result == DialogResult.OK)
      {
        bool portOpen = myComms.port.IsOpen;
        if (portOpen == true)
        {
          CloseComms();
        }

        // The new values are set while the port is closed, so OpenComms opens with them.
        myComms.deviceId = dev.deviceId;
        myComms.port.BaudRate = dev.baudRate;
        myComms.port.PortName = dev.portName;

        if (portOpen == true)
        {
          OpenComms();
        }

        Properties.Settings.Default.serDevName = myComms.port.PortName;
        Properties.Settings.Default.serDevBaud = myComms.port.BaudRate;
        Properties.Settings.Default.devModbusId = myComms.deviceId;

        if (myTester.canDevice != null)
        {
          portOpen = myTester.canDevice.IsOpen;
          CloseCanTestPort();
        }

        Properties.Settings.Default.canDevBaud = can.baudRate;
        Properties.Settings.Default.canDevName = can.portName;

        // The CAN device is opened again with the new settings; OpenCanTestPort returns at once
        // when there is no tester window.
        OpenCanTestPort();

      }
    }

    /// <summary>
    /// With the port closed both queues are emptied and false is returned, so stale requests are
    /// not sent on a later open.
    /// </summary>
    bool QueueMessage(Register regRequest)
    {
      if (myComms.port.IsOpen)
      {
        lock (myComms.queueLock)
          myComms.txQueue.Enqueue(regRequest);
        // Wakes the handler thread if it is waiting.
        myComms.msgHandlerEvent.Set();
        return true;
      }
      else
      {
        if (myComms.txQueue != null)
        {
          lock (myComms.queueLock)
            myComms.txQueue.Clear();
        }
        if (myComms.rxQueue != null)
        {
          lock (myComms.queueLock)
            myComms.rxQueue.Clear();
        }
        return false;
      }
    }

    /// <summary>
    /// Runs on its own thread for the life of the window, draining txQueue one request at a time,
    /// then handing the replies to the children and waiting for the next signal.
    /// </summary>
    void msgHandler_CB()
    {
      while (true)
      {
        while (myComms.txQueue.Count > 0)
        {
          Register reg = null;
          // Count is checked outside the lock and again inside, so a queue cleared in between
          // leaves reg null and the request is skipped.
          lock (myComms.queueLock)
            if (myComms.txQueue.Count > 0)
              reg = myComms.txQueue.Dequeue();
          if (reg != null)
          {
            FunctionType func;

            // Reads use Read Holding Registers; 16-bit writes use the single-register write and
            // any other size the multiple-register write.
            if (reg.AccessType == Register.ModifierType.READ)
            {
              func = FunctionType.READ_HOLDING_REGS;
            }
            else if (reg.Size == Register.DataSize.SIZE_16_BITS)
            {
              func = FunctionType.WRITE_HOLDING_REG;
            }
            else
            {
              func = FunctionType.WRITE_MULT_HOLDING_REG;
            }

            // Both 16-bit words are always built, low word first: 0x00012345 gives 0x2345 then
            // 0x0001. (int)reg.Size is used as the register count here and below.
            List<Int16> data = new List<Int16>();
            data.Add((Int16)(reg.DataValue & 0xFFFF));
            data.Add((Int16)((reg.DataValue >> 16) & 0xFFFF));
            OzModbusMsg txMsg = null, rxMsg = null;
            if (myComms.protocol.BuildMessage(myComms.deviceId, func, reg.Address, (UInt16)reg.Size, data, ref txMsg))
            {
              try
              {
                myComms.port.Transfer(txMsg, ref rxMsg);
              }
              catch (Exception)
              {
                // A transfer that throws sends nothing to rxQueue, so the children get no answer
                // for that request; the loop goes on to the next one.
                myComms.rxMissed = true;
                continue;
              }

              // A missing reply is also dropped without an answer.
              if (rxMsg == null)
              {
                myComms.rxMissed = true;
              }
              else
              {
                myComms.rxMissed = false;
                if ((rxMsg.FunctionCode & FunctionType.EXCEPTION_RESPONSE) == FunctionType.EXCEPTION_RESPONSE)
                {
                  classes.clsGlobal.g_DebugLog.WriteLine(new DebugLog.LogMsg(DebugLogLevel.Low, "Err:  " + rxMsg.ToString() + " " + rxMsg.Status.ToDescription()));
                  reg.ErrorString = rxMsg.Status.ToDescription();
                  // On an exception reply the value is replaced by the converted status code, and
                  // ErrorString carries its description.
                  reg.DataValue = (int)ConvertModbusStatus(rxMsg.Status);
                  lock (myComms.queueLock)
                    myComms.rxQueue.Enqueue(reg);
                }
                else
                {
                  UInt32 tmp = 0;
                  // data came back
                  if (rxMsg.DataValues.Count >= (int)reg.Size)
                  {
                    for (int regCtr = 0; regCtr < (int)reg.Size; regCtr++)
                    {
                      // Words are joined low first: DataValues [0x2345, 0x0001] gives 0x00012345.
                      tmp |= ((UInt32)(UInt16)rxMsg.DataValues[regCtr]) << (regCtr * 16);
                    }
                    reg.DataValue = (int)tmp;
                    reg.ErrorString = null;
                  }
                  else
                  {
                    // no data came back...
                    if (func == FunctionType.WRITE_MULT_HOLDING_REG)
                    {
                      // that's ok...
                      reg.ErrorString = null;
                    }
                    else
                    {
                      // something is wrong...
                      reg.DataValue = (int)ConvertModbusStatus(rxMsg.Status);
                      reg.ErrorString = "Data Payload too small.";
                    }
                  }
                  lock (myComms.queueLock)
                    myComms.rxQueue.Enqueue(reg);
                  // The logged value is 0 when no data came back.
                  classes.clsGlobal.g_DebugLog.WriteLine(new DebugLog.LogMsg(DebugLogLevel.Low, "Rcvd: " + rxMsg.ToString() + " Value: " + ((int)tmp).ToString()));
                }
              }
            }
          }
        }
        // Runs on this handler thread, not the UI thread.
        UpdateAllChildren();

        // Blocks until QueueMessage signals; the manual-reset event is cleared by hand so the next
        // pass waits again.
        myComms.msgHandlerEvent.WaitOne();
        myComms.msgHandlerEvent.Reset();
      }
    }
    /// <summary>
    /// Every reply goes to every open child. The tester gets it as a RESPONSE event holding only the
    /// low 16 bits, so 0x00012345 arrives as 0x2345.
    /// </summary>
    public void UpdateAllChildren()
    {
      // Count is checked outside the lock and again inside it, as in msgHandler_CB.
      while (myComms.rxQueue.Count > 0)
      {
        Register reg = null;
        lock (myComms.queueLock)
          if (myComms.rxQueue.Count > 0)
            reg = myComms.rxQueue.Dequeue();
        if (reg == null)
          continue;
        // The UI thread adds and removes windows meanwhile, so the list is read under its lock.
        lock (myMonitors)
          foreach (RegisterForm rf in myMonitors)
          {
            rf.UpdateValue(reg);
          }
        if (myDash != null)
        {
          myDash.UpdateValue(reg);
        }
        if (myConfig != null)
        {
          myConfig.UpdateValue(reg);
        }
        if (myTester.tester != null)
        {
          myTester.tester.AddResponse(new TargetEventArgs(TargetEventArgs.EventTypes.RESPONSE, (int)reg.Target, reg.Address, (UInt16)reg.DataValue));
        }

      }
    }

    /// <summary>
    /// The dashboard is given the current device id; the configuration and register windows just
    /// resume.
    /// </summary>
    void StartAllChildren()
    {
      if (myDash != null)
      {
        myDash.Start(myComms.deviceId);
      }
      if (myConfig != null)
      {
        myConfig.Start();
      }
      foreach (RegisterForm rf in myMonitors)
      {
        rf.Start();
      }
    }
    /// <summary>
    /// Used around flashing so no child issues requests while the flash dialog has the port.
    /// </summary>
    void StopAllChildren()
    {
      if (myDash != null)
      {
        myDash.Stop();
      }
      if (myConfig != null)
      {
        myConfig.Stop();
      }
      foreach (RegisterForm rf in myMonitors)
      {
        rf.Stop();
      }
    }

    void LoadTestForm()
    {
      if (myTester.tester != null)
      {
        myTester.tester.Show();
        return;
      }

      // A fresh struct also clears any earlier CAN driver before OpenCanTestPort looks for one.
      myTester = new ManufTest();

      myTester.tester = new TestForm();
      myTester.tester.MdiParent = this;

      myTester.tester.LogHandler += new LogRequestor.LogEventHandler(myLog_LogHandler);
      // Tester sends go to testSend_Request.
      myTester.tester.Protocol = new ProtocolRequester(testSend_Request, testParse_Request);

      myTester.tester.Show();
      OpenCanTestPort();
    }

    /// <summary>
    /// Does nothing without a tester window. Looks up devices by the driver name, picks the first
    /// found when no name is stored, and initializes only the device whose name matches the
    /// setting.
    /// </summary>
    void OpenCanTestPort()
    {
      if (myTester.tester == null)
        return;

      List<OzCanChanDesc> allDev = OzCanDriverLib.CanDriver.FindAllDevices("Lorrario SCC");
      if (allDev != null && allDev.Count > 0)
      {
        if (Properties.Settings.Default.canDevName == null ||
            Properties.Settings.Default.canDevName.Length == 0)
        {
          // use default by...err...choosing first from list...
          Properties.Settings.Default.canDevName = allDev[0].devName;
        }

        foreach (OzCanChanDesc desc in allDev)
        {
          clsGlobal.g_DebugLog.WriteLine(new DebugLog.LogMsg(DebugLogLevel.High, "Found CAN device: " + desc.devName));
          if (desc.devName == Properties.Settings.Default.canDevName)
          {
            // create driver, initialize
            myTester.canDevice = CanDriver.GetDriver(desc.devType, "Lorrario SCC");
            myTester.canDevice.DataReceived += new CanDriver.EventHandler(canDevice_DataReceived);

            // The stored baud setting is cast straight to the CAN bit-rate enum.
            OzCanErrors status = myTester.canDevice.Init(desc.devName, (OzCanBitRate)Properties.Settings.Default.canDevBaud);
            if (status.ErrorExists == true)
            {
              clsGlobal.g_DebugLog.WriteLine(new DebugLog.LogMsg(DebugLogLevel.High, status.ToString()));
              // Clearing the driver on failure makes later code treat CAN as absent;
              // ShowCommsProps, for example, then offers serial settings only.
              myTester.canDevice = null;
              stsCan.Text = "CAN: init failed.";
              stsCan.Image = Properties.Resources.orange_circle;
            }
            else
            {
              stsCan.Text = "CAN: " + desc.devName + " opened.";
              stsCan.Image = Properties.Resources.green_circle;
            }
          }
        }
        if (myTester.canDevice == null)
        {
          stsCan.Text = "CAN: no devices initialized";
          clsGlobal.g_DebugLog.WriteLine(new DebugLog.LogMsg(DebugLogLevel.High, "No CAN devices initialized."));
          stsCan.Image = Properties.Resources.orange_circle;
        }
      }
      else
      {
        stsCan.Text = "CAN: No devices found";
        clsGlobal.g_DebugLog.WriteLine(new DebugLog.LogMsg(DebugLogLevel.High, "No CAN devices found."));
        stsCan.Image = Properties.Resources.orange_circle;
      }
    }

    /// <summary>
    /// The driver object is kept after closing, which is how OpenComms knows to call
    /// OpenCanTestPort again.
    /// </summary>
    void CloseCanTestPort()
    {
      if (myTester.canDevice != null)
        myTester.canDevice.Close();
      stsCan.Text = "CAN: closed";
      stsCan.Image = Properties.Resources.red_circle;
    }

    /// <summary>
    /// Closes the serial link so the flash form has the port to itself, shows it modally with the
    /// main strips disabled, then restarts the children.
    /// </summary>
    void LoadFlashForm()
    {
      if (myComms.port.IsOpen == true)
      {
        CloseComms();
      }

      if (myFlasher.flasher == null ||
          myFlasher.flasher.IsDisposed == true)
      {
        // The flash form gets the same driver object as the serial link.
        myFlasher.flasher = FlashChipForm.GetChildInstance(null, myComms.port);
        myFlasher.flasher.LogHandler += new LogRequestor.LogEventHandler(myLog_LogHandler);
        myFlasher.flasher.StartPosition = FormStartPosition.CenterScreen;
        myFlasher.flasher.RequestHandler += new FlashChipForm.EventHandler(flasher_RequestHandler);
      }
      StopAllChildren();
      toolStrip.Enabled = false;
      mnuStrip.Enabled = false;
      stsStrip.Enabled = false;
      myFlasher.flasher.ShowDialog(this);   // modal dialog
      toolStrip.Enabled = true;
      mnuStrip.Enabled = true;
      stsStrip.Enabled = true;
      StartAllChildren();
    }

    /// <summary>
    /// The first call creates the window and loads the last configuration file if it still exists,
    /// otherwise it explains where to get one. Every call refreshes the destination id and starts
    /// or stops polling to match the port.
    /// </summary>
    void LoadConfigForm()
    {
      if (myConfig == null)
      {
        myConfig = ConfigForm.GetChildInstance();

        myConfig.MdiParent = this;
        myConfig.RequestHandler += new ConfigForm.EventHandler(Form_RequestHandler);

        string filePath = Properties.Settings.Default.lastConfigFile;

        if (filePath != null &&
            filePath.Length > 1 &&
            File.Exists(filePath))
        {
          myConfig.LoadFromFile(filePath);
        }
        else
        {
          MessageBox.Show("A configuration file has not been previously loaded or" + Environment.NewLine +
              "no longer exists. The latest SCC configuration file" + Environment.NewLine +
              "(CFG90126) can be downloaded from the Support page" + Environment.NewLine +
              "on the Fabrikam web site at www.fabrikam.example.", "Configuration File Load", MessageBoxButtons.OK);
        }
      }

      myConfig.DestinationId = myComms.deviceId;
      myConfig.Show();

      if (myComms.port.IsOpen)
      {
        myConfig.Start();
      }
      else
      {
        myConfig.Stop();
      }
    }

    /// <summary>
    /// Maps Modbus exception codes to configuration statuses: ILLEGAL_DATA_VALUE becomes DATA_OOR,
    /// the busy, fail and gateway codes become MEM_FAULT, and any code not listed becomes SUCCESS.
    /// </summary>
    OzConfigStatus ConvertModbusStatus(OperationStatus mbStatus)
    {
      OzConfigStatus status;
      switch (mbStatus)
      {
        case OperationStatus.ILLEGAL_DATA_ADDRESS:
          status = OzConfigStatus.INVALID_PID;
          break;
        case OperationStatus.ILLEGAL_DATA_VALUE:
          status = OzConfigStatus.DATA_OOR;
          break;
        case OperationStatus.MEM_PARITY_ERROR:
          status = OzConfigStatus.BAD_CRC;
          break;
        case OperationStatus.ILLEGAL_FUNCTION:
        case OperationStatus.SLAVE_DEVICE_FAIL:
        case OperationStatus.SLAVE_DEVICE_BUSY:
        case OperationStatus.GATEWAY_PATH_UNAVAILABLE:
        case OperationStatus.GATEWAY_TARGET_NO_RESPONSE:
          status = OzConfigStatus.MEM_FAULT;
          break;
        case OperationStatus.NO_ERROR:
        default:
          status = OzConfigStatus.SUCCESS;
          break;
      }
      return status;
    }

    /// <summary>
    /// Created once and reused; polling starts with the device id only while the port is open.
    /// </summary>
    void LoadDashForm()
    {
      if (myDash == null)
      {
        myDash = DashForm.GetChildInstance(this);
        myDash.MdiParent = this;
        myDash.RequestHandler += new DashForm.EventHandler(Form_RequestHandler);
      }
      myDash.Show();

      if (myComms.port.IsOpen)
      {
        myDash.Start(myComms.deviceId);
      }
      else
      {
        myDash.Stop();
      }
    }

    /// <summary>
    /// 0 is Customer, 1 Manufacturing and 2 Engineering; any other value changes nothing and is not
    /// stored.
    /// </summary>
    void UserLevelSet(short level)
    {
      switch (level)
      {
        case 0:
          UserLevelCustomer();
          break;
        case 1:
          UserLevelManuf();
          break;
        case 2:
          UserLevelEng();
          break;
        default:
          return; // don't store setting...
      }
      Properties.Settings.Default.userLevel = level;
    }
    /// <summary>
    /// The chosen name's position in the list is the level. Raising the level needs that level's
    /// password; keeping or lowering it does not. From Manufacturing (1), choosing Customer (0)
    /// needs no password.
    /// </summary>
    void UserLevelChange()
    {
      string[] levels = { "Customer", "Manufacturing", "Engineering" };
      string result = "";
      DialogResult dr = CommonForms.InputBox.Show("Change User Level", "Choose level: ", levels, ref result);
      int userRequestLevel;
      // A result that matches no entry leaves the index at 3, which is above every level
      // UserLevelSet stores, so the switch default returns.
      for (userRequestLevel = 0; userRequestLevel < levels.Length; userRequestLevel++)
      {
        if (result == levels[userRequestLevel])
          break;
      }

      if (dr != DialogResult.OK)
        return;

      if (userRequestLevel > Properties.Settings.Default.userLevel)
      {
        switch (userRequestLevel)
        {
          case 0: // not restricted
            break;
          case 1: // ask of password
            dr = InputBox.Show("Password", "Enter password: ", "password", ref result);
            if (dr != DialogResult.OK || result != MANUF_PW)
              return;
            break;
          case 2:
            dr = InputBox.Show("Password", "Enter password: ", "password", ref result);
            if (dr != DialogResult.OK || result != ENG_PW)
              return;
            break;
          default:
            return;
        }
      }
      UserLevelSet((short)userRequestLevel);
    }

    /// <summary>
    /// Customer sees only Configuration and Program under Tools, no CAN status, and the log runs at
    /// Med.
    /// </summary>
    void UserLevelCustomer()
    {
      mnuViewConfig.Visible = true;
      mnuViewDash.Visible = false;
      mnuViewProg.Visible = true;
      mnuViewRxRegs.Visible = false;
      mnuViewTest.Visible = false;
      mnuViewTxRegs.Visible = false;

      stsCan.Visible = false;
      stsSep1.Visible = false;

      Properties.Settings.Default.logLevel = (int)DebugLogLevel.Med;
      // The live log is updated only if it exists yet, since this also runs from the constructor.
      if (clsGlobal.g_DebugLog != null)
        clsGlobal.g_DebugLog.LogLevel = DebugLogLevel.Med;
    }
    /// <summary>
    /// Manufacturing sees every Tools entry but Dashboard, plus the CAN status, with the log at
    /// High.
    /// </summary>
    void UserLevelManuf()
    {
      mnuViewConfig.Visible = true;
      mnuViewDash.Visible = false;
      mnuViewProg.Visible = true;
      mnuViewRxRegs.Visible = true;
      mnuViewTest.Visible = true;
      mnuViewTxRegs.Visible = true;

      stsCan.Visible = true;
      stsSep1.Visible = true;

      Properties.Settings.Default.logLevel = (int)DebugLogLevel.High;
      if (clsGlobal.g_DebugLog != null)
        clsGlobal.g_DebugLog.LogLevel = DebugLogLevel.High;
    }
    /// <summary>
    /// Engineering sees every Tools entry and the CAN status, with the log at Any.
    /// </summary>
    void UserLevelEng()
    {
      mnuViewConfig.Visible = true;
      mnuViewDash.Visible = true;
      mnuViewProg.Visible = true;
      mnuViewRxRegs.Visible = true;
      mnuViewTest.Visible = true;
      mnuViewTxRegs.Visible = true;

      stsCan.Visible = true;
      stsSep1.Visible = true;

      Properties.Settings.Default.logLevel = (int)DebugLogLevel.Any;
      if (clsGlobal.g_DebugLog != null)
        clsGlobal.g_DebugLog.LogLevel = DebugLogLevel.Any;
    }
    /// <summary>
    /// Toolbar buttons run the same actions as the matching Comms and Tools menu entries.
    /// </summary>
    private void toolOpen_Click(object sender, EventArgs e)
    {
      OpenComms();
    }

    private void toolClose_Click(object sender, EventArgs e)
    {
      CloseComms();
    }

    private void toolProps_Click(object sender, EventArgs e)
    {
      ShowCommsProps();
    }

    private void toolCfg_Click(object sender, EventArgs e)
    {
      LoadConfigForm();
    }

    private void toolProg_Click(object sender, EventArgs e)
    {
      LoadFlashForm();
    }

    /// <summary>
    /// With no Interval set the timer ticks at the Windows Forms default of 100 ms; orange means
    /// the last transfer failed or got no reply.
    /// </summary>
    private void tmrStatus_Tick(object sender, EventArgs e)
    {
      if (myComms.rxMissed)
      {
        stsComms.Image = Properties.Resources.orange_circle;
      }
      else
      {
        stsComms.Image = Properties.Resources.green_circle;
      }
    }

    private void MainForm_SizeChanged(object sender, EventArgs e)
    {
      // Redraws the form so the centred background image follows the new size.
      this.Refresh();
    }

  }
}
