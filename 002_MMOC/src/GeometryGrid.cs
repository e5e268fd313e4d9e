/*
 * Displays and edits a two-dimensional model grid held in one MmocDoc: either rectangular cells
 * with variable column and row lines, or a triangle mesh. Mouse handlers switch on the edit mode
 * byte Editsta, which is set through ActStaus, and turn clicks into changes on MyDoc: elements,
 * materials, boundaries, wells, observation points, river nodes, measurements and inserted or
 * deleted grid lines. Most edits call push first so undo can bring back an earlier copy, then call
 * Refresh followed by PlotRiver. Init must run after any size, spacing or zoom change, because it
 * computes the Oratio/Ox/Oy mapping that Transfer, TransferBack, getPos and getNode rely on.
 * Triangle meshes come from polygon files written here, an external program run from here, and its
 * output read back by Tridom; kriging and a Gaussian solver support random-field work.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Runtime.Serialization.Formatters.Binary;
namespace MMOC
{
	/// <summary>
	/// Holds exactly one MmocDoc at a time, and undo, redo, open, reject and push all replace the
	/// MyDoc reference with a new object. Code outside the control should read MyDoc again after
	/// any of these calls rather than keep a reference of its own.
	/// </summary>
	public class GeometryGrid : System.Windows.Forms.PictureBox
	{
		/// <summary>
		/// Initialize replaces this instance, and push swaps it for a deserialised copy on every
		/// snapshot.
		/// </summary>
		public  MmocDoc MyDoc=new MmocDoc();
		/// <summary>
		/// Passed to the boundary and source dialogs; it can only be set, through the write-only
		/// isHead property.
		/// </summary>
		private bool IsHead=false;
		/// <summary>
		/// 1-based grid node numbers of the polygon being clicked on a rectangular grid, in click
		/// order. pnpoly reads it as a closed ring, and the right mouse button removes the last
		/// entry.
		/// </summary>
		private ArrayList Bound=new ArrayList();
		/// <summary>
		/// Node IDs, not node positions, in the order clicked in mode 18; PlotRiver turns each ID
		/// into a position with GetNode2 before drawing.
		/// </summary>
		public ArrayList River=new ArrayList();
		public ArrayList River_Qin=new ArrayList();
		public ArrayList River_tin=new ArrayList();
		/// <summary>
		/// Boundary line being built in mode 5. A Bpoint of -1 means no start node has been picked
		/// yet; PlotBC and a right click set it back to -1.
		/// </summary>
		private BCLine myBcl=new BCLine();
		
		/// <summary>
		/// 1-based material number written by drawEle, disEle, changeMmateriale, TriZoneMat and
		/// selectAllElement.
		/// </summary>
		public int currentMaterial=1;

		// 需要的第一点和第二点
		private int fd1=-1;
		/// <summary>
		/// When two boundary lines share the node clicked in modes 10 and 11, their indexes are
		/// kept here so that a later click can decide which line to act on; -1 means none are kept.
		/// </summary>
		private int fd2=-1;

		/// <summary>
		/// Index into the boundary node list of the start node picked in mode 5. Paint marks it
		/// with a red square; -1 hides the marker.
		/// </summary>
		private int firstPoint=-1;

		/// <summary>
		/// Optional background picture. Paint stretches it over the model rectangle from (maplx,
		/// maply) to (maprx, mapry); it is drawn from (maplx, mapry) because screen y runs opposite
		/// to model y.
		/// </summary>
		public Bitmap newImage=null;  //影像和实际范围最左上角和最右下角的坐标
		public float maplx=0;
		public float maply=0;
		public float maprx=0;
		public float mapry=0;
		
        /// <summary>
        /// Size of the control relative to its parent's client area. zoomIn doubles it up to 16,
        /// zoomOut halves it down to 0.125, and the window zoom in mode 28 can set any value.
        /// </summary>
        private float myScale = 1;  // 用于放缩的参量
		private bool showGrid=true;

        /// <summary>
        /// Undo snapshots taken by push, created with capacity maxStack (10); backStack holds the
        /// documents that undoGrid has left, for redoGrid.
        /// </summary>
        private FixedStack docStack = new FixedStack(maxStack);//取消
        private FixedStack backStack = new FixedStack(maxStack);


		/// <summary>
		/// Decides how a row or column is inserted in mode 21: 1 means lineSpace is a percentage of
		/// the width of the row or column, 2 means lineSpace is an absolute width, and any other
		/// value means lineSpace is a count handed to addMutiLine.
		/// </summary>
		private int lineSpaceType=2;
		private float lineSpace=50;
		/// <summary>
		/// 1 for a row and 2 for a column, set by the mouse-move margin test; 0 makes clicks in
		/// modes 21, 22 and 40 do nothing.
		/// </summary>
		private int lineDir=0;
		/// <summary>
		/// 1-based row or column under the cursor when lineDir was last set.
		/// </summary>
		private int line=0;
		/// <summary>
		/// Element picked in mode 23; proTextValid writes the value typed in the panel back to this
		/// element.
		/// </summary>
		private int CurrentEle=-1;
		/// <summary>
		/// Pixel margins Init uses to fit the domain inside the control; rightX makes room for the
		/// legend and topY for the combo box whenever a property is selected.
		/// </summary>
		private const int spaX=20;
		private const int spaY=35;
		private const int leftX=30;
		private const int topY=10;
		private const int widY=20;
		private const int rightX=80;
		private const int bottomY=15;
		private const int maxStack=10;
		/// <summary>
		/// Position of the last mouse press; the double-click handler uses it, since DoubleClick
		/// gives no position.
		/// </summary>
		private int moux=0;
		private int mouy=0;
		/// <summary>
		/// Label steps counted in cells (XStep, YStep) and tick steps in model units (XST, YST). A
		/// value of 0 means the next paint computes it.
		/// </summary>
		private int XStep=0;
		private int YStep=0;
		private float XST=0;
		private float YST=0;
        public ArrayList errors = new ArrayList();//存储出错节点
        public int CurStress = 0;//当前应力期

		/// <summary>
		/// Size in pixels that Init gives the control; Paint applies it with Size.
		/// </summary>
		private int PicHei;
		private int PicWid;
		/// <summary>
		/// Pixels per model unit, the smaller of the width and height ratios, so the whole domain
		/// fits.
		/// </summary>
		private float Oratio;//这个是节点位置和屏幕位置之间的比例
		private float Ox,Oy;//这个是将原点与屏幕平移所达到的效果
		private float chval=0;
		/// <summary>
		/// Current edit mode; myMouseDown, myMouseMove and myMouseUp switch on it. Set it through
		/// ActStaus so the cursor follows.
		/// </summary>
		private byte Editsta;
		/// <summary>
		/// Anchor of the rubber band: the rectangle corner in modes 2, 9 and 28, or the last
		/// polygon vertex on screen in the polygon modes.
		/// </summary>
		private int cx,cy;//存贮鼠标点击的屏幕坐标
		private bool drawNow=false;//用于判断是否在绘图之中
		private TextBox labText;
		private Label NSoulab;  //井数
		private Label Nmeasurelab;
		private Label numObv;
		private MenuItem undoItem;
		private MenuItem redoItem;
        private System.Windows.Forms.ToolBarButton undoButton;
        private System.Windows.Forms.ToolBarButton redoButton;
        private System.Windows.Forms.Button db;
		private StatusBarPanel statusPanel;
		private Panel  panel;
		private TextBox proText;
		private Label proLabel;
        private ComboBox ModiMatCombo;
        private Label label1;
        private NumericUpDown initMaxNum;
		public bool isViewError=false;
		public DataTable MeaTable;
		/// <summary>
		/// Steady-state flag. Initialize sets it when selss is 0 or 2, and issteady can change it
		/// later.
		/// </summary>
		private bool isss=false;
		/// <summary>
		/// Triangle indexes marked in mode 1 for refinement; redefine writes them out and then
		/// clears the list.
		/// </summary>
		ArrayList addpoints=new ArrayList();
		/// <summary>
		/// Polygon vertices in model coordinates for triangle meshes; CreateTri and TriZoneMat read
		/// it and clear it afterwards.
		/// </summary>
		private ArrayList zonesNode=new ArrayList();
        /// <summary>
        /// Initial-condition entries kept in the same order as node IDs; updateCondition inserts
        /// copies into it so that the order still holds after refinement.
        /// </summary>
        private BindingList<initCon> iniList;

        /// <summary>
        /// Win32 calls used after a polygon is closed to send one synthetic left click and one
        /// synthetic right click at the cursor.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetCursorPos")]
        private static extern bool SetCursorPos(int X, int Y);
        [DllImport("user32.dll", EntryPoint = "mouse_event")]
        private static extern void mouse_event(MouseEventFlag flags, int dx, int dy, uint data, UIntPtr extraInfo);

		/// <summary>
		/// Top-left corner of the legend from the last paint; the double-click handler uses it to
		/// test whether the legend was hit.
		/// </summary>
		private int bex;
		private int bey=0;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Child controls are created by InitializeComponent before the event hooks and the
		/// Controls.Add calls, which need them to exist.
		/// </summary>
		public GeometryGrid()
		{
			// 该调用是 Windows.Forms 窗体设计器所必需的。
			InitializeComponent();
			
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(myMouseDown);  //将三个鼠标事件和方法挂钩
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(myMouseMove);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(myMouseUp);

			this.DoubleClick +=new EventHandler(myDoubleClick);

			this.Paint += new System.Windows.Forms.PaintEventHandler(PaintHandler);// 屏幕接收到Paint指令时调用PaintHandler
			proText.KeyDown +=new KeyEventHandler(proTextValid);
			Controls.Add(labText);
			Controls.Add(panel);
			panel.Controls.Add(proText);
			panel.Controls.Add(proLabel);
			Controls.Add(ModiMatCombo);
            Controls.Add(label1);
            ModiMatCombo.Top = 5;
            ModiMatCombo.Left = 225;
            label1.Top = 8;
            label1.Left = 5;

            // -1 marks the boundary under construction as having no start node.
            myBcl.Bpoint = -1;
		}
		/// <summary>
		/// Must be called before any edit, because push, the undo and redo methods and the well and
		/// measurement handlers use the menu items, buttons, labels and table stored here. It also
		/// starts a new empty document.
		/// </summary>
		public void Initialize(MenuItem MI1, MenuItem MI2, ToolBarButton b1, ToolBarButton b2,
						StatusBarPanel sa, Label nl, Label nml, Label lon, Button delBut,DataTable mtable, int selss,
						BindingList<initCon> inis, NumericUpDown iMaxNum)
		{
			MyDoc = new MmocDoc();
			 undoItem = MI1;
			 redoItem = MI2;
			 undoButton = b1;
			 redoButton = b2;
			 numObv = lon;
			 statusPanel = sa;
			 isss=(selss==0||selss==2);
			MeaTable=mtable;
			NSoulab = nl;
			Nmeasurelab=nml;
			db=delBut;
			 iniList = inis;
			 initMaxNum = iMaxNum;
		}

        /// <summary>
        /// Criteria, Opitions, SimulationTime and Simulation forward to whichever MyDoc is current,
        /// so after undo or open they show the values of the new document.
        /// </summary>
        public Hashtable Criteria
        {
            get
            {
                return MyDoc.Criteria;
            }
            set
            {
                MyDoc.Criteria = value;
            }
        }
        public Hashtable Opitions
        {
            get
            {
                return MyDoc.Opitions;
            }
            set
            {
                MyDoc.Opitions = value;
            }
        }
        public Hashtable SimulationTime
        {
            get
            {
                return MyDoc.simulationtime;
            }
            set
            {
                MyDoc.simulationtime = value;
            }
        }
        public Hashtable Simulation
        {
            get 
            {
                return MyDoc.simulation; 
            }
            set 
            { 
                MyDoc.simulation = value; 
            }
        }

		/// <summary>
		/// Only builds the document grid; the caller must call Init and Refresh before the new grid
		/// is drawn correctly.
		/// </summary>
		public void createGeometry(int xn,int yn,float xs,float ys)
		{
			MyDoc.Create(xn,yn,xs,ys,true);
		}
		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components!=null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
			// The document reference is dropped after the base control has been disposed.
			MyDoc=null;
		}

		#region 组件设计器生成的代码
		 /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器 
        /// 修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.labText = new System.Windows.Forms.TextBox();
            this.ModiMatCombo = new System.Windows.Forms.ComboBox();
            this.panel = new System.Windows.Forms.Panel();
            this.proText = new System.Windows.Forms.TextBox();
            this.proLabel = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // labText
            // 
            this.labText.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labText.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labText.Location = new System.Drawing.Point(143, 17);
            this.labText.Multiline = true;
            this.labText.Name = "labText";
            this.labText.ReadOnly = true;
            this.labText.Size = new System.Drawing.Size(200, 50);
            this.labText.TabIndex = 0;
            this.labText.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.labText.Visible = false;
            // 
            // ModiMatCombo
            // 
            this.ModiMatCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ModiMatCombo.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ModiMatCombo.Location = new System.Drawing.Point(17, 17);
            this.ModiMatCombo.Name = "ModiMatCombo";
            this.ModiMatCombo.Size = new System.Drawing.Size(240, 26);
            this.ModiMatCombo.TabIndex = 0;
            this.ModiMatCombo.Visible = false;
            this.ModiMatCombo.SelectedIndexChanged += new System.EventHandler(this.ModiMatCombo_SelectedIndexChanged);
            // 
            // panel
            // 
            this.panel.BackColor = System.Drawing.SystemColors.ControlLight;
            this.panel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel.Location = new System.Drawing.Point(238, 17);
            this.panel.Name = "panel";
            this.panel.Size = new System.Drawing.Size(90, 58);
            this.panel.TabIndex = 0;
            this.panel.Visible = false;
            // 
            // proText
            // 
            this.proText.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.proText.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.proText.Location = new System.Drawing.Point(5, 24);
            this.proText.Name = "proText";
            this.proText.Size = new System.Drawing.Size(80, 24);
            this.proText.TabIndex = 0;
            this.proText.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // proLabel
            // 
            this.proLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.proLabel.Location = new System.Drawing.Point(5, 0);
            this.proLabel.Name = "proLabel";
            this.proLabel.Size = new System.Drawing.Size(80, 20);
            this.proLabel.TabIndex = 0;
            this.proLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(315, 17);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(200, 21);
            this.label1.TabIndex = 0;
            this.label1.Text = "Basic Grid System:";
            // 
            // GeometryGrid
            // 
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion

		#region　获取属性
		public string title
		{
            get
            {
                return MyDoc.title;
            }
            set
            {
                MyDoc.title = value;
            }
		}

        /// <summary>
        /// Setting true clears Estimate on rounds 2 to 15 of every randomPro entry and leaves
        /// rounds 0 and 1 alone. Setting false changes only the flag and restores nothing.
        /// </summary>
        public bool issteady
        {
            get
            {
                return isss;
            }
            set
            {
                isss = value;
                if (value)
                {
                    for (int i = 0; i < MyDoc.randomPro.Count; i++)
                    {
                        for (int j = 2; j < 16; j++)
                            MyDoc.randomPro[i].Rounds[j].Estimate = false;
                    }
                }
            }
        }
		/// <summary>
		/// Write-only. CreateTri scales its edge segment length by 1.25 raised to (cellsize - 50):
		/// at 50 the segment equals the smaller grid spacing, and at 54 it is about 2.44 times
		/// that.
		/// </summary>
		public int cellSize 
		{
            set
            {
                MyDoc.cellsize = value;
            }
		}
        /// <summary>
        /// selectedPro of -1 shows zones without a legend; any value of 0 or more adds the legend,
        /// and Init then leaves wider margins.
        /// </summary>
        public int selectP
        {
            get
            {
                return MyDoc.selectedPro;
            }
            set
            {
                MyDoc.selectedPro = value;
            }
        }
        //取应力期个数
        public int stressnum
        {
            get
            {
                return (MyDoc.stressCount);
            }
        }
		#endregion

		#region 和追踪有关
		public tracerClass trace=new tracerClass(0,0);
		public bool istrace=false;
		/// <summary>
		/// Both getters return false when trace is null; the setters write straight to trace.
		/// </summary>
		public bool estn
		{
			get
			{
				if(trace==null)return false;
				else return trace.estn;
			}
			set
			{
				trace.estn=value;
			}
		}
		public bool estdnapl
		{
			get
			{
				if(trace==null)return false;
				else return trace.estdnapl;
			}
			set
			{
				trace.estdnapl=value;
			}
		}
		#endregion
        public bool inverse
        {
            get { return MyDoc.inverse; }
            set { MyDoc.inverse = value; }
        }

		public void changestress(int nn)
		{
			MyDoc.changestress(nn);
		}

		public string obserFile
		{
            get
            {
                return MyDoc.obserFileName;
            }
            set
            {
                MyDoc.obserFileName = value;
            }
		}
		public ArrayList synmat=new ArrayList();
		ArrayList synele=new ArrayList();
		ArrayList synclr=new ArrayList();

		ArrayList tempmat=new ArrayList();
		ArrayList tempele=new ArrayList();
		ArrayList tempclr=new ArrayList();
        
        //读观测数据的值
        public ArrayList ObserValues
		{
            get
            {
                return MyDoc.ObserValues;
            }
            set
            {
                MyDoc.ObserValues = value;
            }
		}
		//返回triNodes里面的节点坐标
		public PointF triNode(int x)
		{
			return (PointF)MyDoc.triNodes[x];
		}
		public bool isZoneChanged=false;
		public bool isTransport=false;

		#region 和剖分有关
        //后处理时取行列数
        public int RowNumber
		{
            // The four spacing setters do nothing when the value is unchanged. Otherwise they take
            // an undo snapshot before changing the grid, then rerun Init because the model extent
            // and the pixel mapping change.
            get
            {
                return MyDoc.YNum;
            }
            set
            {
                if (MyDoc.YNum != value)
                {
                    push();
                    MyDoc.YNum = value;
                    Init();
                    this.Refresh();
                    PlotRiver();
                }

            }
		}
		public int ColumnNumber
		{
            get
            {
                return MyDoc.XNum;
            }
            set
            {
                if (MyDoc.XNum != value)
                {
                    push();
                    MyDoc.XNum = value;
                    Init();
                    this.Refresh();
                    PlotRiver();
                }

            }
		}
		public float RowSpace
		{
            get
            {
                return MyDoc.YSpace;
            }
            set
            {
                if (MyDoc.YSpace != value)
                {
                    push();
                    MyDoc.YSpace = value;
                    Init();
                    this.Refresh();
                    PlotRiver();
                }

            }
		}
		public float ColumnSpace
		{
            get
            {
                return MyDoc.XSpace;
            }
            set
            {
                if (MyDoc.XSpace != value)
                {
                    push();
                    MyDoc.XSpace = value;
                    Init();
                    this.Refresh();
                    PlotRiver();
                }

            }
		}

        public int NCol
        {
            get
            {
                return MyDoc.NCol;
            }
        }
        public int NRow
        {
            get
            {
                return MyDoc.NRow;
            }
        }

        /// <summary>
        /// Lists of spacing definitions held by the document, exposed as the same list objects
        /// rather than copies.
        /// </summary>
        public List<DefSpace> ColSpaces
        {
            get
            {
                return MyDoc.cols;
            }
            set
            {
                MyDoc.cols = value;
            }
        }
        public List<DefSpace> RowSpaces
        {
            get
            {
                return MyDoc.rows;
            }
            set
            {
                MyDoc.rows = value;
            }
        }
		public bool docStatus
		{
            get
            {
                return MyDoc.Status;
            }
            set
            {
                MyDoc.Status = value;
            }
		}

		public List<ranClass> randowGen
		{
            get
            {
                return MyDoc.randomPro;
            }
            set
            {
                MyDoc.randomPro = value;
            }
		}

		public bool imported
		{
            get
            {
                return MyDoc.imported;
            }
            set
            {
                MyDoc.imported = value;
            }
        }
        public string[] RefMat { get; set; }
		public ranClass ZoneRan
		{
            get
            {
                return MyDoc.ZoneRan;
            }
            set
            {
                MyDoc.ZoneRan = value;
            }
		}
		#endregion
		#region 解决owernr动态更新问题
		public void updatemaximumTime(float oldtime)
		{
			MyDoc.updateSource(oldtime);
		}
		#endregion
		#region 将参数保存到剖分结构中
		#region 设置不同材料的参数

		/// <summary>
		/// elementPro is indexed [property, material - 1]. For each cell that holds an element, the
		/// 16 properties and the idm byte are copied from its material's column; for example,
		/// material 2 reads column 1.
		/// </summary>
		public void tranMaterial(float[,] elementPro,byte[] idm)
		{
			for(int i=0;i<MyDoc.XNum*MyDoc.YNum;i++)
			{
				if(MyDoc.isElement(i))
				{
					int mat=MyDoc.getMaterial(i)-1;//index starting at 0
					for(int j=0;j<16;j++)
						MyDoc.setElementPro(i,j,elementPro[j,mat]);
					MyDoc.setidm(i,idm[mat]);
				}
			}
		}

		/// <summary>
		/// Here the column index of elementPro is the element ID minus 1, not the material. For
		/// each ID the first cell carrying that ID is found and filled, so the cost grows with
		/// elements times cells.
		/// </summary>
		public void setMaterial(float[,] elementPro,byte[] idm)
		{
			for(int i=0;i<MyDoc.elementCount;i++)
			{
				for(int j=0;j<MyDoc.XNum*MyDoc.YNum;j++)
					if(MyDoc.getElementID(j)==i+1)
					{
						for(int k=0;k<16;k++)
							MyDoc.setElementPro(j,k,elementPro[k,i]);
						MyDoc.setidm(j,idm[i]);
						break;
					}
			}
		}



		/// <summary>
		/// Same as the overload above, but idm is taken from the model field of the element's
		/// material in randomPro.
		/// </summary>
		public void setMaterial(float[,] elementPro)
		{
			for(int i=0;i<MyDoc.elementCount;i++)
			{
				for(int j=0;j<MyDoc.XNum*MyDoc.YNum;j++)
					if(MyDoc.getElementID(j)==i+1)
					{
						for(int k=0;k<16;k++)
							MyDoc.setElementPro(j,k,elementPro[k,i]);
						MyDoc.setidm(j,(byte)MyDoc.randomPro[MyDoc.getMaterial(j)-1].model);
						break;
					}
			}
		}

		/// <summary>
		/// Writes only property kk. On a triangle mesh, element i is addressed directly; on a grid,
		/// the first cell with ID i+1 is found and its idm is reset from its material's model. The
		/// loop runs once per entry of materialCenters.
		/// </summary>
		public void setMaterialPro(float[,] elementPro,int kk   )//kk表示设置第几个参数
		{
			int col=MyDoc.Colcenters().Count;
			int row=MyDoc.Rowcenters().Count;

			int count=MyDoc.materialCenters().Count;
			for(int i=0;i<count;i++)
			{
				if(MyDoc.isTrangle)MyDoc.setElementPro(i,kk,elementPro[kk,i]);
				else
				for(int j=0;j<col*row;j++)
					if(MyDoc.getElementID(j)==i+1)
					{
						MyDoc.setElementPro(j,kk,elementPro[kk,i]);
						MyDoc.setidm(j,(byte)MyDoc.randomPro[MyDoc.getMaterial(j)-1].model);
						break;
					}
			}
		}

		/// <summary>
		/// elementPro is indexed by cell position, including cells without an element, which are
		/// skipped.
		/// </summary>
		public void setsingleMaterial(float[] elementPro,int id)
		{
			for(int i=0;i<MyDoc.XNum*MyDoc.YNum;i++)
			{
				if(MyDoc.isElement(i))
					MyDoc.setElementPro(i,id,elementPro[i]);
			}
		}

		/// <summary>
		/// ranmat is indexed [property, element or cell]. The triangle branch copies all 16
		/// properties and sends row 16 to trace only when ineed[16] is set. The grid branch copies
		/// rows 0 to 16, each only when its ineed flag is set. Both set idm from the random model
		/// of material mt.
		/// </summary>
		public void setRanMat(int mt,float[,] ranmat,bool[] ineed)
		{
			if(MyDoc.isTrangle)
			{
				for(int i=0;i<MyDoc.elementCount;i++)
				{
					if(MyDoc.getMaterial(i)==mt)
					{
						for(int j=0;j<16;j++)
							MyDoc.setElementPro(i,j,ranmat[j,i]);
						if(ineed[16])trace.setDnapl(i,ranmat[16,i]);
						MyDoc.setidm(i,(byte)MyDoc.randomPro[mt-1].model);
					}
				}
			}
			else
			{
				for(int i=0;i<MyDoc.Colcenters().Count*MyDoc.Rowcenters().Count;i++)
				{
					if(MyDoc.isElement(i)&MyDoc.getMaterial(i)==mt)
					{
						for(int j=0;j<17;j++)
							if(ineed[j])MyDoc.setElementPro(i,j,ranmat[j,i]);
						MyDoc.setidm(i,(byte)MyDoc.randomPro[mt-1].model);
					}
				}
			}
		}
		#endregion

		#region 读取不同参数

		/// <summary>
		/// x is a 1-based element ID. When no match is found, the outputs stay at all zeros with
		/// idm 1. The grid scan starts at cell x-1, which relies on element ID x never sitting in
		/// an earlier cell.
		/// </summary>
		public void getElementPro(int x,out float[] elementPro,out byte idm)
		{
			elementPro=new float[16];
            for (int i = 0; i < 16; i++) elementPro[i] = 0;
			idm=1;
			if(MyDoc.isTrangle)
			{
				for(int j=0;j<16;j++)
                    elementPro[j] = MyDoc.getElementPro(x - 1, j);
				idm=MyDoc.getidm(x-1);
			}
			else
			for(int i=x-1;i<MyDoc.Colcenters().Count*MyDoc.Rowcenters().Count;i++)
			{
				if(MyDoc.isElement(i)&MyDoc.getElementID(i)==x)
				{
					for(int j=0;j<16;j++)
						elementPro[j]=MyDoc.getElementPro(i,j);
					idm=MyDoc.getidm(i);
					return;
				}
			}
		}

		/// <summary>
		/// y == 17 reads the tracer DNAPL value of the cell instead of a document property. When no
		/// cell has ID x on a grid, -99999 is returned.
		/// </summary>
		public float getElementP(int x,int y)
		{
			if(MyDoc.isTrangle)
			{
                return MyDoc.getElementPro(x - 1, y);
			}
			else
			{
				for(int i=x-1;i<MyDoc.XNum*MyDoc.YNum;i++)
				{
					if(MyDoc.isElement(i)& MyDoc.getElementID(i)==x)
					{
						if(y==17)
							return trace.getDnapl(i);
                        return MyDoc.getElementPro(i, y);
					}
				}
				return -99999;
			}
		}

        /// <summary>
        /// Unlike the methods above, x here is a 0-based cell position, not an element ID; the
        /// method returns false for a cell without an element and leaves val as it was.
        /// </summary>
        public bool getElementZone(int x, int y, ref float val)
        {
            if (MyDoc.isElement(x))
            {
                val = MyDoc.getElementPro(x, y);
                return true;
            }
            else return false;
        }

		/// <summary>
		/// row and col come from a table: material is row + 1, and the property index is col - 1,
		/// less one more once that is above 12. For example, col 5 gives property 4 and col 15
		/// gives 13 and then 12. Only cells whose current value equals old exactly are changed.
		/// </summary>
		public void changeElementPro(int row,int col,float old,float newValue)
		{
			row++;
			col--;
			if(col>12)col--;
			for(int i=0;i<MyDoc.XNum*MyDoc.YNum;i++)
			{
				if(MyDoc.isElement(i)&MyDoc.getMaterial(i)==row &MyDoc.getElementPro(i,col)==old)
					MyDoc.setElementPro(i,col,newValue);
			}
			this.Refresh();
			PlotRiver();
		}

		/// <summary>
		/// Same matching rule as changeElementPro: only cells of material row + 1 whose idm equals
		/// old are changed.
		/// </summary>
		public void changeElementIdm(int row,byte old,byte newValue)
		{
			row++;
			for(int i=0;i<MyDoc.XNum*MyDoc.YNum;i++)
			{
				if(MyDoc.isElement(i)&MyDoc.getMaterial(i)==row &MyDoc.getidm(i)==old)
					MyDoc.setidm(i,newValue);
			}
			this.Refresh();
			PlotRiver();
		}

		#endregion
		#endregion

		#region 随机场分析的方法和变量
		//这个变量保存是三角元还是常规元
		public bool isTran
		{
            get
            {
                return MyDoc.isTrangle;
            }
            set
            {
                MyDoc.isTrangle = value;
            }
		}
		//这个方法是为了得到随机面构建时所用到的材料核心点;也就是中心点
		//他可以用来帮助随机分配时确定参数值即决定距离哪个最近
		//或者变异函数理论计算指定距离的方差等
		public List<float> getRowCenters()
		{
			return  MyDoc.Rowcenters();
		}
		public List<float> getColCenters()
		{
			return MyDoc.Colcenters();
		}
		public List<PointF> getCenters()
		{
			return MyDoc.materialCenters();
		}

		public int ElementCount
		{
            get
            {
                return MyDoc.elementCount;
            }
		}
		/// <summary>
		/// Always reads randomPro[0], whatever the material; i selects the round. The result is
		/// {mean, variance, x scale, y scale}.
		/// </summary>
		public double[] getMVC(int i)
		{
			double[] a=new double[4];
			a[0] = MyDoc.randomPro[0].rands[i].Mean;
			a[1] = MyDoc.randomPro[0].rands[i].Variance;
			a[2] = MyDoc.randomPro[0].rands[i].XCorScale;
			a[3] = MyDoc.randomPro[0].rands[i].YCorScale;
			return a;
		}
		//这个方法是在对矩阵求逆转置后与列矩阵相乘。来计算所有测绘点的最小方差和对应的最优均值
		//其中输入的量xc,yc表示以上计算区域中心点；hdx,hdy,hdv表示测绘点的所有信息
        //克里格
		public double[,] Krig1(double[] xc, double[] yc, double[] hdx, double[] hdy, double[] hdv, double mean, double var, double corX, double corY)
		{
			int len = xc.Length;
			int len2 = hdx.Length;
			double[,] ret = new double[2, len];
			double[] t = new double[len2];
			double[,] s = new double[len2, len2];
			double[] A = new double[len2];
			double[] B = new double[len2];
			int i;
			int j;
			int k;
			int l;
			for (k = 0; k < len2; k++)
			{
				t[k] = hdv[k] - mean;
			}
			for (i = 0; i < len2; i++)
			{
				for (j = 0; j < len2; j++)
				{
					// The data-to-data correlation matrix is built once; MSol works on a copy of
					// it, so it can be reused for every target. Two data at the same location give
					// identical rows, so a pivot becomes zero and the weights stop being finite.
					s[i, j] = Math.Exp(-(Math.Sqrt((Math.Pow((hdx[i] - hdx[j]) / corX, 2)) + (Math.Pow(((hdy[i] - hdy[j]) / corY), 2)))));
				}
			}
			for (j = 0; j < len; j++)
			{
				for (i = 0; i < len2; i++)
				{
					A[i] = Math.Exp(-Math.Sqrt((Math.Pow(((xc[j] - hdx[i]) / corX), 2)) + (Math.Pow(((yc[j] - hdy[i]) / corY), 2))));
				}
				B = MSol(s, A);
				ret[0, j] = mean;
				ret[1, j] = var;
				for (l = 0; l < len2; l++)
				{
					ret[0, j] = ret[0, j] + B[l] * t[l];
					ret[1, j] = ret[1, j] - var * B[l] * A[l];
				}
			}
			return ret;
		}
        //调用高斯列主元消去法对方程组求解
		public double[] MSol(double[,] A1, double[] B1)
		{
			int n = B1.Length;
			int j;
			double mainV, Z;
			double[] B = new double[n];
			double[,] A = new double[n, n];
			int i;
			for (i = 0; i < n; i++)
			{
				int k;
				for (k = 0; k < n; k++)
				{
					A[i, k] = A1[i, k];
				}
				B[i] = B1[i];
			}
			int l;
			int m;
			int i1;
			int k1;
			// Column by column: find the row from l down with the largest absolute value, swap it
			// into row l, scale row l, then eliminate the entries below it.
			for (l = 0; l < n; l++)
			{
				mainV = 0.0;
				j = 0;
				for (i = l; i < n; i++)
				{
					if (mainV < (Math.Abs(A[i, l])))
					{
						mainV = Math.Abs(A[i, l]);
						j = i;
					}
				}
				for (m = l; m < n; m++)
				{
					Z = A[l, m];
					A[l, m] = A[j, m];
					A[j, m] = Z;
				}
				Z = B[l];
				B[l] = B[j];
				B[j] = Z;
				mainV = A[l, l];
				for (k1 = l; k1 < n; k1++)
				{
					A[l, k1] = A[l, k1] / mainV;
				}
				B[l] = B[l] / mainV;
				for (i1 = l + 1; i1 < n; i1++)
				{
					Z = A[i1, l];
					for (j = l; j < n; j++)
					{
						A[i1, j] = A[i1, j] - Z * A[l, j];
					}
					B[i1] = B[i1] - Z * B[l];
				}
			}
			// The matrix is unit upper-triangular at this point, so subtracting the known later
			// unknowns from B leaves the solution in B.
			for (i = n - 1; i > 0; i--)
			{
				for (j = i - 1; j >= 0; j--)
				{
					Z = A[j, i];
					A[j, i] = 0.0;
					B[j] = B[j] - Z * B[i];
				}
			}
			return B;
		}
		#endregion
		#region 扩展的方法,传出属性是子元素的四个角节点编号和材料号
		/// <summary>
		/// On a triangle mesh x-1 is the element index and n4 repeats n3, since a triangle has
		/// three nodes. On a grid, the first cell from x-1 on whose ID is x is used; the outputs
		/// stay unchanged when none matches.
		/// </summary>
		public void getElement(int x,ref int n1,ref int n2,ref int n3,ref int n4,ref int mn)
		{
			if(MyDoc.isTrangle)
			{
                n1 = MyDoc.getElementNode1(x - 1);
                n2 = MyDoc.getElementNode2(x - 1);
                n3 = MyDoc.getElementNode3(x - 1);
				n4=n3;
                mn = MyDoc.getMaterial(x - 1);
			}
			else
			for(int i=x-1;i<MyDoc.XNum*MyDoc.YNum;i++)
			{
				if(MyDoc.isElement(i)&MyDoc.getElementID(i)==x)
				{
					n1=MyDoc.getElementNode1(i);
					n2=MyDoc.getElementNode2(i);
					n3=MyDoc.getElementNode3(i);
					n4=MyDoc.getElementNode4(i);
					mn=MyDoc.getMaterial(i);
					return;
				}
			}
		}

		public bool isElement(int x)
		{
            return MyDoc.isElement(x);
		}

		public int getMaterial(int x)
		{
            return MyDoc.getMaterial(x);
		}
		public int NodeCount
		{
            get
            {
                return MyDoc.nodeCount;
            }
		}
		/// <summary>
		/// Returns the 1-based position of the node whose ID is p, or 0 when no node carries that
		/// ID.
		/// </summary>
		public int GetNode2(int p)   //得到相应id的节点是在Nodes中的第几个
		{
			for(int i=0;i<(ColumnNumber+1)*(RowNumber+1);i++)
			{
				if(MyDoc.getNode(i).ID==p)return i+1;
			}
			return 0;
		}
		public Node getNode(int i)
		{
			return MyDoc.getNode(i);
		}
		public void setNode(int i,Node node)
		{
			MyDoc.setNode(i,node);
		}

        public int BoundaryNodeCount
        {
            get
            {
                return MyDoc.boundNodeCount;
            }
        }

        public void getBC(int x, ref int nn, ref int kobe, ref int kodc, ref float an)
        {
            MyDoc.getBC(x, ref nn, ref kobe, ref kodc, ref an);
        }
        public void getBoundary(int x, ref int nn, ref float kobe, ref float kodc, ref float an, ref float cds,bool isVertival)
        {
            MyDoc.getBoundary(x, ref nn, ref kobe, ref kodc, ref an, ref cds, isVertival);
        }

        public void createBoundNode()
        {
            MyDoc.createBound();
        }

        public bool isBoundaryNode(int node)
        {
            return MyDoc.isBoundaryNode(node);
        }

        public void addBoundarys(List<BCLine> boundarys)
        {
            MyDoc.createBoundaryWithNode(boundarys);
            this.Refresh();
            PlotRiver();
        }

        public int MaterialCount
        {
            get
            {
                return MyDoc.materialCount;
            }
        }
        /// <summary>
        /// The snapshot is taken before the material count changes, so undo restores the earlier
        /// count.
        /// </summary>
        public void changeMaterialCount(int x)
        {
            push();
            MyDoc.changeMaterialCount(x);
        }

        /// <summary>
        /// The last remaining material is never deleted; otherwise currentMaterial is removed after
        /// a snapshot.
        /// </summary>
        public void DeleteMaterial()
        {
            if (MyDoc.materialCount != 1)
            {
                push();
                MyDoc.deleteMaterial(currentMaterial);
                this.Refresh();
                PlotRiver();
            }
        }

        public void changeMaterialColor(int i,Color co)
        {
            push();
            MyDoc.changeMaterialColor(i, co);
        }
        /// <summary>
        /// Besides storing the mode, mode 4 re-sorts the document and mode 5 rebuilds the boundary
        /// node list on a grid, because mode 5 looks up picked nodes in that list. Modes 21, 22 and
        /// 40 are missing from the list, so the cursor is left to myMouseMove, and any other
        /// unlisted value keeps the current cursor.
        /// </summary>
        public byte ActStaus
		{
            set
            {
                Editsta = value;
                switch (Editsta)
                {
                    case 0:
                        this.Cursor = Cursors.Default;
                        break;
                    case 4:
                        MyDoc.reSort();
                        this.Cursor = Cursors.Default;
                        break;
                    case 5:   //边界点
                        if (!MyDoc.isTrangle)
                            MyDoc.createBound();
                        this.Cursor = Cursors.Cross;
                        break;
                    case 1:
                    case 2:
                    case 3:
                    case 6:
                    case 7:
                    case 8:
                    case 9:
                    case 10:   //删除边界
                    case 11:   //编辑边界
                    case 12:
                    case 13:
                    case 14:
                    case 15:
                    case 16:
                    case 17:
                    case 18:
                    case 19:
                    case 20:
                    case 23:
                    case 24:
                    case 25:
                    case 26:
                    case 27:
                    case 28:   //窗口拉伸事件按钮
                    case 29:
                    case 30:
                    case 31:
                    case 32:
                    case 33:
                    case 34:
                    case 35:
                    case 36:
                    case 37:
                    case 38:
                    case 39:
                        this.Cursor = Cursors.Cross;
                        break;
                }
            }
		}

        public bool IsChang
        {
            get
            {
                return MyDoc.isDirty;
            }
            set
            {
                MyDoc.isDirty = value;
            }
        }

        public Well getWell(int i)
        {
            return MyDoc.getWell(i);
        }
        public WellDefinition getWellDefinition(int i, int j)
        {
            return MyDoc.getWellDefinition(i, j);
        }
        public int getWellCount()
        {
            return MyDoc.getWellCount();
        }

        public int RiverNumber
        {
            get
            {
                return MyDoc.RiverCount;
            }
        }
        public bool isHead
        {
            set
            {
                IsHead = value;
            }
        }
        #endregion

        #region 在屏幕上画图
        
        /// <summary>
        /// Draws in a fixed order, each layer over the previous one: cell labels, background image,
        /// axes, legend, filled elements, outline, grid lines, boundaries, wells and measurements,
        /// polygons being drawn, river and triangle mesh. It reads the mapping left by Init and
        /// changes no document data.
        /// </summary>
        private void PaintHandler(Object sender,PaintEventArgs ee)  //在屏幕上画图之和相关函数
        {
                // The size comes from the last Init, so a zoom or grid change shows only after
                // Init has run.
                Size = new Size(PicWid, PicHei);
				int d,e;
				float alen;

				string s;
				float i,x,y;
                PointF ch = new PointF(0, 0);
	
				/*描述元素行列数*/
                d=MyDoc.XNum;
				e=MyDoc.YNum;

                if (MyDoc.Status)
                    label1.Text = "Solution  Domain:";

				Graphics g1 = ee.Graphics;
				FontFamily timesFamily=new FontFamily("Times New Roman");
                
				Font Times12=new Font(timesFamily,12.0f,FontStyle.Regular,GraphicsUnit.Pixel);//字体的大小
				SolidBrush sb = new SolidBrush(System.Drawing.Color.Black);//画刷的颜色
				Pen gPen= new Pen(System.Drawing.Color.Green,1);//绿笔
				i=Times12.Height;


				/*通过XStep这个变量确定X和Y的各自相隔距离的单位：step*/
				if(XStep==0)XStep=Getspace(d);
				if(YStep==0)YStep=Getspace(e);

				//create the axis
				int Xn = d/XStep;
				int Yn = e/YStep;

				if(Xn*XStep>d)Xn--;
				if(Yn*YStep>e)Yn--;


				#region 开始做坐标轴，左上和下左的坐标排列
				for(int n=1;n<=Xn;n++)//屏幕上往右
				{
					//create the labels
					s=Convert.ToString(n*XStep);
                    alen = (MyDoc.ColSpaces(n * XStep) + MyDoc.ColSpaces(n * XStep - 1));
					ch=Transfer(alen*0.5f,0);
					ch.X=ch.X-s.Length*i*0.305f+2.5f;

					g1.DrawString(s, Times12, sb, ch);
				}

				for(int k=1;k<=Yn;k++)//下左
				{
					//create the labels
					s=Convert.ToString(k*YStep);
                    alen = (MyDoc.RowSpaces(k * YStep) + MyDoc.RowSpaces(k * YStep - 1));
					ch=Transfer(0,alen*0.5f);
					ch.Y=ch.Y-i/2;
					ch.X=ch.X-i*s.Length*0.6f-2;
					g1.DrawString(s,Times12, sb, ch);
				}
				#endregion

				// ColSpaces(d) and RowSpaces(e) are the coordinates of the last column and row
				// lines, that is, the model width and height.
				x=MyDoc.ColSpaces(d);
				y=MyDoc.RowSpaces(e);

				#region 画放入的坐标影像
				if(newImage!=null)    //画出放入的坐标影像
				//把影像画到实际矩形中
				{
					PointF lp1=Transfer(maplx,mapry);
					PointF rp1=Transfer(maprx,maply);
					Rectangle rect1=new Rectangle((int)lp1.X,(int)lp1.Y,(int)(rp1.X-lp1.X),(int)(rp1.Y-lp1.Y));
					System.Drawing.Imaging.ImageAttributes a1=new System.Drawing.Imaging.ImageAttributes();
					g1.DrawImage(newImage,rect1,0,0,newImage.Width,newImage.Height,GraphicsUnit.Pixel, a1);
				}
				#endregion


				#region 图x轴
				// Chooses a round tick step. For example, x = 1234: log10 is 3.09, unit = 10^(3-1)
				// = 100, 12.34 rounds up to 13, Getspace(13) = 4, so XST = 400 and ticks fall at
				// 0, 400, 800 and 1200.
				if(XST==0)
				{
					float lxx=(float)Math.Log10(x-0);       //Get the unit
					int flxx=(int)lxx;
					// (int) truncates toward zero, so for a width below 1 the logarithm is
					// negative and this step turns the truncation into a floor; x = 0.5 gives -1,
					// not 0.
					if(lxx<flxx)flxx--;
					flxx=flxx-1;
					float Unitxx=(float)Math.Pow(10,flxx);
					int XXST=(int)(x/Unitxx);
					if(x/Unitxx-XXST>XXST*1e-4)XXST++;
					XXST=Getspace(XXST);
					XST=XXST*Unitxx;
				}

                if (YST == 0)
                {
                    float lyy = (float)Math.Log10(y - 0);      //Get the unit
                    int flyy = (int)lyy;
                    if (lyy < flyy) flyy--;
                    flyy=flyy-1;
                    float Unityy=(float)Math.Pow(10,flyy);
                    int YYST=(int)(y/Unityy);
                    if(y/Unityy-YYST>YYST*1e-4)YYST++;
                    YYST=Getspace(YYST);
                    YST=YYST*Unityy;
                }
				
				Xn=(int)(x/XST);
				Yn=(int)(y/YST);
				if(Xn*XST>x)Xn--;
				if(Yn*YST>y)Yn--;
				#region 画坐标轴
				PointF p1,p2,p3,p4;
				// The axes are drawn 20 pixels below and to the left of the domain, so they never
				// overlap the cells.
				ch=Transfer(0,0);

				p2=Transfer(x,0);
				ch.Y+=20;
				p2.Y+=20;//左下坐标加20像素
                g1.DrawLine(gPen, ch, p2);//屏幕上画线

				for(int n=0;n<=Xn;n++)
				{
					//create the labels
					s=Convert.ToString(n*XST);
					alen=(float)(n*XST);
					p3=Transfer(alen,0);
					p4=p3;
					p4.X-=s.Length*i*0.305f-2.5f;  //让文字往左移动一点
					p4.Y+=i*1.4f;

					g1.DrawString(s,Times12, sb, p4);
				
					p3.Y+=20;
					p4=p3;
					p4.Y-=5;
					g1.DrawLine(gPen, p3, p4);
				}
				ch=Transfer(0,0);
				p2=Transfer(0,y);
				ch.X-=20;
				p2.X-=20;
                g1.DrawLine(gPen, ch, p2);
				for(int k=0;k<=Yn;k++)
				{
					//create the labels
					s=Convert.ToString(k*YST);
					alen=(float)(k*YST);
					p3=Transfer(0,alen);
					p4=p3;
					p4.Y-=i/2;
					p4.X-=(i*s.Length*0.61f+18);
					g1.DrawString(s,Times12, sb, p4);

					p3=Transfer(0,alen);
					p3.X-=20;
					p4=p3;
					p4.X+=5;
					g1.DrawLine(gPen, p3, p4);
				}
				#endregion
				#endregion

				#region 画右边的标尺

				Pen blPen= new Pen(System.Drawing.Color.Black,1);
				// The legend appears only when a property is selected. Property 12 shows four
				// fixed boxes labelled 1 to 4. A range with equal minimum and maximum shows one
				// red box. Otherwise layNumber boxes are stacked from minNumber upward in steps of
				// leng.
				int kk=MyDoc.selectedPro;
				
				// Domain height in pixels, used to centre the legend vertically on the domain.
				float gk=(float)MyDoc.RowSpaces(MyDoc.NRow-1)*Oratio;
				if(kk>=0)
				{
					bex=PicWid-75;
					Times12 = new Font(timesFamily, 14.0f, FontStyle.Regular, GraphicsUnit.Pixel);
					if(kk==12)
					{
						// Oy is the bottom of the domain, so Oy - (gk + 80)/2 puts the middle of
						// an 80-pixel, four-box legend at the middle of the domain.
						bey=(int)(Oy-(gk+80)/2);
						for(int n=1;n<5;n++)
						{
							SolidBrush sb1=new SolidBrush(MyDoc.getColor(MyDoc.layNumber/4*n));
							g1.FillRectangle(sb1,bex,bey+20*(4-n),leftX,20);
							sb1.Dispose();
							g1.DrawRectangle(blPen,bex,bey+20*(4-n),leftX,20);
							g1.DrawString(n.ToString(),Times12, sb,bex+leftX,bey+20*(4-n)+2);
						}
					}
					else
					{
						if(MyDoc.minNumber==MyDoc.maxNumber)
						{
							bey=(int)(Oy-(gk+20)/2);
							SolidBrush ss=new SolidBrush(Color.Red);
							g1.FillRectangle(ss,bex,bey,leftX,20);
							ss.Dispose();
							g1.DrawRectangle(blPen,bex,bey,leftX,20);
							string ffff=MyDoc.minNumber.ToString();
							if(ffff.Length>5)ffff=MyDoc.minNumber.ToString("0.0e+0");
							g1.DrawString(ffff,Times12, sb,bex+leftX,bey+2);
						}
						else
						{
							int pic;
							// Boxes are 20 pixels high unless they would overflow the domain
							// height; then they shrink to gk/layNumber and start at the top of the
							// domain.
							if(gk<=MyDoc.layNumber*20)
							{
								pic=(int)(gk/MyDoc.layNumber);
								bey=(int)(Oy-gk);
							}
							else
							{
								pic=20;
								bey=(int)(Oy-(gk+MyDoc.layNumber*20)/2);
							}
							
							for(int n=1;n<MyDoc.layNumber+1;n++)
							{
								SolidBrush sb1=new SolidBrush(MyDoc.getColor(n));
								g1.FillRectangle(sb1,bex,bey+pic*(MyDoc.layNumber-n),leftX,pic);
								sb1.Dispose();      //利用索引填充不同区间的矩形
								g1.DrawRectangle(blPen,bex,bey+pic*(MyDoc.layNumber-n),leftX,pic);
								float dss=MyDoc.minNumber+MyDoc.leng*(n-1);
								string eee=dss.ToString();
								// Labels longer than 7 characters become scientific notation above
								// 99999 or below 0.1, and are otherwise cut to 5 characters;
								// 0.123456789 shows as "0.123" and 123456.78 as "1.23e+5".
								if(eee.Length>7)
								{
									if(dss>99999|dss<0.1)
										eee=dss.ToString("0.00e+0");
									else eee=eee.Substring(0,5);
								}                   //文字被强制转换后的显示
								g1.DrawString(eee,Times12, sb,bex+leftX,bey+pic*(MyDoc.layNumber-n)+(pic-10));
							}
							float dd=MyDoc.minNumber+MyDoc.leng*MyDoc.layNumber;//最大值
							string ees=dd.ToString();
							if(ees.Length>7)
							{
								if(dd>99999|dd<0.1)
									ees=dd.ToString("0.00e+0");
								else ees=ees.Substring(0,5);
							}
							g1.DrawString(ees,Times12, sb,bex+leftX,bey-10);
						}
					}
					Times12=new Font(timesFamily,14.0f,FontStyle.Bold,GraphicsUnit.Pixel);
					g1.DrawString("Legend",Times12, sb,bex,bey-25);
				}

				blPen.Dispose();

				#endregion
				#region 显示图像和材料所占区域
				if(MyDoc.isTrangle)
				{
					for(int m=0;m<MyDoc.elementCount;m++)
					{
						Color cc=MyDoc.getElementColor(m);
						showTriEle(m,g1,cc);
					}
				}
				else
				{
					for(int m=0;m<MyDoc.XNum*MyDoc.YNum;m++)
					{
						if(MyDoc.isElement(m))
						{
                            Color cc;
							// For the DNAPL display the colour comes from the tracer value of each
							// cell, or from the single value exp(mean of tracerRan[0]) when
							// estdnapl is set.
							if(selectP==17)
							{
								if(!estdnapl)cc=MyDoc.getTraceColor(trace.getDnapl(m));
								else cc=MyDoc.getTraceColor((float)Math.Exp(((randomGen)trace.tracerRan[0]).Mean));
							}
							else
								cc=MyDoc.getElementColor(m);
							showEle(m,g1,cc);
						}
					}
				}
				//最外的一圈线
				float h2=MyDoc.RowSpaces(e);
				float n2=MyDoc.ColSpaces(d);
				g1.DrawLine(gPen,Transfer(0,0),Transfer(0,h2));
                g1.DrawLine(gPen, Transfer(n2, 0), Transfer(n2, h2));
                g1.DrawLine(gPen, Transfer(0, 0), Transfer(n2, 0));
                g1.DrawLine(gPen, Transfer(0, h2), Transfer(n2, h2));

				#endregion
				#region 画出需要的网格线
				if(showGrid)
                {                  //画屏幕上的线
					// In zone view, whether a column or row line is drawn depends on
					// MyDoc.notSameGroup for that line; it is drawn segment by segment along the
					// cells. With a property selected, every interior line is drawn in full.
					if(MyDoc.selectedPro==-1)
					{
						for(int n=0;n<d-1;n++)
						{
							alen=MyDoc.ColSpaces(n+1);
							float a1=0;
							for(int k=0;k<e;k++)
							{
								float b3=MyDoc.RowSpaces(k+1);
								if(MyDoc.notSameGroup(false,n+1))
									g1.DrawLine(gPen,Transfer(alen,a1),Transfer(alen,b3));
								a1=b3;
							}
						}
						for(int n=0;n<e-1;n++)
						{
							alen=MyDoc.RowSpaces(n+1);
							float a1=0;
							for(int k=0;k<d;k++)
							{
								float b3=MyDoc.ColSpaces(k+1);
								if(MyDoc.notSameGroup(true,n+1))
									g1.DrawLine(gPen,Transfer(a1,alen),Transfer(b3,alen));
								a1=b3;
							}
						}
					}
					else
					{
						for(int n=0;n<d-1;n++)
						{
							alen=MyDoc.ColSpaces(n+1);
							g1.DrawLine(gPen,Transfer(alen,0),Transfer(alen,h2));
						}
						for(int n=0;n<e-1;n++)
						{
							alen=MyDoc.RowSpaces(n+1);
							g1.DrawLine(gPen,Transfer(0,alen),Transfer(n2,alen));
						}
					}
				}
				#endregion

				#region 画检验边界线
				// One call per boundary line; drawBC colours the line by its type.
				for(int n=0;n<MyDoc.boundCount;n++)
					drawBC(n,g1);//逐个画边界线
				#endregion

				#region 画观测井线圈
				Times12=new Font(timesFamily,12.0f,FontStyle.Regular,GraphicsUnit.Pixel);
				timesFamily=new FontFamily("Symbol");

				Font wingFont=new Font(timesFamily,12.0f,FontStyle.Regular,GraphicsUnit.Pixel);
				#region 白绿红画刷
				SolidBrush wingWhite=new SolidBrush(System.Drawing.Color.White);
				SolidBrush wingGreen=new SolidBrush(System.Drawing.Color.Green);
				SolidBrush wingRed=new SolidBrush(System.Drawing.Color.Red);
				#endregion
			
				int hh=MyDoc.getWellCount();
				#region 逐个画井的位置和名
				for(int k=0;k<hh;k++)
				{
					
					Point po;
                    po = new Point(0, 0);
					po=getNodeXY(MyDoc.getWell(k).elementNumber);
					po.X-=6;
					po.Y-=6;

					// Wells are coloured from the definition of the current stress period: green
					// for an observation point, red for any non-zero Q or C strength, white
					// otherwise.
					WellDefinition ww=MyDoc.getWellDefinition(CurStress,k);
					if(ww.isObservation)
						g1.DrawString("Å",wingFont,wingGreen,po);     //画井的图标
					else if(Math.Abs(ww.QStrength)>0|Math.Abs(ww.CStrength)>0)
						g1.DrawString("Å",wingFont,wingRed,po);
					else g1.DrawString("Å",wingFont,wingWhite,po);
					

					string wnamea=MyDoc.getWell(k).name;
					// Moves the name left by about 6 pixels for each half-character, so it sits
					// roughly centred over the well symbol.
					float wnn=wnamea.Length/2f;
					po.X-=(int)(6*wnn)-6;
					po.Y-=10;      //向上挪一点
					g1.DrawString(wnamea,Times12,wingWhite,po);
				}

				// Measurements are labelled with 1-based numbers at their model positions.
				for(int k=0;k<MyDoc.getNumMeasurement();k++)
				{
					PointF po=MyDoc.getMeasurement(k).position;
					po=Transfer(po.X,po.Y);
					po.X-=5;
					po.Y-=8;
					g1.DrawString("+ "+(k+1).ToString(),wingFont,wingWhite,po);
				}
				#endregion
				#endregion

				#region 边界检验

				Pen dfvvv= new Pen(System.Drawing.Color.White,1);


				//画现在选择的第一个点
				if(firstPoint>=0)
				{
					SolidBrush sb1=new SolidBrush(System.Drawing.Color.Red);
					if(MyDoc.isTrangle)
					{
                        PointF Pp = (PointF)MyDoc.triNodes[MyDoc.getBnd(firstPoint)];
						Pp=Transfer(Pp.X,Pp.Y);
						g1.FillRectangle(sb1,Pp.X-2,Pp.Y-2,4,4);
					}
					else
						g1.FillRectangle(sb1,getNodeXY(MyDoc.getBnd(firstPoint)).X-2,getNodeXY(MyDoc.getBnd(firstPoint)).Y-2,4,4);
					sb1.Dispose();
				}


				Pen hPen=new Pen(System.Drawing.Color.White,2);
				//Hatch笔刷，白色前景色阴影
				System.Drawing.Drawing2D.HatchBrush hBrush=new System.Drawing.Drawing2D.HatchBrush(
                System.Drawing.Drawing2D.HatchStyle.LightDownwardDiagonal, System.Drawing.Color.White, System.Drawing.Color.Black);
				hPen.Brush=hBrush;

				// Polygons being drawn: Bound on a grid, zonesNode on a triangle mesh, with a
				// hatched pen and no closing edge.
				if(Bound.Count>=2)
				{
					for(int k=1;k<Bound.Count;k++)
						g1.DrawLine(hPen,getNodeXY((int)Bound[k]),getNodeXY((int)Bound[k-1]));
				}
				if(zonesNode.Count>=2)
				{
					for(int k=0;k<zonesNode.Count-1;k++)
					{
						PointF po1=(PointF)zonesNode[k];
						PointF po2=(PointF)zonesNode[k+1];
						g1.DrawLine(hPen,Transfer(po1.X,po1.Y),Transfer(po2.X,po2.Y));
					}
				}
				#endregion
				#region 河流图填充
				if(River.Count>0)
				{
					// From here on g1 is a graphics object of the control made with CreateGraphics
					// rather than the one passed to Paint, and the triangle mesh below is drawn on
					// it too.
					g1=this.CreateGraphics();
					Pen pn=new Pen(Color.Cyan,3);
					int r1x,r1y,r2x,r2y;
					int kklhk=Convert.ToInt32(River[0]);
					int klg=GetNode2(kklhk);
					r1x=getNodeXY(klg).X;
					r1y=getNodeXY(klg).Y;
					timesFamily=new FontFamily("Times New Roman");
					Times12=new Font(timesFamily,12.0f,FontStyle.Bold,GraphicsUnit.Pixel);
					SolidBrush bbk=new SolidBrush(Color.Cyan);
					g1.DrawString("X",Times12,bbk,r1x-6,r1y-6);
					for(int k1=1;k1<River.Count;k1++)
					{
						kklhk=Convert.ToInt32(River[k1-1]);
						klg=GetNode2(kklhk);
						r1x=getNodeXY(klg).X;
						r1y=getNodeXY(klg).Y;
						kklhk=Convert.ToInt32(River[k1]);
						klg=GetNode2(kklhk);
						r2x=getNodeXY(klg).X;
						r2y=getNodeXY(klg).Y;
						g1.DrawLine(pn,r1x,r1y,r2x,r2y);
					}
				}
				#endregion
				#region 三角剖面图画出来
				if(MyDoc.isTrangle)
				{
					Pen trPen=new Pen(System.Drawing.Color.Red,1);
					Pen trePen=new Pen(System.Drawing.Color.SkyBlue,2);

					for(int k=0;k<MyDoc.elementCount;k++)
					{
						Element e1=MyDoc.Elements[k];
						PointF pp1,pp2,pp3;
						pp1=(PointF)MyDoc.triNodes[e1.Node1-1];
						pp2=(PointF)MyDoc.triNodes[e1.Node2-1];
						pp3=(PointF)MyDoc.triNodes[e1.Node3-1];
						g1.DrawLine(trPen,Transfer(pp1.X,pp1.Y),Transfer(pp2.X,pp2.Y));
						g1.DrawLine(trPen,Transfer(pp1.X,pp1.Y),Transfer(pp3.X,pp3.Y));
						g1.DrawLine(trPen,Transfer(pp3.X,pp3.Y),Transfer(pp2.X,pp2.Y));
					}

					SolidBrush bb=new SolidBrush(System.Drawing.Color.Blue);

                    int k1 = 0;
					// Zone 0 is the outer outline. Once sub-zones exist, only the sub-zones are
					// outlined.
					if(MyDoc.TriZones.Count>1)k1=1;

					for(int kz=k1;kz<MyDoc.TriZones.Count;kz++)
					{
						ArrayList al=(ArrayList)MyDoc.TriZones[kz];
						for(int kj=0;kj<al.Count;kj++)
						{
							PointF tp1=(PointF)MyDoc.Tripoints[(int)al[kj]];
							PointF tp2=new PointF();
							if(kj==al.Count-1)tp2=(PointF)MyDoc.Tripoints[(int)al[0]];
							else tp2=(PointF)MyDoc.Tripoints[(int)al[kj+1]];
							g1.DrawLine(trePen,Transfer(tp1.X,tp1.Y),Transfer(tp2.X,tp2.Y));
						}
					}

					// Triangles marked for refinement get a small blue square at their centroid.
					for(int kj=0;kj<addpoints.Count;kj++)
					{
						int nn=(int)addpoints[kj];
						Element e1=MyDoc.Elements[nn];
						PointF tp1=(PointF)MyDoc.triNodes[e1.Node1-1];
						PointF tp2=(PointF)MyDoc.triNodes[e1.Node2-1];
						PointF tp3=(PointF)MyDoc.triNodes[e1.Node3-1];
						PointF tp4=Transfer((tp1.X+tp2.X+tp3.X)/3,(tp1.Y+tp2.Y+tp3.Y)/3);
						g1.FillRectangle(bb,tp4.X-2,tp4.Y-2,4,4);
					}
					trPen.Dispose();
					bb.Dispose();
				}
				#endregion
				#region 释放内存
				hPen.Dispose();//释放笔刷
				dfvvv.Dispose();
				wingWhite.Dispose();
				gPen.Dispose();
				sb.Dispose();
				#endregion
			}
        #endregion

        #region 常用的一些方法
		/// <summary>
		/// getXY(i+1) gives the 1-based column and row of cell i. The fill starts at the left
		/// column line and at the upper row line, because the screen y axis points down.
		/// </summary>
		private void showEle(int i, Graphics g,Color co)
		{
			SolidBrush sb1=new SolidBrush(co);
			Point p1= MyDoc.getXY(i+1);
            float a1 = MyDoc.ColSpaces(p1.X - 1);
            float b1 = MyDoc.RowSpaces(p1.Y);
			PointF p3=Transfer(a1,b1);
            g.FillRectangle(sb1, p3.X, p3.Y, (MyDoc.ColSpaces(p1.X) - a1) * Oratio, (b1 - MyDoc.RowSpaces(p1.Y - 1)) * Oratio);
			sb1.Dispose();
		}

		private void showTriEle(int i, Graphics g,Color co)
		{
			PointF[] p3=new PointF[3];
			Element e1=MyDoc.Elements[i];
			p3[2]=(PointF)MyDoc.triNodes[e1.Node1-1];
			p3[1]=(PointF)MyDoc.triNodes[e1.Node2-1];
			p3[0]=(PointF)MyDoc.triNodes[e1.Node3-1];
			p3[0]=Transfer(p3[0].X,p3[0].Y);
			p3[1]=Transfer(p3[1].X,p3[1].Y);
			p3[2]=Transfer(p3[2].X,p3[2].Y);

			SolidBrush sb1=new SolidBrush(co);
			g.FillPolygon(sb1,p3);
			sb1.Dispose();
		}

        
        //通过PicWid和PicHei是控件的所占据的整个区域大小，确定原点和比例
		public void Init()
		{
            // With no columns defined, the earlier size and mapping are kept unchanged.
            if (MyDoc.NCol == 0) return;

			PicWid=(int)((Parent.Width-4)*myScale);
			PicHei=(int)((Parent.Height-4)*myScale);            //-4的目的就是滚动条的范围不会超过控件 

			float x,y;
            x = MyDoc.ColSpaces(MyDoc.NCol - 1);            //最右列的长度
            y = MyDoc.RowSpaces(MyDoc.NRow - 1);
			int wi,hei;

            if (MyDoc.selectedPro == -1)
            {
                wi = PicWid - 2 * spaX - leftX;
                hei = PicHei - 2 * spaY - bottomY;
            }
            else
            {
                wi = PicWid - 2 * spaX - rightX - leftX;
                hei = PicHei - 2 * spaY - bottomY - topY;
            }            

			float ra1=wi/x;                    //宽的放大倍数
			float ra2=hei/y;                   //指高的放大倍数
			if(ra1<ra2)
				Oratio=ra1;
			else Oratio=ra2;

			float wi2=x*Oratio;
			float hei2=y*Oratio;

			// Centres the domain horizontally in the space left after the margins; Oy is the
			// screen row of model y = 0, the bottom edge.
			Ox=(wi-wi2)/2+spaX+leftX;
            if (MyDoc.selectedPro == -1) Oy = (hei2 + hei) / 2f + spaY;
            else Oy = (hei2 + hei) / 2f + spaY + topY;   //原点所在
		}

		/// <summary>
		/// Model to screen; y is negated because screen rows grow downward.
		/// </summary>
		private PointF Transfer(float a,float b)
		{
            return new PointF() { X = a * Oratio + Ox, Y = -b * Oratio + Oy };//返回PointF结构元素
		}

		/// <summary>
		/// Exact inverse of Transfer, except that the input is in whole pixels.
		/// </summary>
		private PointF TransferBack(int a,int b)
		{
            return new PointF() { X = (a - Ox) / Oratio, Y = (Oy - b) / Oratio, };
		}


		/// <summary>
		/// Picks a round step of about a fifth to a tenth of lng, from 1, 2, 4 or 5 times a power
		/// of ten. For example, 13 gives 4, 60 gives 10, 100 gives 20 and 1 gives 1. If lng is 0,
		/// nothing passes the loop test and the result is 200000.
		/// </summary>
		private int Getspace(int lng)//lng指的是总长度
		{
			int s1=0;
			float s2=0;
			float s3=0;
			for(int i=1;i<=20;i++)
			{
				s2=(float)(lng/(Math.Pow(10,6-i)));//用整体长度除之
				if(s2>0.9)
				{
					s1=i;
					break;
				}
			}
			if(s2>5)s3=1f;
			else if(s2<=5&s2>2)s3=0.5f;
			else if(s2<=2&s2>1.2)s3=0.4f;
			else s3=0.2f;

			s3=(float)(s3*(Math.Pow(10,6-s1)));   //最小那格的大小
			s1=(int)s3;
			if(s1==0)s1=1;
			return s1;
		}


		/// <summary>
		/// Rounds a tenth of len up to two significant digits; 1234 becomes 123.4, then 13 units of
		/// 10, so 130.
		/// </summary>
		private float getinterval(float len)
		{
            len = len / 10f;
			float log10 = (float)Math.Log10(len);
			int nlog10 = (int)log10;
			if (log10 < nlog10) nlog10--;
			nlog10 = nlog10 - 1;
			float unit = (float)Math.Pow(10, nlog10);
			int nnlen = (int)(len / unit);
            if (len / unit - nnlen > nnlen * 1e-4) nnlen = nnlen + 1;
			return (float)(nnlen * unit);
		}
		#endregion
		/// <summary>
		/// Left-button actions depend on Editsta. Cell modes convert the click to column and row
		/// with getPos, node modes with getNode, and triangle modes pick the nearest triangle or
		/// node. Any other button undoes the last vertex or pick of the current mode. Nearly every
		/// branch ends with Refresh then PlotRiver.
		/// </summary>
		private void myMouseDown(object sender, MouseEventArgs ex)
		{
			// Short property names, shown in the edit panel as SS[SelectedIndex - 2]; index 12 is
			// the idm entry.
			string[] SS=new string[]{"Ksx","Ksy","n","Ss","αx","βx","αy","βy","αm","βm","Wcs","Wcv","Model","Dl","Dt","Dm","ρb","Dnapl"};

			Point p1 =new Point();
			int nn1,nn2;
			int num=0;
			nn1=MyDoc.XNum;
			nn2=MyDoc.YNum;
			moux=ex.X;
			mouy=ex.Y;
			labText.Visible=false;
			if( ex.Button == MouseButtons.Left  )
			{
				switch (Editsta)
				{
					case 1:  //元素编辑

                        #region 三角元素的添加
                        // A triangle is marked for refinement only once; clicking a marked
                        // triangle again changes nothing.
                        if (MyDoc.isTrangle)
						{
							int num1=getTriElement(ex.X,ex.Y);
							bool isnewpoint=false;
							for(int i=0;i<addpoints.Count;i++)
							{
								if((int)addpoints[i]==num1)
								{isnewpoint=true;break;}
							}
							if(!isnewpoint)
							{
								addpoints.Add(num1);
								this.Refresh();
								PlotRiver();
							}
						}
                        #endregion 
                        else
                        {
                            p1 = getPos(ex.X, ex.Y);
                            if (p1.X > 0 & p1.Y > 0 & p1.X <= nn1 & p1.Y <= nn2)
                            {
                                // Cell index from the 1-based column X and row Y: with XNum 10, X
                                // = 3 and Y = 2 give 3 + 10 - 1 = 12.
                                num = p1.X + (p1.Y - 1) * nn1 - 1;
                                drawEle(num);
                                this.Refresh();
                                PlotRiver();
                            }
                        }
						break;
					case 8: //删除元素
						p1=getPos(ex.X,ex.Y);
						if(p1.X>0&p1.Y>0&p1.X<=nn1&p1.Y<=nn2)
						{
							num=p1.X+(p1.Y-1)*nn1-1;  //转化成一维数组的编号
							cutEle(num);
							this.Refresh();
							PlotRiver();
						}
						break;
					// Drag modes only record the anchor here; myMouseMove draws the band and
					// myMouseUp applies it.
					case 9:
					case 28: //窗口拉伸事件按钮
					case 2: //矩形定义
						//生成的矩形初始点
						cx=ex.X;
						cy=ex.Y;
						drawNow=true;
						break;
					// Polygon modes: each left click adds a vertex, and closing the polygon
					// applies the action to everything inside. 3 and 7 set materials, 25 deletes
					// cells, 26 sets one property and 27 builds triangle zones.
					case 25://多边形删除
					case 26://多边形编辑
					case 3://多边形材料定义
					case 7:
					case 27:
						{
							if(!drawNow)
							{
								zonesNode.Clear();
								Bound=new ArrayList();
								drawNow=true;
							}
							p1=getNode(ex.X,ex.Y);
							if(p1.X>0&p1.X<=nn1+1&p1.Y>0&p1.Y<=nn2+1)
							{
								bool closed=false;
								// On a triangle mesh the polygon closes when the squared distance
								// to the first vertex is below MyDoc.YSpace; with YSpace 50 that
								// means within about 7.07 model units. Mode 7 then recolours
								// triangles, and every other mode re-meshes.
								if(MyDoc.isTrangle&zonesNode.Count>2)
								{
									PointF pxy=TransferBack(ex.X,ex.Y);
									PointF pp=(PointF)zonesNode[0];
									float dis1=(pxy.X-pp.X)*(pxy.X-pp.X)+(pxy.Y-pp.Y)*(pxy.Y-pp.Y);
									if(dis1<MyDoc.YSpace)//回到起点，多边形闭合
									{
										if(Editsta==7)
											TriZoneMat();
										else CreateTri();
										drawNow = false;
										this.Refresh();
										PlotRiver();
										closed=true;
									}
								}
								if(!closed)
								{
									// Node number from the 1-based node column and row; there are
									// XNum + 1 nodes per row, so with XNum 10 node (1,2) is 12.
									num = p1.X + (p1.Y - 1) * (nn1 + 1);
									// On a grid the polygon closes when a fourth or later click
									// lands on the same node as the first vertex.
									if(Bound.Count>2)
									{
										Point pp=new Point();
										pp = getNodePos((int)Bound[0]);
										int dd1=(pp.X-p1.X)*(pp.X-p1.X)+(pp.Y-p1.Y)*(pp.Y-p1.Y);
										if(dd1<1)
										{
											//创建进度条,编辑栅格元素时要用
											waitdia frmwait=new waitdia();
											// Mode 26 asks for the value first and widens the
											// legend range to include it. Cancelling abandons the
											// polygon and leaves the cells unchanged.
											if(Editsta==26)
											{
												inputDia id=new inputDia(MyDoc.selectedPro,MyDoc.materialCount);
												if(id.ShowDialog()==DialogResult.OK)
												{
													chval=id.ranman;
													if(chval>MyDoc.maxNumber)
													{
														MyDoc.maxNumber=chval;
														MyDoc.newNumber();
													}
													if(chval<MyDoc.minNumber)
													{
														MyDoc.minNumber=chval;
														MyDoc.newNumber();
													}
												}
												else
												{	drawNow=false;return;}
											}
											frmwait.Show();
											frmwait.Refresh();
											if (Editsta == 7)   //编辑随机材料
											{
												List<float> mlc = MyDoc.Colcenters();
												List<float> mlr = MyDoc.Rowcenters();
												for (int i = 0; i < mlc.Count; i++)
												{
													for (int j = 0; j < mlr.Count; j++)
													{
														if (pnpoly(new PointF(mlc[i], mlr[j])))
															changeMmateriale(i, j);
													}
												}
												drawNow = false;
												this.Refresh();
												PlotRiver();
												frmwait.Dispose();
											}
											else
											{
												// Each cell is tested by its centre point, so a cell
												// counts as inside when its centre is inside the
												// polygon.
												for(int j=0;j<nn1;j++)
												{
													for(int j2=0;j2<nn2;j2++)
													{
														int kkn=j+j2*nn1;
														PointF p11=new PointF((MyDoc.ColSpaces(j)+MyDoc.ColSpaces(j+1))/2f,
															(MyDoc.RowSpaces(j2) + MyDoc.RowSpaces(j2 + 1)) / 2f);
														if(pnpoly(p11))
														{
															if(Editsta==3)
																drawEle(kkn);
															else if(Editsta==25)
																cutEle(kkn);
															else if(Editsta==26)
															{
																int h=MyDoc.selectedPro;
																switch(h)
																{
																	case -1:
																		break;
																	case 12:
																		byte nnn=Convert.ToByte(chval);
																		MyDoc.setidm(kkn,nnn);
																		break;
																	default:
																		float nn=chval;
																		// selectedPro 12 addresses idm, so property indexes
																		// above 12 sit one lower in the element's array;
																		// selectedPro 13 writes property 12.
																		MyDoc.setElementPro(kkn,MyDoc.selectedPro>12?MyDoc.selectedPro-1:MyDoc.selectedPro,nn);
																		break;
																}
															}
														}
													}
												}
												Bound=new ArrayList();
												frmwait.Dispose(); 
												this.Refresh();
												PlotRiver();
												drawNow=false;
											}
											closed=true;
										}
									}
								}
								// After a polygon closes, a left click is sent at the cursor and a
								// right click 10 pixels above it, in that order.
								if(closed)
								{
									//模拟鼠标左右键各点击一次
									Point mp=Control.MousePosition;
									SetCursorPos(mp.X,mp.Y);
									mouse_event(MouseEventFlag.LeftDown,0,0,0,UIntPtr.Zero);
									mouse_event(MouseEventFlag.LeftUp,0,0,0,UIntPtr.Zero);
									SetCursorPos(mp.X,mp.Y-10);
									mouse_event(MouseEventFlag.RightDown,0,0,0,UIntPtr.Zero);
									mouse_event(MouseEventFlag.RightUp,0,0,0,UIntPtr.Zero);
								}
								else if(MyDoc.isTrangle)
								{
									PointF tr = TransferBack(ex.X, ex.Y);
									zonesNode.Add(tr);
									cx=ex.X;cy=ex.Y;
								}
								else
								{
									// Grid vertices snap to the clicked node, and the rubber-band
									// anchor moves to that node's screen position.
									Bound.Add(num);
									Point po=getNodeXY(num);
									cx=po.X;cy=po.Y;
								}
							}
						}
						break;
					case 4://显示元素信息
						p1=getPos(ex.X,ex.Y);
						if(p1.X>0&p1.Y>0&p1.X<=nn1&p1.Y<=nn2)
						{
							num=p1.X+(p1.Y-1)*nn1-1;
							if(MyDoc.isElement(num))
							{
								// Row 1 is at the bottom of the screen, so a click in the lower
								// half places the box above the cursor; the same rule on columns
								// keeps the box inside the domain.
								if(p1.Y<nn2*0.5)
									labText.Top=ex.Y-labText.Height;
								else
									labText.Top=ex.Y;
								if(p1.X<nn1*0.5)
									labText.Left=ex.X;
								else
									labText.Left=ex.X-labText.Width;

								labText.Text = "Element:" + Convert.ToString(MyDoc.getElementID(num)) +
									"\r\nNode:" + Convert.ToString(MyDoc.getElementNode1(num)) + "  " +
									Convert.ToString(MyDoc.getElementNode2(num)) + "  " + Convert.ToString(MyDoc.getElementNode3(num)) + "  " +
									Convert.ToString(MyDoc.getElementNode4(num)) + "\r\nMaterial:" + Convert.ToString(MyDoc.getMaterial(num));
								labText.Visible=true;
							}
						}
						break;
					// The picked node is first replaced by its index in the boundary node list;
					// nodes not on the boundary are ignored. The first click fixes Bpoint. The
					// second fixes Epoint and, when other boundaries exist, the walking direction.
					// When this is the first boundary, a third click chooses the direction.
					case 5://添加边界
						{
							bool tt=false;
							if(MyDoc.isTrangle)
							{
								num=getTriNode(ex.X,ex.Y);
								tt=true;
							}
							else
							{
								p1=getNode(ex.X,ex.Y);
								if(p1.X>0&p1.X<=nn1+1&p1.Y>0&p1.Y<=nn2+1)
								{
									tt=true;
									num=p1.X+(p1.Y-1)*(nn1+1);
								}
							}
							if(tt)
							{
								tt=false;
								for(int kkn=0;kkn<MyDoc.boundNodeCount;kkn++)
								{
									if(MyDoc.getBnd(kkn)==num){tt=true;num=kkn;break;}
								}
							}
							if(tt)
							{
								for(int kkn=0;kkn<MyDoc.boundCount;kkn++)
								{
									BCLine bl=MyDoc.getBoundary(kkn);
									int bp=bl.Bpoint;
									int ep=bl.Epoint;
									//如果结点的位置在任何一个边界上的结点之间，则不能赋值
									if(bp<=num&num<=ep&bl.Stp==1)
									{tt=false;break;}
									// Stp 1 covers indexes Bpoint to Epoint, and Stp -1 covers the
									// wrap-around part outside them. With 20 boundary nodes, B = 5
									// and E = 12 block 5..12 for Stp 1, and 0..5 plus 12..19 for
									// Stp -1. A node already covered cannot start a new line.
									if((num<=bp|num>=ep)&bl.Stp==-1)
									{tt=false;break;}
								}
								if (tt)
								{
									if (myBcl.Bpoint == -1)
									{
										myBcl = new BCLine();
										myBcl.Bpoint = num;
										firstPoint = num;
										this.Refresh();
										PlotRiver();
									}
									else
									{
										if (myBcl.Epoint != 0)
										{
											if (myBcl.Bpoint > myBcl.Epoint)
											{
												int sss=myBcl.Epoint;
												myBcl.Epoint=myBcl.Bpoint;
												myBcl.Bpoint=sss;
											}
											// Third click, first boundary only: a node in (Bpoint,
											// Epoint] walks forward; any other node walks backward
											// through the wrap.
											if (num > myBcl.Bpoint & num <= myBcl.Epoint)
											{
												myBcl.Stp = 1;
												PlotBC();
											}
											else if (num <= myBcl.Bpoint | num > myBcl.Epoint)
											{
												myBcl.Stp = -1;
												PlotBC();
											}
										}
										else if (num != myBcl.Bpoint)
										{
											if (MyDoc.boundCount == 0)
											{
												myBcl.Epoint = num;
												myBcl.Stp = 0;
											}
											else
											{
												bool isorin = false;
												myBcl.Epoint = num;
												if (myBcl.Bpoint > myBcl.Epoint)
												{
													int sss = myBcl.Epoint;
													myBcl.Epoint = myBcl.Bpoint;
													myBcl.Bpoint = sss;
												}
												// If any existing boundary endpoint lies strictly
												// between the two picks, the forward walk would
												// cross it, so the new line walks backward instead.
												for (int k = 0; k < MyDoc.boundCount; k++)
												{
													BCLine ddd = MyDoc.getBoundary(k);
													int t1 = ddd.Bpoint;
													int t2 = ddd.Epoint;
													if (t1 < myBcl.Epoint & t1 > myBcl.Bpoint)
													{
														isorin = true;
														break;
													}
													if (t2 < myBcl.Epoint & t2 > myBcl.Bpoint)
													{
														isorin = true;
														break;
													}
												}
												if (isorin)
													myBcl.Stp = -1;
												else
													myBcl.Stp = 1;
												PlotBC();
											}
										}
									}
								}
							}
						}
						break;
					// Modes 10 and 11 first look for a boundary containing the node strictly
					// inside its range; failing that, they look for boundaries ending at the node.
					// A node shared by two lines is remembered in fd1 and fd2, and a later click
					// decides between them.
					case 11://编辑边界
					case 10://删除边界
						{
							bool tt=false;
							int t1=0,t2=0;
							p1=getNode(ex.X,ex.Y);
							if(p1.X>0&p1.X<=nn1+1&p1.Y>0&p1.Y<=nn2+1)
							{
								if (MyDoc.isTrangle)
									num = getTriNode(ex.X, ex.Y); //结点的编号
								else
									num = p1.X + (p1.Y - 1) * (nn1 + 1);
								for (int kkn = 0; kkn < MyDoc.boundNodeCount; kkn++)
								{
									if (MyDoc.getBnd(kkn) == num) { tt = true; num = kkn; break; }
								}
								if(tt)
								{
									int found=0;
									for (int kkn = 0; kkn < MyDoc.boundCount; kkn++)
									{
										BCLine bl=MyDoc.getBoundary(kkn);
										// & binds tighter than |, so this reads as (inside and Stp
										// 1) or (outside and Stp -1).
										if(num>bl.Bpoint&num<bl.Epoint&bl.Stp==1|(num<bl.Bpoint|num>bl.Epoint)&bl.Stp==-1)
										{
											if(Editsta==10)
											{
												push();
												delBoundary(kkn,true);
											}
											else editBound(kkn);
											this.Refresh();
											PlotRiver();
											break;
										}
										if(num==bl.Epoint|num==bl.Bpoint)
										{
											found++;
											if(found==1)t1=kkn;
											else t2=kkn;
										}
									}
									if(found==1)
									{
										if(Editsta==10)
										{
											push();
											delBoundary(t1,true);
										}
										else editBound(t1);
										this.Refresh();
										PlotRiver();
									}
									else if(found==2)
									{
										// Acts on t1 only when exactly one of t1 and t2 matches
										// the pair remembered earlier; otherwise the current pair
										// is remembered for the next click.
										if(t1==fd1&t2!=fd2|t1==fd2&t2!=fd1)
										{
											if(Editsta==10)
											{
												push();
												delBoundary(t1,true);
											}
											else editBound(t1);
											this.Refresh();
											PlotRiver();
											fd1=-1;
											fd2=-1;
										}
										else if(t1!=fd1&t2==fd2|t1!=fd2&t2==fd1)
										{
											if(Editsta==10)
											{
												push();
												delBoundary(t1,true);
											}
											else editBound(t1);
											this.Refresh();
											PlotRiver();
											fd1=-1;
											fd2=-1;
										}
										else
										{
											fd1=t1;
											fd2=t2;
										}
									}
								}
							}
						}
						break;
					// The cell test uses the grid even on a triangle mesh; the triangle itself is
					// then found as in mode 1.
					case 6:
						p1=getPos(ex.X,ex.Y);
						if(p1.X>0&p1.Y>0&p1.X<=nn1&p1.Y<=nn2)
						{
							// On a triangular mesh the clicked triangle is found as case 1 finds it.
							if(MyDoc.isTrangle)disEle(getTriElement(ex.X,ex.Y),-1);
							else disEle(p1.X-1,p1.Y-1);
							this.Refresh();
							PlotRiver();
						}
						break;
					case 12://增加井
					case 13://删除井
					case 14://编辑井
					case 15:
					case 16:
					case 17:
					case 32:
					case 33:
					case 34:
					case 35:
					case 36:
					case 37:
					case 38:
					case 39:
						p1=getNode(ex.X,ex.Y);
						// Well modes act only on nodes with a positive ID. Modes 32 to 37 and 39
						// reach here but change nothing except the redraw.
						if(p1.X>0&p1.Y>0&p1.X<=nn1+1&p1.Y<=nn2+1)
						{
							num=p1.X+(p1.Y-1)*(nn1+1);
							if(MyDoc.getNode(num-1).ID>0)
							{
								if(Editsta==12)addWell(num);
								else if(Editsta==13)deleteWell(num);
								else if(Editsta==14)editWell(num);
								else if(Editsta==38)editWellDefinition(num);
								else if(Editsta==15|Editsta==16){push();addObservations(MyDoc.getNode(num-1).ID,null,"OB"+MyDoc.getNode(num-1).ID,CurStress);}
								else if(Editsta==17)cutObservation(num);
							}
						}
						this.Refresh();
						PlotRiver();
						break;
					case 18:  //制作河流
						this.Focus();
						p1 = getNode(ex.X, ex.Y);
						if(p1.X>0&p1.Y>0&p1.X<=nn1+1&p1.Y<=nn2+1)
						{
                            num = p1.X + (p1.Y - 1) * (nn1 + 1);
							if(MyDoc.getNode(num-1).ID>0)
							{
								int nn=MyDoc.getNode(num-1).ID;
								int t1=0;
								for(int ii=0;ii<River.Count;ii++)
								{
									// A node ID already in the river is not added a second time.
									if(Convert.ToInt32(River[ii])==nn)t1=1;
								}
								if(t1==0)
								{
									River.Add(nn);
									this.Refresh();
									PlotRiver();
								}
							}
						}
						break;
					case 19:
					case 20:
						break;
					case 21://插入行列
						if(lineDir!=0)
						{
							// With type 1, lineSpace percent of the row or column width is
							// inserted; with type 2, lineSpace model units are inserted. A width
							// of 100 with 50 percent inserts 50, while an absolute 120 is refused
							// with a warning because it exceeds 100.
							if(lineSpaceType==1|lineSpaceType==2)//只插入一列的情况
							{
								float sp;
                                if (lineDir == 1)
                                    sp = MyDoc.RowSpaces(line) - MyDoc.RowSpaces(line - 1);
                                else
                                    sp = MyDoc.ColSpaces(line) - MyDoc.ColSpaces(line - 1);
								float sp1;
								if(lineSpaceType==1)sp1=sp*lineSpace*0.01f;
								else 
									sp1=lineSpace;
								if(sp1<sp)
								{	
									push();
									MyDoc.addLine(lineDir,line,sp1,true);
									this.Refresh();
									PlotRiver();
								}
								else
									MessageBox.Show("The space to insert is bigger than original size","MMOC",
										MessageBoxButtons.OK,MessageBoxIcon.Warning);
							}
							else
							{
								push();
                                // Any other type hands lineSpace to addMutiLine as a whole number.
                                MyDoc.addMutiLine(lineDir, line, (int)lineSpace, true);
								this.Refresh();
								PlotRiver();
							}
						}
						break;
					// Refinement: initial conditions are copied for lineSpaceType - 1 new lines
					// before the document inserts them, and the node limit control is then reset
					// to the new node count.
					case 40:
						if(lineDir!=0)
						{
							push();
							int nCol=MyDoc.XNum+1;
							updateCondition(lineDir,line-1,lineSpaceType-1,nCol);
                            MyDoc.addMutiLine(lineDir, line, lineSpaceType, false);
							initMaxNum.Value=NodeCount;
							this.Refresh();
							PlotRiver();
						}
						break;
					case 22:
						if(lineDir!=0)
						{
							push();
                            MyDoc.deleteLine(lineDir, line);
							this.Refresh();
							PlotRiver();
						}
						break;
					case 24://对某个参数进行逐个赋值和材料类型等
						p1=getPos(ex.X,ex.Y);
						// Indexes 0 and 1 are Zone and Material, so per-element editing starts at
						// index 2 and selpro = SelectedIndex - 2. For example, index 15 gives
						// selpro 13, which maps to property 12, while selpro 12 is the idm byte.
						if(p1.X>0&p1.Y>0&p1.X<=nn1&p1.Y<=nn2&ModiMatCombo.SelectedIndex>1)
						{
							num=MyDoc.isTrangle?getTriElement(ex.X,ex.Y):p1.X+(p1.Y-1)*nn1-1;
							if(MyDoc.isElement(num))
							{
								string modi=ModiMatCombo.SelectedItem.ToString();
								float cPhy=0;
								int selpro=ModiMatCombo.SelectedIndex-2;
								if(selpro<12)
                                    cPhy = MyDoc.getElementPro(num, selpro);
                                else if (selpro == 12)
                                    cPhy = MyDoc.getidm(num);
                                else
                                    cPhy = MyDoc.getElementPro(num, selpro - 1);

								elementProDia epd=new elementProDia(modi,cPhy);
								epd.ShowDialog(this);
								if(epd.DialogResult==DialogResult.OK)
								{
									cPhy=epd.proData;
									if(selpro<12)
                                        MyDoc.setElementPro(num, selpro, cPhy);
                                    else if(selpro==12)
                                        MyDoc.setidm(num, (byte)cPhy);
                                    else
                                        MyDoc.setElementPro(num, selpro - 1, cPhy);

                                    // Rebuilds the legend range, which a new value may change.
                                    MyDoc.createNumber(ModiMatCombo.SelectedIndex);
									panel.Visible=false;
									this.Refresh();
									PlotRiver();
								}
							}
						}
						break;
					// Unlike mode 24, the panel edits inline and proTextValid commits on Return;
					// CurrentEle keeps the target element between the two events.
					case 23://在面板中修改元素参数
						p1=getPos(ex.X,ex.Y);
						if(p1.X>0&p1.Y>0&p1.X<=nn1&p1.Y<=nn2)
						{
							num=MyDoc.isTrangle?getTriElement(ex.X,ex.Y):p1.X+(p1.Y-1)*nn1-1;
							CurrentEle=num;
							if(MyDoc.isElement(num))
							{
								if(p1.Y<nn2*0.5)
									panel.Top=ex.Y-panel.Height;
								else
									panel.Top=ex.Y;
								if(p1.X<nn1*0.5)
									panel.Left=ex.X;
								else
									panel.Left=ex.X-panel.Width;

								if(MyDoc.selectedPro==-1)proLabel.Text="Zone";
								else proLabel.Text=SS[ModiMatCombo.SelectedIndex-2];

								if(MyDoc.selectedPro==-1)
								{
                                    proText.Text = Convert.ToString(MyDoc.getMaterial(num));
								}else if(MyDoc.selectedPro==12)
								{
                                    proText.Text = Convert.ToString(MyDoc.getidm(num));
								}
								else
                                    proText.Text = Convert.ToString(MyDoc.getElementPro(num, MyDoc.selectedPro > 12 ? MyDoc.selectedPro - 1 : MyDoc.selectedPro));

								panel.Visible=true;
								proText.Focus();
								proText.Select(0,proText.Text.Length);
							}
						}
						break;
					case 29://add measurement
					case 30://delete measurement
					case 31://edit measurements
						p1=getPos(ex.X,ex.Y);
						if(p1.X>0&p1.Y>0&p1.X<=nn1&p1.Y<=nn2)
						{
                            PointF p = TransferBack(ex.X, ex.Y);
							num=p1.X+(p1.Y-1)*nn1-1;
							// The measurement position is snapped to the centre of the element
							// clicked, whatever the exact click point.
							int i=MyDoc.isTrangle?getTriElement(ex.X,ex.Y):MyDoc.getElementID(num)-1;
							p.X=getCenters()[i].X;p.Y=getCenters()[i].Y;

							if(Editsta==29)
							{
								addMeasure(p);
								// The row addMeasure has just appended is filled with the position
								// and the element's 16 properties. The document's measurement list
								// is then rebuilt from the table, whose property columns start at
								// index 2.
								int n=MeaTable.Rows.Count-1;
								MeaTable.Rows[n][0]=p.X;
								MeaTable.Rows[n][1]=p.Y;
								MeaTable.Rows[n][2]=MyDoc.Elements[i].MateriaPro0;
								MeaTable.Rows[n][3]=MyDoc.Elements[i].MateriaPro1;
								MeaTable.Rows[n][4]=MyDoc.Elements[i].MateriaPro2;
								MeaTable.Rows[n][5]=MyDoc.Elements[i].MateriaPro3;
								MeaTable.Rows[n][6]=MyDoc.Elements[i].MateriaPro4;
								MeaTable.Rows[n][7]=MyDoc.Elements[i].MateriaPro5;
								MeaTable.Rows[n][8]=MyDoc.Elements[i].MateriaPro6;
								MeaTable.Rows[n][9]=MyDoc.Elements[i].MateriaPro7;
								MeaTable.Rows[n][10]=MyDoc.Elements[i].MateriaPro8;
								MeaTable.Rows[n][11]=MyDoc.Elements[i].MateriaPro9;
								MeaTable.Rows[n][12]=MyDoc.Elements[i].MateriaPro10;
								MeaTable.Rows[n][13]=MyDoc.Elements[i].MateriaPro11;
								MeaTable.Rows[n][14]=MyDoc.Elements[i].MateriaPro12;
								MeaTable.Rows[n][15]=MyDoc.Elements[i].MateriaPro13;
								MeaTable.Rows[n][16]=MyDoc.Elements[i].MateriaPro14;
								MeaTable.Rows[n][17]=MyDoc.Elements[i].MateriaPro15;

								MeaTable.AcceptChanges();
                                List<measurement> lis = new List<measurement>();
								for(int j=0;j<getMeasureNum();j++)
								{
									measurement me=new measurement(getMeasurement(j).position);
									float[] tp=new float[16];
									for(int k=0;k<16;k++)
									{
										if(MeaTable.Rows[j][k]!=null)
											tp[k]=Convert.ToSingle(MeaTable.Rows[j][k+2]);
									}
									me.Parameter=tp;
									lis.Add(me);
								}
								setMeasurements(lis);
							}
							else if(Editsta==30)
								deleteMeasure(p);
						}
						break;
					default:
						break;
				}
			}
			else
			{
				// Right click in a grid polygon mode removes the last vertex and moves the anchor
				// back; removing the last one ends the drawing.
				if((Editsta==3|Editsta==7|Editsta==25|Editsta==26)&Bound.Count>0)
				{
					Bound.RemoveAt(Bound.Count-1);
					if(Bound.Count>0)
					{
                        int po = (int)Bound[Bound.Count - 1];
						Point p=getNodeXY(po);
						cx=p.X;cy=p.Y;
					}
					else
					{
						drawNow=false;
						this.Refresh();
						PlotRiver();
					}
				}
				else if((Editsta==3|Editsta==27)&zonesNode.Count>0)
				{
					zonesNode.RemoveAt(zonesNode.Count-1);
					if(zonesNode.Count>0)
					{
						PointF ch=(PointF)zonesNode[zonesNode.Count-1];
						ch=Transfer(ch.X,ch.Y);
						cx=(int)ch.X;cy=(int)ch.Y;
					}
					else
					{	
						drawNow=false;}
					this.Refresh();
					PlotRiver();
				}
				else if(Editsta==5)
				{
					// Right click in mode 5 abandons a boundary whose start node has been picked.
					firstPoint=-1;
					myBcl.Bpoint=-1;
					this.Refresh();
					PlotRiver();
				}
				else if(Editsta==18&River.Count>0)
				{
					River.RemoveAt(River.Count-1);
					this.Refresh();
					PlotRiver();
				}
			}
		}

        /// <summary>
        /// Keeps iniList in node-ID order when lines are refined. lineDir 1 copies the entries of
        /// the active nodes in the rows above and below the band; lineDir 2 does the same for the
        /// columns to the left and right. nSpace is split as tmp = nSpace/2 and resd = nSpace -
        /// tmp; for example, nSpace 3 gives 2 copies of the lower side and 1 of the upper side.
        /// </summary>
        private void updateCondition(int lineDir,int line,int nSpace,int xbak)
        {
                int tmp=nSpace/2;
		int resd=nSpace-tmp;
                List<initCon> list1=new List<initCon>();
                List<initCon> list2=new List<initCon>();
                if (lineDir == 1)
                {
                    int nnn = (MyDoc.XNum + 1) * (line + 1);  //在节点中的下标
                    for (int i = 0; i < MyDoc.XNum + 1; i++)
                    {
                        int id = MyDoc.getNode(nnn + i).ID;
                        int id1 = MyDoc.getNode(nnn + i - MyDoc.XNum - 1).ID;
                        if (id1 > 0 && id > 0)
                        {
                            list2.Add(iniList[id - 1]);
                            list1.Add(iniList[id1 - 1]);
                        }
                    }
                    for (int i = 0; i < MyDoc.XNum + 1; i++)
                    {
                        int id = MyDoc.getNode(nnn + i).ID;
                        if (id > 0)
                        {
                            nnn=id-1;
                            break;
                        }
                    }
                    // Both inserts use the same index, so the lower row's copies, inserted last,
                    // end up before the upper row's copies.
                    for (int i = resd; i < nSpace; i++)
                    {
                        for (int j = list2.Count - 1; j >= 0; j--)
                            iniList.Insert(nnn, list2[j]);
                    }
                    for (int i = 0; i < resd; i++)
                    {
                        for (int j = list1.Count - 1; j >= 0; j--)
                            iniList.Insert(nnn, list1[j]);
                    }
                }
                else
                {
                    List<int> idindex = new List<int>();
                    for (int j = 0; j < MyDoc.YNum + 1; j++)
                    {
                        int nnn = (MyDoc.XNum + 1) * j + line;        //按某列计算
                        int id = MyDoc.getNode(nnn).ID;
                        int id1 = MyDoc.getNode(nnn + 1).ID;
                        if (id > 0 && id1 > 0)
                        {
                            idindex.Add(id);
                            list2.Add(iniList[id1 - 1]);
                            list1.Add(iniList[id - 1]);
                        }
                    }
                    // Rows are processed from the last to the first so that inserting entries
                    // never shifts the IDs of rows not yet handled.
                    for (int j = list1.Count - 1; j >= 0; j--)
                    {
                        for (int i = resd; i < nSpace; i++)
                            iniList.Insert(idindex[j] + 1, list2[j]);
                        for (int i = 0; i < resd; i++)
                            iniList.Insert(idindex[j], list1[j]);
                    }
                }
                // The document is changed only after iniList has been read, because the loops
                // above read node IDs from the grid as it was before refinement.
                MyDoc.updateRefine(lineDir, line, nSpace, xbak);
        }




		private void myMouseMove(object sender, MouseEventArgs ex)
		{
            // The status bar shows model coordinates to one decimal place, plus the element ID
            // when the cursor is over a cell with an element.
            float px = (ex.X - Ox) / Oratio, py = (Oy - ex.Y) / Oratio;
			statusPanel.Text="X:"+px.ToString("F1")+" Y:"+py.ToString("F1")+"  ";     // F1表示保留小数点后一位

			if(!MyDoc.isTrangle)
			{
				Point pp=getPos(ex.X,ex.Y);
				if(pp.X>0&pp.Y>0&pp.X<=MyDoc.XNum&pp.Y<=MyDoc.YNum)
				{
					int nn=pp.X+(pp.Y-1)*MyDoc.XNum-1;
					if(MyDoc.isElement(nn))
					{
                        statusPanel.Text+="Element " + MyDoc.getElementID(nn).ToString(); 
					}
				}
				 pp=getNode(ex.X,ex.Y);
			}
			
			// While drawing, every move repaints the whole control and then draws the rubber band
			// directly on it, so the previous band disappears.
			if(drawNow)
			{
                Graphics g1 = this.CreateGraphics();

                Pen pn = new Pen(System.Drawing.Color.White, 1);
                System.Drawing.Drawing2D.HatchBrush hBrush = new System.Drawing.Drawing2D.HatchBrush(
                    System.Drawing.Drawing2D.HatchStyle.LightHorizontal,
                    System.Drawing.Color.White, System.Drawing.Color.Black);//阴影笔刷，水平细线
                pn.Brush = hBrush;
				switch(Editsta)
				{
					case 2:
					case 9:
                    case 28: //窗口拉伸事件按钮
						this.Refresh();
						PlotRiver();
						g1.DrawRectangle(pn,cx,cy,ex.X-cx,ex.Y-cy);
						break;
					case 18:
						pn.Color=System.Drawing.Color.White;
						this.Refresh();
						PlotRiver();
						g1.DrawLine(pn,cx,cy,ex.X,ex.Y);
						break;
					case 3:
					case 7:
					case 25:
					case 26:
					case 27:
						this.Refresh();
						PlotRiver();
						g1.DrawLine(pn,cx,cy,ex.X,ex.Y);
						break;  //这个是线
					default:
						break;
				}
                pn.Dispose();
                hBrush.Dispose();
                g1.Dispose();
			}
          
			// In the line modes the cursor picks a row when it is in the 20-pixel strip left or
			// right of the domain, and a column when it is in the strip below or above it.
			// Anywhere else, lineDir becomes 0 and clicks do nothing.
			if(Editsta==21|Editsta==22|Editsta==40)
            {
                bool isOuttt = false;
				Point pppp=new Point();
                if (ex.X < Ox&ex.X > Ox - spaX)
                {
                    pppp = getPos(ex.X, ex.Y);
                    if (pppp.Y > 0 & pppp.Y <= MyDoc.YNum)
                    {
                        this.Cursor = System.Windows.Forms.Cursors.PanEast;
                        lineDir = 1;
                        line = pppp.Y;
                        isOuttt = true;
                    }
                }
				else
                {
                    float ss22 = ex.X - Ox - MyDoc.ColSpaces(MyDoc.NCol - 1) * Oratio;
                    if (ss22>0&ss22<20)
                    {
                        pppp = getPos(ex.X, ex.Y);
                        if (pppp.Y > 0 & pppp.Y <= MyDoc.YNum)
                        {
                            this.Cursor = System.Windows.Forms.Cursors.PanEast;
                            lineDir = 1;
                            line = pppp.Y;
                            isOuttt = true;
                        }
                    }
					else
					{
                        if (ex.Y > Oy & ex.Y < Oy + spaX)
                        {
                            pppp = getPos(ex.X, ex.Y);
                            if (pppp.X > 0 & pppp.X <= MyDoc.XNum)
                            {
                                this.Cursor = System.Windows.Forms.Cursors.PanNorth;
                                lineDir = 2;
                                line = pppp.X;
                                isOuttt = true;
                            }
                        }
						else
						{
                            ss22 = ex.Y - Oy + MyDoc.RowSpaces(MyDoc.NRow - 1) * Oratio;
                            if (ss22 < 0 & ss22 > -20)
                            {
                                pppp = getPos(ex.X, ex.Y);
                                if (pppp.X > 0 & pppp.X <= MyDoc.XNum)
                                {
                                    this.Cursor = System.Windows.Forms.Cursors.PanSouth;
                                    lineDir = 2;
                                    line = pppp.X;
                                    isOuttt = true;
                                }
                            }

						}
					}
				}
                if (!isOuttt)
                {
                    this.Cursor = System.Windows.Forms.Cursors.Default;
                    lineDir = 0;
                }
			}
		}

		/// <summary>
		/// Completes drag actions: modes 2 and 9 add or delete the cells inside the rectangle, and
		/// mode 28 zooms to it.
		/// </summary>
		private void myMouseUp(object sender, MouseEventArgs ex)
		{
			int i,j,nn1,nn2,nn;
			Point p1,p2;
			float p,q;
			PointF p3;
			switch(Editsta)
			{
				case 2:
				case 9:
					this.Refresh();
					PlotRiver();
					drawNow=false;
					int dx=ex.X;
					int dy=ex.Y;
					// Normalises the corners so that (cx, cy) is the left-bottom corner on screen
					// and (dx, dy) the right-top corner.
					if(cx>=dx){i=dx;dx=cx;cx=i;}
					if(cy<=dy){j=dy;dy=cy;cy=j;}
					p1=getPos(cx,cy);p2=getPos(dx,dy);
					if(p1.X<0)p1.X=0;
					if(p1.Y<0)		p1.Y=0;
					// Any column or row past the domain is clamped to XNum + 1 or YNum + 1, so a
					// drag beyond the edge still reaches the outer cells.
					if(p2.X>MyDoc.XNum)p2.X=MyDoc.XNum+1;
					if(p2.Y>MyDoc.YNum)p2.Y=MyDoc.YNum+1;
					if(p1.X<MyDoc.XNum&p2.X>0&p1.Y<MyDoc.YNum&p2.Y>0)
					{
						waitdia frmwait=new waitdia();
						frmwait.Show();
						frmwait.Refresh();
						push();
						// Only cells strictly between the two corner cells are changed; a drag
						// from cell (2,2) to (5,4) changes columns 3 and 4 of row 3. One snapshot
						// covers the whole rectangle.
						for(j=p1.Y+1;j<=p2.Y-1;j++)
						{
							for(i=p1.X+1;i<=p2.X-1;i++)
							{
								nn=i+(j-1)*MyDoc.XNum-1;
								if(Editsta==2)drawEle(nn);
								else cutEle(nn);
							}
						}
						frmwait.Dispose();
						this.Refresh();
						PlotRiver();
					}
					break;
				case 28: //窗口拉伸事件按钮
					drawNow=false;
					dx=ex.X;
					dy=ex.Y;
					if(cx>=dx){i=dx;dx=cx;cx=i;}
					if(cy<=dy){j=dy;dy=cy;cy=j;}
					i=dx-cx;
					j=cy-dy;
					if(i==0&j==0)break;
					// The scale grows by the smaller of the two fit ratios so the rectangle fits
					// in view. A 200×100 pixel box in an 804×604 parent at scale 1 gives min(4, 6)
					// = 4.
					p=(this.Parent.Width-4)*myScale/i;
					q=(this.Parent.Height-4)*myScale/j;
					if(p>q)myScale*=q;
					else myScale*=p;
					p3=new PointF();
					// The centre of the box is kept in model coordinates before Init and mapped
					// back afterwards, so the view can be scrolled to keep it centred.
					p3=TransferBack((dx+cx)/2,(dy+cy)/2);
					Init();
					this.Refresh();
					PlotRiver();
					p3=Transfer(p3.X,p3.Y);
					((Panel)this.Parent).AutoScrollPosition=new Point((int)p3.X-this.Parent.Width/2+4,(int)p3.Y-this.Parent.Height/2);
					break;
				case 4:
					labText.Visible=false;
					break;
				default:
					break;
			}

		}

		/// <summary>
		/// A double click on the legend opens the range dialog. On a grid cell it shows the element
		/// information. Just below the x axis, or just left of the y axis, it edits the label step
		/// (within 10 pixels) or the tick step (further out).
		/// </summary>
		private void myDoubleClick(Object a,EventArgs b)
		{
            int nn1, nn2, nn;
			Point p1;
			nn1=MyDoc.XNum;
			nn2=MyDoc.YNum;
            if (moux > bex&moux < (bex + leftX) & mouy > bey & mouy < bey + MyDoc.layNumber * 20)
            {
                levelDia id = new levelDia(MyDoc.minNumber, MyDoc.maxNumber, MyDoc.log);
                if (id.ShowDialog() == DialogResult.OK)
                {
                    MyDoc.minNumber = id.minData;
                    MyDoc.maxNumber = id.maxData;
                    MyDoc.log = id.log;
                    MyDoc.newNumber();
                    Init();
                    this.Refresh();
                    PlotRiver();
                }
            }
            else
            {
                p1 = getPos(moux, mouy);
                if (p1.X > 0 & p1.Y > 0 & p1.X <= nn1 & p1.Y <= nn2)
                {
                    if (!MyDoc.isTrangle)
                    {
                        nn = p1.X + (p1.Y - 1) * nn1 - 1;
                        if (MyDoc.isElement(nn))
                        {
                            if (p1.Y < nn2 * 0.5)
                                labText.Top = mouy - labText.Height;
                            else
                                labText.Top = mouy;
                            if (p1.X < nn1 * 0.5)
                                labText.Left = moux;
                            else
                                labText.Left = moux - labText.Width;

                            labText.Text = "Element:" + Convert.ToString(MyDoc.getElementID(nn)) +
                                "\r\nNode:" + Convert.ToString(MyDoc.getElementNode1(nn)) + "  " +
                                Convert.ToString(MyDoc.getElementNode2(nn)) + "  " + Convert.ToString(MyDoc.getElementNode3(nn)) + "  " +
                                Convert.ToString(MyDoc.getElementNode4(nn)) + "\r\nMaterial:" + Convert.ToString(MyDoc.getMaterial(nn));
                            labText.Visible = true;
                        }
                    }
                }
                else
                {
                    int sp1 = moux - (int)Ox;
                    int sp2 = mouy - (int)Oy;
                    if (sp1 > 0 & sp2 > 0)
                    {
                        if (sp2 < 10)
                        {
                            intervalDia id = new intervalDia(XStep);
                            if (id.ShowDialog() == DialogResult.OK)
                            {
                                XStep = (int)id.proData;
                                Init();
                                this.Refresh();
                                PlotRiver();
                            }
                        }
                        else if (sp2 < leftX)
                        {
                            intervalDia id = new intervalDia(XST);
                            if (id.ShowDialog() == DialogResult.OK)
                            {
                                XST = id.proData;
                                Init();
                                this.Refresh();
                                PlotRiver();
                            }
                        }
                    }
                    else if (sp1 < 0 & sp2 < 0)
                    {
                        if (sp1 > -10)
                        {
                            intervalDia id = new intervalDia(YStep);
                            if (id.ShowDialog() == DialogResult.OK)
                            {
                                YStep = (int)id.proData;
                                Init();
                                this.Refresh();
                                PlotRiver();
                            }
                        }
                        else if (sp1 > -30)
                        {
                            intervalDia id = new intervalDia(YST);
                            if (id.ShowDialog() == DialogResult.OK)
                            {
                                YST = id.proData;
                                Init();
                                this.Refresh();
                                PlotRiver();
                            }
                        }
                    }
                }            
            }
		}

        public void reData()
        {
            MyDoc.reSort();
        }

        /// <summary>
        /// Runs after both ends and the direction of myBcl are known. On OK, a snapshot is taken
        /// before the line is added. Bpoint goes back to -1 in either case, so the next click
        /// starts a new line.
        /// </summary>
        private void PlotBC()
        {
            firstPoint = -1;
            bcDia bd = new bcDia(0, 0, 0f, 0f, IsHead, false);
            if (bd.ShowDialog() == DialogResult.OK)
            {
                MyDoc.isDirty = true;
                push();
                myBcl.BCType = bd.bcType;
                myBcl.isSolute = bd.solute;
                myBcl.BCData = bd.BCData;
                myBcl.BCTranData = bd.BCTranData;
                myBcl.isSeepage = bd.isSeepage;            //用于辨别渗水面的变量
                MyDoc.addBoundary(myBcl);
                this.Refresh();
                PlotRiver();
            }
			myBcl.Bpoint=-1;
		}
		/// <summary>
		/// Walks the boundary node list from Bpoint in steps of Stp until it reaches Epoint,
		/// wrapping below 0. With 20 nodes, B = 3, E = 15 and Stp -1 visit 3, 2, 1, 0, 19, …, 15.
		/// </summary>
		private void drawBC(int NN, Graphics g)       //NN为第几个边界
		{
			BCLine bct=MyDoc.getBoundary(NN);
			Pen pn=new Pen(System.Drawing.Color.Red, 3);
			switch(bct.BCType)
			{
				case 0://水头不变
					if(bct.isSeepage) pn=new Pen(System.Drawing.Color.Orange, 3);
					else pn=new Pen(System.Drawing.Color.Red, 3);
					break;
				case -1://通量边界
					pn=new Pen(System.Drawing.Color.Cyan, 3);
					break;
				case 1://自由面
					if(bct.isSeepage)pn=new Pen(System.Drawing.Color.Magenta, 3);
					else pn=new Pen(System.Drawing.Color.Blue, 3);
					break;
				case 2://和大气之间的交换
					pn= new Pen(System.Drawing.Color.Cyan, 3);
					break;
			}
			int bp=bct.Bpoint;
			int ep=bct.Epoint;
			int pp=bp;
            if (MyDoc.isTrangle)
            {
                do
                {
                    int pp1 = pp + bct.Stp;
                    if (pp1 < 0) pp1 += MyDoc.boundNodeCount;
                    g.DrawLine(pn, getTriNodeXY(MyDoc.getBnd(pp)), getTriNodeXY(MyDoc.getBnd(pp1)));
                    pp = pp1;
                }
                while (pp != ep);
            }
            else
            { 
                do
                {
                    int pp1 = pp + bct.Stp;
                    if (pp1 < 0) pp1 += MyDoc.boundNodeCount;
                    g.DrawLine(pn, getNodeXY(MyDoc.getBnd(pp)), getNodeXY(MyDoc.getBnd(pp1)));
                    pp = pp1;
                }
                while (pp != ep);
            }
			pn.Dispose();
		}

		/// <summary>
		/// Each step doubles the scale up to 16; Init must run before the repaint so the new size
		/// and mapping are used.
		/// </summary>
		public void zoomIn()
		{
			try
            {
                if (myScale < 16)   //屏幕最大为16倍
                {
                    myScale *= 2;     //放大两倍
                    Init();
                    
                    this.Refresh();
					PlotRiver();
				}
			}
            catch (Exception eee)
            {
                MessageBox.Show(eee.ToString());
            }
		}

		public void zoomOut()
		{
            if (myScale > 0.125)
            {
                myScale *= 0.5f;
                Init();
                this.Refresh();
                PlotRiver();
            }
		}

		/// <summary>
		/// Clears the boundary picks kept across clicks before the document is rebuilt, since their
		/// indexes would no longer match.
		/// </summary>
		public void initGeometry()
		{
			fd1=-1;
			fd2=-1;
			firstPoint=-1;
			MyDoc.Recreate();
		}

		/// <summary>
		/// delBoundary with false only takes the snapshot and marks the document changed;
		/// changeBoundary then stores the edited line at the same index.
		/// </summary>
		private void editBound(int Hn)
		{
			BCLine bn=MyDoc.getBoundary(Hn);
            bcDia id = new bcDia(bn.BCType, bn.isSolute, bn.BCData, bn.BCTranData, IsHead, bn.isSeepage);
            if (id.ShowDialog() == DialogResult.OK)
            {
                bn.BCType = id.bcType;
                bn.isSolute = id.solute;
                bn.BCData = id.BCData;
                bn.BCTranData = id.BCTranData;
                bn.isSeepage = id.isSeepage;
                delBoundary(Hn, false);
                MyDoc.changeBoundary(Hn, bn);
                MyDoc.isDirty = true;
            }
		}

		#region 存储和打开
        /// <summary>
        /// Appends ".vsaft2" to proName, clears the changed flag, and writes the whole document
        /// graph with BinaryFormatter.
        /// </summary>
        public void saveDoc(string proName)
        {
            MyDoc.isDirty = false;
            Stream str = System.IO.File.Open(proName + ".vsaft2", System.IO.FileMode.Create);
            BinaryFormatter bf = new BinaryFormatter();
            bf.Serialize(str, MyDoc);
            str.Close();
        }
        public void savetmp(string pname)
        {
            Stream str = System.IO.File.Open(pname, System.IO.FileMode.Create);
            BinaryFormatter bf = new BinaryFormatter();
            bf.Serialize(str, MyDoc);
            str.Close();
        }
        /// <summary>
        /// Replaces MyDoc with the document read from pname; callers must run Init and a repaint
        /// themselves.
        /// </summary>
        public void opentmp(string pname)
        {
            Stream str = System.IO.File.Open(pname, System.IO.FileMode.Open);
            BinaryFormatter bf = new BinaryFormatter();
            MyDoc = (MmocDoc)(bf.Deserialize(str));
            str.Close();
        }
        /// <summary>
        /// ProjectBinder resolves the stored types. Any failure, whether a missing file or
        /// unreadable data, shows the same message and returns false, leaving MyDoc as it was
        /// because it is assigned only after a successful read.
        /// </summary>
        public bool openDoc(string pName)
        {
            try
            {
                using (Stream str = System.IO.File.Open(pName + ".vsaft2", System.IO.FileMode.Open))
                {
                    BinaryFormatter bf = new BinaryFormatter();
                    bf.Binder = new ProjectBinder();
                    MyDoc = (MmocDoc)(bf.Deserialize(str));
                }
                MyDoc.isDirty = false;
                countObservations();
                return true;
            }
            catch
            {
                MessageBox.Show("Sorry, can't find file", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
        }

		/// <summary>
		/// Reads the tracer object from trace.mmoc inside folder pName and copies its
		/// per-measurement n and DNAPL values into the table, whose rows must follow measurement
		/// order.
		/// </summary>
		public void openTrace(string pName)
		{
			try
			{
				Stream str=System.IO.File.Open(pName+"\\trace.mmoc",System.IO.FileMode.Open);
				BinaryFormatter bf=new BinaryFormatter();
				bf.Binder=new ProjectBinder();
				trace=(tracerClass)(bf.Deserialize(str));
				for(int i=0;i<MyDoc.getNumMeasurement();i++)
				{
                    MeaTable.Rows[i]["n"] = trace.getmeasurementn(i);
                    MeaTable.Rows[i]["Dnapl"] = trace.getmeasurementdnapl(i);
				}
				MeaTable.AcceptChanges();
				str.Close();
			}
			catch
			{
				MessageBox.Show("Sorry, can't find synthetic file","Warning", MessageBoxButtons.OK,MessageBoxIcon.Warning);
			}
		}
		#endregion

		#region 存储的堆栈函数
		/// <summary>
		/// The current document object goes onto the undo stack and is then written to a file and
		/// read back, so MyDoc becomes a fresh copy and later edits never touch the saved snapshot.
		/// The order matters: pushing after the copy would store the object that is still being
		/// edited.
		/// </summary>
		private void push()
		{
			undoItem.Enabled=true;
			undoButton.Enabled=true;
			docStack.Push(MyDoc);
			savetmp(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)+"\\push.ttp");
			opentmp(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)+"\\push.ttp");
		}

        /// <summary>
        /// Empties the undo stack and disables every undo and redo control.
        /// </summary>
        public void initundo()
        {
			do
			{
				docStack.pop();
			}while(!docStack.empty);
            undoItem.Enabled = false;
            redoItem.Enabled = false;
            undoButton.Enabled = false;
            redoButton.Enabled = false;
        }

        /// <summary>
        /// Callers must only call this while undo is enabled, because it pops docStack without
        /// checking. The current document moves to backStack for redo.
        /// </summary>
        public void undoGrid()    
        {
            backStack.Push(MyDoc);     
            redoItem.Enabled = true;
            redoButton.Enabled = true;
            MyDoc = (MmocDoc)(docStack.pop());
            if (docStack.empty)
            {
                undoItem.Enabled = false;
                undoButton.Enabled = false;
            }
            Init();
            this.Refresh();
            PlotRiver();
        }
		/// <summary>
		/// reject restores the file written by savereject and redraws; the undo stacks are left as
		/// they are.
		/// </summary>
		public void savereject()
		{
			savetmp(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)+"\\reje.ttp");
		}
		public void reject()
		{
			opentmp(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)+"\\reje.ttp");
			Init();
			this.Refresh();
			PlotRiver();
		}

        /// <summary>
        /// Mirror of undoGrid: the current document goes onto docStack and the last undone one
        /// comes back.
        /// </summary>
        public void redoGrid()
        {
            docStack.Push(MyDoc);
            undoItem.Enabled = true;
            undoButton.Enabled = true;
            MyDoc = (MmocDoc)(backStack.pop());
            if (backStack.empty)
            {
                redoItem.Enabled = false;
                redoButton.Enabled = false;
            }
            Init();
            this.Refresh();
            PlotRiver();
        }
		#endregion

		#region 重定义边界函数
		/// <summary>
		/// Always takes a snapshot; isdel false is used to get only the snapshot and the changed
		/// flag.
		/// </summary>
		private void delBoundary(int nn,bool isdel)
		{
			push();
			if(isdel)
                MyDoc.deleteBoundary(nn);
            MyDoc.isDirty = true;
			this.Refresh();
			PlotRiver();
		}
		#endregion

		#region 井操作的函数
		/// <summary>
		/// nn is the 1-based node position computed by the mouse handler, matched against
		/// Well.elementNumber. Only the first matching well is edited, and only for the current
		/// stress period.
		/// </summary>
		private void editWellDefinition(int nn)//nn为节点的ID
		{
			for(int i=0;i<MyDoc.getWellCount();i++)
			{
				if(MyDoc.getWell(i).elementNumber==nn)
				{
					sourceDia ss=new sourceDia(MyDoc.getWellDefinition(CurStress,i),
                        MyDoc.getWell(i).name,isss,MyDoc.inverse,isTransport,IsHead);
					if(ss.ShowDialog()==DialogResult.OK)
					{
						push();
						MyDoc.changeWellDefinition(CurStress,i,ss.getSource());
						this.Refresh();
						PlotRiver();
					}
					return;
				}
			}
		}

		/// <summary>
		/// Moves QEnd and CEnd of every well in every stress period back to Etime when they end
		/// later. With Etime 100, a QEnd of 150 becomes 100 and a CEnd of 80 stays.
		/// </summary>
		public void CheckEndtime(float Etime)
		{
			int nna=MyDoc.getWellCount();
			int kkak=MyDoc.stressCount;
			for(int nn=0;nn<nna;nn++)
			{
				for(int kkk=0;kkk<kkak;kkk++)
				{
					WellDefinition rr=MyDoc.getWellDefinition(kkk,nn);
					if(Etime<rr.QEnd)
					{
						rr.QEnd=Etime;
                        MyDoc.changeWellDefinition(kkk, nn, rr);
					}
					if(Etime<rr.CEnd)
					{
						rr.CEnd=Etime;
                        MyDoc.changeWellDefinition(kkk, nn, rr);
					}
				}
			}
		}
		private void editWell(int nn)
		{
			for(int i=0;i<MyDoc.getWellCount();i++)
			{
				if(MyDoc.getWell(i).elementNumber==nn)
				{
					// An empty result means cancel and leaves the name unchanged.
					string s=Microsoft.VisualBasic.Interaction.InputBox("Well Name:","Source Well Name",MyDoc.getWell(i).name,-1,-1);
					if(s.Length>0)
					{
						push();
                        MyDoc.changeWellName(i, s);
					}
					return;
				}
			}
		}

		/// <summary>
		/// A node that already has a well is ignored, and an empty name cancels.
		/// </summary>
		private void addWell(int nn)
		{
			for(int i=0;i<MyDoc.getWellCount();i++)
				if(MyDoc.getWell(i).elementNumber==nn)return;
			string s=Microsoft.VisualBasic.Interaction.InputBox("Well Name:","Pumping Well Name");
			if(s.Length>0)
			{
				push();
				MyDoc.addWell(nn,s);
				NSoulab.Text =MyDoc.getWellCount().ToString();
				this.Refresh();
				PlotRiver();
			}
		}
		public void clearSources()
		{
			MyDoc.clearSources();
		}
        /// <summary>
        /// Updates the source of the well at node; when none exists, a well named name is added and
        /// the source appended for stress period str.
        /// </summary>
        public void addSource(int str, int node, WellDefinition sor,string name)
        {
            bool tt = false;
            for (int i = 0; i < MyDoc.getWellCount(); i++)
                if (MyDoc.getWell(i).elementNumber == node)
                {
                    tt = true;
                    MyDoc.setSource(str, i, sor);
                    break;
                }
            if (!tt)
            {
                MyDoc.addWell(node, name);
                MyDoc.addSource(str, sor);
            }
        }
        public void setWells(List<Well> obs)
		{
			MyDoc.setWells(obs);
			NSoulab.Text =MyDoc.getWellCount().ToString();
			this.Refresh();
			PlotRiver();
		}
        /// <summary>
        /// First clears every observation flag of nstress, then marks each listed node. obs holds
        /// node IDs on input, and each one found is overwritten in place with its 1-based node
        /// position, so the caller's list changes. Nodes without a well get a new well named
        /// names[i].
        /// </summary>
        public void setObservations(int nstress, List<int> obs, List<string> names)
        {
            MyDoc.removeObservationWell(nstress);
            for (int i = 0; i < obs.Count; i++)
            {
                bool tt = false;
                
                for (int j = 0; j < MyDoc.NodeCount*10; j++)
                    if (MyDoc.getNode(j).ID == obs[i])
                    {
                        obs[i] = j + 1;
                        break;
                    }
                for (int j = 0; j < MyDoc.getWellCount(); j++)
                    if (MyDoc.getWell(j).elementNumber == obs[i])
                    {
                        MyDoc.setObservationWell(nstress, j, null);
                        tt = true;
                        break;
                    }
                if (!tt)
                {
                    MyDoc.addWell(obs[i], names[i]);
                    NSoulab.Text = MyDoc.getWellCount().ToString();
                    MyDoc.setObservationWell(nstress, MyDoc.getWellCount() - 1, null);
                }
            }
            countObservations();
            this.Refresh();
            PlotRiver();
        }
        /// <summary>
        /// Matches an existing well by the ID of its node. Otherwise node is turned from an ID into
        /// a 1-based position before the new well is added.
        /// </summary>
        public void addObservations(int node, List<obserpoint> obs, string name,int nstr)
        {
            {
                bool tt = false;
                for (int i = 0; i < MyDoc.getWellCount(); i++)
                    if (MyDoc.getNode(MyDoc.getWell(i).elementNumber - 1).ID == node)
                    {
                        tt = true;
                        MyDoc.setObservationWell(nstr, i, obs);
                        break;
                    }
                if (!tt)
                {
                    for (int i = 0; i < MyDoc.NodeCount*10; i++)
                        if (MyDoc.getNode(i).ID == node)
                        { node = i + 1; break; }
                    MyDoc.addWell(node, name);
                    NSoulab.Text = MyDoc.getWellCount().ToString();
                    MyDoc.addObservationWell(nstr, obs);
                }
            }
            countObservations();
            this.Refresh();
            PlotRiver();
        }
        // Mouse mode 17: the node num stops being an inspection point; the others of the period stay.
        private void cutObservation(int num)
        {
            List<int> obs = new List<int>();
            List<string> names = new List<string>();
            int hit = -1;
            // The kept points are collected as node IDs because setObservations expects IDs.
            for (int i = 0; i < MyDoc.getWellCount(); i++)
                if (MyDoc.getWellDefinition(CurStress, i).isObservation)
                {
                    if (MyDoc.getWell(i).elementNumber == num) hit = i;
                    else { obs.Add(MyDoc.getNode(MyDoc.getWell(i).elementNumber - 1).ID); names.Add(MyDoc.getWell(i).name); }
                }
            if (hit < 0) return;
            push();
            setObservations(CurStress, obs, names);
            // A well with no rates and no inspection point in any period was the point's alone: it goes too.
            for (int j = 0; j < MyDoc.stressCount; j++)
            {
                WellDefinition w = MyDoc.getWellDefinition(j, hit);
                if (w.isObservation || w.QStrength != 0 || w.CStrength != 0) return;
            }
            MyDoc.deleteWell(hit);
            NSoulab.Text = MyDoc.getWellCount().ToString();
            this.Refresh();
            PlotRiver();
        }
        // The inspection-point count of the current stress period on its label.
        public void countObservations()
        {
            int k = 0;
            for (int i = 0; i < MyDoc.getWellCount(); i++)
                if (MyDoc.getWellDefinition(CurStress, i).isObservation) k++;
            numObv.Text = k.ToString();
        }

		private void deleteWell(int nn)
		{
			for(int i=0;i<MyDoc.getWellCount();i++)
			{
				if(MyDoc.getWell(i).elementNumber==nn)
				{
					push();
					MyDoc.deleteWell(i);

                    NSoulab.Text = MyDoc.getWellCount().ToString();
					this.Refresh();
					PlotRiver();
					return;
				}
			}
		}
		#endregion

		#region 均水位点相关的函数

		public int getMeasureNum()
		{
            return MyDoc.getNumMeasurement();
		}

		public measurement getMeasurement(int i)
		{
            return MyDoc.getMeasurement(i);
		}

        /// <summary>
        /// Besides storing the list, writes KrigTmp.dat under the application data folder's Vsaft2
        /// directory: the count, then one line per measurement with x, y and 16 parameters, then
        /// one line per element centre. The process's current directory is switched there for the
        /// write and set back afterwards.
        /// </summary>
        public void setMeasurements(List<measurement> measures)
		{
			MyDoc.SetNumMeasurements(measures);
			this.Refresh();
			PlotRiver();
			string cp=System.IO.Directory.GetCurrentDirectory();

			string homedir=Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			homedir+="\\Vsaft2";

			System.IO.Directory.SetCurrentDirectory(homedir);
			System.IO.StreamWriter sw = System.IO.File.CreateText("KrigTmp.dat");
			sw.WriteLine(measures.Count);
			for(int i=0;i<measures.Count;i++)
			{
				sw.Write(measures[i].position.X.ToString()+" "+measures[i].position.Y.ToString()+" ");
				for(int j=0;j<15;j++)sw.Write(measures[i].Parameter[j].ToString()+" ");
				sw.WriteLine(measures[i].Parameter[15]);
			}
			int NEle=getCenters().Count;
			for(int i=0;i<NEle;i++)
				sw.WriteLine(getCenters()[i].X.ToString()+" "+getCenters()[i].Y.ToString());
			sw.Close();
			System.IO.Directory.SetCurrentDirectory(cp);
		}

		/// <summary>
		/// Takes a snapshot, then adds a table row with the new measurement's position and
		/// parameters so the table keeps the same order as the document's list.
		/// </summary>
		private void addMeasure(PointF nn)
		{
			push();
			MyDoc.addmeasurement(nn);
            DataRow dr = MeaTable.NewRow();
            dr[0] = MyDoc.getMeasurement(MyDoc.getNumMeasurement() - 1).position.X;
            dr[1] = MyDoc.getMeasurement(MyDoc.getNumMeasurement() - 1).position.Y;
            measurement me = MyDoc.getMeasurement(MyDoc.getNumMeasurement() - 1);
            for (int i = 0; i < 16; i++)
                dr[i + 2] = me.Parameter[i];
            MeaTable.Rows.Add(dr);
            MeaTable.AcceptChanges();
            Nmeasurelab.Text = MyDoc.getNumMeasurement().ToString();
			this.Refresh();
			PlotRiver();
		}
        /// <summary>
        /// Deletes the measurement nearest to mea, but only when it lies within 10 model units. The
        /// table row at the same index goes too, and so does the tracer entry while tracing.
        /// </summary>
        public void deleteMeasure(PointF mea)
        {
            int index = -1;
            float min = 1e10f;
            for (int i = 0; i < MyDoc.getNumMeasurement(); i++)
            {
                PointF lo = MyDoc.getMeasurement(i).position;
                float lll = (float)Math.Sqrt((mea.X - lo.X) * (mea.X - lo.X) + (mea.Y - lo.Y) * (mea.Y - lo.Y));
                if (lll < min)
                {
                    min = lll;
                    index = i;
                }
            }
            if (min < 10)
            {
                push();
                MyDoc.deletemeasurement(index);
                if (istrace)
                    trace.deletemeasurement(index);
                MeaTable.Rows.RemoveAt(index);
                Nmeasurelab.Text = MyDoc.getNumMeasurement().ToString();
                this.Refresh();
                PlotRiver();
            }
        }


		#endregion


		#region 河流处理
        /// <summary>
        /// Draws on a new graphics object of the control rather than inside Paint, so the drawing
        /// lasts only until the next repaint; this is why each Refresh in the control is followed
        /// by PlotRiver.
        /// </summary>
        public void PlotRiver() //对屏幕进行河流线填充
		{
			if(River.Count>0)
			{
				Graphics g1=this.CreateGraphics();
				Pen pn=new Pen(Color.Cyan,3);
				int r1x,r1y,r2x,r2y;
				int kklhk=Convert.ToInt32(River[0]);
				int klg=GetNode2(kklhk);
				r1x=getNodeXY(klg).X;
				r1y=getNodeXY(klg).Y;
				FontFamily timesFamily=new FontFamily("Times New Roman");
				Font Times12=new Font(timesFamily,12.0f,FontStyle.Bold,GraphicsUnit.Pixel);
				SolidBrush bbk=new SolidBrush(Color.Cyan);
				g1.DrawString("X",Times12,bbk,r1x-6,r1y-6);
				for(int k1=1;k1<River.Count;k1++)
				{
					kklhk=Convert.ToInt32(River[k1-1]);
					klg=GetNode2(kklhk);
					r1x=getNodeXY(klg).X;
					r1y=getNodeXY(klg).Y;
					kklhk=Convert.ToInt32(River[k1]);
					klg=GetNode2(kklhk);
					r2x=getNodeXY(klg).X;
					r2y=getNodeXY(klg).Y;
					g1.DrawLine(pn,r1x,r1y,r2x,r2y);
				}
				g1.Dispose();pn.Dispose();Times12.Dispose();timesFamily.Dispose();bbk.Dispose();
			}
		}
		#endregion


		#region 三角网格的重新剖分

		/// <summary>
		/// With a polygon of three or more vertices pending, re-meshes from the polygon instead.
		/// Otherwise it writes the refinement file listing the marked triangles as 1-based numbers,
		/// runs the external program on it, and reloads the mesh with Tridom.
		/// </summary>
		public void redefine()
		{
			if(zonesNode.Count>2)
			{
				CreateTri();
				this.Refresh();
				PlotRiver();
				return;
			}

			MyDoc.isDirty = true;
			push();
			// File.Copy fails when the target exists, so new.mh2 is deleted before the current
			// mesh is copied over it.
			File.Delete("new.mh2");
			StreamWriter sw = File.CreateText("my.r2");
			sw.WriteLine("205 0 1 1 0 0 1");
			sw.WriteLine("zero.cs2");
			sw.WriteLine("new.mh2");
			sw.WriteLine("my.mh2");
			sw.WriteLine("1.0e-10 0 0");
			int num=addpoints.Count;
			sw.WriteLine("0 "+num.ToString()+"  3 0.1 2 2 0.3");
			string sbb="";
			for(int i=0;i<addpoints.Count;i++)
			{
				num=(int)addpoints[i]+1;
				sbb+=num.ToString().PadLeft(10);
			}
			sw.WriteLine(sbb);
			sw.Close();
			addpoints.Clear();
			File.Copy("my.mh2","new.mh2");
			ProcessStartInfo zTir=new ProcessStartInfo  ();
			zTir.FileName = "zgp.exe"; 
			zTir.Arguments = "my.r2 my.dat";
			try
			{
				Process zgp=System.Diagnostics.Process.Start(zTir);  //zgp.exe进程启动
				// Keeps pumping window messages until the external program exits, so the UI stays
				// responsive while it blocks this method.
				do                               //等待zgp.exe结束程序才继续
				{
					System.Windows.Forms.Application.DoEvents();
				} while(!zgp.HasExited);
				//下面更新MyDoc存储的参数
				Tridom();
				this.Refresh();
				PlotRiver();
			}
			catch(System.Exception ee)
			{
				MessageBox.Show (ee.ToString());
			}
		}

		public void drawGline(bool isdraw)//设置是否画出网格线
		{
			showGrid=isdraw;
			this.Refresh();
			PlotRiver();
		}

		/// <summary>
		/// Maps a grid-based realisation ran, one entry per cell at index row·ncol + column, onto
		/// the triangles. Each triangle receives the values of the cells it overlaps, weighted by
		/// overlap area divided by the triangle's area.
		/// </summary>
		public void randomTri(List<Element> ran)
		{
			int ncol=ColumnNumber;
			int nrow=RowNumber;
			float colSpace=ColumnSpace;
			float Rd=RowSpace;
			int  ele=0;
			for(int i=0;i<16;i++)
			{
				// Properties with almost no variance get the constant exp(mean). All others are
				// zeroed, because setTriElement adds weighted contributions onto the current
				// value.
				if(MyDoc.ZoneRan.Rounds[i].Variance<1e-10)
                {
                    for (int j = 0; j < MyDoc.elementCount; j++)
                        MyDoc.setElementPro(j, i, (float)Math.Exp(MyDoc.ZoneRan.Rounds[i].Mean));
                }
                else
                {
                    for (int j = 0; j < MyDoc.elementCount; j++)
                        MyDoc.setElementPro(j, i, 0);
                }
			}
			for(int i=0;i<ElementCount;i++)
			{
				Element t=MyDoc.Elements[i];
				int a1=t.Node1-1;
				int a2=t.Node2-1;
				int a3=t.Node3-1;
                PointF[] nodes = new PointF[3];
                nodes[0] = (PointF)MyDoc.triNodes[a1];
                nodes[1] = (PointF)MyDoc.triNodes[a2];
                nodes[2] = (PointF)MyDoc.triNodes[a3];

				float xmin=nodes[0].X;
				if(nodes[1].X<xmin)xmin=nodes[1].X;
				if(nodes[2].X<xmin)xmin=nodes[2].X;

				float xmax=nodes[0].X;
				if(nodes[1].X>xmax)xmax=nodes[1].X;
				if(nodes[2].X>xmax)xmax=nodes[2].X;

				float ymin=nodes[0].Y;
				if(nodes[1].Y<ymin)ymin=nodes[1].Y;
				if(nodes[2].Y<ymin)ymin=nodes[2].Y;

				float ymax=nodes[0].Y;
				if(nodes[1].Y>ymax)ymax=nodes[1].Y;
				if(nodes[2].Y>ymax)ymax=nodes[2].Y;

                //节点所在的方格坐标位
				int i1=(int)(xmin/colSpace);
				int j1=(int)(ymin/Rd);
                int i2 = (int)(xmax / colSpace);
                // A maximum that lies exactly on a cell line belongs to the lower cell: with
                // colSpace 10 and xmax 20, i2 becomes 2 and then 1.
                if (xmax - colSpace * i2 < 1e-10)
                {
                    i2--;
                }
                int j2 = (int)(ymax / Rd);
                if (ymax - Rd * j2 < 1e-10)
                {
                    j2--;
                }

				//判断他们在不在一个栅格下面
				if(i1==i2&j1==j2)
				{
					ele=j1*ncol+i1;
					setTriElement(i,ele,1,ran);
				}
                else//这种情况需要细分多边形
                {
                    float sumarea = tranglearea(nodes[0], nodes[1], nodes[2]);
                    for (int i3 = i1; i3 <= i2; i3++)
                    {
                        for (int j3 = j1; j3 <= j2; j3++)
                        {
                            ArrayList arr = new ArrayList();
                            PointF inpoint = new PointF();
                            PointF[] gride = new PointF[4];
                            gride[0] = new PointF(i3 * colSpace, j3 * Rd);
                            gride[1] = new PointF(i3 * colSpace + colSpace, j3 * Rd);
                            gride[2] = new PointF(i3 * colSpace + colSpace, j3 * Rd + Rd);
                            gride[3] = new PointF(i3 * colSpace, j3 * Rd + Rd);
                            // The overlap polygon collects three kinds of point: triangle vertices
                            // strictly inside the cell, cell corners inside the triangle, and
                            // crossings of triangle edges with cell edges.
                            for (int i5 = 0; i5 < 3; i5++)
                            {
                                if (nodes[i5].X < i3 * colSpace + colSpace & nodes[i5].X > i3 * colSpace &
                                    nodes[i5].Y < j3 * Rd + Rd & nodes[i5].Y > j3 * Rd)
                                    arr.Add(nodes[i5]);
                            }
                            for (int i5 = 0; i5 < 4; i5++)
                            {
                                // The ray from a corner goes straight down to one row below the
                                // triangle's lowest cell, so exactly one crossing with the
                                // triangle means the corner is inside it.
                                PointF pp = new PointF(gride[i5].X, j1 * Rd - Rd);
                                int cc = 0;
                                for (int i6 = 0; i6 < 3; i6++)
                                {
                                    int i7 = i6 + 1;
                                    if (i7 == 3) i7 = 0;
                                    if (isinter(gride[i5], pp, nodes[i6], nodes[i7], ref inpoint))
                                    {
                                        cc++;
                                    }
                                }
                                if (cc == 1)
                                {
                                    arr.Add(gride[i5]);
                                }
                            }
                            for (int i5 = 0; i5 < 3; i5++)
                            {
                                int i6 = i5 + 1;
                                if (i6 == 3) i6 = 0;
                                for (int i7 = 0; i7 < 4; i7++)
                                {
                                    int i8 = i7 + 1;
                                    if (i8 == 4) i8 = 0;
                                    if (isinter(nodes[i5], nodes[i6], gride[i7], gride[i8], ref inpoint))
                                    {
                                        arr.Add(inpoint);
                                    }
                                }
                            }
                            // Points found in no particular order are rearranged: the first two
                            // stay, and each remaining point is appended when ccw of the last two
                            // and the point returns 1; otherwise the last point goes back into the
                            // queue.
                            if (arr.Count > 3)
                            {
                                ArrayList qq = new ArrayList();
                                int nsize = arr.Count;
                                for (int i5 = 2; i5 < nsize; i5++)
                                {
                                    qq.Add((PointF)arr[2]);
                                    arr.RemoveAt(2);
                                }
                                while (arr.Count != nsize)
                                {
                                    if (ccw((PointF)arr[arr.Count - 1], (PointF)arr[arr.Count - 2], (PointF)qq[0]) == 1)
                                    {
                                        arr.Add((PointF)qq[0]);
                                        qq.RemoveAt(0);
                                    }
                                    else
                                    {
                                        qq.Add((PointF)arr[arr.Count - 1]);
                                        arr.RemoveAt(arr.Count - 1);
                                        arr.Add((PointF)qq[0]);
                                        qq.RemoveAt(0);
                                    }
                                }
                            }
                            // The fan of triangles from the first point sums correctly because the
                            // overlap of a triangle and a rectangle is convex.
                            float area = 0;
                            for (int i5 = 0; i5 < arr.Count - 2; i5++)
                            {
                                area += tranglearea((PointF)arr[0], (PointF)arr[i5 + 1], (PointF)arr[i5 + 2]);
                            }
                            ele = j3 * ncol + i3;
                            setTriElement(i, ele, area / sumarea, ran);
                        }
                    }
                }
            }
			this.Refresh();
			PlotRiver();
		}

		/// <summary>
		/// Heron's formula; a 3-4-5 triangle gives t = 6 and √(6·3·2·1) = 6.
		/// </summary>
		private float tranglearea(PointF p1,PointF p2,PointF p3)
		{
			float a=(float)Math.Sqrt((p1.X-p2.X)*(p1.X-p2.X)+(p1.Y-p2.Y)*(p1.Y-p2.Y));
			float b=(float)Math.Sqrt((p1.X-p3.X)*(p1.X-p3.X)+(p1.Y-p3.Y)*(p1.Y-p3.Y));
			float c=(float)Math.Sqrt((p2.X-p3.X)*(p2.X-p3.X)+(p2.Y-p3.Y)*(p2.Y-p3.Y));
			float t=(a+b+c)/2;
			return (float)Math.Sqrt(t*(t-a)*(t-b)*(t-c));
		}

        /// <summary>
        /// Returns the 1-based position of the first cell with element ID x, or 1 when none has it.
        /// </summary>
        private int getrealelement(int x)
        {
            for (int i = 0; i < MyDoc.XNum * MyDoc.YNum; i++)
                if (MyDoc.getElementID(i) == x) return i + 1;
            return 1;
        }
        /// <summary>
        /// Changes only rounds of randomPro[0] whose variance is not positive. true takes the
        /// natural log of the mean and false the exponential; rounds 12 to 14 are then forced to
        /// -1e20 or to 0, whatever the result.
        /// </summary>
        public void chglog(bool cg)
		{
			ranClass zz=MyDoc.randomPro[0];
			for(int i=0;i<16;i++)
			{
				randomGen rr=zz.Rounds[i];
				if(rr.Variance>0)continue;
				if(cg)
				{
					rr.Mean=(float)Math.Log(rr.Mean);
					if(i==12|i==13|i==14)rr.Mean=-1e20f;
				}
				else
				{
					rr.Mean=(float)Math.Exp(rr.Mean);
					if(i==12|i==13|i==14)rr.Mean=0;
				}
				zz.Rounds[i]=rr;
			}
			MyDoc.randomPro[0]=zz;
		}

		public void settriidm(byte x)
		{
			for(int i=0;i<ElementCount;i++)
				MyDoc.setidm(i,x);
		}

		/// <summary>
		/// ele is the triangle, ran the grid cell in rec, and per the area weight. Each property
		/// with a real variance gets per times the cell's value added; a triangle split 0.25/0.75
		/// over cells holding 2 and 6 ends at 0.5 + 4.5 = 5.
		/// </summary>
		private void setTriElement(int ele,int ran,float per,List<Element> rec)
		{
			Element e=rec[ran];

			float ff=0;
			float cc=0;
			if(MyDoc.ZoneRan.Rounds[0].Variance>1e-10)
			{
				ff=e.MateriaPro0;
				cc=MyDoc.getElementPro(ele,0);
				MyDoc.setElementPro(ele,0,cc+ff*per);
			}
			if(MyDoc.ZoneRan.Rounds[1].Variance>1e-10)
			{
				ff=e.MateriaPro1;
				cc=MyDoc.getElementPro(ele,1);
				MyDoc.setElementPro(ele,1,cc+ff*per);
			}
			if(MyDoc.ZoneRan.Rounds[2].Variance>1e-10)
			{
				ff=e.MateriaPro2;
				cc=MyDoc.getElementPro(ele,2);
				MyDoc.setElementPro(ele,2,cc+ff*per);
			}
			if(MyDoc.ZoneRan.Rounds[3].Variance>1e-10)
			{
				ff=e.MateriaPro3;
				cc=MyDoc.getElementPro(ele,3);
				MyDoc.setElementPro(ele,3,cc+ff*per);
			}
			if(MyDoc.ZoneRan.Rounds[4].Variance>1e-10)
			{
				ff=e.MateriaPro4;
				cc=MyDoc.getElementPro(ele,4);
				MyDoc.setElementPro(ele,4,cc+ff*per);
			}
			if(MyDoc.ZoneRan.Rounds[5].Variance>1e-10)
			{
				ff=e.MateriaPro5;
				cc=MyDoc.getElementPro(ele,5);
				MyDoc.setElementPro(ele,5,cc+ff*per);
			}
			if(MyDoc.ZoneRan.Rounds[6].Variance>1e-10)
			{
				ff=e.MateriaPro6;
				cc=MyDoc.getElementPro(ele,6);
				MyDoc.setElementPro(ele,6,cc+ff*per);
			}
			if(MyDoc.ZoneRan.Rounds[7].Variance>1e-10)
			{
				ff=e.MateriaPro7;
				cc=MyDoc.getElementPro(ele,7);
				MyDoc.setElementPro(ele,7,cc+ff*per);
			}
			if(MyDoc.ZoneRan.Rounds[8].Variance>1e-10)
			{
				ff=e.MateriaPro8;
				cc=MyDoc.getElementPro(ele,8);
				MyDoc.setElementPro(ele,8,cc+ff*per);
			}
			if(MyDoc.ZoneRan.Rounds[9].Variance>1e-10)
			{
				ff=e.MateriaPro9;
				cc=MyDoc.getElementPro(ele,9);
				MyDoc.setElementPro(ele,9,cc+ff*per);
			}
			if(MyDoc.ZoneRan.Rounds[10].Variance>1e-10)
			{
				ff=e.MateriaPro10;
				cc=MyDoc.getElementPro(ele,10);
				MyDoc.setElementPro(ele,10,cc+ff*per);
			}
			if(MyDoc.ZoneRan.Rounds[11].Variance>1e-10)
			{
				ff=e.MateriaPro11;
				cc=MyDoc.getElementPro(ele,11);
				MyDoc.setElementPro(ele,11,cc+ff*per);
			}
			if(MyDoc.ZoneRan.Rounds[12].Variance>1e-10)
			{
				ff=e.MateriaPro12;
				cc=MyDoc.getElementPro(ele,12);
				MyDoc.setElementPro(ele,12,cc+ff*per);
			}
			if(MyDoc.ZoneRan.Rounds[13].Variance>1e-10)
			{
				ff=e.MateriaPro13;
				cc=MyDoc.getElementPro(ele,13);
				MyDoc.setElementPro(ele,13,cc+ff*per);
			}
			if(MyDoc.ZoneRan.Rounds[14].Variance>1e-10)
			{
				ff=e.MateriaPro14;
				cc=MyDoc.getElementPro(ele,14);
				MyDoc.setElementPro(ele,14,cc+ff*per);
			}
			if(MyDoc.ZoneRan.Rounds[15].Variance>1e-10)
			{
				ff=e.MateriaPro15;
				cc=MyDoc.getElementPro(ele,15);
				MyDoc.setElementPro(ele,15,cc+ff*per);
			}
		}
		#endregion

		#region 获取点的位置
		#region 获取节点坐标
		//输入变量为x1横坐标,y1纵坐标,返回该点所对应的节点编号
       public int getNodeNumberfromXY(float x1, float y1)
		{
			int p2=0;
			if(MyDoc.isTrangle)
			{
				PointF ps=Transfer(x1,y1);
				p2=getTriNode((int)ps.X,(int)ps.Y);
			}
			else                       
			{
                Point p1=new Point(0,0);
                int nn = MyDoc.NCol;
                float colSpace = MyDoc.ColSpaces(1) * 0.5f;
                float colSpace2 = (MyDoc.ColSpaces(nn - 1) - MyDoc.ColSpaces(nn - 2)) * 0.5f;
                if (x1 < -colSpace | x1 >= (MyDoc.ColSpaces(nn - 1) + colSpace2)) p1.X = 0;
                else if (x1 < colSpace) p1.X = 1;
                else if (x1 >= MyDoc.ColSpaces(nn - 1) - colSpace2) p1.X = nn;
                else
                {
                    for (int i = 1; i < nn - 1; i++)
                    {
                        float colSpace1;
                        colSpace1 = MyDoc.ColSpaces(i);
                        colSpace = (colSpace1 + MyDoc.ColSpaces(i - 1)) * 0.5f;
                        colSpace2 = (MyDoc.ColSpaces(i + 1) + colSpace1) * 0.5f;
                        if (x1 >= colSpace & x1 < colSpace2)
                        {
                            p1.X = i + 1;
                            break;
                        }
                    }
                }
                nn = MyDoc.NRow;
                colSpace = MyDoc.RowSpaces(1) * 0.5f;
                colSpace2 = (MyDoc.RowSpaces(nn - 1) - MyDoc.RowSpaces(nn - 2)) * 0.5f;

                if (y1 < -colSpace | y1 >= (MyDoc.RowSpaces(nn - 1) + colSpace2))
                    p1.Y = 0;
                else if (y1 < colSpace)
                    p1.Y = 1;
                else if (y1 >= MyDoc.RowSpaces(nn - 1) - colSpace2)
                    p1.Y = nn;
                else
                {
                    for (int i = 1; i < nn - 1; i++)
                    {
                        float nn1 = MyDoc.RowSpaces(i);
                        colSpace = (nn1 + MyDoc.RowSpaces(i - 1)) * 0.5f;
                        colSpace2 = (MyDoc.RowSpaces(i + 1) + nn1) * 0.5f;
                        if (y1 >= colSpace & y1 < colSpace2)
                        {
                            p1.Y = i + 1;
                            break;
                        }
                    }
                }
                p2 = p1.X + (p1.Y - 1) * (ColumnNumber + 1);
			}
			return p2;
		}

		/// <summary>
		/// Nearest node by squared distance, as a 0-based index; on a tie the earlier node wins.
		/// </summary>
		private int getTriNode(int x, int y)//求出最近的节点
		{
            PointF pxy = TransferBack(x, y);
            float dis = 0, dis1;
			int num=0;
			for(int i=0;i<MyDoc.nodeCount;i++)
			{
                PointF p1 = (PointF)MyDoc.triNodes[i];
				dis1=(pxy.X-p1.X)*(pxy.X-p1.X)+(pxy.Y-p1.Y)*(pxy.Y-p1.Y);
				if(i==0)dis=dis1;
				else
				{
					if(dis1<dis)
					{
						dis=dis1;
						num=i;
					}
				}
			}
			return num;
		}

		private Point getTriNodeXY(int x)//将某个节点映射到屏幕上去
		{
			Point p=new Point();
			PointF p1=(PointF)MyDoc.triNodes[x];
			p.X=(int)(p1.X*Oratio+Ox);
			p.Y=(int)(Oy-p1.Y*Oratio);
			return p;
		}

        //将节点映射到屏幕上的坐标
       private Point getNodeXY(int x)
		{
			Point p1=new Point();
			p1=getNodePos(x);
            p1.X = (int)(MyDoc.ColSpaces(p1.X - 1) * Oratio + Ox);
            p1.Y = (int)(Oy - MyDoc.RowSpaces(p1.Y - 1) * Oratio);
			return p1;
		}
        //确定节点x的行列下标
        public Point getNodePos(int x)
		{
			Point p1=new Point();
			p1.Y=x/(MyDoc.XNum+1);
			if(p1.Y*(MyDoc.XNum+1)!=x)p1.Y++;
			p1.X=x-(p1.Y-1)*(MyDoc.XNum+1);
			return p1;
		}

		#endregion

        //返回中心点在屏幕坐标的位置
        private Point getElementPos(int x)
		{
			Point p1=new Point();
			if(MyDoc.isTrangle)
			{
                Element ele = MyDoc.Elements[x - 2];
                PointF nodel = (PointF)MyDoc.triNodes[ele.Node1 - 1];
                PointF node2 = (PointF)MyDoc.triNodes[ele.Node2 - 1];
                PointF node3 = (PointF)MyDoc.triNodes[ele.Node3 - 1];
                p1.X = (int)(Oratio * (nodel.X + node2.X + node3.X) / 3 + Ox);
                p1.Y = (int)(Oy - Oratio * (nodel.Y + node2.Y + node3.Y) / 3);
			}
			else
			{
                p1 = MyDoc.getXY(x);
                p1.X = (int)((MyDoc.ColSpaces(p1.X - 1) + MyDoc.ColSpaces(p1.X)) * Oratio * 0.5f + Ox);
                p1.Y = (int)(Oy - (MyDoc.RowSpaces(p1.Y - 1) + MyDoc.RowSpaces(p1.Y)) * Oratio * 0.5f);

			}
			return p1;
		}

		//求出离点最近的三角元素
		private int getTriElement(int x,int y)
		{
            PointF p = TransferBack(x, y);
			float dis1=0,dis2;
			int num=0;
			for(int i=0;i<MyDoc.elementCount;i++)
			{
				Element ee=MyDoc.Elements[i];
				PointF p1=new PointF();
				PointF p4=(PointF)MyDoc.triNodes[ee.Node1-1];
				PointF p2=(PointF)MyDoc.triNodes[ee.Node2-1];
				PointF p3=(PointF)MyDoc.triNodes[ee.Node3-1];
				p1.X=(p4.X+p2.X+p3.X)/3;
				p1.Y=(p4.Y+p2.Y+p3.Y)/3;
                dis2 = (p.X - p1.X) * (p.X - p1.X) + (p.Y - p1.Y) * (p.Y - p1.Y);
				if(i==0)dis1=dis2;
				else if(dis2<dis1)
				{
					dis1=dis2;
					num=i;
				}
			}
			return num;
		}
		#endregion

		#region 生成初始三角剖分结构
		private int bcnodeNum;
		public struct Triangular
		{
			public int node1;
			public int node2;
			public int node3;
		}
		private  Triangular[] Tria;

		#region 创建三角起始节点和边界元素
		/// <summary>
		/// Builds MyDoc.Bnd, the ordered list of boundary nodes. The first bcnodeNum mesh nodes are
		/// taken as outline vertices. Each other node lying on an outline edge, with the same slope
		/// to within 0.01 and closer than the edge's length, is attached to that edge and kept
		/// sorted by distance.
		/// </summary>
		public void iniTriGeo()
		{
			float length;
            bcnodeNum = ((ArrayList)MyDoc.TriZones[0]).Count;       //the project's own outline, also when it is opened
            float[] inidirec = new float[bcnodeNum];
            float[] nodeDirection = new float[bcnodeNum];
            float[] nodeLen = new float[MyDoc.nodeCount];                   //所划分的长度
            int[] bndNodenpointer = new int[bcnodeNum];
            int[,] iniNpointer = new int[bcnodeNum, MyDoc.nodeCount];     //节点存储形式
			float x,y;
            PointF[] nodes = new PointF[MyDoc.nodeCount];
			BndNode nd;

			for(int i=0;i<MyDoc.nodeCount;i++)
			{
                PointF p = (PointF)MyDoc.triNodes[i];
				nodes[i].X=p.X;
				nodes[i].Y=p.Y;
			}
			// Edge 0 runs from the last outline vertex back to the first, closing the ring; edge i
			// runs from vertex i-1 to vertex i.
			x=nodes[0].X-nodes[bcnodeNum-1].X;
			y=nodes[0].Y-nodes[bcnodeNum-1].Y;
            if (Math.Abs(x) > 1e-10)                      //不在同一条竖直线上
			{
				inidirec[0]=y/x;
				nodeDirection[0]=(float)(90+Math.Atan(inidirec[0]));
				if(Math.Abs(y)<1e-10&x>0)
					nodeDirection[0]=270;
			}
			else
			{
				inidirec[0]=1E10F;
                if (y > 0)    //向上为0，向下为180
                    nodeDirection[0] = 0;
                else
				{nodeDirection[0]=180;}                          
            }
			length=(float)Math.Sqrt(x*x+y*y);
			MyDoc.Bnd=new ArrayList();
			bndNodenpointer[0]=1;
			nodeLen[0]=length;
			iniNpointer[0,0]=0;

			for(int i=1;i<bcnodeNum;i++)
			{
				bndNodenpointer[i]=1;
				iniNpointer[i,0]=i;
				x=nodes[i].X-nodes[i-1].X;
				y=nodes[i].Y-nodes[i-1].Y;
				if(Math.Abs(x)>1e-10)
				{
					inidirec[i]=y/x;
					nodeDirection[i]=(float)(90+Math.Atan(inidirec[i]));
					if(Math.Abs(y)<1e-10&x>0)
						nodeDirection[i]=270;
				}
				else
				{
					inidirec[i]=1E10F;
                    if (y > 0)
                        nodeDirection[i] = 0;
                    else
						nodeDirection[i]=180;
                }
				length=(float)Math.Sqrt(x*x+y*y);
				nodeLen[i]=length;
			}

			for(int i=bcnodeNum;i<MyDoc.nodeCount;i++)
			{
				for(int j=0;j<bcnodeNum;j++)
				{
					int j1;
					if(j==0)j1=bcnodeNum-1;
					else j1=j-1;
					x=nodes[i].X-nodes[j1].X;
					y=nodes[i].Y-nodes[j1].Y;
					float k;
                    if (Math.Abs(x) > 1e-10)
                        k = y / x;
                    else 
						k=1E10F;
					if(Math.Abs(k-inidirec[j])<0.01)
					{
						length=(float)Math.Sqrt(x*x+y*y);
						if(length<nodeLen[j])
						{
							int m=1;
							// Each edge's list starts with its end vertex, whose distance is the
							// full edge length, and continues in falling distance from the start
							// vertex; a new node goes in where its distance fits.
							if(bndNodenpointer[j]>2)
							{
								for(int mm=0;mm<bndNodenpointer[j];mm++)
								{
									if(length<nodeLen[iniNpointer[j,mm]]&length>nodeLen[iniNpointer[j,mm+1]])
									{
										m=mm+1;break;
									}
								}
							}
							bndNodenpointer[j]++;
							for(int n=bndNodenpointer[j]-1;n>m;n--)iniNpointer[j,n]=iniNpointer[j,n-1];
                            iniNpointer[j, m]=i;
							nodeLen[i]=length;
							break;
						}
					}
				}
			}
			nd=new BndNode();
			// For each edge, the start vertex comes first and then the inner nodes in rising
			// distance, so Bnd walks the outline in order.
			for(int i1=0;i1<bcnodeNum;i1++)
			{
				nd.nodeDirection=nodeDirection[i1];
				if(i1==0){nd.nodeNumber=bcnodeNum-1;MyDoc.Bnd.Add(nd);}
				else {nd.nodeNumber=i1-1;MyDoc.Bnd.Add(nd);}
				for(int j=bndNodenpointer[i1]-1;j>=1;j--)        //the edge's inner nodes from its first corner on
				{
					nd.nodeNumber=iniNpointer[i1,j];
					MyDoc.Bnd.Add(nd);
				}
			}
		}
		#endregion

		/// <summary>
		/// Two segments cross when each one's endpoints lie on opposite ccw sides of the other. The
		/// crossing point then comes from the two line equations, with 1E10 standing in for the
		/// slope of a vertical segment.
		/// </summary>
		private bool isinter(PointF p1,PointF p2,PointF p3,PointF p4,ref PointF pp)
		{
			if(ccw(p1,p2,p3)!=ccw(p1,p2,p4)&&ccw(p3,p4,p1)!=ccw(p3,p4,p2))
			{
				float k1,k2;
				if(Math.Abs(p2.X-p1.X)>1e-10)
					k1=(p2.Y-p1.Y)/(p2.X-p1.X);
				else k1=1E10f;
				if(Math.Abs(p4.X-p3.X)>1e-10)
					k2=(p4.Y-p3.Y)/(p4.X-p3.X);
				else k2=1E10f;

				float t1;
				float c1=p1.Y-k1*p1.X;
				float c2=p3.Y-k2*p3.X;

				if(Math.Abs(k2-k1)<1e-10)t1=1E10f;
				else t1=(float)(1/(k2-k1));

                pp.X = (c1 - c2) * t1;
				pp.Y=(k2*c1-k1*c2)*t1;
				return true;
			}
			else return false;
		}
		/// <summary>
		/// Returns 1 for a left (counter-clockwise) turn and 0 for a right turn or collinear
		/// points; (0,0), (1,0), (1,1) gives 1.
		/// </summary>
		private int ccw(PointF p1,PointF p2,PointF p3)
		{
			float x1=p2.X-p1.X;
			float y1=p2.Y-p1.Y;
			float x2=p3.X-p2.X;
			float y2=p3.Y-p2.Y;
			if(y1*x2<y2*x1)return 1;
			else return 0;
		}
		#region 更新时改变网格的相关函数

		/// <summary>
		/// Gives currentMaterial to each triangle whose centroid lies inside the zonesNode polygon,
		/// after a snapshot, then clears the polygon.
		/// </summary>
		private void TriZoneMat()//改变材料分布
		{
			push();
            MyDoc.isDirty = true;
            for (int kk = 0; kk < MyDoc.elementCount; kk++)
			{
				Element ele=MyDoc.Elements[kk];
				PointF pppp=new PointF(0,0);
                PointF p4 = (PointF)MyDoc.triNodes[ele.Node1 - 1];
                PointF p2 = (PointF)MyDoc.triNodes[ele.Node2 - 1];
                PointF p3 = (PointF)MyDoc.triNodes[ele.Node3 - 1];
                pppp.X = (p4.X + p2.X + p3.X) / 3f;
                pppp.Y = (p4.Y + p2.Y + p3.Y) / 3f;
                if (pnpoly(pppp)) MyDoc.setMaterial(kk, currentMaterial);
			}
			IsChang=true;
			isZoneChanged=true;
			zonesNode.Clear();
		}

        //判断点是否在n号论域中
		private Boolean isinpoly(PointF xy,int n)
		{
			Boolean bl=false;

            ArrayList xyz = (ArrayList)MyDoc.TriZones[n];
            for (int i = 0; i < xyz.Count; i++)
            {
                PointF p = (PointF)MyDoc.Tripoints[(int)xyz[i]];
                if ((p.X - xy.X) * (p.X - xy.X) + (p.Y - xy.Y) * (p.Y - xy.Y) < 1e-10) 
                {
                    bl = true; break;
                }
            }
			if(bl)return bl;
			for (int i = 0, j = xyz.Count - 1; i < xyz.Count; j = i++)
			{
				int ni=(int)xyz[i];
				int nj=(int)xyz[j];

                PointF p1 = (PointF)MyDoc.Tripoints[ni];
                PointF p2 = (PointF)MyDoc.Tripoints[nj];
				if ((p1.Y <= xy.Y && xy.Y < p2.Y || p2.Y <= xy.Y && xy.Y < p1.Y) &&
					(xy.X < (p2.X - p1.X) * (xy.Y - p1.Y) / (p2.Y - p1.Y) + p1.X))
					bl = !bl;
			}
			return bl;
		}

		/// <summary>
		/// Even-odd ray casting against Bound, with grid nodes turned into model coordinates, or
		/// against zonesNode on a triangle mesh. Horizontal edges fail the y test, so the division
		/// by p2.Y - p1.Y never sees zero.
		/// </summary>
		private Boolean pnpoly(PointF xy)
		{
			int i,j;
			Boolean min = false;
			if(!isTran)
			{
				for (i = 0, j = Bound.Count - 1; i < Bound.Count; j = i++)
				{
					int ni=(int)Bound[i];
					Point pp=getNodePos(ni);
                    PointF p1 = new PointF(MyDoc.ColSpaces(pp.X - 1), MyDoc.RowSpaces(pp.Y - 1));
					ni=(int)Bound[j];
					pp=getNodePos(ni);
                    PointF p2 = new PointF(MyDoc.ColSpaces(pp.X - 1), MyDoc.RowSpaces(pp.Y - 1));
					if ((p1.Y <= xy.Y && xy.Y < p2.Y || p2.Y <= xy.Y && xy.Y < p1.Y) &&
						(xy.X < (p2.X - p1.X) * (xy.Y - p1.Y) / (p2.Y - p1.Y) + p1.X))
						min = !min;
				}
			}
			else
			{
				for (i = 0, j = zonesNode.Count - 1; i < zonesNode.Count; j = i++)
				{
					PointF p1=(PointF)zonesNode[i];
					PointF p2=(PointF)zonesNode[j];
					if ((p1.Y <= xy.Y && xy.Y < p2.Y || p2.Y <= xy.Y && xy.Y < p1.Y) &&
						(xy.X < (p2.X - p1.X) * (xy.Y - p1.Y) / (p2.Y - p1.Y) + p1.X))
						min = !min;
				}
			}
			return min;
		}

        //确定界面为左下角和右上角两个节点
        public void defaultTri()
		{
			PointF p1=new PointF();
			PointF p2=new PointF();
			PointF p3=new PointF();
			Point p4=getNodePos(1);
            p1.X = MyDoc.ColSpaces(p4.X - 1);
            p1.Y = MyDoc.RowSpaces(p4.Y - 1);
			int n=(ColumnNumber+1)*(RowNumber+1);
			p4=getNodePos(n);
            p2.X = MyDoc.ColSpaces(p4.X - 1);
            p2.Y = MyDoc.RowSpaces(p4.Y - 1);
			zonesNode.Add(p1);
			p3.X=p2.X;p3.Y=p1.Y;zonesNode.Add(p3);zonesNode.Add(p2);
			p3.X=p1.X;p3.Y=p2.Y;zonesNode.Add(p3);
			CreateTri();
		}

		/// <summary>
		/// Reads my.mh2: a node count, node lines starting with x and y, three skipped lines, a
		/// line whose second field is the element count, then lines of three 1-based node numbers.
		/// Every element gets material 1. The parsing needs exactly this layout and a space after
		/// the y field.
		/// </summary>
		public void Tridom()
		{
			StreamReader command = System.IO.File.OpenText("my.mh2");
			string s1,s2;
			int an=Convert.ToInt32(command.ReadLine());
			PointF pt=new PointF();
			MyDoc.triNodes.Clear();
			Element el;
			for(int i=0;i<an;i++)
			{
				s1 = command.ReadLine();            //变量s1为按行读取流
				s1=s1.Trim(new char[]{' '});
				int sc=s1.IndexOf(' ');             //获取字符的位置
				s2=s1.Substring(0,sc);
				pt.X=Convert.ToSingle(s2);
				s1=s1.Remove(0,sc);
				s1=s1.TrimStart(new char[]{' '});
				sc=s1.IndexOf(' ');
				s2=s1.Substring(0,sc);
				pt.Y=Convert.ToSingle(s2);
				s2=s1.Remove(0,sc);
				MyDoc.triNodes.Add(pt);
			}
			MyDoc.nodeCount=an;
			MyDoc.Elements.Clear();
			el=new Element();
			el.materialN=1;
			el.isDraw=true;
			command.ReadLine();
			command.ReadLine();
			command.ReadLine();
			s1=command.ReadLine();
			s1=s1.Trim(new char[]{' '});
			an=s1.IndexOf(' ');
			s2=s1.Remove(0,an);
			an=Convert.ToInt32(s2);
			Tria=new Triangular[an];
			for(int i=0;i<an;i++)
			{
				s1 = command.ReadLine();
				s1=s1.Trim(new char[]{' '});
				int sc=s1.IndexOf(' ');
				s2=s1.Substring(0,sc);
				el.Node1=Convert.ToInt32(s2);
				s1=s1.Remove(0,sc);
				s1=s1.TrimStart(new char[]{' '});
				sc=s1.IndexOf(' ');
				s2=s1.Substring(0,sc);
				el.Node2=Convert.ToInt32(s2);
				s2=s1.Remove(0,sc);
				el.Node3=Convert.ToInt32(s2);
				MyDoc.Elements.Add(el);
			}
			MyDoc.elementCount=an;
			command.Close();
		}

		#endregion

		#region 创建对应的规格网格的三角剖分元素
		/// <summary>
		/// Turns the zonesNode polygon into a mesh zone. The first polygon becomes zone 0, the
		/// outline. A later one is snapped onto existing points and edges, placed inside a
		/// sub-zone, and that sub-zone is split around it. The zones are then written to my.rg2,
		/// meshed by the external program, and read back by Tridom. The fixed arrays allow at most
		/// 100 zones, 100 points per zone after segmentation and 10000 points in all.
		/// </summary>
		public void CreateTri()
		{
            MyDoc.isDirty = true;
            push();

			int[,] mt=new int[100,100];
            int[] t1 = new int[100];
            int[] t2 = new int[100];
            int tt2 = MyDoc.TriZones.Count;
			Boolean haveput=false;
            // Three screen pixels in model units, used both as the snapping distance and as the
            // smallest vertex separation.
            float ttt3 = 3f / Oratio;

			//节点坐标过近的去掉
			if(zonesNode.Count==0)
			{
				haveput=true;
			}
			else
			{
				for(int i=0;i<zonesNode.Count-1;i++)
					for(int j=i+1;j<zonesNode.Count;j++)
					{
						PointF pp1=(PointF)zonesNode[i];
						PointF pp2=(PointF)zonesNode[j];
						double jjj=Math.Sqrt((pp1.X-pp2.X)*(pp1.X-pp2.X)+(pp1.Y-pp2.Y)*(pp1.Y-pp2.Y));
                        if (jjj < ttt3)
						{
							zonesNode.RemoveAt(j);
							j--;
						}
					}
				// If the first three vertices turn clockwise the whole polygon is reversed, so
				// every zone runs counter-clockwise.
				if(ccw((PointF)zonesNode[0],(PointF)zonesNode[1],(PointF)zonesNode[2])!=1)
				{
					int gg=zonesNode.Count/2;
					for(int i=0;i<gg;i++)
					{
						PointF pp=(PointF)zonesNode[i];
						zonesNode[i]=zonesNode[zonesNode.Count-1-i];
						zonesNode[zonesNode.Count-1-i]=pp;
					}
				}
				if(zonesNode.Count>2)haveput=true;
				if(haveput)
				{
                    if (tt2 == 0)
					{
						MyDoc.isDirty = true;
						push();
                        MyDoc.Tripoints.Clear();
						ArrayList gg=new ArrayList();
						for(int i=0;i<zonesNode.Count;i++)gg.Add(i);
                        MyDoc.TriZones.Add(gg);
						for(int i=0;i<zonesNode.Count;i++)MyDoc.Tripoints.Add(zonesNode[i]);
                        bcnodeNum = ((ArrayList)MyDoc.TriZones[0]).Count;
						tt2=1;
					}
                    else//以下为修改规格网格的程序
                    {
                        #region
                        // t1[j] is the 1-based point number of new vertex j and t2[i] the 1-based
                        // new-vertex number of point i; 0 means no match.
                        for (int i = 0; i < MyDoc.Tripoints.Count; i++)
						{
							for(int j=0;j<zonesNode.Count;j++)
							{
								PointF p1=(PointF)zonesNode[j];
								PointF p2=(PointF)MyDoc.Tripoints[i];
								double jjj=Math.Sqrt((p1.X-p2.X)*(p1.X-p2.X)+(p1.Y-p2.Y)*(p1.Y-p2.Y));
                                if (jjj < ttt3)
								{
                                    zonesNode[j] = p2;    //该节点未变
                                    t2[i] = j + 1;        //t2是原有节点在新多边形中的编号
                                    t1[j] = i + 1;        //t1是新多边形节点在原有节点中的编号
								}
							}
						}
						for(int i=0;i<zonesNode.Count;i++)
							if(t1[i]==0)
							{
								bool n1=false;
								PointF p1=(PointF)zonesNode[i];
								int startZone=0;
								if(tt2>1)startZone=1;
								for(int ii=startZone;ii<MyDoc.TriZones.Count;ii++)
								{
                                    ArrayList a1 = (ArrayList)MyDoc.TriZones[ii];
                                    for (int j = 0; j < a1.Count; j++)
                                    {
                                        int ny = (int)a1[j];
                                        PointF p2 = (PointF)MyDoc.Tripoints[ny];
                                        PointF p5 = new PointF();
                                        int ng = j + 1;
                                        if (ng == a1.Count) ng = 0;
                                        ng = (int)a1[ng];
                                        p5 = (PointF)MyDoc.Tripoints[ng];
                                        // dist_Point_to_Segment moves p2 onto the edge, so a
                                        // vertex close to an edge becomes a new point on it; the
                                        // point is inserted into this zone and into the next zone
                                        // sharing that edge, keeping the two zones consistent.
                                        double jjj = dist_Point_to_Segment(p1, ref p2, p5);
                                        if (jjj < ttt3)
                                        {
                                            n1 = true;
                                            MyDoc.Tripoints.Add(p2);
                                            zonesNode[i] = p2;
                                            t1[i] = MyDoc.Tripoints.Count;
                                            //将该元素插入到三角节点所在的论域中，作为论域的新节点
                                            a1.Add((int)a1[a1.Count - 1]);
                                            t2[MyDoc.Tripoints.Count - 1] = i + 1;
                                            for (int l = a1.Count - 2; l > j + 1; l--)
                                                a1[l] = a1[l - 1];
                                            a1[j + 1] = t1[i] - 1;

                                            bool n2 = false;
                                            //以下的思想和上面的一样，检查相邻论域中的同一条边
                                            for (int i3 = ii + 1; i3 < MyDoc.TriZones.Count; i3++)
                                            {
                                                ArrayList b1 = (ArrayList)MyDoc.TriZones[i3];
                                                for (int i4 = 0; i4 < b1.Count; i4++)
                                                {
                                                    int n3 = (int)b1[i4];
                                                    int tt5 = i4 + 1;
                                                    if (tt5 == b1.Count) tt5 = 0;
                                                    tt5 = (int)b1[tt5];
                                                    if ((n3 == ny & tt5 == ng) | (n3 == ng & tt5 == ny))
                                                    {
                                                        b1.Add((int)b1[b1.Count - 1]);
                                                        for (int i5 = b1.Count - 2; i5 > i4 + 1; i5--)
                                                            b1[i5] = b1[i5 - 1];
                                                        b1[i4 + 1] = t1[i] - 1;
                                                        MyDoc.TriZones[i3] = b1;
                                                        n2 = true;
                                                        break;
                                                    }
                                                }
                                                if (n2)
                                                {
                                                    break;
                                                }
                                            }
                                            break;
                                        }
                                    }
                                    if (n1)
                                    {
                                        MyDoc.TriZones[ii] = a1;
                                        break;
                                    }
								}
							}
						// A vertex still unmatched must lie inside the outline, or the whole
						// polygon is rejected.
						for(int i=0;i<zonesNode.Count;i++)
							if(t1[i]==0)
							{
								PointF p1=(PointF)zonesNode[i];
								if(isinpoly(p1,0))
								{
                                    MyDoc.Tripoints.Add(p1);
									t1[i]=MyDoc.Tripoints.Count;
								}
								else
								{haveput=false;break;}
							}
						int chench=0;
                        for (int cd = 1; cd < MyDoc.TriZones.Count; cd++)
						{
							bool nn1=true;
							for(int i=0;i<zonesNode.Count;i++)
							{
								PointF p1=(PointF)zonesNode[i];
								if(!isinpoly(p1,cd))
								{
									nn1=false;
									break;
								}
							}
							if(nn1)
							{
								chench=cd;
								break;
							}
						}
                        // With sub-zones present, the polygon must lie entirely inside one of
                        // them.
                        if (chench == 0 & !(MyDoc.TriZones.Count == 1))
							haveput=false;
						if(haveput)
						{
                            ArrayList trizone = (ArrayList)MyDoc.TriZones[chench];
							int[,] nn=new int[100,2];
							int NN=-1,flag=0;
							// Finds runs of the containing zone's points that are not on the new
							// polygon; each run, closed by the polygon's vertices walked
							// backwards, becomes a new zone.
							for(int i=0;i<trizone.Count;i++)
							{
								int n1=(int)trizone[i];
								if(t2[n1]==0&flag==0)
								{
									flag=1;
									NN++;
									nn[NN,0]=i-1;
								}
								if(t2[n1]!=0&flag==1)
								{
									flag=0;
									nn[NN,1]=i;
								}
							}
							if(nn[0,0]==-1)   //判断在剖分结构第一个元素下有几个被插入的工程元素
							{
								if(t2[(int)trizone[trizone.Count-1]]==0)
								{
									nn[0,0]=nn[NN,0];
									NN--;
								}else nn[0,0]=trizone.Count-1;
							}
							if(NN==-1|(NN==0&nn[0,0]==nn[0,1]))
							{
                                tt2++;
                                MyDoc.TriZones.Add(trizone);
							}
							else
								for(int i=0;i<NN+1;i++)
								{
									ArrayList a1=new ArrayList();
									int n1=nn[i,0];
									do
									{
										if(n1==trizone.Count)n1=0;
										a1.Add((int)trizone[n1]);
										n1++;
									}while(n1-1!=nn[i,1]);
									n1=t2[(int)trizone[nn[i,1]]]-2;
									for(;n1>=t2[(int)trizone[nn[i,0]]];n1--)
									{
										if(n1==-1)n1=zonesNode.Count-1;
										a1.Add(t1[n1]-1);
									}
                                    tt2++;
                                    MyDoc.TriZones.Add(a1);
								}
							// The polygon itself replaces the containing zone, or becomes a new
							// zone when only the outline existed.
							trizone=new ArrayList();
							for(int i=0;i<zonesNode.Count;i++)trizone.Add(t1[i]-1);//将编号赋给三角形元素
							if(chench==0){tt2++;MyDoc.TriZones.Add(trizone);}
							else MyDoc.TriZones[chench]=trizone;
						}
                        #endregion
                    }
				}
			}
			if(haveput)
			{
				#region 设置MY.RG2
				string f1="my.rg2";
				StreamWriter sw = System.IO.File.CreateText(f1);
                float len = RowSpace > ColumnSpace ? ColumnSpace : RowSpace;     //面结构的最小间隔
                // Target edge piece length: the smaller grid spacing scaled by cellsize.
                len = (float)Math.Pow(1.25, MyDoc.cellsize - 50) * len;
				int nn1=MyDoc.Tripoints.Count;//tt2对应着当前论域个数
                float[] tx = new float[10000];
                float[] ty = new float[10000];
                int[] tt3m = new int[1000];
				int tt4m=nn1;
				for(int i=0;i<nn1;i++)
				{
                    PointF pp = (PointF)MyDoc.Tripoints[i];
					tx[i]=pp.X;
					ty[i]=pp.Y;
				}
				int j1=0;
                if (tt2 > 1) j1 = 1;
				for(int i=j1;i<tt2;i++)
				{
					tt3m[i]=((ArrayList)MyDoc.TriZones[i]).Count;
				}
				for(int i=j1;i<tt2;i++)
				{
					for(int j=0;j<tt3m[i];j++)
						mt[i,j]=(int)((ArrayList)MyDoc.TriZones[i])[j];
				}
				
				int[] t333=new int[100];
				for(int k=j1;k<tt2;k++)
				{
					int nn3=0;
					for(int j=0;j<tt3m[k];j++)t333[j]=mt[k,j];
                    for (int j = 0; j < tt3m[k]; j++)                //将多边形的边线按间隔len分段
					{
                        PointF p1 = new PointF(tx[t333[j]], ty[t333[j]]);
						PointF p2;
                        if (j == tt3m[k] - 1) 
                            p2 = new PointF(tx[t333[0]], ty[t333[0]]);
						else 
                            p2 = new PointF(tx[t333[j + 1]], ty[t333[j + 1]]);
						float ll=(float)Math.Sqrt((p1.X-p2.X)*(p1.X-p2.X)+(p1.Y-p2.Y)*(p1.Y-p2.Y));
						int i=(int)(ll/len);
                        // An edge gets as many pieces of length len as fit, plus one when the
                        // remainder exceeds ttt3. For example, 25 with len 10 gives 3 pieces and 2
                        // new points, at 1/3 and 2/3.
                        if (ll - i * len > ttt3) i++;    //求出两个节点分成的有几个间隔长度为len的小段
						int l;
						if(i>1)
						{
							l=tt3m[k]+nn3+i-2;                               //会添加进去一些点数
							// Shifts the later entries of zone k right to make room for the i-1
							// new points after point j.
							for(;l>nn3+i+j-1;l--)mt[k,l]=mt[k,l-i+1];
						}
						for(int n1=1;n1<i;n1++)
						{
							PointF p3=new PointF();
							p3.X=p1.X+(p2.X-p1.X)/i*n1;
							p3.Y=p1.Y+(p2.Y-p1.Y)/i*n1;
							bool kkk=false;
							int i1=0;
							// A new point matching an existing one is reused, so an edge shared by
							// two zones gets the same points in both.
							for(int l1=0;l1<tt4m;l1++)
							{
                                float klk = (tx[l1] - p3.X) * (tx[l1] - p3.X) + (ty[l1] - p3.Y) * (ty[l1] - p3.Y);
								if(klk<1E-10)
								{
									kkk=true;
									i1=l1;
									break;
								}
							}
							if(!kkk)
							{
								tt4m++;
								tx[tt4m-1]=p3.X;
								ty[tt4m-1]=p3.Y;
								i1=tt4m-1;
							}
							mt[k,j+nn3+n1]=i1;
						}
						nn3+=i-1;
					}
					tt3m[k]+=nn3;
				}
				sw.WriteLine(tt4m);//写入总的节点点数
				for(int i=0;i<nn1;i++)//输出初始的节点
				{
					sw.WriteLine("{0,10}{1,10}{2,5}",tx[i],ty[i],2);
					//每行以10位输出x坐标,10位输出y坐标，5位输出2
				}
				for(int i=nn1;i<tt4m;i++)//输出在对边线细分之后所有新加入的节点
				{
					sw.WriteLine( "{0,10}{1,10}{2,5}",tx[i],ty[i],1);
				}
				sw.WriteLine("");    
				sw.WriteLine("0");
				sw.WriteLine("");
				// When sub-zones exist, zone 0 is left out of the file because the sub-zones
				// already cover it.
				if(tt2==1)sw.WriteLine(tt2);
				else
				{
					sw.WriteLine(tt2-1);
				}
				sw.WriteLine("");
				for(int i=j1;i<tt2;i++)//每个子域的点数，子域编号，以及各组成点
				{
					sw.WriteLine("{0,10}{1,10}{2,10}",tt3m[i],i+1,0);
					string fs="";int x;
					for(int j=0;j<tt3m[i];j++)
					{
						x=mt[i,j]+1;
						fs+=x.ToString().PadLeft(10);
					}
					sw.WriteLine(fs);fs="";
					for(int j=0;j<tt3m[i];j++)fs+="2 ";
					sw.WriteLine(fs);
				}
				sw.Close();//关闭流
				#endregion 

				#region 执行zgp.exe文件
				string tt;
				// The external program is started from the application's folder, while its input
				// and output files are relative to the current directory.
				tt=System.IO.Path.GetDirectoryName(Application.ExecutablePath);//获得包含zgp.exe的目录
				ProcessStartInfo zTir=new ProcessStartInfo();
				zTir.FileName=tt+"\\zgp.exe";
				zTir.Arguments="my.rg2 my.mh2";
				try
				{
					Process zgp=System.Diagnostics.Process.Start(zTir);//进程启动ZGP.exe程序
					do//等待zgp.exe执行结束之后再继续执行
					{
						System.Windows.Forms.Application.DoEvents();
					}while(!zgp.HasExited);
				}
				catch(System.Exception ee)
				{
					MessageBox.Show (ee.ToString());
				}
				Tridom();
				this.Refresh();
				PlotRiver();
				#endregion
			}
			zonesNode.Clear();//释放三角剖分初始时所需要的变量
		}

		/// <summary>
		/// Distance from P to segment P0–P1. P0 is replaced by the foot of the perpendicular only
		/// when the foot falls strictly inside the segment: P = (5,3) on (0,0)–(10,0) returns 3 and
		/// sets P0 to (5,0).
		/// </summary>
		private double dist_Point_to_Segment(PointF P, ref PointF P0, PointF P1)
		{
			PointF PP1=new PointF();
			PP1.X=P1.X-P0.X;PP1.Y=P1.Y-P0.Y;
			PointF P2=new PointF();
			P2.X=P.X-P0.X;P2.Y=P.Y-P0.Y;
			double cc1=P2.X*PP1.X+P2.Y*PP1.Y;
			if(cc1<=0)return Math.Sqrt(P2.X*P2.X+P2.Y*P2.Y);
			double cc2=PP1.X*PP1.X+PP1.Y*PP1.Y;
			if(cc2<=cc1)
			{
				P2.X=P.X-P1.X;P2.Y=P.Y-P1.Y;
				return Math.Sqrt(P2.X*P2.X+P2.Y*P2.Y);
			}
			float c3=(float)(cc1/cc2);
			PointF PB=new PointF();
			PB.X=P0.X+c3*PP1.X;
			PB.Y=P0.Y+c3*PP1.Y;
			P2.X=P.X-PB.X;P2.Y=P.Y-PB.Y;
			P0=PB;
			return Math.Sqrt(P2.X*P2.X+P2.Y*P2.Y);
		}

		#endregion
		#endregion

		#region 参数显示选择
		/// <summary>
		/// Switching the display resets the mode to 0 and turns log scaling off. Index 19 (DNAPL)
		/// sets the legend range from the tracer values, or from the single value exp(mean) when
		/// estdnapl is set. Init runs before the repaint because the margins depend on the
		/// selection.
		/// </summary>
		public void ModiMatCombo_SelectedIndexChanged(Object sender, EventArgs e)
		{
			ActStaus=0;
			MyDoc.log=false;
			if(ModiMatCombo.SelectedIndex==19)
			{
				float mmm=-3.4e38f;
				float mmm1=3.4e38f;
				int nn=0;
				if(estdnapl)
				{
					float qqd=(float)Math.Exp(((randomGen)trace.tracerRan[0]).Mean);
					MyDoc.maxNumber=qqd;
                    MyDoc.minNumber = qqd;
				}
				else
				{
					nn=ElementCount;
					for(int i=0;i<nn;i++)
					{
						float e1=trace.getDnapl(i);
                        if (MyDoc.log)
						{
							float ee=(float)Math.Log(e1);
							if(ee>mmm)mmm=ee;
							if(ee<mmm1)mmm1=ee;
						}
						else
						{
							if(e1>mmm)mmm=e1;
							if(e1<mmm1)mmm1=e1;
						}
					}
					MyDoc.maxNumber=mmm;
                    MyDoc.minNumber = mmm1;
				}
			}
            MyDoc.createNumber(ModiMatCombo.SelectedIndex);
			panel.Visible=false;
			Init();
			this.Refresh();
			PlotRiver();
		}
	
		#endregion
		#region 选择所有元素
		/// <summary>
		/// Puts currentMaterial into every cell without taking a snapshot, then enables the delete
		/// button.
		/// </summary>
		public void selectAllElement()//常规元编辑状态时将所有元素编辑为选中的材料
		{
			isZoneChanged=true;
			for(int i=0;i<this.RowNumber*this.ColumnNumber;i++)
				MyDoc.addElement(i,currentMaterial);
			db.Enabled=true;
		}
		

		/// <summary>
		/// Return commits the panel. Property 12 accepts a byte from 1 to 4, and every other
		/// property a number of 0 or more, widening the legend range when needed. A parse or range
		/// failure, for example 5 for property 12, shows a message and keeps the panel open. In
		/// zone view nothing is stored.
		/// </summary>
		private void proTextValid(Object sender,KeyEventArgs e)
		{
			if(e.KeyCode==Keys.Return)
			{
				TextBox tb=(TextBox)sender;
				if(tb.Text.TrimStart(new char[]{' '})!="")
				{
					try
                    {
                        int h = MyDoc.selectedPro;

                        switch (h)
						{
							case -1:
								break;
							case 12:
								byte nnn=Convert.ToByte(tb.Text);
								if(nnn<1|nnn>4)throw(new Exception());
								push();
                                MyDoc.setidm(CurrentEle, nnn);
								this.Refresh();
								PlotRiver();
								break;
							default:
								float nn=Convert.ToSingle(tb.Text);
								if(nn<0)throw(new Exception());
								if(nn>MyDoc.maxNumber)
								{
									MyDoc.maxNumber=nn;
                                    MyDoc.newNumber();
								}
								if(nn<MyDoc.minNumber)
								{
									MyDoc.minNumber=nn;
                                    MyDoc.newNumber();
								}

								push();
								MyDoc.setElementPro(CurrentEle,h>12?h-1:h,nn);
								this.Refresh();
								PlotRiver();
								break;
						}
						panel.Visible=false;
					}
					catch
					{
                        MessageBox.Show("Wrong data!");
						tb.Select(0,tb.Text.Length);
						chval=-1000;
						return;
					}
				}
			}
		}
		#endregion


		#region 添加随机面
		/// <summary>
		/// Rescales prop[selPro, ·] for material mat, or for all triangles, so its log values take
		/// the stored mean and variance: standardise with the sample SD, multiply by √var, add the
		/// mean, then take exp. Example: 1 and 3 have mean 2 and SD √2; with var 4 and mean 0 they
		/// become exp(±1.414), about 0.243 and 4.11. A single value keeps its raw offset, giving
		/// exp(mean + value). A homogeneous material gets exp(mean) everywhere.
		/// </summary>
		public void addMV(int mat,int selPro,float[,] prop)
		{

			float sum=0,sqsum=0;

			int n=MyDoc.XNum*MyDoc.YNum;
			int nn=-1;
			if(MyDoc.isTrangle)
				n=ElementCount;

			float[] ele=new float[n];
			float avg=0,var=0;

			avg=MyDoc.randomPro[mat-1].Rounds[selPro].Mean;
			var=MyDoc.randomPro[mat-1].Rounds[selPro].Variance;
			if(MyDoc.randomPro[mat-1].isHomo)var=0;

			if(MyDoc.randomPro[mat-1].isHomo)
			{
                avg = (float)Math.Exp(avg);
				for(int i=0;i<MyDoc.elementCount;i++)
					ele[i]=avg;
			}
			else
			{
				for(int i=0;i<n;i++)
				{
					bool ttt=false;
					if(MyDoc.isTrangle)ttt=true;
					else ttt=MyDoc.getMaterial(i)==mat&MyDoc.isElement(i);
					if(ttt)
					{
						sum+=prop[selPro,i];
						nn++;
						ele[nn]=prop[selPro,i];
						sqsum+=ele[nn]*ele[nn];
					}
				}
				nn++;
				float avg1=sum/nn;
				if(nn==1)sqsum=0;
                else sqsum=(sqsum*nn-sum*sum)/nn/(nn-1);
				float sd=(float)Math.Sqrt(sqsum);
				if(sd!=0)
				{
					float psd=(float)Math.Sqrt(var);
					for(int i=0;i<nn;i++)
					{
						ele[i]=(ele[i]-avg1)/sd;
						ele[i]=psd*ele[i];
					}
				}
				for(int i=0;i<nn;i++)
					ele[i]=(float)Math.Exp(avg+ele[i]);
			}
			// Written back in the same cell order the values were read in, so ele[k] goes to the
			// k-th matching cell.
			nn=0;
			for(int i=0;i<n;i++)
			{
				bool ttt=false;
				if(MyDoc.isTrangle)ttt=true;
				else ttt=MyDoc.getMaterial(i)==mat&MyDoc.isElement(i);
				if(ttt)
				{
					prop[selPro,i]=ele[nn];
                    nn++;
				}
			}
		}
		#endregion


		#region 判断是否只有一个元素
		/// <summary>
		/// Enables the delete button only when at least one cell holds an element.
		/// </summary>
		public void isanyele()
		{
			db.Enabled=false;
            for (int i = 0; i < RowNumber * ColumnNumber; i++)
                if (isElement(i))
                {
                    db.Enabled = true; break;
                }
		}

		#endregion
		#region 材料修改
		/// <summary>
		/// On a triangle mesh i is the triangle and j is not used; on a grid, i and j are the
		/// 0-based column and row.
		/// </summary>
		private void disEle(int i,int j)
		{
			push();
			IsChang=true;
			isZoneChanged=true;
			// On a triangular mesh i is the triangle and j is not used.
			if(MyDoc.isTrangle)MyDoc.setMaterial(i,currentMaterial);
			else MyDoc.setMaterial(i,j,currentMaterial);
		}
		private void changeMmateriale(int i,int j)
		{
			MyDoc.changeMaterial(i,j,currentMaterial);
		}

		#endregion

		#region 矩形元素操作函数
		/// <summary>
		/// Only empty cells change. Only mode 1 takes a snapshot here, one per clicked cell.
		/// </summary>
		private void drawEle(int x)
		{
			if(!MyDoc.isElement(x))
			{
				if(Editsta==1)push();
				IsChang=true;
				isZoneChanged=true;
				MyDoc.addElement(x,currentMaterial);
				db.Enabled =true;
			}
		}

		/// <summary>
		/// Mode 8 takes a snapshot even when the cell is already empty.
		/// </summary>
		private void cutEle(int x)
		{
			if(Editsta==8)push();
			if(MyDoc.isElement(x))
			{
				MyDoc.deleteElement(x);
				isanyele();
			}
		}
		#endregion


		#region 通过屏幕坐标得到元素和节点位置
		/// <summary>
		/// Maps a screen point to a 1-based cell column and row: 0 left of or below the domain,
		/// NCol+1 or NRow+1 beyond it. With column lines at 0, 10, 30 and 60, a model x of 25 gives
		/// column 2.
		/// </summary>
		private Point getPos(int x,int y)
		{
			Point p=new Point();
			p.X=x;
			p.Y=y;
            float xg = (p.X - Ox) / Oratio;
            float yg = (Oy - p.Y) / Oratio;
            int nn = MyDoc.NCol;
            if (xg < 0) p.X = 0;
            else if (xg >= MyDoc.ColSpaces(nn - 1)) p.X = nn + 1;
            else
            {
                for (int i = 1; i < nn; i++)
                    if (xg >= MyDoc.ColSpaces(i - 1) & xg < MyDoc.ColSpaces(i))
                    {
                        p.X = i;
                        break;
                    }
            }
            nn = MyDoc.NRow;
            if (yg < 0) p.Y = 0;
            else if (yg >= MyDoc.RowSpaces(nn - 1)) p.Y = nn + 1;
            else
            {
                for (int i = 1; i < nn; i++)
                    if (yg >= MyDoc.RowSpaces(i - 1) & yg < MyDoc.RowSpaces(i))
                    {
                        p.Y = i;
                        break;
                    }
            }
			return p;
		}

		
		/// <summary>
		/// Like getPos but snaps to the nearest node line, 1 to NCol and 1 to NRow, using half the
		/// adjacent spacing; a point further than half a spacing outside gives 0.
		/// </summary>
		private Point getNode(int x,int y)
		{
			Point p=new Point();
			p.X=x;
			p.Y=y;
			float xg=(p.X-Ox)/Oratio;
			float yg=(Oy-p.Y)/Oratio;
			int nn=MyDoc.NCol;
            float colSpace = MyDoc.ColSpaces(1) * 0.5f;
            float colSpace2 = (MyDoc.ColSpaces(nn - 1) - MyDoc.ColSpaces(nn - 2)) * 0.5f;
            if (xg < -colSpace | xg >= (MyDoc.ColSpaces(nn - 1) + colSpace2)) p.X = 0;
            else if (xg < colSpace) p.X = 1;
            else if (xg >= MyDoc.ColSpaces(nn - 1) - colSpace2) p.X = nn;
            else
            {
                for (int i = 1; i < nn - 1; i++)
                {
                    float colSpace1;
                    colSpace1 = MyDoc.ColSpaces(i);
                    colSpace = (colSpace1 + MyDoc.ColSpaces(i - 1)) * 0.5f;
                    colSpace2 = (MyDoc.ColSpaces(i + 1) + colSpace1) * 0.5f;
                    if (xg >= colSpace & xg < colSpace2)
                    {
                        p.X = i + 1;
                        break;
                    }
                }
            }
            nn = MyDoc.NRow;
            colSpace = MyDoc.RowSpaces(1) * 0.5f;
            colSpace2 = (MyDoc.RowSpaces(nn - 1) - MyDoc.RowSpaces(nn - 2)) * 0.5f;
            if (yg < -colSpace | yg >= (MyDoc.RowSpaces(nn - 1) + colSpace2)) p.Y = 0;
            else if (yg < colSpace) p.Y = 1;
            else if (yg >= MyDoc.RowSpaces(nn - 1) - colSpace2) p.Y = nn;
            else
            {
                for (int i = 1; i < nn - 1; i++)
                {
                    float nn1;
                    nn1 = MyDoc.RowSpaces(i);
                    colSpace = (nn1 + MyDoc.RowSpaces(i - 1)) * 0.5f;
                    colSpace2 = (MyDoc.RowSpaces(i + 1) + nn1) * 0.5f;
                    if (yg >= colSpace & yg < colSpace2)
                    {
                        p.Y = i + 1;
                        break;
                    }
                }
            }
			return p;
		}
        #endregion

		public void getLinePro()
		{
            // The dialog's values replace the insert settings only on OK.
            lineDia bak = new lineDia(lineSpaceType, lineSpace);
            if (bak.ShowDialog() == DialogResult.OK)
            {
                lineSpace = bak.lineData;
                lineSpaceType = bak.lineType;
            }
		}
		
		public void SetLinePro(int lt)
		{
			lineSpaceType=lt;
		}

		/// <summary>
		/// Fills the list on first use with Zone, Material and 13 properties, so property k sits at
		/// index k + 2. Transport adds 4 entries, and a fifth for DNAPL while tracing; turning
		/// transport off removes them again from index 15.
		/// </summary>
		public void showModiMa(bool isTran)
		{
			if(this.ModiMatCombo.Visible==false)
			{
				this.ModiMatCombo.Items.AddRange(new object[]{
						"Zone",
						"Material",
						"First principal conductivity",
						"Second principal conductivity",
						"Effective porosity",
						"Specific storage",
						"Residual variance of Kx",
						"Residual variance of Ky",
						"Residual variance of Ss",
						"Beta(y) in the K-eqn",
						"Alpha in the theta-eqn",
						"Beta in the theta-eqn",
						"Saturated water content",
						"Residual water content",
						"Constitutive model"
					});
			}
			if(isTran&ModiMatCombo.Items.Count==15)
			{
				this.ModiMatCombo.Items.AddRange(new object[]{
																 "Longitudinal dispersivity",
																 "Transverse dispersivity",
																 "Apparent molecular diffusion",
																 "Bulk density"});
				if(istrace)
					this.ModiMatCombo.Items.AddRange(new object[]{"Dnapl content"});

			}
			if(isTran&ModiMatCombo.Items.Count==19&istrace)
				this.ModiMatCombo.Items.AddRange(new object[]{"Dnapl content"});
			if(!isTran&ModiMatCombo.Items.Count==19)
				for(int i=0;i<4;i++)ModiMatCombo.Items.RemoveAt(15);
			if(!isTran&ModiMatCombo.Items.Count==20)
				for(int i=0;i<5;i++)ModiMatCombo.Items.RemoveAt(15);
			if(ModiMatCombo.SelectedIndex==-1)
				ModiMatCombo.SelectedIndex=0;

			this.ModiMatCombo.Visible =true;
			this.Init();
			this.Refresh();
			this.PlotRiver();
		}

        /// <summary>
        /// Flag values as defined for the user32 mouse_event call; only the left and right button
        /// flags are used.
        /// </summary>
        [Flags]
        private enum MouseEventFlag : uint
        {
            Move = 0x0001,
            LeftDown = 0x0002,
            LeftUp = 0x0004,
            RightDown = 0x0008,
            RightUp = 0x0010,
            MiddleDown = 0x0020,
            MiddleUp = 0x0040,
            XDown = 0x0080,
            XUp = 0x0100,
            Wheel = 0x0800,
            VirtualDesk = 0x4000,
            Absolute = 0x8000
        }
	}
}
