/*
 * Shows a grid of device registers for one direction: reads to monitor, or writes to send. Each
 * direction has one shared form, handed out by GetChildInstance. Rows come from AddRegister,
 * either as presets at userLevel 1 or through the Add button. After Start, tmrRequest raises
 * RequestHandler for each ticked row once its own rate has passed, timed by the hidden Tx Timer
 * column. Replies come back through UpdateValue, possibly from another thread, and wait in a
 * locked queue until tmrUpdate writes them into the grid and flags rows that have gone quiet. Stop
 * halts requests at once, and bgStop lets the queue drain before tmrUpdate stops.
 */
using System;
using System.Windows.Forms;
using EnumExtensions;
using scr1000_gui.classes;
using System.ComponentModel;
using System.Collections.Generic;

namespace scr1000_gui.Forms
{
    public partial class RegisterForm : Form
    {
        #region Enumerations
        /// <summary>
        /// The numeric values double as indexes into m_MonitorForm: RX_MONITOR is slot 0 and
        /// TX_COMMANDS is slot 1.
        /// </summary>
        public enum RegisterDirection
        {
            [EnumDescription("Monitor Received Registers")]
            RX_MONITOR = 0,
            [EnumDescription("Send Command Registers")]
            TX_COMMANDS
        }
        #endregion // Enumerations

        #region Attributes
        /// <summary>
        /// Lower bound in milliseconds for every row rate and for the Rate box. It is read and
        /// written through SampleTime, which never stores less than 5.
        /// </summary>
        int minUpdateTime = 5;
        /// <summary>
        /// Shared instances handed out by GetChildInstance, one for each RegisterDirection.
        /// </summary>
        private static RegisterForm[] m_MonitorForm = new RegisterForm[2];
        private RegisterDirection myFormType;
        /// <summary>
        /// Inside this class, EventHandler names this bool-returning delegate, not
        /// System.EventHandler. tmrRequest_Tick invokes it and does not use the bool it returns.
        /// </summary>
        public delegate bool EventHandler(object sender, EventArgs e);
        /// <summary>
        /// Filled by UpdateValue and emptied on tmrUpdate ticks, so received registers reach the
        /// grid on the UI thread. UpdateValue runs on MainForm's handler thread, so the queue is
        /// changed only under its lock.
        /// </summary>
        private Queue<Register> toBeUpdated;
        /// <summary>
        /// Set by Start and cleared by Stop. UpdateValue accepts registers only while it is true,
        /// and bgStop_RunWorkerCompleted checks it before stopping tmrUpdate.
        /// </summary>
        private bool isEnabled;
        /// <summary>
        /// Invoked by tmrRequest_Tick with the new Register as sender and null event args.
        /// Subscribers attach through RequestHandler.
        /// </summary>
        private event EventHandler myRequestDelegate;
        #endregion // Attributes

        #region Constructors & Destructor
        /// <summary>
        /// Used to create a dialog box.
        /// </summary>
        /// <param name="regDir">What type of register form to create.</param>
        public RegisterForm(RegisterDirection regDir)
        {
            // Must run first: SetRxMode and SetTxMode call AddRegister, which writes into dgvParms
            // and its columns created here.
            InitializeComponent();
            // Created before any Start or UpdateValue call can lock on it or enqueue to it.
            toBeUpdated = new Queue<Register>();
            switch (regDir)
            {
                case RegisterDirection.RX_MONITOR:
                    SetRxMode();
                    break;
                case RegisterDirection.TX_COMMANDS:
                    SetTxMode();
                    break;
            }
        }

        /// <summary>
        /// Destructor that ensures the timer is stopped and the dialog is disposed.
        /// </summary>
        ~RegisterForm()
        {
            tmrRequest.Stop();
            tmrUpdate.Stop();
            toBeUpdated.Clear();
            this.Dispose();
        }
        #endregion Constructors & Destructor

        #region Helper Functions
        //***********************************//
        private void SetRxMode()
        {
            // Columns Value and Raw Data stay read-only here, because received data fills them.
            // Scaling and Sample Time stay editable, as set in the designer.
            this.myFormType = RegisterDirection.RX_MONITOR;
            this.colValue.ReadOnly = true;
            this.colRawValue.ReadOnly = true;
            this.Text = "Monitor Parameters";
            // The preset rows below are added only when the user level setting is 1. At any other
            // level the grid starts empty.
            if (Properties.Settings.Default.userLevel == 1)
            {
                Register tmpReg;
                // The six identification rows all use target argument 1 and a 30000 ms rate.
                tmpReg = new Register(Register.ModifierType.READ, 1, 0x7FF0);
                this.AddRegister(tmpReg, 30000, "SW Rev");
                tmpReg = new Register(Register.ModifierType.READ, 1, 0x7FF3);
                this.AddRegister(tmpReg, 30000, "SW Part");
                tmpReg = new Register(Register.ModifierType.READ, 1, 0x7FF1);
                this.AddRegister(tmpReg, 30000, "PLD Rev");
                tmpReg = new Register(Register.ModifierType.READ, 1, 0x7FF2);
                this.AddRegister(tmpReg, 30000, "HW Rev");
                tmpReg = new Register(Register.ModifierType.READ, 1, 0x7FF5);
                this.AddRegister(tmpReg, 30000, "Bootloader Rev");
                tmpReg = new Register(Register.ModifierType.READ, 1, 0x7FF4);
                this.AddRegister(tmpReg, 30000, "Bootloader Part");
                // Each call takes the current i and then increments it, so the 17 ADC rows get
                // 0x6001 through 0x6011 in order. Each also passes the same decimal as its fourth
                // argument, the position that bAdd_Click fills from the Scaling box.
                ushort i = 0x6001;
                int sampleTime = 5000;
                tmpReg = new Register(Register.ModifierType.READ, 1, i++, (decimal)30517578E-12);
                this.AddRegister(tmpReg, sampleTime, "ADC - VLINE_BA");
                tmpReg = new Register(Register.ModifierType.READ, 1, i++, (decimal)30517578E-12);
                this.AddRegister(tmpReg, sampleTime, "ADC - VLINE_CB");
                tmpReg = new Register(Register.ModifierType.READ, 1, i++, (decimal)30517578E-12);
                this.AddRegister(tmpReg, sampleTime, "ADC - 10V Mon");
                tmpReg = new Register(Register.ModifierType.READ, 1, i++, (decimal)30517578E-12);
                this.AddRegister(tmpReg, sampleTime, "ADC - DCLINE");
                tmpReg = new Register(Register.ModifierType.READ, 1, i++, (decimal)30517578E-12);
                this.AddRegister(tmpReg, sampleTime, "ADC - CT_A");
                tmpReg = new Register(Register.ModifierType.READ, 1, i++, (decimal)30517578E-12);
                this.AddRegister(tmpReg, sampleTime, "ADC - CT_B");
                tmpReg = new Register(Register.ModifierType.READ, 1, i++, (decimal)30517578E-12);
                this.AddRegister(tmpReg, sampleTime, "ADC - CT_C");
                tmpReg = new Register(Register.ModifierType.READ, 1, i++, (decimal)30517578E-12);
                this.AddRegister(tmpReg, sampleTime, "ADC - LEM");
                tmpReg = new Register(Register.ModifierType.READ, 1, i++, (decimal)30517578E-12);
                this.AddRegister(tmpReg, sampleTime, "ADC - AIN0");
                tmpReg = new Register(Register.ModifierType.READ, 1, i++, (decimal)30517578E-12);
                this.AddRegister(tmpReg, sampleTime, "ADC - AIN1");
                tmpReg = new Register(Register.ModifierType.READ, 1, i++, (decimal)30517578E-12);
                this.AddRegister(tmpReg, sampleTime, "ADC - AIN2");
                tmpReg = new Register(Register.ModifierType.READ, 1, i++, (decimal)30517578E-12);
                this.AddRegister(tmpReg, sampleTime, "ADC - Thermistor");
                tmpReg = new Register(Register.ModifierType.READ, 1, i++, (decimal)30517578E-12);
                this.AddRegister(tmpReg, sampleTime, "ADC - REF 1.5");
                tmpReg = new Register(Register.ModifierType.READ, 1, i++, (decimal)30517578E-12);
                this.AddRegister(tmpReg, sampleTime, "ADC - 15V Mon");
                tmpReg = new Register(Register.ModifierType.READ, 1, i++, (decimal)30517578E-12);
                this.AddRegister(tmpReg, sampleTime, "ADC - -15V Mon");
                tmpReg = new Register(Register.ModifierType.READ, 1, i++, (decimal)30517578E-12);
                this.AddRegister(tmpReg, sampleTime, "ADC - Net");
                tmpReg = new Register(Register.ModifierType.READ, 1, i++, (decimal)30517578E-12);
                this.AddRegister(tmpReg, sampleTime, "ADC - Temp");
                // i restarts for the nine DIG IN, PLD SPARE IN and RS-485 rows, which get 0x6030
                // through 0x6038. These use the shorter constructor form without a decimal
                // argument.
                i = 0x6030;
                tmpReg = new Register(Register.ModifierType.READ, 1, i++);
                this.AddRegister(tmpReg, sampleTime, "DIG IN 0");
                tmpReg = new Register(Register.ModifierType.READ, 1, i++);
                this.AddRegister(tmpReg, sampleTime, "DIG IN 1");
                tmpReg = new Register(Register.ModifierType.READ, 1, i++);
                this.AddRegister(tmpReg, sampleTime, "DIG IN 2");
                tmpReg = new Register(Register.ModifierType.READ, 1, i++);
                this.AddRegister(tmpReg, sampleTime, "DIG IN 3");
                tmpReg = new Register(Register.ModifierType.READ, 1, i++);
                this.AddRegister(tmpReg, sampleTime, "PLD SPARE IN - 0");
                tmpReg = new Register(Register.ModifierType.READ, 1, i++);
                this.AddRegister(tmpReg, sampleTime, "PLD SPARE IN - 1");
                tmpReg = new Register(Register.ModifierType.READ, 1, i++);
                this.AddRegister(tmpReg, sampleTime, "PLD SPARE IN - 2");
                tmpReg = new Register(Register.ModifierType.READ, 1, i++);
                this.AddRegister(tmpReg, sampleTime, "PLD SPARE IN - 3");
                tmpReg = new Register(Register.ModifierType.READ, 1, i++);
                this.AddRegister(tmpReg, sampleTime, "RS-485 RXB");
                // The four PLD rows get 0x6044 through 0x6047.
                i = 0x6044;
                tmpReg = new Register(Register.ModifierType.READ, 1, i++);
                this.AddRegister(tmpReg, sampleTime, "PLD DSP_TRIGGER");
                tmpReg = new Register(Register.ModifierType.READ, 1, i++);
                this.AddRegister(tmpReg, sampleTime, "PLD DSP_SCR_EN");
                tmpReg = new Register(Register.ModifierType.READ, 1, i++);
                this.AddRegister(tmpReg, sampleTime, "PLD DSP_FAULT");
                tmpReg = new Register(Register.ModifierType.READ, 1, i++);
                this.AddRegister(tmpReg, sampleTime, "PLD INTR");
                // Each single row gets its own i set just before it, so the increment after use
                // has no effect on the next row.
                i = 0x6053;
                tmpReg = new Register(Register.ModifierType.READ, 1, i++);
                this.AddRegister(tmpReg, sampleTime, "DSP2PLD_TDO");
                i = 0x6059;
                tmpReg = new Register(Register.ModifierType.READ, 1, i++);
                this.AddRegister(tmpReg, sampleTime, "SLV_SCR_ENA");
                i = 0x605A;
                tmpReg = new Register(Register.ModifierType.READ, 1, i++);
                this.AddRegister(tmpReg, sampleTime, "MST_FLT_IN");
                // The sixteen peak rows get 0x6090 through 0x609F.
                i = 0x6090;
                tmpReg = new Register(Register.ModifierType.READ, 1, i++);
                this.AddRegister(tmpReg, sampleTime, "ADC 0 - Peak");
                tmpReg = new Register(Register.ModifierType.READ, 1, i++);
                this.AddRegister(tmpReg, sampleTime, "ADC 1 - Peak");
                tmpReg = new Register(Register.ModifierType.READ, 1, i++);
                this.AddRegister(tmpReg, sampleTime, "ADC 2 - Peak");
                tmpReg = new Register(Register.ModifierType.READ, 1, i++);
                this.AddRegister(tmpReg, sampleTime, "ADC 3 - Peak");
                tmpReg = new Register(Register.ModifierType.READ, 1, i++);
                this.AddRegister(tmpReg, sampleTime, "ADC 4 - Peak");
                tmpReg = new Register(Register.ModifierType.READ, 1, i++);
                this.AddRegister(tmpReg, sampleTime, "ADC 5 - Peak");
                tmpReg = new Register(Register.ModifierType.READ, 1, i++);
                this.AddRegister(tmpReg, sampleTime, "ADC 6 - Peak");
                tmpReg = new Register(Register.ModifierType.READ, 1, i++);
                this.AddRegister(tmpReg, sampleTime, "ADC 7 - Peak");
                tmpReg = new Register(Register.ModifierType.READ, 1, i++);
                this.AddRegister(tmpReg, sampleTime, "ADC 8 - Peak");
                tmpReg = new Register(Register.ModifierType.READ, 1, i++);
                this.AddRegister(tmpReg, sampleTime, "ADC 9 - Peak");
                tmpReg = new Register(Register.ModifierType.READ, 1, i++);
                this.AddRegister(tmpReg, sampleTime, "ADC 10 - Peak");
                tmpReg = new Register(Register.ModifierType.READ, 1, i++);
                this.AddRegister(tmpReg, sampleTime, "ADC 11 - Peak");
                tmpReg = new Register(Register.ModifierType.READ, 1, i++);
                this.AddRegister(tmpReg, sampleTime, "ADC 12 - Peak");
                tmpReg = new Register(Register.ModifierType.READ, 1, i++);
                this.AddRegister(tmpReg, sampleTime, "ADC 13 - Peak");
                tmpReg = new Register(Register.ModifierType.READ, 1, i++);
                this.AddRegister(tmpReg, sampleTime, "ADC 14 - Peak");
                tmpReg = new Register(Register.ModifierType.READ, 1, i++);
                this.AddRegister(tmpReg, sampleTime, "ADC 15 - Peak");
            }
            
            // AddRegister ticks every row it adds, but this loop unticks them all by writing the
            // column's FalseValue. Preset rows therefore send no requests until the user ticks
            // them. With no rows, the loop does nothing.
            for (int i = 0; i < dgvParms.Rows.Count; i++)
            {
                ((DataGridViewCheckBoxCell)dgvParms[colEnabled.Index, i]).Value =
                    ((DataGridViewCheckBoxCell)dgvParms[colEnabled.Index, i]).FalseValue;
            }
        }
        //***********************************//
        private void SetTxMode()
        {
            this.myFormType = RegisterDirection.TX_COMMANDS;
            // Both columns are made editable so the user can set the data to send.
            // dgvParms_CellEndEdit keeps Value and Raw Data consistent through the row's Scaling.
            this.colValue.ReadOnly = false;
            this.colRawValue.ReadOnly = false;
            this.Text = "Command Parameters";
            if (Properties.Settings.Default.userLevel == 1)
            {
                Register tmpReg;
                // Unlike the other TX presets, this row is built with 0x795A as its fifth argument
                // instead of 0, and it uses a 5000 ms rate.
                tmpReg = new Register(Register.ModifierType.WRITE, 1, 0x6000, 0x795A, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, 5000, "Test En Password");
                // The TX presets all use a 30000 ms rate, and each takes the next i: the two DAC
                // rows get 0x6018 and 0x6019.
                ushort i = 0x6018;
                int sampleTime = 30000;
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++, 
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "DAC 0");
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++, 
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "DAC 1");
                // The 13 rows from DIG OUT 0 to LED Test Enable get 0x6020 through 0x602C.
                i = 0x6020;
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "DIG OUT 0");
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "DIG OUT 1");
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "DIG OUT 2");
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "DIG OUT 3");
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "SPARE OUT 0");
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "SPARE OUT 1");
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "SPARE OUT 2");
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "SPARE OUT 3");
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "AIN_SEL 0");
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "AIN_SEL 1");
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "AIN_SEL 2");
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "RS-485 TXB");
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "LED Test Enable");
                // The four FORCE rows get 0x6040 through 0x6043.
                i = 0x6040;
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "FORCE DSP_TRIGGER");
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "FORCE DSP_SCR_EN");
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "FORCE DSP_FAULT");
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "FORCE PLD_INTR");
                // The three FORCE DSP2PLD rows get 0x6050 through 0x6052.
                i = 0x6050;
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "FORCE DSP2PLD_TDI");
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "FORCE DSP2PLD_TMS");
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "FORCE DSP2PLD_TCK");
                i = 0x6058;
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "FORCE SLV_FLT_OUT");
                i = 0x605B;
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "FORCE MST_SCR_ENA");
                // The 16 rows from SCR CMP 0 to EXT_GATE_EN get 0x6060 through 0x606F.
                i = 0x6060;
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "SCR CMP 0");
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "SCR CMP 1");
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "SCR CMP 2");
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "SCR CMP 3");
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "SCR CMP 4");
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "SCR CMP 5");
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "DUTY TOTAL COUNT");
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "DUTY ON COUNT");
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "DUTY ENABLE");
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "PLL OVERRIDE");
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "A OFF TIME");
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "A ON TIME");
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "B OFF TIME");
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "B ON TIME");
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "B COUNT");
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "EXT_GATE_EN");
                // The sixteen peak reset rows get 0x6080 through 0x608F.
                i = 0x6080;
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "ADC 0 Peak Reset");
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "ADC 1 Peak Reset");
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "ADC 2 Peak Reset");
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "ADC 3 Peak Reset");
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "ADC 4 Peak Reset");
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "ADC 5 Peak Reset");
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "ADC 6 Peak Reset");
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "ADC 7 Peak Reset");
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "ADC 8 Peak Reset");
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "ADC 9 Peak Reset");
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "ADC 10 Peak Reset");
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "ADC 11 Peak Reset");
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "ADC 12 Peak Reset");
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "ADC 13 Peak Reset");
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "ADC 14 Peak Reset");
                tmpReg = new Register(Register.ModifierType.WRITE, 1, i++,
                    0, 1M, Register.DataSize.SIZE_16_BITS);
                this.AddRegister(tmpReg, sampleTime, "ADC 15 Peak Reset");
            }
            
            // This does the same as the loop in SetRxMode: every preset command row starts
            // unticked, so nothing is written until the user enables a row.
            for (int i = 0; i < dgvParms.Rows.Count; i++)
            {
                ((DataGridViewCheckBoxCell)dgvParms[colEnabled.Index, i]).Value =
                    ((DataGridViewCheckBoxCell)dgvParms[colEnabled.Index, i]).FalseValue;
            }
        }
        //***********************************//
        public static RegisterForm GetChildInstance(Form owner, RegisterDirection type)
        {
            // One RegisterForm exists for each direction. While it is alive, the existing form of
            // that direction is returned.
            if (m_MonitorForm[(int)type] == null || m_MonitorForm[(int)type].IsDisposed )
            {
                // A new form is created only when the slot is empty or its form has been disposed.
                // OnClosing normally only hides the form, so the same instance, with its rows,
                // comes back on later calls.
                m_MonitorForm[(int)type] = new RegisterForm(type);
            }
            // The owner is assigned again on every call, including when an existing instance is
            // reused. OnClosing relies on this parent being a MainForm.
            m_MonitorForm[(int)type].MdiParent = owner;

            return m_MonitorForm[(int)type];
        }
        //***********************************//
        protected override void OnClosing(CancelEventArgs e)
        {
            // The cast requires the MDI parent to be a MainForm. GetChildInstance sets the parent,
            // so the form must be shown through it.
            MainForm parentForm = (MainForm)this.MdiParent;

            // While the main window stays open, closing only hides this form. That keeps the
            // shared instance and its grid alive for GetChildInstance. When the parent is closing,
            // the form closes normally and is disposed.
            if (parentForm.ParentClosingEvent == false)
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

        /// <summary>
        /// components holds the two timers and the context menu, which the designer created with
        /// this container. Disposing it stops and releases them together with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void RegisterForm_VisibleChanged(object sender, EventArgs e)
        {
        }
        //***********************************//
        public bool IsEnabled
        {
            // True between Start and Stop.
            get { return isEnabled; }
        }
        //***********************************//
        public int SampleTime
        {
            // A value below 5 is stored as 5. For example, SampleTime = 2 makes the getter return
            // 5, and SampleTime = 20 returns 20.
            set
            {
                if (value < 5) minUpdateTime = 5;
                else minUpdateTime = value;
            }
            get
            {
                return minUpdateTime;
            }
        }
        //***********************************//
        public event EventHandler RequestHandler
        {
            // Forwards subscriptions to the private myRequestDelegate event, so outside code can
            // attach handlers but cannot raise the event.
            add { this.myRequestDelegate += value; }
            remove { this.myRequestDelegate -= value; }
        }
        //***********************************//
        public RegisterDirection FormType
        {
            get { return this.myFormType; }
        }
        #endregion Helper Functions
        #region Event Handlers

        #region Configure
        /// <summary>
        /// Builds one register from the Configuration boxes and adds it through AddRegister. That
        /// call asks before overwriting a row with the same target and address, and raises a rate
        /// below SampleTime to it.
        /// </summary>
        private void bAdd_Click(object sender, EventArgs e)
        {
            Register.ModifierType direction;
            // The new register's direction follows the form type: READ for a monitor form, WRITE
            // for a command form.
            if (this.FormType == RegisterDirection.RX_MONITOR)
            {
                direction = Register.ModifierType.READ;
            }
            else
            {
                direction = Register.ModifierType.WRITE;
            }

            //Start by putting the stuff into a register.
            Register tmpReg = new Register(direction,
                byte.Parse(this.txtTarget.Text),   
                ushort.Parse(this.txtAddress.Text),
                decimal.Parse(this.txtScaling.Text));

            //Now use the (overloaded) Add function to complete the action.
            this.AddRegister(tmpReg, int.Parse(txtRate.Text), txtName.Text);
        }
        //***********************************//  ONLY ACEPTS NUMBERS
        private void txtTarget_TextChanged(object sender, EventArgs e)
        {
            // Text that does not fit in a byte, such as "300", "-1" or an empty box, is replaced
            // by 1. For example, "12a" becomes "1".
            byte holder;
            if (!byte.TryParse(txtTarget.Text, out holder))
            {
                holder = 1;
            }
            // Writing Text here raises TextChanged again. By then the text is already a plain
            // byte, so it is rewritten unchanged.
            txtTarget.Text = holder.ToString();
            // Assigning Text puts the caret back at the start, so it is moved to the end to let
            // typing continue.
            txtTarget.SelectionStart = txtTarget.Text.Length;
        }
        //***********************************//
        private void txtAddress_TextChanged(object sender, EventArgs e)
        {
            // Accepts 0 to 65535 only. Any other text, such as "70000" or an empty box, becomes 1.
            ushort holder;
            if (!ushort.TryParse(txtAddress.Text, out holder))
            {
                holder = 1;
            }
            txtAddress.Text = holder.ToString();
            txtAddress.SelectionStart = txtAddress.Text.Length;
        }
        //***********************************//
        private void txtScaling_TextChanged(object sender, EventArgs e)
        {
            decimal holder;
            // A lone "." becomes 0 and any other unparsable text becomes 1, so "abc" becomes "1".
            if (!decimal.TryParse(txtScaling.Text, out holder))  // CHANGES TO NUMBER 1 IF NOT A NUMBER
            {
                if (txtScaling.Text == ".")
                {
                    holder = 0;
                }
                else
                {
                    holder = 1;
                }
            }

            // A trailing point is put back after the number so a fraction can still be typed. "2."
            // parses to 2 and is shown again as "2.", and "." becomes "0.".
            if (txtScaling.Text.Length >= 1 &&
                txtScaling.Text[txtScaling.Text.Length - 1] == '.')
            {
                txtScaling.Text = holder.ToString() + ".";
            }
            else
            {
                txtScaling.Text = holder.ToString();
            }
            txtScaling.SelectionStart = this.txtScaling.Text.Length;
        }
        //***********************************//
        private void txtRate_TextChanged(object sender, EventArgs e)
        {
            int holder;
            // Unparsable text becomes 1, and anything below SampleTime is then raised to it. An
            // empty box therefore turns into "5" under the default minimum, and "1000" stays as it
            // is.
            if (!int.TryParse(txtRate.Text, out holder))
            {
                holder = 1;
            }

            if (holder < this.SampleTime)
            {
                holder = this.SampleTime;
            }

            txtRate.Text = holder.ToString();
            txtRate.SelectionStart = txtRate.Text.Length;
        }
        #endregion // Configure

        #region DataGridView Stuff
        //***********************************//
        private void dgvParms_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            int holdI;
            decimal holdD;
            decimal holdScale;

            // Ticking or unticking a row resets its receive time. Without this, a row enabled
            // after a long pause would be marked "Out of Date" on the next tmrUpdate tick before
            // any reply had a chance to arrive.
            if (e.ColumnIndex == this.colEnabled.Index)
            {
                dgvParms.Rows[e.RowIndex].Cells[colRxTimer.Index].Value = DateTime.Now;
            }
            else if(e.ColumnIndex == this.colRate.Index)
            {
                // A rate that does not parse, or that is below SampleTime, is replaced by
                // SampleTime. For example, "abc" or "2" becomes 5. The cell is stored back as an
                // int, and later readers use ToString on it.
                if (!int.TryParse(dgvParms[e.ColumnIndex, e.RowIndex].Value.ToString(), out holdI))
                    holdI = this.SampleTime;
                if (holdI < this.SampleTime)
                    holdI = this.SampleTime;

                dgvParms[e.ColumnIndex, e.RowIndex].Value = holdI;
            }
            else if (e.ColumnIndex == this.colScaling.Index)
            {
                // A scaling that does not parse is rebuilt from the other two columns: value 50
                // with raw 100 gives 0.5; with raw 0 it becomes 1, as in the Scaling box. A valid
                // scaling recomputes the value instead: scaling 0.5 with raw 200 gives 100.
                if (!decimal.TryParse(dgvParms[e.ColumnIndex, e.RowIndex].Value.ToString(), out holdD))
                {
                    // Default for the rebuild case. It is kept when the raw value is 0, to avoid
                    // dividing by zero.
                    holdD = 1;
                    if (decimal.Parse(dgvParms[colRawValue.Index, e.RowIndex].Value.ToString()) != 0)
                        holdD = decimal.Parse(dgvParms[colValue.Index, e.RowIndex].Value.ToString()) / decimal.Parse(dgvParms[colRawValue.Index, e.RowIndex].Value.ToString());
                }
                else
                {
                    // With a valid scaling, only the Value column is recomputed from Raw Data, and
                    // Raw Data is left unchanged.
                    holdScale = holdD * decimal.Parse(dgvParms[colRawValue.Index, e.RowIndex].Value.ToString());
                    dgvParms[colValue.Index, e.RowIndex].Value = holdScale.ToString();
                }
                // Written back as text in both branches, because later code reads every scaling
                // through ToString and decimal.Parse.
                dgvParms[e.ColumnIndex, e.RowIndex].Value = holdD.ToString();
            }
            else if (e.ColumnIndex == this.colRawValue.Index)
            {
                // A raw entry that is not a whole number is restored from value / scaling, cut
                // toward zero by the int cast: value 10 with scaling 3 gives 3; with scaling 0 the
                // value itself is taken. A valid raw entry recomputes value = raw × scaling.
                holdScale = decimal.Parse(dgvParms[colScaling.Index, e.RowIndex].Value.ToString());
                // Raw Data must be a whole int, so an entry such as "2.5" takes the restore
                // branch.
                if (!int.TryParse(dgvParms[e.ColumnIndex, e.RowIndex].Value.ToString(), out holdI))
                {
                    holdD = decimal.Parse(dgvParms[colValue.Index, e.RowIndex].Value.ToString());
                    if (holdScale != 0)
                        holdD /= holdScale;
                    // The cast to int drops the fraction: a value of 10 with scaling 4 gives 2.5,
                    // which is stored as "2".
                    dgvParms[e.ColumnIndex, e.RowIndex].Value = ((int)holdD).ToString();
                }
                else
                {
                    holdD = (decimal)holdI * holdScale;
                    dgvParms[colValue.Index, e.RowIndex].Value = holdD.ToString();
                }
            }
            else if (e.ColumnIndex == this.colValue.Index)
            {
                // A value that does not parse, or any value while scaling is 0, is restored from
                // raw × scaling. A valid value sets raw = value / scaling, truncated: value 7.9
                // with scaling 1 gives raw 7, while the value cell keeps 7.9.
                holdScale = decimal.Parse(dgvParms[colScaling.Index, e.RowIndex].Value.ToString());
                // A scaling of 0 leaves no way to derive raw from value, so the value is
                // recomputed as raw × 0 and always becomes 0.
                if (holdScale == 0 || !decimal.TryParse(dgvParms[e.ColumnIndex, e.RowIndex].Value.ToString(), out holdD))
                {
                    holdD = decimal.Parse(dgvParms[colRawValue.Index, e.RowIndex].Value.ToString());
                    holdD *= holdScale;
                    dgvParms[e.ColumnIndex, e.RowIndex].Value = holdD.ToString();
                }
                else
                {
                    holdD /= holdScale;
                    // Only Raw Data receives the truncated result, and the edited value is kept as
                    // typed. tmrRequest_Tick sends Raw Data, so a write carries the truncated
                    // number.
                    dgvParms[colRawValue.Index, e.RowIndex].Value = ((int)holdD).ToString();
                }
            }
        }
        //***********************************//
        /// <summary>
        /// Updates the value on the screen when new data comes in.
        /// </summary>
        /// <param name="newReg">Register that was just received.</param>
        private void UpdateDgv(Register newReg)
        {
            // Runs on the UI thread, called only from tmrUpdate_Tick. A register with no matching
            // row is ignored.
            decimal holdScale = 0;
            foreach (DataGridViewRow row in this.dgvParms.Rows)
            {
                // A match needs both target and address, compared as strings with the text
                // AddRegister stored. The loop breaks after the first match, so only one row is
                // updated.
                if (newReg.Target.ToString() == (string)row.Cells[colTargetId.Name].Value)
                {
                    if (newReg.Address.ToString() == (string)row.Cells[colAddress.Name].Value)
                    {
                        row.Cells[colRawValue.Name].Value = newReg.DataValue.ToString();
                        // The displayed value is raw × scaling: DataValue 200 with scaling 0.5
                        // shows 100.
                        holdScale = (decimal)newReg.DataValue * decimal.Parse(row.Cells[colScaling.Name].Value.ToString());
                        row.Cells[colValue.Name].Value = holdScale;
                        // Refreshing the receive time here is what keeps tmrUpdate_Tick from
                        // flagging this row as out of date.
                        row.Cells[colRxTimer.Name].Value = DateTime.Now;
                        // An empty ErrorString also clears an earlier "Out of Date" mark once
                        // fresh data arrives.
                        if (newReg.ErrorString != null)
                        {
                            row.ErrorText = newReg.ErrorString;
                        }
                        else
                        {
                            row.ErrorText = "";
                        }
                        break;
                    }
                }
            }
        }
        //***********************************//  MOUSE UP (DELETE A ROW)
        private void dgvParms_MouseUp(object sender, MouseEventArgs e)
        {
            // Only a right click on a data row opens the menu. A click on the header or on empty
            // space gives a negative RowIndex and is ignored.
            if (e.Button == MouseButtons.Right)
            {
                DataGridView.HitTestInfo hitTest = dgvParms.HitTest(e.X, e.Y);
                if (hitTest.RowIndex >= 0)
                {
                    // Switching to full-row selection makes SelectedRows reflect the rows about to
                    // be deleted. tsmDgvDelete_Click switches back to cell selection.
                    this.dgvParms.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
                    // With nothing selected, the clicked row is selected. Otherwise every row
                    // holding a selected cell is selected, so a cell selection spanning rows 2 to
                    // 4 deletes all three rows.
                    if (this.dgvParms.SelectedCells.Count == 0)
                    {
                        this.dgvParms.Rows[hitTest.RowIndex].Selected = true;
                    }
                    else
                    {
                        foreach (DataGridViewCell cell in this.dgvParms.SelectedCells)
                        {
                            this.dgvParms.Rows[cell.RowIndex].Selected = true;
                        }
                    }
                    this.cmxDgv.Show(dgvParms, e.Location);
                }
            }
        }
        //***********************************//
        private void tsmDgvDelete_Click(object sender, EventArgs e)
        {
            // Walks SelectedRows from the last entry down, because each Remove shrinks that
            // collection and would shift the entries a forward loop has not reached yet.
            for (int i = (this.dgvParms.SelectedRows.Count - 1); i >= 0; i--)
            {
                this.dgvParms.Rows.Remove(this.dgvParms.SelectedRows[i]);
            }
            this.dgvParms.ClearSelection();
            // Restores the cell selection mode that dgvParms_MouseUp switched away from, so
            // ordinary cell editing works again.
            this.dgvParms.SelectionMode = DataGridViewSelectionMode.CellSelect;
        }
        #endregion // DataGridView Stuff

        #region Timer Events
        //****************BS4 Rx Table Update Timer************************//
        private void tmrUpdate_Tick(object sender, EventArgs e)
        {
            //start by making all of the updates to the table.
            while (this.toBeUpdated.Count > 0)
            {
                // Only the dequeue takes the lock, so UpdateValue can keep enqueuing while each
                // grid update runs. Neither timer's Interval is set, so both tick at the WinForms
                // Timer default of 100 ms.
                Register reg;
                lock (this.toBeUpdated)
                    reg = this.toBeUpdated.Dequeue();
                this.UpdateDgv(reg);
            }
            
            // Staleness is checked only on monitor forms, because command rows receive no replies
            // to refresh their receive time.
            if (this.FormType == RegisterDirection.RX_MONITOR)
            {
                TimeSpan tmpTs;
                DateTime tmpDt;
                foreach (DataGridViewRow row in this.dgvParms.Rows)
                {
                    //if data is enabled to update (Mono gives the FalseValue string, not a bool)
                    if (Convert.ToBoolean(row.Cells[this.colEnabled.Name].EditedFormattedValue))
                    {
                        //get the timeSpan, test data....
                        tmpTs = new TimeSpan(0, 0, 0, 0, int.Parse(row.Cells[colRate.Name].Value.ToString())+500);
                        // A ticked row is flagged when no reply has arrived within its rate plus
                        // 500 ms. For example, a 5000 ms row is marked after 5.5 s of silence, and
                        // UpdateDgv clears the mark on the next reply.
                        tmpDt = (DateTime)row.Cells[this.colRxTimer.Name].Value;
                        if (DateTime.Now.Subtract(tmpDt).Ticks >= tmpTs.Ticks)
                        {
                            row.ErrorText = "Out of Date";
                        }
                    }
                }
            }
        }
        //***********************************//
        private void tmrRequest_Tick(object sender, EventArgs e)
        {
            TimeSpan tmpTs;
            DateTime tmpDt;
            Register tmpReg;
            Register.ModifierType direction;
            // The same timer drives both forms: a monitor form sends READ requests, and a command
            // form sends WRITE commands.
            if (this.FormType == RegisterDirection.RX_MONITOR)
            {
                direction = Register.ModifierType.READ;
            }
            else
            {
                direction = Register.ModifierType.WRITE;
            }
            foreach (DataGridViewRow row in this.dgvParms.Rows)
            {
                //if data is enabled to update
                if (Convert.ToBoolean(row.Cells[this.colEnabled.Name].EditedFormattedValue))
                {
                    //get the timeSpan, test data....
                    tmpTs = new TimeSpan(0, 0, 0, 0, int.Parse(row.Cells[colRate.Name].Value.ToString()));
                    tmpDt = (DateTime)row.Cells[this.colTxTimer.Name].Value;
                    // A row fires once its rate has passed since its last send. Because the check
                    // runs only on each tick, a 5000 ms row goes out on the first tick at or after
                    // 5 s.
                    if (DateTime.Now.Subtract(tmpDt).Ticks >= tmpTs.Ticks)
                    {
                        tmpReg = new Register(direction,
                            byte.Parse(row.Cells[colTargetId.Name].Value.ToString()),
                            ushort.Parse(row.Cells[colAddress.Name].Value.ToString()),
                            decimal.Parse(row.Cells[colScaling.Name].Value.ToString()));
                        // The register carries the row's current Raw Data, not the scaled Value.
                        // For command rows this is the number being written.
                        tmpReg.DataValue = int.Parse(row.Cells[this.colRawValue.Name].Value.ToString());
                        if (myRequestDelegate != null) this.myRequestDelegate(tmpReg, null);
                        // Resetting the send time here starts the next rate interval, so each
                        // ticked row fires at most once per interval. The time is reset even when
                        // no handler is attached.
                        row.Cells[this.colTxTimer.Name].Value = DateTime.Now;
                    }
                }
            }
        }
        #endregion // Timer Events

        #region External Events

        //***********************************//
        private void bgStop_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread and waits, one tmrUpdate interval per poll, until
            // tmrUpdate_Tick on the UI thread has emptied the queue. tmrUpdate must still be
            // running, which Stop ensures.
            while (this.toBeUpdated.Count > 0)
            {
                System.Threading.Thread.Sleep(this.tmrUpdate.Interval);
            }
        }
        //***********************************//
        private void bgStop_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Stopping the update timer only after the queue is empty means values received before
            // Stop still reach the grid. A Start since then keeps it running.
            if (!this.isEnabled)
                this.tmrUpdate.Stop();
        }
        #endregion // External Events
        #endregion // Events

        #region Public Functions
        /// <summary>
        /// Queues a received register so that the table is updated with it.
        /// </summary>
        /// <param name="newVal">Register that was received.</param>
        /// <returns>True if successful, otherwise, false.</returns>
        public bool UpdateValue(Register newVal)
        {
            // A register that arrives while the form is stopped is dropped, and the caller gets
            // false.
            try
            {
                if (this.isEnabled)
                {
                    lock (this.toBeUpdated)
                        this.toBeUpdated.Enqueue(newVal);
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
            return true;
        }
        //***********************************//
        /// <summary>
        /// Starts the form's update operations
        /// </summary>
        /// <returns>True if successful, false otherwise.</returns>
        public bool Start()
        {
            // isEnabled is set before the queue is cleared, so UpdateValue starts accepting
            // registers right away. Any register left over from an earlier run is discarded.
            this.isEnabled = true;
            lock (this.toBeUpdated)
                this.toBeUpdated.Clear();
            // Each row's send time is set to now, so its first request goes out one full rate
            // after Start. For example, a 30000 ms row first fires about 30 s later.
            foreach (DataGridViewRow row in this.dgvParms.Rows)
            {
                row.Cells[colTxTimer.Name].Value = DateTime.Now;
            }
            this.tmrRequest.Start();
            this.tmrUpdate.Start();
            return true;
        }
        //***********************************//
        /// <summary>
        /// Stops the form's update operations
        /// </summary>
        /// <returns>True if successful, false otherwise.</returns>
        public bool Stop()
        {
            // A second Stop while already stopped returns false and does nothing.
            if (this.isEnabled)
            {
                this.isEnabled = false;
                this.tmrRequest.Stop();
                // Requests stop at once, but tmrUpdate keeps running until bgStop sees the queue
                // empty and its completion handler stops it. A worker still busy from an earlier
                // Stop does that for this one too.
                if (!this.bgStop.IsBusy)
                    this.bgStop.RunWorkerAsync();
            }
            else
            {
                return false;
            }
            return true;
        }
        //***********************************//
        /// <summary>
        /// Adds a Register to the list of Registers to be updated.
        /// </summary>
        /// <param name="addReg"></param>
        /// <returns>True if successful, False if failed</returns>
        public bool AddRegister(Register addReg, int upRate, string desc)
        {
            // Left at the matching row when the loop breaks, which makes an overwrite land in that
            // same row. A new row instead gets the index equal to the old row count.
            int rowIndex = 0;    //This is used when inserting the reg.
            DialogResult dResult;
            bool regExist = false;  //Will be true if reg already exists.

            for (rowIndex = 0; rowIndex < this.dgvParms.Rows.Count; rowIndex++)
            {
                // A duplicate is a row with the same target and address, compared as text. Name,
                // scaling and rate are not part of the check.
                if (addReg.Target.ToString() == this.dgvParms[colTargetId.Name, rowIndex].Value.ToString())
                {
                    if (addReg.Address.ToString() == this.dgvParms[colAddress.Name, rowIndex].Value.ToString())
                    {
                        regExist = true;
                        break;
                    }
                }
            }

            if (regExist)
            {
                dResult = MessageBox.Show("This address already exists in the list." +
                    Environment.NewLine + "Would you like to overwrite it?",
                    "Address Exists",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question);
                // Any answer other than Yes keeps the existing row unchanged and returns false.
                if (dResult != DialogResult.Yes)
                {
                    return false;
                }
            }
            else
            {
                rowIndex = this.dgvParms.Rows.Count;
                this.dgvParms.Rows.Add();
            }
            
            //Update all of the data for the row.
            this.dgvParms[this.colEnabled.Name, rowIndex].Value = true;
            this.dgvParms[this.colTargetId.Name, rowIndex].Value = addReg.Target.ToString();
            this.dgvParms[this.colAddress.Name, rowIndex].Value = addReg.Address.ToString();
            this.dgvParms[this.colName.Name, rowIndex].Value = desc;
            this.dgvParms[this.colRawValue.Name, rowIndex].Value = addReg.DataValue.ToString();
            // The rate is clamped to SampleTime: asking for 2 ms stores "5".
            if (upRate < this.SampleTime) upRate = this.SampleTime;
            this.dgvParms[this.colRate.Name, rowIndex].Value = upRate.ToString();
            this.dgvParms[this.colScaling.Name, rowIndex].Value = addReg.Scaling.ToString();
            // The displayed value is computed the same way as in UpdateDgv, as raw × scaling.
            this.dgvParms[this.colValue.Name, rowIndex].Value = (decimal)addReg.DataValue * addReg.Scaling;
            // Both hidden timestamps start at now. Requests then wait one full rate, and staleness
            // is judged from the moment the row was added.
            this.dgvParms[this.colTxTimer.Name, rowIndex].Value = DateTime.Now;
            this.dgvParms[this.colRxTimer.Name, rowIndex].Value = DateTime.Now;

            return true;
        }
        #endregion // Public Functions
    }
}
