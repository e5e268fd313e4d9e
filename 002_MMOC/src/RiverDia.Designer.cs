namespace MMOC
{
    partial class RiverDia
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Button_Save = new System.Windows.Forms.Button();
            this.Label_nriver_title = new System.Windows.Forms.Label();
            this.Label_nriver_value = new System.Windows.Forms.Label();
            this.Label_s0_title = new System.Windows.Forms.Label();
            this.Label_width_title = new System.Windows.Forms.Label();
            this.Label_Manning_title = new System.Windows.Forms.Label();
            this.TextBox_s0_value = new System.Windows.Forms.TextBox();
            this.TextBox_width_value = new System.Windows.Forms.TextBox();
            this.TextBox_Manning_value = new System.Windows.Forms.TextBox();
            this.Label_leak_title = new System.Windows.Forms.Label();
            this.TextBox_leak_value = new System.Windows.Forms.TextBox();
            this.Button_cancel = new System.Windows.Forms.Button();
            this.numericUpDown_nflood_value = new System.Windows.Forms.NumericUpDown();
            this.Label_nflood_title = new System.Windows.Forms.Label();
            this.dataGridView_Qt = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_nflood_value)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_Qt)).BeginInit();
            this.SuspendLayout();
            // 
            // Button_Save
            // 
            this.Button_Save.Location = new System.Drawing.Point(97, 362);
            this.Button_Save.Name = "Button_Save";
            this.Button_Save.Size = new System.Drawing.Size(135, 35);
            this.Button_Save.TabIndex = 0;
            this.Button_Save.Text = "Save";
            this.Button_Save.UseVisualStyleBackColor = true;
            this.Button_Save.Click += new System.EventHandler(this.Button_Save_Click);
            // 
            // Label_nriver_title
            // 
            this.Label_nriver_title.AutoSize = true;
            this.Label_nriver_title.Location = new System.Drawing.Point(97, 44);
            this.Label_nriver_title.Name = "Label_nriver_title";
            this.Label_nriver_title.Size = new System.Drawing.Size(45, 15);
            this.Label_nriver_title.TabIndex = 5;
            this.Label_nriver_title.Text = "nriver:";
            // 
            // Label_nriver_value
            // 
            this.Label_nriver_value.AutoSize = true;
            this.Label_nriver_value.Location = new System.Drawing.Point(166, 44);
            this.Label_nriver_value.Name = "Label_nriver_value";
            this.Label_nriver_value.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.Label_nriver_value.Size = new System.Drawing.Size(14, 15);
            this.Label_nriver_value.TabIndex = 6;
            this.Label_nriver_value.Text = "1";
            // 
            // Label_s0_title
            // 
            this.Label_s0_title.AutoSize = true;
            this.Label_s0_title.Location = new System.Drawing.Point(76, 99);
            this.Label_s0_title.Name = "Label_s0_title";
            this.Label_s0_title.Size = new System.Drawing.Size(66, 15);
            this.Label_s0_title.TabIndex = 10;
            this.Label_s0_title.Text = "Bed slope:";
            // 
            // Label_width_title
            // 
            this.Label_width_title.AutoSize = true;
            this.Label_width_title.Location = new System.Drawing.Point(64, 149);
            this.Label_width_title.Name = "Label_width_title";
            this.Label_width_title.Size = new System.Drawing.Size(78, 15);
            this.Label_width_title.TabIndex = 11;
            this.Label_width_title.Text = "River width:";
            // 
            // Label_Manning_title
            // 
            this.Label_Manning_title.AutoSize = true;
            this.Label_Manning_title.Location = new System.Drawing.Point(61, 199);
            this.Label_Manning_title.Name = "Label_Manning_title";
            this.Label_Manning_title.Size = new System.Drawing.Size(81, 15);
            this.Label_Manning_title.TabIndex = 12;
            this.Label_Manning_title.Text = "Manning\'s n:";
            // 
            // TextBox_s0_value
            // 
            this.TextBox_s0_value.Location = new System.Drawing.Point(148, 96);
            this.TextBox_s0_value.Name = "TextBox_s0_value";
            this.TextBox_s0_value.Size = new System.Drawing.Size(100, 25);
            this.TextBox_s0_value.TabIndex = 16;
            this.TextBox_s0_value.Text = "0.001";
            // 
            // TextBox_width_value
            // 
            this.TextBox_width_value.Location = new System.Drawing.Point(148, 146);
            this.TextBox_width_value.Name = "TextBox_width_value";
            this.TextBox_width_value.Size = new System.Drawing.Size(100, 25);
            this.TextBox_width_value.TabIndex = 17;
            this.TextBox_width_value.Text = "100";
            // 
            // TextBox_Manning_value
            // 
            this.TextBox_Manning_value.Location = new System.Drawing.Point(148, 196);
            this.TextBox_Manning_value.Name = "TextBox_Manning_value";
            this.TextBox_Manning_value.Size = new System.Drawing.Size(100, 25);
            this.TextBox_Manning_value.TabIndex = 18;
            this.TextBox_Manning_value.Text = "0.035";
            // 
            // Label_leak_title
            // 
            this.Label_leak_title.AutoSize = true;
            this.Label_leak_title.Location = new System.Drawing.Point(22, 252);
            this.Label_leak_title.Name = "Label_leak_title";
            this.Label_leak_title.Size = new System.Drawing.Size(122, 15);
            this.Label_leak_title.TabIndex = 19;
            this.Label_leak_title.Text = "Leakage coefficient:";
            // 
            // TextBox_leak_value
            // 
            this.TextBox_leak_value.Location = new System.Drawing.Point(148, 249);
            this.TextBox_leak_value.Name = "TextBox_leak_value";
            this.TextBox_leak_value.Size = new System.Drawing.Size(100, 25);
            this.TextBox_leak_value.TabIndex = 21;
            this.TextBox_leak_value.Text = "0.001";
            // 
            // Button_cancel
            // 
            this.Button_cancel.Location = new System.Drawing.Point(460, 362);
            this.Button_cancel.Name = "Button_cancel";
            this.Button_cancel.Size = new System.Drawing.Size(135, 35);
            this.Button_cancel.TabIndex = 23;
            this.Button_cancel.Text = "Cancel";
            this.Button_cancel.UseVisualStyleBackColor = true;
            this.Button_cancel.Click += new System.EventHandler(this.Button_cancel_Click);
            // 
            // numericUpDown_nflood_value
            // 
            this.numericUpDown_nflood_value.Location = new System.Drawing.Point(498, 37);
            this.numericUpDown_nflood_value.Name = "numericUpDown_nflood_value";
            this.numericUpDown_nflood_value.Size = new System.Drawing.Size(119, 25);
            this.numericUpDown_nflood_value.TabIndex = 24;
            this.numericUpDown_nflood_value.ValueChanged += new System.EventHandler(this.numericUpDown_nflood_value_ValueChanged);
            // 
            // Label_nflood_title
            // 
            this.Label_nflood_title.AutoSize = true;
            this.Label_nflood_title.Location = new System.Drawing.Point(334, 37);
            this.Label_nflood_title.Name = "Label_nflood_title";
            this.Label_nflood_title.Size = new System.Drawing.Size(124, 15);
            this.Label_nflood_title.TabIndex = 25;
            this.Label_nflood_title.Text = "Flood input number:";
            // 
            // dataGridView_Qt
            // 
            this.dataGridView_Qt.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView_Qt.Location = new System.Drawing.Point(288, 96);
            this.dataGridView_Qt.Name = "dataGridView_Qt";
            this.dataGridView_Qt.RowHeadersWidth = 51;
            this.dataGridView_Qt.RowTemplate.Height = 27;
            this.dataGridView_Qt.Size = new System.Drawing.Size(360, 231);
            this.dataGridView_Qt.TabIndex = 26;
            // 
            // RiverDia
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(701, 469);
            this.Controls.Add(this.dataGridView_Qt);
            this.Controls.Add(this.Label_nflood_title);
            this.Controls.Add(this.numericUpDown_nflood_value);
            this.Controls.Add(this.Button_cancel);
            this.Controls.Add(this.TextBox_leak_value);
            this.Controls.Add(this.Label_leak_title);
            this.Controls.Add(this.TextBox_Manning_value);
            this.Controls.Add(this.TextBox_width_value);
            this.Controls.Add(this.TextBox_s0_value);
            this.Controls.Add(this.Label_Manning_title);
            this.Controls.Add(this.Label_width_title);
            this.Controls.Add(this.Label_s0_title);
            this.Controls.Add(this.Label_nriver_value);
            this.Controls.Add(this.Label_nriver_title);
            this.Controls.Add(this.Button_Save);
            this.Name = "RiverDia";
            this.Text = "RiverDia";
            this.Load += new System.EventHandler(this.RiverDia_Load);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_nflood_value)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_Qt)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button Button_Save;
        private System.Windows.Forms.Label Label_nriver_title;
        private System.Windows.Forms.Label Label_nriver_value;
        private System.Windows.Forms.Label Label_s0_title;
        private System.Windows.Forms.Label Label_width_title;
        private System.Windows.Forms.Label Label_Manning_title;
        private System.Windows.Forms.TextBox TextBox_s0_value;
        private System.Windows.Forms.TextBox TextBox_width_value;
        private System.Windows.Forms.TextBox TextBox_Manning_value;
        private System.Windows.Forms.Label Label_leak_title;
        private System.Windows.Forms.TextBox TextBox_leak_value;
        private System.Windows.Forms.Button Button_cancel;
        private System.Windows.Forms.NumericUpDown numericUpDown_nflood_value;
        private System.Windows.Forms.Label Label_nflood_title;
        private System.Windows.Forms.DataGridView dataGridView_Qt;
    }
}
