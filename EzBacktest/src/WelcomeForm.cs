/*
 * Shows a cover panel over the welcome controls, then after a pause slides it left at growing
 * speed and hides it.
 */
using System;
using System.Windows.Forms;

namespace EzBacktest
{
    public partial class WelcomeForm : Form
    {
        public WelcomeForm()
        {
            InitializeComponent();
        }


        int startTick = Environment.TickCount;
        int movePnlStep = 15;        
        private void picLike_Click(object sender, EventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start("http://www.facebook.com/sharer.php?u=http://portfolio-tool.example/");
            }
            catch { }
        }
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            PnlCover.BringToFront();            
        }
        
        int lastMoveTick = 0;
        private void timer1_Tick(object sender, EventArgs e)
        {
            // Holds the cover still for 1.5 seconds after construction.
            if (Environment.TickCount - startTick < 1500)
            {
                return;
            }

            if (PnlCover.Right < 0)
            {
                timer1.Enabled = false;
                PnlCover.Visible = false;
                return;
            }


            // Zero marks the first moving tick, which only records the time so later moves scale
            // with elapsed time.
            if (lastMoveTick == 0)
            {
                lastMoveTick = Environment.TickCount;
                return;
            }
            var diff = Environment.TickCount - lastMoveTick;
            lastMoveTick += diff;
            
            // For example, step 15, 30 ms and width 640 give 15 * 30 * 0.004 = 1.8, truncated to 1
            // pixel.
            PnlCover.Left -= (int)(movePnlStep * diff * 0.004f * (this.Width / 640f));

            if (movePnlStep< 550)
            {
                // Integer growth, so 15 becomes 17; growth stops once the step reaches 550.
                movePnlStep = movePnlStep * 7 / 6;
            }
        }

    }
}
