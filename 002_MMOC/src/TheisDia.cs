/*
 * Fits the transmissivity T and storativity S of the Theis well solution to pumping-test drawdowns
 * by damped (Levenberg–Marquardt) least squares. Run calls open, which reads a text file of times
 * and per-well heads and turns the heads into drawdowns below each well's initial head. Run then
 * copies the points for each fit into the shared time and head arrays and calls fit. fit repeats
 * mrqmin, which builds the normal equations in mrqcof from the model values and slopes that funcs
 * computes through ei, and solves them with gaussj. Fitted values go into resultTable, and View
 * Result plots observed against modelled drawdown from the arrays the last Run left.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Data;
namespace MMOC
{
	/// <summary>
	/// Works in one of two modes fixed at construction: drawdown against time for each well, or
	/// drawdown against distance across all wells at one time.
	/// </summary>
	public class TheisDia : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Button Exit;
		private System.Windows.Forms.Button Fit;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		/// <summary>
		/// Number of lines read from the data file; atime and each well's row in ahead have this
		/// length.
		/// </summary>
		private int anumdata;
		/// <summary>
		/// For each well, how many points went into its fit; stn gives where those points start in
		/// atime.
		/// </summary>
		private int[] numdata;
		/// <summary>
		/// ahead[well][line] holds drawdowns once open has subtracted the heads from each well's
		/// initial head.
		/// </summary>
		private double[][] ahead;
		/// <summary>
		/// res[well][i] is the model value that mrqcof writes at every evaluation, so it follows
		/// the most recently evaluated parameters, whether trial or accepted.
		/// </summary>
		private double[][] res;
		private double[] atime;
		/// <summary>
		/// The x values of the current fit: times in time mode, well distances in distance mode;
		/// head holds the matching drawdowns.
		/// </summary>
		private double[] time;
		private double[] head;
		private double prate;
		/// <summary>
		/// Distance from the pumping well to the well being fitted, which funcs reads as r in time
		/// mode.
		/// </summary>
		private double dis;
		private System.Windows.Forms.Label pratelab;
		/// <summary>
		/// Number of fitted parameters; mrqmin sets it to 2 when it initialises.
		/// </summary>
		private int mfit;
		/// <summary>
		/// chisq of the last accepted parameters; mrqmin compares each trial against it.
		/// </summary>
		private double ochisq;
		private double chisq;
		/// <summary>
		/// Damping factor. A value at or below zero on entry makes mrqmin initialise. After that it
		/// shrinks tenfold after a better trial and grows tenfold after a worse one.
		/// </summary>
		private double alamda;
		/// <summary>
		/// coef[0] is T and coef[1] is S; mrqmin updates them in place.
		/// </summary>
		private double[] coef=new double[3];
		/// <summary>
		/// Only the first two entries of beta, atry and da are used, since two parameters are
		/// fitted.
		/// </summary>
		private double[] beta=new double[20];
		private double[] atry=new double[20];
		private double[] da=new double[20];
		private string proname;
		private frmMain mf;
		private bool methods=false;
		private double kk=-1;
		private double ss=-1;
		private double[] orig;
		private double[] devk;
		private double[] devs;
		/// <summary>
		/// Curvature matrix of the accepted parameters, kept between mrqmin calls and recreated by
		/// fit.
		/// </summary>
		private double[,] alpha;
		private double[] dls=new double[2];
		private double[] pcom=new double[2];
		private double[] xicom=new double[2];
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox textFile;
		private System.Windows.Forms.TextBox texPrate;
		private System.Windows.Forms.NumericUpDown nonLinearNum;
		/// <summary>
		/// Number of observation wells, updated by editGrid when the count control changes; it
		/// starts at 1 to match the one row the constructor adds.
		/// </summary>
		private int kn=1;
		private System.Windows.Forms.Button button3;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textTol;
		/// <summary>
		/// Relative change in chisq at or below which fit stops.
		/// </summary>
		private double alltol=0;
		private System.Windows.Forms.DataGrid obvGrid;
		private System.Data.DataTable obvTable;
		private System.Data.DataTable resultTable;
		private System.Windows.Forms.DataGrid resultGrid;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox textPx;
		private System.Windows.Forms.TextBox textPy;
		private System.Windows.Forms.Button button4;
		private System.Windows.Forms.Button button5;
		private System.Windows.Forms.SaveFileDialog saveFileDialog;
		private int iternum=0;
		/// <summary>
		/// Index in atime of each well's first fitted point, used to line up res with its times
		/// when plotting.
		/// </summary>
		private int[] stn;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox textTime;
		/// <summary>
		/// True for drawdown-time fitting, false for drawdown-distance fitting.
		/// </summary>
		private bool istime;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.TextBox Ttext;
		private System.Windows.Forms.TextBox Stext;
		/// <summary>
		/// Time at which drawdowns are taken in distance mode; funcs uses it as t.
		/// </summary>
		private double ptime;
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// The observation table gets Start Time and End Time columns only in time mode, and its
		/// single starting row matches kn=1. The result columns are read-only, so the grid only
		/// displays them.
		/// </summary>
		public TheisDia(string pp,frmMain main,bool isb)
		{
			proname=pp;
			mf=main;
			methods=true;
			istime=isb;
			obvTable=new DataTable ("obvTable");
			DataColumn con=obvTable.Columns.Add("Well No.",typeof(ushort));
			con.ReadOnly =true; 
			con.Unique =true; 
			con=obvTable.Columns.Add("X",typeof(double));
			con=obvTable.Columns.Add("Y",typeof(double));
			if(isb)
			{
			con=obvTable.Columns.Add("Start Time",typeof(double));
			con=obvTable.Columns.Add("End Time",typeof(double));
			}
			con=obvTable.Columns.Add("Initial head",typeof(double));
			resultTable=new DataTable ("resultTable");
			con=resultTable.Columns.Add("Well No.",typeof(ushort));
			con.ReadOnly =true; 
			con.Unique =true; 
			con=resultTable.Columns.Add("T",typeof(double));
			con.ReadOnly =true; 
			con=resultTable.Columns.Add("S",typeof(double));
			con.ReadOnly =true;
			con=resultTable.Columns.Add("Error",typeof(double));
			con.ReadOnly =true;
			DataRow newrow=obvTable.NewRow();
			newrow["Well No."]=1;
			obvTable.Rows.Add(newrow);
			obvTable.AcceptChanges ();
			InitializeComponent();
			// Distance mode also needs a simulation time, so that input is shown only in that
			// mode.
			if(isb)this.Text="Darwdown-Time";
			else
			{
				this.Text="Darwdown-Distance";
				label6.Visible =true;
				textTime.Visible =true;
			}
			obvGrid.DataSource=obvTable;
			resultGrid.DataSource=resultTable;
			
			texPrate.KeyPress +=new KeyPressEventHandler (Utility.floatkey);
			textTol.KeyPress +=new KeyPressEventHandler (Utility.floatkey);
			textPx.KeyPress +=new KeyPressEventHandler (Utility.floatkey);
			textTime.KeyPress +=new KeyPressEventHandler (Utility.floatkey);
			textPy.KeyPress +=new KeyPressEventHandler (Utility.floatkey);
			Ttext.KeyPress +=new KeyPressEventHandler (Utility.floatkey);
			Stext.KeyPress +=new KeyPressEventHandler (Utility.floatkey);
			button1.Focus ();
		}
		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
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
		#region 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// </summary>
		private void InitializeComponent()
		{
			this.Exit = new System.Windows.Forms.Button();
			this.label4 = new System.Windows.Forms.Label();
			this.Fit = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.pratelab = new System.Windows.Forms.Label();
			this.button2 = new System.Windows.Forms.Button();
			this.label5 = new System.Windows.Forms.Label();
			this.textFile = new System.Windows.Forms.TextBox();
			this.texPrate = new System.Windows.Forms.TextBox();
			this.nonLinearNum = new System.Windows.Forms.NumericUpDown();
			this.button3 = new System.Windows.Forms.Button();
			this.obvGrid = new System.Windows.Forms.DataGrid();
			this.textTol = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.resultGrid = new System.Windows.Forms.DataGrid();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.textPx = new System.Windows.Forms.TextBox();
			this.textPy = new System.Windows.Forms.TextBox();
			this.button4 = new System.Windows.Forms.Button();
			this.button5 = new System.Windows.Forms.Button();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.label6 = new System.Windows.Forms.Label();
			this.textTime = new System.Windows.Forms.TextBox();
			this.label7 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.Ttext = new System.Windows.Forms.TextBox();
			this.Stext = new System.Windows.Forms.TextBox();
			((System.ComponentModel.ISupportInitialize)(this.nonLinearNum)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.obvGrid)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.resultGrid)).BeginInit();
			this.SuspendLayout();
			// 
			// Exit
			// 
			this.Exit.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Exit.Location = new System.Drawing.Point(368, 376);
			this.Exit.Name = "Exit";
			this.Exit.Size = new System.Drawing.Size(80, 24);
			this.Exit.TabIndex = 4;
			this.Exit.Text = "Exit";
			this.Exit.Click += new System.EventHandler(this.Exit_Click);
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(24, 80);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(184, 23);
			this.label4.TabIndex = 24;
			this.label4.Text = "Number of Observation wells:";
			// 
			// Fit
			// 
			this.Fit.Location = new System.Drawing.Point(200, 376);
			this.Fit.Name = "Fit";
			this.Fit.TabIndex = 34;
			this.Fit.Text = "Run";
			this.Fit.Click += new System.EventHandler(this.Fit_Click);
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(416, 16);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(24, 23);
			this.button1.TabIndex = 35;
			this.button1.Text = "...";
			this.button1.Click += new System.EventHandler(this.button1_Click_1);
			// 
			// pratelab
			// 
			this.pratelab.Location = new System.Drawing.Point(24, 48);
			this.pratelab.Name = "pratelab";
			this.pratelab.Size = new System.Drawing.Size(88, 24);
			this.pratelab.TabIndex = 36;
			this.pratelab.Text = "Pumping Rate:";
			// 
			// button2
			// 
			this.button2.Location = new System.Drawing.Point(280, 376);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(80, 23);
			this.button2.TabIndex = 38;
			this.button2.Text = "View Result";
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(24, 16);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(128, 24);
			this.label5.TabIndex = 39;
			this.label5.Text = "Hydrograph data file:";
			// 
			// textFile
			// 
			this.textFile.Location = new System.Drawing.Point(168, 16);
			this.textFile.Name = "textFile";
			this.textFile.Size = new System.Drawing.Size(232, 21);
			this.textFile.TabIndex = 40;
			this.textFile.Text = "";
			// 
			// texPrate
			// 
			this.texPrate.Location = new System.Drawing.Point(168, 48);
			this.texPrate.Name = "texPrate";
			this.texPrate.Size = new System.Drawing.Size(80, 21);
			this.texPrate.TabIndex = 41;
			this.texPrate.Text = "";
			// 
			// nonLinearNum
			// 
			this.nonLinearNum.Location = new System.Drawing.Point(200, 80);
			this.nonLinearNum.Maximum = new System.Decimal(new int[] {
																		 999,
																		 0,
																		 0,
																		 0});
			this.nonLinearNum.Minimum = new System.Decimal(new int[] {
																		 1,
																		 0,
																		 0,
																		 0});
			this.nonLinearNum.Name = "nonLinearNum";
			this.nonLinearNum.Size = new System.Drawing.Size(40, 21);
			this.nonLinearNum.TabIndex = 42;
			this.nonLinearNum.Value = new System.Decimal(new int[] {
																	   1,
																	   0,
																	   0,
																	   0});
			this.nonLinearNum.ValueChanged += new System.EventHandler(this.nonLinearNum_ValueChanged);
			// 
			// button3
			// 
			this.button3.Location = new System.Drawing.Point(360, 48);
			this.button3.Name = "button3";
			this.button3.Size = new System.Drawing.Size(88, 23);
			this.button3.TabIndex = 43;
			this.button3.Text = "Hydrograph";
			this.button3.Click += new System.EventHandler(this.button3_Click);
			// 
			// obvGrid
			// 
			this.obvGrid.AlternatingBackColor = System.Drawing.Color.WhiteSmoke;
			this.obvGrid.BackColor = System.Drawing.Color.Gainsboro;
			this.obvGrid.BackgroundColor = System.Drawing.Color.DarkGray;
			this.obvGrid.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.obvGrid.CaptionBackColor = System.Drawing.Color.CornflowerBlue;
			this.obvGrid.CaptionFont = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.obvGrid.CaptionForeColor = System.Drawing.Color.Black;
			this.obvGrid.CaptionVisible = false;
			this.obvGrid.DataMember = "";
			this.obvGrid.FlatMode = true;
			this.obvGrid.Font = new System.Drawing.Font("Times New Roman", 9F);
			this.obvGrid.ForeColor = System.Drawing.Color.Black;
			this.obvGrid.GridLineColor = System.Drawing.Color.Silver;
			this.obvGrid.HeaderBackColor = System.Drawing.Color.Black;
			this.obvGrid.HeaderFont = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.obvGrid.HeaderForeColor = System.Drawing.Color.White;
			this.obvGrid.LinkColor = System.Drawing.Color.DarkSlateBlue;
			this.obvGrid.Location = new System.Drawing.Point(24, 152);
			this.obvGrid.Name = "obvGrid";
			this.obvGrid.ParentRowsBackColor = System.Drawing.Color.LightGray;
			this.obvGrid.ParentRowsForeColor = System.Drawing.Color.Black;
			this.obvGrid.PreferredColumnWidth = 50;
			this.obvGrid.SelectionBackColor = System.Drawing.Color.Firebrick;
			this.obvGrid.SelectionForeColor = System.Drawing.Color.White;
			this.obvGrid.Size = new System.Drawing.Size(424, 192);
			this.obvGrid.TabIndex = 44;
			// 
			// textTol
			// 
			this.textTol.Location = new System.Drawing.Point(136, 352);
			this.textTol.Name = "textTol";
			this.textTol.Size = new System.Drawing.Size(136, 21);
			this.textTol.TabIndex = 45;
			this.textTol.Text = "0.000001";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(32, 352);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(88, 24);
			this.label1.TabIndex = 46;
			this.label1.Text = "Tolerance:";
			// 
			// resultGrid
			// 
			this.resultGrid.AlternatingBackColor = System.Drawing.Color.WhiteSmoke;
			this.resultGrid.BackColor = System.Drawing.Color.Gainsboro;
			this.resultGrid.BackgroundColor = System.Drawing.Color.DarkGray;
			this.resultGrid.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.resultGrid.CaptionBackColor = System.Drawing.Color.CornflowerBlue;
			this.resultGrid.CaptionFont = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.resultGrid.CaptionForeColor = System.Drawing.Color.Black;
			this.resultGrid.CaptionVisible = false;
			this.resultGrid.DataMember = "";
			this.resultGrid.FlatMode = true;
			this.resultGrid.Font = new System.Drawing.Font("Times New Roman", 9F);
			this.resultGrid.ForeColor = System.Drawing.Color.Black;
			this.resultGrid.GridLineColor = System.Drawing.Color.Silver;
			this.resultGrid.HeaderBackColor = System.Drawing.Color.Black;
			this.resultGrid.HeaderFont = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.resultGrid.HeaderForeColor = System.Drawing.Color.White;
			this.resultGrid.LinkColor = System.Drawing.Color.DarkSlateBlue;
			this.resultGrid.Location = new System.Drawing.Point(32, 400);
			this.resultGrid.Name = "resultGrid";
			this.resultGrid.ParentRowsBackColor = System.Drawing.Color.LightGray;
			this.resultGrid.ParentRowsForeColor = System.Drawing.Color.Black;
			this.resultGrid.PreferredColumnWidth = 80;
			this.resultGrid.SelectionBackColor = System.Drawing.Color.Firebrick;
			this.resultGrid.SelectionForeColor = System.Drawing.Color.White;
			this.resultGrid.Size = new System.Drawing.Size(416, 136);
			this.resultGrid.TabIndex = 47;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(24, 104);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(176, 24);
			this.label2.TabIndex = 48;
			this.label2.Text = "Punmping well Coordinates   x:";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(304, 104);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(88, 24);
			this.label3.TabIndex = 49;
			this.label3.Text = "Y:";
			// 
			// textPx
			// 
			this.textPx.Location = new System.Drawing.Point(208, 104);
			this.textPx.Name = "textPx";
			this.textPx.Size = new System.Drawing.Size(80, 21);
			this.textPx.TabIndex = 50;
			this.textPx.Text = "";
			// 
			// textPy
			// 
			this.textPy.Location = new System.Drawing.Point(328, 104);
			this.textPy.Name = "textPy";
			this.textPy.Size = new System.Drawing.Size(80, 21);
			this.textPy.TabIndex = 51;
			this.textPy.Text = "";
			// 
			// button4
			// 
			this.button4.Location = new System.Drawing.Point(40, 376);
			this.button4.Name = "button4";
			this.button4.TabIndex = 52;
			this.button4.Text = "Save";
			this.button4.Click += new System.EventHandler(this.button4_Click);
			// 
			// button5
			// 
			this.button5.Location = new System.Drawing.Point(136, 376);
			this.button5.Name = "button5";
			this.button5.Size = new System.Drawing.Size(56, 23);
			this.button5.TabIndex = 53;
			this.button5.Text = "Open";
			this.button5.Click += new System.EventHandler(this.button5_Click);
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(248, 80);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(104, 23);
			this.label6.TabIndex = 54;
			this.label6.Text = "Simulation Time:";
			this.label6.Visible = false;
			// 
			// textTime
			// 
			this.textTime.Location = new System.Drawing.Point(360, 80);
			this.textTime.Name = "textTime";
			this.textTime.Size = new System.Drawing.Size(80, 21);
			this.textTime.TabIndex = 55;
			this.textTime.Text = "";
			this.textTime.Visible = false;
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(24, 128);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(72, 24);
			this.label7.TabIndex = 56;
			this.label7.Text = "Guess T:";
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(208, 128);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(72, 24);
			this.label8.TabIndex = 57;
			this.label8.Text = "Guess S:";
			// 
			// Ttext
			// 
			this.Ttext.Location = new System.Drawing.Point(96, 128);
			this.Ttext.Name = "Ttext";
			this.Ttext.Size = new System.Drawing.Size(80, 21);
			this.Ttext.TabIndex = 58;
			this.Ttext.Text = "1";
			// 
			// Stext
			// 
			this.Stext.Location = new System.Drawing.Point(280, 128);
			this.Stext.Name = "Stext";
			this.Stext.Size = new System.Drawing.Size(80, 21);
			this.Stext.TabIndex = 59;
			this.Stext.Text = "0.001";
			// 
			// TheisDia
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(466, 541);
			this.ControlBox = false;
			this.Controls.Add(this.Stext);
			this.Controls.Add(this.Ttext);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.textTime);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.button5);
			this.Controls.Add(this.button4);
			this.Controls.Add(this.textPy);
			this.Controls.Add(this.textPx);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.resultGrid);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.textTol);
			this.Controls.Add(this.obvGrid);
			this.Controls.Add(this.button3);
			this.Controls.Add(this.nonLinearNum);
			this.Controls.Add(this.texPrate);
			this.Controls.Add(this.textFile);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.pratelab);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.Fit);
			this.Controls.Add(this.Exit);
			this.Controls.Add(this.label4);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TheisDia";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "1";
			((System.ComponentModel.ISupportInitialize)(this.nonLinearNum)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.obvGrid)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.resultGrid)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void button1_Click_1(object sender, System.EventArgs e)
		{
			openFileDialog.Filter = "dat files (*.dat)|*.dat|All files (*.*)|*.*";
			openFileDialog.FilterIndex =0;
			openFileDialog.RestoreDirectory=true;
			openFileDialog.Title ="Data File";
			if(openFileDialog.ShowDialog()==DialogResult.OK)
			{
				textFile.Text=openFileDialog.FileName;
			}
		}

		private void Fit_Click(object sender, System.EventArgs e)
		{
			// Earlier results are cleared first, so a Run that throws leaves the table empty.
			this.resultTable.Clear();
			this.resultTable.AcceptChanges();
			// open must run before the loops, because it sizes ahead, atime, numdata, stn and res
			// for the current kn.
			open();
			double px=Convert.ToDouble(textPx.Text);
			double py=Convert.ToDouble(textPy.Text);
			prate=Convert.ToDouble(texPrate.Text);
			alltol=Convert.ToDouble(textTol.Text);
			if(istime)
			{
				for(int i=0;i<kn;i++)
				{
					double ddx=Convert.ToDouble(obvTable.Rows[i]["X"])-px;
					double ddy=Convert.ToDouble(obvTable.Rows[i]["Y"])-py;
					// dis is a field because funcs reads it as the radius for this well's fit.
					dis=Math.Sqrt(ddx*ddx+ddy*ddy);
					double st=Convert.ToDouble(obvTable.Rows[i]["Start Time"]);
					double et=Convert.ToDouble(obvTable.Rows[i]["End Time"]);
					int m=0;
					int n=0;
					// Both searches scan forward and stop at the first time whose gap grows. With
					// ascending times, m is the line nearest the start time and n, searched from
					// m, is the line nearest the end time. Example: times 1..5 with start 2.2 and
					// end 4.1 give m=1 and n=3, so the three points at times 2, 3 and 4 are
					// fitted.
					double cct=1e10;
					for(int j=0;j<anumdata;j++)
					{
						double ddd=Math.Abs(atime[j]-st);
						if(ddd<cct)
						{
							m=j;
							cct=ddd;
						}
						else
						{
							break;
						}
					}
					cct=1e10;
					for(int j=m;j<anumdata;j++)
					{
						double ddd=Math.Abs(atime[j]-et);
						if(ddd<cct)
						{
							n=j;
							cct=ddd;
						}
						else
						{
							break;
						}
					}
					stn[i]=m;
					numdata[i]=n-m+1;
					// time and head are replaced for each well, and fit passes these arrays on to
					// mrqmin.
					time=new double[numdata[i]];
					head=new double[numdata[i]];
					res[i]=new double[numdata[i]];
					for(int k=m;k<=n;k++)
					{
						time[k-m]=atime[k];
						head[k-m]=ahead[i][k];
					}
					fit(i);
				}

			}
			else
			{
				time=new double[kn];
				head=new double[kn];
				res[0]=new double[kn];
				ptime=Convert.ToDouble(textTime.Text);
				// Picks the data line nearest the entered time with the same forward scan, which
				// stops once the gap starts to grow.
				double cct=1e6;
				int tind=-1;
				for(int i=0;i<anumdata;i++)
				{
					double ddd=Math.Abs(atime[i]-ptime);
					if(ddd<cct)
					{
						cct=ddd;
						tind=i;
					}
					else break;
				}
				for(int i=0;i<kn;i++)
				{
					double ddx=Convert.ToDouble(obvTable.Rows[i]["X"])-px;
					double ddy=Convert.ToDouble(obvTable.Rows[i]["Y"])-py;
					// In this mode the x values are distances from the pumping well, and each well
					// contributes its one drawdown at line tind.
					time[i]=Math.Sqrt(ddx*ddx+ddy*ddy);
					head[i]=ahead[i][tind];
				}
				// numdata[0] tells mrqmin and mrqcof how many points the single fit has.
				numdata[0]=kn;
				fit(0);
			}
		}

		/// <summary>
		/// Each line holds a time followed by space-separated heads, one per well in table order;
		/// values beyond the first kn heads are not read.
		/// </summary>
		private void open()
		{
			ArrayList filedata=new ArrayList();
			string buffstr;
			string buffstr1;
			
			
			StreamReader filehand=File.OpenText(textFile.Text);
			try
			{
				// Reading stops at end of file: ReadLine returns null, Trim on it throws, and the
				// empty catch ends the loop with the lines read so far.
				while(true)
				{
					buffstr=filehand.ReadLine();
					buffstr = buffstr.Trim(new Char[]{' '});
					if(buffstr==null)
						break;
					filedata.Add(buffstr);

				}
			}
			catch
			{
			}
			filehand.Close();
			anumdata=filedata.Count;
			// All per-well arrays are rebuilt here for the current kn, so this must come before
			// any slicing or fitting.
			ahead=new double[kn][];
			for(int i=0;i<kn;i++)
			{
				ahead[i]=new double[anumdata];
			}
			atime=new double[anumdata];
			numdata=new int[kn];
			stn=new int[kn];
			res=new double[kn][];
			for(int i=0;i<anumdata;i++)
			{
				buffstr=(String)filedata[i];
				int div=buffstr.IndexOf(' ');
				buffstr1=buffstr.Substring(0,div);
				atime[i]=Convert.ToDouble(buffstr1);
				for(int j=0;j<kn;j++)
				{
					// Removes the token just read and trims the spaces so the next token starts at
					// index 0; the last token on a line has no following space and is taken whole.
					buffstr=buffstr.Remove(0,div);
					buffstr=buffstr.TrimStart(new char[]{' '});
					div=buffstr.IndexOf(' ');
					if(div>0)buffstr1=buffstr.Substring(0,div);
					else buffstr1=buffstr;
					ahead[j][i]=Convert.ToDouble(buffstr1);
				}
			}
			for(int i=0;i<kn;i++)
			{
				// Heads become drawdowns as initial head minus measured head, e.g. 10.0 - 9.2 =
				// 0.8. The cast needs a value in the Initial head cell.
				double tempd=(double)obvTable.Rows[i]["Initial head"];
				for(int j=0;j<anumdata;j++)
				{
					ahead[i][j]=tempd-ahead[i][j];
				}

			}
		
		}

		/// <summary>
		/// Takes one damped Gauss–Newton step for the two parameters in a. Each call scales alpha's
		/// diagonal by 1+alamda, solves for the step da, and keeps the trial parameters only if
		/// they lower chisq.
		/// </summary>
		private void mrqmin(double[] x,double[] y,double[] a,double[] sig,int[] ia,int nn)
		{
			int ndata=numdata[nn];
			int ma=2;
			int nalp=ma;
			double[,] covar=new double[nalp,nalp];
			int j;
			if(alamda<=0)
			{
				mfit=0;
				for(j=0;j<ma;j++)
					mfit++;
				alamda=0.001f;

				// Fills the shared alpha and beta at the starting parameters and sets chisq, which
				// becomes ochisq.
				mrqcof(x,y,sig,ndata,a,ia,ma,alpha,beta,nalp,nn);
				
				if(alamda==0) return;
				
				ochisq=chisq;
				for(j=0;j<ma;j++) atry[j]=a[j];
			}
			for(j=0;j<mfit;j++)
			{
				for(int k=0;k<mfit;k++) covar[j,k]=alpha[j,k];
				covar[j,j]=alpha[j,j]*(1.0f+alamda);
				da[j]=beta[j];
			}

			// gaussj overwrites covar with its inverse and da with the step.
			gaussj(covar,mfit,nalp,da,1);

			if(alamda==0)
			{
				covsrt(covar,nalp,ma,ia,mfit);
				return;
			}
			else
			{
				j=-1;
				for(int l=0;l<ma;l++)
					if(ia[l]!=0) {
						j++;
						atry[l]=a[l]+da[j];
					}
				// S is capped at 0.8 before the trial is evaluated.
				if(atry[1]>0.8) atry[1]=0.8;
				// The trial's curvature and gradient go into covar and da, so on acceptance they
				// can be copied into alpha and beta without another evaluation.
				mrqcof(x,y,sig,ndata,atry,ia,ma,covar,da,nalp,nn);
				if(chisq<ochisq){
					alamda *= 0.1f;
					iternum=0;
					ochisq=chisq;
					j=0;
					for(;j<mfit;j++){
						for(int k=0;k<mfit;k++) alpha[j,k]=covar[j,k];
						beta[j]=da[j];
					}
					for(int l=0;l<ma;l++) a[l]=atry[l];
				}
				else {
					// On rejection chisq is restored, so fit sees no change, and the larger alamda
					// makes the next step shorter and closer to the gradient direction.
					alamda *= 10.0f;
					iternum++;
					chisq=ochisq;
				}
			}


		}

		/// <summary>
		/// With the unit weights from fit, alpha is the sum of outer products of the slope vectors,
		/// bet is the sum of residual times slopes, and chisq is the sum of squared residuals over
		/// the first ndata points.
		/// </summary>
		private  void mrqcof(double[] x,double[] y,double[] sig,int ndata,double[] a,int[] ia,int ma,double[,] alpha,double[] bet,int nalp,int nn)
		{
			
			int mmax=20;
			
			int j,mfit=0;
			
			int k,l,m;
			
			double sig2i,wt,sum;
			double ymod=0.0f;
			/*刷新Jacobian数组*/
			
			double[] dyda=new double[mmax];
		
			// Counts the free parameters; parameters whose ia entry is zero are held fixed and
			// left out of alpha and bet.
			for(j=0;j<ma;j++)
				if(ia[j]!=0) mfit++;
				/*beta和alpha矩阵初始化*/
		
			for(j=0;j<mfit;j++)
			{
				// Only the lower triangle is accumulated; the loop after the data copies it above
				// the diagonal.
				for(k=0;k<=j;k++) alpha[j,k]=0.0f;
			
				bet[j]=0.0f;
			}
			chisq=0.0f;
			/*循环每个数据，优化过程源点*/
			for(int i=0;i<ndata;i++)
			{
				/*得到输出和Jacobian*/
				funcs(x[i],a,ref ymod,dyda,ma);
			
				sig2i=1.0f/(sig[i]*sig[i]);
				/*计算误差*/
				
				sum=y[i]-ymod;
				// Stores the model value so the plot can show the fitted curve.
				this.res[nn][i]=ymod;
				/*矩阵求值*/
					
				j=-1;
			
				for(l=0;l<ma;l++){
				
					if(ia[l]!=0) {
					
						j++;
					
						wt=dyda[l]*sig2i;/*得到Hessian matrix*/
					
						k=-1;
					
						for(m=0;m<=l;m++)
							if(ia[m]!=0) {k++;alpha[j,k]+=wt*dyda[m];}/*得到JtJ,针对线性化后海塞特矩阵的方差*/
					
					
						bet[j] += (sum)*wt;

					}

				}

			
				chisq += (sum)*(sum)*sig2i;/*得到误差*/
	
			}
	
		/*alpha的对称化*/
	
			for(j=1;j<mfit;j++){
	
				for(k=0;k<j;k++) alpha[k,j]=alpha[j,k];

			}
		
		}

		private void covsrt(double[,] covar,int npc,int ma,int[] ia,int mfit)
	{
	
		double swap;
	
		int i,j,k;

		for(i=mfit;i<ma;i++)
		{
			for(j=0;j<i;j++) covar[i,j]=covar[j,i]=0.0f;

		}
	
		k=mfit-1;
	
		for(j=ma-1;j>0;j--)
		{
	
			if(ia[j]!=0)
			{
			
				for(i=0;i<ma;i++) 
				{
					swap=covar[i,k];
				
					covar[i,k]=covar[i,j];
				
					covar[i,j]=swap;
		
				}
			
				for(i=0;i<ma;i++)
				{ 
					swap=covar[k,i];
				
					covar[k,i]=covar[j,i];
				
					covar[j,i]=swap;

				}
			
				k--;
		
			}
		
		}

	}

		/// <summary>
		/// Gauss–Jordan elimination with full pivoting on the first n rows and columns. On return a
		/// holds the inverse and b the solution of a·x = b. ipiv counts how often each column has
		/// served as pivot. A zero pivot returns early, leaving a and b partly reduced.
		/// </summary>
		private void gaussj(double[,] a,int n,int np,double[] b,int m)
	{
	
		int MAXN=50;
	
		int icol=0,irow=0;
	
		int i,j,k,l,ll;
	
		int[] indxc=new int[MAXN],indxr=new int[MAXN],ipiv=new int[MAXN];
	
		double big,pivinv,dum;

	
		for(j=0;j<n;j++) ipiv[j]=0;

		for(i=0;i<n;i++){
			big=0.0f;
			for(j=0;j<n;j++)
			{
				if(ipiv[j]!=1)
				{
					for(k=0;k<n;k++)
					{
				
		
						if(ipiv[k]==0){
							if((double)Math.Abs(a[j,k])>big){
								big=(double)Math.Abs(a[j,k]);
								irow=j;
								icol=k;
							}
							else if (ipiv[k]>1) return;
						}
					}
				}
			}
			// The row and column of each pivot are recorded so the column swaps can be undone at
			// the end.
			++(ipiv[icol]);
		
			if(irow!=icol){
				for(l=0;l<n;l++){
					dum=a[irow,l];
					a[irow,l]=a[icol,l];
					a[icol,l]=dum;
				}
				dum=b[irow];
				b[irow]=b[icol];
				b[icol]=dum;
			}
			indxr[i]=irow;
			indxc[i]=icol;
			if(a[icol,icol]==0.0f) return;
			pivinv=1.0f/a[icol,icol];
			a[icol,icol]=1.0f;
			for(l=0;l<n;l++) a[icol,l]=a[icol,l]*pivinv;
			b[icol]=b[icol]*pivinv;
			for(ll=0;ll<n;ll++)
				if(ll!=icol){
					dum=a[ll,icol];
					a[ll,icol]=0.0f;
					for(l=0;l<n;l++) a[ll,l]=a[ll,l]-a[icol,l]*dum;
					b[ll]=b[ll]-b[icol]*dum;
				}
		}
		// Undoes the column interchanges in reverse order to put the inverse's columns back in
		// place.
		for(l=n-1;l>=0;l--){
			if(indxr[l]!=indxc[l])
				for(k=0;k<n;k++) {
					dum=a[k,indxr[l]];
					a[k,indxr[l]]=a[k,indxc[l]];
					a[k,indxc[l]]=dum;
				}
		}
	}

		/// <summary>
		/// Theis model for one x: drawdown ym = Q/(4πT)·W(u) with u = r²S/(4Tt), plus dym/dT and
		/// dym/dS in dyda. In time mode x is t and r is dis; in distance mode x is r and t is
		/// ptime.
		/// </summary>
		public void  funcs(double x, double[] a, ref double ym, double[] dyda, int na) 
		{ 
		

			if(methods ) 
			{
			double uu;
			if(istime)
			{
				// Example: Q=100, T=10, S=0.001, r=10 and t=1 give u=0.0025, W≈5.417,
				// Q/(4πT)≈0.796 and ym≈4.31.
				uu=dis*dis*a[1]/4.0f/a[0]/x;
			}
			else
			{
				uu=x*x*a[1]/4.0f/a[0]/ptime;
			}
			
			ym=prate/4.0f/3.14159f/a[0];
			double ei=this.ei(uu);
			
			// Uses dW/du = -e^-u/u with du/dT = -u/T and du/dS = u/S, while ym is still Q/(4πT).
			// The u factors cancel, so dym/dS reduces to -ym·e^-u/S.
			dyda[0]=-ym/a[0]*ei+ym*(-Math.Exp(-uu)/uu)*-uu/a[0];
			dyda[1]=ym*(-Math.Exp(-uu)/uu)*uu/a[1];
			
			ym=ym*ei; 
			}
			else
			{
				
				if(Math.Abs(a[0]-kk)>1e-10|Math.Abs(a[1]-ss)>1e-9)
				{
					kk=a[0];
					ss=a[1];
					orig=new double[anumdata];
					devk=new double[anumdata];
					devs=new double[anumdata];
					
					this.mf.ptest(a[0],a[1]);
					
					
					
					StreamReader sr=File.OpenText(proname+"\\hydrograph.dat");
					string buffstr;
					for(int i=0;i<anumdata;i++)
					{
						buffstr=sr.ReadLine();
						buffstr=buffstr.TrimStart(new char[]{' '});
						int spl=buffstr.IndexOf(' ');
						buffstr=buffstr.Remove(0,spl);
						buffstr=buffstr.TrimStart(new char[]{' '});
						orig[i]=Convert.ToDouble(buffstr);
					}
					sr.Close();
					
					sr=File.OpenText(proname+"\\sensitivity.dat");
					for(int i=0;i<anumdata;i++)
					{
						buffstr=sr.ReadLine();
						buffstr=buffstr.TrimStart(new char[]{' '});
						int spl=buffstr.IndexOf(' ');
						string ddstr=buffstr.Substring(0,spl);
						devk[i]=Convert.ToDouble(ddstr);
						buffstr=buffstr.Remove(0,spl);
						buffstr=buffstr.TrimStart(new char[]{' '});
						devs[i]=Convert.ToDouble(buffstr);
					}
					sr.Close();
				}
				for(int i=0;i<anumdata;i++)
				{
					if(Math.Abs(time[i]-x)/time[i]<1e-4)
					{
						ym=orig[i];
						dyda[0]=devk[i];
						dyda[1]=devs[i];
						break;
					}
				}
				

			}
		} 

		/// <summary>
		/// Starts from the T and S guesses, with unit weights and both parameters free; the int
		/// array named covar holds the free-parameter flags passed as ia.
		/// </summary>
		private void fit(int nn)
		{
			coef[0]=Convert.ToDouble(this.Ttext.Text);
			coef[1]=Convert.ToDouble(this.Stext.Text);
			double temp=0;
			double dev=1.0;
			int iter=0;
			double[] sig=new double[numdata[nn]];
			int[] covar=new int[2];
			alpha=new double[2,2];
			for(int i=0;i<numdata[nn];i++)sig[i]=1;
			for(int i=0;i<2;i++)covar[i]=1;

			// alamda=-1 makes the first mrqmin call initialise before taking a step.
			alamda=-1;
			mrqmin(time,head,coef,sig,covar,nn);
			temp=chisq;

			do
			{
				mrqmin(time,head,coef,sig,covar,nn);
				// dev is the relative change in chisq, e.g. a change from 2.0 to 1.99 gives 0.005.
				// A rejected step leaves chisq equal to temp, so dev is set to 1 to keep iterating
				// rather than stopping on a step that did nothing.
				dev=Math.Abs(chisq-temp)/temp;
				if(chisq==temp)dev=1.0;
				temp=chisq;
				iter++;
			}
			while(dev>alltol&iter<10000&chisq>1e-10);
			DataRow newrow=resultTable.NewRow();
			newrow["Well No."]=nn+1;
			newrow["T"]=coef[0];
			newrow["S"]=coef[1];
			// Error is the final sum of squared residuals, not a mean.
			newrow["Error"]=chisq;
			resultTable.Rows.Add(newrow);
			resultTable.AcceptChanges();
		}

		private void Exit_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Writes observed and modelled drawdowns to a temporary zone-formatted text file and opens
		/// it in an external plotting program with a macro. It reads the arrays filled by Run, so
		/// Run must come first.
		/// </summary>
		private void button2_Click(object sender, System.EventArgs e)
		{
			string tempdata=Path.GetTempFileName();
			FileInfo tempfi=new FileInfo(tempdata);
			tempfi.Attributes=FileAttributes.Temporary;
			StreamWriter sw=File.CreateText(tempdata);
			sw.WriteLine("title = \"  \"");
			if(istime)
			{
				string tempstr="variables = \"Time\",\"Drawdown\"";
				sw.WriteLine(tempstr);
				for(int i=1;i<=kn;i++)
				{
					tempstr="Zone T=\"Observation "+i.ToString()+"\",I="+anumdata.ToString();
					sw.WriteLine(tempstr);
					for(int j=0;j<anumdata;j++)
					{
						sw.WriteLine(atime[j].ToString()+" "+ahead[i-1][j].ToString());
					}
				}
				for(int i=1;i<=kn;i++)
				{
					tempstr="Zone T=\"Simulation "+i.ToString()+"\",I="+numdata[i-1].ToString();
					sw.WriteLine(tempstr);
					for(int j=0;j<numdata[i-1];j++)
					{
						// stn offsets each well's modelled points back to their times in atime.
						sw.WriteLine(atime[stn[i-1]+j].ToString()+" "+res[i-1][j].ToString());
					}
				}
			}
			else
			{
				sw.WriteLine("variables = \"Distance\",\"Drawdown\"");
				sw.WriteLine("Zone T=\"Observation\",I="+kn.ToString());
				for(int j=0;j<kn;j++)
				{
					sw.WriteLine(time[j].ToString()+" "+head[j].ToString());
				}
				sw.WriteLine("Zone T=\"Simulation\",I="+kn.ToString());
				for(int j=0;j<kn;j++)
				{
					sw.WriteLine(time[j].ToString()+" "+res[0][j].ToString());
				}
			}
			sw.Close();
			System.Diagnostics.ProcessStartInfo startInfo=new System.Diagnostics.ProcessStartInfo();
			startInfo.FileName="tecplot.exe";
			startInfo.Arguments="\""+tempdata+"\" hydro.mcr";
			try{
				System.Diagnostics.Process pro=System.Diagnostics.Process.Start(startInfo);
				
			}
			catch(Exception ee)
			{
				System.Windows.Forms.MessageBox.Show(ee.ToString());
				// The temporary file is deleted only when the launch fails; otherwise the launched
				// program reads it.
				File.Delete(tempdata);
			}

		}
		
		/// <summary>
		/// Exponential integral E1(x), the Theis well function W(u). Below 1e-30 only -γ - ln x is
		/// used. Up to -ln(eps) (about 16.6) it uses the alternating power series, stopping once a
		/// term drops below eps times the running sum. Above that it uses the asymptotic series
		/// e^-x/x·(1 + Σ (-1)^k k!/x^k), cut off where the terms stop shrinking.
		/// </summary>
		private double ei(double x)
		{
			
			double eps=6e-8;
			if(x<1e-30)
			{
				return -0.57721566-Math.Log(x);
			}
			else
			{
				double sum;
				double g;
				if(x<=-Math.Log(eps))
				{
					sum=0;
					g=1;
					for(int i=1;i<=100;i++)
					{
						g=g*x/i;
						double dd=g/i;
						// i/2*2==i tests for even i by integer division; odd terms x^i/(i·i!) are
						// added and even ones subtracted.
						if(i/2*2==i)
						{
							sum-=dd;
						}
						else
						{
							sum+=dd;
						}
						if(dd<eps*sum)
						{
							break;
						}
					}
					return -0.57721566-Math.Log(x)+sum;
				}
				else
				{
					sum=0;
					g=1;
					for(int i=1;i<=100;i++)
					{

						double temp=g;
						// g becomes (-1)^i·i!/x^i, each term built from the last with one multiply
						// and divide.
						g=-g*i/x;
						if(Math.Abs(g)<eps)
						{
							break;
						}
						else if(Math.Abs(g)<Math.Abs(temp))sum+=g;
						else
						{
							// Once terms stop shrinking the series starts to diverge, so the last
							// term added is taken back out before stopping.
							sum-=temp;
							break;
						}
					}
					return Math.Exp(-x)*(1+sum)/x;
				}

			}
		}

		private void nonLinearNum_ValueChanged(object sender, System.EventArgs e)
		{
			numchange(sender,e);
		}
		private void numchange(object sender, System.EventArgs e)
		{
			this.editGrid(obvTable,ref kn,(int)nonLinearNum.Value);
		}
		/// <summary>
		/// Adds or removes rows at the end of workTable to go from oldValue to newValue rows
		/// numbered from 1, then writes newValue back through oldValue, which is how kn follows the
		/// count control. Example: going from 3 to 5 appends rows numbered 4 and 5; going from 5 to
		/// 2 removes the row at index 2 three times.
		/// </summary>
		private void editGrid(System.Data.DataTable workTable,ref int oldValue,int newValue)
		{
			if(workTable.Rows.Count>oldValue)
			{
				for(int i=oldValue;i<workTable.Rows.Count;i++)
					workTable.Rows.RemoveAt(oldValue);
			}

			if(newValue>oldValue) 
			{
				DataRow newrow;
				for(int i=oldValue+1;i<=newValue;i++)
				{
					newrow=workTable.NewRow();
					newrow["Well No."]=i;
					workTable.Rows.Add(newrow);

				}
				workTable.AcceptChanges ();
			}
			else
			{
				for(int i=newValue;i<oldValue;i++)
					workTable.Rows.RemoveAt(newValue);
			}
			oldValue=newValue;


		}

		/// <summary>
		/// Opens the chosen data file in an external plotting program, with the application folder
		/// as working directory for the macro; quotes in the path are stripped before it is wrapped
		/// in quotes.
		/// </summary>
		private void button3_Click(object sender, System.EventArgs e)
		{
			System.Diagnostics.ProcessStartInfo startInfo=new System.Diagnostics.ProcessStartInfo();
			startInfo.FileName="tecplot.exe";
			if(this.textFile.Text!="")
			{
				startInfo.WorkingDirectory=Application.StartupPath;
				startInfo.Arguments="\""+this.textFile.Text.Replace("\"","")+"\" Hydrograph.mcr";
				try
				{
					System.Diagnostics.Process pro=System.Diagnostics.Process.Start(startInfo);
				}
				catch(Exception ee)
				{
					System.Windows.Forms.MessageBox.Show(ee.ToString());
				}


			}
			
		}

		/// <summary>
		/// Saves the inputs one per line, in the order button5 reads them: data file, pumping rate,
		/// pumping well x and y, the simulation time in distance mode only, the well count, then
		/// one space-separated row per well.
		/// </summary>
		private void button4_Click(object sender, System.EventArgs e)
		{
			saveFileDialog.Filter = "Theis analysis data files (*.tes)|*.tes";
			saveFileDialog.FilterIndex = 0 ;
			saveFileDialog.RestoreDirectory = true ;
			saveFileDialog.Title ="Save Theis analysis files";
			if(saveFileDialog.ShowDialog()==DialogResult.OK)
			{
				try
				{
					StreamWriter sw=File.CreateText(saveFileDialog.FileName);
					sw.WriteLine(textFile.Text);
					sw.WriteLine(texPrate.Text);
					sw.WriteLine(textPx.Text);
					sw.WriteLine(textPy.Text);
					if(!istime)sw.WriteLine(textTime.Text);
					sw.WriteLine(kn);
					for(int i=0;i<kn;i++)
					{
						if(istime)
							sw.WriteLine(obvTable.Rows[i]["X"]+" "+obvTable.Rows[i]["Y"]+" "+obvTable.Rows[i]["Start Time"]+" "+obvTable.Rows[i]["End Time"]+" "+obvTable.Rows[i]["Initial head"]);
						else sw.WriteLine(obvTable.Rows[i]["X"]+" "+obvTable.Rows[i]["Y"]+" "+obvTable.Rows[i]["Initial head"]);
					}
					sw.Close();
				}
				catch
				{
					MessageBox.Show("Read data error!");

				}
			}
		}

		private void button5_Click(object sender, System.EventArgs e)
		{
			openFileDialog.Filter = "Theis analysis data files (*.tes)|*.tes";
			openFileDialog.FilterIndex =0;
			openFileDialog.RestoreDirectory=true;
			openFileDialog.Title ="Load Theis analysis data files";
			if(openFileDialog.ShowDialog()==DialogResult.OK)
			{
				StreamReader sr=null;
				try
				{
					sr=File.OpenText(openFileDialog.FileName);
					this.textFile.Text=sr.ReadLine();
					this.texPrate.Text=sr.ReadLine();
					this.textPx.Text=sr.ReadLine();
					this.textPy.Text=sr.ReadLine();
					if(this.istime==false)this.textTime.Text=sr.ReadLine();
					// Setting the count raises ValueChanged when the value differs, so editGrid
					// updates kn first; the rows it made are then cleared and rebuilt from the
					// file.
					this.nonLinearNum.Value=Convert.ToDecimal(sr.ReadLine());
					this.obvTable.Clear();
					string tempdd;
					string tempd;
					int tempspl;
					DataRow newrow;
			
					for(int i=0;i<(int)nonLinearNum.Value;i++)
					{
						newrow=obvTable.NewRow();
						newrow["Well No."]=i+1;
						tempd=sr.ReadLine();
						tempd = tempd.TrimStart(new Char[]{' '});
						tempspl=tempd.IndexOf(' ');
						tempdd=tempd.Substring(0,tempspl);
						newrow["X"]=Convert.ToDouble(tempdd);
						tempd=tempd.Remove(0,tempspl);
						tempd = tempd.TrimStart(new Char[]{' '});
						tempspl=tempd.IndexOf(' ');
						tempdd=tempd.Substring(0,tempspl);
						newrow["Y"]=Convert.ToDouble(tempdd);
						if(this.istime)
						{
							tempd=tempd.Remove(0,tempspl);
							tempd = tempd.TrimStart(new Char[]{' '});
							tempspl=tempd.IndexOf(' ');
							tempdd=tempd.Substring(0,tempspl);
							newrow["Start Time"]=Convert.ToDouble(tempdd);
							tempd=tempd.Remove(0,tempspl);
							tempd = tempd.TrimStart(new Char[]{' '});
							tempspl=tempd.IndexOf(' ');
							tempdd=tempd.Substring(0,tempspl);
							newrow["End Time"]=Convert.ToDouble(tempdd);
						}	
						tempd=tempd.Remove(0,tempspl);
						newrow["Initial head"]=Convert.ToDouble(tempd);
						obvTable.Rows.Add(newrow);
					}
					
				}
				catch
				{
					MessageBox.Show("Read data error!");
				}
				finally
				{
					if(sr!=null)sr.Close();
				}
			}
		}
	
	}
}
