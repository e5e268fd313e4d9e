/*
 * Modal notice that the project was saved; the OK button carries DialogResult.OK, so it closes the
 * dialog without a click handler.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
namespace MMOC
{
	// Tells the user the project is saved.
	public class finsh : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button OKbutton;
		private System.ComponentModel.Container components = null;
		public finsh(int i)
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
			this.OKbutton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.label1.Location = new System.Drawing.Point(16, 20);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(240, 24);
			this.label1.Text = "The project is saved.";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.OKbutton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OKbutton.Location = new System.Drawing.Point(96, 60);
			this.OKbutton.Name = "OKbutton";
			this.OKbutton.Size = new System.Drawing.Size(80, 24);
			this.OKbutton.Text = "OK";
			this.AcceptButton = this.OKbutton;
			this.ClientSize = new System.Drawing.Size(272, 100);
			this.Controls.Add(this.OKbutton);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "finsh";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Save";
			this.ResumeLayout(false);
		}
	}
}
