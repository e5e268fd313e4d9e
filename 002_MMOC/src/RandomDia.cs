/*
 * Edits the random-field parameters of each material zone and, on OK, writes generator input files
 * and runs a native generator for them. The constructor copies the zones into gg and fills
 * MaterialTable with the 16 parameters of the zone at selMat; four DataViews over that table show
 * the parameters in groups picked with comboProp, and ValueChanged keeps each row's plain and
 * log-space mean and variance in step. Switching zones with numMat saves the table into the
 * current zone (savedata) before loading the next one (updateData), so the table always reflects
 * gg[selMat]. OK saves, then create writes a tmp file per zone and realization plus KrigIndex.dat
 * into an application-data folder and calls RFG_FFT after each zone. Callers read the edited zones
 * through Gen.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;
using System.Data;
using System.Collections;
using System.Diagnostics;

namespace MMOC
{
	/// <summary>
	/// Summary description for RandomDia.
	/// </summary>
	public class RandomDia : System.Windows.Forms.Form
	{
		/// <summary>
		/// Takes no arguments and returns nothing; create calls it once per zone and realization,
		/// only after that zone's tmp file and KrigIndex.dat have been written and closed in the
		/// current directory.
		/// </summary>
		[DllImport("rfft2d.dll", EntryPoint = "RFG_FFT", CallingConvention = CallingConvention.Cdecl)]
		public static extern void RFG_FFT();
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		private System.Data.DataTable MaterialTable;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.ComboBox comboProp;
		/// <summary>
		/// Working zones with the same indices as oldran; savedata writes them, while updateData
		/// and create read them.
		/// </summary>
		private System.Collections.Generic.List<ranClass> gg;
		private System.Windows.Forms.ComboBox comboModel;
		/// <summary>
		/// Grid values copied into the header of every tmp file that create writes.
		/// </summary>
		private float dx,dy;
		private int nx,ny;
		/// <summary>
		/// isf hides the Estimate column, and together with the homogeneous choice it hides the
		/// variance columns and lets makehomo zero the log variances.
		/// </summary>
		private bool isf, issteady;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.NumericUpDown numMat;
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// The list passed to the constructor; create compares each zone of gg with the zone at the
		/// same index here to fill needModi.
		/// </summary>
		private System.Collections.Generic.List<ranClass> oldran;

		private int[] bt = new int[6];
		private int[] sl = new int[6];
		private float[] d=new float[6];
		private float[] ed=new float[6];
		private System.Windows.Forms.Button colorButton;
		private bool istrace;
		private System.Windows.Forms.GroupBox groupBox20;
		private System.Windows.Forms.RadioButton HeteButton;
		public System.Windows.Forms.DataGridView materiaDataGridView;
		private System.Windows.Forms.RadioButton homoButton;
		public System.Collections.Generic.List<Element> importMat = new System.Collections.Generic.List<Element>();
		/// <summary>
		/// selMat is the 0-based zone shown in the table; numMat shows the same zone 1-based.
		/// </summary>
		private int nele, selMat = 0;
		/// <summary>
		/// One view per parameter group, indexed by comboProp.SelectedIndex.
		/// </summary>
		private System.Data.DataView[] custDV = new DataView[4];
		public System.Windows.Forms.CheckBox krigingCheckBox;
		public System.Windows.Forms.CheckBox ConditionalRealizationCheckBox;
		public System.Windows.Forms.CheckBox MonteCarloCheckBox;
		public System.Windows.Forms.NumericUpDown numMC;
		/// <summary>
		/// Current realization number in create, running from 1 to nMC.
		/// </summary>
		public int numMCR;
		/// <summary>
		/// Realization count: numMC when Monte Carlo is checked, otherwise 1.
		/// </summary>
		public int nMC;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button hardDataButton;
		/// <summary>
		/// One 17-flag array per zone and realization, added by create; a true flag means that
		/// parameter differs from oldran.
		/// </summary>
		private List<bool[]> needModi = new List<bool[]>();
		public bool hasimport;
		private System.Data.DataTable table;

		public System.Collections.Generic.List<ranClass> Gen
		{
			get { return gg; }
		}
		/// <summary>
		/// tt must hold at least one zone, because updateData reads gg[0] before the dialog is
		/// shown; ide also decides whether the transport group can be chosen.
		/// </summary>
		public RandomDia(System.Collections.Generic.List<ranClass> tt, bool imported, int nee, float xd, float yd,int xs,int ys, int ide, bool isfor, bool istrace, ArrayList tr
			,bool ne,bool dnaple,string pName,DataTable tb)
		{
			this.istrace = istrace;
			this.table = tb;
			MaterialTable=new DataTable("MaterialTable");
			// rw holds the parameter's row index 0–15; the four views filter on it and sort by it.
			DataColumn dataColumn=MaterialTable.Columns.Add("rw",typeof(Int32));
			dataColumn=MaterialTable.Columns.Add("Estimate", typeof(bool));
			dataColumn=MaterialTable.Columns.Add("ID", typeof(string));
			dataColumn.ReadOnly=true;
			dataColumn=MaterialTable.Columns.Add("Mean",typeof(float));
			dataColumn=MaterialTable.Columns.Add("Mean(ln)",typeof(float));
			dataColumn=MaterialTable.Columns.Add("Variance",typeof(float));
			dataColumn=MaterialTable.Columns.Add("Variance(ln)",typeof(float));
			dataColumn=MaterialTable.Columns.Add("Random Seed",typeof(Int32));
			dataColumn=MaterialTable.Columns.Add("Covariance-spectral-Type",typeof(Int32));
			dataColumn=MaterialTable.Columns.Add("X Correlation Scale",typeof(float));
			dataColumn=MaterialTable.Columns.Add("Y Correlation Scale",typeof(float));

			// Groups of four rows each: 0–3 (Ksx, Ksy, n, Ss), 4–7, 8–11 and 12–15.
			custDV[0] = new DataView(MaterialTable,
				"rw<4", "rw", DataViewRowState.CurrentRows);
			custDV[1] = new DataView(MaterialTable,
				"rw>3 AND rw<8", "rw", DataViewRowState.CurrentRows);
			custDV[2] = new DataView(MaterialTable,
				"rw>7 AND rw<12", "rw", DataViewRowState.CurrentRows);
			custDV[3] = new DataView(MaterialTable,
				"rw>11", "rw", DataViewRowState.CurrentRows);

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.hasimport=imported;
			this.nele=nee;
			// The dialog edits copies of the zones: OK hands them back through Gen, Cancel drops them.
			this.gg=tt.ConvertAll(r =>
			{
				ranClass c=new ranClass(0){color=r.color,isHomo=r.isHomo,model=r.model,Kriging=r.Kriging,CR=r.CR,MC=r.MC,NumMC=r.NumMC};
				r.Rounds.CopyTo(c.Rounds,0);
				return c;
			});
			this.dx=xd;
			this.dy=yd;
			this.nx=xs;
			this.ny=ys;
			this.oldran=tt;
			this.isf=isfor;
			this.issteady=(ide==0);
			// numMat's minimum is 1, so its range 1..Count maps to selMat 0..Count-1.
			numMat.Maximum=tt.Count;

			comboModel.Items.AddRange(new object[]{"Van Genuchten",
													  "Exponential",
													  "Gardner-Russo",
													  "User specified"
													  });
			materiaDataGridView.AutoGenerateColumns = false;
			// Runs before ValueChanged and homoButton_CheckedChanged are attached, so the first
			// load triggers neither of them.
			updateData();
			materiaDataGridView.DataSource = custDV[0];
			MaterialTable.ColumnChanged += new DataColumnChangeEventHandler(ValueChanged);
			// Columns are created only after updateData has run; refreshTable returns early until
			// they exist.
			initilizeTable();
			refreshTable();
			homoButton.CheckedChanged+=new EventHandler(homoButton_CheckedChanged);
			comboProp.SelectedIndexChanged += new System.EventHandler(comboProp_SelectedIndexChanged);
			comboProp.Items.AddRange(new object[]{
													 "Saturated flow properties",
													 "Relative conductivity parameters",
													 "Moisture release curve parameters"
												 });
			// Fires comboProp_SelectedIndexChanged, which binds custDV[0]; the fourth item is
			// added afterwards, and only when ide is above 1.
			comboProp.SelectedIndex=0;
			if(ide>1) comboProp.Items.Add("Transport parameters");
			button1.Focus();
		}
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.label4 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.comboProp = new System.Windows.Forms.ComboBox();
			this.comboModel = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.numMat = new System.Windows.Forms.NumericUpDown();
			this.colorButton = new System.Windows.Forms.Button();
			this.groupBox20 = new System.Windows.Forms.GroupBox();
			this.HeteButton = new System.Windows.Forms.RadioButton();
			this.homoButton = new System.Windows.Forms.RadioButton();
			this.materiaDataGridView = new System.Windows.Forms.DataGridView();
			this.krigingCheckBox = new System.Windows.Forms.CheckBox();
			this.ConditionalRealizationCheckBox = new System.Windows.Forms.CheckBox();
			this.MonteCarloCheckBox = new System.Windows.Forms.CheckBox();
			this.numMC = new System.Windows.Forms.NumericUpDown();
			this.label2 = new System.Windows.Forms.Label();
			this.hardDataButton = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.numMat)).BeginInit();
			this.groupBox20.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.materiaDataGridView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numMC)).BeginInit();
			this.SuspendLayout();
			// 
			// button1
			// 
			this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.button1.Location = new System.Drawing.Point(206, 332);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(88, 27);
			this.button1.TabIndex = 3;
			this.button1.Text = "OK";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// button2
			// 
			this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button2.Location = new System.Drawing.Point(464, 330);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(94, 29);
			this.button2.TabIndex = 4;
			this.button2.Text = "Cancel";
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(478, 87);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(140, 28);
			this.label4.TabIndex = 24;
			this.label4.Text = "Constitutive model:";
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(22, 87);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(140, 30);
			this.label9.TabIndex = 25;
			this.label9.Text = "Hydraulic properties:";
			// 
			// comboProp
			// 
			this.comboProp.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboProp.Location = new System.Drawing.Point(166, 89);
			this.comboProp.Name = "comboProp";
			this.comboProp.Size = new System.Drawing.Size(224, 26);
			this.comboProp.TabIndex = 24;
			// 
			// comboModel
			// 
			this.comboModel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboModel.Enabled = false;
			this.comboModel.Location = new System.Drawing.Point(625, 87);
			this.comboModel.Name = "comboModel";
			this.comboModel.Size = new System.Drawing.Size(140, 26);
			this.comboModel.TabIndex = 26;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(23, 38);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(47, 29);
			this.label1.TabIndex = 27;
			this.label1.Text = "Zone:";
			// 
			// numMat
			// 
			this.numMat.Location = new System.Drawing.Point(71, 38);
			this.numMat.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.numMat.Name = "numMat";
			this.numMat.Size = new System.Drawing.Size(47, 24);
			this.numMat.TabIndex = 39;
			this.numMat.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.numMat.ValueChanged += new System.EventHandler(this.numMat_ValueChanged);
			// 
			// colorButton
			// 
			this.colorButton.BackColor = System.Drawing.Color.Black;
			this.colorButton.Enabled = false;
			this.colorButton.Font = new System.Drawing.Font("Arial Black", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.colorButton.ForeColor = System.Drawing.SystemColors.Control;
			this.colorButton.Location = new System.Drawing.Point(124, 38);
			this.colorButton.Name = "colorButton";
			this.colorButton.Size = new System.Drawing.Size(28, 25);
			this.colorButton.TabIndex = 56;
			this.colorButton.UseVisualStyleBackColor = false;
			// 
			// groupBox20
			// 
			this.groupBox20.Controls.Add(this.HeteButton);
			this.groupBox20.Controls.Add(this.homoButton);
			this.groupBox20.Location = new System.Drawing.Point(158, 25);
			this.groupBox20.Name = "groupBox20";
			this.groupBox20.Size = new System.Drawing.Size(274, 47);
			this.groupBox20.TabIndex = 62;
			this.groupBox20.TabStop = false;
			// 
			// HeteButton
			// 
			this.HeteButton.AutoSize = true;
			this.HeteButton.Location = new System.Drawing.Point(140, 16);
			this.HeteButton.Name = "HeteButton";
			this.HeteButton.Size = new System.Drawing.Size(131, 22);
			this.HeteButton.TabIndex = 1;
			this.HeteButton.Text = "Heterogeneous";
			// 
			// homoButton
			// 
			this.homoButton.AutoSize = true;
			this.homoButton.Checked = true;
			this.homoButton.Location = new System.Drawing.Point(6, 15);
			this.homoButton.Name = "homoButton";
			this.homoButton.Size = new System.Drawing.Size(128, 22);
			this.homoButton.TabIndex = 0;
			this.homoButton.TabStop = true;
			this.homoButton.Text = "Homogeneous";
			// 
			// materiaDataGridView
			// 
			this.materiaDataGridView.AllowUserToAddRows = false;
			this.materiaDataGridView.AllowUserToDeleteRows = false;
			this.materiaDataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.ColumnHeader;
			this.materiaDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.materiaDataGridView.Location = new System.Drawing.Point(26, 124);
			this.materiaDataGridView.Name = "materiaDataGridView";
			this.materiaDataGridView.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToDisplayedHeaders;
			this.materiaDataGridView.Size = new System.Drawing.Size(739, 199);
			this.materiaDataGridView.TabIndex = 63;
			this.materiaDataGridView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.materiaDataGridView_KeyDown);
			// 
			// krigingCheckBox
			// 
			this.krigingCheckBox.AutoSize = true;
			this.krigingCheckBox.Enabled = false;
			this.krigingCheckBox.Location = new System.Drawing.Point(438, 22);
			this.krigingCheckBox.Name = "krigingCheckBox";
			this.krigingCheckBox.Size = new System.Drawing.Size(145, 22);
			this.krigingCheckBox.TabIndex = 65;
			this.krigingCheckBox.Text = "Conditional Mean";
			this.krigingCheckBox.UseVisualStyleBackColor = true;
			this.krigingCheckBox.CheckedChanged += new System.EventHandler(this.krigingCheckBox_CheckedChanged);
			// 
			// ConditionalRealizationCheckBox
			// 
			this.ConditionalRealizationCheckBox.AutoSize = true;
			this.ConditionalRealizationCheckBox.Location = new System.Drawing.Point(589, 22);
			this.ConditionalRealizationCheckBox.Name = "ConditionalRealizationCheckBox";
			this.ConditionalRealizationCheckBox.Size = new System.Drawing.Size(175, 22);
			this.ConditionalRealizationCheckBox.TabIndex = 65;
			this.ConditionalRealizationCheckBox.Text = "Conditional realization";
			this.ConditionalRealizationCheckBox.UseVisualStyleBackColor = true;
			this.ConditionalRealizationCheckBox.CheckedChanged += new System.EventHandler(this.ConditionalRealizationCheckBox_CheckedChanged);
			// 
			// MonteCarloCheckBox
			// 
			this.MonteCarloCheckBox.AutoSize = true;
			this.MonteCarloCheckBox.Location = new System.Drawing.Point(438, 50);
			this.MonteCarloCheckBox.Name = "MonteCarloCheckBox";
			this.MonteCarloCheckBox.Size = new System.Drawing.Size(112, 22);
			this.MonteCarloCheckBox.TabIndex = 66;
			this.MonteCarloCheckBox.Text = "Monte Carlo";
			this.MonteCarloCheckBox.UseVisualStyleBackColor = true;
			this.MonteCarloCheckBox.CheckedChanged += new System.EventHandler(this.MonteCarloCheckBox_CheckedChanged);
			// 
			// numMC
			// 
			this.numMC.Location = new System.Drawing.Point(542, 49);
			this.numMC.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
			this.numMC.Name = "numMC";
			this.numMC.Size = new System.Drawing.Size(56, 24);
			this.numMC.TabIndex = 67;
			this.numMC.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(594, 51);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(170, 18);
			this.label2.TabIndex = 68;
			this.label2.Text = ":Total realization number";
			// 
			// hardDataButton
			// 
			this.hardDataButton.Location = new System.Drawing.Point(26, 332);
			this.hardDataButton.Name = "hardDataButton";
			this.hardDataButton.Size = new System.Drawing.Size(88, 27);
			this.hardDataButton.TabIndex = 69;
			this.hardDataButton.Text = "Hard Data";
			this.hardDataButton.Click += new System.EventHandler(this.hardDataButton_Click);
			// 
			// RandomDia
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(7, 17);
			this.ClientSize = new System.Drawing.Size(843, 411);
			this.ControlBox = false;
			this.Controls.Add(this.hardDataButton);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.numMC);
			this.Controls.Add(this.MonteCarloCheckBox);
			this.Controls.Add(this.ConditionalRealizationCheckBox);
			this.Controls.Add(this.krigingCheckBox);
			this.Controls.Add(this.materiaDataGridView);
			this.Controls.Add(this.groupBox20);
			this.Controls.Add(this.colorButton);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.comboModel);
			this.Controls.Add(this.label9);
			this.Controls.Add(this.comboProp);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.numMat);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RandomDia";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Material Fields Generator";
			((System.ComponentModel.ISupportInitialize)(this.numMat)).EndInit();
			this.groupBox20.ResumeLayout(false);
			this.groupBox20.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.materiaDataGridView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numMC)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Saves the shown zone first so that create sees every edit, then runs create with
		/// relative file names inside the Vsaft2 folder under ApplicationData, and restores the
		/// previous working directory afterwards.
		/// </summary>
		private void button1_Click(object sender, System.EventArgs e)
		{
			savedata();
			string oldpath=System.IO.Directory.GetCurrentDirectory();
			string path= System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
			path+="\\Vsaft2";
			System.IO.Directory.CreateDirectory(path);
			System.IO.Directory.SetCurrentDirectory(path);
			create(true);
			System.IO.Directory.SetCurrentDirectory(oldpath);
			this.Close();
		}
		private void initilizeTable()
		{
	
			// Display names and stored codes for the covariance column; TypeCell converts between
			// them.
			List<type> cstype=new List<type>();
			cstype.Add(new type("Telis",5));
			cstype.Add(new type("Exponential",6));
			cstype.Add(new type("Bell-shaped",9));

			// Columns are added in code because AutoGenerateColumns is off; their Names are the
			// keys refreshTable uses to hide them.
			DataGridViewCheckBoxColumn dataCheckColumn=new DataGridViewCheckBoxColumn();
			dataCheckColumn.HeaderText="Estimate";
			dataCheckColumn.Name="estimate";
			dataCheckColumn.DataPropertyName="Estimate";

			materiaDataGridView.Columns.Add(dataCheckColumn);

			DataGridViewTextBoxColumn dataTextColumn=new DataGridViewTextBoxColumn();
			dataTextColumn.HeaderText="Parameter";
			dataTextColumn.Name="name";
			dataTextColumn.DataPropertyName="ID";
			dataTextColumn.ReadOnly=true;
			materiaDataGridView.Columns.Add(dataTextColumn);

			dataTextColumn=new DataGridViewTextBoxColumn();
			dataTextColumn.HeaderText="Mean";
			dataTextColumn.Name="mean";
			dataTextColumn.DataPropertyName="Mean";

			materiaDataGridView.Columns.Add(dataTextColumn);
			dataTextColumn=new DataGridViewTextBoxColumn();
			dataTextColumn.HeaderText="Variance";
			dataTextColumn.Name="variance";
			dataTextColumn.DataPropertyName="Variance";
			materiaDataGridView.Columns.Add(dataTextColumn);
			dataTextColumn=new DataGridViewTextBoxColumn();
			dataTextColumn.HeaderText="Mean(ln)";
			dataTextColumn.Name="meanln";
			dataTextColumn.DataPropertyName="Mean(ln)";
			materiaDataGridView.Columns.Add(dataTextColumn);
			dataTextColumn=new DataGridViewTextBoxColumn();
			dataTextColumn.HeaderText="Variance(ln)";
			dataTextColumn.Name="varianceln";
			dataTextColumn.DataPropertyName="Variance(ln)";
			materiaDataGridView.Columns.Add(dataTextColumn);

			dataTextColumn=new DataGridViewTextBoxColumn();
			dataTextColumn.HeaderText="Random Seed";
			dataTextColumn.Name="seed";
			dataTextColumn.DataPropertyName="Random Seed";
			materiaDataGridView.Columns.Add(dataTextColumn);
			DataGridViewComboBoxColumn dataComboColumn=new DataGridViewComboBoxColumn();
			// The custom cell template makes the combo column show names and store codes.
			dataComboColumn.CellTemplate=new TypeCell();
			dataComboColumn.DataPropertyName="Covariance-spectral-Type";
			dataComboColumn.HeaderText="Covariance Type";
			dataComboColumn.Name="type";
			dataComboColumn.DataSource=cstype;
			dataComboColumn.DisplayMember="Display";
			dataComboColumn.ValueMember="Value";
			dataComboColumn.MaxDropDownItems=5;

			materiaDataGridView.Columns.Add(dataComboColumn);

			dataTextColumn=new DataGridViewTextBoxColumn();
			dataTextColumn.HeaderText="X Correlation Scale";
			dataTextColumn.Name="xsca";
			dataTextColumn.DataPropertyName="X Correlation Scale";
			materiaDataGridView.Columns.Add(dataTextColumn);

			dataTextColumn=new DataGridViewTextBoxColumn();
			dataTextColumn.HeaderText="Y Correlation Scale";
			dataTextColumn.Name="ysca";
			dataTextColumn.DataPropertyName="Y Correlation Scale";
			materiaDataGridView.Columns.Add(dataTextColumn);

		}

		// Mono's combo cell neither shows nor parses a value through its list's DisplayMember and
		// ValueMember; this cell does, so the names are shown and a chosen name stores its number.
		private class TypeCell : DataGridViewComboBoxCell
		{
			/// <summary>
			/// Maps a stored code to its name by searching the column's list, for example 6 to
			/// "Exponential"; a value not in the list falls back to the base formatting.
			/// </summary>
			protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle,
				TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
			{
				foreach(type t in (List<type>)DataSource) if(t.Value.Equals(value)) return t.Display;
				return base.GetFormattedValue(value, rowIndex, ref cellStyle, valueTypeConverter, formattedValueTypeConverter, context);
			}
			/// <summary>
			/// The reverse of GetFormattedValue: a chosen name is turned back into its code, and
			/// unmatched text goes to the base parser.
			/// </summary>
			public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle,
				TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
			{
				foreach(type t in (List<type>)DataSource) if(t.Display.Equals(formattedValue)) return t.Value;
				return base.ParseFormattedValue(formattedValue, cellStyle, formattedValueTypeConverter, valueTypeConverter);
			}
			public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
			{
				base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
				// Puts the formatted name, not the raw code, into the editor when editing starts.
				DataGridView.EditingControl.Text = (string)initialFormattedValue;
			}
		}

		private void refreshTable()
		{
			// Guards the first updateData call, which runs before initilizeTable has added any
			// columns.
			if(materiaDataGridView.Columns.Count == 0) return;
			materiaDataGridView.Columns["estimate"].Visible = !isf;
			// Variances stay visible unless isf is set and the zone is homogeneous.
			materiaDataGridView.Columns["variance"].Visible = !isf || HeteButton.Checked;
			materiaDataGridView.Columns["varianceln"].Visible = !isf || HeteButton.Checked;
			// Seed, covariance type and correlation scales only apply to heterogeneous zones.
			materiaDataGridView.Columns["seed"].Visible = HeteButton.Checked;
			materiaDataGridView.Columns["type"].Visible = HeteButton.Checked;
			materiaDataGridView.Columns["xsca"].Visible = HeteButton.Checked;
			materiaDataGridView.Columns["ysca"].Visible = HeteButton.Checked;
		}
		private void button2_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Row labels by index; the loops in this class use only the first 16 entries.
		/// </summary>
		private static string[] paranames={"Ksx","Ksy","n","Ss","αx","βx","αy","βy","αm","βm","Wcs","Wcr","Dl","Dt","Dm","ρb",
											  "Dnapl"};
		/// <summary>
		/// With ud false only zone 0 is written. For each realization the loop first records
		/// changed parameters per zone, then writes that zone's input and calls RFG_FFT.
		/// </summary>
		private void create(bool ud)
		{
			if(MonteCarloCheckBox.Checked==true) nMC=Convert.ToInt32(numMC.Value);
			else nMC=1;
			for(numMCR=1;numMCR<=nMC;numMCR++)
			{
				bool[] tmBool=new bool[17];
				int np=0;
				int maxn=gg.Count;
				for(int mn=0;mn<maxn;mn++)
				{
					ranClass cran=gg[mn];
					ranClass pran=oldran[mn];
					// A homogeneous/heterogeneous switch flags all 17 entries; otherwise only the
					// first 16 are compared, so entry 16 stays false.
					if(cran.isHomo != pran.isHomo) 
					{
						for(int nm=0;nm<17;nm++) 
							tmBool[nm]=true;
						needModi.Add(tmBool);
						tmBool=new bool[17];
						continue;
					}
					for(int nm=0;nm<16;nm++)
					{
						if(cran.Rounds[nm].Mean==pran.Rounds[nm].Mean && 
							cran.Rounds[nm].CStype==pran.Rounds[nm].CStype && 
							cran.Rounds[nm].Randomseed==pran.Rounds[nm].Randomseed &&
							cran.Rounds[nm].Variance==pran.Rounds[nm].Variance && 
							cran.Rounds[nm].XCorScale==pran.Rounds[nm].XCorScale && 
							cran.Rounds[nm].YCorScale==pran.Rounds[nm].YCorScale)
							tmBool[nm]=false;
						else tmBool[nm]=true;
					}
					needModi.Add(tmBool);
					tmBool=new bool[17];
				}
				if(!ud) maxn=1;
				StreamWriter outp;
				for(int i=0;i<maxn;i++)
				{
					// The name depends only on the realization, for example tmp002, so each zone
					// overwrites the previous zone's file, and RFG_FFT runs before the next zone
					// is written.
					outp=File.CreateText("tmp"+numMCR.ToString("D3"));
					np=16;
					//-- Write Mat No.
					outp.WriteLine("mat"+i.ToString()+"_"+numMCR.ToString("D3"));
					//-- number of pro/fractures
					outp.WriteLine(np);
					outp.WriteLine(dx.ToString());
					outp.WriteLine(dy.ToString());
					outp.WriteLine(nx.ToString());
					outp.WriteLine(ny.ToString());
					// Seeds rise by 1 per realization, so a seed of 100 with nMC 3 is written as
					// 101, 102 and 103.
					if(MonteCarloCheckBox.Checked==true)
					{
						for(int k=0;k<16;k++)
						{
							gg[i].Rounds[k].Randomseed+=1;
						}
					}

					// Each parameter adds seven lines: covariance code, X scale, Y scale, seed, a
					// -1/0 flag, mean and variance.
					for(int j=0;j<np;j++)
					{
						int ccind=gg[i].Rounds[j].CStype;
						outp.WriteLine(ccind.ToString());
						outp.WriteLine(gg[i].Rounds[j].XCorScale.ToString());
						outp.WriteLine(gg[i].Rounds[j].YCorScale.ToString());
						outp.WriteLine(gg[i].Rounds[j].Randomseed.ToString());
						// The flag is -1 exactly when the variance is zero, and 0 otherwise.
						if(gg[i].Rounds[j].Variance==0)
						{
							outp.WriteLine("-1");
						}
						else 
						{
							outp.WriteLine("0");
						}
						outp.WriteLine(gg[i].Rounds[j].Mean.ToString());
						outp.WriteLine(gg[i].Rounds[j].Variance.ToString());
					}
					outp.Close();

					//
					//Write Index to Output Flag to calculate Kriging variance maps
					//
					outp=File.CreateText("KrigIndex.dat");
					if(krigingCheckBox.Checked==true) outp.WriteLine("1    ConditionalIndex:0=UC;1=CM;2=CR");
					else if(ConditionalRealizationCheckBox.Checked==true) outp.WriteLine("2    ConditionalIndex:0=UC;1=CM;2=CR");
					else outp.WriteLine("0    ConditionalIndex:0=UC;1=CM;2=CR");
					outp.WriteLine(numMCR.ToString()+"    number of Monte Carlo realizations");
					outp.Close();
					// After the last realization the seeds are lowered by nMC, so 103 returns to
					// 100 and gg keeps the seeds it had before OK.
					if(MonteCarloCheckBox.Checked==true && numMCR==nMC)
					{
						for(int k=0;k<16;k++)
						{
							gg[i].Rounds[k].Randomseed-=nMC;
						}
					}

					RFG_FFT();
				}
			}
		}

		/// <summary>
		/// Copies the controls and the 16 table rows back into gg[selMat]; rows are read by
		/// position, so this relies on updateData having added them in order 0–15.
		/// </summary>
		private void savedata()
		{
			// Mono keeps a cell in edit when the zone or OK is clicked, so the edit is ended first.
			materiaDataGridView.EndEdit();
			gg[selMat].color = colorButton.BackColor;
			gg[selMat].isHomo = homoButton.Checked;
			gg[selMat].model = comboModel.SelectedIndex;	
			gg[selMat].Kriging= krigingCheckBox.Checked;
			gg[selMat].CR=ConditionalRealizationCheckBox.Checked;
			gg[selMat].MC = MonteCarloCheckBox.Checked;
			gg[selMat].NumMC=Convert.ToInt32(numMC.Value);
			for (int k = 0; k < 16; k++)
			{
				// The zone stores the log-space mean and variance; the plain Mean and Variance
				// columns are only derived from them for display.
				gg[selMat].Rounds[k].Mean = (float)(MaterialTable.Rows[k]["Mean(ln)"]);
				gg[selMat].Rounds[k].Variance = (float)(MaterialTable.Rows[k]["Variance(ln)"]);
				gg[selMat].Rounds[k].Randomseed=(int)(MaterialTable.Rows[k]["Random Seed"]);
				gg[selMat].Rounds[k].CStype = (int)(MaterialTable.Rows[k]["Covariance-spectral-Type"]);
				gg[selMat].Rounds[k].XCorScale = (float)(MaterialTable.Rows[k]["X Correlation Scale"]);
				gg[selMat].Rounds[k].YCorScale = (float)(MaterialTable.Rows[k]["Y Correlation Scale"]);
				gg[selMat].Rounds[k].Estimate = (bool)(MaterialTable.Rows[k]["Estimate"]);
			}
		}
		private void numMat_ValueChanged(object sender, System.EventArgs e)
		{
			// Returns when the value already matches the shown zone, so no save and reload happens
			// for it.
			if(numMat.Value==(selMat+1)) return;
			savedata();
			selMat=(int)(numMat.Value)-1;
			updateData();
		}
		/// <summary>
		/// Zeroing Variance(ln) also makes ValueChanged recompute Mean and Variance for each row,
		/// and create later writes the -1 flag for those parameters.
		/// </summary>
		private void makehomo()
		{
			if(!isf) return;
			for (int k = 0; k < 16; k++)
			{
				MaterialTable.Rows[k]["Variance(ln)"]=0.0f;
			}
		}
		
		private void updateData()
		{
			float m=0.0f,v=0.0f,v2=0.0f,v1=0.0f;
			// Rebuilds all 16 rows from the zone. Mean and Variance are computed from the stored
			// log values with Utility.getmv.
			MaterialTable.Clear() ;
			DataRow row;
			for (int k=0; k<16; k++)
			{
				row=MaterialTable.NewRow();
				row["rw"]=k;
				row["ID"]=paranames[k];
				row["Mean(ln)"]=gg[selMat].Rounds[k].Mean;
				row["Variance(ln)"]=gg[selMat].Rounds[k].Variance;
				row["Random Seed"]=gg[selMat].Rounds[k].Randomseed;
				row["Covariance-spectral-Type"]=gg[selMat].Rounds[k].CStype;
				row["X Correlation Scale"]=gg[selMat].Rounds[k].XCorScale;
				row["Y Correlation Scale"]=gg[selMat].Rounds[k].YCorScale;
				row["Estimate"]=gg[selMat].Rounds[k].Estimate;
				v2=gg[selMat].Rounds[k].Mean;v1=gg[selMat].Rounds[k].Variance;
				Utility.getmv(ref m, ref v, v2,v1);
				row["Mean"]=m;row["Variance"]=v;
				MaterialTable.Rows.Add(row);
			}
			colorButton.BackColor=gg[selMat].color;
			// Once the constructor has attached its handler, this can trigger
			// homoButton_CheckedChanged, which may zero the log variances and clear or disable the
			// checkboxes.
			homoButton.Checked=gg[selMat].isHomo;
			if(homoButton.Checked)krigingCheckBox.Checked=false;
			if(homoButton.Checked)ConditionalRealizationCheckBox.Checked=false;
			krigingCheckBox.Enabled = !homoButton.Checked;
			ConditionalRealizationCheckBox.Enabled= !homoButton.Checked;
			HeteButton.Checked=!gg[selMat].isHomo;
			comboModel.SelectedIndex=gg[selMat].model; 
			// The designer-attached exclusion handlers fire while these values load: checking
			// Conditional Mean clears the other two boxes, and checking Conditional realization
			// afterwards clears Conditional Mean again.
			krigingCheckBox.Checked=gg[selMat].Kriging; 
			ConditionalRealizationCheckBox.Checked=gg[selMat].CR;
			MonteCarloCheckBox.Checked=gg[selMat].MC;
			numMC.Value=gg[selMat].NumMC;
			// Each remove-then-add pair leaves exactly one subscription of its handler, however
			// often updateData runs.
			krigingCheckBox.CheckedChanged-=new EventHandler(Kring_CheckedChanged);
			ConditionalRealizationCheckBox.CheckedChanged-=new EventHandler(ConditionalRealizationCheckBox_CheckedChanged);
			MonteCarloCheckBox.CheckedChanged-=new EventHandler(MonteCarloCheckBox_CheckedChanged);
			krigingCheckBox.CheckedChanged+=new EventHandler(Kring_CheckedChanged);
			ConditionalRealizationCheckBox.CheckedChanged+=new EventHandler(ConditionalRealizationCheckBox_CheckedChanged);
			MonteCarloCheckBox.CheckedChanged+=new EventHandler(MonteCarloCheckBox_CheckedChanged);		
			refreshTable();
		}

		private void comboProp_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			materiaDataGridView.DataSource = custDV[comboProp.SelectedIndex];
			// Constitutive model can only be chosen for groups other than saturated flow.
			this.comboModel.Enabled = (comboProp.SelectedIndex>0);
		}
		private void Kring_CheckedChanged(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Opens the hard-data form modelessly with the table given to this dialog's constructor.
		/// </summary>
		private void hardDataButton_Click(object sender, EventArgs e)
		{
			HardData hardDataForm = new HardData(table);
			hardDataForm.Show();
		}

		/// <summary>
		/// Monte Carlo and Conditional Mean exclude each other; krigingCheckBox_CheckedChanged
		/// enforces the other direction.
		/// </summary>
		private void MonteCarloCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if(MonteCarloCheckBox.Checked==true)krigingCheckBox.Checked=false; 

		}

		/// <summary>
		/// Conditional Mean excludes both Conditional realization and Monte Carlo, while those two
		/// can be checked together.
		/// </summary>
		private void krigingCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if(krigingCheckBox.Checked==true)
			{
				ConditionalRealizationCheckBox.Checked=false;
				MonteCarloCheckBox.Checked=false;
			}
		}

		private void ConditionalRealizationCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if(ConditionalRealizationCheckBox.Checked==true)krigingCheckBox.Checked=false; 
		}


		/// <summary>
		/// Edits to one pair of columns are converted into the other pair: Mean or Variance through
		/// Utility.getlnmv, and Mean(ln) or Variance(ln) through Utility.getmv. Each uses the
		/// proposed value plus the partner column, and does nothing while the partner is DBNull.
		/// </summary>
		private void ValueChanged(Object sender, DataColumnChangeEventArgs e)
		{
			// Detached while writing the other pair, because those writes would raise
			// ColumnChanged again and recurse.
			MaterialTable.ColumnChanged-=new DataColumnChangeEventHandler(ValueChanged);
			float m=0.0f,v=0.0f,v2=0.0f,v1=0.0f;
			
			if(e.Column.ColumnName=="Mean")
			{
				if(e.Row["Variance"] != System.DBNull.Value) 
				{
					m=(float)(e.ProposedValue);v=(float)(e.Row["Variance"]);
					Utility.getlnmv(m,v,ref v2,ref v1);
					e.Row["Mean(ln)"]=v2;e.Row["Variance(ln)"]=v1;
				}
			}
			else if(e.Column.ColumnName=="Variance")
			{
				if(e.Row["Mean"] != System.DBNull.Value) 
				{
					v=(float)(e.ProposedValue);m=(float)(e.Row["Mean"]);
					Utility.getlnmv(m,v,ref v2,ref v1);
					e.Row["Mean(ln)"]=v2;e.Row["Variance(ln)"]=v1;
				}
			}
			else if(e.Column.ColumnName=="Mean(ln)")
			{
				if(e.Row["Variance(ln)"] != System.DBNull.Value) 
				{
					v2=(float)(e.ProposedValue);v1=(float)(e.Row["Variance(ln)"]);
					Utility.getmv(ref m,ref v,v2,v1);
					e.Row["Mean"]=m;e.Row["Variance"]=v;
				}
			}
			else if(e.Column.ColumnName=="Variance(ln)")
			{
				if(e.Row["Mean(ln)"] != System.DBNull.Value) 
				{
					v1=(float)(e.ProposedValue);v2=(float)(e.Row["Mean(ln)"]);
					Utility.getmv(ref m,ref v,v2,v1);
					e.Row["Mean"]=m;e.Row["Variance"]=v;
				}
			}
			// Changes are committed once the grid has finished its edit, so the table keeps no
			// pending row versions (committing during the edit throws under Mono).
			BeginInvoke(new MethodInvoker(MaterialTable.AcceptChanges));
			MaterialTable.ColumnChanged+=new DataColumnChangeEventHandler(ValueChanged);
		}

		/// <summary>
		/// Homogeneous clears and disables all three realization options; heterogeneous only
		/// re-enables them and leaves them unchecked.
		/// </summary>
		private void homoButton_CheckedChanged(object sender, EventArgs e)
		{
			if(homoButton.Checked) 
			{
				makehomo();
				krigingCheckBox.Checked=false;
				krigingCheckBox.Enabled=false;
				ConditionalRealizationCheckBox.Checked = false;
				ConditionalRealizationCheckBox.Enabled = false;
				MonteCarloCheckBox.Checked=false;
				MonteCarloCheckBox.Enabled=false;

			}
			else 
			{	
				krigingCheckBox.Enabled=true;
				ConditionalRealizationCheckBox.Enabled=true;
				MonteCarloCheckBox.Enabled=true;
			}
			refreshTable();
		}
		private void materiaDataGridView_KeyDown(object sender, KeyEventArgs e)
		{
			try
			{
				// Matches only when Control is the sole modifier, so for example Ctrl+Shift+C is
				// ignored; any failure in the copy or paste is reported in a message box.
				if(e.Modifiers==Keys.Control)
				{
					switch(e.KeyCode)
					{
						case Keys.C:
							Utility.CopyToClipboard(sender);
							break;
						case Keys.V:
							Utility.PasteClipboard(sender);
							break;
					}
				}
			}
			catch(System.Exception ex)
			{
				MessageBox.Show("Copy/paste operation failed. " + ex.Message, "Copy/Paste", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
			}
		}
	}
}
