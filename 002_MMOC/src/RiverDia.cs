/*
 * Edits river parameters and a flood inflow series in a dialog whose values live in static fields,
 * so other code can read them after the form closes. The constructor copies the text box defaults
 * into the statics, Load writes the statics back into the controls and rebuilds the grid from the
 * time and flow lists, and Save parses everything back into the statics. The up-down control sets
 * how many grid rows exist, and river_output becomes true only after a Save.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MMOC
{
    public partial class RiverDia : Form
    {
        /// <summary>
        /// Set only by Save and never reset here, so Cancel leaves it unchanged.
        /// </summary>
        public static bool river_output = false;
        /// <summary>
        /// Qin and tin are parallel lists: entry i of each forms one time and flow pair, in grid
        /// row order.
        /// </summary>
        public static List<double> Qin = new List<double>();
        public static List<double> tin = new List<double>();
        public static double s0, width, manning, leak;
        public RiverDia()
        {
            InitializeComponent();
            s0 = Convert.ToDouble(this.TextBox_s0_value.Text);
            width = Convert.ToDouble(this.TextBox_width_value.Text);
            manning = Convert.ToDouble(this.TextBox_Manning_value.Text);
            leak = Convert.ToDouble(this.TextBox_leak_value.Text);
            this.dataGridView_Qt.AllowUserToAddRows = false;
            this.dataGridView_Qt.Columns.Add("t", "t");
            this.dataGridView_Qt.Columns.Add("Q", "Q");
            this.numericUpDown_nflood_value.Minimum = 1;
        }

        private void RiverDia_Load(object sender, EventArgs e)
        {
            this.Label_nriver_value.Text = Convert.ToString(frmMain.nriver);
            this.TextBox_s0_value.Text = Convert.ToString(s0);
            this.TextBox_width_value.Text = Convert.ToString(width);
            this.TextBox_Manning_value.Text = Convert.ToString(manning);
            this.TextBox_leak_value.Text = Convert.ToString(leak);

            // Seeds one 0, 0 pair so the grid always has a row, matching the up-down minimum of 1.
            if(tin.Count == 0)
            {
                tin.Add(0);
                Qin.Add(0);
            }
            // Setting Value can fire ValueChanged and add rows, so the grid is cleared below and
            // rebuilt from the lists.
            this.numericUpDown_nflood_value.Value = tin.Count;

            this.dataGridView_Qt.Rows.Clear();
            for (int i = 0; i < tin.Count; i++)
            {
                this.dataGridView_Qt.Rows.Add();
                // If Qin is shorter than tin, the indexer throws and that row shows 0, 0.
                try
                {
                    this.dataGridView_Qt[0, i].Value = tin[i];
                    this.dataGridView_Qt[1, i].Value = Qin[i];
                }
                catch
                {
                    this.dataGridView_Qt[0, i].Value = 0;
                    this.dataGridView_Qt[1, i].Value = 0;
                }
            }


        }

        private void Button_cancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void numericUpDown_nflood_value_ValueChanged(object sender, EventArgs e)
        {
            // With 3 rows and a value of 1, dif is 2 and the last two rows go; with a value of 5,
            // dif is -2 and two empty rows are added.
            int dif = this.dataGridView_Qt.Rows.Count - Convert.ToInt32(this.numericUpDown_nflood_value.Value);
            if(dif > 0)
            {
                for (int i = 0; i < dif; i++)
                    this.dataGridView_Qt.Rows.RemoveAt(this.dataGridView_Qt.Rows.Count - 1);
            }
            else
            {
                for (int i = 0; i < -dif; i++)
                    this.dataGridView_Qt.Rows.Add();
            }
        }

        private void Button_Save_Click(object sender, EventArgs e)
        {
            // These parse before the lists are cleared, so text that will not parse throws here
            // and leaves the lists as they were.
            s0 = Convert.ToDouble(this.TextBox_s0_value.Text);
            width = Convert.ToDouble(this.TextBox_width_value.Text);
            manning = Convert.ToDouble(this.TextBox_Manning_value.Text);
            leak = Convert.ToDouble(this.TextBox_leak_value.Text);
            tin.Clear();
            Qin.Clear();

            for (int i = 0; i < this.dataGridView_Qt.RowCount; i++)
            {
                try
                {
                    // Both cells are read before either list grows, so a bad cell leaves the pair at 0, 0.
                    double t = Convert.ToDouble(this.dataGridView_Qt[0, i].Value), q = Convert.ToDouble(this.dataGridView_Qt[1, i].Value);
                    // An empty cell converts to 0.
                    tin.Add(t);
                    Qin.Add(q);
                }
                catch
                {
                    tin.Add(0);
                    Qin.Add(0);
                }
                
            }
            
            river_output = true;
            this.Close();
        }
    }
}
