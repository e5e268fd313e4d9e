using System;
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
    // The main window's editing jobs as a user drives them from the start: geometry, the triangular mesh, materials,
    // random fields, boundaries and sources. Projects use the default 10 x 10 grid of 10 x 10 cells: element i (0-based)
    // is cell (i % 10, i / 10) from the bottom left; node k lies at x = 10 * ((k - 1) % 11), y = 10 * ((k - 1) / 11).
    public class MainWindowJobsTests : IDisposable
    {
        const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Instance;
        readonly string dir = Path.Combine(Path.GetTempPath(), "mmoc-jobs", Guid.NewGuid().ToString());
        frmMain f;

        public MainWindowJobsTests()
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
        string[] Deck(string file) => File.ReadAllLines(Path.Combine(dir, "p", file))
            .Select(l => string.Join(" ", l.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))).ToArray();
        float[] Pro(int p) => Enumerable.Range(0, 100).Select(i => Grid.MyDoc.getElementPro(i, p)).ToArray();

        void NewAccepted()
        {
            Menu(f, "menuNew");
            Press(f, "Acceptbutton");
        }

        // Material files from RandomDia (Geometry > Material; define fills it, or OK alone), the tolerance the deck needs,
        // then Save As <dir>/p.
        void DefineAndSave(Action<Form> define = null)
        {
            Answer<RandomDia>(define ?? (d => Press(d, "button1")));
            Menu(f, "MenuMatModi");
            C<TextBox>("tolText").Text = "0.001";
            AnswerFile(Path.Combine(dir, "p.vsaft2"));
            Menu(f, "menuSave");
        }

        // Two materials on the Material page, the element at (x, y) zoned to material 2.
        void ZoneTwo(float x, float y)
        {
            Page = 4;
            C<NumericUpDown>("numericZones").Value = 2;
            C<NumericUpDown>("materialNum").Value = 2;
            Press(f, "zoneElebutton");
            Click(x, y);
        }

        // The drawing surface's mouse handling at a pixel, or at model coordinates as GeometryGrid maps them.
        void Mouse(Point p, params string[] events)
        {
            var e = new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0);
            foreach (string m in events) typeof(Control).GetMethod(m, Any).Invoke(Grid, new object[] { e });
        }
        Point At(float x, float y, int dx = 0, int dy = 0)
        {
            float r = Get<float>(Grid, "Oratio");
            return new Point((int)Math.Round(x * r + Get<float>(Grid, "Ox")) + dx, (int)Math.Round(Get<float>(Grid, "Oy") - y * r) + dy);
        }
        void Click(Point p) => Mouse(p, "OnMouseMove", "OnMouseDown", "OnMouseUp");
        void Click(float x, float y) => Click(At(x, y));
        void Drag(float x0, float y0, float x1, float y1)
        {
            Mouse(At(x0, y0), "OnMouseMove", "OnMouseDown");
            Mouse(At(x1, y1), "OnMouseMove", "OnMouseUp");
        }
        void DoubleClick(Point p)
        {
            Click(p);
            typeof(Control).GetMethod("OnDoubleClick", Any).Invoke(Grid, new object[] { EventArgs.Empty });
        }
        // The corners in turn, then the first again: the polygon closes.
        void Polygon(params float[] xy)
        {
            for (int i = 0; i < xy.Length; i += 2) Click(xy[i], xy[i + 1]);
            Click(xy[0], xy[1]);
        }

        // The toolbar: a button's face (ToolBar.ButtonClick), or an entry of its dropdown.
        void Tool(string button) => typeof(ToolBar).GetMethod("OnButtonClick", Any)
            .Invoke(C<ToolBar>("toolBar"), new object[] { new ToolBarButtonClickEventArgs(C<ToolBarButton>(button)) });
        void Drop(string button, int item) => C<ToolBarButton>(button).DropDownMenu.MenuItems[item].PerformClick();

        // Dialog T answered first with a harmless mistake, whose message is kept, then as it should be.
        static void AnswerWrongThenRight<T>(Action<Form> wrong, Action<Form> right, Action<string> said) where T : Form
        {
            Answer<T>(d => { wrong(d); AnswerMessage("OK", s => { said(s); Answer<T>(right); }); });
        }

        // The well-name InputBox.
        static void AnswerName(string name) => Answer<Form>(d => { foreach (Control c in d.Controls) if (c is TextBox) c.Text = name; });

        // The next colour dialog (under Mono a DialogForm owned by the ColorDialog): the colour c, then OK.
        static void AnswerColor(Color c)
        {
            EventHandler h = null;
            h = (s, e) =>
            {
                foreach (Form d in Application.OpenForms.Cast<Form>().ToArray())
                    if (d.Modal && d.GetType().Name == "DialogForm" && Get<object>(d, "owner") is ColorDialog cd)
                    {
                        Application.Idle -= h;
                        Get<Panel>(cd, "selectedColorPanel").BackColor = c;
                        Get<Button>(cd, "okButton").PerformClick();
                        return;
                    }
            };
            Application.Idle += h;
        }

        [Fact]
        public void ElementsLinesUndoAndZoomEditTheGeometry()
        {
            Menu(f, "menuNew");
            GeometryGrid g = Grid;
            Press(f, "Modifybutton");
            Press(f, "addElementButton"); // Element is the radio button checked
            Click(5, 5); Click(15, 5);
            Drop("AddEleButton", 1); // Window: the cells wholly inside x 20..60, y 20..40
            Drag(18, 42, 62, 18);
            Menu(f, "menuPoly");
            Polygon(0, 60, 30, 60, 30, 90, 0, 90);
            Assert.Equal(19, Enumerable.Range(0, 100).Count(g.isElement));
            Drop("CutEleButton", 0);
            Click(25, 25); // element 22
            Menu(f, "menuWinCut");
            Drag(38, 28, 62, 42); // elements 34, 35
            C<RadioButton>("addEButton3").Checked = true;
            Press(f, "delElementButton"); // by polygon: elements 60, 70, 80
            Polygon(0, 60, 10, 60, 10, 90, 0, 90);
            Assert.Equal(new[] { 0, 1, 23, 24, 25, 32, 33, 61, 62, 71, 72, 81, 82 }, Enumerable.Range(0, 100).Where(g.isElement));

            // a row line splits row 1 in two parts (the first answer, one part, is refused); a column line goes
            string said = null;
            AnswerWrongThenRight<lineDia>(d => { Check(d, "partsRadio"); Set(d, "valueText", "1"); }, d => Set(d, "valueText", "2"), s => said = s);
            Menu(f, "menuLinePro");
            Assert.Equal("Wrong data!", said);
            Menu(f, "menuAddLine");
            Click(At(0, 5, -10)); // the margin left of row 1
            Assert.Equal(new float[] { 0, 5, 10, 20 }, g.RowSpaces.Take(4).Select(r => r.space));
            Assert.Equal(15, Enumerable.Range(0, 110).Count(g.isElement));
            Menu(f, "menuCutLine");
            Click(At(55, 0, 0, 10)); // the margin below column 6
            Assert.Equal(new float[] { 0, 10, 20, 30, 40, 50, 70, 80, 90, 100 }, g.ColSpaces.Select(c => c.space));
            Menu(f, "menuItem12"); // Edit > Undo
            Assert.Equal(10, g.ColumnNumber);
            Tool("RedoButton");
            Assert.Equal((9, false), (g.ColumnNumber, C<ToolBarButton>("RedoButton").Enabled));

            Tool("ZoomInButton");
            Assert.Equal(2f, Get<float>(g, "myScale"));
            Menu(f, "menuZoomOut");
            Assert.Equal(1f, Get<float>(g, "myScale"));
            Menu(f, "menuZoomWin"); // a 50 x 50 window fills the panel
            float fill = Math.Min(g.Parent.Width - 4, g.Parent.Height - 4) / (50 * Get<float>(g, "Oratio"));
            Drag(0, 50, 50, 0);
            Assert.Equal(fill, Get<float>(g, "myScale"), 1);
            Click(20, 20); // a click without a drag keeps the scale
            Assert.Equal(fill, Get<float>(g, "myScale"), 1);

            Page = 0;
            Press(f, "button9"); // Next: the mesh of the elements drawn
            Assert.Equal((true, 14, 31, "14"), (g.docStatus, g.ElementCount, g.NodeCount, C<Label>("NEleLabel").Text));
        }

        static float Area(PointF a, PointF b, PointF c) => ((b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X)) / 2;
        float[] Areas()
        {
            PointF[] n = Grid.MyDoc.triNodes.Cast<PointF>().ToArray();
            return Grid.MyDoc.Elements.Take(Grid.ElementCount).Select(e => Area(n[e.Node1 - 1], n[e.Node2 - 1], n[e.Node3 - 1])).ToArray();
        }

        // A new project meshed as an L of triangles: 54 triangles and 40 nodes on the 100 cells, then Next.
        void NewL()
        {
            Menu(f, "menuNew");
            C<RadioButton>("Triradio").Checked = true;
            Press(f, "Modifybutton");
            Press(f, "addElementButton");
            Polygon(0, 0, 60, 0, 60, 30, 30, 30, 30, 60, 0, 60);
            Press(f, "button9");
        }

        [Fact]
        public void TriangularMeshIsDrawnMeshedAndRefined()
        {
            Menu(f, "menuNew");
            C<NumericUpDown>("colNum").Value = C<NumericUpDown>("rowNum").Value = 6; // 36 cells: more triangles than cells
            GeometryGrid g = Grid;
            C<RadioButton>("Triradio").Checked = true;
            Press(f, "Modifybutton"); // a first triangular mesh starts from a polygon
            Assert.Equal((false, true), (C<RadioButton>("addEButton1").Enabled, C<RadioButton>("addEButton3").Checked));
            Press(f, "addElementButton");
            Polygon(0, 0, 60, 0, 60, 30, 30, 30, 30, 60, 0, 60); // an L of area 2700, meshed by zgp
            float[] a = Areas();
            Assert.Equal((54, 40), (g.ElementCount, g.NodeCount));
            Assert.InRange(a.Sum(), 2680, 2720);
            Assert.All(a, x => Assert.True(x > 0));
            PointF first = (PointF)g.MyDoc.triNodes[1];
            Assert.Equal((60, 0), ((int)Math.Round(first.X), (int)Math.Round(first.Y)));

            // refine the triangles at two corners (one picked twice)
            C<RadioButton>("addEButton1").Checked = true;
            Click(2, 1); Click(2, 1); Click(57, 2);
            Press(f, "redefinebutton");
            float[] b = Areas();
            Assert.Equal((62, 46), (g.ElementCount, g.NodeCount));
            Assert.Equal(a.Sum(), b.Sum(), 1);
            Assert.True(b.Min() < a.Min() / 2);

            Press(f, "button9");
            Assert.Equal((true, "62", "28"), (g.docStatus, C<Label>("NEleLabel").Text, C<Label>("NnbLabel").Text));
            // two materials: the triangle at (2, 1) in zone 2, Ksx 5; Save lists the triangles, each with its material's values
            ZoneTwo(2, 1);
            DefineAndSave(d =>
            {
                Get<NumericUpDown>(d, "numMat").Value = 2;
                Get<DataTable>(d, "MaterialTable").Rows[0]["Mean(ln)"] = (float)Math.Log(5);
                Press(d, "button1");
            });
            Assert.Equal(g.MyDoc.Elements.Take(62).Select((e, i) => $"{i + 1} {e.Node1} {e.Node2} {e.Node3}"),
                Deck("element.dat").Select(l => string.Join(" ", l.Split(' ').Take(4))));
            string[] mat = Deck("material.dat");
            Assert.Equal("62", mat[0]);
            string[] ksx = mat.Skip(1).Take(62).Select(l => l.Split(' ')[0]).ToArray();
            Assert.Equal(Enumerable.Range(0, 62).Select(i => g.getMaterial(i) == 2 ? "5" : "1"), ksx);
            Assert.Contains("5", ksx);

            // opened again, the project saves every node of the mesh
            Menu(f, "menuClose");
            AnswerFile(Path.Combine(dir, "p.vsaft2"));
            Menu(f, "menuOpen");
            File.Delete(Path.Combine(dir, "p", "node.dat"));
            Menu(f, "menuSave");
            Assert.Equal(Enumerable.Range(1, 46).Select(i => i.ToString()), Deck("node.dat").Select(l => l.Split(' ')[0]));
        }

        [Fact]
        public void SavedTriangularProjectOpensInANewRunAndSavesTheSameFiles()
        {
            NewL();
            DefineAndSave();
            string[] files = Directory.GetFiles(Path.Combine(dir, "p"), "*.dat").Select(Path.GetFileName).ToArray();
            string[][] first = files.Select(Deck).ToArray();

            Stop(f); // a main window that has made no mesh opens the project with its own outline
            f = Start();
            AnswerFile(Path.Combine(dir, "p.vsaft2"));
            Menu(f, "menuOpen");
            Assert.Equal(("54", "24", true), (C<Label>("NEleLabel").Text, C<Label>("NnbLabel").Text, C<RadioButton>("Triradio").Checked));
            Directory.Delete(Path.Combine(dir, "p"), true);
            Menu(f, "menuSave");
            Assert.Equal(first, files.Select(Deck));
        }

        [Fact]
        public void ClicksOnATriangularMeshActOnTheClickedTriangle()
        {
            NewL(); // corners are nodes 1-6, (60, 10) and (60, 20) nodes 12 and 13
            GeometryGrid g = Grid;
            PointF[] c = g.getCenters().ToArray();
            int k = 40, m = 7; // triangles away from the grid cells of the same numbers

            // a head from corner 2 to node 13, node 12 between: just those three nodes
            Page = 5;
            Press(f, "addboundbutton");
            Click(60, 0); Click(60, 20);
            Answer<bcDia>(d => { Check(d, "headRadio"); Set(d, "flowText", "12.5"); });
            Click(60, 10);

            // hard data at the clicked triangle's centre, then deleted
            Page = 8;
            Press(f, "addMeasureButton");
            Click(c[k].X, c[k].Y);
            Assert.Equal(new object[] { c[k].X, c[k].Y }, C<DataTable>("measureTable").Rows[0].ItemArray.Take(2));
            Press(f, "delMeasureButton");
            Click(c[k].X, c[k].Y);
            Assert.Equal("0", C<Label>("labelMeasure").Text);

            // Ksx of the clicked triangle in the panel and in elementProDia; shown, each triangle has its own colour
            Page = 1;
            Press(f, "OKbutton2"); // the Problem page's Next shows the property selector
            Page = 4;
            Get<ComboBox>(g, "ModiMatCombo").SelectedIndex = 2;
            Answer<MateriaDia>(d => Check(d, "radioButton2"));
            Answer<ProDia>(d => Check(d, "radioButton1"));
            Press(f, "ModifyZoneButton");
            Click(c[k].X, c[k].Y);
            TextBox t = Get<TextBox>(g, "proText");
            t.Text = "5";
            typeof(Control).GetMethod("OnKeyDown", Any).Invoke(t, new object[] { new KeyEventArgs(Keys.Return) });
            Tool("EleProButton");
            Answer<elementProDia>(d => Set(d, "valueText", "3"));
            Click(c[m].X, c[m].Y);
            float[] ksx = Enumerable.Range(0, c.Length).Select(i => g.MyDoc.getElementPro(i, 0)).ToArray();
            Assert.Equal(Enumerable.Range(0, c.Length).Select(i => i == k ? 5f : i == m ? 3f : 0f), ksx);
            g.DrawToBitmap(new Bitmap(g.Width, g.Height), new Rectangle(0, 0, g.Width, g.Height));
            Assert.Equal(3, Enumerable.Range(0, c.Length).Select(i => g.MyDoc.getElementColor(i)).Distinct().Count());

            DefineAndSave();
            Assert.Equal(new[] { 2, 12, 13 }, Deck("bc.dat").Skip(1).Where(l => l.Split(' ')[1] == "12.5")
                .Select(l => int.Parse(l.Split(' ')[0])).OrderBy(i => i));
            Assert.Contains("14 0 0 0 0 90", Deck("boundary.dat")); // on the leftward edge from corner 3 to 4
        }

        [Fact]
        public void InverseRunGivesEachTriangleItsMaterialsPriorMean()
        {
            NewL(); // 54 triangles on 100 cells
            GeometryGrid g = Grid;
            C<RadioButton>("inverseradio").Checked = true;
            ZoneTwo(2, 1);
            DefineAndSave(d =>
            {
                var t = Get<DataTable>(d, "MaterialTable");
                t.Rows[0]["Variance(ln)"] = 0.5f; t.Rows[0]["Estimate"] = true; // Ksx estimated, prior mean e^0.25
                Get<NumericUpDown>(d, "numMat").Value = 2;
                t.Rows[0]["Mean(ln)"] = (float)Math.Log(5);
                Press(d, "button1");
            });
            string[] mat = Deck("material.dat");
            Assert.Equal("54", mat[0]);
            Assert.Equal(Enumerable.Range(0, 54).Select(i => g.getMaterial(i) == 2 ? 5 : Math.Round(Math.Exp(0.25), 4)),
                mat.Skip(1).Take(54).Select(l => Math.Round(double.Parse(l.Split(' ')[0]), 4)));
        }

        [Fact]
        public void TrianglesAreZonedByElementAndByPolygon()
        {
            Menu(f, "menuNew");
            C<RadioButton>("Triradio").Checked = true;
            Press(f, "Acceptbutton"); // the grid's rectangle meshed by zgp
            Press(f, "button9");
            GeometryGrid g = Grid;
            PointF[] n = g.MyDoc.triNodes.Cast<PointF>().ToArray();
            PointF[] c = g.MyDoc.Elements.Take(g.ElementCount).Select(e => new PointF((n[e.Node1 - 1].X + n[e.Node2 - 1].X
                + n[e.Node3 - 1].X) / 3, (n[e.Node1 - 1].Y + n[e.Node2 - 1].Y + n[e.Node3 - 1].Y) / 3)).ToArray();
            int k = c.Length - 5; // a triangle past the cells' numbers
            Page = 4;
            C<NumericUpDown>("numericZones").Value = 3;
            C<NumericUpDown>("materialNum").Value = 2;
            Press(f, "zoneElebutton");
            Click(c[k].X, c[k].Y);
            Assert.Equal(new[] { k }, Enumerable.Range(0, c.Length).Where(i => g.getMaterial(i) == 2));
            Answer<RandomDia>(d => Press(d, "button1"));
            Menu(f, "MenuMatModi"); // the zoning has its fields
            Assert.False(g.isZoneChanged);

            // by polygon: material 3 to each triangle with its centre in the square, and Save will ask for fields again
            C<NumericUpDown>("materialNum").Value = 3;
            Press(f, "zoneWinbutton");
            Polygon(50, 50, 90, 50, 90, 90, 50, 90);
            Assert.True(g.isZoneChanged);
            Assert.Equal(Enumerable.Range(0, c.Length).Select(i => c[i].X > 50 && c[i].X < 90 && c[i].Y > 50 && c[i].Y < 90 ? 3
                : i == k ? 2 : 1), Enumerable.Range(0, c.Length).Select(i => g.getMaterial(i)));
        }

        [Fact]
        public void MaterialsAreCountedColouredZonedAndGivenProperties()
        {
            NewAccepted();
            C<ComboBox>("comboBox1").SelectedIndex = 3; // transport: the dispersivities follow the model slot
            Press(f, "OKbutton2"); // the Problem page's Next shows the property selector
            Page = 4;
            GeometryGrid g = Grid;
            C<NumericUpDown>("numericZones").Value = 6;
            C<NumericUpDown>("numericZones").Value = 3; // every material past the third goes
            C<NumericUpDown>("materialNum").Value = 2;
            Assert.Equal((3, 2, Color.FromArgb(128, 255, 0, 0)), (g.MaterialCount, g.currentMaterial, C<Button>("colorButton").BackColor));
            AnswerColor(Color.FromArgb(10, 20, 30));
            Press(f, "colorButton");
            Assert.Equal(Color.FromArgb(128, 10, 20, 30), g.randowGen[1].color);
            Assert.Equal(g.randowGen[1].color, C<Button>("colorButton").BackColor);

            Press(f, "zoneElebutton");
            Click(15, 15); // element 11
            C<NumericUpDown>("materialNum").Value = 3;
            Drop("ZoneButton", 1); // by polygon: elements 55-57, 65-67, 75-77
            Polygon(50, 50, 80, 50, 80, 80, 50, 80);
            int[] zone = { 55, 56, 57, 65, 66, 67, 75, 76, 77 };
            Assert.Equal(new[] { 11 }.Concat(zone), Enumerable.Range(0, 100).Where(i => g.getMaterial(i) != 1));
            Assert.Equal(3, g.getMaterial(66));
            C<NumericUpDown>("materialNum").Value = 2;
            Press(f, "button10"); // delete material 2: its element falls back to 1, material 3 becomes 2
            Assert.Equal((2, 2m, 1m), (g.MaterialCount, C<NumericUpDown>("numericZones").Value, C<NumericUpDown>("materialNum").Value));
            Assert.Equal(zone, Enumerable.Range(0, 100).Where(i => g.getMaterial(i) != 1));
            Assert.Equal(2, g.getMaterial(66));

            // Ksx per element in the panel, by polygon (a negative value is refused once), and in elementProDia
            Get<ComboBox>(g, "ModiMatCombo").SelectedIndex = 2; // First principal conductivity
            Answer<MateriaDia>(d => Check(d, "radioButton2"));
            Answer<ProDia>(d => Check(d, "radioButton1"));
            Press(f, "ModifyZoneButton");
            Click(15, 15);
            TextBox t = Get<TextBox>(g, "proText");
            Assert.Equal(("Ksx", "1"), (Get<Label>(g, "proLabel").Text, t.Text));
            t.Text = "5";
            typeof(Control).GetMethod("OnKeyDown", Any).Invoke(t, new object[] { new KeyEventArgs(Keys.Return) });
            string said = null;
            Answer<MateriaDia>(d => Check(d, "radioButton2"));
            Answer<ProDia>(d => Check(d, "radioButton2"));
            Press(f, "ModifyZoneButton");
            AnswerWrongThenRight<inputDia>(d => Set(d, "valueText", "-1"), d => Set(d, "valueText", "7"), s => said = s);
            Polygon(0, 50, 30, 50, 30, 80, 0, 80);
            Assert.Equal("Wrong data!", said);
            Tool("EleProButton");
            Answer<elementProDia>(d => { said = d.Controls.Find("label1", true)[0].Text + d.Controls.Find("valueText", true)[0].Text; Set(d, "valueText", "9"); });
            Click(95, 95);
            Assert.Equal("First principal conductivity:1", said);
            float[] k = Pro(0);
            Assert.Equal((5f, 9f), (k[11], k[99]));
            Assert.Equal(new[] { 11, 50, 51, 52, 60, 61, 62, 70, 71, 72, 99 }, Enumerable.Range(0, 100).Where(i => k[i] != 1));
            Assert.All(new[] { 50, 61, 72 }, i => Assert.Equal(7f, k[i]));
            Assert.Equal(1f, Pro(1)[11]);
            // Dl (after the model slot) by polygon, then in the panel: its value, colour, and Dt untouched
            Get<ComboBox>(g, "ModiMatCombo").SelectedIndex = 15;
            Answer<MateriaDia>(d => Check(d, "radioButton2"));
            Answer<ProDia>(d => Check(d, "radioButton2"));
            Press(f, "ModifyZoneButton");
            Answer<inputDia>(d => Set(d, "valueText", "3"));
            Polygon(0, 0, 30, 0, 30, 30, 0, 30);
            Answer<MateriaDia>(d => Check(d, "radioButton2"));
            Answer<ProDia>(d => Check(d, "radioButton1"));
            Press(f, "ModifyZoneButton");
            Click(15, 15);
            Assert.Equal(("Dl", "3"), (Get<Label>(g, "proLabel").Text, t.Text));
            t.Text = "4";
            typeof(Control).GetMethod("OnKeyDown", Any).Invoke(t, new object[] { new KeyEventArgs(Keys.Return) });
            Assert.Equal((3f, 4f, 0f), (Pro(12)[0], Pro(12)[11], Pro(13).Max()));
            Assert.NotEqual(g.MyDoc.getElementColor(99), g.MyDoc.getElementColor(11));

            // the legend's levels by a double click on it, the axis label step by one under the column numbers
            g.Refresh();
            Answer<levelDia>(d => { Set(d, "minText", "0"); Set(d, "maxText", "10"); });
            DoubleClick(new Point(Get<int>(g, "bex") + 5, Get<int>(g, "bey") + 5));
            Assert.Equal((0f, 10f, 1f), (g.MyDoc.minNumber, g.MyDoc.maxNumber, g.MyDoc.leng));
            Page = 0; // leaves the property mode
            Answer<intervalDia>(d => Set(d, "valueText", "2"));
            DoubleClick(At(50, 0, 0, 5));
            Assert.Equal(2, Get<int>(g, "XStep"));
        }

        [Fact]
        public void RandomFieldsAndImportedMaterialsReachTheElements()
        {
            NewAccepted();
            C<RadioButton>("inverseradio").Checked = true; // Define is for inverse runs
            Page = 4;
            object hard = null;
            Answer<RandomDia>(d =>
            {
                Check(d, "HeteButton");
                var t = Get<DataTable>(d, "MaterialTable");
                t.Rows[0]["Mean(ln)"] = (float)Math.Log(2); t.Rows[0]["Variance(ln)"] = 0.5f; // Ksx random
                t.Rows[2]["Mean(ln)"] = (float)Math.Log(0.35); t.Rows[2]["Variance(ln)"] = 0f; // n fixed
                Press(d, "hardDataButton");
                HardData h = Application.OpenForms.OfType<HardData>().Single();
                hard = Get<DataGridView>(h, "dataGridView").DataSource;
                h.Close();
                Press(d, "button1"); // rfft2d writes mat0_001
            });
            Press(f, "DefButton");
            Assert.Same(C<DataTable>("measureTable"), hard);
            string[] mat = File.ReadAllLines(Path.Combine(AppData, "Vsaft2", "mat0_001"));
            Assert.Equal(401, mat.Length); // four blocks of 100 cells and the tracer line
            Assert.Equal(mat.Take(100).Select(l => float.Parse(l.Split(' ')[0])), Pro(0));
            Assert.True(Pro(0).Distinct().Count() > 50);
            Assert.All(Pro(2), n => Assert.Equal(0.35f, n));

            // Import: a file of another model is declined at the warning, then this model's file is taken
            string file = Path.Combine(dir, "mat.dat");
            Func<int, string[]> lines = n => new[] { n.ToString() }.Concat(Enumerable.Range(0, n).Select(i => (i + 1) + " 2 0.3 0.001"))
                .Concat(Enumerable.Range(0, n).Select(i => "0.1 0 0.1 0 " + (1 + i % 4))).Concat(Enumerable.Range(0, 2 * n).Select(i => "0.5 0.1 0.4 0.05")).ToArray();
            File.WriteAllLines(file, lines(99));
            string said = null;
            AnswerMessage("No", s => said = s);
            AnswerFile(file);
            Press(f, "ImportButton");
            Assert.Equal("Number of elements doesn't match your model.  \n Do you want to proceed?", said);
            Assert.Equal(float.Parse(mat[0].Split(' ')[0]), Pro(0)[0]);
            file = Path.Combine(dir, "mat100.dat");
            File.WriteAllLines(file, lines(100));
            AnswerFile(file);
            Press(f, "ImportButton");
            Assert.Equal(Enumerable.Range(1, 100).Select(i => (float)i), Pro(0));
            Assert.Equal((0.3f, 0.1f, 0.05f), (Pro(2)[7], Pro(4)[7], Pro(15)[7]));
            Assert.Equal(new byte[] { 1, 2, 3, 4, 1 }, Enumerable.Range(0, 5).Select(i => Grid.MyDoc.getidm(i)));
            Assert.True(C<Button>("DefButton").Enabled);
            // taken at the warning: a file of more elements gives each its own line of every block; one of fewer, those it has
            foreach (int n in new[] { 101, 99 })
            {
                File.WriteAllLines(file, lines(n));
                said = null;
                EventHandler failed = null;
                AnswerMessage("Yes", s => failed = AnswerMessage("OK", t => said = t));
                AnswerFile(file);
                Press(f, "ImportButton");
                Application.Idle -= failed;
                Assert.Null(said);
                Assert.Equal((99f, 0.05f, (byte)3), (Pro(0)[98], Pro(15)[98], Grid.MyDoc.getidm(98)));
                Assert.Equal(n > 100 ? 100f : 0f, Pro(0)[99]);
            }
            Page = 1;
            C<ComboBox>("comboBox1").SelectedIndex = 2; // the tracer problem of an inverse run gets a Dnapl content per element
            Press(f, "OKbutton2");
            Assert.Equal(100, Get<System.Collections.ArrayList>(Grid.trace, "Dnapl").Count);
        }

        [Fact]
        public void BoundariesAreAddedEditedDeletedAndSaved()
        {
            NewAccepted();
            Page = 5;
            string said = null;
            Press(f, "addboundbutton"); // bottom edge, nodes 1 to 11, then node 6 for the side; an empty head is refused once
            Click(0, 0); Click(100, 0);
            AnswerWrongThenRight<bcDia>(d => Set(d, "flowText", ""), d => { Check(d, "headRadio"); Set(d, "flowText", "12.5"); Set(d, "soluteText", "0.3"); }, s => said = s);
            Click(50, 0);
            Assert.Equal(("Wrong data!", "40"), (said, C<Label>("NnbLabel").Text));
            Tool("BoundButton"); // top edge, nodes 111 to 121: a flux with a concentration
            Answer<bcDia>(d => { Check(d, "fluxRadio"); Set(d, "flowText", "-0.5"); Check(d, "concRadio"); Set(d, "soluteText", "1"); });
            Click(0, 100); Click(100, 100);
            Press(f, "editboundbutton");
            Answer<bcDia>(d => Set(d, "flowText", "15"));
            Click(30, 0);
            Assert.Equal(2, Grid.MyDoc.boundCount);
            DefineAndSave();

            // boundary.dat: node, kobe (1 head), kodc (1 concentration), 0, 0, direction; bc.dat: node, head, flux, conc., solute flux
            string[] bnd = Deck("boundary.dat"), bc = Deck("bc.dat");
            Assert.Equal(("40", "40"), (bnd[0], bc[0]));
            Assert.Equal(new[] { "12 0 0 0 0 180", "1 1 0 0 0 225", "2 1 0 0 0 270" }, bnd.Skip(1).Take(3));
            Assert.Equal(new[] { "11 1 0 0 0 315", "22 0 0 0 0 0" }, bnd.Skip(12).Take(2));
            Assert.Equal(new[] { "121 0 1 0 0 45", "120 0 1 0 0 90" }, bnd.Skip(22).Take(2));
            Assert.Equal(new[] { "12 0 0 0 0", "1 15 0 0 0.3" }, bc.Skip(1).Take(2));
            Assert.Equal(new[] { "11 15 0 0 0.3", "22 0 0 0 0" }, bc.Skip(12).Take(2));
            Assert.Equal(new[] { "121 0 -0.5 1 0", "111 0 -0.5 1 0", "100 0 0 0 0" }, new[] { bc[22], bc[32], bc[33] });

            Menu(f, "menuBoundCut"); // the top line goes; Save again writes the project as it is
            Click(50, 100);
            Menu(f, "menuSave");
            Assert.Equal(1, Grid.MyDoc.boundCount);
            Assert.Equal(new[] { "121 0 0 0 0 45", "111 0 0 0 0 135" }, new[] { Deck("boundary.dat")[22], Deck("boundary.dat")[32] });
            Assert.Equal(new[] { "121 0 0 0 0", "1 15 0 0 0.3" }, new[] { Deck("bc.dat")[22], Deck("bc.dat")[2] });
        }

        [Fact]
        public void SourcesAreAddedEditedRenamedDeletedAndSaved()
        {
            NewAccepted();
            C<ComboBox>("comboBox1").SelectedIndex = 1; // transient flow: a source has a time window
            Page = 6;
            Press(f, "addSourcebutton");
            AnswerName("W1");
            Click(20, 30); // node 36
            Tool("SourceButton");
            AnswerName("W2");
            Click(50, 50); // node 61
            Menu(f, "menuSourceAdd");
            AnswerName("W3");
            Click(80, 10); // node 20
            Assert.Equal("3", C<Label>("Nsourcelabel").Text);

            string said = null;
            Press(f, "editSourcebutton"); // an empty strength is refused once
            AnswerWrongThenRight<sourceDia>(d => Set(d, "text0", ""), d => { Set(d, "text0", "-2.5"); Set(d, "text1", "10"); Set(d, "text2", "60"); }, s => said = s);
            Click(20, 30);
            Assert.Equal("Wrong data!", said);
            Drop("SourceButton", 2); // Edit
            Answer<sourceDia>(d => Set(d, "text0", "4"));
            Click(80, 10);
            Menu(f, "menuSourceRename");
            Answer<Form>(d => { foreach (Control c in d.Controls) if (c is TextBox) { said = c.Text; c.Text = "P1"; } });
            Click(20, 30);
            Assert.Equal("W1", said);
            Press(f, "deleteSourcebutton");
            Click(50, 50);
            C<NumericUpDown>("totalStressnum").Value = 3;
            Assert.Equal(("2", 3), (C<Label>("Nsourcelabel").Text, Grid.stressnum));
            DefineAndSave();

            Assert.Equal(new[] { "2", "36 P1", "20 W3" }, Deck("wells.dat"));
            // periods, no pulse; per period the sources with a strength: node, Q, C, Q start, Q end, C start, C end, name
            Assert.Equal(new[] { "3", "0", "2", "36 -2.5 0 10 60 0 100 P1", "20 4 0 0 100 0 100 W3", "0", "0" }, Deck("sources.dat"));
        }

        [Fact]
        public void SaveGivesANewZoningItsFieldsFirst()
        {
            NewAccepted(); // Accept zones the grid; no material dialog has run
            C<TextBox>("tolText").Text = "0.001";
            bool asked = false;
            Answer<RandomDia>(d => { asked = true; Press(d, "button1"); });
            AnswerFile(Path.Combine(dir, "p.vsaft2"));
            Menu(f, "menuSave");
            Assert.True(asked);
            Assert.True(File.Exists(Path.Combine(dir, "p.vsaft2")));
        }

        [Fact]
        public void SaveWritesTheImportedMaterials()
        {
            NewAccepted();
            DefineAndSave();
            string file = Path.Combine(dir, "mat.dat");
            File.WriteAllLines(file, new[] { "100" }.Concat(Enumerable.Range(1, 100).Select(i => i + " 2 0.3 0.001"))
                .Concat(Enumerable.Repeat("0.1 0 0.1 0 1", 100)).Concat(Enumerable.Repeat("0.5 0.1 0.4 0.05", 200)));
            Page = 4;
            AnswerFile(file);
            Press(f, "ImportButton");
            Menu(f, "menuSave");
            Assert.Equal(Enumerable.Range(1, 100).Select(i => i + " 2 0.3 0.001"), Deck("material.dat").Skip(1).Take(100));
            Assert.Equal(Enumerable.Range(1, 100).Select(i => (float)i), Pro(0)); // the grid keeps them
            Assert.False(C<Button>("DefButton").Enabled); // a forward run's fields are the imported ones

            // Close leaves no import behind: the next project's zoning gets its fields, and Define is there
            Menu(f, "menuClose");
            NewAccepted();
            Check(f, "inverseradio"); Check(f, "forwardradio"); // and back to Forward: with no import Define stays
            bool asked = false;
            Answer<RandomDia>(d => { asked = true; Press(d, "button1"); });
            C<TextBox>("tolText").Text = "0.001";
            AnswerFile(Path.Combine(dir, "q.vsaft2"));
            Menu(f, "menuSave");
            Assert.True(asked && C<Button>("DefButton").Enabled);
        }

        [Fact]
        public void KPlotHoldsEachElementsOwnK()
        {
            foreach (string v in new[] { "KrigTmp.dat", "ResidualVariance.dat" }) File.Delete(Path.Combine(AppData, "Vsaft2", v));
            NewAccepted();
            ZoneTwo(5, 5); // element 0 in zone 2, Ksx log-normal about 5; zone 1 keeps Ksx 1
            DefineAndSave(d =>
            {
                CheckBox cm = (CheckBox)d.Controls.Find("krigingCheckBox", true)[0]; // Conditional Mean, no hard data
                cm.Checked = true;
                Get<NumericUpDown>(d, "numMat").Value = 2;
                cm.Checked = true;
                Check(d, "HeteButton");
                var t = Get<DataTable>(d, "MaterialTable");
                t.Rows[0]["Mean(ln)"] = (float)Math.Log(5); t.Rows[0]["Variance(ln)"] = 0.5f;
                Get<ComboBox>(d, "comboModel").SelectedIndex = 1; // zone 2's model
                Press(d, "button1");
                AnswerMessage("OK");
            });
            Assert.Equal(new[] { "1", "0" }, Deck("CM_material.dat").Skip(101).Take(2).Select(l => l.Split(' ')[4])); // each zone's own
            string[] k = Deck("CM_k_plot.dat").Skip(2).Select(l => l.Split(' ')[2]).ToArray();
            Assert.Equal(Deck("CM_material.dat").Skip(1).Take(100).Select(l => l.Split(' ')[0]), k);
            Assert.NotEqual(k[0], k[1]);
            // the bounds bracket each element's own K by the prior ln variance
            double[] lo = Deck("CM_Lbnd.dat").Skip(2).Select(l => double.Parse(l.Split(' ')[2])).ToArray();
            double[] hi = Deck("CM_Ubnd.dat").Skip(2).Select(l => double.Parse(l.Split(' ')[2])).ToArray();
            Assert.All(Enumerable.Range(0, 100), i => Assert.Equal(Math.Exp(Math.Sqrt(0.5)), hi[i] / float.Parse(k[i]), 4));
            Assert.All(Enumerable.Range(0, 100), i => Assert.Equal(Math.Exp(-Math.Sqrt(0.5)), lo[i] / float.Parse(k[i]), 4));
        }
    }
}
