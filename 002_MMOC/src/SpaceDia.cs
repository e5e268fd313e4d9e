/*
 * Shows n widths, one row each, with rows headed 1 to n. OK parses them all and replaces dataValue
 * only when every one is valid, so Cancel or bad input leaves dataValue as it was.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
namespace MMOC
{
	// Edits the n row or column widths; OK only when every width is a float > 0.
	public class SpaceDia : System.Windows.Forms.Form
	{
		private System.Windows.Forms.DataGridView spaceGrid;
		private System.Windows.Forms.DataGridViewTextBoxColumn widthColumn;
		private System.Windows.Forms.Button OKbutton;
		private System.Windows.Forms.Button Cancelbutton;
		private System.ComponentModel.Container components = null;
		public float[] dataValue;
		public SpaceDia(int n, float[] widths)
		{
			InitializeComponent();
			// dataValue starts as n zeros. Its length sets how many rows OK reads, and widths must
			// hold at least n entries.
			dataValue = new float[n];
			for (int i = 0; i < n; i++)
				spaceGrid.Rows[spaceGrid.Rows.Add(widths[i].ToString())].HeaderCell.Value = (i + 1).ToString();
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			this.spaceGrid = new System.Windows.Forms.DataGridView();
			this.widthColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.OKbutton = new System.Windows.Forms.Button();
			this.Cancelbutton = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.spaceGrid)).BeginInit();
			this.SuspendLayout();
			this.widthColumn.HeaderText = "Width";
			this.widthColumn.Name = "widthColumn";
			this.widthColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.widthColumn.Width = 140;
			this.spaceGrid.AllowUserToAddRows = false;
			this.spaceGrid.AllowUserToDeleteRows = false;
			this.spaceGrid.Columns.Add(this.widthColumn);
			this.spaceGrid.Location = new System.Drawing.Point(12, 12);
			this.spaceGrid.Name = "spaceGrid";
			this.spaceGrid.Size = new System.Drawing.Size(232, 260);
			this.OKbutton.Location = new System.Drawing.Point(40, 284);
			this.OKbutton.Name = "OKbutton";
			this.OKbutton.Size = new System.Drawing.Size(80, 24);
			this.OKbutton.Text = "OK";
			this.OKbutton.Click += new System.EventHandler(this.OKbutton_Click);
			this.Cancelbutton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Cancelbutton.Location = new System.Drawing.Point(136, 284);
			this.Cancelbutton.Name = "Cancelbutton";
			this.Cancelbutton.Size = new System.Drawing.Size(80, 24);
			this.Cancelbutton.Text = "Cancel";
			this.CancelButton = this.Cancelbutton;
			this.ClientSize = new System.Drawing.Size(256, 320);
			this.Controls.Add(this.Cancelbutton);
			this.Controls.Add(this.OKbutton);
			this.Controls.Add(this.spaceGrid);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SpaceDia";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			((System.ComponentModel.ISupportInitialize)(this.spaceGrid)).EndInit();
			this.ResumeLayout(false);
		}
		private void OKbutton_Click(object sender, System.EventArgs e)
		{
			// Commits the cell still being edited, so its typed text is what gets parsed.
			spaceGrid.EndEdit();
			// Values go into a temporary array, so a bad row leaves dataValue unchanged.
			float[] v = new float[dataValue.Length];
			for (int i = 0; i < v.Length; i++)
			{
				// Stops at the first bad row. For example, "0" or "abc" in row 3 names Width 3 and
				// moves the cursor there.
				if (!float.TryParse(Convert.ToString(spaceGrid.Rows[i].Cells[0].Value), out v[i]) || v[i] <= 0)
				{
					MessageBox.Show("Width " + (i + 1) + " must be a number greater than 0.", "Error");
					spaceGrid.CurrentCell = spaceGrid.Rows[i].Cells[0];
					return;
				}
			}
			dataValue = v;
			DialogResult = DialogResult.OK;
		}
	}
}
