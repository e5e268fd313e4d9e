/*
 * Writes a project's simulator input files into the folder pgn, using the grid model MyGrid and
 * the values on the form. outputData checks first that geometry exists and that the required text
 * boxes are filled, and it may call Random to regenerate random fields when the zoning has
 * changed. It then writes fixed-width text files in sequence, each with the shared writer w. Extra
 * inverse-mode files are written when forwardradio is unchecked. A loop over one or more
 * realizations reads the per-material files in the ApplicationData Vsaft2 folder and writes
 * material and K plot files. Along the way it stores output times, measurements, material
 * properties and node initial values back into MyGrid. Any exception is shown in a message box and
 * stops every later write.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization.Formatters.Binary;
using Microsoft.VisualBasic;




namespace MMOC
{
    public partial class frmMain : System.Windows.Forms.Form
    {


        #region Output

        /// <summary>
        /// pgn is the project folder. Every path is built as pgn plus a backslash and a file name,
        /// and File.CreateText replaces any existing file of that name.
        /// </summary>
        private void outputData(string pgn)
        {

            // Without geometry the method returns before it creates any file, log.txt included.
            if (!MyGrid.docStatus)
            {

                MessageBox.Show("You haven't created Geometry!");
                return;
            }

            // TrimStart removes spaces only, so text made of tabs or other characters still counts
            // as entered.
            if (tolText.Text.TrimStart(' ') == string.Empty)
            {
                MessageBox.Show("You haven't finish entering limit data!");
                return;
            }

            // The ak1, ak2, ak3 and vlamda boxes are required for any comboBox1 index other than 0
            // or 1, including -1 when nothing is selected. One empty box is enough to stop the
            // output.
            if (
                (comboBox1.SelectedIndex != 0 &
                comboBox1.SelectedIndex != 1) &
                (ak1Text.Text.TrimStart(' ') == string.Empty |
                ak2Text.Text.TrimStart(' ') == string.Empty |
                ak3Text.Text.TrimStart(' ') == string.Empty |
                vlamdaText.Text.TrimStart(' ') == string.Empty))
            {
                MessageBox.Show("You haven't finish entering Solute transport data!");
                return;
            }

            // A changed zoning gets its random fields from the material dialog first (Random
            // clears isZoneChanged on OK); a cancelled dialog writes nothing.
            if (iImportMaterial == 0 && MyGrid.isZoneChanged)
            {
                Random();
                // If the flag is still set after Random returns, the method returns without
                // writing anything.
                if (MyGrid.isZoneChanged)
                    return;
            }

            // w is declared outside the try so the finally block can close whichever section's
            // writer was open when an exception struck. Most sections reuse w.
            StreamWriter w = null;
            try
            {
                // log.txt is created only once per folder. Later runs leave its first line
                // untouched.
                if (!File.Exists(pgn + "\\log.txt"))
                {
                   StreamWriter createLog =  File.CreateText(pgn + "\\log.txt");
                   // DateTime.Today has no time part, so the logged time is always midnight.
                   createLog.WriteLine(projectName + "is created on " + DateTime.Today.ToString() + "\n");
                   createLog.Close();
                }

                //*************GRID.DAT
                List<DefSpace> colSpaces = MyGrid.ColSpaces;
                // The two lists hold the grid lines. Count - 1 of each is the number of cell
                // columns or rows walked when the materials are numbered below.
                List<DefSpace> rowSpaces = MyGrid.RowSpaces;

                // cn and rn give the rectangular node layout of (rn + 1) rows of (cn + 1) nodes
                // that node.dat uses.
                int cn = MyGrid.ColumnNumber;
                int rn = MyGrid.RowNumber;

                // mcn × mrn becomes TotElem, the line count of each block in the mat files. The
                // two values are also passed to RandomDia.
                int mcn = MyGrid.getColCenters().Count;
                int mrn = MyGrid.getRowCenters().Count;

                string filename = pgn + "\\grid.dat";
                w = File.CreateText(filename);

                // grid.dat holds only two lines, the element count and then the node count.
                w.WriteLine(MyGrid.ElementCount);
                w.WriteLine(MyGrid.NodeCount);

                w.Close();


                //*************PROBLEM.DAT

                filename = pgn + "\\problem.dat";
                w = File.CreateText(filename);
                w.WriteLine(MyGrid.title);

                // The inverse flag is written inverted: an inverse run writes 0 and a forward run
                // writes 1.
                if (MyGrid.inverse)
                    w.WriteLine("0");
                else
                    w.WriteLine("1");

                // Only this flag is right-aligned in a 12-character field.
                if (Convert.ToBoolean(MyGrid.Opitions["Output"]))
                    w.WriteLine("           1");
                else
                    w.WriteLine("           0");

                // ProblemType is kept 0-based and written 1-based, so index 0 is written as 1.
                w.WriteLine(Convert.ToInt16(MyGrid.Opitions["ProblemType"]) + 1);

                w.WriteLine(Convert.ToInt16(MyGrid.Opitions["FlowType"]));

                // A true HeadType is written as 0 and a false one as 1.
                if (Convert.ToBoolean(MyGrid.Opitions["HeadType"]))
                    w.WriteLine(0);
                else
                    w.WriteLine(1);

                w.Close();


                //**************SIMULATION.DAT

                filename = pgn + "\\simulation.dat";
                w = File.CreateText(filename);

                // The (bool) casts throw if a stored value is not a boxed bool. That jumps to the
                // catch block and writes no further file.
                if ((bool)MyGrid.Simulation["scheme"]) w.WriteLine("1");
                else w.WriteLine("2");

                w.WriteLine(Convert.ToInt16(MyGrid.Simulation["storage"]));

                if ((bool)MyGrid.Simulation["conduct"]) w.WriteLine("1");
                else w.WriteLine("0");

                // After the iteration count, the two 1.0 lines and the three 1.0e-10 lines are
                // fixed text whatever the settings. Only tolerance comes from MyGrid.
                w.WriteLine(Convert.ToInt16(MyGrid.Simulation["iteration"]));
                w.WriteLine("1.0");
                w.WriteLine("1.0");
                w.WriteLine(Convert.ToSingle(MyGrid.Simulation["tolerance"]));
                w.WriteLine("1.0e-10");
                w.WriteLine("1.0e-10");
                w.WriteLine("1.0e-10");

                w.Close();


                //***************WELLS.DAT

                int wellCount = MyGrid.getWellCount();

                // wells.dat starts with the well count in a 12-character field. Each well then
                // gets a line with its node ID and its name right-aligned in 41 characters.
                filename = pgn + "\\wells.dat";
                w = File.CreateText(filename);
                w.WriteLine("{0,12}", wellCount);

                for (int i = 0; i < wellCount; i++)
                {
                    String wellname;
                    Well well = MyGrid.getWell(i);
                    // elementNumber is 1-based, so 1 is subtracted to index getNode, and the
                    // node's ID is what is written. For example, elementNumber 5 writes
                    // getNode(4).ID.
                    int iel = MyGrid.getNode(well.elementNumber - 1).ID;


                    wellname = well.name;

                    w.WriteLine("{0,12}{1,41}", iel, wellname);
                }

                w.Close();


                //***************SOURCES.DAT

                int stressnum = (int)totalStressnum.Value;

                // The stress period count here comes from the totalStressnum control. InvObs.dat
                // below loops over MyGrid.stressnum instead.
                filename = pgn + "\\sources.dat";
                w = File.CreateText(filename);
                w.WriteLine("{0,12}", stressnum);

                if (Convert.ToBoolean(MyGrid.Opitions["Pulse"]))
                    w.WriteLine("{0,12}", 1);
                else
                    w.WriteLine(0);
                // For each stress period the active wells are gathered first, so their count can
                // head the block. A well counts when its Q or C strength is nonzero, negative
                // values included.
                for (int i = 0; i < stressnum; i++)
                {
                    List<int> wellIndexes = new List<int>();
                    for (int j = 0; j < wellCount; j++)
                    {
                        WellDefinition wellDefinition = MyGrid.getWellDefinition(i, j);
                        if (Math.Abs(wellDefinition.CStrength) > 0 | Math.Abs(wellDefinition.QStrength) > 0)
                            wellIndexes.Add(j);
                    }
                    w.WriteLine("{0,12}", wellIndexes.Count);
                    for (int j = 0; j < wellIndexes.Count; j++)
                    {
                        Well well = MyGrid.getWell(wellIndexes[j]);
                        WellDefinition wellDefinition = MyGrid.getWellDefinition(i, wellIndexes[j]);
                        int iel = MyGrid.getNode(well.elementNumber - 1).ID;

                        // Columns: node ID, Q strength, C strength, Q start, Q end, C start, C
                        // end, well name. QEnd and CEnd are converted to float before formatting.
                        w.WriteLine("{0,12}{1,12}{2,12}{3,12}{4,12}{5,12}{6,12}{7,41}", iel, wellDefinition.QStrength, wellDefinition.CStrength,
                        wellDefinition.QStart, Convert.ToSingle(wellDefinition.QEnd), wellDefinition.CStart, Convert.ToSingle(wellDefinition.CEnd), well.name);
                    }
                }

                w.Close();

                //***************OBWELL.DAT

                string filename2 = pgn + "\\obwell.dat";
                // obwell.dat has its own writer, w2. Every stress period gets a header line with
                // its 1-based number and its count of observation wells, even when that count is
                // 0, and the wells' node IDs and names follow.
                StreamWriter w2 = File.CreateText(filename2);
                for (int i = 0; i < stressnum; i++)
                {
                    List<int> wellIndexes = new List<int>();
                    for (int j = 0; j < wellCount; j++)
                    {
                        WellDefinition wellDefinition = MyGrid.getWellDefinition(i, j);
                        if (wellDefinition.isObservation)
                            wellIndexes.Add(j);
                    }
                    w2.WriteLine("{0,12}{1,12}", i + 1, wellIndexes.Count);
                    for (int j = 0; j < wellIndexes.Count; j++)
                    {
                        Well well = MyGrid.getWell(wellIndexes[j]);
                        int iel = MyGrid.getNode(well.elementNumber - 1).ID;
                        w2.WriteLine("{0,12}{1,41}", iel, well.name);
                    }
                }
                w2.Close();


                //******************TIME.DAT

                filename = pgn + "\\time.dat";
                w = File.CreateText(filename);

                // With comboBox1 at index 0, time.dat is still created, but it stays empty.
                if (comboBox1.SelectedIndex != 0)
                {
                    w.WriteLine(MyGrid.SimulationTime["dt"].ToString());
                    w.WriteLine(MyGrid.SimulationTime["dtmax"].ToString());
                    w.WriteLine(MyGrid.SimulationTime["dtmul"].ToString());
                    w.WriteLine(MyGrid.SimulationTime["tmax"].ToString());
                    w.WriteLine(MyGrid.SimulationTime["maxRed"].ToString());
                    w.WriteLine(MyGrid.SimulationTime["outputNTime"].ToString());

                    //special output time?
                    if (dtCombo.SelectedIndex == 2)
                    {
                        List<float> times = new List<float>();
                        for (int i = 0; i < timeLevelTable.Rows.Count; i++)
                        {
                            float thistime = Convert.ToSingle(timeLevelTable.Rows[i]["Time level"]);
                            w.WriteLine(thistime.ToString().PadLeft(10));
                            times.Add(thistime);
                        }
                        MyGrid.SimulationTime["outputTimes"] = times;
                    }
                }
                w.Close();

                // The next four files (sle.con, prior.con, InvObs.dat and hard.dat) are written
                // only when the forward radio button is not checked.
                if (!(forwardradio.Checked))
                {
                    //*****************SLE.Con

                    string pn = pgn + "\\sle.con";

                    w = File.CreateText(pn);

                    if ((bool)MyGrid.Criteria["Perturbation"]) w.WriteLine("1");
                    else w.WriteLine("0");

                    if ((bool)MyGrid.Criteria["Sensitivity"]) w.WriteLine("1");
                    else w.WriteLine("0");

                    if ((bool)MyGrid.Criteria["Covariance"]) w.WriteLine("1");
                    else w.WriteLine("0");

                    if ((bool)MyGrid.Criteria["Output"]) w.WriteLine("1");
                    else w.WriteLine("0");

                    // Solver and OutCovSen are stored 0-based and written 1-based.
                    w.WriteLine(((int)MyGrid.Criteria["Solver"] + 1).ToString());

                    w.WriteLine((int)MyGrid.Criteria["OutCovSen"] + 1);

                    if ((bool)MyGrid.Criteria["Cokriging"]) w.WriteLine("1");
                    else w.WriteLine("0");

                    // Going through decimal prints whole numbers without a fraction, so a stored
                    // 20 is written as "20".
                    w.WriteLine(Convert.ToDecimal(MyGrid.Criteria["MaxIteration"]).ToString());

                    w.WriteLine(((float)MyGrid.Criteria["ConvergeVariance"]).ToString());

                    w.WriteLine(((float)MyGrid.Criteria["ConvergePressure"]).ToString());

                    // A true Method is written as 1 and a false one as 2.
                    if ((bool)MyGrid.Criteria["Method"]) w.WriteLine("1");
                    else w.WriteLine("2");

                    w.WriteLine(Convert.ToDecimal(MyGrid.Criteria["MaxLoop"]).ToString());

                    w.WriteLine(((float)MyGrid.Criteria["ConductivityStabilizer"]).ToString());

                    w.WriteLine(((float)MyGrid.Criteria["HeadStabilizer"]).ToString());

                    w.WriteLine(((float)MyGrid.Criteria["DynamicStabilizer"]).ToString());

                    w.Close();


                    //*****************PRIOR.dat

                    pn = pgn + "\\prior.con";
                    w = File.CreateText(pn);
                    // prior.con starts with the number of randowGen entries and then holds one
                    // block per entry. Each block is 1 line for isHomo, 3 lines of Estimate flags
                    // and 16 lines of correlation settings, 20 lines in all.
                    w.WriteLine(MyGrid.randowGen.Count);
                    foreach (ranClass prefer in MyGrid.randowGen)
                    {
                        if (prefer.isHomo)
                            w.WriteLine("1");
                        else
                            w.WriteLine("0");

                        // The 16 Rounds are read in groups of four. Pass i writes the Estimate
                        // flags of Rounds 4i to 4i+3, so i = 1 reads Rounds 4 to 7. Three passes
                        // cover Rounds 0 to 11 only.
                        for (int i = 0; i < 3; i++)
                        {
                            int estn = 0;
                            if (prefer.Rounds[i * 4].Estimate) estn = 1;
                            int estdn = 0;
                            if (prefer.Rounds[i * 4 + 1].Estimate) estdn = 1;
                            int isLog = 0;
                            if (prefer.Rounds[i * 4 + 2].Estimate) isLog = 1;
                            int ispLog = 0;
                            if (prefer.Rounds[i * 4 + 3].Estimate) ispLog = 1;
                            w.WriteLine(estn.ToString() + " " + estdn.ToString() + " " + isLog.ToString() + " " + ispLog.ToString());
                        }

                        // This loop covers all 16 Rounds, writing each one's x and y correlation
                        // scales, variance and CStype on one line.
                        for (int i = 0; i < 16; i++)
                        {
                            float xScale = prefer.Rounds[i].XCorScale;
                            float yScale = prefer.Rounds[i].YCorScale;
                            float var = prefer.Rounds[i].Variance;
                            int ctype = prefer.Rounds[i].CStype;
                            w.WriteLine(xScale.ToString() + " " + yScale.ToString() + " " + var.ToString() + " " + ctype.ToString());
                        }
                    }
                    w.Close();

                    //********** InvOBS.dat

                    int nTotWell = MyGrid.getWellCount();

                    pn = pgn + "\\InvObs.dat";
                    w = File.CreateText(pn);
                    for (int i = 0; i < MyGrid.stressnum; i++)
                    {
                        List<int> wellIndexes = new List<int>();
                        // The first pass only totals the observations, so the stress period's
                        // header line can give the row count before the rows.
                        int nTotObs = 0;
                        for (int j = 0; j < nTotWell; j++)
                        {
                            WellDefinition wellDefinition = MyGrid.getWellDefinition(i, j);
                            // A well counts only when it is flagged as an observation well and has
                            // at least one observation in this stress period.
                            if (wellDefinition.isObservation && wellDefinition.Observations.Count > 0)
                                nTotObs = nTotObs + wellDefinition.Observations.Count;
                        }
                        w.WriteLine("{0,12}{1,12}", i + 1, nTotObs);
                        for (int j = 0; j < nTotWell; j++)
                        {
                            WellDefinition wellDefinition = MyGrid.getWellDefinition(i, j);
                            if (wellDefinition.isObservation && wellDefinition.Observations.Count > 0)
                            {
                                Well thisWell = MyGrid.getWell(j);
                                // elementNumber is replaced with the node ID looked up from its
                                // 1-based value, and that ID is what the line below writes.
                                thisWell.elementNumber = MyGrid.getNode(thisWell.elementNumber - 1).ID;
                                // After the node ID and the name, seven values are written in
                                // 20-character fields in scientific form with ten decimals. For
                                // example, a head of 0.5 is written as 5.0000000000e-01.
                                foreach (obserpoint observation in wellDefinition.Observations)
                                    w.WriteLine("{0,12}{1,41}{2,20:0.0000000000e+00}{3,20:0.0000000000e+00}{4,20:0.0000000000e+00}{5,20:0.0000000000e+00}{6,20:0.0000000000e+00}{7,20:0.0000000000e+00}{8,20:0.0000000000e+00}",
                                        thisWell.elementNumber, thisWell.name, observation.time,
                                        observation.head, observation.fluxx, observation.fluxy, observation.moisture, observation.conc, observation.cflux);
                            }
                        }
                    }
                    w.Close();

                    //***** Hard.dat

                    pn = pgn + "\\hard.dat";
                    // Row i of measureTable is paired with measurement i by position, so the table
                    // needs at least measureNum rows.
                    w = File.CreateText(pn);
                    int measureNum = MyGrid.getMeasureNum();
                    List<measurement> measures = new List<measurement>();
                    for (int i = 0; i < measureNum; i++)
                        measures.Add(MyGrid.getMeasurement(i));
                    w.WriteLine(measureNum);
                    if (measureNum > 0)
                    {
                        for (int i = 0; i < measureNum; i++)
                        {
                            measurement thismeasure = measures[i];
                            string measure;
                            // The position string already ends with a space and each value adds
                            // another, so two spaces separate Y from the first value.
                            measure = thismeasure.position.X.ToString() + " " + thismeasure.position.Y.ToString() + " ";

                            for (int j = 0; j < 16; j++)
                            {
                                // Columns 0 and 1 are skipped, so the 16 values come from columns
                                // 2 to 17. Each value is also copied into the measurement, which
                                // is saved back through setMeasurements.
                                float paramValue = Convert.ToSingle(measureTable.Rows[i][j + 2]);
                                measure = measure + " " + paramValue.ToString();
                                thismeasure.Parameter[j] = paramValue;
                            }
                            measures[i] = thismeasure;
                            w.WriteLine(measure);
                        }
                    }
                    MyGrid.setMeasurements(measures);
                    w.Close();
                }

                // hard.dat is written again here in the same format whenever measurements exist,
                // whichever radio button is checked. In forward mode this is the only place it is
                // written.
                int measureCount = MyGrid.getMeasureNum();

                if (measureCount > 0)
                {
                    w = File.CreateText(pgn + "\\hard.dat");
                    List<measurement> measureList = new List<measurement>();
                    for (int i = 0; i < measureCount; i++)
                        measureList.Add(MyGrid.getMeasurement(i));
                    w.WriteLine(measureCount);
                    if (measureCount > 0)
                    {
                        for (int i = 0; i < measureCount; i++)
                        {
                            measurement thismeasure = measureList[i];
                            string measure;
                            measure = thismeasure.position.X.ToString() + " " + thismeasure.position.Y.ToString() + " ";

                            for (int j = 0; j < 16; j++)
                            {
                                float paramValue = Convert.ToSingle(measureTable.Rows[i][j + 2]);
                                measure = measure + " " + paramValue.ToString();
                                thismeasure.Parameter[j] = paramValue;
                            }
                            measureList[i] = thismeasure;
                            w.WriteLine(measure);
                        }
                    }
                    MyGrid.setMeasurements(measureList);
                    w.Close();
                }

                //***********GRID-MATERIAL.DAT

                filename = pgn + "\\grid-material.dat";
                // grid-material.dat lists every element center with a 1-based counter and its X
                // and Y, each padded to 15 characters.
                w = File.CreateText(filename);

                List<PointF> centers = MyGrid.getCenters();
                int i1 = 0;
                foreach (PointF p in centers)
                {
                    i1 = i1 + 1;
                    string e = i1.ToString().PadLeft(15);
                    string x = p.X.ToString().PadLeft(15);
                    string y = p.Y.ToString().PadLeft(15);

                    w.WriteLine(e + x + y);
                }




                w.Close();

                // The state of the check boxes on a new RandomDia sets the run mode. Monte Carlo
                // gives iCMMC 2 with numMC realizations, kriging gives iCMMC 1 and otherwise iCMMC
                // is 0, both with one realization. For example, Monte Carlo with numMC 20 writes
                // material001 to material020.
                RandomDia tempRandomClass = new RandomDia(MyGrid.randowGen, MyGrid.imported, MyGrid.ElementCount, MyGrid.ColumnSpace, MyGrid.RowSpace,
                                                mcn, mrn, comboBox1.SelectedIndex, forwardradio.Checked, MyGrid.istrace, MyGrid.trace.tracerRan,
                                                MyGrid.estn, MyGrid.estdnapl, projectName, measureTable);
                if (tempRandomClass.MonteCarloCheckBox.Checked)
                {
                    iCMMC = 2;
                    nReals = Convert.ToInt32(tempRandomClass.numMC.Value);
                } else if(tempRandomClass.krigingCheckBox.Checked)
                {
                    iCMMC = 1;
                    nReals = 1;
                } else
                {
                    iCMMC = 0;
                    nReals = 1;
                }
                // These lists live outside the realization loop because element.dat and
                // truematerial.dat read them afterwards. They are cleared every pass, so they end
                // up holding the last realization's numbering.
                List<int> materials = new List<int>();
                List<int> materials2 = new List<int>();
                // iReals is 1-based and, in D3 form, names both the mat files read and the Monte
                // Carlo files written, as in "_007".
                iReals = 1;
                for(;iReals<=nReals;iReals++)
                { 

                    // The mat files and ResidualVariance.dat are read from the Vsaft2 folder under
                    // the user's ApplicationData.
                    String tempfolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
                    tempfolder = tempfolder + "\\Vsaft2";
                    StreamReader reader = null;

                    int TotElem = mcn * mrn;
                    // Sized by the cells, and on a triangular mesh by the triangles where they are more.
                    float[,] materialpro = new float[17, Math.Max(TotElem, MyGrid.ElementCount)];
                    // materialp collects the final 16 properties per element across all material
                    // files. Row 16 is only filled in materialpro. isRan stays all false when it
                    // is passed to setRanMat.
                    float[,] materialp = new float[17, Math.Max(TotElem, MyGrid.ElementCount)];
                    bool[] isRan = new bool[17];

                    Array.Clear(materialp, 0, materialp.Length);

                    // Each material has its own file, named mat, then the 0-based material index,
                    // then the realization. Material index 2 in realization 1 reads "mat2_001". A
                    // missing file throws and ends the output in the catch block.
                    if (iImportMaterial == 0)
                    {
                        for (int i = 0; i < MyGrid.MaterialCount; i++)// i mean materialIndex
                        {
                            //create reader
                            string filename1 = tempfolder + "\\mat" + i.ToString() + "_" + (iReals).ToString("D3");
                            // Each file holds four blocks of TotElem lines with four values per
                            // line, split on Utility.delimiters.
                            reader = File.OpenText(filename1);
                            // In the isTran layout each of the four blocks holds TotElem lines, as
                            // on a rectangular grid. Only the values of element 0 are kept and
                            // then copied to every element. The exception is block 12 to 15, which
                            // keeps one value per element.
                            // Block 16 is taken from the first 10 characters of the next line, if
                            // that field is not blank.
                            if (MyGrid.isTran)
                            {
                                int i2 = 0;
                                string[] line;
                                while (i2 < TotElem)
                                {
                                    line = reader.ReadLine().Split(Utility.delimiters, StringSplitOptions.RemoveEmptyEntries);
                                    materialpro[0, 0] = Convert.ToSingle(line[0]);
                                    materialpro[1, 0] = Convert.ToSingle(line[1]);
                                    materialpro[2, 0] = Convert.ToSingle(line[2]);
                                    materialpro[3, 0] = Convert.ToSingle(line[3]);

                                    i2++;
                                }
                                int i4 = 0;
                                string[] line2;
                                while (i4 < TotElem)
                                {
                                    line2 = reader.ReadLine().Split(Utility.delimiters, StringSplitOptions.RemoveEmptyEntries);
                                    materialpro[4, 0] = Convert.ToSingle(line2[0]);
                                    materialpro[5, 0] = Convert.ToSingle(line2[1]);
                                    materialpro[6, 0] = Convert.ToSingle(line2[2]);
                                    materialpro[7, 0] = Convert.ToSingle(line2[3]);

                                    i4++;
                                }
                                int i6 = 0;
                                string[] line3;
                                while (i6 < TotElem)
                                {
                                    line3 = reader.ReadLine().Split(Utility.delimiters, StringSplitOptions.RemoveEmptyEntries);
                                    materialpro[8, 0] = Convert.ToSingle(line3[0]);
                                    materialpro[9, 0] = Convert.ToSingle(line3[1]);
                                    materialpro[10, 0] = Convert.ToSingle(line3[2]);
                                    materialpro[11, 0] = Convert.ToSingle(line3[3]);

                                    i6++;
                                }
                                int i8 = 0;
                                string[] line4;
                                while (i8 < TotElem)
                                {
                                    line4 = reader.ReadLine().Split(Utility.delimiters, StringSplitOptions.RemoveEmptyEntries);
                                    materialpro[12, i8] = Convert.ToSingle(line4[0]);
                                    materialpro[13, i8] = Convert.ToSingle(line4[1]);
                                    materialpro[14, i8] = Convert.ToSingle(line4[2]);
                                    materialpro[15, i8] = Convert.ToSingle(line4[3]);

                                    i8++;
                                }
                                // ReadLine returns null at the end of the file, and Substring
                                // throws on a line shorter than 10 characters. Either one ends the
                                // output in the catch block.
                                string lastLine = reader.ReadLine();
                                string s = lastLine.Substring(0, 10);
                                if (s.TrimStart(' ') != "")
                                    materialpro[16, 0] = Convert.ToSingle(s);


                                // The rest of this fifth block, TotElem - 1 lines, is read and
                                // thrown away so the reader passes the block.
                                int i9 = 1;

                                for (; i9 < TotElem; i9++)
                                {
                                    reader.ReadLine();
                                }
                                int i10 = 1;
                                // This copy covers rows 12 to 15 as well, so afterwards every
                                // element holds element 0's values in all 16 rows.
                                while (i10 < MyGrid.ElementCount)
                                {
                                    materialpro[0, i10] = materialpro[0, 0];
                                    materialpro[1, i10] = materialpro[1, 0];
                                    materialpro[2, i10] = materialpro[2, 0];
                                    materialpro[3, i10] = materialpro[3, 0];
                                    materialpro[4, i10] = materialpro[4, 0];
                                    materialpro[5, i10] = materialpro[5, 0];
                                    materialpro[6, i10] = materialpro[6, 0];
                                    materialpro[7, i10] = materialpro[7, 0];
                                    materialpro[8, i10] = materialpro[8, 0];
                                    materialpro[9, i10] = materialpro[9, 0];
                                    materialpro[10, i10] = materialpro[10, 0];
                                    materialpro[11, i10] = materialpro[11, 0];
                                    materialpro[12, i10] = materialpro[12, 0];
                                    materialpro[13, i10] = materialpro[13, 0];
                                    materialpro[14, i10] = materialpro[14, 0];
                                    materialpro[15, i10] = materialpro[15, 0];

                                    i10++;
                                }
                                // As below, each material file fills only its own triangles.
                                for (int i15 = 0; i15 < MyGrid.ElementCount; i15++)
                                    if (i + 1 == MyGrid.getMaterial(i15))
                                        for (int j = 0; j < 16; j++)
                                            materialp[j, i15] = materialpro[j, i15];
                            }
                            else
                            {
                                // Rectangular layout: all four blocks are kept one value per cell,
                                // indexed by cell from 0 to TotElem - 1.
                                int materialIndex;
                                int i11 = 0;
                                string[] line;
                                while (i11 < TotElem)
                                {
                                    line = reader.ReadLine().Split(Utility.delimiters, StringSplitOptions.RemoveEmptyEntries);
                                    materialpro[0, i11] = Convert.ToSingle(line[0]);
                                    materialpro[1, i11] = Convert.ToSingle(line[1]);
                                    materialpro[2, i11] = Convert.ToSingle(line[2]);
                                    materialpro[3, i11] = Convert.ToSingle(line[3]);

                                    i11++;
                                }
                                int i12 = 0;
                                string[] line2;
                                while (i12 < TotElem)
                                {
                                    line2 = reader.ReadLine().Split(Utility.delimiters, StringSplitOptions.RemoveEmptyEntries);
                                    materialpro[4, i12] = Convert.ToSingle(line2[0]);
                                    materialpro[5, i12] = Convert.ToSingle(line2[1]);
                                    materialpro[6, i12] = Convert.ToSingle(line2[2]);
                                    materialpro[7, i12] = Convert.ToSingle(line2[3]);

                                    i12++;
                                }
                                int i13 = 0;
                                string[] line3;
                                while (i13 < TotElem)
                                {
                                    line3 = reader.ReadLine().Split(Utility.delimiters, StringSplitOptions.RemoveEmptyEntries);
                                    materialpro[8, i13] = Convert.ToSingle(line3[0]);
                                    materialpro[9, i13] = Convert.ToSingle(line3[1]);
                                    materialpro[10, i13] = Convert.ToSingle(line3[2]);
                                    materialpro[11, i13] = Convert.ToSingle(line3[3]);

                                    i13++;
                                }
                                int i14 = 0;
                                while (i14 < TotElem)
                                {
                                    string[] tempArray = reader.ReadLine().Split(Utility.delimiters, StringSplitOptions.RemoveEmptyEntries);
                                    materialpro[12, i14] = Convert.ToSingle(tempArray[0]);
                                    materialpro[13, i14] = Convert.ToSingle(tempArray[1]);
                                    materialpro[14, i14] = Convert.ToSingle(tempArray[2]);
                                    materialpro[15, i14] = Convert.ToSingle(tempArray[3]);

                                    i14++;
                                }
                                // getMaterial is 1-based while i is the 0-based file index, so
                                // file mat0 fills the cells of material 1. Cells of other
                                // materials keep what earlier files wrote, and materialp fills up
                                // as the files are read.
                                for (int i15 = 0; i15 < TotElem; i15++)
                                {
                                    materialIndex = MyGrid.getMaterial(i15);
                                    if (i + 1 == materialIndex)
                                    {
                                        for (int j = 0; j < 16; j++)
                                            materialp[j, i15] = materialpro[j, i15];
                                    }
                                }
                            }
                            reader.Close();
                            // setRanMat gets the array as it stands after this material's file,
                            // including the cells filled by earlier files.
                            MyGrid.setRanMat(i + 1, materialp, isRan);
                        }
                    }

                    // With imported materials no mat file is read. Each element's 16 values come
                    // from getElementPro with 1-based element numbers, so every realization writes
                    // the same values.
                    if (iImportMaterial == 1)//import material properties here
                    {
                        float[] param = new float[16];
                        byte b_isHetero = 1;
                        for (int i = 0; i < MyGrid.ElementCount; i++)
                        {
                            MyGrid.getElementPro(i + 1, out param, out b_isHetero);
                            for (int j = 0; j < 16; j++)
                                materialp[j, i] = param[j];
                        }
                    }

                    // The Monte_Carlo_Realizations subfolder is created only in Monte Carlo mode.
                    if (iCMMC == 2 && !Directory.Exists(pgn +  "\\Monte_Carlo_Realizations"))
                        Directory.CreateDirectory(pgn + "\\Monte_Carlo_Realizations");


                    //file path
                    if (iCMMC == 2) filename = pgn + "\\Monte_Carlo_Realizations\\material" + (iReals).ToString("D3") + ".dat";
                    else if (iCMMC == 1) filename = pgn + "\\CM_material.dat";
                    else filename = pgn + "\\material.dat";

                    //create a file
                    w = File.CreateText(filename);


                    //*************MATERIAL.DAT

                    float[] Center = new float[16];
                    byte isHetero;
                    // count2 is a 1-based counter over every grid cell. count1 is the running
                    // material number, which goes up at each active cell whose column is flagged
                    // as a material boundary.
                    int count2 = 1;
                    int count1 = 0;
                    int index = 0;
                    materials2.Clear();
                    materials.Clear();
                    // This pass builds materials, one material number per active element, in row
                    // order. A row without a material boundary repeats the numbers of the previous
                    // material row. count2 walks every grid cell, active or not, so it keeps pace
                    // with isElement. On a triangular mesh each triangle is its own entry.
                    if (MyGrid.isTran)
                        for (int i = 1; i <= MyGrid.ElementCount; i++)
                            materials.Add(i);
                    else
                    for (int i = 0; i < rowSpaces.Count - 1; i++)
                    {
                        // Example: three active cells whose column flags read true, false, true
                        // get materials 1, 1, 2, and materials2 records the cell numbers of the
                        // first and third.
                        if (rowSpaces[i].material)
                        {
                            index = 0;
                            for (int j = 0; j < colSpaces.Count - 1; j++)
                            {
                                if (MyGrid.isElement(count2 - 1))
                                {
                                    if (colSpaces[j].material)
                                    {
                                        materials2.Add(count2);

                                        count1 = count1 + 1;
                                    }
                                    materials.Add(count1);
                                    index = index + 1;
                                }
                                count2 = count2 + 1;
                            }
                        }
                        else
                        {
                            // index2 points to the start of the previous material row's entries. A
                            // row without a flag copies those index numbers, so in the example
                            // above such a row adds 1, 1, 2 again.
                            int index2 = materials.Count - index;
                            for (int j = 0; j < index; j++)
                                materials.Add(materials[index2 + j]);
                            // The row's cells are skipped in one step so count2 stays in line with
                            // isElement.
                            count2 = count2 + colSpaces.Count - 1;
                        }
                    }
                    // list1 gets 0 at the first occurrence of each material number and 1 at every
                    // repeat. Materials 1, 1, 2 give 0, 1, 0.
                    List<int> list1 = new List<int>();
                    int check = 0;
                    for (int i = 0; i < materials.Count; i++)
                    {
                        for (int j = 0; j < i; j++)
                        {
                            if (materials[i] == materials[j])
                            {
                                check = 1;
                            }
                        }

                        if (check == 0)
                        {
                            list1.Add(0);
                        }
                        if (check == 1)
                        {
                            list1.Add(1);
                        }

                        check = 0;
                    }

                    // In inverse mode with generated materials, each property flagged Estimate is
                    // overwritten for every element by the mean from Utility.getmv. The flag is
                    // read from randowGen[0], but the mean and variance come from the element's
                    // own material.
                    if (inverseradio.Checked)
                    {
                        if (iImportMaterial == 0)
                        {
                            //generate updated mat file
                            for (int i = 0; i < 16; i++)
                            {
                                if (MyGrid.randowGen[0].Rounds[i].Estimate)
                                {
                                    for (int j = 0; j < (MyGrid.isTran ? MyGrid.ElementCount : TotElem); j++)
                                    {
                                        // getMaterial returns a 1-based material number, so 1 is
                                        // subtracted to index randowGen. On a triangular mesh the
                                        // loop runs over the triangles.
                                        int materialNum = MyGrid.getMaterial(j) - 1;
                                        float v_mean = 0;
                                        float v_var = 0;
                                        Utility.getmv(ref v_mean, ref v_var, MyGrid.randowGen[materialNum].Rounds[i].Mean, MyGrid.randowGen[materialNum].Rounds[i].Variance);
                                        materialp[i, j] = v_mean;
                                    }
                                }
                            }

                        }
                    }

                    // The element count is taken from the number of centers. Four blocks of
                    // iEleCount lines follow, each value padded to 15 characters.
                    int iEleCount = MyGrid.getCenters().Count;
                    w.WriteLine(iEleCount);
                    for (int i = 1;i<=iEleCount; i++)
                    {
                        string k11 = materialp[0,i-1].ToString().PadLeft(15);
                        string k22 = materialp[1,i-1].ToString().PadLeft(15);
                        string k33 = materialp[2,i-1].ToString().PadLeft(15);
                        string v0 = materialp[3,i-1].ToString().PadLeft(15);
                        w.WriteLine(k11 + k22 + k33 + v0);
                    }

                    for (int i = 1; i <= iEleCount; i++)
                    {
                        // Only isHetero is used from getElementPro. It becomes a fifth column in
                        // this block, and Center is not written.
                        MyGrid.getElementPro(i, out Center, out isHetero);
                        string A1 = materialp[4,i-1].ToString().PadLeft(15);
                        string A2 = materialp[5,i-1].ToString().PadLeft(15);
                        string N0 = materialp[6,i-1].ToString().PadLeft(15);
                        string ang = materialp[7, i-1].ToString().PadLeft(15);
                        string i_isHetero = isHetero.ToString().PadLeft(15);
                        w.WriteLine(A1 + A2 + N0 + ang + i_isHetero);
                    }
                    for (int i = 1; i <= iEleCount; i++)
                    {
                        string d01;
                        string d02;
                        string Alamda1;
                         d01 = materialp[8,i-1].ToString().PadLeft(15);
                         d02 = materialp[9,i-1].ToString().PadLeft(15);
                         Alamda1 = materialp[10,i-1].ToString().PadLeft(15);
                         string Alamda2 = materialp[11,i-1].ToString().PadLeft(15);
                         w.WriteLine(d01 + d02 + Alamda1 + Alamda2);
                    }
                    for (int i = 1; i <= iEleCount; i++)
                    {
                        string u0;
                        string alamda0;
                        string Rn;
                        string r0;
                        u0 = materialp[12,i-1].ToString().PadLeft(15);
                        alamda0 = materialp[13,i-1].ToString().PadLeft(15);
                        Rn = materialp[14,i-1].ToString().PadLeft(15);
                        r0 = materialp[15,i-1].ToString().PadLeft(15);
                        w.WriteLine(u0 + alamda0 + Rn + r0);
                    }
                    // Five scalars close the file. The (float) cast throws if a stored value is a
                    // boxed double or int rather than a float.
                    w.WriteLine(((float)MyGrid.Simulation["partition"]).ToString());
                    w.WriteLine(((float)MyGrid.Simulation["ak1"]).ToString());
                    w.WriteLine(((float)MyGrid.Simulation["ak2"]).ToString());
                    w.WriteLine(((float)MyGrid.Simulation["ak3"]).ToString());
                    w.WriteLine(((float)MyGrid.Simulation["vlamda"]).ToString());
                    w.Close();

                    // setMaterialPro is called once per property index, each time with the whole
                    // array.
                    for (int i = 0; i < 16; i++)
                        MyGrid.setMaterialPro(materialp, i);

                    if (iCMMC == 2) filename = pgn + "\\Monte_Carlo_Realizations\\k_plot" + (iReals).ToString("D3") + ".dat";
                    else if (iCMMC == 1) filename = pgn + "\\CM_k_plot.dat";
                    else filename = pgn + "\\k_plot.dat";
                    // The K plot header gives the column-center and row-center counts as i and j.
                    // Then comes one line per center with X, Y and property row 0.
                    w = File.CreateText(filename);
                    w.WriteLine("Variables =  \"X\",\"Y\",\"K\"");
                    w.WriteLine("zone t = \" K \" i=" + MyGrid.getColCenters().Count.ToString() + " j=" + MyGrid.getRowCenters().Count.ToString() + " f=point");
                    i1 = 0;
                    foreach (PointF p in centers)
                    {
                        i1 = i1 + 1;
                        w.WriteLine(p.X.ToString() + " " + p.Y.ToString() + " " + materialp[0, i1 - 1].ToString());
                    }
                    w.Close();

                    tempfolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
                    tempfolder = tempfolder + "\\Vsaft2";

                    // Kriging mode writes upper and lower bounds from one residual variance per
                    // center, as exp(ln K ± sqrt(variance)). K = 1 with variance 0.25 gives about
                    // 1.6487 and 0.6065. A K of 0 gives 0 for both bounds, and a negative K gives
                    // NaN.
                    if (tempRandomClass.krigingCheckBox.Checked)
                    {
                        filename = tempfolder + "\\ResidualVariance.dat";
                        reader = File.OpenText(filename);
                        StreamWriter wUP = File.CreateText(pgn + "\\CM_Ubnd.dat");
                        StreamWriter wDN = File.CreateText(pgn + "\\CM_Lbnd.dat");

                        wUP.WriteLine("Variables = \"X\",\"Y\",\"K\"");
                        // These headers use ColumnNumber and RowNumber, whereas k_plot uses the
                        // center counts.
                        wUP.WriteLine("zone t = \" K \" i=" + MyGrid.ColumnNumber.ToString()
                                        + " j=" + MyGrid.RowNumber.ToString() + " f=point");
                        wDN.WriteLine("Variables =  \"X\",\"Y\",\"K\"");
                        wDN.WriteLine("zone t = \" K \" i=" + MyGrid.ColumnNumber.ToString()
                                        + " j=" + MyGrid.RowNumber.ToString() + " f=point");


                        float vResidual;
                        float CM;
                        float logK;
                        float logKUP;
                        float logKDN;
                        int tt = 0;
                        foreach (PointF p in centers)
                        {
                            tt = tt + 1;
                            vResidual = Convert.ToSingle(reader.ReadLine());
                            CM = materialp[0,tt - 1];
                            logK = System.Convert.ToSingle(Math.Log(CM));
                            logKUP = logK + System.Convert.ToSingle(Math.Sqrt(vResidual));
                            logKDN = logK - System.Convert.ToSingle(Math.Sqrt(vResidual));
                            wUP.WriteLine(p.X.ToString() + " " + p.Y.ToString() + " "
                                + Math.Exp(logKUP).ToString());
                            wDN.WriteLine(p.X.ToString() + " " + p.Y.ToString() + " "
                                + Math.Exp(logKDN).ToString());
                        }
                        wUP.Close();
                        wDN.Close();
                        reader.Close();

                    }

                    // This file is rewritten every realization with the same two values, iCMMC and
                    // nReals, each followed by its descriptive label.
                    filename = pgn + "\\iMC_frmMain-outputDia.dat";
                    w = File.CreateText(filename);
                    w.WriteLine(iCMMC.ToString() + "    iCMMC:2=Monte Carlo simulation;1=Conditional mean;0=One realization");
                    w.WriteLine(nReals.ToString() + "    Total number of (Monte Carlo) realizations");
                    w.Close();

                }

                // truematerial.dat gives the count of material-boundary cells from the last
                // realization, then the first 5 + 4 × count lines of RefMat. Three boundary cells
                // copy 17 lines. On a triangular mesh materials2 stays empty, so only 5 lines are
                // copied.
                if (MyGrid.inverse)
                {
                    if (MyGrid.RefMat != null)
                    {
                        filename = pgn + "\\truematerial.dat";
                        w = File.CreateText(filename);
                        w.WriteLine(materials2.Count);

                        int end1 = 5 + materials2.Count * 4;
                        for (int i = 0; i < end1; i++)
                        {
                            string a = MyGrid.RefMat[i];
                            w.WriteLine(a);
                        }
                        w.Close();
                    }
                }

                //*******BOUNDARY.DAT
                filename = pgn + "\\boundary.dat";
                // boundary.dat gives the boundary node count, then one line per node from getBC
                // with two zero columns between itype and value.
                w = File.CreateText(filename);

                w.WriteLine(MyGrid.BoundaryNodeCount);

                int iel2, iny, itype;
                float value;

                // The ref variables are set once here. getBC overwrites them on each pass, and
                // element.dat reuses them later.
                iel2 = 0;
                iny = 0;
                itype = 0;
                value = 0;

                for (int i = 0; i < MyGrid.BoundaryNodeCount; i++)
                {
                    MyGrid.getBC(i, ref iel2, ref iny, ref itype, ref value);
                    w.WriteLine("{0,10}{1,5}{2,5}{3,10}{4,10}{5,10}", iel2, iny, itype, 0, 0, value);
                }

                w.Close();


                //*********************BC.Boundary file

                filename = pgn + "\\bc.dat";
                // bc.dat has the same node count. getBoundary is told whether flowTypeCombo is at
                // index 0 and fills the four flux values for each node.
                w = File.CreateText(filename);

                w.WriteLine(MyGrid.BoundaryNodeCount);

                for (int i = 0; i < MyGrid.BoundaryNodeCount; i++)
                {

                    // q, qend, qt and qtend are reset to zero on every pass before getBoundary
                    // fills them.
                    float q, qend, qt, qtend;

                    q = 0;
                    qend = 0;
                    qt = 0;
                    qtend = 0;

                    MyGrid.getBoundary(i, ref iel2, ref q, ref qend, ref qt, ref qtend, flowTypeCombo.SelectedIndex == 0);
                    w.WriteLine("{0,10}{1,10}{2,10}{3,10}{4,10}", iel2, q, qend, qt, qtend);
                }
                w.Close();


                //**********************ELEMENT.DAT

                filename = pgn + "\\element.dat";
                // Each 1-based element gets its vertices and neighbour data from getElement, its
                // material number from materials[i - 1] and a zero written as 0.000e+0. materials
                // therefore needs at least ElementCount entries.
                w = File.CreateText(filename);

                int iv1, iv2;
                iv1 = 0;
                iv2 = 0;
                for (int i = 1; i <= MyGrid.ElementCount; i++)
                {
                    MyGrid.getElement(i, ref iv1, ref iv2, ref iel2, ref iny, ref itype);
                    w.WriteLine("{0,10}{1,10}{2,10}{3,10}{4,10}{5,10}{6,10:0.000e+0}{7,10}", i, iv1,
                        iv2, iel2, iny, materials[i - 1], 0f, itype);
                }
                w.Close();

                //***********************NODE.DAT

                filename = pgn + "\\node.dat";
                w = File.CreateText(filename);

                // Triangular mesh: nodes are written in stored order, with the coordinates from
                // triNode and the initial values from iniList at the same index.
                if (MyGrid.isTran)
                {
                    for (int i = 0; i < MyGrid.NodeCount; i++)
                    {
                        float y = MyGrid.triNode(i).X;
                        float z = MyGrid.triNode(i).Y;
                        initCon initthis = iniList[i];
                        string ini = initthis.Head.ToString().PadLeft(10);
                        string ini2 = initthis.Solute.ToString().PadLeft(10);
                        string ini3 = initthis.SoluteFlux.ToString().PadLeft(10);
                        w.WriteLine("{0,10}{1,10:0.000e+0}{2,10:0.000e+0}{3}{4}{5}", i + 1, y, z, ini, ini2, ini3);
                    }
                }
                else
                {
                    // Rectangular grid: nodes are visited row by row. The 0-based node number is
                    // j1 + (r1 - 1)(cn + 1) - 1, so cn = 4, r1 = 2, j1 = 3 gives 7.
                    for (int r1 = 1; r1 <= rn + 1; r1++)
                        for (int j1 = 1; j1 <= cn + 1; j1++)
                        {
                            int nodenumber = j1 + (r1 - 1) * (cn + 1) - 1;

                            Node nodei = MyGrid.getNode(nodenumber);
                            int i = nodei.ID;
                            // Only nodes with a positive ID are written. ID is 1-based into
                            // iniList, and the node's initial values are stored back through
                            // setNode.
                            if (i > 0)
                            {
                                float y = colSpaces[j1 - 1].space;
                                float z = rowSpaces[r1 - 1].space;
                                initCon initthis = iniList[i - 1];
                                string ini = initthis.Head.ToString().PadLeft(10);
                                string ini2 = initthis.Solute.ToString().PadLeft(10);
                                string ini3 = initthis.SoluteFlux.ToString().PadLeft(10);
                                nodei.initial = initthis;
                                w.WriteLine("{0,10}{1,15:0.00000000e+0}{2,15:0.00000000e+0}{3}{4}{5}", i, y, z, ini, ini2, ini3);
                                MyGrid.setNode(nodenumber, nodei);
                            }
                        }//End j
                }
                w.Close();

                // The triangle random data is serialized only when the file is missing, so later
                // runs keep the first version written.
                if (MyGrid.isTran & !File.Exists(pgn + "\\TranangleRan.dat"))
                {
                    filename = pgn + "\\TranangleRan.dat";
                    Stream stream1 = System.IO.File.Open(filename, FileMode.Create);
                    BinaryFormatter bformatter = new BinaryFormatter();
                    bformatter.Serialize(stream1, triran);
                    stream1.Close();
                }
                // isDirty is cleared only after every file has been written.
                isDirty = false;

            }
            catch (Exception exception)
            {
                // The full exception text is shown. Files written before the failure stay on disk,
                // and later ones are not written.
                MessageBox.Show(exception.ToString());
            }
            finally
            {
                // Closing a StreamWriter that is already closed does nothing, so sections that
                // closed w themselves cause no error here.
                if (w != null)
                    w.Close();
            }
        }

        #endregion


    }
}
