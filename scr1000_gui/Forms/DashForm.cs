/*
 * Builds a dashboard window of fault indicators, status monitors and command rows, stacked in
 * three group boxes and laid out again by ResizeForm after every addition. Between Start and Stop,
 * tmrUpdate drains register replies queued by UpdateValue, routes each to the controls whose
 * register has the same Address and Target, then raises RequestHandler to ask for fresh reads and
 * writes. Replies arrive on another thread, so the reply queue is shared under a lock, while all
 * control changes happen on the timer tick. One shared instance comes from GetChildInstance, and
 * it hides rather than closes unless its MainForm parent is closing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using scr1000_gui.classes;
using scr1000_gui.UserControls;
using System.Collections;

namespace scr1000_gui.Forms
{
    public partial class DashForm : Form
    {
        /// <summary>
        /// Inside this class the nested name hides System.EventHandler, which is why the designer
        /// file spells System.EventHandler in full for its Click, Tick and Load handlers.
        /// </summary>
        public delegate bool EventHandler(object sender, EventArgs e);
        /// <summary>
        /// The single shared instance handed out by GetChildInstance; it is rebuilt once it has
        /// been disposed.
        /// </summary>
        private static DashForm m_DashForm;

        /// <summary>
        /// Gates every outgoing request and every queued reply; set only by Start and cleared by
        /// Stop.
        /// </summary>
        private bool isEnabled;
        /// <summary>
        /// Fault registers to poll, one entry per distinct Address and Target pair, even when
        /// several fault bits share a register.
        /// </summary>
        private List<Register> myFaultRegs;
        /// <summary>
        /// One timestamp for all fault polls, advanced each time a fault register is requested.
        /// </summary>
        private DateTime myLastFaultUpdate;
        /// <summary>
        /// Replies waiting for the next tick; UpdateValue fills it from another thread and
        /// tmrUpdate_Tick empties it, both under a lock on the queue itself.
        /// </summary>
        private Queue<Register> myUpQueue;
        /// <summary>
        /// Register sent when Reset Faults is clicked; null until AddReset supplies one.
        /// </summary>
        private Register myResetRegister;
        private byte myTargetId;
        /// <summary>
        /// Multicast target of RequestHandler; null while nobody subscribes, so each raise checks
        /// for null first.
        /// </summary>
        private DashForm.EventHandler myRequestDelegate;

        public DashForm()
        {
            // Must run first: the Add methods below place rows relative to bReset and the group
            // boxes, and each calls ResizeForm.
            InitializeComponent();

            isEnabled = false;
            myUpQueue = new Queue<Register>();
            myFaultRegs = new List<Register>();
            myLastFaultUpdate = DateTime.Now;
            myResetRegister = null;
            myTargetId = 0x01;

            // Both faults read bits 0 and 1 of this one register, so AddFault keeps a single poll
            // entry for it.
            Register tmp = new Register(Register.ModifierType.READ, 0x0A, 0x4001, 1, Register.DataSize.SIZE_16_BITS);
            AddFault(0x00, "OVR TEMP", tmp);
            AddFault(0x01, "Phase A Current", tmp);
            // The reset writes 0 to the same address the faults are read from.
            AddReset(new Register(Register.ModifierType.WRITE, 0x0A, 0x4001, 0, Register.DataSize.SIZE_16_BITS));

            tmp = new Register(Register.ModifierType.READ, 0x0A, 0x4002, 1, Register.DataSize.SIZE_16_BITS);
            // The progress bar tops out at 500, and the value is requested every 5000 ms.
            AddStatus("input voltage", (decimal)500, true, tmp, 5000);

            tmp = new Register(Register.ModifierType.READ, 0x0A, 0x4003, 1, Register.DataSize.SIZE_16_BITS);
            List<EnumValue> enums = new List<EnumValue>();
            EnumValue ev = new EnumValue();
            ev.value = 0;
            ev.description = "Enum Val 0";
            enums.Add(ev);
            ev.value = 1;
            ev.description = "Enum Val 1";
            enums.Add(ev);
            AddStatus("sys state", enums, tmp, 5000);

            tmp = new Register(Register.ModifierType.WRITE, 0x0A, 0x0000, 1, Register.DataSize.SIZE_16_BITS);
            // An update period of -1 keeps this row out of timer polling, because the tick only
            // polls rows with UpdateRate above 0.
            AddCommand("text test", (decimal)0, tmp, -1);
            tmp = new Register(Register.ModifierType.WRITE, 0x0A, 0x0001, 1);
            AddCommand("cb test", enums, tmp, 10000);
        }

        ~DashForm()
        {
            this.Dispose();
        }

        /// <summary>
        /// The dashboard's name is its window title.
        /// </summary>
        public string DashName
        {
            get { return this.Text; }
            set { this.Text = value; }
        }

        #region Event Handler Stuff
        /// <summary>
        /// Subscribers receive every request: the Register as sender for fault, monitor, command
        /// and reset requests, with null event args from the timer, or the command control's own
        /// sender for row actions.
        /// </summary>
        public event EventHandler RequestHandler
        {
            add
            {
                myRequestDelegate += value;
            }
            remove
            {
                myRequestDelegate -= value;
            }
        }
        #endregion
        #region Override for proper hiding
        /// <summary>
        /// Reuses the shared form unless it is missing or disposed, and attaches it to the given
        /// MDI parent on every call.
        /// </summary>
        public static DashForm GetChildInstance(Form owner)
        {
            if (m_DashForm == null ||
                m_DashForm.IsDisposed)
            {
                m_DashForm = new DashForm();
            }
            m_DashForm.MdiParent = owner;

            return m_DashForm;
        }

        /// <summary>
        /// The parent must be a MainForm, or the cast throws; until that parent reports
        /// ParentClosingEvent, closing only hides the form, so its rows and state survive.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            MainForm parentForm = (MainForm)this.MdiParent;
            if (!parentForm.ParentClosingEvent)
            {
                e.Cancel = true;
                this.Visible = false;
            }
            else
            {
                base.OnClosing(e);
                this.Dispose();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// Lays the form out again whenever it becomes visible.
        /// </summary>
        private void DashForm_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible)
            {
                this.ResizeForm();
            }
        }

        private void DashForm_Load(object sender, EventArgs e)
        {
            ResizeForm();
        }

        /// <summary>
        /// Sizes three panels to their contents: faults on the left, status above commands on the
        /// right. It then stretches the shorter column to match the taller one and fixes the window
        /// to the result.
        /// </summary>
        private void ResizeForm()
        {
            #region HANDLE FAULTS WIDTH
            // A count of 1 means only bReset is present and no fault row has been added.
            if (this.gbFaults.Controls.Count == 1)
            {
                pnlFaults.Visible = false;
                pnlStatus.Location = pnlFaults.Location;
            }
            else
            {
                pnlFaults.Visible = true;
                // Controls[0] is bReset, the first control added in InitializeComponent, so the
                // panel ends 5 pixels below the button.
                pnlFaults.Height = this.gbFaults.Controls[0].Bottom + 5;
                int MaxRight = 0;
                int MinRight = 1000;
                // The width becomes the larger of the two values gathered here, each taken as a
                // control's right edge plus 5.
                foreach (Control tmp in this.gbFaults.Controls)
                {
                    if (tmp.Right > MaxRight)
                    {
                        MaxRight = tmp.Right + 5;
                    }
                    if (tmp.Width < MinRight)
                    {
                        MinRight = tmp.Right + 5;
                    }
                }
                if (MaxRight > MinRight)
                {
                    pnlFaults.Width = MaxRight;
                }
                else
                {
                    pnlFaults.Width = MinRight;
                }
                //Resize connecting panels
                this.pnlCmds.Location = new Point(this.pnlFaults.Right + 5, this.pnlCmds.Location.Y);
                this.pnlStatus.Location = new Point(this.pnlFaults.Right + 5, this.pnlStatus.Location.Y);
                // Keeps the button inside the fault panel with a 15 pixel margin.
                bReset.Width = this.pnlFaults.Right - 15;
            }
            #endregion
            #region HANDLE STATUS WIDTH
            // With no monitors, the command panel moves up into the status panel's place.
            if (this.gbStatus.Controls.Count == 0)
            {
                pnlStatus.Visible = false;
                this.pnlCmds.Location = pnlStatus.Location;
            }
            else
            {
                pnlStatus.Visible = true;
                // Rows are stacked downward, so the last one added is the lowest and sets the
                // height.
                pnlStatus.Height = this.gbStatus.Controls[this.gbStatus.Controls.Count - 1].Bottom + 3;
                int MaxRight = 0;
                int MinRight = 1000;
                foreach (Control tmp in this.gbStatus.Controls)
                {
                    if (tmp.Right > MaxRight)
                    {
                        MaxRight = tmp.Right + 5;
                    }
                    if (tmp.Width < MinRight)
                    {
                        MinRight = tmp.Right + 5;
                    }
                }
                if (MaxRight > MinRight)
                {
                    pnlStatus.Width = MaxRight;
                }
                else
                {
                    pnlStatus.Width = MinRight;
                }
            }
            #endregion
            #region HANDLE COMMAND WIDTH
            if (this.gbCommands.Controls.Count == 0)
            {
                pnlCmds.Visible = false;
            }
            else
            {
                pnlCmds.Visible = true;
                pnlCmds.Height = this.gbCommands.Controls[this.gbCommands.Controls.Count - 1].Bottom + 2;
                int MaxRight = 0;
                int MinRight = 1000;
                foreach (Control tmp in this.gbCommands.Controls)
                {
                    if (tmp.Right > MaxRight)
                    {
                        MaxRight = tmp.Right + 5;
                    }
                    if (tmp.Width < MinRight)
                    {
                        MinRight = tmp.Right + 5;
                    }
                }
                if (MaxRight > MinRight)
                {
                    pnlCmds.Width = MaxRight;
                }
                else
                {
                    pnlCmds.Width = MinRight;
                }
            }
            // Makes both right-hand panels equally wide; their right edges only line up when they
            // share the same left edge.
            if (pnlCmds.Right < pnlStatus.Right)
            {
                pnlCmds.Width = pnlStatus.Width;
            }
            else if (pnlStatus.Right < pnlCmds.Right)
            {
                pnlStatus.Width = pnlCmds.Width;
            }
            #endregion
            //Set the command panel to its proper location on form
            Point newStart = pnlStatus.Location;
            // Commands sit 5 pixels below the status panel when it is shown.
            if (pnlStatus.Visible)
            {
                newStart.Y = pnlStatus.Bottom + 5;
                pnlCmds.Location = newStart;
            }

            // MaxBottom is the bottom of the right-hand column: the command panel, or the status
            // panel when there are no commands.
            int MaxBottom = pnlCmds.Bottom;
            if (!pnlCmds.Visible)
            {
                this.pnlStatus.Height = this.pnlFaults.Height;
                MaxBottom = this.pnlStatus.Bottom;
            }
            // If the right column is taller, the fault panel grows and bReset is pinned 10 pixels
            // above its bottom; otherwise the lowest right-hand panel is stretched down to the
            // fault panel's bottom.
            if (pnlFaults.Bottom < MaxBottom)
            {
                this.pnlFaults.Height = this.pnlFaults.Height + (MaxBottom - this.pnlFaults.Bottom);
                newStart = this.bReset.Location;
                newStart.Y = this.pnlFaults.Bottom - this.bReset.Height - 10;
                this.bReset.Location = newStart;
            }
            else if (pnlCmds.Visible)
            {
                this.pnlCmds.Height = this.pnlCmds.Height + (this.pnlFaults.Bottom - this.pnlCmds.Bottom);
            }
            else
            {
                this.pnlStatus.Height = this.pnlStatus.Height + (this.pnlFaults.Bottom - this.pnlStatus.Bottom);
            }

            // With pnlCmds.Right at 594 and pnlFaults.Bottom at 418, the window becomes 604 by
            // 458; equal minimum and maximum sizes stop the user from resizing it.
            int MaxWidth = pnlCmds.Right + 10;
            int MaxHeight = pnlFaults.Bottom + 40;
            this.MinimumSize = new Size(MaxWidth, MaxHeight);
            this.MaximumSize = this.MinimumSize;
            this.Width = MaxWidth;
            this.Height = MaxHeight;
        }

        /// <summary>
        /// Adds a row showing one bit (id) of the register, stacks it under the last fault, moves
        /// bReset below it and relays the form. It always returns true.
        /// </summary>
        public bool AddFault(int id, string name, Register theReg)
        {
            UCDashFault fault = new UCDashFault(id, name, theReg);
            Point start = new Point(2, 19);
            // Above 1 because bReset is always in the box; the first fault starts at (2, 19).
            if (gbFaults.Controls.Count > 1)
            {
                start = gbFaults.Controls[gbFaults.Controls.Count - 1].Location;
                // Each row is placed one row height minus 2 below the previous one, so adjacent
                // rows overlap by 2 pixels.
                start.Y = start.Y + (fault.Size.Height - 2);
            }
            fault.Location = start;
            gbFaults.Controls.Add(fault);

            // Size accordingly
            start.Y += gbFaults.Controls[gbFaults.Controls.Count - 1].Height + 5;
            // bReset goes 5 pixels below the new row, at X = 5.
            start.X = 5;
            bReset.Location = start;
            this.pnlFaults.Height = this.gbFaults.Controls[0].Bottom + 5;
            this.ResizeForm();

            // A register already listed by Address and Target is not added again, so shared
            // registers are polled once.
            foreach (Register tmp in myFaultRegs)
            {
                if (tmp.Address == theReg.Address &&
                    tmp.Target == theReg.Target)
                {
                    return true;
                }
            }
            myFaultRegs.Add(theReg);
            return true;
        }

        /// <summary>
        /// Numeric monitor with an optional progress bar scaled to maxValue, requested every
        /// updatePeriod milliseconds.
        /// </summary>
        public bool AddStatus(string name, decimal maxValue, bool showProgress, Register reg, int updatePeriod)
        {
            UCDashMonitor monitor = new UCDashMonitor(reg);
            monitor.MonitorName = name;
            monitor.ProgressMax = maxValue;
            monitor.ShowProgress = showProgress;
            monitor.UpdateRate = updatePeriod;
            return AddStatus(monitor);
        }

        /// <summary>
        /// Enumerated monitor; the value is shown through vals, so the progress bar is off.
        /// </summary>
        public bool AddStatus(string name, List<EnumValue> vals, Register reg, int updatePeriod)
        {
            UCDashMonitor monitor = new UCDashMonitor(reg);
            monitor.MonitorName = name;
            monitor.ShowProgress = false;
            monitor.Enums = vals;
            monitor.UpdateRate = updatePeriod;
            return AddStatus(monitor);
        }

        /// <summary>
        /// Stacks the monitor under the last one with a 2 pixel overlap, starting at (2, 13), then
        /// relays the form. It always returns true.
        /// </summary>
        public bool AddStatus(UCDashMonitor theMon)
        {
            Point start = new Point(2, 13);
            if (gbStatus.Controls.Count > 0)
            {
                start = gbStatus.Controls[gbStatus.Controls.Count - 1].Location;
                start.Y = start.Y + (theMon.Size.Height - 2);
            }
            theMon.Location = start;

            // Count is taken before adding, so the 2nd, 4th and later even-numbered rows are
            // shaded.
            if (((gbStatus.Controls.Count + 1) % 2) == 0)
            {
                theMon.BackColor = Color.LightGray;
            }
            gbStatus.Controls.Add(theMon);
            this.ResizeForm();
            return true;
        }

        /// <summary>
        /// Free-text command row; updatePeriod above 0 makes the timer resend it periodically.
        /// </summary>
        public bool AddCommand(string name, decimal value, Register reg, int updatePeriod)
        {
            UCDashCommand cmd = new UCDashCommand(UCDashCommand.CommandType.TEXT, reg);
            cmd.CommandName = name;
            cmd.Value = value;
            cmd.UpdateRate = updatePeriod;
            return AddCommand(cmd);
        }
        
        /// <summary>
        /// Command row that picks its value from vals.
        /// </summary>
        public bool AddCommand(string name, List<EnumValue> vals, Register reg, int updatePeriod)
        {
            UCDashCommand cmd = new UCDashCommand(UCDashCommand.CommandType.ENUMS, reg);
            cmd.CommandName = name;
            cmd.Enums = vals;
            cmd.UpdateRate = updatePeriod;
            return AddCommand(cmd);
        }

        /// <summary>
        /// Places the row like AddStatus and routes its actions to tmp_ActionHandler. It always
        /// returns true.
        /// </summary>
        public bool AddCommand(UCDashCommand theCmd)
        {
            Point start = new Point(2, 13);
            if (gbCommands.Controls.Count > 0)
            {
                start = gbCommands.Controls[gbCommands.Controls.Count - 1].Location;
                start.Y = start.Y + (theCmd.Size.Height - 2);
            }
            theCmd.Location = start;
            // A row action is forwarded through RequestHandler only while the dashboard is
            // started.
            theCmd.ActionHandler += new UCDashCommand.EventHandler(this.tmp_ActionHandler);

            if (((gbCommands.Controls.Count + 1) % 2) == 0)
            {
                theCmd.BackColor = Color.LightGray;
            }
            gbCommands.Controls.Add(theCmd);
            this.ResizeForm();
            return true;
           }

        public bool AddXml(System.Data.XmlReadMode node)
        {
            bool retVal = true;

            return retVal;
        }

        /// <summary>
        /// A null register is ignored and keeps the previous reset register.
        /// </summary>
        public bool AddReset(Register reg)
        {
            if (reg != null)
            {
                this.myResetRegister = reg;
            }
            return true;
        }


        /// <summary>
        /// Sends the reset register as the sender, and only when started, subscribed and a reset
        /// register is set.
        /// </summary>
        private void bReset_Click(object sender, EventArgs e)
        {
            if (this.isEnabled &&
                myRequestDelegate != null &&
                myResetRegister != null)
            {
                myRequestDelegate(myResetRegister, e);
            }
        }

        /// <summary>
        /// Passes the command's sender and args on to RequestHandler unchanged.
        /// </summary>
        private void tmp_ActionHandler(object sender, EventArgs e)
        {
            if (this.isEnabled &&
                myRequestDelegate != null)
            {
                myRequestDelegate(sender, e);
            }
        }

        /// <summary>
        /// Clears stale replies before enabling, so nothing queued before this Start is applied.
        /// </summary>
        public bool Start(byte targetId)
        {
            myTargetId = targetId;
            lock (myUpQueue)
                myUpQueue.Clear();
            tmrUpdate.Start();
            isEnabled = true;
            return true;
        }

        /// <summary>
        /// Disabling first makes UpdateValue refuse replies at once; the queue keeps its contents
        /// until the next Start clears it.
        /// </summary>
        public bool Stop()
        {
            isEnabled = false;
            tmrUpdate.Stop();
            return true;
        }

        /// <summary>
        /// Only queues the register; the controls are updated later by tmrUpdate_Tick.
        /// </summary>
        public bool UpdateValue(Register reg)
        {
            if (this.isEnabled)
            {
                // Replies that arrive while stopped are refused with false rather than queued.
                // They come from MainForm's handler thread, so the queue is changed under its lock.
                lock (myUpQueue)
                    myUpQueue.Enqueue(reg);
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sets every fault row on the reply's register from its own bit and returns true if any
        /// row matched.
        /// </summary>
        private bool UpdateFault(Register reg)
        {
            bool retVal = false;
            foreach (Control tmp in this.gbFaults.Controls)
            {
                // The type-name test runs first, so bReset is skipped before any cast to
                // UCDashFault.
                if (tmp.GetType().Name != "Button" &&
                    reg.Address == ((UCDashFault)tmp).Register.Address &&
                    reg.Target == ((UCDashFault)tmp).Register.Target)
                {
                    //Check if the ID is set in mask
                    UInt32 tmpMask = (UInt32)((reg.DataValue >> ((UCDashFault)tmp).Id) & 0x01);
                    // For a DataValue of 0x0002, bit 0 is clear, so the id 0 row shows NONE, and
                    // bit 1 is set, so the id 1 row shows FAULT.
                    if (tmpMask == 0x01)
                    {
                        ((UCDashFault)tmp).Status = UCDashFault.FaultType.FAULT;
                    }
                    else
                    {
                        ((UCDashFault)tmp).Status = UCDashFault.FaultType.NONE;
                    }
                    retVal = true;
                }
            }
            return retVal;
        }
        
        /// <summary>
        /// Casts every control in gbStatus, so that box must hold only UCDashMonitor rows; every
        /// matching row gets the raw value.
        /// </summary>
        private bool UpdateMonitor(Register reg)
        {
            bool retVal = false;
            foreach (Control tmp in this.gbStatus.Controls)
            {
                if (reg.Address == ((UCDashMonitor)tmp).Register.Address &&
                    reg.Target == ((UCDashMonitor)tmp).Register.Target)
                {
                    ((UCDashMonitor)tmp).RawValue = reg.DataValue;
                    retVal = true;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Same as UpdateMonitor, for the command rows in gbCommands.
        /// </summary>
        private bool UpdateCommand(Register reg)
        {
            bool retVal = false;
            foreach (Control tmp in this.gbCommands.Controls)
            {
                if (reg.Address == ((UCDashCommand)tmp).Register.Address &&
                    reg.Target == ((UCDashCommand)tmp).Register.Target)
                {
                    ((UCDashCommand)tmp).RawValue = reg.DataValue;
                    retVal = true;
                }
            }
            return retVal;
        }
        
        /// <summary>
        /// Windows Forms runs this on the UI thread; with no Interval set in the designer, the
        /// timer ticks every 100 ms by default.
        /// </summary>
        private void tmrUpdate_Tick(object sender, EventArgs e)
        {
            // Each reply goes to the first of faults, monitors or commands that claims it, so a
            // register matched by a fault row never reaches a monitor with the same address.
            while (myUpQueue.Count > 0)
            {
                Register tmpReg;
                lock (myUpQueue)
                    tmpReg = myUpQueue.Dequeue();
                if (!UpdateFault(tmpReg))
                {
                    if (!UpdateMonitor(tmpReg))
                    {
                        UpdateCommand(tmpReg);
                    }
                }
            }

            if (this.isEnabled)
            {
                //Check for fault timeout (setup register one per second)
                TimeSpan faultPeriod;
                TimeSpan currPeriod;
                faultPeriod = new TimeSpan(0,0,0,0, 1000);
                System.DateTime currTime;
                // A single timestamp paces the fault registers. It is read once before the loop,
                // so every fault register is requested once a second.
                currTime = this.myLastFaultUpdate;
                currPeriod = DateTime.Now.Subtract(currTime);
                foreach (Register tmp in this.myFaultRegs)
                {
                    // With no subscriber the timestamp does not advance, and polling resumes as
                    // soon as one subscribes.
                    if (currPeriod.Ticks >= faultPeriod.Ticks &&
                        this.myRequestDelegate != null)
                    {
                        this.myRequestDelegate(tmp, null);
                        this.myLastFaultUpdate = DateTime.Now;
                    }
                }
                
                //Try to update any monitor registers on defined time periods
                foreach (Control tmp in this.gbStatus.Controls)
                {
                    long count;
                    // Rows with UpdateRate 0 or below, such as the -1 text command, are never
                    // polled.
                    if (((UCDashMonitor)tmp).UpdateRate > 0)
                    {
                        currPeriod = new TimeSpan(0, 0, 0, 0, ((UCDashMonitor)tmp).UpdateRate);
                        currTime = ((UCDashMonitor)tmp).LastUpdate;
                        TimeSpan temp = DateTime.Now.Subtract(currTime);
                        count = temp.Ticks;
                        // This loop leaves LastUpdate unchanged, so the monitor is requested again
                        // on every tick until its LastUpdate moves.
                        if (count >= currPeriod.Ticks
                            && this.myRequestDelegate != null
                            )
                        {
                            this.myRequestDelegate(((UCDashMonitor)tmp).Register, null);
                        }
                    }
                }
                foreach (Control tmp in this.gbCommands.Controls)
                {
                    long count;
                    if (((UCDashCommand)tmp).UpdateRate > 0)
                    {
                        currPeriod = new TimeSpan(0, 0, 0, 0, ((UCDashCommand)tmp).UpdateRate);
                        currTime = ((UCDashCommand)tmp).LastUpdate;
                        TimeSpan temp = DateTime.Now.Subtract(currTime);
                        count = temp.Ticks;
                        // The row's RawValue is copied into its Register.DataValue first, so the
                        // periodic write carries the value currently held in the row.
                        if (count >= currPeriod.Ticks
                            && this.myRequestDelegate != null
                            )
                        {
                            ((UCDashCommand)tmp).Register.DataValue = ((UCDashCommand)tmp).RawValue;
                            this.myRequestDelegate(((UCDashCommand)tmp).Register, null);
                        }
                    }
                }
            }
        }
    }
};
