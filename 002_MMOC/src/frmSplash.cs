/*
 * Borderless splash form centred on screen. The constructor starts a timer set to 2000 ms, and its
 * first tick closes the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
namespace MMOC
{
	// Start-up screen: program name; closes itself when the timer ticks.
	public class frmSplash : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label nameLabel;
		private System.Windows.Forms.Timer timer;
		private System.ComponentModel.IContainer components = null;
		public frmSplash()
		{
			InitializeComponent();
			timer.Start();
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.nameLabel = new System.Windows.Forms.Label();
			this.timer = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			this.nameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F, System.Drawing.FontStyle.Bold);
			this.nameLabel.Location = new System.Drawing.Point(0, 40);
			this.nameLabel.Name = "nameLabel";
			this.nameLabel.Size = new System.Drawing.Size(360, 40);
			this.nameLabel.Text = "VSAFT2";
			this.nameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.timer.Interval = 2000;
			this.timer.Tick += new System.EventHandler(this.timer_Tick);
			this.ClientSize = new System.Drawing.Size(360, 160);
			this.Controls.Add(this.nameLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "frmSplash";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.ResumeLayout(false);
		}
		private void timer_Tick(object sender, System.EventArgs e)
		{
			// Stopped before Close so the handler runs only once.
			timer.Stop();
			Close();
		}
	}
}
