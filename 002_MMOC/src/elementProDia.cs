/*
 * Modal editor for a single property value, opened with the current value and returned in proData
 * after OK. The label text decides the rule: the constitutive model must be a whole number 1 to 4,
 * any other property a number of at least 0.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
namespace MMOC
{
	// One element's property value (proData), opened with the current value.
	public class elementProDia : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox valueText;
		private System.Windows.Forms.Button OKbutton;
		private System.Windows.Forms.Button Cancelbutton;
		private System.ComponentModel.Container components = null;
		public float proData;
		/// <summary>
		/// This class never sets positive, so here it stays false and 0 is accepted.
		/// </summary>
		protected bool positive; // intervalDia: the value must be above 0
		public elementProDia(string propertyName, float current)
		{
			InitializeComponent();
			label1.Text = propertyName + ":";
			proData = current;
			valueText.Text = Convert.ToString(current);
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
			this.label1.Size = new System.Drawing.Size(256, 20);
			this.valueText.Location = new System.Drawing.Point(16, 40);
			this.valueText.Name = "valueText";
			this.valueText.Size = new System.Drawing.Size(256, 20);
			this.OKbutton.Location = new System.Drawing.Point(56, 76);
			this.OKbutton.Name = "OKbutton";
			this.OKbutton.Size = new System.Drawing.Size(80, 24);
			this.OKbutton.Text = "OK";
			this.OKbutton.Click += new System.EventHandler(this.OKbutton_Click);
			this.Cancelbutton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Cancelbutton.Location = new System.Drawing.Point(152, 76);
			this.Cancelbutton.Name = "Cancelbutton";
			this.Cancelbutton.Size = new System.Drawing.Size(80, 24);
			this.Cancelbutton.Text = "Cancel";
			this.AcceptButton = this.OKbutton;
			this.CancelButton = this.Cancelbutton;
			this.ClientSize = new System.Drawing.Size(288, 116);
			this.Controls.Add(this.Cancelbutton);
			this.Controls.Add(this.OKbutton);
			this.Controls.Add(this.valueText);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "elementProDia";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Element Property";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		// The caller stores the constitutive model as a byte (1-4), other properties as floats >= 0
		// (as GeometryGrid.proTextValid).
		private void OKbutton_Click(object sender, System.EventArgs e)
		{
			try
			{
				// The check compares the exact label, so propertyName must be "Constitutive model"
				// to get the integer rule.
				if (label1.Text == "Constitutive model:")
				{
					byte nnn = Convert.ToByte(valueText.Text);
					// Convert.ToByte already throws for non-integers and values outside 0..255;
					// this line also rejects 0 and 5 to 255.
					if (nnn < 1 | nnn > 4) throw (new Exception());
					proData = nnn;
				}
				else
				{
					float nn = Convert.ToSingle(valueText.Text);
					// A negative value is always rejected; 0 is rejected only when positive is
					// set.
					if (nn < 0 | positive & nn == 0) throw (new Exception());
					proData = nn;
				}
				DialogResult = DialogResult.OK;
			}
			catch
			{
				MessageBox.Show("Wrong data!");
				// Selects the whole text so the user can type over it; proData keeps its previous
				// value.
				valueText.Select(0, valueText.Text.Length);
			}
		}
	}
}
