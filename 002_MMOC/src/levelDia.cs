/*
 * Dialog that edits a legend range and a log flag. The constructor copies the caller's values into
 * the public fields and text boxes, and OK overwrites the fields only when the input is valid, so
 * the caller reads them after an OK result.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
namespace MMOC
{
	// Legend range (minData, maxData) and logarithmic scale (log).
	public class levelDia : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox minText;
		private System.Windows.Forms.TextBox maxText;
		private System.Windows.Forms.CheckBox logCheck;
		private System.Windows.Forms.Button OKbutton;
		private System.Windows.Forms.Button Cancelbutton;
		private System.ComponentModel.Container components = null;
		public float minData;
		public float maxData;
		public bool log;
		public levelDia(float min, float max, bool log)
		{
			InitializeComponent();
			minData = min;
			maxData = max;
			this.log = log;
			minText.Text = Convert.ToString(min);
			maxText.Text = Convert.ToString(max);
			logCheck.Checked = log;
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
			this.label2 = new System.Windows.Forms.Label();
			this.minText = new System.Windows.Forms.TextBox();
			this.maxText = new System.Windows.Forms.TextBox();
			this.logCheck = new System.Windows.Forms.CheckBox();
			this.OKbutton = new System.Windows.Forms.Button();
			this.Cancelbutton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.label1.Location = new System.Drawing.Point(16, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(100, 20);
			this.label1.Text = "Minimum:";
			this.minText.Location = new System.Drawing.Point(120, 14);
			this.minText.Name = "minText";
			this.minText.Size = new System.Drawing.Size(150, 20);
			this.label2.Location = new System.Drawing.Point(16, 44);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(100, 20);
			this.label2.Text = "Maximum:";
			this.maxText.Location = new System.Drawing.Point(120, 42);
			this.maxText.Name = "maxText";
			this.maxText.Size = new System.Drawing.Size(150, 20);
			this.logCheck.Location = new System.Drawing.Point(16, 70);
			this.logCheck.Name = "logCheck";
			this.logCheck.Size = new System.Drawing.Size(200, 24);
			this.logCheck.Text = "Logarithmic";
			this.OKbutton.Location = new System.Drawing.Point(56, 106);
			this.OKbutton.Name = "OKbutton";
			this.OKbutton.Size = new System.Drawing.Size(80, 24);
			this.OKbutton.Text = "OK";
			this.OKbutton.Click += new System.EventHandler(this.OKbutton_Click);
			this.Cancelbutton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Cancelbutton.Location = new System.Drawing.Point(152, 106);
			this.Cancelbutton.Name = "Cancelbutton";
			this.Cancelbutton.Size = new System.Drawing.Size(80, 24);
			this.Cancelbutton.Text = "Cancel";
			this.AcceptButton = this.OKbutton;
			this.CancelButton = this.Cancelbutton;
			this.ClientSize = new System.Drawing.Size(288, 146);
			this.Controls.Add(this.Cancelbutton);
			this.Controls.Add(this.OKbutton);
			this.Controls.Add(this.logCheck);
			this.Controls.Add(this.maxText);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.minText);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "levelDia";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Legend";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		// MmocDoc.newNumber splits max - min into the legend classes, so max must exceed min.
		private void OKbutton_Click(object sender, System.EventArgs e)
		{
			try
			{
				float mi = Convert.ToSingle(minText.Text);
				float ma = Convert.ToSingle(maxText.Text);
				// Equal or reversed bounds, such as min 5 and max 5, go to the same catch as text
				// that cannot be parsed.
				if (ma <= mi) throw (new Exception());
				minData = mi;
				maxData = ma;
				log = logCheck.Checked;
				DialogResult = DialogResult.OK;
			}
			catch
			{
				// No DialogResult is set here, so the dialog stays open and the fields keep their
				// earlier values.
				MessageBox.Show("Wrong data!");
			}
		}
	}
}
