/*
 * Modal editor for one boundary line: flow type and value, seepage flag, solute type and value.
 * The constructor copies the incoming values into the public fields and onto the controls. OK
 * parses both texts first and only then overwrites all the fields, so Cancel or bad input leaves
 * the caller's values in the fields.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
namespace MMOC
{
	// Boundary line condition. bcType: 1 prescribed head, 0 prescribed flux; solute: 1 concentration,
	// 0 solute flux (read so by MmocDoc.getBoundary).
	public class bcDia : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox flowGroup;
		private System.Windows.Forms.RadioButton headRadio;
		private System.Windows.Forms.RadioButton fluxRadio;
		private System.Windows.Forms.TextBox flowText;
		private System.Windows.Forms.CheckBox seepageCheck;
		private System.Windows.Forms.GroupBox soluteGroup;
		private System.Windows.Forms.RadioButton concRadio;
		private System.Windows.Forms.RadioButton sfluxRadio;
		private System.Windows.Forms.TextBox soluteText;
		private System.Windows.Forms.Button OKbutton;
		private System.Windows.Forms.Button Cancelbutton;
		private System.ComponentModel.Container components = null;
		public int bcType;
		public int solute;
		public float BCData;
		public float BCTranData;
		public bool isSeepage;
		public bcDia(int bcType, int solute, float BCData, float BCTranData, bool isHead, bool isSeepage)
		{
			InitializeComponent();
			this.bcType = bcType;
			this.solute = solute;
			this.BCData = BCData;
			this.BCTranData = BCTranData;
			this.isSeepage = isSeepage;
			// isHead changes only the wording of the first option; the stored code is still 1.
			headRadio.Text = isHead ? "Total head" : "Pressure head";
			headRadio.Checked = bcType == 1;
			// Any bcType other than 1 is shown as flux and comes back as 0 after OK.
			fluxRadio.Checked = bcType != 1;
			flowText.Text = Convert.ToString(BCData);
			seepageCheck.Checked = isSeepage;
			concRadio.Checked = solute == 1;
			// Likewise, any solute code other than 1 is shown as solute flux and is stored back as
			// 0.
			sfluxRadio.Checked = solute != 1;
			soluteText.Text = Convert.ToString(BCTranData);
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			this.flowGroup = new System.Windows.Forms.GroupBox();
			this.headRadio = new System.Windows.Forms.RadioButton();
			this.fluxRadio = new System.Windows.Forms.RadioButton();
			this.flowText = new System.Windows.Forms.TextBox();
			this.seepageCheck = new System.Windows.Forms.CheckBox();
			this.soluteGroup = new System.Windows.Forms.GroupBox();
			this.concRadio = new System.Windows.Forms.RadioButton();
			this.sfluxRadio = new System.Windows.Forms.RadioButton();
			this.soluteText = new System.Windows.Forms.TextBox();
			this.OKbutton = new System.Windows.Forms.Button();
			this.Cancelbutton = new System.Windows.Forms.Button();
			this.flowGroup.SuspendLayout();
			this.soluteGroup.SuspendLayout();
			this.SuspendLayout();
			this.headRadio.Location = new System.Drawing.Point(12, 20);
			this.headRadio.Name = "headRadio";
			this.headRadio.Size = new System.Drawing.Size(120, 22);
			this.fluxRadio.Location = new System.Drawing.Point(12, 44);
			this.fluxRadio.Name = "fluxRadio";
			this.fluxRadio.Size = new System.Drawing.Size(120, 22);
			this.fluxRadio.Text = "Flux";
			this.flowText.Location = new System.Drawing.Point(140, 32);
			this.flowText.Name = "flowText";
			this.flowText.Size = new System.Drawing.Size(110, 20);
			this.seepageCheck.Location = new System.Drawing.Point(12, 70);
			this.seepageCheck.Name = "seepageCheck";
			this.seepageCheck.Size = new System.Drawing.Size(200, 22);
			this.seepageCheck.Text = "Seepage face";
			this.flowGroup.Controls.Add(this.headRadio);
			this.flowGroup.Controls.Add(this.fluxRadio);
			this.flowGroup.Controls.Add(this.flowText);
			this.flowGroup.Controls.Add(this.seepageCheck);
			this.flowGroup.Location = new System.Drawing.Point(12, 8);
			this.flowGroup.Name = "flowGroup";
			this.flowGroup.Size = new System.Drawing.Size(264, 100);
			this.flowGroup.Text = "Flow";
			this.concRadio.Location = new System.Drawing.Point(12, 20);
			this.concRadio.Name = "concRadio";
			this.concRadio.Size = new System.Drawing.Size(120, 22);
			this.concRadio.Text = "Concentration";
			this.sfluxRadio.Location = new System.Drawing.Point(12, 44);
			this.sfluxRadio.Name = "sfluxRadio";
			this.sfluxRadio.Size = new System.Drawing.Size(120, 22);
			this.sfluxRadio.Text = "Solute flux";
			this.soluteText.Location = new System.Drawing.Point(140, 32);
			this.soluteText.Name = "soluteText";
			this.soluteText.Size = new System.Drawing.Size(110, 20);
			this.soluteGroup.Controls.Add(this.concRadio);
			this.soluteGroup.Controls.Add(this.sfluxRadio);
			this.soluteGroup.Controls.Add(this.soluteText);
			this.soluteGroup.Location = new System.Drawing.Point(12, 114);
			this.soluteGroup.Name = "soluteGroup";
			this.soluteGroup.Size = new System.Drawing.Size(264, 76);
			this.soluteGroup.Text = "Solute";
			this.OKbutton.Location = new System.Drawing.Point(56, 200);
			this.OKbutton.Name = "OKbutton";
			this.OKbutton.Size = new System.Drawing.Size(80, 24);
			this.OKbutton.Text = "OK";
			this.OKbutton.Click += new System.EventHandler(this.OKbutton_Click);
			this.Cancelbutton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Cancelbutton.Location = new System.Drawing.Point(152, 200);
			this.Cancelbutton.Name = "Cancelbutton";
			this.Cancelbutton.Size = new System.Drawing.Size(80, 24);
			this.Cancelbutton.Text = "Cancel";
			this.AcceptButton = this.OKbutton;
			this.CancelButton = this.Cancelbutton;
			this.ClientSize = new System.Drawing.Size(288, 236);
			this.Controls.Add(this.Cancelbutton);
			this.Controls.Add(this.OKbutton);
			this.Controls.Add(this.soluteGroup);
			this.Controls.Add(this.flowGroup);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "bcDia";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Boundary Condition";
			this.flowGroup.ResumeLayout(false);
			this.flowGroup.PerformLayout();
			this.soluteGroup.ResumeLayout(false);
			this.soluteGroup.PerformLayout();
			this.ResumeLayout(false);
		}
		private void OKbutton_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Both numbers are converted before any field is assigned, so an empty or
				// non-numeric text in either box throws and no field changes. Parsing follows the
				// current culture.
				float f = Convert.ToSingle(flowText.Text);
				float c = Convert.ToSingle(soluteText.Text);
				BCData = f;
				BCTranData = c;
				bcType = headRadio.Checked ? 1 : 0;
				solute = concRadio.Checked ? 1 : 0;
				isSeepage = seepageCheck.Checked;
				DialogResult = DialogResult.OK;
			}
			catch
			{
				// Any conversion failure, including overflow, ends here, and the dialog stays
				// open.
				MessageBox.Show("Wrong data!");
			}
		}
	}
}
