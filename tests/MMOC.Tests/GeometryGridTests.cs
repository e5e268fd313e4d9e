using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using static MMOC.Tests.Ui;

namespace MMOC.Tests
{
    // GeometryGrid and MmocDoc as frmMain drives them: Initialize as frmMain.Project.cs:697, then the public members; the actions
    // only a click reaches go through the grid's mouse modes (ActStaus), and their dialogs are answered from Application.Idle.
    // Most tests use a 4 x 3 grid of 10 x 5 cells: nodes 1..20 row by row from the bottom left, elements 1..12 likewise.
    public class GeometryGridTests : IDisposable
    {
                readonly List<Form> forms = new List<Form>();

        // The grid with the widgets frmMain hands to Initialize; Click is one left click at model coordinates.
        internal class Grid : GeometryGrid
        {
            public MenuItem Undo = new MenuItem(), Redo = new MenuItem();
            public Label Wells = new Label(), Measures = new Label();
            public DataTable Table = new DataTable();
            public Form Form = new Form { ClientSize = new Size(700, 600) };
            public Grid()
            {
                foreach (string c in "X Y Kx Ky n Ss αx βx αy βy αm βm Wcs Wcv Dl Dt Dm ρb".Split(' ')) Table.Columns.Add(c, typeof(float));
                Panel p = new Panel { Dock = DockStyle.Fill };
                Form.Controls.Add(p);
                p.Controls.Add(this);
                Form.Show();
                Initialize(Undo, Redo, new ToolBarButton(), new ToolBarButton(), new StatusBarPanel(), Wells, Measures, new Label(),
                    new Button(), Table, 0, new BindingList<initCon>(), new NumericUpDown { Maximum = 100000 });
            }
            public T Get<T>(string field) => (T)typeof(GeometryGrid).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);
            public Point At(float x, float y) => new Point((int)Math.Round(x * Get<float>("Oratio") + Get<float>("Ox")), (int)Math.Round(Get<float>("Oy") - y * Get<float>("Oratio")));
            public void Click(Point p)
            {
                MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0);
                OnMouseMove(e); OnMouseDown(e); OnMouseUp(e);
            }
            public void Click(float x, float y) => Click(At(x, y));
            public void DoubleClickAt(Point p) { Click(p); OnDoubleClick(EventArgs.Empty); }
            // (node ID, kobe, kodc) of each boundary node, as the lines of boundary.dat (frmMain.Output.cs:1012-1016)
            public List<(int, int, int)> BC()
            {
                var l = new List<(int, int, int)>();
                for (int i = 0; i < BoundaryNodeCount; i++)
                {
                    int nn = 0, kobe = 0, kodc = 0; float an = 0;
                    getBC(i, ref nn, ref kobe, ref kodc, ref an);
                    l.Add((nn, kobe, kodc));
                }
                return l;
            }
        }

        public void Dispose() { foreach (Form f in forms) f.Dispose(); }

        // openPrj (frmMain.Project.cs:697) before openDoc; the per-user Vsaft2 folder is the installer's.
        Grid Open()
        {
            Directory.CreateDirectory(Path.Combine(AppData, "Vsaft2"));
            Grid g = new Grid();
            forms.Add(g.Form);
            return g;
        }

        // File>New: Initialize, createGeometry, Init, changeMenu -> changeStatus(false) -> initGeometry (frmMain.Project.cs:285).
        internal Grid NewGrid(int xn = 4, int yn = 3, float xs = 10, float ys = 5)
        {
            Grid g = Open();
            g.createGeometry(xn, yn, xs, ys);
            g.Init();
            g.initGeometry();
            g.Refresh();
            return g;
        }

        // Accept (button8_Click, frmMain.Materials.cs:896-909): the whole grid is the domain; changeStatus(true) numbers it (frmMain.Project.cs:220).
        static void Accept(Grid g)
        {
            g.isTran = false;
            g.selectAllElement();
            g.docStatus = true;
            g.Refresh();
            g.reData();
            g.createBoundNode();
            g.initundo();
        }


        // Boundary mode: bottom edge node 1 to node 5, node 3 picks the side; bcDia gets head 12.5, solute flux 0.3.
        static void AddBottomBoundary(Grid g)
        {
            g.ActStaus = 5;
            g.Click(0, 0);
            g.Click(40, 0);
            Answer<bcDia>(f => { Check(f, "headRadio"); Set(f, "flowText", "12.5"); Set(f, "soluteText", "0.3"); });
            g.Click(20, 0);
        }

        // Source mode at node 8 (x 20, y 5); the name goes into the InputBox.
        static void AddWell(Grid g, string name)
        {
            g.ActStaus = 12;
            Answer<Form>(f => { foreach (Control c in f.Controls) if (c is TextBox) c.Text = name; });
            g.Click(20, 5);
        }

        [Fact]
        public void GridIsResizedAcceptedNumberedAndRinged()
        {
            Grid g = NewGrid();
            // rowNum/colNum/rowText/colText handlers, frmMain.Project.cs:370-422
            g.ColumnNumber = 5;
            g.RowNumber = 4;
            g.ColumnSpace = 20;
            g.RowSpace = 10;
            Assert.Equal(new float[] { 0, 20, 40, 60, 80, 100 }, g.ColSpaces.Select(s => s.space));
            Assert.Equal(new float[] { 0, 10, 20, 30, 40 }, g.RowSpaces.Select(s => s.space));
            Accept(g);
            Assert.True(g.docStatus);
            Assert.Equal(20, g.ElementCount);
            Assert.Equal(30, g.NodeCount);
            int n1 = 0, n2 = 0, n3 = 0, n4 = 0, m = 0;
            g.getElement(7, ref n1, ref n2, ref n3, ref n4, ref m);
            Assert.Equal(new[] { 8, 9, 15, 14, 1 }, new[] { n1, n2, n3, n4, m });
            // clockwise from the first element's top-left node
            Assert.Equal(new[] { 7, 1, 2, 3, 4, 5, 6, 12, 18, 24, 30, 29, 28, 27, 26, 25, 19, 13 }, g.BC().Select(b => b.Item1));
            Assert.False(g.isBoundaryNode(8));
            Assert.True(g.isBoundaryNode(12));

            // an outline that starts at a corner with a cell above left of the first: its first node turns that way
            Grid h = NewGrid(3, 2);
            h.ActStaus = 1;
            foreach (var (x, y) in new[] { (15f, 2.5f), (5f, 7.5f), (15f, 7.5f) }) h.Click(x, y);
            h.docStatus = true;
            h.reData();
            h.createBoundNode();
            int nn = 0, kobe = 0, kodc = 0; float an = 0;
            h.getBC(0, ref nn, ref kobe, ref kodc, ref an);
            Assert.Equal((4, 225f), (nn, an));
        }

        [Fact]
        public void LinesSplitAndInsertedKeepEachCellInPlace()
        {
            Grid g = NewGrid(3, 2);
            g.ActStaus = 1; // elements by element: all but the bottom right one
            foreach (var (x, y) in new[] { (5f, 2.5f), (15f, 2.5f), (5f, 7.5f), (15f, 7.5f), (25f, 7.5f) }) g.Click(x, y);
            Answer<lineDia>(d => { Check(d, "partsRadio"); Set(d, "valueText", "2"); });
            g.getLinePro();
            g.ActStaus = 21;
            g.Click(g.At(5, 0) + new Size(0, 10)); // the margin below column 1
            Assert.Equal(new[] { 0, 1, 2, 4, 5, 6, 7 }, Enumerable.Range(0, 8).Where(g.isElement));
            // one row line 2 above the bottom: the bottom row's cells are in both of its parts
            Answer<lineDia>(d => { Check(d, "distanceRadio"); Set(d, "valueText", "2"); });
            g.getLinePro();
            g.ActStaus = 21;
            g.Click(g.At(0, 2.5f) + new Size(-10, 0)); // the margin left of row 1
            Assert.Equal(new float[] { 0, 2, 5, 10 }, g.RowSpaces.Select(r => r.space));
            Assert.Equal(new[] { 0, 1, 2, 4, 5, 6, 8, 9, 10, 11 }, Enumerable.Range(0, 12).Where(g.isElement));
        }

        [Fact]
        public void WrappedAndSecondBoundaryLinesShareTheRing()
        {
            Grid g = NewGrid();
            Accept(g);
            g.ActStaus = 5;
            g.Click(0, 0);
            g.Click(40, 0);
            Answer<bcDia>(f => Check(f, "headRadio"));
            g.Click(40, 10); // node 15 lies outside nodes 1..5: the line runs the long way round
            // a second line needs only its two ends: nodes 2 to 4, a seepage face with concentration
            Answer<bcDia>(f => { ((CheckBox)f.Controls.Find("seepageCheck", true)[0]).Checked = true; Check(f, "concRadio"); });
            g.Click(10, 0);
            g.Click(30, 0);
            var bc = g.BC();
            Assert.Equal(new[] { (6, 1, 0), (1, 1, 0), (2, -2, 1), (3, -2, 1), (4, -2, 1), (5, 1, 0) }, bc.Take(6));
            Assert.All(bc.Skip(5), b => Assert.Equal((1, 0), (b.Item2, b.Item3)));
        }

        [Fact]
        public void OpeningAMissingProjectFailsAndKeepsTheGrid()
        {
            Grid g = NewGrid();
            Answer<Form>(f => { }); // "Sorry, can't find file"
            Assert.False(g.openDoc(Path.Combine(Path.GetTempPath(), "no-such-project")));
            Assert.Equal((4, 3), (g.ColumnNumber, g.RowNumber));
        }

        [Fact]
        public void HardDataIsAddedReadAndDeleted()
        {
            Grid g = NewGrid();
            Accept(g);
            g.ActStaus = 29;
            g.Click(14, 8); // element 6: the measurement sits at its centre with its properties
            string[] krig = File.ReadAllLines(Path.Combine(AppData, "Vsaft2", "KrigTmp.dat"));
            Assert.Equal(14, krig.Length); // count, the measurement, the 12 element centres
            Assert.StartsWith("15 7.5 1 1 0.4 0.001", krig[1]);
            Assert.Equal("5 2.5", krig[2]);

            g.ActStaus = 30;
            g.Click(16, 7);
            Assert.Equal(0, g.getMeasureNum());
            Assert.Equal(0, g.Table.Rows.Count);
            Assert.Equal("0", g.Measures.Text);
        }

        [Fact]
        public void SavedDocumentOpensAgain()
        {
            Grid g = NewGrid();
            Accept(g);
            g.changeMaterialCount(2);
            g.currentMaterial = 2;
            g.ActStaus = 6;
            g.Click(15, 7.5f);
            AddBottomBoundary(g);
            AddWell(g, "W1");
            g.ActStaus = 29;
            g.Click(15, 7.5f);
            string dir = Path.Combine(Path.GetTempPath(), "mmoc-tests", Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            string prj = Path.Combine(dir, "prj");
            g.saveDoc(prj);
            Assert.True(File.Exists(prj + ".vsaft2"));
            Assert.False(g.IsChang);

            Grid o = Open();
            Assert.True(o.openDoc(prj));
            Assert.Equal((4, 3, 12, 20), (o.ColumnNumber, o.RowNumber, o.ElementCount, o.NodeCount));
            Assert.Equal(new float[] { 0, 5, 10, 15 }, o.RowSpaces.Select(s => s.space));
            Assert.Equal((2, 2, 1), (o.MaterialCount, o.getMaterial(5), o.getMaterial(4)));
            Assert.Equal(Color.FromArgb(128, 255, 0, 0), o.randowGen[1].color);
            Assert.Equal(g.BC(), o.BC());
            Assert.Equal((1, 1, 0), o.BC()[1]);
            Assert.Equal((1, 8, "W1"), (o.getWellCount(), o.getWell(0).elementNumber, o.getWell(0).name));
            Assert.Equal(1, o.getMeasureNum());
            Assert.Equal(new PointF(15, 7.5f), o.getMeasurement(0).position);
            Assert.Equal(1f, o.getMeasurement(0).Parameter[0]);
            Directory.Delete(dir, true);
        }
    }
}
