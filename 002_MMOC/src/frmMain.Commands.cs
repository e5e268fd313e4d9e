/*
 * Main-window commands for the project: writing the input deck, saving, opening, closing, viewing
 * results, the river file, a forward run for TheisDia, and the handlers that copy page controls
 * into MyGrid. The data lives in MyGrid's hashtables and lists and in RiverDia's static fields.
 * These handlers write into them and set isDirty, which writeDeck also uses as outputData's
 * success flag. projectName is the project path without extension, and it also names the project
 * folder. Mouse tools only set MyGrid.ActStaus and the status text; the grid acts on that code.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;

namespace MMOC
{
	public partial class frmMain : System.Windows.Forms.Form
	{
		private string version;                      //" 64" or " 32", title suffix
		private string tecplotname;                  //Tecplot path from the registry
		private System.Data.DataTable measureTable;  //hard data, row i = measurement i
		private System.Data.DataTable timeLevelTable;//user-specified output times
		private int iCMMC, nReals, iReals;           //run mode, realisations, current one
		private MenuItem menuFlow, menuTran, menuDelIns;
		public static int nriver;                    //river node count shown by RiverDia

		/// <summary>
		/// Windows Forms needs a single-threaded apartment for common dialogs such as the file,
		/// color and print dialogs used here.
		/// </summary>
		[STAThread]
		static void Main()
		{
			// Attached before Application.Run, so exceptions on the UI thread reach showException.
			Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(showException);
			Application.Run(new frmMain());
		}

		// An exception a handler lets through is shown, as the code's own catch blocks do, and the program goes on.
		static void showException(object sender, System.Threading.ThreadExceptionEventArgs e)
		{
			// The full exception text, including the stack trace, is shown.
			MessageBox.Show(e.Exception.ToString());
		}

		#region Document

		/// <summary>
		/// Copies the page values into the document, then writes the input deck into the project
		/// folder. False when outputData stopped (its message is shown) and nothing more may be written.
		/// </summary>
		private bool writeDeck()
		{
			// Every page value is copied into MyGrid first, because outputData writes from MyGrid
			// and not from the controls.
			MyGrid.title = titleText.Text;
			Hashtable t = MyGrid.SimulationTime;
			put(t, "dt dtmax dtmul tmax", dtText, dtmaxText, dtmulText, tmaxText);
			// A non-integer here throws out of writeDeck before anything is written.
			if (maxredText.Text.Trim() != "") t["maxRed"] = Convert.ToInt32(maxredText.Text);
			// Output-time mode as openPrj decodes it: 0, +interval, or -count of listed times.
			float d = 0f;
			// Examples: three listed times gives -3, an interval of 10 gives 10, every step gives
			// 0. Mode 1 with a blank interval also gives 0.
			if (dtCombo.SelectedIndex == 2) d = -(float)timkodNum.Value;
			else if (dtCombo.SelectedIndex == 1 && textkod.Text.Trim() != "") d = Convert.ToSingle(textkod.Text);
			t["outputNTime"] = d;
			put(MyGrid.Simulation, "tolerance partition ak1 ak2 ak3 vlamda", tolText, parttext, ak1Text, ak2Text, ak3Text, vlamdaText);
			t = MyGrid.Criteria;
			put(t, "ConvergeVariance ConvergePressure ConductivityStabilizer HeadStabilizer DynamicStabilizer",
				ctoltext, atoltext, textkStab, texthStab, textDynStab);
			// Method is stored as a bool, true when radioSSLE is checked.
			t["Method"] = radioSSLE.Checked;
			t["MaxIteration"] = (int)iternum.Value;
			t["MaxLoop"] = (int)loopnum.Value;
			// Does nothing when the folder already exists.
			Directory.CreateDirectory(projectName);
			// outputData clears isDirty only when every file is written.
			isDirty = true;
			outputData(projectName);
			// True only when outputData cleared isDirty, meaning it wrote every file.
			return !isDirty;
		}

		// Stores each non-blank text box as float under its key; a blank box keeps the old value.
		private void put(Hashtable t, string keys, params TextBox[] b)
		{
			// Keys are paired with boxes by position, so the keys string needs one
			// single-space-separated key per box. A non-numeric box throws.
			string[] k = keys.Split(' ');
			for (int i = 0; i < b.Length; i++)
				if (b[i].Text.Trim() != "") t[k[i]] = Convert.ToSingle(b[i].Text);
		}

		private void Save()
		{
			// With no name, SaveAs asks for one and calls Save again; if that dialog is cancelled,
			// nothing is saved.
			if (projectName.Trim() == "") { SaveAs(); return; }
			// When the deck stops, the grid document, the river file, the registry and the title
			// are all left untouched.
			if (!writeDeck()) return;
			MyGrid.saveDoc(projectName);
			SaveRiver();
			changeReg();
			this.Text = Path.GetFileNameWithoutExtension(projectName) + " - VSAFT2" + version;
		}

		private void SaveAs()
		{
			// A project is the file <name>.vsaft2 beside its folder <name>.
			SaveFileDialog d = new SaveFileDialog();
			d.Filter = "VSAFT2 files (*.vsaft2)|*.vsaft2";
			d.DefaultExt = "vsaft2";
			d.Title = "Save Project As";
			if (projectName != "") d.InitialDirectory = Path.GetDirectoryName(projectName);
			if (d.ShowDialog() != DialogResult.OK) return;
			// ChangeExtension with null strips the extension: "site.vsaft2" becomes "site", which
			// is the project folder path.
			projectName = Path.ChangeExtension(d.FileName, null);
			Save();
		}

		private bool close()
		{
			// When closeDoc returns false, nothing is reset and the caller must stop too.
			if (!closeDoc()) return false;
			iniList.Clear();
			measureTable.Rows.Clear();
			labelMeasure.Text = "0";
			timeLevelTable.Rows.Clear();
			MyGrid.River.Clear();
			titleText.Text = "";
			// A new dialog takes its defaults again: the river values are static.
			RiverD.Dispose();
			RiverD = new RiverDia();
			// The static inflow lists are cleared as well.
			RiverDia.tin.Clear();
			RiverDia.Qin.Clear();
			iImportMaterial = 0;
			DefButton.Enabled = true;
			projectName = "";
			tabControl.Visible = gridPanel.Visible = false;
			// Commands that need an open project are disabled until one is created or opened.
			foreach (MenuItem m in new MenuItem[] { menuClose, menuItem27, menuSave, menuItem3, menuItem5, menuItem24, menuZoom,
				menuItem15, menuItem26, menuItem25, menuSource, menuRiver, menuInspect, menuItem12, menuItem13 })
				m.Enabled = false;
			foreach (ToolBarButton b in new ToolBarButton[] { SaveButton, LogButton, PrintButton, ZoneButton, ZoomInButton, ZoomOutButton,
				AddEleButton, CutEleButton, BoundButton, SourceButton, InspectButton, RiverButton, EleProButton, UndoButton, RedoButton })
				b.Enabled = false;
			this.Text = "VSAFT2" + version;
			return true;
		}

		private void View()
		{
			// Result files named in viewfiles.txt, shown in Tecplot as menuItemState_Click does.
			OpenFileDialog d = new OpenFileDialog();
			// All the result patterns are joined into one filter entry, with All files as the
			// second choice.
			string f = string.Join(";", viewfiles.ToArray());
			d.Filter = "Result files (" + f + ")|" + f + "|All files (*.*)|*.*";
			d.RestoreDirectory = true;
			d.InitialDirectory = projectName;
			d.Title = "View Results";
			if (d.ShowDialog() != DialogResult.OK) return;
			// The file name is quoted so a path with spaces stays one argument. Without the shell,
			// tecplotname must be the path to an executable, and a failed start is only shown.
			ProcessStartInfo s = new ProcessStartInfo(tecplotname, "\"" + d.FileName + "\"");
			s.UseShellExecute = false;
			s.WorkingDirectory = Application.StartupPath;
			try { Process.Start(s); }
			catch (Exception ex) { MessageBox.Show(ex.ToString()); }
		}

		private void refreshHarddata()
		{
			// Row i holds measurement i: X, Y, then its 16 parameters (as addMeasure lays them out).
			measureTable.Rows.Clear();
			int n = MyGrid.getMeasureNum();
			for (int i = 0; i < n; i++)
			{
				measurement m = MyGrid.getMeasurement(i);
				System.Data.DataRow r = measureTable.NewRow();
				r[0] = m.position.X;
				r[1] = m.position.Y;
				// Columns 2 to 17 hold the 16 parameters.
				for (int j = 0; j < 16; j++) r[j + 2] = m.Parameter[j];
				measureTable.Rows.Add(r);
			}
			// Marks the rebuilt rows as unchanged, so they do not count as edits.
			measureTable.AcceptChanges();
			labelMeasure.Text = n.ToString();
		}

		/// <summary>
		/// river.dat in the project folder: line 1 the river node IDs, line 2 s0 width manning leak,
		/// then one "t Q" line per inflow time.
		/// </summary>
		private void LoadRiver()
		{
			// Cleared first, so a project without river.dat has no river nodes; RiverDia's values
			// keep whatever they held before.
			MyGrid.River.Clear();
			string f = projectName + "\\river.dat";
			if (File.Exists(f))
			{
				string[] l = File.ReadAllLines(f);
				// Empty entries are dropped, so repeated separators are allowed.
				foreach (string s in l[0].Split(Utility.delimiters, StringSplitOptions.RemoveEmptyEntries))
					MyGrid.River.Add(Convert.ToInt32(s));
				string[] v = l[1].Split(Utility.delimiters, StringSplitOptions.RemoveEmptyEntries);
				RiverDia.s0 = Convert.ToDouble(v[0]);
				RiverDia.width = Convert.ToDouble(v[1]);
				RiverDia.manning = Convert.ToDouble(v[2]);
				RiverDia.leak = Convert.ToDouble(v[3]);
				RiverDia.tin.Clear();
				RiverDia.Qin.Clear();
				for (int i = 2; i < l.Length; i++)
				{
					v = l[i].Split(Utility.delimiters, StringSplitOptions.RemoveEmptyEntries);
					// Lines with fewer than two fields, such as a trailing blank line, are
					// skipped; extra fields are ignored.
					if (v.Length < 2) continue;
					RiverDia.tin.Add(Convert.ToDouble(v[0]));
					RiverDia.Qin.Add(Convert.ToDouble(v[1]));
				}
			}
			// Published for RiverDia, which shows the node count.
			nriver = MyGrid.River.Count;
			MyGrid.PlotRiver();
		}

		private void SaveRiver()
		{
			// An unnamed project has no folder yet; Save writes the file once it has one.
			if (projectName.Trim() != "")
			{
				// Replaces any existing file. Node IDs are written space-separated, so [3, 7, 12]
				// becomes "3 7 12".
				StreamWriter w = File.CreateText(projectName + "\\river.dat");
				string s = "";
				foreach (object n in MyGrid.River) s += n + " ";
				w.WriteLine(s.Trim());
				w.WriteLine(RiverDia.s0 + " " + RiverDia.width + " " + RiverDia.manning + " " + RiverDia.leak);
				for (int i = 0; i < RiverDia.tin.Count; i++)
					w.WriteLine(RiverDia.tin[i] + " " + RiverDia.Qin[i]);
				w.Close();
			}
			// The grid is redrawn even when nothing was written.
			MyGrid.Refresh();
			MyGrid.PlotRiver();
		}

		private void EditRiver()
		{
			nriver = MyGrid.River.Count;
			// Reset before showing the dialog, so the file is written only when the dialog leaves
			// river_output true.
			RiverDia.river_output = false;
			RiverD.ShowDialog();
			if (RiverDia.river_output) SaveRiver();
		}

		/// <summary>
		/// Forward run for TheisDia with transmissivity T (Kx, Ky) and storativity S (Ss) in every
		/// element: writes the input deck and runs the solver in the project folder.
		/// </summary>
		public void ptest(double T, double S)
		{
			// One value per element: for example, 40 columns by 30 rows gives 1200.
			int n = MyGrid.ColumnNumber * MyGrid.RowNumber;
			float[] a = new float[n], b = new float[n];
			for (int i = 0; i < n; i++) { a[i] = (float)T; b[i] = (float)S; }
			// Materials 0 and 1 get T and material 3 gets S, matching the Kx, Ky and Ss of the
			// summary above.
			MyGrid.setsingleMaterial(a, 0);
			MyGrid.setsingleMaterial(a, 1);
			MyGrid.setsingleMaterial(b, 3);
			// Import mode makes outputData take the element values instead of the random fields.
			int im = iImportMaterial;
			iImportMaterial = 1;
			bool ok = writeDeck();
			// The earlier mode is restored before the result is checked, so a failed write does
			// not leave import mode on.
			iImportMaterial = im;
			if (!ok) return;
			ProcessStartInfo s = new ProcessStartInfo("solver.exe");
			s.UseShellExecute = false;
			s.WorkingDirectory = projectName;
			// Blocks the UI thread until the solver exits, so the caller can read the results
			// straight away.
			Process.Start(s).WaitForExit();
		}

		#endregion

		#region Mouse modes (GeometryGrid.ActStaus codes)

		// The status text tells addEButton1-3_CheckedChanged which mode is on (at least 17 characters).
		private void mode(byte a, string s)
		{
			// The grid's mouse handlers act on this code; 0 means no tool, as TabIndexChange sets.
			MyGrid.ActStaus = a;
			statusBar.Panels[0].Text = s;
		}
		private void GeoElement() { mode(1, "Adding Elements by Element..."); }
		private void GeoWindow() { mode(2, "Adding Elements by Window..."); }
		private void GeoPoly() { mode(3, "Adding Elements by Polygon..."); }
		private void GeoCur() { mode(27, "Adding Elements by Curve..."); }
		private void eleCut() { mode(8, "Deleting Elements by Element..."); }
		private void winCut() { mode(9, "Deleting Elements by Window..."); }
		private void DelPoly() { mode(25, "Deleting Elements by Polygon..."); }
		private void boundAdd() { mode(5, "Adding Boundary..."); }
		private void boundCut() { mode(10, "Deleting Boundary..."); }
		private void boundEdit() { mode(11, "Editing Boundary..."); }
		private void ZoneEle() { mode(6, "Zoning by Element..."); }
		private void ZoneWin() { mode(7, "Zoning by Polygon..."); }
		private void AddSource() { mode(12, "Adding Source/Sink..."); }
		private void CutSource() { mode(13, "Deleting Source/Sink..."); }
		private void EditSource() { mode(38, "Editing Source/Sink..."); }
		private void AddFlowInspect() { mode(15, "Adding Flow Inspection..."); }
		private void AddTranInspect() { mode(16, "Adding Transport Inspection..."); }
		private void CutInspect() { mode(17, "Deleting Inspection..."); }
		private void AddRiver() { mode(18, "Adding River Nodes..."); }

		private void menuItem3_Click(object sender, System.EventArgs e) { GeoElement(); }
		private void menuItem5_Click(object sender, System.EventArgs e) { GeoWindow(); }
		private void menuPoly_Click(object sender, System.EventArgs e)
		{
			GeoPoly();
			// On a triangular mesh (isTran), polygon adding also enables addButton4 and disables
			// addEButton3.
			addEButton1.Enabled = true;
			if (MyGrid.isTran)
			{
				addButton4.Enabled = true;
				addEButton3.Enabled = false;
			}
		}
		private void menuEleCut_Click(object sender, System.EventArgs e) { eleCut(); }
		private void menuWinCut_Click(object sender, System.EventArgs e) { winCut(); }
		private void menuBoundAdd_Click(object sender, System.EventArgs e) { boundAdd(); }
		private void menuBoundCut_Click(object sender, System.EventArgs e) { boundCut(); }
		private void menuBoundEdit_Click(object sender, System.EventArgs e) { boundEdit(); }
		private void menuZoneEle_Click(object sender, System.EventArgs e) { ZoneEle(); }
		private void menuZoneWin_Click(object sender, System.EventArgs e) { ZoneWin(); }
		private void menuZoomWin_Click(object sender, System.EventArgs e) { mode(28, "Zooming by Window..."); }
		private void addMeasureButton_Click(object sender, System.EventArgs e) { mode(29, "Adding Hard Data..."); }
		private void delMeasureButton_Click(object sender, System.EventArgs e) { mode(30, "Deleting Hard Data..."); }
		private void menuSourceRename_Click(object sender, System.EventArgs e) { mode(14, "Renaming Source/Sink..."); }

		#endregion

		#region Form and page events

		private void reSizeGrid(object sender, EventArgs e)
		{
			// A minimized window has a zero client size, which would give negative panel sizes.
			if (WindowState == FormWindowState.Minimized) return;
			int h = ClientSize.Height - statusBar.Height;
			gridPanel.Size = new Size(ClientSize.Width - gridPanel.Left, h - gridPanel.Top);
			tabControl.Height = h - tabControl.Top;
			// Init runs after the panel has its new size, then the grid and the river are redrawn.
			MyGrid.Init();
			MyGrid.Refresh();
			MyGrid.PlotRiver();
		}

		private void textChanged(object sender, EventArgs e)
		{
			isDirty = true;
		}

		private void appClose(object sender, CancelEventArgs e)
		{
			// Closing is cancelled when closeDoc refuses; the toolbar setting is stored as "True"
			// or "False" only when the window really closes.
			if (!closeDoc()) { e.Cancel = true; return; }
			Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\MMOC\\ToolBar").SetValue("IsShow", menuItem17.Checked.ToString());
		}

		private void TabIndexChange(object sender, EventArgs e)
		{
			// A new page leaves any mouse mode of the grid.
			mode(0, "");
		}

		private void solvercomboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Read, modify, write back: the same Hashtable object is assigned again.
			Hashtable t = MyGrid.Criteria;
			t["Solver"] = solvercomboBox.SelectedIndex;
			MyGrid.Criteria = t;
			isDirty = true;
		}

		private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
		{
			// 0 steady flow, 1 transient flow, 2/3 the same with transport.
			int k = comboBox1.SelectedIndex;
			Hashtable t = MyGrid.Opitions;
			t["ProblemType"] = k;
			MyGrid.Opitions = t;
			// For example, k = 3 gives a transient run with transport: issteady false, isTransport
			// true.
			MyGrid.issteady = k == 0 || k == 2;
			MyGrid.isTransport = k >= 2;
			isDirty = true;
		}

		private void dtCombo_SelectedIndexChanged(object sender, EventArgs e)
		{
			// 0 every step, 1 every textkod time units, 2 the times listed in timeLevelTable.
			textkod.Enabled = dtCombo.SelectedIndex == 1;
			timkodNum.Enabled = outputTimeDataGridView.Enabled = dtCombo.SelectedIndex == 2;
			isDirty = true;
		}

		private void timkodNum_ValueChanged(object sender, EventArgs e)
		{
			// Removing at index n trims rows from the end; adding appends empty rows. For example,
			// going from 5 to 3 removes index 3 twice.
			int n = (int)timkodNum.Value;
			while (timeLevelTable.Rows.Count > n) timeLevelTable.Rows.RemoveAt(n);
			while (timeLevelTable.Rows.Count < n) timeLevelTable.Rows.Add(timeLevelTable.NewRow());
			isDirty = true;
		}

		private void materialNum_ValueChanged(object sender, EventArgs e)
		{
			MyGrid.currentMaterial = (int)materialNum.Value;
			// materialNum counts from 1 and randowGen from 0.
			colorButton.BackColor = MyGrid.randowGen[(int)materialNum.Value - 1].color;
		}

		private void numericUpDown3_ValueChanged(object sender, EventArgs e)
		{
			int n = (int)numericZones.Value;
			// Setting the same count again, for example while loading, changes nothing and does
			// not mark the project dirty.
			if (n != MyGrid.MaterialCount)
			{
				MyGrid.changeMaterialCount(n);
				MyGrid.isZoneChanged = true;
				isDirty = true;
			}
			Nmaterial = n;
			materialNum.Maximum = n;
			MyGrid.Refresh();
			MyGrid.PlotRiver();
		}

		private void createButton_Click(object sender, EventArgs e)
		{
			// Finishes the mesh from the elements drawn so far (button8_Click without selectAllElement).
			MyGrid.isTran = Triradio.Checked;
			MyGrid.docStatus = true;
			MyGrid.Refresh();
			MyGrid.PlotRiver();
			changeStatus(true, true);
			// The undo history starts from the finished mesh.
			MyGrid.initundo();
			groupBox14.Visible = false;
			Modifybutton.Enabled = true;
			Acceptbutton.Enabled = false;
			isFirst = false;
		}

		private void colorButton_Click(object sender, EventArgs e)
		{
			ColorDialog d = new ColorDialog();
			if (d.ShowDialog() != DialogResult.OK) return;
			int k = (int)materialNum.Value - 1;
			MyGrid.changeMaterialColor(k, d.Color);
			colorButton.BackColor = MyGrid.randowGen[k].color;
			MyGrid.Refresh();
			MyGrid.PlotRiver();
		}

		private void totalStressnum_ValueChanged(object sender, EventArgs e)
		{
			// When the new Maximum is below curStressnum's value, NumericUpDown clamps that value,
			// which also fires its ValueChanged.
			if ((int)totalStressnum.Value != MyGrid.stressnum) MyGrid.changestress((int)totalStressnum.Value);
			curStressnum.Maximum = totalStressnum.Value;
		}

		// The stress period whose wells and inspection points the grid shows and edits.
		private void curStressnum_ValueChanged(object sender, EventArgs e)
		{
			// The control counts from 1, CurStress from 0.
			MyGrid.CurStress = (int)curStressnum.Value - 1;
			MyGrid.countObservations();
			MyGrid.Refresh();
			MyGrid.PlotRiver();
		}

		private void forwardradio_CheckedChanged(object sender, EventArgs e)
		{
			MyGrid.inverse = !forwardradio.Checked;
			// Define is greyed only after an import, and then only for Forward runs (importMaterial).
			DefButton.Enabled = MyGrid.inverse || iImportMaterial == 0;
			isDirty = true;
		}

		private void redefinebutton_Click(object sender, EventArgs e)
		{
			MyGrid.redefine();
		}

		private void numCell_ValueChanged(object sender, EventArgs e)
		{
			MyGrid.cellSize = (int)numCell.Value;
		}

		#endregion

		#region Menus and toolbar

		private void menuNew_Click(object sender, System.EventArgs e)
		{
			// When the user keeps the current project, nothing is created.
			if (!close()) return;
			// The basic grid comes from the page-0 rows, columns and spacings.
			MyGrid.Initialize(menuItem12, menuItem13, UndoButton, RedoButton, statusPanel, Nsourcelabel, labelMeasure, labelobvNum, delElementButton, measureTable, comboBox1.SelectedIndex, iniList, initMaxNum);
			// Spacings are parsed from the text boxes; non-numeric text throws here.
			MyGrid.createGeometry((int)colNum.Value, (int)rowNum.Value, Convert.ToSingle(colText.Text), Convert.ToSingle(rowText.Text));
			isFirst = true;
			tabControl.Visible = gridPanel.Visible = true;
			groupBox14.Visible = false;
			groupBox20.Visible = Acceptbutton.Enabled = Modifybutton.Enabled = true;
			MyGrid.Init();
			changeMenu(true);
			rowNum.Enabled = colNum.Enabled = true;
			numericZones.Value = Nmaterial = MyGrid.MaterialCount;
			materialNum.Maximum = Nmaterial;
			materialNum.Value = 1;
			totalStressnum.Value = MyGrid.stressnum;
			// Both flags are cleared last, so control changes made during setup do not count as
			// edits.
			isDirty = false;
			MyGrid.IsChang = false;
		}

		private void menuOpen_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog d = new OpenFileDialog();
			d.Filter = "VSAFT2 files (*.vsaft2)|*.vsaft2";
			d.Title = "Open Project";
			// The || short-circuits, so close runs only after a file is chosen; cancelling keeps
			// the current project open.
			if (d.ShowDialog() != DialogResult.OK || !close()) return;
			projectName = Path.ChangeExtension(d.FileName, null);
			openPrj();
			changeReg();
		}

		private void menuClose_Click(object sender, System.EventArgs e) { close(); }
		private void menuSave_Click(object sender, System.EventArgs e) { Save(); }
		private void menuItem27_Click(object sender, System.EventArgs e) { SaveAs(); }
		private void menuExit_Click(object sender, System.EventArgs e) { Close(); }
		private void menuItem12_Click(object sender, System.EventArgs e) { MyGrid.undoGrid(); }
		private void menuItem13_Click(object sender, System.EventArgs e) { MyGrid.redoGrid(); }
		private void menuZoomIn_Click(object sender, System.EventArgs e) { MyGrid.zoomIn(); }
		private void menuZoomOut_Click(object sender, System.EventArgs e) { MyGrid.zoomOut(); }

		private void menuItem17_Click(object sender, System.EventArgs e)
		{
			// Flips the check mark and the toolbar's visibility together.
			toolBar.Visible = menuItem17.Checked = !menuItem17.Checked;
		}

		private void menuTecplot_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog d = new OpenFileDialog();
			d.Filter = "Programs (*.exe)|*.exe|All files (*.*)|*.*";
			d.Title = "Tecplot Location";
			if (d.ShowDialog() != DialogResult.OK) return;
			// Stored under the current user's registry key, and used at once by View.
			Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\MMOC\\TECPLOT").SetValue("Name", d.FileName);
			tecplotname = d.FileName;
		}

		private void menuTheisTime_Click(object sender, System.EventArgs e)
		{
			// this is passed so the dialog can call ptest; the using block disposes the dialog
			// after it closes.
			using (TheisDia t = new TheisDia(projectName, this, true)) t.ShowDialog();
		}

		private void menuTheisDistance_Click(object sender, System.EventArgs e)
		{
			using (TheisDia t = new TheisDia(projectName, this, false)) t.ShowDialog();
		}

		private void toolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
			ToolBarButton b = e.Button;
			if (b == SaveButton) Save();
			else if (b == LogButton)
			{
				// Opens log.txt from the project folder; a failure is only shown.
				try { Process.Start("notepad.exe", "\"" + projectName + "\\log.txt\""); }
				catch (Exception ex) { MessageBox.Show(ex.ToString()); }
			}
			else if (b == PrintButton)
			{
				PrintDialog d = new PrintDialog();
				d.Document = new PrintDocument();
				// printGrid draws the whole grid on one page.
				d.Document.PrintPage += new PrintPageEventHandler(printGrid);
				if (d.ShowDialog() == DialogResult.OK) d.Document.Print();
			}
			else if (b == ZoomInButton) MyGrid.zoomIn();
			else if (b == ZoomOutButton) MyGrid.zoomOut();
			else if (b == UndoButton) MyGrid.undoGrid();
			else if (b == RedoButton) MyGrid.redoGrid();
			else if (b == EleProButton) mode(24, "Editing Property per Element...");
			// A click on a dropdown button's face runs its first entry.
			else if (b.DropDownMenu != null) b.DropDownMenu.MenuItems[0].PerformClick();
		}

		// The drawing as the grid shows it, within the page margins.
		private void printGrid(object sender, PrintPageEventArgs e)
		{
			Bitmap m = new Bitmap(MyGrid.Width, MyGrid.Height);
			MyGrid.DrawToBitmap(m, new Rectangle(0, 0, m.Width, m.Height));
			// One factor fits both margins and keeps the aspect ratio: a grid of 800x600 in
			// margins of 650x900 gives min(0.8125, 1.5) = 0.8125, so 650 by 487.5.
			float s = Math.Min((float)e.MarginBounds.Width / m.Width, (float)e.MarginBounds.Height / m.Height);
			e.Graphics.DrawImage(m, e.MarginBounds.X, e.MarginBounds.Y, m.Width * s, m.Height * s);
		}

		#endregion
	}
}
