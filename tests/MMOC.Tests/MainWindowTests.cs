/*
 * Drives frmMain through its own menu items and buttons, and through reflection-invoked key and
 * toolbar events. It then checks the controls, the deck files written under each project's folder,
 * and the registry keys for recent files and the toolbar. Every Answer, AnswerMessage or
 * AnswerFile call comes before the action that raises its dialog. The constructor clears the
 * recent-file list before starting the program, and Dispose stops it before deleting the folder.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;
using static MMOC.Tests.Ui;

namespace MMOC.Tests
{
    // The main window as a user drives it: menu items, page buttons and controls of frmMain, its dialogs answered from
    // Application.Idle. Each test starts the program with no recent files and keeps its projects in a folder of its own.
    public class MainWindowTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so a GUID per instance keeps tests from
        /// sharing project files.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "mmoc-main", Guid.NewGuid().ToString());
        frmMain f;

        public MainWindowTests()
        {
            Directory.CreateDirectory(dir);
            // The false argument lets a missing key pass silently, and the recent-file assertions
            // count on starting from an empty list.
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\MMOC\FileMRUList", false);
            f = Start();
        }

        public void Dispose()
        {
            Stop(f);
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Looks up a member of frmMain by name with Get; the shorthands below build on it.
        /// </summary>
        T C<T>(string name) => Get<T>(f, name);
        GeometryGrid Grid => C<GeometryGrid>("MyGrid");
        int Page => C<TabControl>("tabControl").SelectedIndex;
        /// <summary>
        /// A project saved as dir/p.vsaft2 writes its deck files into dir/p, as the assertions on a
        /// and b show.
        /// </summary>
        string[] Deck(string prj, string file) => File.ReadAllLines(Path.Combine(dir, prj, file));
        /// <summary>
        /// The values File1, File2 and so on list recent projects newest first, stored without the
        /// .vsaft2 extension.
        /// </summary>
        static string Mru(int i) => (string)Registry.CurrentUser.OpenSubKey(@"Software\MMOC\FileMRUList").GetValue("File" + i);
        /// <summary>
        /// Texts of the File menu items. The recent entries begin at index 7 and are followed by a
        /// separator and Exit.
        /// </summary>
        string[] FileMenu => C<MenuItem>("menuItem1").MenuItems.Cast<MenuItem>().Select(m => m.Text).ToArray();

        // File > New with the default 10 x 10 grid, then the whole grid accepted as the domain.
        void NewAccepted()
        {
            Menu(f, "menuNew");
            Press(f, "Acceptbutton");
        }

        // Geometry > Material: RandomDia's OK writes the material files (mat<k>_001) that the input deck reads.
        void DefineMaterials()
        {
            Answer<RandomDia>(d => Press(d, "button1"));
            Menu(f, "MenuMatModi");
        }

        [Fact]
        public void StartShowsTheMainWindowWithNoProject()
        {
            Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), x => x is frmSplash);
            Assert.True(f.Visible && C<ToolBar>("toolBar").Visible);
            Assert.False(C<MenuItem>("menuSave").Enabled);
            Assert.False(C<TabControl>("tabControl").Visible || C<Panel>("gridPanel").Visible); // until a project is open

            // a profile without AppliedDPI starts as at the standard 96 DPI
            Stop(f);
            // frmMain is built directly, without Start, only to read the font size it picks once
            // the value is gone.
            Registry.CurrentUser.OpenSubKey(@"Control Panel\Desktop\WindowMetrics", true).DeleteValue("AppliedDPI");
            f = new frmMain();
            Assert.Equal(9f, C<TabControl>("tabControl").Font.Size);
        }

        [Fact]
        public void NewProjectIsSizedSpacedAcceptedAndGoesNext()
        {
            Menu(f, "menuNew");
            Assert.True(C<TabControl>("tabControl").Visible && C<Panel>("gridPanel").Visible);
            // Four columns of the default spacing 10 give the column boundaries 0 to 40, and the
            // row spacing typed below gives 0, 5, 10, 15 for three rows.
            C<NumericUpDown>("colNum").Value = 4;
            C<NumericUpDown>("rowNum").Value = 3;
            TextBox rows = C<TextBox>("rowText");
            rows.Text = "5";
            // OnKeyPress is protected, so it is invoked through reflection. The Enter character
            // applies the typed spacing.
            typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(rows, new object[] { new KeyPressEventArgs('\r') });
            Assert.Equal(new float[] { 0, 10, 20, 30, 40 }, Grid.ColSpaces.Select(s => s.space));
            Assert.Equal(new float[] { 0, 5, 10, 15 }, Grid.RowSpaces.Select(s => s.space));
            string said = null; // a spacing that is no number is said to be wrong and changes nothing
            rows.Text = "1-2";
            AnswerMessage("OK", s => said = s);
            typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(rows, new object[] { new KeyPressEventArgs('\r') });
            Assert.Equal("Wrong data!", said);
            Assert.Equal(new float[] { 0, 5, 10, 15 }, Grid.RowSpaces.Select(s => s.space));
            rows.Text = "5";

            // one column and one row widened in SpaceDia
            Answer<SpaceDia>(d => { Get<DataGridView>(d, "spaceGrid").Rows[1].Cells[0].Value = "20"; Press(d, "OKbutton"); });
            Press(f, "colSpaceButton");
            Answer<SpaceDia>(d => { Get<DataGridView>(d, "spaceGrid").Rows[2].Cells[0].Value = "10"; Press(d, "OKbutton"); });
            Press(f, "rowSpaceButton");
            Assert.Equal(new float[] { 0, 10, 30, 40, 50 }, Grid.ColSpaces.Select(s => s.space));
            Assert.Equal(new float[] { 0, 5, 10, 20 }, Grid.RowSpaces.Select(s => s.space));

            Press(f, "Acceptbutton");
            Assert.True(Grid.docStatus);
            // The grid has 4 × 3 = 12 elements and 5 × 4 = 20 nodes, and 2 × (5 + 4) - 4 = 14 of
            // those nodes lie on the edge.
            Assert.Equal(("12", "20", "14"), (C<Label>("NEleLabel").Text, C<Label>("NNodeLabel").Text, C<Label>("NnbLabel").Text));
            Assert.Equal(1, Page);
            // Accepting fixes the grid: the sizing controls are turned off, the boundary and
            // modify tools are turned on, and the window moves to page 1.
            Assert.False(C<Button>("Acceptbutton").Enabled || C<NumericUpDown>("rowNum").Enabled || C<MenuItem>("menuItem15").Enabled);
            Assert.True(C<MenuItem>("menuItem25").Enabled && C<ToolBarButton>("BoundButton").Enabled && C<Button>("Modifybutton").Enabled);
            Assert.Equal(20m, C<NumericUpDown>("initMaxNum").Value);
            object act = Get<object>(Grid, "Editsta"); // No at the geometry warning: the mesh stays and no line mode starts
            foreach (string m in new[] { "menuAddLine", "menuCutLine" })
            {
                AnswerMessage("No");
                Menu(f, m);
                Assert.Equal((true, act), (Grid.docStatus, Get<object>(Grid, "Editsta")));
            }
            Press(f, "button1"); // Back
            Assert.Equal(0, Page);
            Press(f, "button9"); // Next
            Assert.Equal(1, Page);
        }

        [Fact]
        public void SettingsPagesReachTheInputDeckAndTheDocument()
        {
            NewAccepted();
            // problem page
            C<TextBox>("titleText").Text = "Test run";
            C<CheckBox>("Restart").Checked = true;
            // Restart prefixes the title with REST and locks the box, so the saved title keeps the
            // prefix.
            Assert.Equal("RESTTest run", C<TextBox>("titleText").Text);
            Assert.False(C<TextBox>("titleText").Enabled);
            C<ComboBox>("comboBox1").SelectedIndex = 3;
            C<ComboBox>("flowTypeCombo").SelectedIndex = 2;
            C<RadioButton>("headCodeButton2").Checked = true;
            Assert.Equal("Total Head", C<ComboBox>("initCombo").Items[0]);
            C<RadioButton>("inverseradio").Checked = true;
            C<CheckBox>("OutputCheck").Checked = false;
            C<CheckBox>("PulseCheck").Checked = true;
            Press(f, "OKbutton2");
            Assert.Equal(2, Page);
            // simulation page
            C<RadioButton>("schmeButton1").Checked = true;
            C<ComboBox>("schemeCombo").SelectedIndex = 1;
            C<RadioButton>("conductButton2").Checked = true;
            C<NumericUpDown>("nonLinearNum").Value = 50;
            foreach (var (box, text) in new[] { ("tolText", "0.002"), ("parttext", "0.5"), ("ak1Text", "1"), ("ak2Text", "2"), ("ak3Text", "3"), ("vlamdaText", "0.1") })
                C<TextBox>(box).Text = text;
            Press(f, "OKbutton3"); // transient: the time page
            Assert.Equal(3, Page);
            foreach (var (box, text) in new[] { ("dtText", "0.1"), ("dtmaxText", "2"), ("dtmulText", "1.5"), ("tmaxText", "50"), ("maxredText", "4") })
                C<TextBox>(box).Text = text;
            C<ComboBox>("dtCombo").SelectedIndex = 2;
            C<NumericUpDown>("timkodNum").Value = 2;
            DataGridView times = C<DataGridView>("outputTimeDataGridView");
            times.Rows[0].Cells[0].Value = 10f;
            times.Rows[1].Cells[0].Value = 20f;
            Press(f, "OKbutton6");
            Assert.Equal(4, Page);
            Press(f, "button6"); // Back from the material page
            Assert.Equal(3, Page);
            // inverse criteria, reached by its tab
            C<TabControl>("tabControl").SelectedIndex = 7;
            C<ComboBox>("solvercomboBox").SelectedIndex = 0;
            foreach (var (box, text) in new[] { ("ctoltext", "0.1"), ("atoltext", "0.02"), ("textkStab", "5"), ("texthStab", "6"), ("textDynStab", "7") })
                C<TextBox>(box).Text = text;
            C<RadioButton>("radioButton2").Checked = true;
            C<NumericUpDown>("iternum").Value = 300;
            C<NumericUpDown>("loopnum").Value = 3;
            C<TabControl>("tabControl").SelectedIndex = 8;
            Press(f, "button3"); // Back from the observation page: inverse runs have the criteria page
            Assert.Equal(7, Page);

            DefineMaterials();
            // Saving an unnamed project asks for a file name, which AnswerFile supplies.
            AnswerFile(Path.Combine(dir, "p.vsaft2"));
            Menu(f, "menuSave");
            Assert.True(File.Exists(Path.Combine(dir, "p.vsaft2")));
            // The fourth line, 4, is comboBox1's index 3 plus one, just as index 1 gives 2 in the
            // exit test below.
            Assert.Equal(new[] { "RESTTest run", "0", "           0", "4", "2", "1" }, Deck("p", "problem.dat"));
            Assert.Equal("           1", Deck("p", "sources.dat")[1]); // pulse
            Assert.Equal(new[] { "1", "1", "0", "50", "1.0", "1.0", "0.002" }, Deck("p", "simulation.dat").Take(7));
            // The two output times follow the other values as right-aligned ten-character fields.
            Assert.Equal(new[] { "0.1", "2", "1.5", "50", "4", "-2", "        10", "        20" }, Deck("p", "time.dat"));
            Assert.Equal(new[] { "1", "1", "0", "300", "0.1", "0.02", "2", "3", "5", "6", "7" }, Deck("p", "sle.con").Skip(4));
            // Skips one line and then 4 × 100 more, where 100 is the element count of the default
            // 10 x 10 grid, to reach the simulation page's five values.
            Assert.Equal(new[] { "0.5", "1", "2", "3", "0.1" }, Deck("p", "material.dat").Skip(1 + 4 * 100));

            // the document holds them: closed and opened again, the pages show them
            Menu(f, "menuClose");
            // Close hides the pages, so the values checked after Open come from the reopened
            // document.
            Assert.False(C<TabControl>("tabControl").Visible);
            AnswerFile(Path.Combine(dir, "p.vsaft2"));
            Menu(f, "menuOpen");
            Assert.Equal(("RESTTest run", 3, 2, true, true), (C<TextBox>("titleText").Text, C<ComboBox>("comboBox1").SelectedIndex,
                C<ComboBox>("flowTypeCombo").SelectedIndex, C<RadioButton>("headCodeButton2").Checked, C<RadioButton>("inverseradio").Checked));
            Assert.Equal((false, true, true, 1, true, 50m), (C<CheckBox>("OutputCheck").Checked, C<CheckBox>("PulseCheck").Checked,
                C<RadioButton>("schmeButton1").Checked, C<ComboBox>("schemeCombo").SelectedIndex, C<RadioButton>("conductButton2").Checked,
                C<NumericUpDown>("nonLinearNum").Value));
            Assert.Equal(new[] { "0.002", "0.5", "0.1", "2", "1.5", "50", "4", "0.1", "7" }, new[] { "tolText", "parttext", "dtText",
                "dtmaxText", "dtmulText", "tmaxText", "maxredText", "ctoltext", "textDynStab" }.Select(b => C<TextBox>(b).Text));
            Assert.Equal((2, 2m, 0, true, 300m, 3m), (C<ComboBox>("dtCombo").SelectedIndex, C<NumericUpDown>("timkodNum").Value,
                C<ComboBox>("solvercomboBox").SelectedIndex, C<RadioButton>("radioButton2").Checked, C<NumericUpDown>("iternum").Value,
                C<NumericUpDown>("loopnum").Value));
            // The output times come back as float values in timeLevelTable.
            Assert.Equal(new object[] { 10f, 20f }, C<DataTable>("timeLevelTable").Rows.Cast<DataRow>().Select(r => r[0]));
        }

        [Fact]
        public void OpenedFlowProjectIsDrawn()
        {
            // a project saved before its mesh was made (one from elsewhere) opens with its own settings, unchanged
            Menu(f, "menuNew");
            Check(f, "inverseradio");
            // saveDoc is called directly so the document is written before any mesh exists, a
            // state in which menuSave refuses to save.
            Grid.saveDoc(Path.Combine(dir, "n"));
            AnswerMessage("No"); // this new project's changes
            AnswerFile(Path.Combine(dir, "n.vsaft2"));
            Menu(f, "menuOpen");
            // The opened project keeps the inverse option and starts with no unsaved changes.
            Assert.Equal((true, false), (C<RadioButton>("inverseradio").Checked, C<bool>("isDirty")));

            NewAccepted();
            C<NumericUpDown>("numericZones").Value = 3; // opening draws the zones before the grid is sized
            C<TextBox>("tolText").Text = "0.001";
            DefineMaterials();
            AnswerFile(Path.Combine(dir, "p.vsaft2"));
            Menu(f, "menuSave");
            Stop(f);
            f = Start(); // Open as the first job of a new start
            AnswerFile(Path.Combine(dir, "p.vsaft2"));
            Menu(f, "menuOpen");
            // DoEvents lets the pending layout run, after which the grid must have a non-zero
            // size.
            Application.DoEvents();
            Assert.True(Grid.Width > 0 && Grid.Height > 0);
        }

        [Fact]
        public void FinishSaveAsRecentFilesAndExitWithThePrompt()
        {
            NewAccepted();
            Press(f, "OKbutton2");
            C<TextBox>("tolText").Text = "0.001";
            Press(f, "OKbutton3"); // steady flow skips the time page, and Back returns past it
            Assert.Equal(4, Page);
            Press(f, "button6");
            Assert.Equal(2, Page);
            DefineMaterials();

            // Finish on the last page: Save As (no name yet), the deck, then the finsh box
            C<TabControl>("tabControl").SelectedIndex = 9;
            AnswerFile(Path.Combine(dir, "a.vsaft2"));
            bool finished = false;
            Answer<finsh>(d => finished = true);
            Press(f, "OKbutton8");
            string a = Path.Combine(dir, "a"), b = Path.Combine(dir, "b");
            Assert.True(finished && File.Exists(a + ".vsaft2"));
            // grid.dat lists 100 elements and 121 nodes, the 11 × 11 nodes of the 10 x 10 grid.
            // node.dat has one line per node.
            Assert.Equal(new[] { "100", "121" }, Deck("a", "grid.dat"));
            Assert.Equal(121, Deck("a", "node.dat").Length);
            // The steady run writes an empty time.dat, and as a forward run it writes no sle.con.
            Assert.Empty(Deck("a", "time.dat"));
            Assert.False(File.Exists(Path.Combine(a, "sle.con"))); // forward run
            // The window title and the first recent entry use the project path without its
            // extension.
            Assert.Equal("a - VSAFT2 64", f.Text);
            Assert.Equal(a, Mru(1));
            Assert.Equal("&1 " + a, FileMenu[7]);

            // Save As a second project: both are listed, the newest first
            AnswerFile(b + ".vsaft2");
            // menuItem27 is Save As: it writes b's own deck and puts b ahead of a in the list.
            Menu(f, "menuItem27");
            Assert.Equal(new[] { "100", "121" }, Deck("b", "grid.dat"));
            Assert.Equal((b, a), (Mru(1), Mru(2)));
            Assert.Equal(new[] { "&1 " + b, "&2 " + a, "-", "&Exit" }, FileMenu.Skip(7));

            // the second recent file opens and moves to the top
            C<MenuItem>("menuItem1").MenuItems[8].PerformClick();
            Assert.Equal("a - VSAFT2 64", f.Text);
            Assert.Equal((a, b), (Mru(1), Mru(2)));
            Assert.Equal(new[] { "&1 " + a, "&2 " + b }, FileMenu.Skip(7).Take(2));

            // Exit with unsaved changes: Cancel keeps the window, Yes saves and closes it
            C<TabControl>("tabControl").SelectedIndex = 1;
            // Changing comboBox1 leaves unsaved changes, so Exit prompts.
            C<ComboBox>("comboBox1").SelectedIndex = 1;
            string said = null, shown = C<MenuItem>("menuItem17").Checked.ToString();
            AnswerMessage("Cancel", s => said = s);
            Menu(f, "menuExit");
            Assert.Equal("Do you want to save your project changes?", said);
            Assert.False(f.IsDisposed);
            AnswerMessage("Yes");
            Menu(f, "menuExit");
            Assert.True(f.IsDisposed);
            // Yes saved before closing: the fourth line of problem.dat now holds index 1 plus one.
            Assert.Equal("2", Deck("a", "problem.dat")[3]);
            Assert.Equal(shown, Registry.CurrentUser.OpenSubKey(@"Software\MMOC\ToolBar").GetValue("IsShow")); // View > Toolbar kept
        }

        [Fact]
        public void SaveWithoutGeometryOrToleranceSaysSoAndWritesNothing()
        {
            Menu(f, "menuNew");
            string said = null;
            AnswerFile(Path.Combine(dir, "c.vsaft2"));
            AnswerMessage("OK", s => said = s);
            // The first save fails on the missing geometry. After Accept, it fails on the
            // tolerance still left empty.
            Menu(f, "menuSave");
            Assert.Equal("You haven't created Geometry!", said);
            Press(f, "Acceptbutton");
            AnswerMessage("OK", s => said = s);
            Menu(f, "menuSave");
            Assert.Equal("You haven't finish entering limit data!", said);
            // Neither failed save created a file or a recent entry.
            Assert.Empty(Directory.GetFiles(dir, "*", SearchOption.AllDirectories));
            Assert.Null(Mru(1));
        }

        [Fact]
        public void PrintButtonPrintsTheDrawing()
        {
            NewAccepted();
            string ps = Path.Combine(dir, "grid.ps");
            // the print dialog (Mono's own form) answered OK with Print to file ticked, then the file named
            Answer<Form>(d => Get<CheckBox>(Get<PrintDialog>(d, "owner"), "chkbox_print").Checked = true);
            AnswerFile(ps);
            // ToolBar offers no public way to click a button, so its protected OnButtonClick is
            // invoked with PrintButton.
            typeof(ToolBar).GetMethod("OnButtonClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(C<ToolBar>("toolBar"), new object[] { new ToolBarButtonClickEventArgs(C<ToolBarButton>("PrintButton")) });
            string[] l = File.ReadAllLines(ps);
            // The file holds a single-page PostScript document.
            Assert.StartsWith("%!PS", l[0]);
            Assert.Contains("%%Pages: 1", l);
        }
    }
}
