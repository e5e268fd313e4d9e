using System;
using System.Drawing;
using System.Windows.Forms;
namespace MMOC
{
	// The value given to every element inside a polygon (ranman).
	public class inputDia : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox valueText;
		private System.Windows.Forms.Button OKbutton;
		private System.Windows.Forms.Button Cancelbutton;
		private System.ComponentModel.Container components = null;
		private int selectedPro;
		public float ranman;
		public inputDia(int selectedPro, int materialCount)
		{
			this.selectedPro = selectedPro;
			InitializeComponent();
			if (selectedPro == 12) label1.Text = "Constitutive model (1-4):";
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
			this.valueText = new System.Windows.Forms.TextBox();
			this.OKbutton = new System.Windows.Forms.Button();
			this.Cancelbutton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.label1.Location = new System.Drawing.Point(16, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(150, 20);
			this.label1.Text = "Value:";
			this.valueText.Location = new System.Drawing.Point(168, 14);
			this.valueText.Name = "valueText";
			this.valueText.Size = new System.Drawing.Size(100, 20);
			this.OKbutton.Location = new System.Drawing.Point(56, 52);
			this.OKbutton.Name = "OKbutton";
			this.OKbutton.Size = new System.Drawing.Size(80, 24);
			this.OKbutton.Text = "OK";
			this.OKbutton.Click += new System.EventHandler(this.OKbutton_Click);
			this.Cancelbutton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Cancelbutton.Location = new System.Drawing.Point(152, 52);
			this.Cancelbutton.Name = "Cancelbutton";
			this.Cancelbutton.Size = new System.Drawing.Size(80, 24);
			this.Cancelbutton.Text = "Cancel";
			this.AcceptButton = this.OKbutton;
			this.CancelButton = this.Cancelbutton;
			this.ClientSize = new System.Drawing.Size(288, 92);
			this.Controls.Add(this.Cancelbutton);
			this.Controls.Add(this.OKbutton);
			this.Controls.Add(this.valueText);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "inputDia";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Property Value";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		// Same checks as GeometryGrid.proTextValid.
		private void OKbutton_Click(object sender, System.EventArgs e)
		{
			try
			{
				switch (selectedPro)
				{
					case -1:
						break;
					case 12:
						byte nnn = Convert.ToByte(valueText.Text);
						if (nnn < 1 | nnn > 4) throw (new Exception());
						ranman = nnn;
						break;
					default:
						float nn = Convert.ToSingle(valueText.Text);
						if (nn < 0) throw (new Exception());
						ranman = nn;
						break;
				}
				DialogResult = DialogResult.OK;
			}
			catch
			{
				MessageBox.Show("Wrong data!");
				valueText.Select(0, valueText.Text.Length);
			}
		}
	}
}
