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
    // The jobs that need the outside programs (zgp.exe, rfft2d.dll, user32.dll, solver.exe; stand-ins in stubs/), through
    // the program's own classes: the triangular mesh and its refinement on GeometryGrid, the random material fields and
    // the run from the main window.
    public class StandInJobsTests : IDisposable
    {
        readonly GeometryGridTests grids = new GeometryGridTests();
        readonly List<Form> forms = new List<Form>();
        readonly string dir = Path.Combine(Path.GetTempPath(), "mmoc-stand-in", Guid.NewGuid().ToString());

        public void Dispose()
        {
            grids.Dispose();
            foreach (Form f in Enumerable.Reverse(forms)) Stop(f); // dialogs before their owner
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }

        static PointF[] Nodes(GeometryGrid g) => g.MyDoc.triNodes.Cast<PointF>().ToArray();

        // the signed area of each triangle (positive: anticlockwise)
        static float[] Areas(GeometryGrid g)
        {
            PointF[] n = Nodes(g);
            return g.MyDoc.Elements.Select(e => new[] { n[e.Node1 - 1], n[e.Node2 - 1], n[e.Node3 - 1] })
                .Select(t => ((t[1].X - t[0].X) * (t[2].Y - t[0].Y) - (t[1].Y - t[0].Y) * (t[2].X - t[0].X)) / 2).ToArray();
        }

        // An L-shaped domain drawn on the 4 x 3 grid of 10 x 5 cells after Modify on a triangular grid (frmMain.4.cs:927-972):
        // Add by polygon (mode 3), a click per corner, and a click back at the start closes it (GeometryGrid.cs:1894-2030).
        GeometryGridTests.Grid Mesh(out PointF[] corners)
        {
            var g = grids.NewGrid();
            g.isTran = true;
            g.ActStaus = 3;
            corners = new[] { new PointF(0, 0), new PointF(40, 0), new PointF(40, 5), new PointF(10, 5), new PointF(10, 15), new PointF(0, 15) };
            foreach (PointF p in corners) g.Click(p.X, p.Y);
            g.Click(0, 0);
            return g;
        }

        [Fact]
        public void PolygonDomainBecomesATriangularMesh()
        {
            var g = Mesh(out PointF[] corners);
            PointF[] n = Nodes(g);
            // my.mh2 starts with the polygon's corners (as clicked, to a pixel)
            for (int i = 0; i < 6; i++) Assert.True(Math.Abs(corners[i].X - n[i].X) < 0.1 && Math.Abs(corners[i].Y - n[i].Y) < 0.1);
            Assert.Equal((n.Length, g.MyDoc.Elements.Count), (g.NodeCount, g.ElementCount));
            // CreateTri splits the 110 long outline at the cell size 5: 22 boundary nodes, so T = 2N - 22 - 2 (Euler)
            Assert.True(n.Length > 22);
            Assert.Equal(2 * n.Length - 24, g.ElementCount);
            Assert.All(Areas(g), a => Assert.True(a > 0));
            float poly = 0;
            for (int i = 0; i < 6; i++) poly += (n[i].X * n[(i + 1) % 6].Y - n[(i + 1) % 6].X * n[i].Y) / 2;
            Assert.Equal(poly, Areas(g).Sum(), 2);
        }

        [Fact]
        public void RedefineSplitsTheChosenTriangles()
        {
            var g = Mesh(out _);
            int nodes = g.NodeCount, elements = g.ElementCount;
            float area = Areas(g).Sum();
            // Element mode on a mesh picks the triangle nearest the click (GeometryGrid.cs:1821-1836)
            g.ActStaus = 1;
            g.Click(5, 10);
            PointF[] n = Nodes(g);
            int[][] tri = g.MyDoc.Elements.Select(e => new[] { e.Node1, e.Node2, e.Node3 }).ToArray();
            int[] chosen = tri.OrderBy(t => Math.Pow(t.Average(k => n[k - 1].X) - 5, 2) + Math.Pow(t.Average(k => n[k - 1].Y) - 10, 2)).First();
            int neighbours = tri.Count(t => t.Intersect(chosen).Count() == 2);
            g.redefine();
            // the chosen triangle becomes four, each neighbour two: three new nodes at its edge midpoints
            Assert.Equal(nodes + 3, g.NodeCount);
            Assert.Equal(elements + 3 + neighbours, g.ElementCount);
            Assert.Equal(area, Areas(g).Sum(), 2);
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
                Press(d, "button1");
            });
            Menu(f, "MenuMatModi");
            string vsaft2 = Path.Combine(AppData, "Vsaft2");
            string[] tmp = File.ReadAllLines(Path.Combine(vsaft2, "tmp001"));
            Assert.Equal(new[] { "mat0_001", "16", "10", "10", "10", "10" }, tmp.Take(6));
            Assert.Equal(new[] { "6", "1", "1", "161", "0", "0.6931472", "0.5" }, tmp.Skip(6).Take(7)); // Ksx
            Assert.Equal(new[] { "-1", "-1.049822", "0" }, tmp.Skip(6 + 2 * 7 + 4).Take(3)); // n: variance 0
            Assert.Equal(new[] { "0", "1" }, File.ReadAllLines(Path.Combine(vsaft2, "KrigIndex.dat")).Select(l => l.Split(' ')[0]));
            // four blocks of 100 cells; the first block's first column is Ksx
            string[] mat = File.ReadAllLines(Path.Combine(vsaft2, "mat0_001"));
            Assert.Equal(400, mat.Length);
            float[] ksx = Enumerable.Range(0, 100).Select(i => g.MyDoc.getElementPro(i, 0)).ToArray();
            Assert.Equal(mat.Take(100).Select(l => float.Parse(l.Split(' ')[0])), ksx);
            Assert.True(ksx.Distinct().Count() > 90);
            Assert.InRange(ksx.Average(k => Math.Log(k)), Math.Log(2) - 0.25, Math.Log(2) + 0.25);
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
