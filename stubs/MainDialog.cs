// Stand-in for the 3-D viewer (MainDialog), a renderer that is not rebuilt: a plain form that says so, with Close.
using System;
using System.Drawing;
using System.Windows.Forms;
namespace MMOC
{
	public class MainDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button Closebutton;
		private System.ComponentModel.Container components = null;
		public MainDialog()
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
			this.Closebutton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.label1.Location = new System.Drawing.Point(16, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(320, 48);
			this.label1.Text = "Stand-in for the 3-D viewer: the renderer is not part of this build.";
			this.Closebutton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Closebutton.Location = new System.Drawing.Point(136, 76);
			this.Closebutton.Name = "Closebutton";
			this.Closebutton.Size = new System.Drawing.Size(80, 24);
			this.Closebutton.Text = "Close";
			this.CancelButton = this.Closebutton;
			this.ClientSize = new System.Drawing.Size(352, 116);
			this.Controls.Add(this.Closebutton);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MainDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "3D View";
			this.ResumeLayout(false);
		}
	}
}
