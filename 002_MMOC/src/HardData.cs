/*
 * Shows the caller's DataTable in a grid filling the window, bound directly, so every edit changes
 * that table at once, with no copy and no OK step.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
namespace MMOC
{
	// The hard (measured) data: a grid bound to the caller's table, edited in place.
	public class HardData : System.Windows.Forms.Form
	{
		private System.Windows.Forms.DataGridView dataGridView;
		private System.ComponentModel.Container components = null;
		public HardData(DataTable table)
		{
			InitializeComponent();
			dataGridView.DataSource = table;
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			this.dataGridView = new System.Windows.Forms.DataGridView();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
			this.SuspendLayout();
			this.dataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataGridView.Name = "dataGridView";
			this.ClientSize = new System.Drawing.Size(520, 360);
			this.Controls.Add(this.dataGridView);
			this.Name = "HardData";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Hard Data";
			((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
