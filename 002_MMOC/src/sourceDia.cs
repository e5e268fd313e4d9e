/*
 * Dialog that edits the six source values of the WellDefinition it is given. The constructor fills
 * six text boxes from it, and OK writes them back into that same object, which getSource then
 * returns.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
namespace MMOC
{
	// A well's source in one stress period: Q strength, start, end; C strength, start, end.
	// isObservation and Observations go back as they came.
	public class sourceDia : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox flowGroup;
		private System.Windows.Forms.GroupBox soluteGroup;
		/// <summary>
		/// Indices 0 to 2 are the flow boxes and 3 to 5 the concentration boxes, in the order the
		/// constructor and OK use.
		/// </summary>
		private System.Windows.Forms.TextBox[] texts = new System.Windows.Forms.TextBox[6];
		private System.Windows.Forms.Button OKbutton;
		private System.Windows.Forms.Button Cancelbutton;
		private System.ComponentModel.Container components = null;
		private WellDefinition def;
		public sourceDia(WellDefinition def, string wellName, bool isSteady, bool isInverse, bool isTransport, bool isHead)
		{
			this.def = def;
			InitializeComponent();
			this.Text = "Source: " + wellName;
			float[] v = { def.QStrength, def.QStart, def.QEnd, def.CStrength, def.CStart, def.CEnd };
			for (int i = 0; i < 6; i++) texts[i].Text = Convert.ToString(v[i]);
			// Steady flow has no time window for the flow rate.
			texts[1].Enabled = texts[2].Enabled = !isSteady;
			// Disabled boxes still hold the loaded values, so OK writes them back unchanged.
			soluteGroup.Enabled = isTransport;
		}
		public WellDefinition getSource()
		{
			return def;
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
			this.soluteGroup = new System.Windows.Forms.GroupBox();
			this.OKbutton = new System.Windows.Forms.Button();
			this.Cancelbutton = new System.Windows.Forms.Button();
			this.flowGroup.SuspendLayout();
			this.soluteGroup.SuspendLayout();
			this.SuspendLayout();
			string[] names = { "Strength:", "Start time:", "End time:" };
			for (int i = 0; i < 6; i++)
			{
				GroupBox g = i < 3 ? flowGroup : soluteGroup;
				Label l = new Label();
				l.Location = new System.Drawing.Point(12, 22 + 26 * (i % 3));
				l.Size = new System.Drawing.Size(100, 20);
				l.Text = names[i % 3];
				texts[i] = new TextBox();
				texts[i].Location = new System.Drawing.Point(120, 20 + 26 * (i % 3));
				texts[i].Name = "text" + i;
				texts[i].Size = new System.Drawing.Size(130, 20);
				g.Controls.Add(l);
				g.Controls.Add(texts[i]);
			}
			this.flowGroup.Location = new System.Drawing.Point(12, 8);
			this.flowGroup.Name = "flowGroup";
			this.flowGroup.Size = new System.Drawing.Size(264, 102);
			this.flowGroup.Text = "Flow rate Q";
			this.soluteGroup.Location = new System.Drawing.Point(12, 116);
			this.soluteGroup.Name = "soluteGroup";
			this.soluteGroup.Size = new System.Drawing.Size(264, 102);
			this.soluteGroup.Text = "Concentration C";
			this.OKbutton.Location = new System.Drawing.Point(56, 228);
			this.OKbutton.Name = "OKbutton";
			this.OKbutton.Size = new System.Drawing.Size(80, 24);
			this.OKbutton.Text = "OK";
			this.OKbutton.Click += new System.EventHandler(this.OKbutton_Click);
			this.Cancelbutton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Cancelbutton.Location = new System.Drawing.Point(152, 228);
			this.Cancelbutton.Name = "Cancelbutton";
			this.Cancelbutton.Size = new System.Drawing.Size(80, 24);
			this.Cancelbutton.Text = "Cancel";
			this.AcceptButton = this.OKbutton;
			this.CancelButton = this.Cancelbutton;
			this.ClientSize = new System.Drawing.Size(288, 264);
			this.Controls.Add(this.Cancelbutton);
			this.Controls.Add(this.OKbutton);
			this.Controls.Add(this.soluteGroup);
			this.Controls.Add(this.flowGroup);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "sourceDia";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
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
				float[] v = new float[6];
				// All six values are parsed before any field is set, so one bad entry leaves def
				// untouched and the dialog open.
				for (int i = 0; i < 6; i++) v[i] = Convert.ToSingle(texts[i].Text);
				def.QStrength = v[0]; def.QStart = v[1]; def.QEnd = v[2];
				def.CStrength = v[3]; def.CStart = v[4]; def.CEnd = v[5];
				DialogResult = DialogResult.OK;
			}
			catch
			{
				MessageBox.Show("Wrong data!");
			}
		}
	}
}
