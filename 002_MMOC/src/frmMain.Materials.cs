/*
 * Main-form code that fills per-element material property tables and drives the setup wizard.
 * Random and createmat read property fields from text files in the user's application data folder,
 * one file per material, into a float table with property rows and element columns, then hand it
 * to MyGrid through setRanMat. importMaterial instead takes a user-chosen file through
 * Utility.importRandomMat and may go on to importDnapl. The other handlers pass geometry, source,
 * boundary and inspection actions to form methods, set initial values over node ranges, read
 * observation files, and move tabControl between pages. Page choices depend on comboBox1,
 * forwardradio and the grid type, which with MyGrid are the state most methods read.
 */
using System;
using System.Windows.Forms;
using System.IO;
using GeostatisticalLib;

namespace MMOC
{
	public partial class frmMain : System.Windows.Forms.Form
	{
		/// <summary>
		/// Shows the random-field dialog and, on OK, loads each material's field file into a 17-row
		/// table. Rows 0–15 hold per-element properties and row 16 one extra value; the table goes
		/// to MyGrid through setRanMat. When forward is not checked, estimated properties are then
		/// overwritten per element from each material's mean and variance via Utility.getmv. It
		/// ends by warning about kriging without measurements and refreshing through modiMat.
		/// </summary>
		private void Random()
		{
			int m = MyGrid.ColumnNumber;
			int n = MyGrid.RowNumber;
			int c = MyGrid.getColCenters().Count;
			int r = MyGrid.getRowCenters().Count;
            int nMax = 0;
            int nMaxold = 0;
            
			int i, j; 

			// nea counts the cells of the m × n grid and ner the points given by the column and
			// row centers; e.g. 4 columns by 3 rows gives nea 12.
			int nea = m * n;
			int ner = c * r;
            if (MyGrid.isTran)
            {
                nMax = MyGrid.ElementCount;
            }
            else
            {
                nMax = m * n;
                nMaxold = c * r;
            }
			// Sized by nMaxold on a rectangular grid; on a triangular mesh it holds every element and
			// every line of a block of the generator's c * r cells.
			float[,] ranmea=new float[17,MyGrid.isTran ? Math.Max(nMax, ner) : nMaxold];
            // One flag per table row, passed to setRanMat: rows 0–15 are always flagged, row 16
            // only while tracing is on.
            bool[] istart = new bool[17];
            for(i= 0; i < 17; i++) istart[i] = true;
            if (!MyGrid.istrace) istart[16] = false;

			RandomDia ran3 = new RandomDia(MyGrid.randowGen, MyGrid.imported, MyGrid.ElementCount, MyGrid.ColumnSpace, MyGrid.RowSpace, c, r, comboBox1.SelectedIndex, forwardradio.Checked, MyGrid.istrace, MyGrid.trace.tracerRan,MyGrid.estn,MyGrid.estdnapl, projectName, measureTable);
			if(ran3.ShowDialog()==DialogResult.OK)
			{
                isDirty = true;
				string mpath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
				mpath += @"\Vsaft2";
                MyGrid.isZoneChanged = false;
                // Reset to 0 here; importMaterial sets it to 1.
                iImportMaterial = 0;
                // The dialog's generator settings replace MyGrid's before the files are read, and
                // the inverse step below reads means, variances and flags from them.
                MyGrid.randowGen = ran3.Gen;
                waitdia wait = new waitdia();
                wait.Show();	
				StreamReader sr=null;
					
					
				try
				{
					for(int ef=0;ef<MyGrid.MaterialCount;ef++)
					{
						// The same method code is stored for every material: Monte Carlo gives 2
						// with the dialog's realization count, kriging 1, otherwise 0, with one
						// realization for the last two. Monte Carlo wins when both boxes are
						// checked.
						if(ran3.MonteCarloCheckBox.Checked)
						{
							iCMMC=2;
							nReals=Convert.ToInt32(ran3.numMC.Value);
						}
						else if(ran3.krigingCheckBox.Checked)
						{
							iCMMC=1;
							nReals=1;
						}
						else
						{
							iCMMC=0;
							nReals=1;
						}
						// One file per material, numbered from 0, e.g. the third material reads
						// mat2_001 in the Vsaft2 folder.
						string ppath=mpath+@"\mat"+ef.ToString()+"_001";
						sr=File.OpenText(ppath);
						// On a triangular mesh the file holds four blocks of ner lines with four
						// values each. Each of the first three blocks keeps only its last line, in
						// column 0, because every line writes to the same column; the fourth block
						// fills columns 0 to ner − 1.
						if(MyGrid.isTran)
						{
                            int k;
                            string readin;
                            i = 0;
                            while(i < ner)
                            {
                                string[] readin1 = sr.ReadLine().Split(Utility.delimiters,StringSplitOptions.RemoveEmptyEntries);
                                ranmea[0, 0] = Convert.ToSingle(readin1[0]);
                                ranmea[1, 0] = Convert.ToSingle(readin1[1]);
                                ranmea[2, 0] = Convert.ToSingle(readin1[2]);
                                ranmea[3, 0] = Convert.ToSingle(readin1[3]);
                                i++;
                            }
                            i = 0;
                            while(i < ner)
                            {
                                string[] readin1 = sr.ReadLine().Split(Utility.delimiters,StringSplitOptions.RemoveEmptyEntries);
                                ranmea[4, 0] = Convert.ToSingle(readin1[0]);
                                ranmea[5, 0] = Convert.ToSingle(readin1[1]);
                                ranmea[6, 0] = Convert.ToSingle(readin1[2]);
                                ranmea[7, 0] = Convert.ToSingle(readin1[3]);
                                i++;
                            }
                            i = 0;
                            while(i < ner)
                            {
                                string[] readin1 = sr.ReadLine().Split(Utility.delimiters,StringSplitOptions.RemoveEmptyEntries);
                                ranmea[8, 0] = Convert.ToSingle(readin1[0]);
                                ranmea[9, 0] = Convert.ToSingle(readin1[1]);
                                ranmea[10, 0] = Convert.ToSingle(readin1[2]);
                                ranmea[11, 0] = Convert.ToSingle(readin1[3]);
                                i++;
                            }
                            i = 0;
                            while(i < ner)
                            {
                                string[] readin1 = sr.ReadLine().Split(Utility.delimiters,StringSplitOptions.RemoveEmptyEntries);
                                ranmea[12, i] = Convert.ToSingle(readin1[0]);
                                ranmea[13, i] = Convert.ToSingle(readin1[1]);
                                ranmea[14, i] = Convert.ToSingle(readin1[2]);
                                ranmea[15, i] = Convert.ToSingle(readin1[3]);
                                i++;
                            }
                            // The next line's first ten characters, when not blank, give row 16; a
                            // line shorter than ten characters throws and the catch reports it.
                            // nea − 1 further lines are then skipped.
                            readin = sr.ReadLine();

                            string r11122 = readin.Substring(0, 10);
                            if (r11122.TrimStart(new char[] { ' ' }) != "")
                                ranmea[16, 0] = Convert.ToSingle(r11122);
                            for (j = 1; j < nea; j++)
                                readin = sr.ReadLine();

                            // Copies column 0 of rows 0–15 into every other element column, so all
                            // nMax elements end with the column-0 values in each of those rows;
                            // row 16 keeps what was read.
                            for (k = 1; k < nMax; k++)
                            {
                                ranmea[0, k] = ranmea[0, 0]; ranmea[1, k] = ranmea[1, 0];
                                ranmea[2, k] = ranmea[2, 0]; ranmea[3, k] = ranmea[3, 0];
                                ranmea[4, k] = ranmea[4, 0]; ranmea[5, k] = ranmea[5, 0];
                                ranmea[6, k] = ranmea[6, 0]; ranmea[7, k] = ranmea[7, 0];
                                ranmea[8, k] = ranmea[8, 0]; ranmea[9, k] = ranmea[9, 0];
                                ranmea[10, k] = ranmea[10, 0]; ranmea[11, k] = ranmea[11, 0];
                                ranmea[12, k] = ranmea[12, 0]; ranmea[13, k] = ranmea[13, 0];
                                ranmea[14, k] = ranmea[14, 0]; ranmea[15, k] = ranmea[15, 0];
                            }
						}
                        else
                        {
                            i = 0;
                            while (i < nMaxold)
                            {
                                string[] readin1 = sr.ReadLine().Split(Utility.delimiters, StringSplitOptions.RemoveEmptyEntries);
                                ranmea[0, i] = Convert.ToSingle(readin1[0]);
                                ranmea[1, i] = Convert.ToSingle(readin1[1]);
                                ranmea[2, i] = Convert.ToSingle(readin1[2]);
                                ranmea[3, i] = Convert.ToSingle(readin1[3]);
                                i++;
                            }
                            i = 0;
                            while (i < nMaxold)
                            {
                                string[] readin1 = sr.ReadLine().Split(Utility.delimiters, StringSplitOptions.RemoveEmptyEntries);
                                ranmea[4, i] = Convert.ToSingle(readin1[0]);
                                ranmea[5, i] = Convert.ToSingle(readin1[1]);
                                ranmea[6, i] = Convert.ToSingle(readin1[2]);
                                ranmea[7, i] = Convert.ToSingle(readin1[3]);
                                i++;
                            }
                            i = 0;
                            while (i < nMaxold)
                            {
                                string[] readin1 = sr.ReadLine().Split(Utility.delimiters, StringSplitOptions.RemoveEmptyEntries);
                                ranmea[8, i] = Convert.ToSingle(readin1[0]);
                                ranmea[9, i] = Convert.ToSingle(readin1[1]);
                                ranmea[10, i] = Convert.ToSingle(readin1[2]);
                                ranmea[11, i] = Convert.ToSingle(readin1[3]);
                                i++;
                            }
                            i = 0;
                            while (i < nMaxold)
                            {
                                string[] readin1 = sr.ReadLine().Split(Utility.delimiters, StringSplitOptions.RemoveEmptyEntries);
                                ranmea[12, i] = Convert.ToSingle(readin1[0]);
                                ranmea[13, i] = Convert.ToSingle(readin1[1]);
                                ranmea[14, i] = Convert.ToSingle(readin1[2]);
                                ranmea[15, i] = Convert.ToSingle(readin1[3]);
                                i++;
                            }
                        }
						sr.Close();
						// MyGrid numbers materials from 1, hence ef + 1. The table is reused for
						// the next material, so any cell not read again keeps the previous
						// material's value.
						MyGrid.setRanMat(ef+1,ranmea,istart);
					}
				}
				catch(Exception e)
				{
					// A failed read or parse stops the loop for the remaining materials; after the
					// message the method still carries on with the refresh and inverse steps
					// below.
					MessageBox.Show(e.ToString());
				}
				finally
				{
					if(sr!=null) sr.Close();				
				}
					
				wait.Dispose();

				EventArgs ev=new EventArgs();
				// Runs the grid's material-combo handler directly, as if its selection had
				// changed, so it acts on the fields just stored.
				MyGrid.ModiMatCombo_SelectedIndexChanged(this,ev);

				if(!forwardradio.Checked)
				{
					MyGrid.isZoneChanged = false;
					MyGrid.imported=ran3.hasimport;
					if(MyGrid.imported)
					{
						// Imported values come per element from the dialog's list, rows 0–15 for
						// each of the nea cells. An import that is flagged but holds no entries
						// returns at once, skipping the kriging check and modiMat.
						if(ran3.importMat.Count>0)
						{
                            for(i=0;i<nea;i++)
                            {
                                for(j=0;j<16;j++)
                                {
                                    ranmea[j,i]=ran3.importMat[i].getProp(j);
                                }
                            }
						}
						else
							return;
					}

					// Whether a property is estimated is read from material 0's settings only. For
					// such a property each element takes p1 as set by getmv from its own
					// material's mean and variance, and the whole row is then passed to
					// setMaterialPro.
					for(i=0;i<16;i++)
					{
						if(MyGrid.randowGen[0].Rounds[i].Estimate)
						{
							for(j=0;j<(MyGrid.isTran ? nMax : ner);j++)
							{
								// getMaterial returns a 1-based material number, which is
								// converted here to an index into randowGen. On a triangular mesh
								// the loop runs over the triangles.
								int	ie1=MyGrid.getMaterial(j)-1;
								float p1=0f;
								float q1=0f;
								Utility.getmv(ref p1,ref q1,MyGrid.randowGen[ie1].Rounds[i].Mean,MyGrid.randowGen[ie1].Rounds[i].Variance);

								ranmea[i,j]=p1; 
							}
							MyGrid.setMaterialPro(ranmea,i);
						}
					}
				}

				// Kriging on any one material is enough to need measurements; fewer than one only
				// triggers a warning, and modiMat still runs.
				bool findkri=false;
				for(i=0;i<MyGrid.MaterialCount;i++)
				{
					if(MyGrid.randowGen[i].Kriging) 
					{
						findkri=true;
						break;
					}
				}
	

				if(findkri)
				{
					int mnum=MyGrid.getMeasureNum();
					if(mnum<1)
						MessageBox.Show("No Hard data.","Warning",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				}
				modiMat();

			}
		}
        /// <summary>
        /// Loads property fields from fixed-width text files mat0, mat1, … in the application data
        /// folder, one per material. Each property row goes to MyGrid.addMV and the whole table to
        /// setRanMat, then modiMat refreshes. Each line holds four ten-character fields. A blank
        /// field keeps the table's current value: 0 for the first material, the previous material's
        /// value after that, since the table is reused.
        /// </summary>
        private void createmat()
        {
            int m = MyGrid.ColumnNumber;
            int n = MyGrid.RowNumber;
            int c = MyGrid.getColCenters().Count;
            int r = MyGrid.getRowCenters().Count;
            int nMax = 0;

            int i, j;
            int nea = m * n;
            int ner = c * r;
            if (MyGrid.isTran)
            {
                nMax = MyGrid.ElementCount;
            }
            else
            {
                nMax = c * r;
            }
            float[,] ranmea = new float[16, nMax];
            bool[] fini = new bool[16];
            // Left all false, so unlike Random no row is flagged for setRanMat here.
            bool[] istart = new bool[17];
            waitdia wait = new waitdia();
            wait.Show();
            StreamReader sr = null;
            try
            {
                string r11122;
                string mpath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
                for (int ef = 0; ef < MyGrid.MaterialCount; ef++)
                {
                    // The file sits directly in the application data folder, not in the Vsaft2
                    // subfolder that Random reads.
                    string ppath = mpath + @"\mat" + ef.ToString();
                    sr = File.OpenText(ppath);
                    // On a triangular mesh only the first line of each block of nea lines is
                    // parsed and the other nea − 1 are skipped. Its fields at offsets 0, 10, 20
                    // and 30 land in column 0, e.g. the line starting the second block fills rows
                    // 4–7.
                    if (MyGrid.isTran)
                    {
                        string readin = sr.ReadLine();
                        // A line shorter than 40 characters makes Substring throw; the catch shows
                        // the error and no further materials are read.
                        r11122 = readin.Substring(0, 10);
                        if (r11122.TrimStart(new char[] { ' ' }) != "")
                            ranmea[0, 0] = Convert.ToSingle(r11122);
                        r11122 = readin.Substring(10, 10);
                        if (r11122.TrimStart(new char[] { ' ' }) != "")
                            ranmea[1, 0] = Convert.ToSingle(r11122);
                        r11122 = readin.Substring(20, 10);
                        if (r11122.TrimStart(new char[] { ' ' }) != "")
                            ranmea[2, 0] = Convert.ToSingle(r11122);
                        r11122 = readin.Substring(30, 10);
                        if (r11122.TrimStart(new char[] { ' ' }) != "")
                            ranmea[3, 0] = Convert.ToSingle(r11122);
                        for (j = 1; j < nea; j++)
                            readin = sr.ReadLine();
                        readin = sr.ReadLine();
                        r11122 = readin.Substring(0, 10);
                        if (r11122.TrimStart(new char[] { ' ' }) != "")
                            ranmea[4, 0] = Convert.ToSingle(r11122);
                        r11122 = readin.Substring(10, 10);
                        if (r11122.TrimStart(new char[] { ' ' }) != "")
                            ranmea[5, 0] = Convert.ToSingle(r11122);
                        r11122 = readin.Substring(20, 10);
                        if (r11122.TrimStart(new char[] { ' ' }) != "")
                            ranmea[6, 0] = Convert.ToSingle(r11122);
                        r11122 = readin.Substring(30, 10);
                        if (r11122.TrimStart(new char[] { ' ' }) != "")
                            ranmea[7, 0] = Convert.ToSingle(r11122);
                        for (j = 1; j < nea; j++)
                            readin = sr.ReadLine();
                        readin = sr.ReadLine();
                        r11122 = readin.Substring(0, 10);
                        if (r11122.TrimStart(new char[] { ' ' }) != "")
                            ranmea[8, 0] = Convert.ToSingle(r11122);
                        r11122 = readin.Substring(10, 10);
                        if (r11122.TrimStart(new char[] { ' ' }) != "")
                            ranmea[9, 0] = Convert.ToSingle(r11122);
                        r11122 = readin.Substring(20, 10);
                        if (r11122.TrimStart(new char[] { ' ' }) != "")
                            ranmea[10, 0] = Convert.ToSingle(r11122);
                        r11122 = readin.Substring(30, 10);
                        if (r11122.TrimStart(new char[] { ' ' }) != "")
                            ranmea[11, 0] = Convert.ToSingle(r11122);
                        for (j = 1; j < nea; j++)
                            readin = sr.ReadLine();
                        readin = sr.ReadLine();
                        r11122 = readin.Substring(0, 10);
                        if (r11122.TrimStart(new char[] { ' ' }) != "")
                            ranmea[12, 0] = Convert.ToSingle(r11122);
                        r11122 = readin.Substring(10, 10);
                        if (r11122.TrimStart(new char[] { ' ' }) != "")
                            ranmea[13, 0] = Convert.ToSingle(r11122);
                        r11122 = readin.Substring(20, 10);
                        if (r11122.TrimStart(new char[] { ' ' }) != "")
                            ranmea[14, 0] = Convert.ToSingle(r11122);
                        r11122 = readin.Substring(30, 10);
                        if (r11122.TrimStart(new char[] { ' ' }) != "")
                            ranmea[15, 0] = Convert.ToSingle(r11122);
                        for (j = 1; j < nea; j++)
                        {
                            readin = sr.ReadLine();
                        }
                        // Spreads column 0 to every element, so the whole mesh carries one value
                        // per property.
                        for (j = 1; j < nMax; j++)
                        {
                            ranmea[0, j] = ranmea[0, 0]; ranmea[1, j] = ranmea[1, 0];
                            ranmea[2, j] = ranmea[2, 0]; ranmea[3, j] = ranmea[3, 0];
                            ranmea[4, j] = ranmea[4, 0]; ranmea[5, j] = ranmea[5, 0];
                            ranmea[6, j] = ranmea[6, 0]; ranmea[7, j] = ranmea[7, 0];
                            ranmea[8, j] = ranmea[8, 0]; ranmea[9, j] = ranmea[9, 0];
                            ranmea[10, j] = ranmea[10, 0]; ranmea[11, j] = ranmea[11, 0];
                            ranmea[12, j] = ranmea[12, 0]; ranmea[13, j] = ranmea[13, 0];
                            ranmea[14, j] = ranmea[14, 0]; ranmea[15, j] = ranmea[15, 0];
                        }

                    }
                    else
                    {
                        // On a rectangular grid each block has nea lines, and line i of block b
                        // fills rows 4b to 4b + 3 of column i.
                        for (i = 0; i < nea; i++)
                        {
                            string readin = sr.ReadLine();
                            r11122 = readin.Substring(0, 10);
                            if (r11122.TrimStart(new char[] { ' ' }) != "")
                                ranmea[0, i] = Convert.ToSingle(r11122);
                            r11122 = readin.Substring(10, 10);
                            if (r11122.TrimStart(new char[] { ' ' }) != "")
                                ranmea[1, i] = Convert.ToSingle(r11122);
                            r11122 = readin.Substring(20, 10);
                            if (r11122.TrimStart(new char[] { ' ' }) != "")
                                ranmea[2, i] = Convert.ToSingle(r11122);
                            r11122 = readin.Substring(30, 10);
                            if (r11122.TrimStart(new char[] { ' ' }) != "")
                                ranmea[3, i] = Convert.ToSingle(r11122);
                        }
                        for (i = 0; i < nea; i++)
                        {
                            string readin = sr.ReadLine();
                            r11122 = readin.Substring(0, 10);
                            if (r11122.TrimStart(new char[] { ' ' }) != "")
                                ranmea[4, i] = Convert.ToSingle(r11122);
                            r11122 = readin.Substring(10, 10);
                            if (r11122.TrimStart(new char[] { ' ' }) != "")
                                ranmea[5, i] = Convert.ToSingle(r11122);
                            r11122 = readin.Substring(20, 10);
                            if (r11122.TrimStart(new char[] { ' ' }) != "")
                                ranmea[6, i] = Convert.ToSingle(r11122);
                            r11122 = readin.Substring(30, 10);
                            if (r11122.TrimStart(new char[] { ' ' }) != "")
                                ranmea[7, i] = Convert.ToSingle(r11122);
                        }
                        for (i = 0; i < nea; i++)
                        {
                            string readin = sr.ReadLine();
                            r11122 = readin.Substring(0, 10);
                            if (r11122.TrimStart(new char[] { ' ' }) != "")
                                ranmea[8, i] = Convert.ToSingle(r11122);
                            r11122 = readin.Substring(10, 10);
                            if (r11122.TrimStart(new char[] { ' ' }) != "")
                                ranmea[9, i] = Convert.ToSingle(r11122);
                            r11122 = readin.Substring(20, 10);
                            if (r11122.TrimStart(new char[] { ' ' }) != "")
                                ranmea[10, i] = Convert.ToSingle(r11122);
                            r11122 = readin.Substring(30, 10);
                            if (r11122.TrimStart(new char[] { ' ' }) != "")
                                ranmea[11, i] = Convert.ToSingle(r11122);
                        }
                        for (i = 0; i < nea; i++)
                        {
                            string readin = sr.ReadLine();
                            r11122 = readin.Substring(0, 10);
                            if (r11122.TrimStart(new char[] { ' ' }) != "")
                                ranmea[12, i] = Convert.ToSingle(r11122);
                            r11122 = readin.Substring(10, 10);
                            if (r11122.TrimStart(new char[] { ' ' }) != "")
                                ranmea[13, i] = Convert.ToSingle(r11122);
                            r11122 = readin.Substring(20, 10);
                            if (r11122.TrimStart(new char[] { ' ' }) != "")
                                ranmea[14, i] = Convert.ToSingle(r11122);
                            r11122 = readin.Substring(30, 10);
                            if (r11122.TrimStart(new char[] { ' ' }) != "")
                                ranmea[15, i] = Convert.ToSingle(r11122);
                        }
                    }
                    sr.Close();
                    // Each of the 16 property rows is passed separately to addMV for this material
                    // before the full table goes to setRanMat.
                    for (int kk = 0; kk < 16; kk++)
                    {
                        MyGrid.addMV(ef + 1, kk, ranmea);
                        fini[kk] = true;
                    }


                    MyGrid.setRanMat(ef + 1, ranmea, istart);


                }

                // Runs only after every material file has loaded; an exception skips it.
                modiMat();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
            }
            finally
            {
                if (sr != null) sr.Close();
            }

            wait.Dispose();
        }
		/// <summary>
		/// The grid's property-modification view is shown only when comboBox1 is at index 2 or 3.
		/// </summary>
		public void modiMat() 
		{
			MyGrid.showModiMa(comboBox1.SelectedIndex==2|comboBox1.SelectedIndex==3);
		}
		/// <summary>
		/// Lets the user pick a .dat file, which Utility.importRandomMat parses into a 17-row table
		/// and one material byte per element. Only on success are they stored in MyGrid, the import
		/// flag set to 1 and the display refreshed. The Def button is enabled only in an inverse
		/// run, and while tracing is on a DNAPL file is asked for next.
		/// </summary>
		private void importMaterial()
		{
			System.Windows.Forms.OpenFileDialog ofd=new System.Windows.Forms.OpenFileDialog();
			ofd.Filter = "dat files (*.dat)|*.dat|All files (*.*)|*.*"  ;

			ofd.FilterIndex = 0 ;
			ofd.RestoreDirectory = true ;
			ofd.InitialDirectory=projectName;
			ofd.Title="Import Material File";

			if(ofd.ShowDialog()==DialogResult.OK)
			{
				float[,] fMat=new float[17,MyGrid.ElementCount];
				byte[] mMat=new byte[MyGrid.ElementCount];
				if(Utility.importRandomMat(this,ofd.FileName,ref fMat,ref mMat,MyGrid.ElementCount))
				{
					MyGrid.setMaterial(fMat,mMat);
					iImportMaterial = 1;
					modiMat();
                    if (MyGrid.inverse)
                        DefButton.Enabled = true;
                    else DefButton.Enabled = false;
                    if (MyGrid.istrace)
                        importDnapl();
				}


			}
		}
        /// <summary>
        /// Reads a file whose first line is ignored, then one value per line for each element in
        /// order, passing it to the tracer by element index; values are stored only while tracing
        /// is on.
        /// </summary>
        private void importDnapl()
        {
            System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
            ofd.Filter = "Con files (*.con)|*.con|All files (*.*)|*.*";

            ofd.FilterIndex = 0;
            ofd.RestoreDirectory = true;
            ofd.InitialDirectory = projectName;
            ofd.Title = "Import Dnapl File";

            if (ofd.ShowDialog() == DialogResult.OK)
            {
                StreamReader sr;
                // A short or badly formatted file throws here; the reader and the wait dialog are
                // closed all the same.
                sr = File.OpenText(ofd.FileName);
                string readin;
                waitdia wait = new waitdia();
                wait.Show();
                try
                {
                    readin = sr.ReadLine();
                    float d;
                    for (int i = 0; i < MyGrid.ElementCount; i++)
                    {
                        readin = sr.ReadLine();
                        d = Convert.ToSingle(readin);
                        if (MyGrid.istrace)
                            MyGrid.trace.setDnapl(i, d);
                    }
                }
                finally
                {
                    sr.Close();
                    wait.Dispose();
                }
            }
        }
		/// <summary>
		/// Applies one typed value to an inclusive, 1-based node range; e.g. 3 to 5 updates list
		/// entries 2, 3 and 4. The range is refused when the minimum exceeds the maximum or the
		/// maximum exceeds NodeCount.
		/// </summary>
		private void initButton_Click(object sender, System.EventArgs e)
		{

			if((initMinNum.Value<=initMaxNum.Value)&&(initMaxNum.Value<=MyGrid.NodeCount))
			{
				// Text that is not a number is refused with a message.
				float val;
				try { val = Convert.ToSingle(initText.Text); }
				catch (FormatException) { MessageBox.Show("Wrong data!"); return; }

                // Index 0 sets head, 1 solute, 2 solute flux; any other index leaves the entries
                // as they were.
                int d = initCombo.SelectedIndex;
                
                for (int i = (int)initMinNum.Value - 1; i < initMaxNum.Value; i++)
                {
                    initCon t = iniList[i];
                    switch (d)
                    {
                        case 0:
                            t.Head = val;
                            break;
                        case 1:
                            t.Solute = val;
                            break;
                        case 2:
                            t.SoluteFlux = val;
                            break;
                    }
                    // Writes the copy back; if initCon is a value type, changes made to t would
                    // otherwise be lost.
                    iniList[i] = t;
                }
                
                isDirty = true;
                iniView.Refresh();
			}
			else
				MessageBox.Show("Number wrong","Warn",MessageBoxButtons.OK,MessageBoxIcon.Warning);
		}

		private void menuItem20_Click(object sender, System.EventArgs e)
		{
			NotePad();
		}
		/// <summary>
		/// Starts Notepad with no file; if it cannot start, the exception text is shown.
		/// </summary>
		private void NotePad()
		{
			System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo();
			startInfo.FileName = "notepad.exe";
			try
			{
				System.Diagnostics.Process process = System.Diagnostics.Process.Start(startInfo);
			}
			catch(Exception e)
			{
				MessageBox.Show(e.ToString());
			}
		}

        #region Geometry event handles

        /// <summary>
        /// Runs the add action of the checked tool, with GeoCur when none of the first three is
        /// checked. After a polygon on a triangular mesh the element and addButton4 tools are
        /// enabled and the polygon tool disabled.
        /// </summary>
        private void addElementButton_Click(object sender, System.EventArgs e)
        {
            if (addEButton1.Checked)
                GeoElement();
            else if (addEButton2.Checked)
                GeoWindow();
            else if (addEButton3.Checked)
            {
                GeoPoly();
                addEButton1.Enabled = true;
                if (MyGrid.isTran)
                {
                    addButton4.Enabled = true;
                    addEButton3.Enabled = false;
                }
            }
            else
                GeoCur();
            groupBox20.Visible = false;

        }

        private void delElementButton_Click(object sender, System.EventArgs e)
        {
            if (addEButton1.Checked)
                eleCut();
            else if (addEButton2.Checked)
                winCut();
            else DelPoly();
        }

        /// <summary>
        /// Switching to the element tool while a mode is active restarts that mode with it: adding
        /// calls GeoElement, deleting calls eleCut. A non-empty status text must be at least 15
        /// characters for Substring.
        /// </summary>
        private void addEButton1_CheckedChanged(object sender, System.EventArgs e)
        {
            if (addEButton1.Checked & statusBar.Panels[0].Text != string.Empty)
            {
                if (statusBar.Panels[0].Text.Substring(0, 15) == "Adding Elements")
                    GeoElement();
                else if (statusBar.Panels[0].Text.Substring(0, 10) == "Deleting E")
                    eleCut();
            }
        }

        /// <summary>
        /// Same switch for the window tool; the deleting test reads 17 characters.
        /// </summary>
        private void addEButton2_CheckedChanged(object sender, System.EventArgs e)
        {
            if (addEButton2.Checked & statusBar.Panels[0].Text != string.Empty)
            {
                if (statusBar.Panels[0].Text.Substring(0, 15) == "Adding Elements")
                    GeoWindow();
                else if (statusBar.Panels[0].Text.Substring(0, 17) == "Deleting Elements")
                    winCut();
            }

        }

        /// <summary>
        /// Because &amp; does not short-circuit, Substring runs whether or not the button is
        /// checked, so any non-empty status text must be at least 15 characters.
        /// </summary>
        private void addEButton3_CheckedChanged(object sender, System.EventArgs e)
        {
            if (statusBar.Panels[0].Text != string.Empty)
            {
                if (addEButton3.Checked & statusBar.Panels[0].Text.Substring(0, 15) == "Adding Elements")
                    GeoPoly();
            }
        }
        #endregion

        #region SourceSink event dels

        private void addSourcebutton_Click(object sender, System.EventArgs e)
        {
            AddSource();
        }

        private void deleteSourcebutton_Click(object sender, System.EventArgs e)
        {
            CutSource();
        }

        private void editSourcebutton_Click(object sender, System.EventArgs e)
        {
            EditSource();
        }

        #endregion

        #region bound event dels

        private void addboundbutton_Click(object sender, System.EventArgs e)
        {
            boundAdd();

        }

        private void delboundbutton_Click(object sender, System.EventArgs e)
        {
            boundCut();
        }

        private void editboundbutton_Click(object sender, System.EventArgs e)
        {
            boundEdit();

        }

        #endregion
		private void button3_Click(object sender, System.EventArgs e)
		{
			AddFlowInspect();

		}
		private void button2_Click(object sender, System.EventArgs e)
		{
			CutInspect();

		}

        private void zoneElebutton_Click(object sender, System.EventArgs e)
        {
            ZoneEle();
        }

        private void zoneWinbutton_Click(object sender, System.EventArgs e)
        {
            ZoneWin();
        }
		private void OKbutton2_Click(object sender, System.EventArgs e)
		{
            tabControl.SelectedIndex = 2;
            // A new tracer sized by element and material counts is made only when comboBox1 is at
            // index 2, the run is inverse and no tracer entries exist yet. istrace then follows
            // the first two conditions alone.
            if (comboBox1.SelectedIndex == 2 & MyGrid.inverse
                    & MyGrid.trace.tracerRan.Count == 0)
            {
                MyGrid.trace = new tracerClass(MyGrid.ElementCount, MyGrid.MaterialCount);
            }
            MyGrid.istrace = comboBox1.SelectedIndex == 2 & MyGrid.inverse;
            MyGrid.showModiMa( comboBox1.SelectedIndex == 2 | comboBox1.SelectedIndex == 3);
		}

		private void OKbutton3_Click(object sender, System.EventArgs e)
		{
            // comboBox1 index 0 skips tab 3.
            if (comboBox1.SelectedIndex != 0)
                tabControl.SelectedIndex = 3;
            else 
                tabControl.SelectedIndex = 4;
		}

		private void OKbutton6_Click(object sender, System.EventArgs e)
		{
			tabControl.SelectedIndex=4;
		}

		private void OKbutton4_Click(object sender, System.EventArgs e)
		{
			tabControl.SelectedIndex=9;
		}

		private void OKbutton5_Click(object sender, System.EventArgs e)
		{
			tabControl.SelectedIndex=7;
		}
		private void OKbutton7_Click(object sender, System.EventArgs e)
		{
			tabControl.SelectedIndex=6;
		}
		private void OKbutton8_Click(object sender, System.EventArgs e)
		{
            // Saves the project before the finish dialog, whose result is not used.
            Save();
            finsh f=new finsh(1);
            if (f.ShowDialog() == DialogResult.OK)
            { }
		}

		private void button1_Click_1(object sender, System.EventArgs e)
		{
			tabControl.SelectedIndex=0;
		}

		private void button2_Click_1(object sender, System.EventArgs e)
		{
			tabControl.SelectedIndex=1;
		}

		private void button3_Click_1(object sender, System.EventArgs e)
		{
            // Forward runs go back to tab 6, others to tab 7.
            if (forwardradio.Checked)
                tabControl.SelectedIndex = 6;
            else tabControl.SelectedIndex = 7;
		}

		private void button4_Click(object sender, System.EventArgs e)
		{
			tabControl.SelectedIndex=4;
		}

		private void button5_Click(object sender, System.EventArgs e)
		{
			tabControl.SelectedIndex=2;
		}

		private void button6_Click(object sender, System.EventArgs e)
		{
            // Going back mirrors OKbutton3 going forward: tab 3 unless comboBox1 is at index 0,
            // then tab 2.
            if (comboBox1.SelectedIndex != 0)
                tabControl.SelectedIndex = 3;
            else tabControl.SelectedIndex = 2;
		}

		private void button7_Click(object sender, System.EventArgs e)
		{
			tabControl.SelectedIndex=8;
		}
		private void button8_Click(object sender, System.EventArgs e)
		{
            // Rectangular: all elements are selected and docStatus set before the refresh, river
            // plot, status change and undo reset, ending on tab 1. Triangular: a default mesh from
            // defaultTri, with the element tool enabled and the polygon tool disabled. Either way
            // isFirst is cleared, which Modifybutton_Click reads to choose tools.
            MyGrid.isTran = Triradio.Checked;
            if (!MyGrid.isTran)
            {
                MyGrid.selectAllElement();
                MyGrid.docStatus = true;
                MyGrid.Refresh();
                MyGrid.PlotRiver();
                changeStatus(true, true);
                tabControl.SelectedIndex = 1;
                MyGrid.initundo();
            }
            else
            {
                addButton4.Enabled = true;
                MyGrid.defaultTri();
				tabControl.SelectedIndex=1;
                addEButton3.Enabled = false;
                addEButton1.Enabled = true;
            }
            groupBox20.Visible = false;
            groupBox14.Visible = false;
            Modifybutton.Enabled = true;
            Acceptbutton.Enabled = false;
            isFirst = false;
            button9.Enabled = true;
		}
		private void Modifybutton_Click(object sender, System.EventArgs e)
		{
            MyGrid.isTran = Triradio.Checked;
            groupBox14.Visible = true;
            Modifybutton.Enabled = false;
            if (MyGrid.docStatus & !MyGrid.isTran) Acceptbutton.Enabled = false;
            // savereject is called before the user is asked. If the user declines, the group box
            // is hidden and Modify re-enabled, but the tool buttons below are still set.
            MyGrid.savereject();
            if (MyGrid.docStatus)
            {
                 DialogResult r;
                 r = MessageBox.Show("You will lose data related to geometry!\n Do you want to proceed?", "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
                 if (r == DialogResult.Yes)
                 {
                     MyGrid.docStatus = false;
                     changeStatus(false, true);
                 }
                else
                {
                    groupBox14.Visible = false;
                    Modifybutton.Enabled = true;
                }
             }

            // On a triangular mesh, first-time editing (isFirst) offers only the polygon tool;
            // later edits offer the element tool and addButton4. Setting addEButton3.Checked
            // raises its CheckedChanged handler when the value actually changes.
            if (MyGrid.isTran)
            {
                addEButton2.Enabled = false ;
                addButton4.Enabled = false;
                numCell.Enabled = true;
                if (isFirst)
                {
                    addEButton3.Enabled = true;
                    addEButton1.Enabled = false;
                }
                else
                {
                    addEButton1.Enabled = true;
                    addButton4.Enabled = true;
                    addEButton3.Enabled = false;
                }
                redefinebutton.Enabled = true;
                delElementButton.Enabled = false;
                Acceptbutton.Enabled = true;
                addEButton3.Checked = true;
            }
            else
            {
                redefinebutton.Enabled = false;
                addEButton1.Enabled = true;
                addEButton2.Enabled = true;
                addEButton3.Enabled = true;
                addButton4.Enabled = false;
                numCell.Enabled = false;
                addEButton1.Enabled = true;
            }
		}

		private void button8_Click_1(object sender, System.EventArgs e)
		{ 
			SaveAs();
		}
	
		private void button9_Click(object sender, System.EventArgs e)
		{ 
            // Creates the document first if none exists yet.
            if (!MyGrid.docStatus) createButton_Click(sender, e);
			tabControl.SelectedIndex=1;
		}

        private void gridfresh()
        {
                    if (headCodeButton2.Checked)
                    {
                        iniView.Columns[0].HeaderText = "Total Head";
                    }
                    else
                    {
                        iniView.Columns[0].HeaderText = "Pressure Head";
                    }

        }

		private void menuObserve_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.OpenFileDialog ofd=new System.Windows.Forms.OpenFileDialog();
			ofd.Filter = "dat files (*.dat)|*.dat|All files (*.*)|*.*"  ;

			ofd.FilterIndex = 0 ;
			ofd.RestoreDirectory = true ;
			ofd.InitialDirectory=projectName;
			ofd.Title="Observation Data File";

            if (ofd.ShowDialog() == DialogResult.OK)
            {
                // InvObs.dat as Save writes it: per stress period a "period count" line, then count records of node ID,
                // well name, time, head, fluxx, fluxy, moisture, conc and cflux. Each node's records go to its
                // inspection point of that period.
                StreamReader sr = File.OpenText(ofd.FileName);
                string readin;
                while ((readin = sr.ReadLine()) != null)
                {
                    string[] v = readin.Split(Utility.delimiters, StringSplitOptions.RemoveEmptyEntries);
                    // The period number in the file is 1-based and is passed on 0-based; the
                    // second field gives how many records follow.
                    int nstr = Convert.ToInt32(v[0]) - 1;
                    int node = 0;
                    System.Collections.Generic.List<obserpoint> obs = null;
                    for (int i = Convert.ToInt32(v[1]); i > 0; i--)
                    {
                        string[] d = sr.ReadLine().Split(Utility.delimiters, StringSplitOptions.RemoveEmptyEntries);
                        // The numbers are the last seven fields, so the well name between the node
                        // ID and them may contain spaces. E.g. "12 Well A 0.5 1 2 3 4 5 6" has 10
                        // fields, k = 3, the name is "Well A" and time is 0.5.
                        int k = d.Length - 7;
                        obserpoint o = new obserpoint();
                        o.time = Convert.ToSingle(d[k]);
                        o.head = Convert.ToSingle(d[k + 1]);
                        o.fluxx = Convert.ToSingle(d[k + 2]);
                        o.fluxy = Convert.ToSingle(d[k + 3]);
                        o.moisture = Convert.ToSingle(d[k + 4]);
                        o.conc = Convert.ToSingle(d[k + 5]);
                        o.cflux = Convert.ToSingle(d[k + 6]);
                        // A new list is registered on the first record or when the node ID
                        // changes. It is passed to addObservations before filling, so later
                        // records of the same node go into that same list object. A node that
                        // reappears after another node gets a second list.
                        if (obs == null || Convert.ToInt32(d[0]) != node)
                        {
                            node = Convert.ToInt32(d[0]);
                            obs = new System.Collections.Generic.List<obserpoint>();
                            MyGrid.addObservations(node, obs, string.Join(" ", d, 1, k - 1), nstr);
                        }
                        obs.Add(o);
                    }
                }
                sr.Close();
                MyGrid.Refresh();
                MyGrid.PlotRiver();
            }
        }

		private void menuOberRes_Click(object sender, System.EventArgs e)
		{
		}

		private void menu3D_Click(object sender, System.EventArgs e)
		{
			MainDialog md=new MainDialog();
            // Shows the 3D dialog modally with this form as owner.
            md.ShowDialog(this);
		}

		private void DefButton_Click(object sender, System.EventArgs e)
		{
            // istrace is on only for comboBox1 index 2 in an inverse run, while the property view
            // is shown for any index above 1.
            MyGrid.istrace = comboBox1.SelectedIndex == 2 & MyGrid.inverse;
            MyGrid.showModiMa((comboBox1.SelectedIndex > 1));
			Random();
		}

		private void ModButton_Click(object sender, System.EventArgs e)
		{
			MateriaDia md=new MateriaDia();
			if(md.ShowDialog()==DialogResult.OK)
			{
				// MateriaDia chooses random regeneration through DefButton_Click. Otherwise ProDia
				// chooses per-element editing (true) or polygon editing (false) through modiPro.
				if(md.ranman)
				{
					DefButton_Click(ModifyZoneButton,e);
				}
				else
				{
					ProDia pd=new ProDia();
					if(pd.ShowDialog()==DialogResult.OK)
					{
						modiPro(pd.ranman);


					}
				}   
			}
		}

		private void ImportButton_Click(object sender, System.EventArgs e)
		{
			importMaterial();
		}

		private void modiPro(bool isele)
		{
			if(isele)
				ModiElementPro();
			else
				ModiAreaPro();
		}
		private void ModiElementPro()
		{
			MyGrid.ActStaus=23;
			statusBar.Panels[0].Text="Editing Property per Element...";
		}
		private void ModiAreaPro()
		{
			MyGrid.ActStaus=26;
			statusBar.Panels[0].Text="Editing      Property with Polygon...";
		}

		private void button10_Click(object sender, System.EventArgs e)
		{
			MyGrid.DeleteMaterial();
            MyGrid.isZoneChanged = true;
			// NumericUpDown raises ValueChanged only when the value changes, so at 1 the handler
			// is called directly. The zone count is lowered unless it is already 1.
			if(materialNum.Value!=1)
				materialNum.Value--;	
			else
				materialNum_ValueChanged(sender,e);
			if(numericZones.Value!=1)
				numericZones.Value--;		
		}

        private void Restart_CheckedChanged(object sender, EventArgs e)
        {
            // Checking prefixes "REST" to the title and locks it, e.g. "RUN1" becomes "RESTRUN1".
            // Unchecking strips those four characters back to "RUN1". A title shorter than four
            // characters makes Substring throw.
            if (Restart.Checked)
            {
                titleText.Text = "REST" + titleText.Text;
                titleText.Enabled = false;
            }
            else
            {
                string test = titleText.Text.Substring(0, 4);
                if (test == "REST")
                    titleText.Text = titleText.Text.Remove(0, 4); ;
                titleText.Enabled = true;
            }
        }
	}
}
