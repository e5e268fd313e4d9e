/*
 * Dialog that chooses how a grid line is inserted and with what value. The public lineType and
 * lineData start as the caller's values and are replaced together only after OK passes validation.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
namespace MMOC
{
	// How a grid line is inserted (GeometryGrid case 21): lineType 1 at a percentage of the cell,
	// 2 at a distance, other: the cell split into lineData equal parts.
	public class lineDia : System.Windows.Forms.Form
	{
		private System.Windows.Forms.RadioButton percentRadio;
		private System.Windows.Forms.RadioButton distanceRadio;
		private System.Windows.Forms.RadioButton partsRadio;
		private System.Windows.Forms.TextBox valueText;
		private System.Windows.Forms.Button OKbutton;
		private System.Windows.Forms.Button Cancelbutton;
		private System.ComponentModel.Container components = null;
		public float lineData;
		public int lineType;
		public lineDia(int lineType, float lineSpace)
		{
			InitializeComponent();
			this.lineType = lineType;
			lineData = lineSpace;
			percentRadio.Checked = lineType == 1;
			distanceRadio.Checked = lineType == 2;
			// Any code other than 1 or 2 selects the parts mode, which OK returns as 3.
			partsRadio.Checked = lineType != 1 & lineType != 2;
			valueText.Text = Convert.ToString(lineSpace);
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			this.percentRadio = new System.Windows.Forms.RadioButton();
			this.distanceRadio = new System.Windows.Forms.RadioButton();
			this.partsRadio = new System.Windows.Forms.RadioButton();
			this.valueText = new System.Windows.Forms.TextBox();
			this.OKbutton = new System.Windows.Forms.Button();
			this.Cancelbutton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.percentRadio.Location = new System.Drawing.Point(16, 12);
			this.percentRadio.Name = "percentRadio";
			this.percentRadio.Size = new System.Drawing.Size(256, 22);
			this.percentRadio.Text = "At a percentage of the cell (%)";
			this.distanceRadio.Location = new System.Drawing.Point(16, 36);
			this.distanceRadio.Name = "distanceRadio";
			this.distanceRadio.Size = new System.Drawing.Size(256, 22);
			this.distanceRadio.Text = "At a distance";
			this.partsRadio.Location = new System.Drawing.Point(16, 60);
			this.partsRadio.Name = "partsRadio";
			this.partsRadio.Size = new System.Drawing.Size(256, 22);
			this.partsRadio.Text = "Split into equal parts";
			this.valueText.Location = new System.Drawing.Point(16, 90);
			this.valueText.Name = "valueText";
			this.valueText.Size = new System.Drawing.Size(256, 20);
			this.OKbutton.Location = new System.Drawing.Point(56, 124);
			this.OKbutton.Name = "OKbutton";
			this.OKbutton.Size = new System.Drawing.Size(80, 24);
			this.OKbutton.Text = "OK";
			this.OKbutton.Click += new System.EventHandler(this.OKbutton_Click);
			this.Cancelbutton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Cancelbutton.Location = new System.Drawing.Point(152, 124);
			this.Cancelbutton.Name = "Cancelbutton";
			this.Cancelbutton.Size = new System.Drawing.Size(80, 24);
			this.Cancelbutton.Text = "Cancel";
			this.AcceptButton = this.OKbutton;
			this.CancelButton = this.Cancelbutton;
			this.ClientSize = new System.Drawing.Size(288, 164);
			this.Controls.Add(this.Cancelbutton);
			this.Controls.Add(this.OKbutton);
			this.Controls.Add(this.valueText);
			this.Controls.Add(this.partsRadio);
			this.Controls.Add(this.distanceRadio);
			this.Controls.Add(this.percentRadio);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "lineDia";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Line Insertion";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		// The caller checks the distance against the cell size.
		private void OKbutton_Click(object sender, System.EventArgs e)
		{
			try
			{
				float nn = Convert.ToSingle(valueText.Text);
				int t = percentRadio.Checked ? 1 : distanceRadio.Checked ? 2 : 3;
				// Parts need at least 2, and the other modes more than 0, with a percentage also
				// below 100; for example 100 as a percentage or 1.5 parts is rejected.
				if (t == 3 ? nn < 2 : (nn <= 0 | t == 1 & nn >= 100)) throw (new Exception());
				lineData = nn;
				lineType = t;
				DialogResult = DialogResult.OK;
			}
			catch
			{
				MessageBox.Show("Wrong data!");
				// Highlights the rejected value so it can be retyped, and the dialog stays open.
				valueText.Select(0, valueText.Text.Length);
			}
		}
	}
}
