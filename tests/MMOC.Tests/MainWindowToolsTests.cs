using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;
using static MMOC.Tests.Ui;

namespace MMOC.Tests
{
    // The main window's tools as a user drives them: inspection points, rivers, initial conditions, the run and its results,
    // the pumping-test analysis, notepad, 3D and the toolbar. Projects use the default 10 x 10 grid of 10 x 10 cells: node
    // k lies at x = 10 * ((k - 1) % 11), y = 10 * ((k - 1) / 11), so node 36 is at (20, 30).
    public class MainWindowToolsTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "mmoc-tools", Guid.NewGuid().ToString());
        frmMain f;

        public MainWindowToolsTests()
        {
            Directory.CreateDirectory(dir);
            f = Start();
        }

        public void Dispose()
        {
            Stop(f);
            Directory.Delete(dir, true);
        }

        T C<T>(string name) => Get<T>(f, name);
        GeometryGrid Grid => C<GeometryGrid>("MyGrid");
        int Page { set { C<TabControl>("tabControl").SelectedIndex = value; } }
        string Prj(string name) => Path.Combine(dir, name);
        string[][] Deck(string file) => File.ReadAllLines(Path.Combine(dir, "p", file))
            .Select(l => l.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)).ToArray();

        void NewAccepted()
        {
            Menu(f, "menuNew");
            Press(f, "Acceptbutton");
        }

        // Material files from RandomDia (Geometry > Material), the tolerance the deck needs, then Save As <dir>/p.
        void DefineAndSave()
        {
            Answer<RandomDia>(d => Press(d, "button1"));
            Menu(f, "MenuMatModi");
            C<TextBox>("tolText").Text = "0.001";
            AnswerFile(Prj("p.vsaft2"));
            Menu(f, "menuSave");
        }

        // One click on the drawing surface at model coordinates, as GeometryGrid maps them (Ox, Oy, Oratio).
        void Click(float x, float y, MouseButtons b = MouseButtons.Left)
        {
            GeometryGrid g = Grid;
            float r = Get<float>(g, "Oratio");
            var e = new MouseEventArgs(b, 1, (int)Math.Round(x * r + Get<float>(g, "Ox")), (int)Math.Round(Get<float>(g, "Oy") - y * r), 0);
            foreach (string m in new[] { "OnMouseMove", "OnMouseDown", "OnMouseUp" })
                typeof(Control).GetMethod(m, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(g, new object[] { e });
        }

        void Tool(string button) => typeof(ToolBar).GetMethod("OnButtonClick", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(C<ToolBar>("toolBar"), new object[] { new ToolBarButtonClickEventArgs(C<ToolBarButton>(button)) });

        [DllImport("libc")] static extern int dup(int fd);
        [DllImport("libc")] static extern int dup2(int fd, int fd2);
        [DllImport("libc")] static extern int close(int fd);
        [DllImport("libc")] static extern int open(string path, int flags);

        // What the programs started by act (the stand-ins: console programs) print: standard output, which they inherit,
        // goes to a file until it holds `until`.
        static string Output(Action act, string until)
        {
            string file = Path.GetTempFileName();
            int saved = dup(1), fd = open(file, 0x401); // O_WRONLY | O_APPEND
            dup2(fd, 1);
            close(fd);
            try
            {
                act();
                for (int i = 0; i < 600 && !File.ReadAllText(file).Contains(until); i++) Thread.Sleep(50);
            }
            finally { dup2(saved, 1); close(saved); }
            string s = File.ReadAllText(file);
            File.Delete(file);
            return s;
        }

        [Fact]
        public void InspectionPointsReachObwellAndObservationDataInvObs()
        {
            NewAccepted();
            C<RadioButton>("inverseradio").Checked = true;
            Page = 8;
            Press(f, "addInsbutton"); // flow inspection
            Click(20, 30); // node 36
            Menu(f, "menuTranIns"); // Geometry > Inspect > Add Tran
            Click(50, 50); // node 61
            Tool("InspectButton"); // the button's face: its first entry, Add Flow
            Click(80, 10); // node 20
            Assert.Equal(("3", "3"), (C<Label>("labelobvNum").Text, C<Label>("Nsourcelabel").Text));
            Press(f, "delInsbutton");
            Click(50, 50); // node 61 is no point any more, nor its well
            Click(60, 60); // no point there: nothing changes
            Assert.Equal(("2", "2"), (C<Label>("labelobvNum").Text, C<Label>("Nsourcelabel").Text));

            // Results > Observation Data: another project's InvObs.dat, two periods, of node 36 (a point already) and 100 (new)
            C<NumericUpDown>("totalStressnum").Value = 2;
            string obs = Prj("obs.dat"), rec = "{0,12}{1,41}" + string.Concat(Enumerable.Range(2, 7).Select(i => "{" + i + ",20:0.0000000000e+00}"));
            File.WriteAllLines(obs, new[] { string.Format("{0,12}{1,12}", 1, 3), string.Format(rec, 36, "OB36", 1, 9.5, 0.1, 0, 0.3, 0, 0),
                string.Format(rec, 36, "OB36", 2, 9.25, 0.1, 0, 0.3, 0, 0), string.Format(rec, 100, "W100", 1.5, 8, 0, 0.2, 0.3, 1.5, 0.01),
                string.Format("{0,12}{1,12}", 2, 1), string.Format(rec, 100, "W100", 3, 7, 0, 0, 0, 0, 0) });
            AnswerFile(obs);
            Menu(f, "menuObserve");
            Assert.Equal(("3", "3"), (C<Label>("labelobvNum").Text, C<Label>("Nsourcelabel").Text));

            DefineAndSave();
            Assert.Equal(new[] { "1 3", "36 OB36", "20 OB20", "100 W100", "2 1", "100 W100" }, Deck("obwell.dat").Select(l => string.Join(" ", l)));
            Assert.Equal(File.ReadAllLines(obs), File.ReadAllLines(Path.Combine(dir, "p", "InvObs.dat")));
        }

        [Fact]
        public void RiverIsDrawnEditedKeptWithTheProjectAndDeleted()
        {
            NewAccepted();
            Menu(f, "menuAddRiver");
            Click(0, 50); // node 56
            Click(10, 50); // 57
            Click(10, 50); // once only
            Click(20, 60); // 69
            Tool("RiverButton"); // Add
            Click(30, 60);
            Click(30, 60, MouseButtons.Right); // takes the last node back
            Assert.Equal(new object[] { 56, 57, 69 }, Grid.River.Cast<object>());

            string nodes = null;
            Answer<RiverDia>(d =>
            {
                nodes = d.Controls.Find("Label_nriver_value", true)[0].Text;
                Set(d, "TextBox_s0_value", "0.002");
                Set(d, "TextBox_width_value", "50");
                ((NumericUpDown)d.Controls.Find("numericUpDown_nflood_value", true)[0]).Value = 2;
                DataGridView q = (DataGridView)d.Controls.Find("dataGridView_Qt", true)[0];
                q[0, 0].Value = "0"; q[1, 0].Value = "5"; q[0, 1].Value = "10"; q[1, 1].Value = "8";
                Press(d, "Button_Save");
            });
            Menu(f, "menuEditRiver");
            Assert.Equal("3", nodes);
            DefineAndSave();
            Assert.Equal(new[] { "56 57 69", "0.002 50 0.035 0.001", "0 5", "10 8" }, Deck("river.dat").Select(l => string.Join(" ", l)));

            // a new start has the dialog's defaults; the project brings its river back
            Stop(f);
            f = Start();
            RiverDia.tin.Clear(); // RiverDia's static lists, as a new process has them
            Assert.Equal(100, RiverDia.width);
            AnswerFile(Prj("p.vsaft2"));
            Menu(f, "menuOpen");
            Assert.Equal(new object[] { 56, 57, 69 }, Grid.River.Cast<object>());
            Answer<RiverDia>(d => nodes = d.Controls.Find("Label_nriver_value", true)[0].Text + " " + d.Controls.Find("TextBox_width_value", true)[0].Text);
            Menu(f, "menuEditRiver");
            Assert.Equal("3 50", nodes);
            Assert.Equal(new[] { 0.0, 10 }, RiverDia.tin);

            // a row whose discharge is no number is kept as 0, 0, so times and discharges stay in step
            Answer<RiverDia>(d =>
            {
                ((NumericUpDown)d.Controls.Find("numericUpDown_nflood_value", true)[0]).Value = 3;
                DataGridView q = (DataGridView)d.Controls.Find("dataGridView_Qt", true)[0];
                q[0, 2].Value = "20"; q[1, 2].Value = "x";
                Press(d, "Button_Save");
            });
            Menu(f, "menuEditRiver");
            Assert.Equal(new[] { 0.0, 10, 0 }, RiverDia.tin);
            Assert.Equal(new[] { 5.0, 8, 0 }, RiverDia.Qin);

            Menu(f, "menuCutRiver"); // deleted, and the project's river.dat at once
            Assert.Empty(Grid.River);
            Assert.Empty(Deck("river.dat")[0]);
        }

        [Fact]
        public void InitialConditionsOverANodeRangeReachNodeDatAndHardDataItsTable()
        {
            NewAccepted();
            Page = 9;
            C<ComboBox>("initCombo").SelectedIndex = 0; // head
            C<NumericUpDown>("initMinNum").Value = 12;
            C<NumericUpDown>("initMaxNum").Value = 22;
            C<TextBox>("initText").Text = "5.5";
            Press(f, "initButton");
            C<ComboBox>("initCombo").SelectedIndex = 1; // concentration
            C<NumericUpDown>("initMinNum").Value = 1;
            C<NumericUpDown>("initMaxNum").Value = 12;
            C<TextBox>("initText").Text = "2";
            Press(f, "initButton");
            string said = null;
            C<NumericUpDown>("initMinNum").Value = 30; // above the top of the range
            AnswerMessage("OK", s => said = s);
            Press(f, "initButton");
            Assert.Equal("Number wrong", said);
            C<NumericUpDown>("initMinNum").Value = 1;
            C<TextBox>("initText").Text = "x"; // no number: said so, nothing set
            AnswerMessage("OK", s => said = s);
            Press(f, "initButton");
            Assert.Equal("Wrong data!", said);
            var ini = C<System.ComponentModel.BindingList<initCon>>("iniList");
            Assert.Equal((0f, 2f, 5.5f, 2f, 5.5f, 0f), (ini[10].Head, ini[10].Solute, ini[11].Head, ini[11].Solute, ini[21].Head, ini[22].Head));

            // hard data: a measurement at element 17's centre, its Kx typed into the table
            Page = 8;
            Press(f, "addMeasureButton");
            Click(63, 14);
            DataGridView hard = C<DataGridView>("MeasuredataGridView");
            Assert.Equal(new object[] { 65f, 15f, 1f }, C<DataTable>("measureTable").Rows[0].ItemArray.Take(3));
            hard.Rows[0].Cells[2].Value = 3f;
            Assert.Equal("1", C<Label>("labelMeasure").Text);

            DefineAndSave();
            string[][] node = Deck("node.dat");
            Assert.Equal(121, node.Length);
            Assert.Equal(new[] { "11", "0", "2" }, new[] { node[10][0], node[10][3], node[10][4] });
            Assert.Equal(new[] { "12", "0.00000000e+0", "1.00000000e+1", "5.5", "2", "0" }, node[11]); // x 0, y 10
            Assert.Equal(new[] { "22", "5.5", "0" }, new[] { node[21][0], node[21][3], node[21][4] });
            Assert.Equal(new[] { "1" }, Deck("hard.dat")[0]);
            Assert.Equal(new[] { "65", "15", "3", "1", "0.4" }, Deck("hard.dat")[1].Take(5));

            Menu(f, "menuClose");
            Assert.Equal("0", C<Label>("labelMeasure").Text);
            AnswerFile(Prj("p.vsaft2"));
            Menu(f, "menuOpen");
            Assert.Equal((1, 3f, "1"), (hard.Rows.Count, (float)hard.Rows[0].Cells[2].Value, C<Label>("labelMeasure").Text));
            Assert.Equal((5.5f, 2f), (ini[11].Head, ini[11].Solute));
        }

        [Fact]
        public void RunShowsTheSolverOutputAndResultsGoToTecplot()
        {
            NewAccepted();
            C<TextBox>("titleText").Text = "Run test";
            DefineAndSave();
            Menu(f, "menuMmoc");
            outputDia o = Application.OpenForms.OfType<outputDia>().Single();
            TextBox text = Get<TextBox>(o, "outputText");
            for (int i = 0; i < 600 && !text.Text.Contains("Finished."); i++) { Application.DoEvents(); Thread.Sleep(50); }
            o.Close();
            Assert.Equal(("Running " + Prj("p"), "Solver: Run test (forward run)"), (o.Text, text.Lines[0])); // the project's deck

            // Results > Forward Observation: the chosen file and the macro; View > Results: a result file alone
            string fwd = Path.Combine(Prj("p"), "FwdObs-Stress1.dat");
            File.WriteAllLines(fwd, new[] { "title = \"OB36\"", "variables = \"Time\",\"Head\"", "zone t=\"OB36\" i=2", "1 9.5", "2 9.25" });
            string said = Output(() => { AnswerFile(fwd); Menu(f, "menuItemState"); }, ".mcr");
            Assert.Contains("Tecplot: " + fwd + ", macro FwdObs-Stress#.mcr", said);
            string k = Path.Combine(Prj("p"), "k_plot.dat");
            said = Output(() => { AnswerFile(k); Menu(f, "menuView"); }, "k_plot.dat");
            Assert.Contains("Tecplot: " + k + Environment.NewLine, said);

            // a Tecplot that is not where the registry says: told at start, then Help > Tecplot Location, kept for the next start
            RegistryKey t = Registry.CurrentUser.CreateSubKey(@"Software\MMOC\TECPLOT");
            string stand = (string)t.GetValue("Name"), moved = Prj("tecplot.exe");
            t.SetValue("Name", Prj("none.exe"));
            Stop(f);
            AnswerMessage("OK", s => said = s);
            f = new frmMain();
            f.Show();
            Assert.Equal("Cannot locate Tecplot!\n Please set with Help->Tecplot Location.", said);
            File.Copy(stand, moved);
            AnswerFile(moved);
            Menu(f, "menuTecplot");
            Assert.Equal(moved, t.GetValue("Name"));
            Stop(f);
            f = new frmMain();
            Assert.Equal(moved, C<string>("tecplotname"));
        }

        // Theis well function W(u) = E1(u), by its series.
        static double W(double u)
        {
            double s = -0.5772156649 - Math.Log(u), t = 1;
            for (int k = 1; k < 30; k++) { t *= -u / k; s -= t / k; }
            return s;
        }

        [Fact]
        public void PumpingTestFitsTAndSInBothModes()
        {
            // heads (from 100) at r = 10, 20, 50 of a well pumping 10 at (0, 0) in an aquifer of T 2, S 0.001, t = 1..20
            string data = Prj("heads.dat"), tes = Prj("t.tes");
            double[] r = { 10, 20, 50 };
            File.WriteAllLines(data, Enumerable.Range(1, 20).Select(t => t + " "
                + string.Join(" ", r.Select(x => (100 - 10 / (4 * Math.PI * 2) * W(x * x * 0.001 / (8.0 * t))).ToString("R")))));
            object[] fit = null, fit2 = null;
            string hydro = null, plot = null, plot2 = null, prate = null, said = null;
            Answer<TheisDia>(d =>
            {
                AnswerFile(data);
                Press(d, "button1");
                Set(d, "texPrate", "10"); Set(d, "textPx", "0"); Set(d, "textPy", "0");
                Set(d, "Ttext", "0.2"); Set(d, "Stext", "0.01"); // a guess far off: the fit walks through large u
                DataRow w = Get<DataTable>(d, "obvTable").Rows[0];
                w["X"] = 10.0; w["Y"] = 0.0; w["Start Time"] = 1.0; w["End Time"] = 20.0; w["Initial head"] = 100.0;
                Press(d, "Fit");
                fit = Get<DataTable>(d, "resultTable").Rows[0].ItemArray;
                hydro = Output(() => Press(d, "button3"), "Hydrograph.mcr");
                plot = Output(() => Press(d, "button2"), "hydro.mcr");
                AnswerFile(tes);
                Press(d, "button4"); // Save
                Set(d, "texPrate", "1");
                AnswerFile(tes);
                Press(d, "button5"); // Open
                prate = d.Controls.Find("texPrate", true)[0].Text;
            });
            Menu(f, "menuTheisTime");
            Assert.Equal(1, (int)(ushort)fit[0]);
            Assert.Equal(2, (double)fit[1], 3);
            Assert.Equal(0.001, (double)fit[2], 6);
            Assert.Contains("Tecplot: " + data + ", macro Hydrograph.mcr", hydro);
            Assert.Contains(", macro hydro.mcr", plot);
            Assert.Equal(new[] { data, "10", "0", "0", "1", "10 0 1 20 100" }, File.ReadAllLines(tes));
            Assert.Equal("10", prate);

            // drawdown-distance: the three wells at the time 10; the time-mode settings are not its format
            Answer<TheisDia>(d =>
            {
                AnswerMessage("OK", s => said = s);
                AnswerFile(tes);
                Press(d, "button5");
                AnswerFile(data);
                Press(d, "button1");
                Set(d, "texPrate", "10"); Set(d, "textPx", "0"); Set(d, "textPy", "0"); Set(d, "textTime", "10");
                Set(d, "Ttext", "0.2"); Set(d, "Stext", "0.01");
                Get<NumericUpDown>(d, "nonLinearNum").Value = 3;
                DataRowCollection w = Get<DataTable>(d, "obvTable").Rows;
                for (int i = 0; i < 3; i++) { w[i]["X"] = new[] { 10.0, 0, 30 }[i]; w[i]["Y"] = new[] { 0.0, 20, 40 }[i]; w[i]["Initial head"] = 100.0; }
                Press(d, "Fit");
                fit2 = Get<DataTable>(d, "resultTable").Rows[0].ItemArray;
                plot2 = Output(() => Press(d, "button2"), "hydro.mcr");
            });
            Menu(f, "menuTheisDistance");
            Assert.Equal("Read data error!", said);
            Assert.Equal(2, (double)fit2[1], 3);
            Assert.Equal(0.001, (double)fit2[2], 6);
            Assert.Contains(", macro hydro.mcr", plot2);
        }

        [Fact]
        public void NotepadLogThreeDAndTheToolbarKeptAcrossStarts()
        {
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\MMOC\ToolBar", false);
            Stop(f);
            f = Start(); // with no toolbar choice saved yet
            Assert.Contains("Notepad: no file given, an empty page.", Output(() => Menu(f, "menuItem20"), "empty page"));
            NewAccepted();
            DefineAndSave();
            Assert.Contains("Notepad: " + Prj("p") + "\\log.txt", Output(() => Tool("LogButton"), "log.txt"));
            bool shown = false;
            Answer<MainDialog>(d => shown = true);
            Menu(f, "menu3D");
            Assert.True(shown);

            // View > Toolbar hides it and the pages move up; the choice is written on closing and read at the next start
            ToolBar bar = C<ToolBar>("toolBar");
            Assert.True(bar.Visible && C<MenuItem>("menuItem17").Checked);
            Menu(f, "menuItem17");
            Assert.False(bar.Visible || C<MenuItem>("menuItem17").Checked);
            Assert.Equal(0, C<TabControl>("tabControl").Top);
            f.Close();
            RegistryKey k = Registry.CurrentUser.OpenSubKey(@"Software\MMOC\ToolBar");
            Assert.Equal("False", k.GetValue("IsShow"));
            f = Start();
            Assert.False(C<ToolBar>("toolBar").Visible || C<MenuItem>("menuItem17").Checked);
            Assert.Equal(0, C<TabControl>("tabControl").Top);
            Menu(f, "menuItem17");
            Assert.True(C<ToolBar>("toolBar").Visible && C<MenuItem>("menuItem17").Checked);
            Assert.Equal(26, C<TabControl>("tabControl").Top);
            f.Close();
            Assert.Equal("True", Registry.CurrentUser.OpenSubKey(@"Software\MMOC\ToolBar").GetValue("IsShow")); // opened anew: under Mono, the start closing the key ends k
        }

        [Fact]
        public void SourcePageSelectsTheStressPeriodTheGridEdits()
        {
            NewAccepted();
            NumericUpDown total = C<NumericUpDown>("totalStressnum"), current = C<NumericUpDown>("curStressnum");
            total.Value = 2;
            current.Value = 2;
            Menu(f, "menuFlowIns"); // Geometry > Inspect > Add Flow
            Click(20, 30); // node 36, a point of period 2
            DefineAndSave();
            Assert.Equal(new[] { "1 0", "2 1", "36 OB36" }, Deck("obwell.dat").Select(l => string.Join(" ", l)));
            total.Value = 1; // the current period follows, and so does the count of its inspection points
            Assert.Equal((1m, "0"), (current.Value, C<Label>("labelobvNum").Text));
            Menu(f, "menuFlowIns");
            Click(80, 10); // node 20, a point of period 1
            Assert.Equal("1", C<Label>("labelobvNum").Text);
        }
    }
}
