using System.Drawing;
using System.Windows.Forms;

using scr1000_gui.classes;

namespace scr1000_gui.UserControls
{
    /// <summary>
    /// One dashboard fault lamp: bit Id of the Register's value. The lamp is grey until the first
    /// Status, then green for NONE and red for FAULT.
    /// </summary>
    public class UCDashFault : UserControl
    {
        public enum FaultType
        {
            NONE,
            FAULT
        }

        private int myId;
        private Register myRegister;
        private FaultType myStatus;

        private RoundLabel lblLamp;
        private Label lblName;

        public UCDashFault(int id, string name, Register reg)
        {
            myId = id;
            myRegister = reg;
            myStatus = FaultType.NONE;

            this.lblLamp = new RoundLabel();
            this.lblLamp.Location = new Point(3, 3);
            this.lblLamp.Size = new Size(28, 14);
            this.lblLamp.BackColor = Color.LightGray;
            this.Controls.Add(this.lblLamp);

            this.lblName = new Label();
            this.lblName.AutoEllipsis = true;
            this.lblName.Location = new Point(36, 2);
            this.lblName.Size = new Size(148, 16);
            this.lblName.Text = name;
            this.Controls.Add(this.lblName);

            this.MaximumSize = new Size(190, 20);
            this.MinimumSize = new Size(190, 20);
            this.Size = new Size(190, 20);
        }

        /// <summary>Bit number of the fault in the register's value.</summary>
        public int Id { get { return myId; } }

        public Register Register { get { return myRegister; } }

        public FaultType Status
        {
            get { return myStatus; }
            set
            {
                myStatus = value;
                lblLamp.BackColor = (value == FaultType.FAULT) ? Color.Red : Color.Lime;
                lblLamp.Invalidate();
            }
        }
    }
}
