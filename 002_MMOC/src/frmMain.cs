/*
 * Builds the main window: after a blocking splash dialog, it scales the tab font to the screen
 * DPI, wires the toolbar drop-down menus, key filters and change handlers of the input controls,
 * binds the measurement, output-time and initial-condition grids to their lists, and creates the
 * blank grid from the page-0 controls. Settings kept in the current user's registry under
 * Software\MMOC decide the toolbar visibility, the recent-project entries of the file menu and a
 * stored program path, while viewfiles.txt beside the executable fills the file-association list.
 * Where a combo box gets its starting value before its change handler is attached, that first
 * value triggers no handler.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Data;
using System.Collections.Generic;
using System.ComponentModel;

namespace MMOC
{
	/// <summary>
	/// MMOC 的摘要说明。
	/// </summary>
	public partial class frmMain : System.Windows.Forms.Form
	{
        /// <summary>
        /// Starts at zero; the porous-media count is tracked here apart from the materialNum
        /// control, whose Validated handler is wired in the constructor.
        /// </summary>
        private int Nmaterial = 0;//当前多孔介质数量
        private RiverDia RiverD=new RiverDia();
        /// <summary>
        /// 下面这些下拉菜单
        /// </summary>
        private ContextMenu AddEleMenu = new ContextMenu();
        /// <summary>
        /// Each of these menus is filled in the constructor and hung on one toolbar button as its
        /// drop-down, so a button click offers the sub-commands listed there.
        /// </summary>
        private ContextMenu CutEleMenu = new ContextMenu();
        private ContextMenu BoundMenu = new ContextMenu();
        private ContextMenu ZoneMenu = new ContextMenu();
        private ContextMenu SourceMenu = new ContextMenu();
        private ContextMenu InspectMenu = new ContextMenu();
        private ContextMenu RiverMenu = new ContextMenu();

        private string projectName = "";   //工程名称
        private bool isDirty = false;      //检查当前是否脏了
        private bool isFirst = false;      //首次计算
        public int iImportMaterial = 0;    //多孔介质数导入标记
        private StatusBarPanel statusPanel = new StatusBarPanel();
        private BindingList<initCon> iniList = new BindingList<initCon>();//初始条件列表
        private List<Element> triran = new List<Element>();//加密使用的单元组

        /// <summary>
        /// Created once with the form and rebuilt in place by createGeometry, so every handler
        /// works on the same grid object.
        /// </summary>
        GeometryGrid MyGrid = new GeometryGrid();//网格对象类实例，用于绘制网格

        //关联文件数组
        List<string> viewfiles = new List<string>();
        //观测表列名
        private string[] id = new string[]{"X","Y","Kx","Ky","n","Ss","αx","βx","αy","βy","αm","βm","Wcs","Wcv","Dl","Dt","Dm","ρb"};
		/// <summary>
		/// Builds the window in a fixed order: splash, designer controls, bindings, then the
		/// registry and file reads that depend on those controls existing.
		/// </summary>
		public frmMain()
		{
            //启动载入界面
            frmSplash fs = new frmSplash();
            // ShowDialog blocks, so nothing below runs until the splash window is closed.
            fs.ShowDialog();

            //版本判断
            if (IntPtr.Size== 8)
            {
                // IntPtr.Size is 8 only in a 64-bit process, so the suffix reflects how the
                // process runs, not the machine.
                version = " 64";
            }
            else
            {
                version = " 32";
            }

            // Must run before any control below is touched, since it creates them.
            InitializeComponent();
            
            // The same shared row painter serves all three grids.
            MeasuredataGridView.RowPostPaint +=new System.Windows.Forms.DataGridViewRowPostPaintEventHandler(Utility.RowPostPaint);
            outputTimeDataGridView.RowPostPaint += new System.Windows.Forms.DataGridViewRowPostPaintEventHandler(Utility.RowPostPaint);
            iniView.RowPostPaint += new System.Windows.Forms.DataGridViewRowPostPaintEventHandler(Utility.RowPostPaint);
            // Columns are generated from the initCon binding, and again whenever Mono binds anew (as
            // when the page is first shown), so the headers are renamed by index once a binding completes.
            iniView.DataBindingComplete += new DataGridViewBindingCompleteEventHandler(iniViewBound);
            // Binding a BindingList lets rows added to or removed from iniList show up in the grid
            // without rebinding.
            iniView.DataSource = iniList;

			// The grid draws inside gridPanel from here on.
			MyGrid.Parent = gridPanel;
            // The blank document takes the grid of the page-0 controls, so that they change nothing
            // before a project is open (Mono validates them when the window closes).
            MyGrid.createGeometry((int)colNum.Value, (int)rowNum.Value, Convert.ToSingle(colText.Text), Convert.ToSingle(rowText.Text));

            //字体放大
            Microsoft.Win32.RegistryKey rr = Microsoft.Win32.Registry.CurrentUser;
            string s = "Control Panel\\Desktop\\WindowMetrics";
            Microsoft.Win32.RegistryKey rrk = rr.OpenSubKey(s);
            // AppliedDPI is read from the current user's desktop metrics; without it the screen has the standard 96 DPI.
            int iDpi = rrk == null ? 96 : Convert.ToInt32(rrk.GetValue("AppliedDPI", 96));
            // The key is closed right after the one read; a missing key is simply skipped.
            if (rrk != null) rrk.Close();
            // The point size is chosen so the text keeps a fixed pixel height: at 96 DPI the ratio
            // is 9 points, and 9 × 96 / 72 = 12 pixels; at 144 DPI it is 6 points, again 12
            // pixels.
            float ratio = (float)864 / iDpi;
            tabControl.Font = new System.Drawing.Font("Microsoft Sans Serif",
                ratio, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            MenuItem menufile6;

            // One local variable is reused for every item, since each item is added to its menu
            // before the variable is replaced.
            menufile6 = new MenuItem("Element", new System.EventHandler(menuItem3_Click));
            AddEleMenu.MenuItems.Add(menufile6);
            menufile6 = new MenuItem("Window", new System.EventHandler(menuItem5_Click));
            AddEleMenu.MenuItems.Add(menufile6);
            menufile6 = new MenuItem("Polygon", new System.EventHandler(menuPoly_Click));
            AddEleMenu.MenuItems.Add(menufile6);
            menufile6 = new MenuItem("Element", new System.EventHandler(menuEleCut_Click));
            CutEleMenu.MenuItems.Add(menufile6);
            menufile6 = new MenuItem("Window", new System.EventHandler(menuWinCut_Click));
            CutEleMenu.MenuItems.Add(menufile6);
            menufile6 = new MenuItem("Add", new System.EventHandler(menuBoundAdd_Click));
            BoundMenu.MenuItems.Add(menufile6);
            menufile6 = new MenuItem("Delete", new System.EventHandler(menuBoundCut_Click));
            BoundMenu.MenuItems.Add(menufile6);
            menufile6 = new MenuItem("Edit", new System.EventHandler(menuBoundEdit_Click));
            BoundMenu.MenuItems.Add(menufile6);
            menufile6 = new MenuItem("Element", new System.EventHandler(menuZoneEle_Click));
            ZoneMenu.MenuItems.Add(menufile6);
            menufile6 = new MenuItem("Polygon", new System.EventHandler(menuZoneWin_Click));
            ZoneMenu.MenuItems.Add(menufile6);
            menufile6 = new MenuItem("Add", new System.EventHandler(menuSourceAdd_Click));
            SourceMenu.MenuItems.Add(menufile6);
            menufile6 = new MenuItem("Delete", new System.EventHandler(menuSourceCut_Click));
            SourceMenu.MenuItems.Add(menufile6);
            menufile6 = new MenuItem("Edit", new System.EventHandler(menuSourceEdit_Click));
            SourceMenu.MenuItems.Add(menufile6);
            // These three items are kept in fields rather than the local, so their state can still
            // be reached after construction.
            menuFlow = new MenuItem("Add Flow", new System.EventHandler(menuFlowIns_Click));
            InspectMenu.MenuItems.Add(menuFlow);
            menuTran = new MenuItem("Add Tran", new System.EventHandler(menuTranIns_Click));
            InspectMenu.MenuItems.Add(menuTran);
            menuDelIns = new MenuItem("Delete", new System.EventHandler(menuInsDel_Click));
            InspectMenu.MenuItems.Add(menuDelIns);
            menufile6 = new MenuItem("Add", new System.EventHandler(menuAddRiver_Click));
            RiverMenu.MenuItems.Add(menufile6);
            menufile6 = new MenuItem("Delete", new System.EventHandler(menuCutRiver_Click));
            RiverMenu.MenuItems.Add(menufile6);
            menufile6 = new MenuItem("Edit", new System.EventHandler(menuEditRiver_Click));
            RiverMenu.MenuItems.Add(menufile6);
            // Each button shows only the menu assigned here, and each item's click goes to the
            // handler given when it was built.
            AddEleButton.DropDownMenu = AddEleMenu;
            CutEleButton.DropDownMenu = CutEleMenu;
            BoundButton.DropDownMenu = BoundMenu;
            ZoneButton.DropDownMenu = ZoneMenu;
            SourceButton.DropDownMenu= SourceMenu;
            InspectButton.DropDownMenu = InspectMenu;
            RiverButton.DropDownMenu = RiverMenu;
            
            // The handler is attached before the size is set, so the 1024 × 768 sizing already
            // passes through reSizeGrid; the panel's place and size are set after it.
            this.Resize += new EventHandler(reSizeGrid);
            this.Width = 1024;
            this.Height = 768;
            gridPanel.Location = new System.Drawing.Point(311, 26);
            gridPanel.Size = new System.Drawing.Size(480, 540);
            //观测表
            measureTable=new System.Data.DataTable("measureTable");
            // Exactly 18 single-precision columns, one for each name in id, in the same order.
            for(int i=0;i<18;i++)
                measureTable.Columns.Add(id[i],typeof(System.Single));
            MeasuredataGridView.DataSource=measureTable;
            // A single float column lists the output time levels.
            timeLevelTable = new System.Data.DataTable("timeLevelTable");
            timeLevelTable.Columns.Add("Time Level", typeof(float));
            outputTimeDataGridView.DataSource = timeLevelTable;
            //数值绑定检验
            vlamdaText.KeyPress += new KeyPressEventHandler(Utility.floatkey);
            dtText.KeyPress += new KeyPressEventHandler(Utility.floatkey);
            dtmaxText.KeyPress += new KeyPressEventHandler(Utility.floatkey);
            dtmulText.KeyPress += new KeyPressEventHandler(Utility.floatkey);
            tmaxText.KeyPress += new KeyPressEventHandler(Utility.floatkey);
            maxredText.KeyPress += new KeyPressEventHandler(Utility.integerkey);
            ak1Text.KeyPress += new KeyPressEventHandler(Utility.floatkey);
            parttext.KeyPress += new KeyPressEventHandler(Utility.floatkey);
            ak2Text.KeyPress += new KeyPressEventHandler(Utility.floatkey);
            ak3Text.KeyPress += new KeyPressEventHandler(Utility.floatkey);
            
            tolText.KeyPress += new KeyPressEventHandler(Utility.floatkey);
            colText.KeyPress += new KeyPressEventHandler(Utility.floatkey);
            rowText.KeyPress += new KeyPressEventHandler(Utility.floatkey);
            textkod.KeyPress += new KeyPressEventHandler(Utility.floatkey);
            textkStab.KeyPress += new KeyPressEventHandler(Utility.floatkey);
            texthStab.KeyPress += new KeyPressEventHandler(Utility.floatkey);
            textDynStab.KeyPress += new KeyPressEventHandler(Utility.floatkey);

            ctoltext.KeyPress += new KeyPressEventHandler(Utility.floatkey);
            atoltext.KeyPress += new KeyPressEventHandler(Utility.floatkey);
            colText.KeyPress += new KeyPressEventHandler(Utility.floatkey);
            // Text changes and the Validated events of the spacing and count controls are all
            // hooked up here, so grid updates happen on leaving a field rather than on each key.
            colText.TextChanged += new EventHandler(textChanged);
            rowText.TextChanged +=new EventHandler(textChanged);
            colText.TextChanged += new EventHandler(textChanged);
            colText.Validated += new EventHandler(colSpaceChanged);
            colText.KeyPress += new KeyPressEventHandler(colReturn);
            rowText.Validated += new EventHandler(rowSpaceChanged);
            rowText.KeyPress += new KeyPressEventHandler(rowReturn);
            rowNum.Validated += new EventHandler(rowNumChanged);
            colNum.Validated += new EventHandler(colNumChanged);
            materialNum.Validated += new EventHandler(materialNum_ValueChanged);
            numericZones.Validated += new EventHandler(numericUpDown3_ValueChanged);
            tabControl.SelectedIndexChanged += new EventHandler(TabIndexChange);
            // The default is chosen before the handler is attached, so this first selection runs
            // no handler.
            solvercomboBox.SelectedIndex = 1;
            solvercomboBox.SelectedIndexChanged += new EventHandler(solvercomboBox_SelectedIndexChanged);
            
             comboBox1.Items.AddRange(new object[] {
            "Steady State Flow",
            "Transient Flow",
            "Steady State Flow & Transient Transport",
            "Transient Flow & Transient Transport"});
             // Index 0, steady state flow, is the starting simulation type; as above, it is set
             // before its handler.
             comboBox1.SelectedIndex=0;
             comboBox1.SelectedIndexChanged += new EventHandler(comboBox1_SelectedIndexChanged);
             flowTypeCombo.Items.AddRange(new object[]{
            "Horizontal Plane",
            "Vertical Axisymmetric",
            "Vertical Plane"});
            flowTypeCombo.SelectedIndex=0;
            flowTypeCombo.SelectedIndexChanged += new EventHandler(flowTypeCombo_SelectedIndexChanged);
             schemeCombo.Items.AddRange(new object[]{
            "Consistent",
            "Lumped",
            "Diagonal lumping"});
            // Index 2, diagonal lumping, is the starting scheme.
            schemeCombo.SelectedIndex=2;
            schemeCombo.SelectedIndexChanged += new EventHandler(schemeCombo_SelectedIndexChanged);
             dtCombo.Items.AddRange(new object[]{
            "Every time step",
            "at 1t, 2t, 3t, ...max",
             "User specified"});
            // Index 0, every time step, is the starting choice.
            dtCombo.SelectedIndex=0;
            dtCombo.SelectedIndexChanged += new EventHandler(dtCombo_SelectedIndexChanged);
             initCombo.Items.AddRange(new object[]{
            "Pressure Head",
            "Conc.",
            "Solute Flux"});
            // No change handler is attached to this combo box in the constructor.
            initCombo.SelectedIndex=0;

            // Closing can be cancelled through the event arguments; appClose also writes the
            // toolbar setting back.
            Closing += new System.ComponentModel.CancelEventHandler(appClose);
            // Attached before the saved visibility is applied below, so restoring it also passes
            // through toolbarChange.
            toolBar.VisibleChanged += new EventHandler(toolbarChange);
            //读取工具条记录
            Microsoft.Win32.RegistryKey u = Microsoft.Win32.Registry.CurrentUser;
            string name = "Software\\MMOC\\ToolBar";
            Microsoft.Win32.RegistryKey toolShow = u.OpenSubKey(name);
            string op = null;
            // A missing key leaves op null, which counts as shown.
            if (toolShow != null)
            {
                object obj = toolShow.GetValue("IsShow");
                // The value is stored as a string ("True" or "False", written by appClose).
                op = (string)toolShow.GetValue("IsShow");
                toolShow.Close();
            }
            // The toolbar follows the saved choice (shown when none is saved yet), so the menu check and the toolbar agree.
            toolBar.Visible = menuItem17.Checked = op != "False";

            //读取之前的正常使用记录
            name = "Software\\MMOC\\FileMRUList";
            Microsoft.Win32.RegistryKey local = u.OpenSubKey(name);
            // A missing key and a missing File1 value both lead to no recent-file entries.
            string fileStr = local == null ? null : (string)local.GetValue("File1");
            if (fileStr != null)
            {
                int i1 = fileStr.LastIndexOf('\\');
                MenuItem menufile;
                EventHandler menuclick = new System.EventHandler(openOldPrj);
                // Up to five entries, File1 to File5, go in at menu positions 7 to 11; the loop
                // stops early at the first missing value, and a separator goes right after the
                // last entry. Example: only File1 and File2 stored gives entries at 7 and 8 and
                // the separator at 9.
                int i = 1;                    
                do
                {
                    // The leading ampersand makes the digit the item's access key.
                    menufile = new MenuItem("&" + i.ToString() + " " + fileStr, menuclick);
                    menuItem1.MenuItems.Add(6 + i, menufile);
                    i++;
                    fileStr = (string)local.GetValue("File" + i.ToString());                   
                    if (fileStr == null) {break;}
                } while (i < 6);
                menufile = new MenuItem("-");
                menuItem1.MenuItems.Add(6 + i, menufile);
            }
            // Closed after the loop, since the loop reads from the key on each turn.
            if (local != null) local.Close();

                //Tecplot的名称   
                name = "Software\\MMOC\\TECPLOT";
                Microsoft.Win32.RegistryKey local1 = u.OpenSubKey(name);
                // With no key the stored path is left as it is and no warning appears; with a key
                // but no readable Name value, File.Exists on null returns false, so the warning
                // also shows.
                if (local1 != null)
                {
                    tecplotname = (string)local1.GetValue("Name");
                    local1.Close();
                    if (!(System.IO.File.Exists(tecplotname))) System.Windows.Forms.MessageBox.Show("Cannot locate Tecplot!\n Please set with Help->Tecplot Location.");
                }
                statusPanel.BorderStyle = StatusBarPanelBorderStyle.Sunken;
                statusPanel.Text = "";
                statusPanel.AutoSize = StatusBarPanelAutoSize.Contents;
                // The extra panel sizes to its text but never shrinks below 200 pixels, while the
                // first panel springs to take the remaining width.
                statusPanel.MinWidth = 200;
                statusBar.Panels[0].AutoSize = StatusBarPanelAutoSize.Spring;
                statusBar.ShowPanels = true;
                statusBar.Panels.Add(statusPanel);
                //读入文件关联
                StreamReader r = null;
                try
                {
                    string filePath = System.Windows.Forms.Application.StartupPath + "\\viewfiles.txt";
                    r = File.OpenText(filePath);  //读取exe目录下的参数文件，格式见示意文件
                    // Exactly eight lines are expected; with fewer, ReadLine returns null, Trim
                    // throws, and the catch shows the warning while the lines already read stay in
                    // viewfiles.
                    for (int i = 0; i < 8; i++)
                    {
                        viewfiles.Add(r.ReadLine().Trim());
                    }
                }
                catch
                {
                    MessageBox.Show("Can not read viewfiles.txt.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                finally
                {
                    // Runs on success and failure alike, so the file is never left open.
                    if (r != null) r.Close();
                }
            }

        /// <summary>
        /// Relies on the generated columns following initCon's order and numbering at least four;
        /// the second column stays bound but hidden.
        /// </summary>
        private void iniViewBound(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            iniView.Columns[0].HeaderText="Pressure Head";
            iniView.Columns[1].HeaderText="Flux";
            iniView.Columns[2].HeaderText = "Conc.";
            iniView.Columns[3].HeaderText = "SoluteFlux";
            iniView.Columns[1].Visible = false;
        }

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit Dispose, not from the finalizer
			// path.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
	}
}
