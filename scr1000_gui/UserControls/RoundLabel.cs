/*
 * Draws a label as a pill-shaped capsule filled with a chosen color, then lets the base Label draw
 * its text on top. OnPaint builds the shape with GetRoundRectPath. The BackColor property stores
 * the fill color and keeps the base background transparent, so only the capsule shows.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

// Used to generate rounded label areas

namespace scr1000_gui.UserControls
{
    public class RoundLabel : System.Windows.Forms.Label 
    {
        /// <summary>
        /// Fill color of the capsule; the base BackColor itself stays transparent.
        /// </summary>
        private Color myBackColor = System.Drawing.Color.Lime;

        public RoundLabel() : base()
        {
            this.SetStyle(ControlStyles.UserPaint, true);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle Rectangle = new Rectangle(0, 0, this.Width-1, this.Height);
            GraphicsPath GraphicsPath = GetRoundRectPath(ref Rectangle);
            // Both gradient colors are the same, so this gives a solid fill.
            LinearGradientBrush LinearGradientBrush = new LinearGradientBrush(Rectangle, myBackColor, myBackColor, LinearGradientMode.Horizontal);

            e.Graphics.FillPath(LinearGradientBrush, GraphicsPath);
            LinearGradientBrush.Dispose();
            GraphicsPath.Dispose();
            Rectangle.Inflate(-10, 0);
            base.BackColor = System.Drawing.Color.Transparent;
            
            base.OnPaint(e);
        }

        private static GraphicsPath GetRoundRectPath(ref Rectangle rect)
        {
            GraphicsPath GraphicsPath = new GraphicsPath();
            float Height = rect.Height;      
            float HalfHeight = Height / 2;   
            float LeftSideX = rect.X + HalfHeight;
            // For a 100x20 label, rect is 99 wide, so Width = 0 + 99 - 20 - 2 = 77. The middle
            // runs from 10 to 87, and the right pie spans 77 to 97.
            float Width = rect.X + rect.Width - Height - 2;
            float TopSideY = rect.Y;
            float BottomSideY = rect.Y + Height;

            RectangleF RectangleF = new RectangleF(LeftSideX, TopSideY, Width, BottomSideY); // middle Parts                    

            // Starts at the top (270 degrees) and sweeps 180 counterclockwise to draw the left
            // half circle.
            GraphicsPath.AddPie(rect.X, TopSideY, Height, Height, 270, -180);
            GraphicsPath.AddRectangle(RectangleF);
            GraphicsPath.AddPie(Width, TopSideY, Height, Height, 270, 180);
            // Writes back through ref: the caller's rect moves to the straight part and narrows.
            rect.X = (int)LeftSideX;
            rect.Y = (int)TopSideY;
            rect.Width = (int)Width - 2;
            GraphicsPath.CloseFigure();

            return GraphicsPath;
        }

        /// <summary>
        /// Hides Label.BackColor, so only calls made through a RoundLabel reference reach this
        /// setter.
        /// </summary>
        new public Color BackColor
        {
            get { return myBackColor; }
            set
            {
                myBackColor = value;
                base.BackColor = System.Drawing.Color.Transparent;
                this.UpdateStyles();
            }
        }

    }
}
