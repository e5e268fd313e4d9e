/*
 * Builds a fixed, topmost dialog with no control box and no taskbar entry, so the user cannot
 * close it; a label fills the 240 x 64 client area and centres its text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
namespace MMOC
{
	// "Please wait..." box shown (Show + Refresh) during long jobs, then disposed by the caller.
	public class waitdia : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.ComponentModel.Container components = null;
		public waitdia()
		{
			InitializeComponent();
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.label1.Name = "label1";
			this.label1.Text = "Please wait...";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.ClientSize = new System.Drawing.Size(240, 64);
			this.ControlBox = false;
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "waitdia";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "MMOC";
			this.TopMost = true;
			this.ResumeLayout(false);
		}
	}
}
