using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using static MMOC.Tests.Ui;

namespace MMOC.Tests
{
    // The jobs that need the outside programs (rfft2d.dll, solver.exe; stand-ins in stubs/) from the main window: the
    // random material fields and the run.
    public class StandInJobsTests : IDisposable
    {
        readonly List<Form> forms = new List<Form>();
        readonly string dir = Path.Combine(Path.GetTempPath(), "mmoc-stand-in", Guid.NewGuid().ToString());

        public void Dispose()
        {
            foreach (Form f in Enumerable.Reverse(forms)) Stop(f); // dialogs before their owner
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }

        // File New on the default 10 x 10 grid of 10 x 10 cells, the whole grid accepted (button8_Click).
        frmMain NewProject()
        {
            frmMain f = Start();
            forms.Add(f);
            Menu(f, "menuNew");
            Press(f, "Acceptbutton");
            return f;
        }

        [Fact]
        public void RandomFieldsFollowTheZoneMeans()
        {
            frmMain f = NewProject();
            GeometryGrid g = Get<GeometryGrid>(f, "MyGrid");
            // Geometry > Material: the zone made heterogeneous, Ksx log-normal about 2, n fixed at 0.35
            Answer<RandomDia>(d =>
            {
                forms.Add(d); // never disposed by the program: disposed here, not by the finalizer (an owned form under Mono)
                Check(d, "HeteButton");
                var t = Get<System.Data.DataTable>(d, "MaterialTable");
                t.Rows[0]["Mean(ln)"] = (float)Math.Log(2);
                t.Rows[0]["Variance(ln)"] = 0.5f;
                t.Rows[2]["Mean(ln)"] = (float)Math.Log(0.35);
                // Ksx's covariance type, shown by name, picked from the cell's list: Bell-shaped
                DataGridView grid = Get<DataGridView>(d, "materiaDataGridView");
                Assert.Equal("Exponential", grid.Rows[1].Cells["type"].FormattedValue);
                grid.CurrentCell = grid.Rows[0].Cells["type"];
                grid.BeginEdit(false);
                ((ComboBox)grid.EditingControl).SelectedIndex = 2;
                Press(d, "button1");
            });
            Menu(f, "MenuMatModi");
            string vsaft2 = Path.Combine(AppData, "Vsaft2");
            string[] tmp = File.ReadAllLines(Path.Combine(vsaft2, "tmp001"));
            Assert.Equal(new[] { "mat0_001", "16", "10", "10", "10", "10" }, tmp.Take(6));
            Assert.Equal(new[] { "9", "1", "1", "161", "0", "0.6931472", "0.5" }, tmp.Skip(6).Take(7)); // Ksx
            Assert.Equal(new[] { "-1", "-1.049822", "0" }, tmp.Skip(6 + 2 * 7 + 4).Take(3)); // n: variance 0
            Assert.Equal(new[] { "0", "1" }, File.ReadAllLines(Path.Combine(vsaft2, "KrigIndex.dat")).Select(l => l.Split(' ')[0]));
            // four blocks of 100 cells and the tracer line; the first block's first column is Ksx
            string[] mat = File.ReadAllLines(Path.Combine(vsaft2, "mat0_001"));
            Assert.Equal(401, mat.Length);
            float[] ksx = Enumerable.Range(0, 100).Select(i => g.MyDoc.getElementPro(i, 0)).ToArray();
            Assert.Equal(mat.Take(100).Select(l => float.Parse(l.Split(' ')[0])), ksx);
            Assert.All(Enumerable.Range(0, 100), i => Assert.Equal(0.35f, g.MyDoc.getElementPro(i, 2)));
        }

        [Fact]
        public void ConditionalMeanHonoursTheHardData()
        {
            frmMain f = NewProject();
            GeometryGrid g = Get<GeometryGrid>(f, "MyGrid");
            // hard data clicked at elements 11 and 13 (mode 29): each sits at its element's centre, (15, 15) and (35, 15),
            // with the element's properties: Ksx 1
            Get<TabControl>(f, "tabControl").SelectedIndex = 8; // Hard Data
            Press(f, "addMeasureButton");
            float r = Get<float>(g, "Oratio"), ox = Get<float>(g, "Ox"), oy = Get<float>(g, "Oy");
            foreach (float x in new[] { 15f, 35f })
            {
                var e = new MouseEventArgs(MouseButtons.Left, 1, (int)Math.Round(ox + x * r), (int)Math.Round(oy - 15 * r), 0);
                Call(g, "OnMouseDown", e);
                Call(g, "OnMouseUp", e);
            }
            Assert.Equal(new[] { new PointF(15, 15), new PointF(35, 15) }, new[] { g.getMeasurement(0).position, g.getMeasurement(1).position });
            // Ksx log-normal about 2, correlated over a cell, and Conditional Mean
            Answer<RandomDia>(d =>
            {
                forms.Add(d);
                Check(d, "HeteButton");
                var t = Get<System.Data.DataTable>(d, "MaterialTable");
                t.Rows[0]["Mean(ln)"] = (float)Math.Log(2);
                t.Rows[0]["Variance(ln)"] = 0.5f;
                t.Rows[0]["X Correlation Scale"] = t.Rows[0]["Y Correlation Scale"] = 10f;
                ((CheckBox)d.Controls.Find("krigingCheckBox", true)[0]).Checked = true;
                Press(d, "button1");
            });
            Menu(f, "MenuMatModi");
            float[] ksx = Enumerable.Range(0, 100).Select(i => g.MyDoc.getElementPro(i, 0)).ToArray();
            Assert.Equal((1f, 1f), (ksx[11], ksx[13])); // the measured values
            Assert.InRange(ksx[12], 1.01f, 1.99f); // between them
            Assert.Equal(2, ksx[99], 4); // far off: the zone mean
        }

        [Fact]
        public void RunSolvesEachRealizationWithItsMaterialFile()
        {
            frmMain f = NewProject();
            Get<TextBox>(f, "tolText").Text = "0.001";
            // two Monte Carlo realizations: mat0_001 and mat0_002, then the deck with one material file each
            Answer<RandomDia>(d =>
            {
                forms.Add(d);
                Check(d, "HeteButton");
                ((CheckBox)d.Controls.Find("MonteCarloCheckBox", true)[0]).Checked = true;
                ((NumericUpDown)d.Controls.Find("numMC", true)[0]).Value = 2;
                Get<System.Data.DataTable>(d, "MaterialTable").Rows[0]["Variance(ln)"] = 1f;
                Press(d, "button1");
            });
            Menu(f, "MenuMatModi");
            Directory.CreateDirectory(dir);
            AnswerFile(Path.Combine(dir, "p.vsaft2"));
            Menu(f, "menuSave");
            string prj = Path.Combine(dir, "p"), mc = Path.Combine(prj, "Monte_Carlo_Realizations");
            Assert.Equal(new[] { "2", "2" }, File.ReadAllLines(Path.Combine(prj, "iMC_frmMain-outputDia.dat")).Select(l => l.Split(' ')[0]));
            Assert.NotEqual(File.ReadAllText(Path.Combine(mc, "material001.dat")), File.ReadAllText(Path.Combine(mc, "material002.dat")));

            // Run > Run MMOC: outputDia, modeless, runs solver.exe in the project folder once per realization
            Menu(f, "menuMmoc");
            outputDia o = Application.OpenForms.OfType<outputDia>().Single();
            forms.Add(o);
            TextBox text = Get<TextBox>(o, "outputText");
            for (int i = 0; i < 500 && !text.Text.Contains("Finished."); i++) { Application.DoEvents(); Thread.Sleep(20); }
            string[] lines = text.Lines;
            Assert.Equal(new[] { "--- Realization 1 of 2 ---", "Solver:  (forward run)" }, lines.Take(2));
            Assert.Equal(2, lines.Count(l => l == "100 elements (element.dat lists 100), 121 nodes (node.dat lists 121)"));
            Assert.Equal("--- Realization 2 of 2 ---", lines[Array.IndexOf(lines, "steady state: one solution") + 1]);
            Assert.Equal("Finished.", lines.Last(l => l != ""));
            // the last realization's material file is the one in place
            Assert.Equal(File.ReadAllText(Path.Combine(mc, "material002.dat")), File.ReadAllText(Path.Combine(prj, "material.dat")));
        }
    }
}
