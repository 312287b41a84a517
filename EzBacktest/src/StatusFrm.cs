/*
 * Status window that shows one line of progress text through StatusText and cancels every close
 * request until its own Close is called.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EzBacktest
{
	class StatusFrm : Form, IStatusTarget
    {
        bool canClose = false;

		private IContainer components;

		public Label lblUpdate;

		public StatusFrm()
		{
			InitializeComponent();
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			if (!canClose)
			{
				e.Cancel = true;
				return;
			}
			else
			{
				base.OnClosing(e);
			}
		}

		/// <summary>
		/// This hides Form.Close, so only calls made through a StatusFrm reference set canClose and
		/// let the window close and be disposed.
		/// </summary>
		public void Close()
		{
			canClose = true;
			base.Close();
			base.Dispose();
		}

		public string StatusText
		{
			get
			{
				return lblUpdate.Text;
			}
			set
			{
				lblUpdate.Text = value;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.lblUpdate = new Label();
			this.SuspendLayout();
			// 
			// lblUpdate
			// 
			this.lblUpdate.AutoSize = true;
			this.lblUpdate.Location = new Point(12, 28);
			this.lblUpdate.Name = "lblUpdate";
			this.lblUpdate.Size = new Size(52, 13);
			this.lblUpdate.TabIndex = 0;
			this.lblUpdate.Text = "Initializing";
			// 
			// StatusFrm
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(518, 74);
			this.Controls.Add(this.lblUpdate);
			this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			this.Name = "StatusFrm";
			this.StartPosition = FormStartPosition.Manual;
			this.Text = "Working...";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
