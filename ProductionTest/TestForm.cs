/*
 * Runs production tests from a Windows form. DUT definition files listed in the settings are
 * loaded into a checkbox tree, with each DUT as a root node and its test scripts as children. The
 * checked scripts run one after another, polled by a 250 ms UI timer, and the form writes one PDF
 * report per DUT for each pass. Scripts send requests to the target through ProtHandler_SendEvent,
 * which uses the current ProtocolRequester. Replies come in through AddResponse and are queued for
 * the timeCanRx timer. Terminal lines and report items from scripts also wait in queues until
 * timers drain them. Equipment and serial edits are saved back to the DUT files.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Collections.Specialized;
using System.Linq;
using System.Diagnostics;

using EnumExtensions;
using ProductionTest.classes;
using CommonForms;
using static CommonForms.DebugLog;

namespace ProductionTest
{
    /// <summary>
    /// Main form for production test application
    /// </summary>
    public class TestForm : Form
    {
		#region Private Members
        /// <summary>
        /// Loaded DUT definitions. Tree root nodes are matched to these by name through
        /// FindDutIndex, not by position, so this list and tvTests.Nodes can be in different
        /// orders.
        /// </summary>
        private List<DutReader> myDuts;
        /// <summary>
        /// The run list built by TestsStart in tree order. activeTestIndex, TestRun, TestStatus and
        /// PaintTvStatus all index into it, and TestsDone reads it to find which DUT nodes took
        /// part.
        /// </summary>
        private List<TestReader> testScripts;
        /// <summary>
        /// Index into testScripts of the running script, or -1 when nothing runs.
        /// timeTestStatus_Tick polls that script and timeCanRx_Tick feeds it replies only while
        /// this is 0 or more.
        /// </summary>
        private int activeTestIndex = -1;
        /// <summary>
        /// Index into myDuts of the DUT whose serial and equipment are shown in txtSn and lbEquip,
        /// or -1 when none is shown. DutLoadEquip sets it and DutRemove keeps it pointing at the
        /// same DUT.
        /// </summary>
        private int selectedDut = -1;
        /// <summary>
        /// Set by TestsStart and cleared by TestsDone. While it is set, left clicks and the context
        /// menu on the tree do nothing, and serial number edits are not stored.
        /// </summary>
        private bool testsInProgress;
        /// <summary>
        /// The number of passes over the run list, taken from txtLoops. TestStatus compares it with
        /// testLoopsCompleted.
        /// </summary>
        private int testLoopCounts;
        /// <summary>
        /// Passes already finished in the current run. TestsStart resets it to 0 and TestStatus
        /// raises it by one before each restart.
        /// </summary>
        private int testLoopsCompleted;
        /// <summary>
        /// The executable's directory, recorded by ReportOpen and appended to the report's paths.
        /// ReportClose treats a choice of this folder as "leave the report where it is".
        /// </summary>
        private string myExecPath;

        /// <summary>
        /// Report items raised by scripts through reportRequest_Event. ReportOpen replaces the
        /// queue and ReportWrite drains it into the open report.
        /// </summary>
        private Queue<TestOperator> myReportData;
        /// <summary>
        /// Lines waiting for the terminal box. Handlers and run methods enqueue here, and only
        /// timeTerm_Tick writes them to txtTerm.
        /// </summary>
        private Queue<string> myTermData;
        /// <summary>
        /// The report being written for the current DUT. It is null before the first ReportOpen,
        /// after each ReportClose and when ReportOpen failed.
        /// </summary>
        private ReportWriter myReport;
        /// <summary>
        /// Target replies queued by AddResponse and drained on the UI timer by timeCanRx_Tick.
        /// </summary>
        private Queue<TargetEventArgs> myRxMessages;

        /// <summary>
        /// The requester that every outgoing read, write and script request goes through. The
        /// Protocol setter can replace it.
        /// </summary>
        private ProtocolRequester myProtHandler;
        /// <summary>
        /// One log requestor shared by this form, every test reader (through logRequest_Event) and
        /// every DutReader, which receives it directly.
        /// </summary>
        private LogRequestor myLog;
        /// <summary>
        /// True only while ReportClose runs. It stops timeTestStatus_Tick from polling or writing
        /// the report during ReportClose's dialogs.
        /// </summary>
        private bool reportInProgress;

        /// <summary>
        /// Pointer to the child test form instance
        /// </summary>
        private static TestForm m_TestForm;

        /// <summary>
        /// Flag indicating if the parent form is closing
        /// </summary>
        private static bool ParentClosingEvent = false;
		#endregion

        #region Controls
        private System.ComponentModel.IContainer components;
        private System.ComponentModel.BackgroundWorker bgwCanInit;
        /// <summary>
        /// Drains myRxMessages. It is started once in InitForm and runs for the form's whole life.
        /// </summary>
        private System.Windows.Forms.Timer timeCanRx;
        private System.Windows.Forms.SplitContainer spMain;
        private System.Windows.Forms.SplitContainer spRight;
        private System.Windows.Forms.TextBox txtTerm;
        private System.Windows.Forms.TabControl tabs;
        private System.Windows.Forms.TabPage tabTest;
        private System.Windows.Forms.TabPage tabDeb;
        private System.Windows.Forms.GroupBox gbWrite;
        private System.Windows.Forms.Panel pnlWrite;
        private System.Windows.Forms.ComboBox cbWrDest;
        private System.Windows.Forms.Button bWrite;
        private System.Windows.Forms.TextBox txtWrVal;
        private System.Windows.Forms.Label lblWrVal;
        private System.Windows.Forms.TextBox txtWrAddr;
        private System.Windows.Forms.Label lblWrAddr;
        private System.Windows.Forms.Label lblWrDest;
        private System.Windows.Forms.GroupBox gbRead;
        private System.Windows.Forms.Panel pnlRead;
        /// <summary>
        /// Holds TestDevices descriptions as plain strings, so every use maps the selected text
        /// back to an enum value by comparing descriptions.
        /// </summary>
        private System.Windows.Forms.ComboBox cbRdDest;
        private System.Windows.Forms.Button bRead;
        private System.Windows.Forms.TextBox txtRdVal;
        private System.Windows.Forms.Label lblRdVal;
        private System.Windows.Forms.TextBox txtRdAddr;
        private System.Windows.Forms.Label lblRdAddr;
        private System.Windows.Forms.Label lblRdDev;
        private System.Windows.Forms.GroupBox gbTests;
        /// <summary>
        /// Root nodes are DUT names and child nodes are test names. The check boxes choose what
        /// TestsStart runs, and BackColor records each script's pass or fail result.
        /// </summary>
        private System.Windows.Forms.TreeView tvTests;
        private System.Windows.Forms.ContextMenuStrip cxTests;
        private System.Windows.Forms.ToolStripMenuItem cxAdd;
        private System.Windows.Forms.ToolStripMenuItem cxRemove;
        private System.Windows.Forms.ToolStripMenuItem cxRun;
        /// <summary>
        /// Its label doubles as the run state read by bTests_Click: "Start Tests" when idle and
        /// "Stop Tests" during a run.
        /// </summary>
        private System.Windows.Forms.Button bTests;
        private System.Windows.Forms.ToolStripSeparator cxSep1;
        private System.Windows.Forms.ToolStripMenuItem cxAll;
        private System.Windows.Forms.ToolStripMenuItem cxNone;
        private System.Windows.Forms.OpenFileDialog dlgOpen;
        private System.Windows.Forms.GroupBox gbTestCfg;
        /// <summary>
        /// Shows and edits the serial number of the DUT at selectedDut. Each change is written
        /// straight into that DUT by txtSn_TextChanged.
        /// </summary>
        private System.Windows.Forms.TextBox txtSn;
        private System.Windows.Forms.Label lblSn;
        private System.Windows.Forms.TextBox txtUser;
        private System.Windows.Forms.Label lblUser;
        private System.Windows.Forms.StatusStrip stbStrip;
        private System.Windows.Forms.ToolStripProgressBar prgBar;
        /// <summary>
        /// Polls the running script every 250 ms. It runs only between TestsStart and TestsDone,
        /// and it is paused briefly around ReportClose in TestStatus.
        /// </summary>
        private System.Windows.Forms.Timer timeTestStatus;
        /// <summary>
        /// Drains myTermData into txtTerm, so the terminal box is written only from the UI timer.
        /// </summary>
        private System.Windows.Forms.Timer timeTerm;
        /// <summary>
        /// Entries have the form "part # serial", and every reader of the list splits them on '#'
        /// to get the two fields back.
        /// </summary>
        private System.Windows.Forms.ListBox lbEquip;
        private System.Windows.Forms.ContextMenuStrip cxTerm;
        private System.Windows.Forms.ToolStripMenuItem cxTermClear;
        private System.Windows.Forms.ContextMenuStrip cxEquip;
        private System.Windows.Forms.ToolStripMenuItem cxEquipAdd;
        private System.Windows.Forms.ToolStripMenuItem cxEquipRemove;
        private System.Windows.Forms.ToolStripSeparator cxEquipSep;
        private System.Windows.Forms.ToolStripMenuItem cxEquipEdit;
        private System.Windows.Forms.Label lblEquip;
        private System.Windows.Forms.SaveFileDialog dlgSave;
        /// <summary>
        /// Number of passes for a run. txtLoops_TextChanged normalises it and stores the value in
        /// testLoopCounts.
        /// </summary>
        private System.Windows.Forms.TextBox txtLoops;
        private System.Windows.Forms.Label lblLoops;
        private System.Windows.Forms.Timer timeSerRx;
        private System.Windows.Forms.ToolStripMenuItem mnuSet;
        private System.Windows.Forms.ToolStripMenuItem mnuSetTests;
        private System.Windows.Forms.ToolStripMenuItem mnuSetTestsAdd;
        private System.Windows.Forms.ToolStripMenuItem mnuSetTestsRem;
        private System.Windows.Forms.ToolStripMenuItem mnuSetTestsRun;
        private System.Windows.Forms.ToolStripSeparator mnuSetTestsSep1;
        private System.Windows.Forms.ToolStripMenuItem mnuSetTestsAll;
        private System.Windows.Forms.ToolStripMenuItem mnuSetTestsNon;
        private System.Windows.Forms.ToolStripMenuItem mnuSetEquip;
        private System.Windows.Forms.ToolStripMenuItem mnuSetEquipAdd;
        private System.Windows.Forms.ToolStripMenuItem mnuSetEquipRem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem mnuSetEquipEdit;
        private System.Windows.Forms.MenuStrip mnuStrip;
        #endregion

        /// <summary>
        /// Default constructor
        /// </summary>
        public TestForm()
        {
            // Everything the form needs, from controls to loaded DUTs and running timers, is set
            // up in InitForm.
            InitForm();
        }


		#region Private Methods
        /// <summary>
        /// Initializes all the data used for the form
        /// </summary>
        private void InitForm()
        {
            // Must come first, because DutLoad, LoadDevicesAddress and the timers below all use
            // controls that InitializeComponent creates.
            InitializeComponent();
            // A requester built with null arguments serves until the Protocol setter installs
            // another. Readers and the Debug buttons read this field on every send, so they follow
            // the replacement.
            myProtHandler = new ProtocolRequester(null, null);

            // The queues exist before DutLoad and the timers start, because the timer ticks
            // dequeue from them and the test readers enqueue into them.
            myReportData = new Queue<TestOperator>();
            myTermData = new Queue<string>();
            myRxMessages = new Queue<TargetEventArgs>();

            myLog = new LogRequestor();

            // An empty reportDir defaults to the working directory, so report paths never start
            // with a bare "\".
            if (Properties.Settings.Default.reportDir == null || Properties.Settings.Default.reportDir.Length == 0)
            {
                Properties.Settings.Default.reportDir = Environment.CurrentDirectory;
            }

            // DUTs load first, and the terminal and receive timers start here. timeTestStatus
            // starts only when a run begins.
            DutLoad();
            LoadDevicesAddress();
            timeTerm.Start();
            timeCanRx.Start();

            MainMenuStrip = mnuStrip;
        }

        /// <summary>
        /// Loads all possible known target device addresses
        /// </summary>
        private void LoadDevicesAddress()
        {
            // Fills both Debug destination lists with the description text of each device, in enum
            // order.
            foreach (TestDevices dev in Enum.GetValues(typeof(TestDevices)))
            {
                // The test GUI itself and the NULL value are not offered as read or write
                // destinations.
                if (dev != TestDevices.PC_TEST_GUI && dev != TestDevices.NULL)
                {
                    cbRdDest.Items.Add(dev.ToDescription());
                    cbWrDest.Items.Add(dev.ToDescription());
                }
            }
            // Selecting index 0 requires at least one TestDevices value other than PC_TEST_GUI.
            // Without one, these lines throw.
            cbRdDest.SelectedIndex = 0;
            cbWrDest.SelectedIndex = 0;
        }

        /// <summary>
        /// Gets the static reference to this form
        /// </summary>
        /// <param name="owner">The owner (i.e. the form's parent form)</param>
        /// <returns>Returns the form</returns>
        public static TestForm GetChildInstance(Form owner)
        {
            // A new form is built only if none exists yet or the previous one was disposed by a
            // real close.
            if (m_TestForm == null || m_TestForm.IsDisposed)
            {
                // A form that was hidden instead of closed is returned as it is, with its loaded
                // DUTs and tree state kept.
                m_TestForm = new TestForm();
            }

            // The owner is set on every call, so the form always belongs to the form passed most
            // recently.
            m_TestForm.MdiParent = owner;
            return m_TestForm;
        }

        /// <summary>
        /// Handles the form closing event
        /// </summary>
        /// <param name="e">Cancel event args</param>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (MdiParent != null)
            {
                // Inside an MDI parent, a user close only hides the form. The instance then stays
                // alive for GetChildInstance until the parent signals through
                // SetParentClosingEvent that it is closing.
                if (!ParentClosingEvent)
                {
                    e.Cancel = true;
                    Visible = false;
                    return;
                }
                else
                {
                    // DutsSave rebuilds testPaths before the settings are saved, so the saved
                    // paths match the DUTs that are loaded at close.
                    DutsSave();
                    Properties.Settings.Default.Save();
                    base.OnClosing(e);
                    this.Dispose();
                }
            }
            else
            {
                // Without an MDI parent the DUT files are not rewritten here. testPaths is saved
                // as DutAdd, DutSave and DutRemove left it.
                Properties.Settings.Default.Save();
                base.OnClosing(e);
                this.Dispose();
            }
        }

        /// <summary>
        /// Sets the flag indicating the if the parent is closing
        /// </summary>
        /// <param name="parentClosing">Is the parent form closing?</param>
        public static void SetParentClosingEvent(bool parentClosing)
        {
            // A static flag shared by every instance. The parent has to set it before closing, or
            // OnClosing cancels the close and only hides this form.
            ParentClosingEvent = parentClosing;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The designer's components container owns the timers and context menus, so disposing
            // it stops the timers.
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }

        private void logRequest_Event(object sender, EventArgs e)
        {
            // The log message travels in sender rather than in EventArgs. The cast throws if a
            // reader raises this event with any other type.
            myLog.Write((LogMsg)sender);
        }

        private void termRequest_Event(object sender, EventArgs e)
        {
            // Only queues the text. The timeTerm timer writes it into the terminal box later.
            myTermData.Enqueue((string)sender);
        }

        private void reportRequest_Event(object sender, EventArgs e)
        {
            // The item is written to the report only when ReportWrite next drains the queue,
            // either on a status tick or during ReportClose.
            myReportData.Enqueue((TestOperator)sender);
        }

        /// <summary>
        /// Test readers send through this handler, so they always use whatever ProtocolRequester
        /// the Protocol setter last installed.
        /// </summary>
        private object ProtHandler_SendEvent(object sender, TargetEventArgs e)
        {
            // Whatever RequestToSend returns is passed back to the reader as the result of its
            // send.
            return myProtHandler.RequestToSend(e);
        }
		#endregion

        #region Public Methods and Properties
        /// <summary>
        /// Queues a response message received from a target
        /// </summary>
        /// <param name="msg">The received message</param>
        public void AddResponse(TargetEventArgs msg)
        {
            try
            {
                // Only queues the message. Matching and delivery to the active script happen in
                // timeCanRx_Tick, and any exception from Enqueue is swallowed without a report.
                myRxMessages.Enqueue(msg);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Log write event
        /// </summary>
        public event LogRequestor.LogEventHandler LogHandler
        {
            add
            {
                // Subscriptions are forwarded straight to myLog, so a subscriber receives every
                // message written through it, including those from test readers and DutReaders.
                myLog.WriteEvent += value;
            }
            remove
            {
                myLog.WriteEvent -= value;
            }
        }

        /// <summary>
        /// Gets or sets the protocol handler
        /// </summary>
        public ProtocolRequester Protocol
        {
            get
            {
                return myProtHandler;
            }
            set
            {
                // bRead_Click, bWrite_Click and ProtHandler_SendEvent all read the field at the
                // time of use, so a new requester takes effect on their next send.
                myProtHandler = value;
            }
        }

        /// <summary>
        /// Gets whether tests are in progress
        /// </summary>
        public bool InProgress
        {
            get
            {
                // True from a successful TestsStart until TestsDone.
                return testsInProgress;
            }
        }

        /// <summary>
        /// Gets or sets the test directory
        /// </summary>
        public string TestDirectory
        {
            get
            {
                // AddFile opens its dialog in this folder and moves it to the folder of each file
                // picked.
                return Properties.Settings.Default.testDir;
            }
            set
            {
                Properties.Settings.Default.testDir = value;
            }
        }

        /// <summary>
        /// Gets or sets the report directory
        /// </summary>
        public string ReportDirectory
        {
            get
            {
                // ReportOpen writes each new report into this folder before ReportClose offers to
                // move it.
                return Properties.Settings.Default.reportDir;
            }
            set
            {
                Properties.Settings.Default.reportDir = value;
            }
        }

        /// <summary>
        /// Gets or sets the DUT file paths
        /// </summary>
        public StringCollection TestPaths
        {
            get
            {
                // Read by DutLoad at start-up. DutSave adds to it, DutRemove removes from it and
                // DutsSave rebuilds it.
                return Properties.Settings.Default.testPaths;
            }
            set
            {
                Properties.Settings.Default.testPaths = value;
            }
        }
        #endregion

		#region Test Methods
        private TestReader GetNewTestReader(string fileName)
        {
            // Each reader sends through ProtHandler_SendEvent rather than holding a requester of
            // its own.
            TestReader reader = new TestReader(fileName, new ProtocolEventHandler(ProtHandler_SendEvent));

            // Attaching these handlers routes the reader's log, terminal and report output into
            // this form's log requestor and queues.
            reader.LogHandler += new LogRequestor.LogEventHandler(logRequest_Event);
            reader.TermHandler += new TermRequestor.EventHandler(termRequest_Event);
            reader.ReportHandler += new ReportRequestor.EventHandler(reportRequest_Event);

            return reader;
        }

        /// <summary>
        /// Returns 0 when the test is added, 1 when the file has no test name, 3 when no DUT was
        /// chosen and 4 when the DUT already holds this exact path. Paths are compared as exact
        /// strings. With no node the user picks a DUT. A DUT node or a test node resolves to that
        /// DUT.
        /// </summary>
        private int TestAdd(TreeNode node, string fileName)
        {
            int ret = 0;
            // This reader is built only to read the test name from the file. What gets stored on
            // the DUT is the TestOpFile made below.
            TestReader tmp = GetNewTestReader(fileName);
            if (tmp.TestName == null)
            {
                string msg = "No test name found in file: " + System.Environment.NewLine + fileName +
                    System.Environment.NewLine + "Test not loaded.";
                MessageBox.Show(msg, "Test Script Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return 1;
            }

            int dutIdx = -1;
            if (node == null)
            {
                FileInfo info = new FileInfo(fileName);
                dutIdx = GetUsersDutChoice("Choose DUT to add test " + info.Name + " to:");
            }
            else
            {
                if (node.Parent == null)
                {
                    dutIdx = FindDutIndex(node.Text);
                }
                else
                {
                    dutIdx = FindDutIndex(node.Parent.Text);
                }
            }

            if (dutIdx == -1)
            {
                return 3;
            }

            // Duplicates are found by file path, not by test name. Two different files with the
            // same test name can both be added, and then TestsStart runs only the first of them
            // while TestRemove removes the last.
            for (int i = 0; i < myDuts[dutIdx].TestScripts.Count; i++)
            {
                if (fileName == myDuts[dutIdx].TestScripts[i].FilePath)
                {
                    return 4;
                }
            }

            // The operator arguments are the FILE type description, the test name, the script path
            // and the DUT's file name. The cast to TestOpFile throws if CreateOp yields some other
            // operator type.
            string[] args = new string[] { OperatorTypes.FILE.ToDescription(), tmp.TestName, fileName, myDuts[dutIdx].FileName };
            TestOperator test;
            TestOperator.CreateOp(args, out test);
            myDuts[dutIdx].TestScripts.Add((TestOpFile)test);
            // The DUT file is saved immediately, and the new test node is added under every root
            // node that has this DUT's name.
            myDuts[dutIdx].Save();

            foreach (TreeNode n in tvTests.Nodes)
            {
                if (n.Text == myDuts[dutIdx].DutName)
                {
                    n.Nodes.Add(tmp.TestName);
                }
            }

            return ret;
        }

        /// <summary>
        /// For a test node, only the last script with that name is removed. Removing the tree node
        /// is left to the caller.
        /// </summary>
        private void TestRemove(TreeNode node)
        {
            if (node.Parent == null) // It's a DUT node
            {
                // DutRemove updates only the data. The tree node is removed by the caller, as for
                // test nodes.
                DutRemove(node.Text);
            }
            else // It's a test node
            {
                int dutIdx = FindDutIndex(node.Parent.Text);
                if (dutIdx == -1)
                    return;

                for (int i = myDuts[dutIdx].TestScripts.Count - 1; i >= 0; i--)
                {
                    if (node.Text == myDuts[dutIdx].TestScripts[i].Name)
                    {
                        myDuts[dutIdx].TestScripts.RemoveAt(i);
                        break;
                    }
                }

                // The DUT file is saved even when no script with that name was found.
                myDuts[dutIdx].Save();
            }
        }

        /// <summary>
        /// Validates and builds the run list. A user name is required. Each checked DUT needs a
        /// serial number and at least one piece of equipment, or it is unchecked and skipped. Each
        /// equipment serial is asked for again, and cancelling keeps the old value.
        /// </summary>
        private void TestsStart()
        {
            string message = null;
            // chheck for missing data
            if (txtUser.Text.Length == 0)
            {
                message = "Must enter a User Name";
            }

            if (message != null)
            {
                MessageBox.Show(message, "Missing data", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Results from the previous run are cleared first. TestsDone decides fail by looking
            // for red nodes, and a stale red node would otherwise fail a DUT.
            foreach (TreeNode n in tvTests.Nodes)
            {
                n.BackColor = tvTests.BackColor;
                foreach (TreeNode tn in n.Nodes)
                {
                    tn.BackColor = tvTests.BackColor;
                }
            }

            testScripts = new List<TestReader>();
            for (int i = 0; i < tvTests.Nodes.Count; i++)
            {
                // A root node whose text matches no loaded DUT is skipped without a message.
                int dut = FindDutIndex(tvTests.Nodes[i].Text);
                if (dut == -1)
                    continue;

                tvTests.Nodes[i].BackColor = tvTests.BackColor;
                if (tvTests.Nodes[i].Checked)
                {
                    // Unchecking a DUT that has no serial or no equipment drops only the DUT node.
                    // Its test nodes stay checked but are never reached.
                    if (myDuts[dut].SerialNumber == null || myDuts[dut].SerialNumber.Length == 0)
                    {
                        MessageBox.Show(myDuts[dut].DutName + " missing serial number." +
                            Environment.NewLine + "Test(s) will not be run.",
                            "DUT Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        tvTests.Nodes[i].Checked = false;
                        continue;
                    }

                    if (myDuts[dut].Equipment.Count == 0)
                    {
                        MessageBox.Show(myDuts[dut].DutName + " missing Test Equipment." +
                            Environment.NewLine + "Test(s) will not be run.",
                            "DUT Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        tvTests.Nodes[i].Checked = false;
                        continue;
                    }

                    foreach (TestOpEquipment tme in myDuts[dut].Equipment)
                    {
                        string serial = tme.SerialNumber;
                        // The box is pre-filled with the current serial. OK writes the new serial
                        // into the DUT's own equipment entry, and that list is what ReportOpen
                        // passes to the report. The DUT file is not saved here.
                        if (InputBox.Show(myDuts[dut].DutName + " Test Equipment", "Enter serial number for " + tme.PartNumber + ":", tme.SerialNumber, ref serial) == DialogResult.OK)
                        {
                            tme.SerialNumber = serial;
                        }
                    }

                    TreeNode n = tvTests.Nodes[i];
                    // Checked test nodes are matched to scripts by name, and the first match wins.
                    // Each script is re-read from its file on every run. A file with no test name
                    // is skipped without a message.
                    foreach (TreeNode tmpNode in n.Nodes)
                    {
                        tmpNode.BackColor = tvTests.BackColor;
                        if (tmpNode.Checked)
                        {
                            string test;
                            // Only the first script whose name matches is used, so a second script
                            // with the same name under one DUT is never run.
                            foreach (TestOpFile to in myDuts[dut].TestScripts)
                            {
                                if (tmpNode.Text == to.Name)
                                {
                                    test = to.FilePath;
                                    TestReader testFile = GetNewTestReader(test);
                                    if (testFile.TestName == null)
                                    {
                                        break;
                                    }

                                    // PaintTvStatus finds the tree node again by NodeName and
                                    // TargetName, and TestRun groups reports by TargetName.
                                    testFile.NodeName = to.Name;
                                    testFile.Enabled = true;
                                    testFile.TargetName = n.Text;
                                    testScripts.Add(testFile);
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            if (testScripts.Count == 0)
            {
                MessageBox.Show("No tests selected. No Tests run.", "Test Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Loops always restart from zero, and testLoopCounts keeps the last value parsed from
            // txtLoops.
            testLoopsCompleted = 0;
            // After this the button label no longer contains "start", so the next click goes to
            // TestsStop.
            bTests.Text = "Stop Tests";
            prgBar.Visible = true;
            // The poll timer starts before the first script, and TestStatus then drives each
            // following script from its ticks.
            timeTestStatus.Start();
            testsInProgress = true;

            TestRun(0);
        }

        private void TestRun(int id)
        {
            // A negative index starts nothing.
            if (id < 0)
                return;

            // A report covers one DUT. A new one opens on the first script and each time
            // TargetName changes. This relies on testScripts keeping all scripts of one DUT
            // together, which TestsStart does by following tree order.
            if (id == 0 || testScripts[id].TargetName != testScripts[id - 1].TargetName)
            {
                myTermData.Enqueue("Starting " + testScripts[id].TargetName + " tests...");
                if (id > 0)
                {
                    bool testFailed = true;
                    // The closing report's pass or fail comes only from the status of the previous
                    // script, which is the last script of that DUT.
                    if (testScripts[id - 1].Status == TestReader.TestStatusTypes.PASS)
                    {
                        testFailed = false;
                    }

                    ReportClose(testFailed);
                }
                // If the DUT name cannot be found, ReportOpen gets -1 and returns at once.
                // myReport then stays null and report items for this DUT are dropped.
                ReportOpen(FindDutIndex(testScripts[id].TargetName));
            }

            prgBar.Value = 0;
            // From here on, timeTestStatus_Tick polls this script and timeCanRx_Tick passes
            // replies to it.
            activeTestIndex = id;
            // If a script fails to start, the whole run ends here, not just this script.
            if (testScripts[id].StartTest() != TestReader.Errors.NONE)
            {
                // The script is stopped and painted with its status, and TestsDone then closes the
                // run and its report.
                testScripts[id].StopTest();
                PaintTvStatus(id);
                TestsDone();
            }
        }

        /// <summary>
        /// Polled from timeTestStatus. A progress of 100 or more means the script has finished.
        /// Negative progress is never written to the bar.
        /// </summary>
        private void TestStatus(int id)
        {
            // A script's progress runs towards 100, and at 100 or more the script counts as done.
            int progress = testScripts[id].Progress;

            if (progress >= 0)
            {
                prgBar.Value = progress;
            }

            if (progress >= 100)
            {
                // The result is painted before any branch below, so even an aborted script shows
                // its colour.
                PaintTvStatus(id);

                // An aborted script ends the whole run, including any remaining loops.
                if (testScripts[id].Status == TestReader.TestStatusTypes.ABORTED)
                {
                    TestsDone();
                    return;
                }

                if (id + 1 >= testScripts.Count)
                {
                    // testLoopsCompleted counts loops that have already finished. With
                    // testLoopCounts = 3 the run restarts after loops 0 and 1 and ends after loop
                    // 2, so 3 passes in total. testLoopCounts stays 0 until txtLoops is edited,
                    // because its handler is attached after the designer sets "1". A value of 0
                    // still gives one pass, since 0 >= -1.
                    if (testLoopsCompleted >= testLoopCounts - 1)
                    {
                        TestsDone();
                        return;
                    }

                    // Only the status of the last script of the pass decides whether the pass's
                    // final report is closed as failed.
                    bool testsFailed = true;
                    if (testScripts[id].Status == TestReader.TestStatusTypes.PASS)
                    {
                        testsFailed = false;
                    }

                    // The poll timer is stopped around ReportClose so its dialogs cannot let a
                    // tick re-enter TestStatus.
                    timeTestStatus.Stop();
                    ReportClose(testsFailed);
                    timeTestStatus.Start();
                    // Counted after the report is closed, so the loop test above sees finished
                    // passes only.
                    testLoopsCompleted++;

                    // Restarting at index 0 makes TestRun open a fresh report for the next loop.
                    TestRun(0);
                }
                else
                {
                    // The next script in the list runs. TestRun opens a new report if that script
                    // belongs to another DUT.
                    TestRun(id + 1);
                }
            }
        }

        /// <summary>
        /// Paints only the first test node matching both TargetName and NodeName. Any status other
        /// than PASS is painted red. Setting i to the node count also ends the outer loop.
        /// </summary>
        private void PaintTvStatus(int id)
        {
            // Finds the DUT root node by TargetName, then the test node under it by NodeName.
            for (int i = 0; i < tvTests.Nodes.Count; i++)
            {
                if (testScripts[id].TargetName == tvTests.Nodes[i].Text)
                {
                    for (int j = 0; j < tvTests.Nodes[i].Nodes.Count; j++)
                    {
                        if (testScripts[id].NodeName == tvTests.Nodes[i].Nodes[j].Text)
                        {
                            if (testScripts[id].Status == TestReader.TestStatusTypes.PASS)
                            {
                                tvTests.Nodes[i].Nodes[j].BackColor = Color.LightGreen;
                            }
                            else
                            {
                                tvTests.Nodes[i].Nodes[j].BackColor = Color.Red;
                            }
                            i = tvTests.Nodes.Count;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ends a run. Each DUT node with a script in the run is painted red if any of its test
        /// nodes is red, otherwise green. The colour of the last such DUT decides whether the final
        /// report is closed as failed. Check marks changed during the run do not count.
        /// </summary>
        private void TestsDone()
        {
            // Run state is reset before the report is closed, so the ticks that fire during
            // ReportClose's dialogs find nothing to poll.
            timeTestStatus.Stop();
            testsInProgress = false;
            activeTestIndex = -1;
            prgBar.Visible = false;
            bTests.Text = "Start Tests";

            // After the loop this holds the last tree node, in tree order, that had a script in
            // the run.
            int lastNodeIdx = -1;
            for (int i = 0; i < tvTests.Nodes.Count; i++)
            {
                // A DUT node that had no script in this run keeps the colour it was given when the
                // run started.
                if (testScripts.Any(t => t.TargetName == tvTests.Nodes[i].Text))
                {
                    lastNodeIdx = i;
                    Color col = Color.LightGreen;
                    foreach (TreeNode tmpNode in tvTests.Nodes[i].Nodes)
                    {
                        if (tmpNode.BackColor == Color.Red)
                        {
                            col = Color.Red;
                            break;
                        }
                    }
                    tvTests.Nodes[i].BackColor = col;
                }
            }

            if (tvTests.Nodes[lastNodeIdx].BackColor == Color.Red)
            {
                ReportClose(true);
            }
            else
            {
                ReportClose(false);
            }

            // Printed by the next timeTerm tick, after any dialogs from ReportClose have closed.
            myTermData.Enqueue("All Tests completed.");
        }

        private void TestsStop()
        {
            bTests.Text = "Stopping Tests...";
            if (activeTestIndex >= 0)
            {
                // Only a stop request. The script's final progress and status are picked up on a
                // later status tick.
                testScripts[activeTestIndex].StopTest();
            }
            // Keeps the status poll running after the stop request, so TestStatus can pick up the
            // stopped script's final state and finish the run.
            timeTestStatus.Enabled = true;
        }

        private void tvTests_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // Right-click selects the node under the pointer, so Remove and Run act on that
                // node. A click on empty space leaves no node selected.
                tvTests.SelectedNode = tvTests.GetNodeAt(e.X, e.Y);
                if (tvTests.SelectedNode != null)
                {
                    // Remove and Run are shown only when a node was hit. Add and the select
                    // entries stay visible either way.
                    cxRemove.Visible = true;
                    cxRun.Visible = true;
                }
                else
                {
                    cxRemove.Visible = false;
                    cxRun.Visible = false;
                }

                // The context menu is blocked during a run, so the tree and its scripts cannot
                // change under the running list.
                if (!testsInProgress)
                    cxTests.Show(tvTests, e.Location);
            }
        }

        private void tvTests_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // The tree cannot be changed by clicking while a run is active.
                if (testsInProgress)
                {
                    return;
                }

                tvTests.SelectedNode = tvTests.GetNodeAt(e.X, e.Y);
                if (tvTests.SelectedNode == null)
                {
                    return;
                }

                // Checking a DUT copies its state to all of its tests. Checking a test marks the
                // DUT checked if any of its tests are checked, and unchecked otherwise.
                if (tvTests.SelectedNode.Parent == null)
                {
                    for (int i = 0; i < tvTests.SelectedNode.Nodes.Count; i++)
                    {
                        tvTests.SelectedNode.Nodes[i].Checked = tvTests.SelectedNode.Checked;
                    }
                    // Clicking a DUT also switches the equipment panel to it. DutLoadEquip first
                    // commits the serial and the listed equipment of the DUT shown before.
                    DutLoadEquip(tvTests.SelectedNode.Text);
                }
                else
                {
                    int checkCount = 0;
                    foreach (TreeNode n in tvTests.SelectedNode.Parent.Nodes)
                    {
                        if (n.Checked)
                            checkCount++;
                    }

                    if (checkCount == 0)
                    {
                        tvTests.SelectedNode.Parent.Checked = false;
                    }
                    else
                    {
                        tvTests.SelectedNode.Parent.Checked = true;
                    }
                    DutLoadEquip(tvTests.SelectedNode.Parent.Text);
                }

                // Checking a node enables Start again after Select None disabled it.
                if (tvTests.SelectedNode.Checked)
                    bTests.Enabled = true;
            }
        }

        private void cxAdd_Click(object sender, EventArgs e)
        {
            // The node may be null. TestAdd then asks the user which DUT each picked test belongs
            // to.
            AddFile(tvTests.SelectedNode);
        }

        private void cxRemove_Click(object sender, EventArgs e)
        {
            // The Remove entry is shown only when a node was right-clicked, so a node is selected
            // here.
            if (tvTests.SelectedNode.Parent == null)
            {
                DutRemove(tvTests.SelectedNode.Text);
            }
            else
            {
                TestRemove(tvTests.SelectedNode);
            }
            // Both branches only update the data, so the tree node is removed here.
            tvTests.SelectedNode.Remove();
        }

        private void cxRun_Click(object sender, EventArgs e)
        {
            // All checks are cleared, so that TestsStart runs only the clicked DUT or test.
            for (int i = 0; i < tvTests.Nodes.Count; i++)
            {
                tvTests.Nodes[i].Checked = false;
                for (int j = 0; j < tvTests.Nodes[i].Nodes.Count; j++)
                {
                    tvTests.Nodes[i].Nodes[j].Checked = false;
                }
            }

            tvTests.SelectedNode.Checked = true;

            if (tvTests.SelectedNode.Parent == null)
            {
                for (int i = 0; i < tvTests.SelectedNode.Nodes.Count; i++)
                {
                    tvTests.SelectedNode.Nodes[i].Checked = true;
                    // Logged as "DUT\test" for each test that is about to run.
                    string log = tvTests.SelectedNode.Text + "\\" + tvTests.SelectedNode.Nodes[i].Text;
                    myLog.Write(new LogMsg(DebugLogLevel.LOGGER_INFORM, "Run Selected Test: " + log));
                }
            }
            else
            {
                // TestsStart runs only the tests of checked DUTs.
                tvTests.SelectedNode.Parent.Checked = true;
                string log = tvTests.SelectedNode.Parent.Text + "\\" + tvTests.SelectedNode.Text;
                myLog.Write(new LogMsg(DebugLogLevel.LOGGER_INFORM, "Run Selected Test: " + log));
            }
            // This goes through the same checks as the Start button: user name, serial number and
            // equipment.
            TestsStart();
        }

        private void cxAll_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < tvTests.Nodes.Count; i++)
            {
                tvTests.Nodes[i].Checked = true;
                for (int j = 0; j < tvTests.Nodes[i].Nodes.Count; j++)
                {
                    tvTests.Nodes[i].Nodes[j].Checked = true;
                }
            }
            // Re-enables Start after Select None disabled it.
            bTests.Enabled = true;
        }

        private void cxNone_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < tvTests.Nodes.Count; i++)
            {
                tvTests.Nodes[i].Checked = false;
                for (int j = 0; j < tvTests.Nodes[i].Nodes.Count; j++)
                {
                    tvTests.Nodes[i].Nodes[j].Checked = false;
                }
            }
            // Start stays disabled until a node is checked again or Select All is used.
            bTests.Enabled = false;
        }

        private void AddFile(TreeNode node)
        {
            // Several files can be picked at once, and DUT and test files can be mixed in one
            // pick.
            dlgOpen.Title = "Add Test...";
            dlgOpen.FileName = "";
            dlgOpen.DefaultExt = "test";
            dlgOpen.CheckFileExists = true;
            dlgOpen.CheckPathExists = true;
            dlgOpen.Multiselect = true;

            // With no DUT loaded, the DUT filter comes first, since tests need a DUT to attach to.
            if (myDuts == null || myDuts.Count == 0)
            {
                dlgOpen.DefaultExt = "dut";
                dlgOpen.FilterIndex = 1;
                dlgOpen.Filter = "DUT (*.dut)|*.dut|Test (*.test)|*.test";
            }
            else
            {
                dlgOpen.Filter = "Test (*.test)|*.test|DUT (*.dut)|*.dut";
                dlgOpen.DefaultExt = "test";
                dlgOpen.FilterIndex = 0;
            }

            if (Properties.Settings.Default.testDir != null && Properties.Settings.Default.testDir.Length > 0)
            {
                dlgOpen.InitialDirectory = Properties.Settings.Default.testDir;
            }
            else
            {
                dlgOpen.InitialDirectory = Environment.CurrentDirectory;
            }

            dlgOpen.ShowDialog();

            // No file was chosen.
            if (dlgOpen.FileNames.Length == 0)
                return;

            FileInfo finfo;
            foreach (string name in dlgOpen.FileNames)
            {
                // If user cancels, the filename will be empty
                if (name.Length == 0)
                {
                    break;
                }

                finfo = new FileInfo(name);
                // The folder of each picked file becomes the next starting folder for the dialog.
                Properties.Settings.Default.testDir = finfo.DirectoryName;
                
                // File type is decided by extension, ignoring case. Any other extension is skipped
                // without a message.
                if (finfo.Extension.ToLower() == ".dut")
                {
                    // The path is recorded in testPaths only when the DUT loaded, so it is loaded
                    // again at next start-up.
                    if (0 == DutAdd(name))
                        DutSave(name);
                }
                else if (finfo.Extension.ToLower() == ".test")
                {
                    // TestAdd reports its own errors by message box, so its return code is not
                    // needed here.
                    TestAdd(node, name);
                }
            }
        }

        /// <summary>
        /// Returns 0 when the DUT is added, 2 when the file is not .dut and 3 when loading fails or
        /// a DUT with the same name is already loaded. The name comparison ignores case.
        /// </summary>
        private int DutAdd(string fileName)
        {
            int ret = 0;

            FileInfo finfo = new FileInfo(fileName);
            // Only .dut files are loaded. DutLoad treats the 2 like a missing file.
            if (finfo.Extension.ToLower() != ".dut")
                return 2;

            try
            {
                // The reader writes straight into this form's log requestor, so it needs no
                // handler of its own.
                DutReader dut = new DutReader(fileName, myLog);

                if (myDuts != null)
                {
                    foreach (DutReader d in myDuts)
                    {
                        // A duplicate is found by DutName, ignoring case. It throws into the catch
                        // below, so it is reported like a load failure and returns 3.
                        if (d.DutName.ToLower() == dut.DutName.ToLower())
                        {
                            throw new Exception("Device already loaded.");
                        }
                    }
                }
                myDuts.Add(dut);

                // The DUT's node lists its scripts by name, in the order the DUT file holds them.
                TreeNode n = new TreeNode(dut.DutName);
                foreach (TestOpFile s in dut.TestScripts)
                {
                    n.Nodes.Add(s.Name);
                }
                tvTests.Nodes.Add(n);
            }
            catch (Exception e)
            {
                // Any failure from reading the file or building the node ends up here, and no node
                // is added.
                MessageBox.Show("Unable to add DUT file." + Environment.NewLine + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                ret = 3;
            }

            return ret;
        }

        /// <summary>
        /// Records a DUT path in testPaths unless it is already there. The comparison trims both
        /// sides but keeps case.
        /// </summary>
        private void DutSave(string fileName)
        {
            if (fileName == null || fileName.Length == 0)
                return;

            bool found = false;
            if (Properties.Settings.Default.testPaths != null)
            {
                // An entry with different case counts as a different path, so it is added again.
                foreach (string fName in Properties.Settings.Default.testPaths)
                {
                    if (fileName.Trim() == fName.Trim())
                    {
                        found = true;
                        break;
                    }
                }
            }
            else
            {
                // With no list yet, an empty one is created so the path can be added.
                Properties.Settings.Default.testPaths = new StringCollection();
            }

            if (found == false)
            {
                // The path is stored trimmed.
                Properties.Settings.Default.testPaths.Add(fileName.Trim());
            }
        }

        private void DutLoad()
        {
            // Clears everything loaded before, so DutLoad can rebuild both the list and the tree
            // from the settings.
            testScripts = new List<TestReader>();
            myDuts = new List<DutReader>();
            activeTestIndex = -1;
            tvTests.Nodes.Clear();

            // With no saved paths the form starts with an empty tree.
            if (Properties.Settings.Default.testPaths == null)
            {
                return;
            }

            int ret;
            Queue<string> remove = new Queue<string>();
            // Empty entries give 0 and are kept. Missing, unreadable or duplicate files give 2 or
            // more and are dropped from the settings. Removal waits until after the loop because
            // the collection cannot change during foreach.
            foreach (string s in Properties.Settings.Default.testPaths)
            {
                ret = 0;
                if (s.Trim().Length > 0)
                {
                    if (File.Exists(s.Trim()))
                    {
                        // The trimmed path is passed to DutAdd, but the untrimmed entry s is the
                        // one queued for removal below.
                        ret = DutAdd(s.Trim());
                    }
                    else
                    {
                        ret = 2;
                    }
                }

                if (ret >= 2)
                {
                    remove.Enqueue(s);
                }
            }

            while (remove.Count > 0)
            {
                // StringCollection.Remove takes out the first entry equal to the string. Duplicate
                // entries are each queued, so all of them go.
                Properties.Settings.Default.testPaths.Remove(remove.Dequeue());
            }
        }

        /// <summary>
        /// Removes the DUT by exact name and drops its path from testPaths. If it was the DUT shown
        /// in the equipment panel, the panel is cleared.
        /// </summary>
        private void DutRemove(string dutName)
        {
            for (int i = myDuts.Count - 1; i >= 0; i--)
            {
                // The match is exact and case-sensitive, and only the last DUT with that name in
                // myDuts is removed.
                if (dutName == myDuts[i].DutName)
                {
                    // Only the first settings entry equal to the DUT's file name is removed. The
                    // comparison is exact, so a path stored with other case or spacing stays.
                    for (int j = Properties.Settings.Default.testPaths.Count - 1; j >= 0; j--)
                    {
                        if (myDuts[i].FileName == Properties.Settings.Default.testPaths[j])
                        {
                            Properties.Settings.Default.testPaths.RemoveAt(j);
                            break;
                        }
                    }

                    // A DUT listed above the one shown moves the shown one up by one.
                    if (i == selectedDut)
                    {
                        lbEquip.Items.Clear();
                        txtSn.Clear();
                        selectedDut = -1;
                    }
                    else if (i < selectedDut)
                    {
                        selectedDut--;
                    }

                    // Removed after selectedDut is adjusted, because the adjustment compares
                    // against the old index i.
                    myDuts.RemoveAt(i);
                    break;
                }
            }
        }

        /// <summary>
        /// Rewrites every loaded DUT file and rebuilds testPaths in myDuts order, replacing what
        /// was there.
        /// </summary>
        public void DutsSave()
        {
            if (Properties.Settings.Default.testPaths != null)
            {
                // Cleared rather than replaced, so paths of DUTs that are no longer loaded are
                // dropped.
                Properties.Settings.Default.testPaths.Clear();
            }
            else
            {
                Properties.Settings.Default.testPaths = new StringCollection();
            }

            foreach (DutReader dut in myDuts)
            {
                // Every DUT file is written, whether or not it changed.
                dut.Save();
                Properties.Settings.Default.testPaths.Add(dut.FileName);
            }
        }

        /// <summary>
        /// Exact, case-sensitive name match. Returns -1 when nothing matches.
        /// </summary>
        private int FindDutIndex(string dutName)
        {
            int dutIndex;
            // If nothing matches, the loop ends with dutIndex equal to the count, which gives -1
            // below.
            for (dutIndex = 0; dutIndex < myDuts.Count; dutIndex++)
            {
                if (dutName == myDuts[dutIndex].DutName)
                {
                    break;
                }
            }

            if (dutIndex < myDuts.Count)
            {
                return dutIndex;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Before switching, the serial from txtSn and any listed equipment whose part number the
        /// previous DUT lacks are committed to that DUT. The list then shows the new DUT. List
        /// entries use the form "part # serial", so part and serial numbers must not contain '#'.
        /// </summary>
        private void DutLoadEquip(string dutName)
        {
            for (int i = 0; i < myDuts.Count; i++)
            {
                if (dutName == myDuts[i].DutName)
                {
                    if (selectedDut >= 0)
                    {
                        // The serial of the DUT shown until now is committed from the text box
                        // before the panel switches.
                        myDuts[selectedDut].SerialNumber = txtSn.Text.Trim();

                        for (int j = 0; j < lbEquip.Items.Count; j++)
                        {
                            // For example "PN100 # 42" splits into part "PN100" and serial "42".
                            // An entry with no '#' makes index 1 throw.
                            string pn = lbEquip.Items[j].ToString().Split('#')[0].Trim();
                            string sn = lbEquip.Items[j].ToString().Split('#')[1].Trim();
                            bool exists = false;
                            // A list entry counts as present when its part number matches,
                            // whatever its serial. An entry for a part the DUT already has is
                            // never added a second time here.
                            for (int k = 0; k < myDuts[selectedDut].Equipment.Count; k++)
                            {
                                if (pn == myDuts[selectedDut].Equipment[k].PartNumber)
                                {
                                    exists = true;
                                    break;
                                }
                            }

                            if (!exists)
                            {
                                // The equipment arguments are null, then the part number, then the
                                // serial, the same layout EquipAdd uses.
                                myDuts[selectedDut].Equipment.Add(new TestOpEquipment(new string[] { null, pn, sn }));
                            }
                        }
                    }
                    else
                    {
                        // With no DUT shown yet, whatever is in txtSn is copied into the newly
                        // chosen DUT.
                        myDuts[i].SerialNumber = txtSn.Text.Trim();
                    }

                    // selectedDut is changed before txtSn.Text is set below. The TextChanged event
                    // raised there then writes the trimmed serial back into the new DUT, not the
                    // old one.
                    selectedDut = i;

                    // The list is rebuilt from the new DUT's equipment in the "part # serial"
                    // form.
                    lbEquip.Items.Clear();
                    foreach (TestOpEquipment e in myDuts[selectedDut].Equipment)
                    {
                        lbEquip.Items.Add(e.PartNumber + " # " + e.SerialNumber);
                    }

                    txtSn.Text = myDuts[selectedDut].SerialNumber;
                }
            }
        }

        /// <summary>
        /// InputBox leaves the text null when cancelled, and that returns -1. On success the new
        /// DUT file is saved, its path recorded in testPaths and its index returned. The new tree
        /// node has no tests.
        /// </summary>
        private int DutCreate()
        {
            string newDut = null;
            // The box starts with "00000". Cancel leaves the name null and nothing is created.
            InputBox.Show("New DUT", "Specify DUT name: ", "00000", ref newDut);
            if (newDut == null)
                return -1;

            string procName = null;
            InputBox.Show("New DUT", "Specify Procedure name: ", "00000", ref procName);
            if (procName == null)
                return -1;

            dlgSave.Title = "Save DUT...";
            dlgSave.Filter = "DUT (*.dut)|*.dut";
            // The save dialog suggests the DUT name as the file name.
            dlgSave.FileName = newDut + ".dut";
            dlgSave.DefaultExt = "dut";
            dlgSave.FilterIndex = 0;
            dlgSave.CheckFileExists = false;
            dlgSave.CheckPathExists = true;
            DialogResult result = dlgSave.ShowDialog();

            // Cancel, or an empty file name, ends here before any file is written.
            if (result == DialogResult.Cancel || dlgSave.FileName.Length == 0)
                return -1;

            // The new DUT is built from its name, procedure and chosen path, then written to disk
            // at once, so it exists before its path is recorded.
            DutReader newDutFile = new DutReader(newDut, procName, dlgSave.FileName);
            newDutFile.Save();
            DutSave(dlgSave.FileName);

            myDuts.Add(newDutFile);
            // The node is found later by name through FindDutIndex, which returns the first match.
            // A new DUT named like an older one is therefore reached through the older DUT's
            // index.
            tvTests.Nodes.Add(newDut);
            return myDuts.Count - 1;
        }
		#endregion


		#region Report methods
        private void ReportOpen(int dutIndex)
        {
            // An index out of range, such as the -1 FindDutIndex returns, leaves myReport as it
            // was and writes no report.
            if (dutIndex < 0 || dutIndex >= myDuts.Count)
                return;

            try
            {
                // A new queue is created for every report, so items queued before the report
                // opened are dropped.
                myReportData = new Queue<TestOperator>();
                // The file name is the DUT serial plus the time stamp, written into reportDir, for
                // example "SN123_05032024_090703.pdf".
                string fileName = myDuts[dutIndex].SerialNumber + "_" + GetTimeStamp() + ".pdf";
                // The report first goes to reportDir. ReportClose may move it afterwards.
                fileName = Properties.Settings.Default.reportDir + "\\" + fileName;
                ReportWriter.TestData testData = new ReportWriter.TestData();
                testData.dutPartNumber = myDuts[dutIndex].DutName;
                testData.dutSerialNumber = myDuts[dutIndex].SerialNumber;
                testData.procedureName = myDuts[dutIndex].ProcedureNumber;
                testData.testerName = txtUser.Text.Trim();
                testData.testEquipment = myDuts[dutIndex].Equipment;
                testData.paths = new List<string>();
                // ToList makes a new list, so adding the executable's path below does not change
                // the DUT's own Paths.
                testData.paths = myDuts[dutIndex].Paths.ToList();

                // Location is the executable's plain path (CodeBase is a file URI, which is no
                // path); the Replace below leaves such a path as it is.
                myExecPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                myExecPath = myExecPath.Replace("file:\\", "");
                // The executable's folder is added last among the report paths. ReportClose
                // compares the chosen save folder with it.
                testData.paths.Add(myExecPath);

                string title = testData.procedureName + ": " + testData.dutPartNumber + "Final Test Report";

                // The report is created here, and its items are added later by ReportWrite.
                myReport = new ReportWriter(fileName, title, testData);
            }
            catch (Exception ex)
            {
                // myReport is not changed here, so it stays null after an earlier ReportClose and
                // report items for this DUT are dropped.
                string error = "Unable to open report: " + ex.Message;
                myLog.Write(new LogMsg(DebugLogLevel.LOGGER_INFORM, error));
                MessageBox.Show(error, "Report Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void ReportWrite()
        {
            // Drains the whole queue on each call. Operators that are not report items are
            // dropped.
            while (myReportData.Count > 0)
            {
                TestOperator tmp = myReportData.Dequeue();
                // With no open report (ReportOpen failed) the items are dropped.
                if (tmp.OpType == OperatorTypes.REPORT_ITEM && myReport != null)
                {
                    myReport.WriteResult((TestOpReportItem)tmp);
                }
            }
        }

        private void ReportClose(bool testFailed)
        {
            if (myReport != null)
            {
                // Setting reportInProgress blocks timeTestStatus_Tick for as long as the save or
                // view dialogs below are open.
                reportInProgress = true;
                // Queued report items are flushed before CloseReport, so nothing enqueued during
                // the last script is lost.
                ReportWrite();
                // The path is read before CloseReport, so it is still available for the move or
                // the view below.
                string filePath = myReport.FilePath;
                // A nonzero result from CloseReport is treated as a failed save. The move or view
                // below is still offered.
                if (myReport.CloseReport() != 0)
                {
                    MessageBox.Show("Unable to save report: " + filePath, "Report Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                if (!testFailed)
                {
                    string saveDir = null;
                    // The user picks a folder from the directories the report offers. Cancel
                    // leaves saveDir null and the report stays in reportDir.
                    DialogResult result = InputBox.Show("Save to...", "Choose directory to save report to:", myReport.SaveDirectories.ToArray(), ref saveDir);
                    // Picking the executable's own directory leaves the report where ReportOpen
                    // wrote it.
                    if (result == DialogResult.OK && saveDir != null && saveDir != myExecPath)
                    {
                        FileInfo info = new FileInfo(filePath);
                        string storeName = Path.Combine(saveDir, info.Name);
                        // This is a move done as copy then delete. It only happens when no file of
                        // that name already exists in the chosen directory, so an existing report
                        // there is never overwritten.
                        if (!File.Exists(storeName) && File.Exists(filePath))
                        {
                            try
                            {
                                File.Copy(filePath, storeName);
                                // The original is deleted only after the copy succeeded, because
                                // an exception in Copy skips the Delete.
                                File.Delete(filePath);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.Message, "File Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                    }
                }
                else
                {
                    DialogResult result = MessageBox.Show("Test FAILED. Would you like to view report?", "Test Failed", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (result == DialogResult.Yes)
                    {
                        if (filePath != null)
                        {
                            // Opens the report with the application associated with its file type.
                            Process.Start(filePath);
                        }
                        else
                        {
                            MessageBox.Show("Can not find file: " + filePath, "File Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
                // Closed, so a later ReportOpen that fails leaves no report rather than this one.
                myReport = null;
            }

            // Cleared even when there was no report to close, so the status ticks always resume.
            reportInProgress = false;
        }
		#endregion

        /// <summary>
        /// Gets the time stamp to use in the design file name
        /// </summary>
        /// <returns>A string containing the time stamp</returns>
        public string GetTimeStamp()
        {
            // Builds DDMMYYYY_HHMMSS with each field zero-padded to two digits. Day 5, month 3 and
            // 9:07:03 give "0503" + year + "_090703".
            DateTime now = DateTime.Now;
            string time;

            time = (now.Day.ToString().Length == 2) ? now.Day.ToString() : "0" + now.Day.ToString();
            time += (now.Month.ToString().Length == 2) ? now.Month.ToString() : "0" + now.Month.ToString();
            time += now.Year.ToString() + "_";
            time += (now.Hour.ToString().Length == 2) ? now.Hour.ToString() : "0" + now.Hour.ToString();
            time += (now.Minute.ToString().Length == 2) ? now.Minute.ToString() : "0" + now.Minute.ToString();
            time += (now.Second.ToString().Length == 2) ? now.Second.ToString() : "0" + now.Second.ToString();

            return time;
        }
		#region terminal methods

        private void cxTermClear_Click(object sender, EventArgs e)
        {
            // Clears only the display. Lines still queued in myTermData appear on the next tick.
            txtTerm.Clear();
        }

        private void txtTermWrite(string text)
        {
            // Each queued string becomes one line of the terminal box.
            txtTerm.AppendText(text + System.Environment.NewLine);
            // The box is scrolled to the end only while it does not have focus, so a user
            // selecting text in it is not moved away.
            if (!txtTerm.Focused)
            {
                txtTerm.SelectionStart = txtTerm.Text.Length;
                txtTerm.ScrollToCaret();
            }
        }
		#endregion

        /// <summary>
        /// Parses a register address or value typed by hand. Text after the first "x" or "h" is
        /// read as hex, otherwise as decimal, and anything unparseable gives 0. For example "0x1F"
        /// gives 31, "h10" gives 16 and "25" gives 25. Because only the text after the letter is
        /// read, "10h" gives 0.
        /// </summary>
        private int StringToInt(string text)
        {
            int ret = 0;
            // Lowercasing lets "0X1F" and "H10" be read the same way as "0x1f" and "h10".
            text = text.ToLower();

            // The "x" check runs before the "h" check, so any text containing an "x" is always
            // read as hex from that point on.
            if (text.Contains("x"))
            {
                text = text.Substring(text.IndexOf("x") + 1);
                // AllowHexSpecifier reads up to eight hex digits into an int, so "0xffffffff"
                // gives -1. Callers then clamp addresses to 0..65535.
                if (!int.TryParse(text, System.Globalization.NumberStyles.AllowHexSpecifier, null, out ret))
                {
                    ret = 0;
                }
            }
            else if (text.Contains("h"))
            {
                text = text.Substring(text.IndexOf("h") + 1);
                if (!int.TryParse(text, System.Globalization.NumberStyles.AllowHexSpecifier, null, out ret))
                {
                    ret = 0;
                }
            }
            else
            {
                // Plain decimal text may be negative, for example "-5" gives -5.
                if (!int.TryParse(text, out ret))
                {
                    ret = 0;
                }
            }

            return ret;
        }

        #region Event handlers

        /// <summary>
        /// Drains received target messages on the UI timer. The Debug read box is updated only when
        /// a message's target and address match the current read destination and address. Every
        /// message goes to the active script, whatever the Debug tab shows.
        /// </summary>
        private void timeCanRx_Tick(object sender, EventArgs e)
        {
            while (myRxMessages.Count > 0)
            {
                // Messages are handled in arrival order, all of them on each tick.
                TargetEventArgs msg = myRxMessages.Dequeue();

                foreach (TestDevices dev in Enum.GetValues(typeof(TestDevices)))
                {
                    // Devices are matched by description text, so the first enum value whose
                    // description equals the selected item is the one used.
                    if (cbRdDest.SelectedItem.ToString() == dev.ToDescription())
                    {
                        // The reply updates the box only if it comes from the device and address
                        // currently shown in the read panel.
                        if (msg.TargetId == (int)dev && msg.Address == (ushort)StringToInt(txtRdAddr.Text))
                        {
                            // The value is shown in hex, for example data 31 shows as "0x1F".
                            txtRdVal.Text = "0x" + msg.Data.ToString("X");
                        }
                        break;
                    }
                }

                if (activeTestIndex >= 0)
                {
                    // Every reply goes to the running script as device, address and data, whether
                    // or not it matched the Debug panel.
                    testScripts[activeTestIndex].StoreValue((TestDevices)msg.TargetId, msg.Address, msg.Data);
                }
                // Each reply is also logged with its device description, and with the address and
                // data in hex.
                string log = "RxTimer: Rx from " + ((TestDevices)msg.TargetId).ToDescription() + " address 0x" + msg.Address.ToString("X") + ": 0x" + msg.Data.ToString("X");
                myLog.Write(new LogMsg(DebugLogLevel.LOGGER_INFORM, log));
            }
        }

        /// <summary>
        /// Runs every 250 ms, but only while a run is active. While ReportClose shows its dialogs,
        /// the message loop keeps firing this tick. reportInProgress makes those ticks skip the
        /// status poll and ReportWrite, so the report is not written to or advanced while it is
        /// being closed.
        /// </summary>
        private void timeTestStatus_Tick(object sender, EventArgs e)
        {
            if (reportInProgress == false)
            {
                if (activeTestIndex >= 0)
                {
                    TestStatus(activeTestIndex);
                }

                // Runs on each tick even between scripts, so report items reach the open report
                // within one interval.
                ReportWrite();
            }
        }

        private void timeTerm_Tick(object sender, EventArgs e)
        {
            // Writes all waiting lines each tick, in the order they were queued.
            while (myTermData != null && myTermData.Count > 0)
            {
                txtTermWrite(myTermData.Dequeue());
            }
        }

        private void cxEquipAdd_Click(object sender, EventArgs e)
        {
            // EquipAdd returns null when cancelled, and then the list is left unchanged.
            string newEquip = EquipAdd(selectedDut);
            if (newEquip != null)
            {
                lbEquip.Items.Add(newEquip);
            }
        }

        private void cxEquipRemove_Click(object sender, EventArgs e)
        {
            // With an empty list there is nothing to remove.
            if (lbEquip.Items.Count == 0)
                return;

            DialogResult result = MessageBox.Show("Remove selected equipment?", "Remove Equipment", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (result == DialogResult.Yes)
            {
                // The selected entry's text is split back into part and serial. EquipRemove then
                // matches both fields against the shown DUT.
                string pn = lbEquip.Items[lbEquip.SelectedIndex].ToString().Split('#')[0].Trim();
                string sn = lbEquip.Items[lbEquip.SelectedIndex].ToString().Split('#')[1].Trim();

                // The data is updated first, then the list entry at the same selected index is
                // removed.
                EquipRemove(selectedDut, new TestOpEquipment(new string[] { null, pn, sn }));
                lbEquip.Items.RemoveAt(lbEquip.SelectedIndex);
            }
        }

        private void cxEquipEdit_Click(object sender, EventArgs e)
        {
            string pn = lbEquip.Items[lbEquip.SelectedIndex].ToString().Split('#')[0].Trim();
            string sn = lbEquip.Items[lbEquip.SelectedIndex].ToString().Split('#')[1].Trim();

            // EquipEdit returns the new "part # serial" text, or null when cancelled.
            string newSN = EquipEdit(selectedDut, pn, sn);

            if (newSN != null)
            {
                // Only the selected entry's text is replaced, although EquipEdit may have updated
                // several matching entries in the DUT.
                lbEquip.Items[lbEquip.SelectedIndex] = newSN;
            }
        }

        private void lbEquip_DoubleClick(object sender, EventArgs e)
        {
            // The point is taken from the pointer, as Mono raises DoubleClick with plain EventArgs.
            int index = lbEquip.IndexFromPoint(lbEquip.PointToClient(Control.MousePosition));
            // A double-click on empty space does nothing.
            if (index != ListBox.NoMatches)
            {
                lbEquip.SelectedIndex = index;
                cxEquipEdit_Click(sender, e);
            }
        }

        private void lbEquip_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // Right-click selects the entry under the pointer, so Edit and Remove act on it.
                lbEquip.SelectedIndex = lbEquip.IndexFromPoint(e.Location);

                if (lbEquip.SelectedIndex == ListBox.NoMatches)
                {
                    // Over empty space only Add is offered.
                    cxEquipEdit.Visible = false;
                    cxEquipSep.Visible = false;
                    cxEquipRemove.Visible = false;
                }
                else
                {
                    cxEquipEdit.Visible = true;
                    cxEquipSep.Visible = true;
                    cxEquipRemove.Visible = true;
                }

                cxEquip.Show(lbEquip, e.Location);
            }
        }

        private void mnuSetEquipAdd_Click(object sender, EventArgs e)
        {
            // The user may also pick "Create New...", which creates and returns a new DUT.
            int index = GetUsersDutChoice("Choose DUT to add Equipment to:");
            if (index != -1)
            {
                EquipAdd(index);
                // The panel is rebuilt only when the chosen DUT is the one shown. EquipAdd has
                // already saved the DUT file.
                if (index == selectedDut)
                {
                    lbEquip.Items.Clear();
                    foreach (TestOpEquipment e2 in myDuts[index].Equipment)
                    {
                        lbEquip.Items.Add(e2.PartNumber + " # " + e2.SerialNumber);
                    }
                }
            }
        }

        private void mnuSetEquipRem_Click(object sender, EventArgs e)
        {
            int index = GetUsersDutChoice("Choose DUT to Remove Equipment from:");
            if (index == -1)
                return;

            // The list is built in Equipment order, so the index of the chosen text is also its
            // Equipment index.
            string[] list = new string[myDuts[index].Equipment.Count];
            int i;
            for (i = 0; i < list.Length; i++)
            {
                list[i] = myDuts[index].Equipment[i].PartNumber + " # " + myDuts[index].Equipment[i].SerialNumber;
            }

            string toRemove = null;
            // Cancel leaves toRemove null and nothing is removed.
            InputBox.Show("Choose Equipment", "Pick equipment to remove:", list, ref toRemove);
            if (toRemove == null)
                return;

            // If two entries have the same text, the first is the one removed.
            for (int ii = 0; ii < list.Length; ii++)
            {
                if (list[ii] == toRemove)
                {
                    EquipRemove(index, myDuts[index].Equipment[ii]);
                    break;
                }
            }

            if (index == selectedDut)
            {
                lbEquip.Items.Clear();
                foreach (TestOpEquipment e2 in myDuts[index].Equipment)
                {
                    lbEquip.Items.Add(e2.PartNumber + " # " + e2.SerialNumber);
                }
            }
        }

        private void mnuSetEquipEdit_Click(object sender, EventArgs e)
        {
            int index = GetUsersDutChoice("Choose DUT to Edit Equipment for:");
            if (index == -1)
                return;

            // Built the same way as for removal, so the chosen text maps back to its Equipment
            // index.
            string[] list = new string[myDuts[index].Equipment.Count];
            int i;
            for (i = 0; i < list.Length; i++)
            {
                list[i] = myDuts[index].Equipment[i].PartNumber + " # " + myDuts[index].Equipment[i].SerialNumber;
            }

            string toEdit = null;
            InputBox.Show("Choose Equipment", "Pick equipment to edit:", list, ref toEdit);
            if (toEdit == null)
                return;

            for (int ii = 0; ii < list.Length; ii++)
            {
                if (list[ii] == toEdit)
                {
                    // EquipEdit changes every entry with this part and serial, not only the one
                    // picked.
                    EquipEdit(index, myDuts[index].Equipment[ii].PartNumber, myDuts[index].Equipment[ii].SerialNumber);
                    break;
                }
            }

            // The shown list is rebuilt so it matches the edited DUT.
            if (index == selectedDut)
            {
                lbEquip.Items.Clear();
                foreach (TestOpEquipment e2 in myDuts[index].Equipment)
                {
                    lbEquip.Items.Add(e2.PartNumber + " # " + e2.SerialNumber);
                }
            }
        }

        /// <summary>
        /// The last list entry is "Create New...". Choosing it always creates a DUT, even if a
        /// loaded DUT has the same name.
        /// </summary>
        private int GetUsersDutChoice(string message)
        {
            int index;
            // One slot more than the DUT count, for the "Create New..." entry.
            string[] list = new string[myDuts.Count + 1];
            int i;
            for (i = 0; i < myDuts.Count; i++)
            {
                list[i] = myDuts[i].DutName;
            }
            list[myDuts.Count] = "Create New...";

            string dutName = null;
            // Cancel leaves dutName null, and that gives -1.
            InputBox.Show("Select DUT", message, list, ref dutName);
            if (dutName == null)
                return -1;

            if (dutName == list[myDuts.Count])
            {
                index = DutCreate();
            }
            else
            {
                // A known name gives that DUT's index. A name no longer loaded gives -1.
                index = FindDutIndex(dutName);
            }

            return index;
        }

        /// <summary>
        /// Returns the "part # serial" display text even when the entry already exists or no DUT is
        /// selected. In that case cxEquipAdd still lists it, and DutLoadEquip commits it later. A
        /// duplicate means the same part and the same serial.
        /// </summary>
        private string EquipAdd(int dutIndex)
        {
            string ret = null;

            string pn = null;
            string sn = null;
            // Each box starts with a placeholder of zeros. Cancelling either box returns null and
            // adds nothing.
            InputBox.Show("Add Equipment", "Enter Equipment part number:", "000000", ref pn);
            if (pn == null)
                return ret;

            InputBox.Show("Add Equipment", "Enter Equipment serial number:", "0000", ref sn);
            if (sn == null)
                return ret;

            ret = pn + " # " + sn;
            // A negative index, as from cxEquipAdd when no DUT is shown, returns the text without
            // touching any DUT.
            if (dutIndex >= 0)
            {
                bool exists = false;
                foreach (TestOpEquipment e in myDuts[dutIndex].Equipment)
                {
                    if (e.PartNumber == pn && e.SerialNumber == sn)
                    {
                        exists = true;
                        break;
                    }
                }

                if (!exists)
                {
                    myDuts[dutIndex].Equipment.Add(new TestOpEquipment(new string[] { null, pn, sn }));
                    // The DUT file is saved as soon as the entry is added.
                    myDuts[dutIndex].Save();
                }
            }
            
            return ret;
        }

        /// <summary>
        /// Removes only the first entry matching both part and serial. The DUT file is saved even
        /// when nothing matched.
        /// </summary>
        private void EquipRemove(int dutIndex, TestOpEquipment equip)
        {
            // A negative index changes nothing and saves nothing.
            if (dutIndex >= 0)
            {
                for (int i = 0; i < myDuts[dutIndex].Equipment.Count; i++)
                {
                    if (equip.PartNumber == myDuts[dutIndex].Equipment[i].PartNumber && equip.SerialNumber == myDuts[dutIndex].Equipment[i].SerialNumber)
                    {
                        myDuts[dutIndex].Equipment.RemoveAt(i);
                        break;
                    }
                }

                myDuts[dutIndex].Save();
            }
        }

        /// <summary>
        /// An empty serial is treated like cancel. Every entry matching both part and old serial
        /// gets the new serial.
        /// </summary>
        private string EquipEdit(int dutIndex, string part, string oldSer)
        {
            string newSer = null;
            string ret = null;

            // The box starts with the old serial.
            InputBox.Show("Edit " + part, "Enter serial number: ", oldSer, ref newSer);
            if (newSer != null && newSer.Length > 0)
            {
                ret = part + " # " + newSer;
                if (dutIndex >= 0)
                {
                    for (int i = 0; i < myDuts[dutIndex].Equipment.Count; i++)
                    {
                        if (part == myDuts[dutIndex].Equipment[i].PartNumber && oldSer == myDuts[dutIndex].Equipment[i].SerialNumber)
                        {
                            myDuts[dutIndex].Equipment[i].SerialNumber = newSer;
                        }
                    }

                    // Saved once after all matching entries were changed.
                    myDuts[dutIndex].Save();
                }
            }

            // Null means cancelled or empty, and callers then leave their display as it was.
            return ret;
        }

        private void txtRdAddr_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter arrives as '\r', whose value equals Keys.Enter.
            Keys key = (Keys)e.KeyChar;
            if (key == Keys.Enter)
            {
                bRead_Click(sender, e);
            }
        }

        private void txtWrAddr_KeyPress(object sender, KeyPressEventArgs e)
        {
            Keys key = (Keys)e.KeyChar;
            // Enter in the address box starts a write, the same as the Write button.
            if (key == Keys.Enter)
            {
                bWrite_Click(sender, e);
            }
        }

        private void txtWrVal_KeyPress(object sender, KeyPressEventArgs e)
        {
            Keys key = (Keys)e.KeyChar;
            // Enter in the value box also starts a write.
            if (key == Keys.Enter)
            {
                bWrite_Click(sender, e);
            }
        }

        private void txtSn_TextChanged(object sender, EventArgs e)
        {
            // Serial edits are ignored during a run, so the DUT serial used for the report cannot
            // change mid-run.
            if (myDuts.Count > 0 && selectedDut >= 0 && testsInProgress == false)
            {
                // Runs on every keystroke, so the DUT always holds the trimmed text currently in
                // the box.
                myDuts[selectedDut].SerialNumber = txtSn.Text.Trim();
            }
        }

        /// <summary>
        /// Non-numeric input or values of 0 or less become 1, for example "abc" and "-5" both give
        /// "1". An empty box counts as 1 but stays empty, so a count can be typed into it. Writing
        /// the same text back does not raise TextChanged again.
        /// </summary>
        private void txtLoops_TextChanged(object sender, EventArgs e)
        {
            int loops = 0;
            if (!Int32.TryParse(txtLoops.Text.Trim(), out loops))
            {
                loops = 1;
            }

            if (loops <= 0)
            {
                loops = 1;
            }

            // Only non-empty text is rewritten with the normalised value, for example " 3 "
            // becomes "3".
            if (txtLoops.Text.Trim().Length > 0)
                txtLoops.Text = loops.ToString();
            // testLoopCounts changes at once, even during a run, and TestStatus reads it at the
            // end of each pass.
            testLoopCounts = loops;
        }

        private void bTests_Click(object sender, EventArgs e)
        {
            // The button label doubles as the run state. Only the idle label may contain "start",
            // and "Stopping Tests..." sends a second click to TestsStop again.
            if (bTests.Text.ToLower().Contains("start"))
            {
                TestsStart();
            }
            else
            {
                TestsStop();
            }
        }

        private void bRead_Click(object sender, EventArgs e)
        {
            // If no description matches the selected item, nothing is sent.
            TestDevices dest = 0;
            bool found = false;
            foreach (TestDevices dev in Enum.GetValues(typeof(TestDevices)))
            {
                if (cbRdDest.SelectedItem.ToString() == dev.ToDescription())
                {
                    found = true;
                    dest = dev;
                    break;
                }
            }

            if (!found)
                return;

            // The address is clamped to 0..65535 and shown back in decimal, so "0x1F" becomes
            // "31". timeCanRx_Tick parses the same box to match replies, so the rewritten text
            // still matches.
            int addr = StringToInt(txtRdAddr.Text);
            if (addr > ushort.MaxValue)
                addr = ushort.MaxValue;
            else if (addr < ushort.MinValue)
                addr = ushort.MinValue;
            txtRdAddr.Text = addr.ToString();

            // A read request carries data 0. The reply comes back through AddResponse and
            // timeCanRx_Tick, which fills the read value box.
            myProtHandler.RequestToSend(new TargetEventArgs(TargetEventArgs.EventTypes.READ_REQUEST, (int)dest, (ushort)addr, 0));
            // The terminal shows the address in decimal and the device by its description.
            myTermData.Enqueue("Read register " + addr.ToString() + " from " + dest.ToDescription());
        }

        private void bWrite_Click(object sender, EventArgs e)
        {
            TestDevices dest = 0;
            bool found = false;
            foreach (TestDevices dev in Enum.GetValues(typeof(TestDevices)))
            {
                if (cbWrDest.SelectedItem.ToString() == dev.ToDescription())
                {
                    found = true;
                    dest = dev;
                    break;
                }
            }

            if (!found)
                return;

            // The value is parsed like the address, so "0x1F" and "31" both give 31.
            int addr = StringToInt(txtWrAddr.Text);
            int data = StringToInt(txtWrVal.Text);
            if (addr > ushort.MaxValue)
                addr = ushort.MaxValue;
            else if (addr < ushort.MinValue)
                addr = ushort.MinValue;
            txtWrAddr.Text = addr.ToString();

            // Unlike the address, a value above 65535 is sent as 0 rather than clamped.
            if (data > ushort.MaxValue)
                data = 0;

            // The value is shown and logged as the parsed int, not as the value after the cast.
            myProtHandler.RequestToSend(new TargetEventArgs(TargetEventArgs.EventTypes.WRITE_REQUEST, (int)dest, (ushort)addr, (ushort)data));
            myTermData.Enqueue("Write data " + data.ToString() + " to register " + addr.ToString() + " to " + dest.ToDescription());
        }
        #endregion

        private void mnuFileExit_Click(object sender, EventArgs e)
        {
            // Ends the whole application, not only this form.
            Application.Exit();
        }

        private void mnuSetTestsAdd_Click(object sender, EventArgs e)
        {
            // No node is passed, so each picked test file asks the user for its DUT.
            AddFile(null);
        }

        private void mnuSetTestsRem_Click(object sender, EventArgs e)
        {
            DialogResult result = MessageBox.Show("Delete selected tests?", "Remove Tests", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (result == DialogResult.Yes)
            {
                // Iterates backwards so RemoveAt does not shift nodes not yet visited. A checked
                // DUT is removed only when it has no tests. Otherwise only its checked tests are
                // removed.
                for (int i = tvTests.Nodes.Count - 1; i >= 0; i--)
                {
                    // A checked DUT is removed only when it has no test nodes. A DUT whose checked
                    // tests are all removed stays as an empty node, and a second Remove deletes it
                    // if it is still checked.
                    if (tvTests.Nodes[i].Nodes.Count == 0 && tvTests.Nodes[i].Checked)
                    {
                        DutRemove(tvTests.Nodes[i].Text);
                        tvTests.Nodes.RemoveAt(i);
                    }
                    else
                    {
                        for (int j = tvTests.Nodes[i].Nodes.Count - 1; j >= 0; j--)
                        {
                            if (tvTests.Nodes[i].Nodes[j].Checked)
                            {
                                // TestRemove updates the DUT's data and file, and the tree node is
                                // removed right after.
                                TestRemove(tvTests.Nodes[i].Nodes[j]);
                                tvTests.Nodes[i].Nodes.RemoveAt(j);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Logs the checked tests, then starts a run of them.
        /// </summary>
        private void mnuSetTestsRun_Click(object sender, EventArgs e)
        {
            // Each checked test is logged as "DUT\test" before the run starts. TestsStart then
            // decides what actually runs.
            for (int i = 0; i < tvTests.Nodes.Count; i++)
            {
                for (int j = 0; j < tvTests.Nodes[i].Nodes.Count; j++)
                {
                    if (tvTests.Nodes[i].Nodes[j].Checked)
                    {
                        string msg = "Run test: " + tvTests.Nodes[i].Text + "\\" + tvTests.Nodes[i].Nodes[j].Text;
                        myLog.Write(new LogMsg(DebugLogLevel.LOGGER_INFORM, msg));
                    }
                }
            }
            // Runs through the same validation as the Start button.
            TestsStart();
        }

        private void mnuSetTestsAll_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < tvTests.Nodes.Count; i++)
            {
                tvTests.Nodes[i].Checked = true;
                for (int j = 0; j < tvTests.Nodes[i].Nodes.Count; j++)
                {
                    tvTests.Nodes[i].Nodes[j].Checked = true;
                }
            }
            // Re-enables Start after Select None disabled it.
            bTests.Enabled = true;
        }

        private void mnuSetTestsNon_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < tvTests.Nodes.Count; i++)
            {
                tvTests.Nodes[i].Checked = false;
                for (int j = 0; j < tvTests.Nodes[i].Nodes.Count; j++)
                {
                    tvTests.Nodes[i].Nodes[j].Checked = false;
                }
            }
            // Start stays disabled until a node is checked again or Select All is used.
            bTests.Enabled = false;
        }

        #region Form layout
        /// <summary>
        /// Creates and lays out the form's controls
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TestForm));
            this.bgwCanInit = new System.ComponentModel.BackgroundWorker();
            this.timeCanRx = new System.Windows.Forms.Timer(this.components);
            this.spMain = new System.Windows.Forms.SplitContainer();
            this.tabs = new System.Windows.Forms.TabControl();
            this.tabTest = new System.Windows.Forms.TabPage();
            this.bTests = new System.Windows.Forms.Button();
            this.gbTests = new System.Windows.Forms.GroupBox();
            this.tvTests = new System.Windows.Forms.TreeView();
            this.tabDeb = new System.Windows.Forms.TabPage();
            this.gbWrite = new System.Windows.Forms.GroupBox();
            this.pnlWrite = new System.Windows.Forms.Panel();
            this.cbWrDest = new System.Windows.Forms.ComboBox();
            this.bWrite = new System.Windows.Forms.Button();
            this.txtWrVal = new System.Windows.Forms.TextBox();
            this.lblWrVal = new System.Windows.Forms.Label();
            this.txtWrAddr = new System.Windows.Forms.TextBox();
            this.lblWrAddr = new System.Windows.Forms.Label();
            this.lblWrDest = new System.Windows.Forms.Label();
            this.gbRead = new System.Windows.Forms.GroupBox();
            this.pnlRead = new System.Windows.Forms.Panel();
            this.cbRdDest = new System.Windows.Forms.ComboBox();
            this.bRead = new System.Windows.Forms.Button();
            this.txtRdVal = new System.Windows.Forms.TextBox();
            this.lblRdVal = new System.Windows.Forms.Label();
            this.txtRdAddr = new System.Windows.Forms.TextBox();
            this.lblRdAddr = new System.Windows.Forms.Label();
            this.lblRdDev = new System.Windows.Forms.Label();
            this.spRight = new System.Windows.Forms.SplitContainer();
            this.gbTestCfg = new System.Windows.Forms.GroupBox();
            this.txtLoops = new System.Windows.Forms.TextBox();
            this.lblLoops = new System.Windows.Forms.Label();
            this.lblEquip = new System.Windows.Forms.Label();
            this.lbEquip = new System.Windows.Forms.ListBox();
            this.txtSn = new System.Windows.Forms.TextBox();
            this.lblSn = new System.Windows.Forms.Label();
            this.txtUser = new System.Windows.Forms.TextBox();
            this.lblUser = new System.Windows.Forms.Label();
            this.txtTerm = new System.Windows.Forms.TextBox();
            this.cxTerm = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cxTermClear = new System.Windows.Forms.ToolStripMenuItem();
            this.cxTests = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cxAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.cxRemove = new System.Windows.Forms.ToolStripMenuItem();
            this.cxRun = new System.Windows.Forms.ToolStripMenuItem();
            this.cxSep1 = new System.Windows.Forms.ToolStripSeparator();
            this.cxAll = new System.Windows.Forms.ToolStripMenuItem();
            this.cxNone = new System.Windows.Forms.ToolStripMenuItem();
            this.dlgOpen = new System.Windows.Forms.OpenFileDialog();
            this.stbStrip = new System.Windows.Forms.StatusStrip();
            this.prgBar = new System.Windows.Forms.ToolStripProgressBar();
            this.timeTestStatus = new System.Windows.Forms.Timer(this.components);
            this.timeTerm = new System.Windows.Forms.Timer(this.components);
            this.cxEquip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cxEquipAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.cxEquipRemove = new System.Windows.Forms.ToolStripMenuItem();
            this.cxEquipSep = new System.Windows.Forms.ToolStripSeparator();
            this.cxEquipEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.dlgSave = new System.Windows.Forms.SaveFileDialog();
            this.timeSerRx = new System.Windows.Forms.Timer(this.components);
            this.mnuSet = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSetTests = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSetTestsAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSetTestsRem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSetTestsRun = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSetTestsSep1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuSetTestsAll = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSetTestsNon = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSetEquip = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSetEquipAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSetEquipRem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuSetEquipEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuStrip = new System.Windows.Forms.MenuStrip();
            this.spMain.Panel1.SuspendLayout();
            this.spMain.Panel2.SuspendLayout();
            this.spMain.SuspendLayout();
            this.tabs.SuspendLayout();
            this.tabTest.SuspendLayout();
            this.gbTests.SuspendLayout();
            this.tabDeb.SuspendLayout();
            this.gbWrite.SuspendLayout();
            this.pnlWrite.SuspendLayout();
            this.gbRead.SuspendLayout();
            this.pnlRead.SuspendLayout();
            this.spRight.Panel1.SuspendLayout();
            this.spRight.Panel2.SuspendLayout();
            this.spRight.SuspendLayout();
            this.gbTestCfg.SuspendLayout();
            this.cxTerm.SuspendLayout();
            this.cxTests.SuspendLayout();
            this.stbStrip.SuspendLayout();
            this.cxEquip.SuspendLayout();
            this.mnuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // bgwCanInit
            // 
            this.bgwCanInit.WorkerSupportsCancellation = true;
            // 
            // timeCanRx
            // 
            this.timeCanRx.Tick += new System.EventHandler(this.timeCanRx_Tick);
            // 
            // spMain
            // 
            this.spMain.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.spMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.spMain.Location = new System.Drawing.Point(0, 24);
            this.spMain.MinimumSize = new System.Drawing.Size(550, 310);
            this.spMain.Name = "spMain";
            this.spMain.Panel1.Controls.Add(this.tabs);
            this.spMain.Panel1MinSize = 200;
            this.spMain.Panel2.Controls.Add(this.spRight);
            this.spMain.Size = new System.Drawing.Size(562, 326);
            this.spMain.SplitterDistance = 204;
            this.spMain.TabIndex = 11;
            // 
            // tabs
            // 
            this.tabs.Controls.Add(this.tabTest);
            this.tabs.Controls.Add(this.tabDeb);
            this.tabs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabs.Location = new System.Drawing.Point(0, 0);
            this.tabs.Name = "tabs";
            this.tabs.SelectedIndex = 0;
            this.tabs.Size = new System.Drawing.Size(202, 324);
            this.tabs.TabIndex = 0;
            // 
            // tabTest
            // 
            this.tabTest.Controls.Add(this.bTests);
            this.tabTest.Controls.Add(this.gbTests);
            this.tabTest.Location = new System.Drawing.Point(4, 22);
            this.tabTest.Name = "tabTest";
            this.tabTest.Padding = new System.Windows.Forms.Padding(3);
            this.tabTest.Size = new System.Drawing.Size(194, 298);
            this.tabTest.TabIndex = 0;
            this.tabTest.Text = "Tests";
            this.tabTest.UseVisualStyleBackColor = true;
            // 
            // bTests
            // 
            this.bTests.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.bTests.Location = new System.Drawing.Point(3, 267);
            this.bTests.Name = "bTests";
            this.bTests.Size = new System.Drawing.Size(188, 23);
            this.bTests.TabIndex = 1;
            this.bTests.Text = "Start Tests";
            this.bTests.UseVisualStyleBackColor = true;
            this.bTests.Click += new System.EventHandler(this.bTests_Click);
            // 
            // gbTests
            // 
            this.gbTests.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.gbTests.Controls.Add(this.tvTests);
            this.gbTests.Location = new System.Drawing.Point(0, 1);
            this.gbTests.Name = "gbTests";
            this.gbTests.Size = new System.Drawing.Size(194, 262);
            this.gbTests.TabIndex = 0;
            this.gbTests.TabStop = false;
            // 
            // tvTests
            // 
            this.tvTests.CheckBoxes = true;
            this.tvTests.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvTests.Location = new System.Drawing.Point(3, 16);
            this.tvTests.Name = "tvTests";
            this.tvTests.Size = new System.Drawing.Size(188, 243);
            this.tvTests.TabIndex = 0;
            this.tvTests.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tvTests_MouseUp);
            this.tvTests.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tvTests_NodeMouseClick);
            // 
            // tabDeb
            // 
            this.tabDeb.Controls.Add(this.gbWrite);
            this.tabDeb.Controls.Add(this.gbRead);
            this.tabDeb.Location = new System.Drawing.Point(4, 22);
            this.tabDeb.Name = "tabDeb";
            this.tabDeb.Padding = new System.Windows.Forms.Padding(3);
            this.tabDeb.Size = new System.Drawing.Size(194, 298);
            this.tabDeb.TabIndex = 1;
            this.tabDeb.Text = "Debug";
            this.tabDeb.UseVisualStyleBackColor = true;
            // 
            // gbWrite
            // 
            this.gbWrite.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.gbWrite.Controls.Add(this.pnlWrite);
            this.gbWrite.Location = new System.Drawing.Point(2, 147);
            this.gbWrite.Name = "gbWrite";
            this.gbWrite.Size = new System.Drawing.Size(188, 136);
            this.gbWrite.TabIndex = 15;
            this.gbWrite.TabStop = false;
            // 
            // pnlWrite
            // 
            this.pnlWrite.Controls.Add(this.cbWrDest);
            this.pnlWrite.Controls.Add(this.bWrite);
            this.pnlWrite.Controls.Add(this.txtWrVal);
            this.pnlWrite.Controls.Add(this.lblWrVal);
            this.pnlWrite.Controls.Add(this.txtWrAddr);
            this.pnlWrite.Controls.Add(this.lblWrAddr);
            this.pnlWrite.Controls.Add(this.lblWrDest);
            this.pnlWrite.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlWrite.Location = new System.Drawing.Point(3, 16);
            this.pnlWrite.Name = "pnlWrite";
            this.pnlWrite.Size = new System.Drawing.Size(182, 117);
            this.pnlWrite.TabIndex = 13;
            // 
            // cbWrDest
            // 
            this.cbWrDest.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.cbWrDest.FormattingEnabled = true;
            this.cbWrDest.Location = new System.Drawing.Point(76, 6);
            this.cbWrDest.Name = "cbWrDest";
            this.cbWrDest.Size = new System.Drawing.Size(104, 21);
            this.cbWrDest.TabIndex = 8;
            // 
            // bWrite
            // 
            this.bWrite.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.bWrite.Location = new System.Drawing.Point(76, 82);
            this.bWrite.Name = "bWrite";
            this.bWrite.Size = new System.Drawing.Size(104, 23);
            this.bWrite.TabIndex = 6;
            this.bWrite.Text = "Write";
            this.bWrite.UseVisualStyleBackColor = true;
            this.bWrite.Click += new System.EventHandler(this.bWrite_Click);
            // 
            // txtWrVal
            // 
            this.txtWrVal.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtWrVal.Location = new System.Drawing.Point(76, 55);
            this.txtWrVal.Name = "txtWrVal";
            this.txtWrVal.Size = new System.Drawing.Size(104, 20);
            this.txtWrVal.TabIndex = 5;
            this.txtWrVal.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtWrVal_KeyPress);
            // 
            // lblWrVal
            // 
            this.lblWrVal.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lblWrVal.AutoSize = true;
            this.lblWrVal.Location = new System.Drawing.Point(7, 58);
            this.lblWrVal.Name = "lblWrVal";
            this.lblWrVal.Size = new System.Drawing.Size(48, 13);
            this.lblWrVal.TabIndex = 4;
            this.lblWrVal.Text = "Tx Data:";
            // 
            // txtWrAddr
            // 
            this.txtWrAddr.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtWrAddr.Location = new System.Drawing.Point(76, 30);
            this.txtWrAddr.Name = "txtWrAddr";
            this.txtWrAddr.Size = new System.Drawing.Size(104, 20);
            this.txtWrAddr.TabIndex = 3;
            this.txtWrAddr.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtWrAddr_KeyPress);
            // 
            // lblWrAddr
            // 
            this.lblWrAddr.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lblWrAddr.AutoSize = true;
            this.lblWrAddr.Location = new System.Drawing.Point(7, 33);
            this.lblWrAddr.Name = "lblWrAddr";
            this.lblWrAddr.Size = new System.Drawing.Size(48, 13);
            this.lblWrAddr.TabIndex = 1;
            this.lblWrAddr.Text = "Address:";
            // 
            // lblWrDest
            // 
            this.lblWrDest.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lblWrDest.AutoSize = true;
            this.lblWrDest.Location = new System.Drawing.Point(7, 9);
            this.lblWrDest.Name = "lblWrDest";
            this.lblWrDest.Size = new System.Drawing.Size(63, 13);
            this.lblWrDest.TabIndex = 0;
            this.lblWrDest.Text = "Destination:";
            // 
            // gbRead
            // 
            this.gbRead.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.gbRead.Controls.Add(this.pnlRead);
            this.gbRead.Location = new System.Drawing.Point(2, 6);
            this.gbRead.Name = "gbRead";
            this.gbRead.Size = new System.Drawing.Size(188, 135);
            this.gbRead.TabIndex = 14;
            this.gbRead.TabStop = false;
            // 
            // pnlRead
            // 
            this.pnlRead.Controls.Add(this.cbRdDest);
            this.pnlRead.Controls.Add(this.bRead);
            this.pnlRead.Controls.Add(this.txtRdVal);
            this.pnlRead.Controls.Add(this.lblRdVal);
            this.pnlRead.Controls.Add(this.txtRdAddr);
            this.pnlRead.Controls.Add(this.lblRdAddr);
            this.pnlRead.Controls.Add(this.lblRdDev);
            this.pnlRead.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlRead.Location = new System.Drawing.Point(3, 16);
            this.pnlRead.Name = "pnlRead";
            this.pnlRead.Size = new System.Drawing.Size(182, 116);
            this.pnlRead.TabIndex = 14;
            // 
            // cbRdDest
            // 
            this.cbRdDest.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.cbRdDest.FormattingEnabled = true;
            this.cbRdDest.Location = new System.Drawing.Point(74, 6);
            this.cbRdDest.Name = "cbRdDest";
            this.cbRdDest.Size = new System.Drawing.Size(104, 21);
            this.cbRdDest.TabIndex = 7;
            // 
            // bRead
            // 
            this.bRead.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.bRead.Location = new System.Drawing.Point(74, 82);
            this.bRead.Name = "bRead";
            this.bRead.Size = new System.Drawing.Size(104, 23);
            this.bRead.TabIndex = 6;
            this.bRead.Text = "Read";
            this.bRead.UseVisualStyleBackColor = true;
            this.bRead.Click += new System.EventHandler(this.bRead_Click);
            // 
            // txtRdVal
            // 
            this.txtRdVal.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtRdVal.Enabled = false;
            this.txtRdVal.Location = new System.Drawing.Point(74, 55);
            this.txtRdVal.Name = "txtRdVal";
            this.txtRdVal.Size = new System.Drawing.Size(104, 20);
            this.txtRdVal.TabIndex = 5;
            // 
            // lblRdVal
            // 
            this.lblRdVal.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lblRdVal.AutoSize = true;
            this.lblRdVal.Location = new System.Drawing.Point(5, 58);
            this.lblRdVal.Name = "lblRdVal";
            this.lblRdVal.Size = new System.Drawing.Size(49, 13);
            this.lblRdVal.TabIndex = 4;
            this.lblRdVal.Text = "Rx Data:";
            // 
            // txtRdAddr
            // 
            this.txtRdAddr.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtRdAddr.Location = new System.Drawing.Point(74, 30);
            this.txtRdAddr.Name = "txtRdAddr";
            this.txtRdAddr.Size = new System.Drawing.Size(104, 20);
            this.txtRdAddr.TabIndex = 3;
            this.txtRdAddr.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtRdAddr_KeyPress);
            // 
            // lblRdAddr
            // 
            this.lblRdAddr.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lblRdAddr.AutoSize = true;
            this.lblRdAddr.Location = new System.Drawing.Point(5, 33);
            this.lblRdAddr.Name = "lblRdAddr";
            this.lblRdAddr.Size = new System.Drawing.Size(48, 13);
            this.lblRdAddr.TabIndex = 1;
            this.lblRdAddr.Text = "Address:";
            // 
            // lblRdDev
            // 
            this.lblRdDev.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lblRdDev.AutoSize = true;
            this.lblRdDev.Location = new System.Drawing.Point(5, 9);
            this.lblRdDev.Name = "lblRdDev";
            this.lblRdDev.Size = new System.Drawing.Size(63, 13);
            this.lblRdDev.TabIndex = 0;
            this.lblRdDev.Text = "Destination:";
            // 
            // spRight
            // 
            this.spRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.spRight.Location = new System.Drawing.Point(0, 0);
            this.spRight.Name = "spRight";
            this.spRight.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.spRight.Panel1.Controls.Add(this.gbTestCfg);
            this.spRight.Panel1MinSize = 50;
            this.spRight.Panel2.Controls.Add(this.txtTerm);
            this.spRight.Size = new System.Drawing.Size(352, 324);
            this.spRight.SplitterDistance = 94;
            this.spRight.TabIndex = 0;
            // 
            // gbTestCfg
            // 
            this.gbTestCfg.Controls.Add(this.txtLoops);
            this.gbTestCfg.Controls.Add(this.lblLoops);
            this.gbTestCfg.Controls.Add(this.lblEquip);
            this.gbTestCfg.Controls.Add(this.lbEquip);
            this.gbTestCfg.Controls.Add(this.txtSn);
            this.gbTestCfg.Controls.Add(this.lblSn);
            this.gbTestCfg.Controls.Add(this.txtUser);
            this.gbTestCfg.Controls.Add(this.lblUser);
            this.gbTestCfg.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbTestCfg.Location = new System.Drawing.Point(0, 0);
            this.gbTestCfg.Name = "gbTestCfg";
            this.gbTestCfg.Size = new System.Drawing.Size(352, 94);
            this.gbTestCfg.TabIndex = 0;
            this.gbTestCfg.TabStop = false;
            this.gbTestCfg.Text = "Test Configuration";
            // 
            // txtLoops
            // 
            this.txtLoops.Location = new System.Drawing.Point(104, 67);
            this.txtLoops.Name = "txtLoops";
            this.txtLoops.Size = new System.Drawing.Size(67, 20);
            this.txtLoops.TabIndex = 9;
            this.txtLoops.Text = "1";
            this.txtLoops.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtLoops.TextChanged += new System.EventHandler(this.txtLoops_TextChanged);
            // 
            // lblLoops
            // 
            this.lblLoops.AutoSize = true;
            this.lblLoops.Location = new System.Drawing.Point(6, 72);
            this.lblLoops.Name = "lblLoops";
            this.lblLoops.Size = new System.Drawing.Size(74, 13);
            this.lblLoops.TabIndex = 8;
            this.lblLoops.Text = "Test Iterations";
            // 
            // lblEquip
            // 
            this.lblEquip.Location = new System.Drawing.Point(179, 25);
            this.lblEquip.MaximumSize = new System.Drawing.Size(60, 26);
            this.lblEquip.MinimumSize = new System.Drawing.Size(60, 26);
            this.lblEquip.Name = "lblEquip";
            this.lblEquip.Size = new System.Drawing.Size(60, 26);
            this.lblEquip.TabIndex = 7;
            this.lblEquip.Text = "Test Equipment:";
            // 
            // lbEquip
            // 
            this.lbEquip.FormattingEnabled = true;
            this.lbEquip.Location = new System.Drawing.Point(242, 18);
            this.lbEquip.Name = "lbEquip";
            this.lbEquip.Size = new System.Drawing.Size(104, 69);
            this.lbEquip.TabIndex = 6;
            this.lbEquip.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lbEquip_MouseUp);
            this.lbEquip.DoubleClick += new System.EventHandler(this.lbEquip_DoubleClick);
            // 
            // txtSn
            // 
            this.txtSn.Location = new System.Drawing.Point(104, 42);
            this.txtSn.Name = "txtSn";
            this.txtSn.Size = new System.Drawing.Size(67, 20);
            this.txtSn.TabIndex = 5;
            this.txtSn.TextChanged += new System.EventHandler(this.txtSn_TextChanged);
            // 
            // lblSn
            // 
            this.lblSn.AutoSize = true;
            this.lblSn.Location = new System.Drawing.Point(6, 47);
            this.lblSn.Name = "lblSn";
            this.lblSn.Size = new System.Drawing.Size(99, 13);
            this.lblSn.TabIndex = 4;
            this.lblSn.Text = "DUT Serial Number";
            // 
            // txtUser
            // 
            this.txtUser.Location = new System.Drawing.Point(73, 18);
            this.txtUser.Name = "txtUser";
            this.txtUser.Size = new System.Drawing.Size(98, 20);
            this.txtUser.TabIndex = 3;
            // 
            // lblUser
            // 
            this.lblUser.AutoSize = true;
            this.lblUser.Location = new System.Drawing.Point(6, 23);
            this.lblUser.Name = "lblUser";
            this.lblUser.Size = new System.Drawing.Size(60, 13);
            this.lblUser.TabIndex = 2;
            this.lblUser.Text = "User Name";
            // 
            // txtTerm
            // 
            this.txtTerm.ContextMenuStrip = this.cxTerm;
            this.txtTerm.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtTerm.Location = new System.Drawing.Point(0, 0);
            this.txtTerm.Multiline = true;
            this.txtTerm.Name = "txtTerm";
            this.txtTerm.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtTerm.Size = new System.Drawing.Size(352, 226);
            this.txtTerm.TabIndex = 7;
            // 
            // cxTerm
            // 
            this.cxTerm.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cxTermClear});
            this.cxTerm.Name = "cxTerm";
            this.cxTerm.Size = new System.Drawing.Size(125, 26);
            // 
            // cxTermClear
            // 
            this.cxTermClear.Name = "cxTermClear";
            this.cxTermClear.Size = new System.Drawing.Size(124, 22);
            this.cxTermClear.Text = "Clear &All";
            this.cxTermClear.Click += new System.EventHandler(this.cxTermClear_Click);
            // 
            // cxTests
            // 
            this.cxTests.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.cxTests.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cxAdd,
            this.cxRemove,
            this.cxRun,
            this.cxSep1,
            this.cxAll,
            this.cxNone});
            this.cxTests.Name = "cxTests";
            this.cxTests.Size = new System.Drawing.Size(143, 120);
            // 
            // cxAdd
            // 
            this.cxAdd.Name = "cxAdd";
            this.cxAdd.Size = new System.Drawing.Size(142, 22);
            this.cxAdd.Text = "Ad&d";
            this.cxAdd.Click += new System.EventHandler(this.cxAdd_Click);
            // 
            // cxRemove
            // 
            this.cxRemove.Name = "cxRemove";
            this.cxRemove.Size = new System.Drawing.Size(142, 22);
            this.cxRemove.Text = "Re&move";
            this.cxRemove.Click += new System.EventHandler(this.cxRemove_Click);
            // 
            // cxRun
            // 
            this.cxRun.Name = "cxRun";
            this.cxRun.Size = new System.Drawing.Size(142, 22);
            this.cxRun.Text = "&Run";
            this.cxRun.Click += new System.EventHandler(this.cxRun_Click);
            // 
            // cxSep1
            // 
            this.cxSep1.Name = "cxSep1";
            this.cxSep1.Size = new System.Drawing.Size(139, 6);
            // 
            // cxAll
            // 
            this.cxAll.Name = "cxAll";
            this.cxAll.Size = new System.Drawing.Size(142, 22);
            this.cxAll.Text = "Select &All";
            this.cxAll.Click += new System.EventHandler(this.cxAll_Click);
            // 
            // cxNone
            // 
            this.cxNone.Name = "cxNone";
            this.cxNone.Size = new System.Drawing.Size(142, 22);
            this.cxNone.Text = "Select &None";
            this.cxNone.Click += new System.EventHandler(this.cxNone_Click);
            // 
            // dlgOpen
            // 
            this.dlgOpen.FileName = "openFileDialog1";
            // 
            // stbStrip
            // 
            this.stbStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.prgBar});
            this.stbStrip.Location = new System.Drawing.Point(0, 350);
            this.stbStrip.Name = "stbStrip";
            this.stbStrip.Size = new System.Drawing.Size(562, 22);
            this.stbStrip.TabIndex = 12;
            this.stbStrip.Text = "statusStrip1";
            // 
            // prgBar
            // 
            this.prgBar.Name = "prgBar";
            this.prgBar.Size = new System.Drawing.Size(195, 16);
            this.prgBar.Visible = false;
            // 
            // timeTestStatus
            // 
            this.timeTestStatus.Interval = 250;
            this.timeTestStatus.Tick += new System.EventHandler(this.timeTestStatus_Tick);
            // 
            // timeTerm
            // 
            this.timeTerm.Tick += new System.EventHandler(this.timeTerm_Tick);
            // 
            // cxEquip
            // 
            this.cxEquip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cxEquipAdd,
            this.cxEquipRemove,
            this.cxEquipSep,
            this.cxEquipEdit});
            this.cxEquip.Name = "cxTerm";
            this.cxEquip.Size = new System.Drawing.Size(125, 76);
            // 
            // cxEquipAdd
            // 
            this.cxEquipAdd.Name = "cxEquipAdd";
            this.cxEquipAdd.Size = new System.Drawing.Size(124, 22);
            this.cxEquipAdd.Text = "&Add";
            this.cxEquipAdd.Click += new System.EventHandler(this.cxEquipAdd_Click);
            // 
            // cxEquipRemove
            // 
            this.cxEquipRemove.Name = "cxEquipRemove";
            this.cxEquipRemove.Size = new System.Drawing.Size(124, 22);
            this.cxEquipRemove.Text = "Re&move";
            this.cxEquipRemove.Click += new System.EventHandler(this.cxEquipRemove_Click);
            // 
            // cxEquipSep
            // 
            this.cxEquipSep.Name = "cxEquipSep";
            this.cxEquipSep.Size = new System.Drawing.Size(121, 6);
            // 
            // cxEquipEdit
            // 
            this.cxEquipEdit.Name = "cxEquipEdit";
            this.cxEquipEdit.Size = new System.Drawing.Size(124, 22);
            this.cxEquipEdit.Text = "&Edit";
            this.cxEquipEdit.Click += new System.EventHandler(this.cxEquipEdit_Click);
            // 
            // mnuSet
            // 
            this.mnuSet.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuSetTests,
            this.mnuSetEquip});
            this.mnuSet.Name = "mnuSet";
            this.mnuSet.Size = new System.Drawing.Size(58, 20);
            this.mnuSet.Text = "&Settings";
            // 
            // mnuSetTests
            // 
            this.mnuSetTests.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuSetTestsAdd,
            this.mnuSetTestsRem,
            this.mnuSetTestsRun,
            this.mnuSetTestsSep1,
            this.mnuSetTestsAll,
            this.mnuSetTestsNon});
            this.mnuSetTests.Name = "mnuSetTests";
            this.mnuSetTests.Size = new System.Drawing.Size(135, 22);
            this.mnuSetTests.Text = "&Tests ...";
            // 
            // mnuSetTestsAdd
            // 
            this.mnuSetTestsAdd.Name = "mnuSetTestsAdd";
            this.mnuSetTestsAdd.Size = new System.Drawing.Size(142, 22);
            this.mnuSetTestsAdd.Text = "Ad&d";
            this.mnuSetTestsAdd.Click += new System.EventHandler(this.mnuSetTestsAdd_Click);
            // 
            // mnuSetTestsRem
            // 
            this.mnuSetTestsRem.Name = "mnuSetTestsRem";
            this.mnuSetTestsRem.Size = new System.Drawing.Size(142, 22);
            this.mnuSetTestsRem.Text = "Re&move";
            this.mnuSetTestsRem.Click += new System.EventHandler(this.mnuSetTestsRem_Click);
            // 
            // mnuSetTestsRun
            // 
            this.mnuSetTestsRun.Name = "mnuSetTestsRun";
            this.mnuSetTestsRun.Size = new System.Drawing.Size(142, 22);
            this.mnuSetTestsRun.Text = "&Run";
            this.mnuSetTestsRun.Click += new System.EventHandler(this.mnuSetTestsRun_Click);
            // 
            // mnuSetTestsSep1
            // 
            this.mnuSetTestsSep1.Name = "mnuSetTestsSep1";
            this.mnuSetTestsSep1.Size = new System.Drawing.Size(139, 6);
            // 
            // mnuSetTestsAll
            // 
            this.mnuSetTestsAll.Name = "mnuSetTestsAll";
            this.mnuSetTestsAll.Size = new System.Drawing.Size(142, 22);
            this.mnuSetTestsAll.Text = "Select &All";
            this.mnuSetTestsAll.Click += new System.EventHandler(this.mnuSetTestsAll_Click);
            // 
            // mnuSetTestsNon
            // 
            this.mnuSetTestsNon.Name = "mnuSetTestsNon";
            this.mnuSetTestsNon.Size = new System.Drawing.Size(142, 22);
            this.mnuSetTestsNon.Text = "Select &None";
            this.mnuSetTestsNon.Click += new System.EventHandler(this.mnuSetTestsNon_Click);
            // 
            // mnuSetEquip
            // 
            this.mnuSetEquip.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuSetEquipAdd,
            this.mnuSetEquipRem,
            this.toolStripMenuItem1,
            this.mnuSetEquipEdit});
            this.mnuSetEquip.Name = "mnuSetEquip";
            this.mnuSetEquip.Size = new System.Drawing.Size(135, 22);
            this.mnuSetEquip.Text = "E&quipment";
            // 
            // mnuSetEquipAdd
            // 
            this.mnuSetEquipAdd.Name = "mnuSetEquipAdd";
            this.mnuSetEquipAdd.Size = new System.Drawing.Size(124, 22);
            this.mnuSetEquipAdd.Text = "&Add";
            this.mnuSetEquipAdd.Click += new System.EventHandler(this.mnuSetEquipAdd_Click);
            // 
            // mnuSetEquipRem
            // 
            this.mnuSetEquipRem.Name = "mnuSetEquipRem";
            this.mnuSetEquipRem.Size = new System.Drawing.Size(124, 22);
            this.mnuSetEquipRem.Text = "Re&move";
            this.mnuSetEquipRem.Click += new System.EventHandler(this.mnuSetEquipRem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(121, 6);
            // 
            // mnuSetEquipEdit
            // 
            this.mnuSetEquipEdit.Name = "mnuSetEquipEdit";
            this.mnuSetEquipEdit.Size = new System.Drawing.Size(124, 22);
            this.mnuSetEquipEdit.Text = "&Edit";
            this.mnuSetEquipEdit.Click += new System.EventHandler(this.mnuSetEquipEdit_Click);
            // 
            // mnuStrip
            // 
            this.mnuStrip.AllowMerge = false;
            this.mnuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuSet});
            this.mnuStrip.Location = new System.Drawing.Point(0, 0);
            this.mnuStrip.Name = "mnuStrip";
            this.mnuStrip.Size = new System.Drawing.Size(562, 24);
            this.mnuStrip.TabIndex = 0;
            this.mnuStrip.Text = "menuStrip1";
            // 
            // TestForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(562, 372);
            this.Controls.Add(this.spMain);
            this.Controls.Add(this.stbStrip);
            this.Controls.Add(this.mnuStrip);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.mnuStrip;
            this.MinimumSize = new System.Drawing.Size(558, 400);
            this.Name = "TestForm";
            this.Text = "Lorrario Production Test";
            this.spMain.Panel1.ResumeLayout(false);
            this.spMain.Panel2.ResumeLayout(false);
            this.spMain.ResumeLayout(false);
            this.tabs.ResumeLayout(false);
            this.tabTest.ResumeLayout(false);
            this.gbTests.ResumeLayout(false);
            this.tabDeb.ResumeLayout(false);
            this.gbWrite.ResumeLayout(false);
            this.pnlWrite.ResumeLayout(false);
            this.pnlWrite.PerformLayout();
            this.gbRead.ResumeLayout(false);
            this.pnlRead.ResumeLayout(false);
            this.pnlRead.PerformLayout();
            this.spRight.Panel1.ResumeLayout(false);
            this.spRight.Panel2.ResumeLayout(false);
            this.spRight.Panel2.PerformLayout();
            this.spRight.ResumeLayout(false);
            this.gbTestCfg.ResumeLayout(false);
            this.gbTestCfg.PerformLayout();
            this.cxTerm.ResumeLayout(false);
            this.cxTests.ResumeLayout(false);
            this.stbStrip.ResumeLayout(false);
            this.stbStrip.PerformLayout();
            this.cxEquip.ResumeLayout(false);
            this.mnuStrip.ResumeLayout(false);
            this.mnuStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
