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
    // GeometryGrid and MmocDoc as frmMain drives them: Initialize as frmMain.3.cs:697, then the public members; the actions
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
            // (node ID, kobe, kodc) of each boundary node, as the lines of boundary.dat (frmMain.2.cs:1012-1016)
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

        // openPrj (frmMain.3.cs:697) before openDoc; the per-user Vsaft2 folder is the installer's.
        Grid Open()
        {
            Directory.CreateDirectory(Path.Combine(AppData, "Vsaft2"));
            Grid g = new Grid();
            forms.Add(g.Form);
            return g;
        }

        // File>New: Initialize, createGeometry, Init, changeMenu -> changeStatus(false) -> initGeometry (frmMain.3.cs:285).
        internal Grid NewGrid(int xn = 4, int yn = 3, float xs = 10, float ys = 5)
        {
            Grid g = Open();
            g.createGeometry(xn, yn, xs, ys);
            g.Init();
            g.initGeometry();
            g.Refresh();
            return g;
        }

        // Accept (button8_Click, frmMain.4.cs:896-909): the whole grid is the domain; changeStatus(true) numbers it (frmMain.3.cs:220).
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
            // rowNum/colNum/rowText/colText handlers, frmMain.3.cs:370-422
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
        }

        [Fact]
        public void ElementsAndGridLinesAreAddedAndDeleted()
        {
            Grid g = NewGrid();
            Accept(g);
            g.docStatus = false; // Modify (frmMain.4.cs:927-945): back to editing the domain
            g.initGeometry();
            g.ActStaus = 8;
            g.Click(15, 2.5f);
            Assert.False(g.isElement(1));
            Assert.Equal(11, g.ElementCount);
            g.ActStaus = 1;
            g.Click(15, 2.5f);
            Assert.True(g.isElement(1));
            Assert.Equal(12, g.ElementCount);

            // a row line halfway up row 2, from the left margin
            Answer<lineDia>(f => { Check(f, "percentRadio"); Set(f, "valueText", "50"); });
            g.getLinePro();
            g.ActStaus = 21;
            Point p = g.At(0, 7.5f);
            g.Click(new Point(p.X - 10, p.Y));
            Assert.Equal(new float[] { 0, 5, 7.5f, 10, 15 }, g.RowSpaces.Select(s => s.space));
            Assert.Equal(16, g.ElementCount);
            Assert.Equal(25, g.NodeCount);

            // column 1 split in two, from below the grid
            Answer<lineDia>(f => { Check(f, "partsRadio"); Set(f, "valueText", "2"); });
            g.getLinePro();
            p = g.At(5, 0);
            g.Click(new Point(p.X, p.Y + 10));
            Assert.Equal(new float[] { 0, 5, 10, 20, 30, 40 }, g.ColSpaces.Select(s => s.space));
            Assert.Equal(20, g.ElementCount);
            Assert.Equal(30, g.NodeCount);
            Assert.Equal(18, g.BoundaryNodeCount);

            // and the new line deleted again
            g.ActStaus = 22;
            p = g.At(2.5f, 0);
            g.Click(new Point(p.X, p.Y + 10));
            Assert.Equal(new float[] { 0, 10, 20, 30, 40 }, g.ColSpaces.Select(s => s.space));
            Assert.Equal(4, g.ColumnNumber);
            Accept(g);
            Assert.Equal(16, g.ElementCount);
            Assert.Equal(25, g.NodeCount);
        }

        [Fact]
        public void MaterialsAreCountedColouredZonedAndGivenProperties()
        {
            Grid g = NewGrid();
            Accept(g);
            g.changeMaterialCount(3);
            Assert.Equal(3, g.MaterialCount);
            Assert.Equal(Color.FromArgb(128, 255, 0, 0), g.randowGen[1].color);
            Assert.Equal(Color.FromArgb(128, 0, 255, 0), g.randowGen[2].color);
            g.changeMaterialColor(2, Color.FromArgb(10, 20, 30));
            Assert.Equal(Color.FromArgb(128, 10, 20, 30), g.randowGen[2].color);

            // zone element 6 (column 2, row 2) with material 3
            g.currentMaterial = 3;
            g.ActStaus = 6;
            g.Click(15, 7.5f);
            Assert.Equal(3, g.getMaterial(5));
            Assert.Equal(1, g.getMaterial(4));

            // show Ksx (combo entry 2), then type 5 for element 6 in the property panel
            g.showModiMa(false);
            g.Get<ComboBox>("ModiMatCombo").SelectedIndex = 2;
            Assert.Equal(0, g.selectP);
            g.ActStaus = 23;
            g.Click(15, 7.5f);
            TextBox t = g.Get<TextBox>("proText");
            Assert.Equal("1", t.Text);
            t.Text = "5";
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(t, new object[] { new KeyEventArgs(Keys.Return) });
            Assert.Equal(5f, g.getElementP(6, 0));
            g.getElementPro(6, out float[] pro, out byte idm);
            Assert.Equal(new[] { 5f, 1f, 0.4f }, pro.Take(3));
            Assert.Equal(2, idm);
            Assert.Equal(1f, g.getElementP(5, 0));

            // the legend's levels, by a double click on the legend
            g.Refresh();
            Answer<levelDia>(f => { Set(f, "minText", "0"); Set(f, "maxText", "10"); });
            g.DoubleClickAt(new Point(g.Get<int>("bex") + 5, g.Get<int>("bey") + 5));
            Assert.Equal(0f, g.MyDoc.minNumber);
            Assert.Equal(10f, g.MyDoc.maxNumber, 4);
            Assert.Equal(1f, g.MyDoc.leng, 4);
        }

        [Fact]
        public void BoundaryLineReachesBoundaryDat()
        {
            Grid g = NewGrid();
            Accept(g);
            AddBottomBoundary(g);
            var bc = g.BC();
            Assert.Equal(14, bc.Count);
            Assert.Equal(new[] { (6, 0, 0), (1, 1, 0), (2, 1, 0), (3, 1, 0), (4, 1, 0), (5, 1, 0), (10, 0, 0) }, bc.Take(7));
            Assert.All(bc.Skip(6), b => Assert.Equal((0, 0), (b.Item2, b.Item3)));
            // bc.dat values (frmMain.2.cs:1040): head and solute flux on the line, the caller's values elsewhere
            int nn = 0;
            float h = -1, fl = -1, ct = -1, ctf = -1;
            g.getBoundary(3, ref nn, ref h, ref fl, ref ct, ref ctf, true);
            Assert.Equal((3, 12.5f, 0f, 0f, 0.3f), (nn, h, fl, ct, ctf));
            h = fl = ct = ctf = -1;
            g.getBoundary(8, ref nn, ref h, ref fl, ref ct, ref ctf, true);
            Assert.Equal((20, -1f, -1f, -1f, -1f), (nn, h, fl, ct, ctf));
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
        public void WellIsAddedDefinedOverStressPeriodsAndDeleted()
        {
            Grid g = NewGrid();
            Accept(g);
            AddWell(g, "W1");
            Assert.Equal(1, g.getWellCount());
            Assert.Equal((8, "W1"), (g.getWell(0).elementNumber, g.getWell(0).name));
            Assert.Equal("1", g.Wells.Text);
            g.changestress(3);
            Assert.Equal(3, g.stressnum);
            Assert.Equal(100f, g.getWellDefinition(2, 0).QEnd); // tmax

            g.ActStaus = 38;
            Answer<sourceDia>(f => { Set(f, "text0", "-2.5"); Set(f, "text2", "60"); });
            g.Click(20, 5);
            Assert.Equal((-2.5f, 60f), (g.getWellDefinition(0, 0).QStrength, g.getWellDefinition(0, 0).QEnd));
            Assert.Equal(0f, g.getWellDefinition(1, 0).QStrength);

            g.ActStaus = 13;
            g.Click(20, 5);
            Assert.Equal(0, g.getWellCount());
            Assert.Equal("0", g.Wells.Text);
        }

        [Fact]
        public void HardDataIsAddedReadAndDeleted()
        {
            Grid g = NewGrid();
            Accept(g);
            g.ActStaus = 29;
            g.Click(14, 8); // element 6: the measurement sits at its centre with its properties
            Assert.Equal(1, g.getMeasureNum());
            measurement m = g.getMeasurement(0);
            Assert.Equal(new PointF(15, 7.5f), m.position);
            Assert.Equal(new[] { 1f, 1f, 0.4f, 0.001f }, m.Parameter.Take(4));
            Assert.Equal(new object[] { 15f, 7.5f, 1f }, g.Table.Rows[0].ItemArray.Take(3));
            Assert.Equal("1", g.Measures.Text);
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
        public void EditsAreUndoneAndRedone()
        {
            Grid g = NewGrid();
            Accept(g);
            Assert.False(g.Undo.Enabled);
            g.changeMaterialCount(2);
            g.currentMaterial = 2;
            g.ActStaus = 6;
            g.Click(15, 7.5f);
            Assert.Equal(2, g.getMaterial(5));
            Assert.True(g.Undo.Enabled);

            g.undoGrid();
            Assert.Equal((1, 2), (g.getMaterial(5), g.MaterialCount));
            Assert.True(g.Redo.Enabled);
            g.undoGrid();
            Assert.Equal(1, g.MaterialCount);
            Assert.False(g.Undo.Enabled);

            g.redoGrid();
            g.redoGrid();
            Assert.Equal((2, 2), (g.getMaterial(5), g.MaterialCount));
            Assert.False(g.Redo.Enabled);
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
