/*
 * Modal choice of how material properties are changed. ranman is written only by OK, so Cancel
 * leaves it at its earlier value, which is true on a new dialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
namespace MMOC
{
	// How to modify the material properties: ranman true = random fields, false = by hand (ProDia).
	public class MateriaDia : System.Windows.Forms.Form
	{
		protected System.Windows.Forms.RadioButton radioButton1;
		protected System.Windows.Forms.RadioButton radioButton2;
		private System.Windows.Forms.Button OKbutton;
		private System.Windows.Forms.Button Cancelbutton;
		private System.ComponentModel.Container components = null;
		public bool ranman = true;
		public MateriaDia()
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
			this.radioButton1 = new System.Windows.Forms.RadioButton();
			this.radioButton2 = new System.Windows.Forms.RadioButton();
			this.OKbutton = new System.Windows.Forms.Button();
			this.Cancelbutton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.radioButton1.Checked = true;
			this.radioButton1.Location = new System.Drawing.Point(24, 16);
			this.radioButton1.Name = "radioButton1";
			this.radioButton1.Size = new System.Drawing.Size(240, 24);
			this.radioButton1.Text = "Generate random fields";
			this.radioButton2.Location = new System.Drawing.Point(24, 44);
			this.radioButton2.Name = "radioButton2";
			this.radioButton2.Size = new System.Drawing.Size(240, 24);
			this.radioButton2.Text = "Edit properties by hand";
			this.OKbutton.Location = new System.Drawing.Point(56, 84);
			this.OKbutton.Name = "OKbutton";
			this.OKbutton.Size = new System.Drawing.Size(80, 24);
			this.OKbutton.Text = "OK";
			this.OKbutton.Click += new System.EventHandler(this.OKbutton_Click);
			this.Cancelbutton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Cancelbutton.Location = new System.Drawing.Point(152, 84);
			this.Cancelbutton.Name = "Cancelbutton";
			this.Cancelbutton.Size = new System.Drawing.Size(80, 24);
			this.Cancelbutton.Text = "Cancel";
			this.AcceptButton = this.OKbutton;
			this.CancelButton = this.Cancelbutton;
			this.ClientSize = new System.Drawing.Size(288, 124);
			this.Controls.Add(this.Cancelbutton);
			this.Controls.Add(this.OKbutton);
			this.Controls.Add(this.radioButton2);
			this.Controls.Add(this.radioButton1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MateriaDia";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Modify Material Properties";
			this.ResumeLayout(false);
		}
		private void OKbutton_Click(object sender, System.EventArgs e)
		{
			// Setting DialogResult is what closes the modal dialog; the OK button itself has no
			// DialogResult.
			ranman = radioButton1.Checked;
			DialogResult = DialogResult.OK;
		}
	}
}
