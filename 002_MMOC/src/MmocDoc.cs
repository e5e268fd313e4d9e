using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
namespace MMOC
{
    /// <summary>
    /// The Serializable attribute lets runtime serializers that honour it store every field here,
    /// private lists included. Records such as Element, Well, BCLine and WellDefinition are edited
    /// throughout by reading one into a local, changing it and writing it back to its list slot;
    /// new edits should keep that pattern.
    /// </summary>
    [Serializable]
    public class MmocDoc
    {
        #region member declarations
        public string[] RefMat;
        /// <summary>
        /// Grid column and row counts and default spacings; XNum, YNum, XSpace and YSpace read and
        /// write it, and Create sets all four.
        /// </summary>
        private Geometry MyGeo;
        public string obserFileName;
        /// <summary>
        /// Upper and lower ends of the colour scale, set by createNumber and newNumber; with log on
        /// they hold logarithms of the property values.
        /// </summary>
        public float maxNumber;
        public float minNumber;
        /// <summary>
        /// Width of one colour class: a value c falls in class (int)((c - minNumber) / leng) + 1,
        /// held at layNumber at the top.
        /// </summary>
        public float leng;
        public ranClass ZoneRan;
        public string title;
        public bool inverse=false;
	    /// <summary>
	    /// Set to true by the editing methods; no method here clears it.
	    /// </summary>
	    public bool isDirty=false;
        /// <summary>
        /// When true, Elements holds triangles whose node numbers index triNodes, and the node,
        /// centre and colour lookups take their triangle branches.
        /// </summary>
        public bool isTrangle=false;
        /// <summary>
        /// Corner points of the triangular mesh as boxed PointF values, indexed by node number
        /// minus one.
        /// </summary>
        public ArrayList triNodes = new ArrayList();
        /// <summary>
        /// When true, property values pass through the natural logarithm before range finding and
        /// colour bucketing.
        /// </summary>
        public bool log=false;
	    /// <summary>
	    /// One entry per grid corner, (XNum + 1) * (YNum + 1) in all, row by row; reSort gives each
	    /// corner that touches a drawn cell a 1-based ID, and the getElementNode methods and getBC
	    /// return that ID rather than the grid number.
	    /// </summary>
	    List<Node> Nodes = new List<Node>();
        /// <summary>
        /// Cells in row-major order: the cell in 1-based column c and row r sits at index (r - 1) *
        /// XNum + (c - 1), and its corners Node1 to Node4 hold grid node numbers, not IDs.
        /// </summary>
        public List<Element> Elements = new List<Element>();
        /// <summary>
        /// Boundary condition lines. Once built by createBoundaryWithNode, Bpoint and Epoint are
        /// indexes into Bnd; Stp 1 means the closed range Bpoint..Epoint, while any other Stp means
        /// the range wraps past the end of Bnd.
        /// </summary>
        private List<BCLine> Boundarys = new List<BCLine>();
        /// <summary>
        /// Boundary nodes as boxed BndNode values in walk order, each with a grid node number and a
        /// direction angle in degrees from direction; filled by createBound.
        /// </summary>
        public ArrayList Bnd=new ArrayList();
        private List<Well> Wells = new List<Well>();
        /// <summary>
        /// Sources[p][w] holds the definition of well w in stress period p; addWell and deleteWell
        /// add or remove the same position w in every period's list so the inner lists stay
        /// parallel to Wells.
        /// </summary>
        private List<List<WellDefinition>> Sources = new List<List<WellDefinition>>();
        public List<measurement> Measurements = new List<measurement>();
        private ArrayList Rivers=new ArrayList();
        /// <summary>
        /// Positions of the lines between cell rows, YNum + 1 of them after Create: entry k holds
        /// line k's coordinate, and a set material flag marks a line that closes a group of cells
        /// handled as one material block.
        /// </summary>
        private List<DefSpace> Rows=new List<DefSpace>();
        /// <summary>
        /// The same for the column lines, XNum + 1 of them after Create, spaced by XSpace.
        /// </summary>
        private List<DefSpace> Cols=new List<DefSpace>();
        public ArrayList TriZones=new ArrayList();
        public ArrayList Tripoints=new ArrayList();
        /// <summary>
        /// Material palette; an element's materialN is a 1-based index into it, so material 1 is
        /// randomPro[0].
        /// </summary>
        public List<ranClass> randomPro=new List<ranClass>();
        public bool imported=false; // 导入了单元
        public ArrayList ObserValues=new ArrayList();
        public bool Status = false; // 单元布置是否已完成
        public int elementCount = 0; // 单元个数
        public int nodeCount = 0; // 节点个数
        public int RiverCount = 0;
        public int stressCount = 0;
        public int selectedPro = -2; // 单元属性的序号：-2,无物质；-1，单元渗透系数
        public int layNumber = 10; // 等值线个数
        public int cellsize=50; // 三角形网格大小
        /// <summary>
        /// Settings tables keyed by name and holding boxed bool, int, float or list values; readers
        /// go through Convert, so the stored type of an entry may differ from the type read.
        /// </summary>
        public Hashtable Criteria = new Hashtable();
        public Hashtable Opitions = new Hashtable();
        public Hashtable simulationtime = new Hashtable();
        public Hashtable simulation=new Hashtable();
        public Hashtable solute=new Hashtable();
        public bool isOut = true;
        #endregion

        /// <summary>
        /// Starts with one empty well list, one palette entry and default settings; the grid itself
        /// is built by Create.
        /// </summary>
        public MmocDoc()
        {
            // One empty well list for the first stress period.
            Sources.Add(new List<WellDefinition>());
            // A single palette entry, so the material 1 that Create gives every cell has a colour.
            randomPro.Add(new ranClass(10));

            Criteria.Add("Perturbation", false);
            Criteria.Add("Sensitivity", false);
            Criteria.Add("Covariance", false);
            Criteria.Add("Output", false);
            Criteria.Add("Solver", 1);
            Criteria.Add("OutCovSen", 0);
            Criteria.Add("Cokriging", false);
            Criteria.Add("MaxIteration", 200);
            Criteria.Add("ConvergeVariance", 0.05f);
            Criteria.Add("ConvergePressure", 0.01f);
            Criteria.Add("Method", true);
            Criteria.Add("MaxLoop", 1);
            Criteria.Add("ConductivityStabilizer", 10f);
            Criteria.Add("HeadStabilizer", 10f);
            Criteria.Add("DynamicStabilizer", 100f);

            Opitions.Add("ProblemType", 0);
            Opitions.Add("FlowType", 0);
            Opitions.Add("HeadType", true);
            Opitions.Add("Output", true);
            Opitions.Add("Pulse", false);

            simulationtime.Add("dt", 0.01f);
            simulationtime.Add("dtmax", 5f);
            simulationtime.Add("dtmul", 1.01f);
            simulationtime.Add("tmax", 100f);
            simulationtime.Add("maxRed", 6);
            simulationtime.Add("outputNTime", 0f);
            simulationtime.Add("outputTimes",new List<float>());

            simulation.Add("scheme", false);
            simulation.Add("storage", 2);
            simulation.Add("conduct", true);
            simulation.Add("iteration", 100);
            // tolerance is boxed as a double while the other real values here are floats, so read
            // it with Convert rather than an unboxing cast.
            simulation.Add("tolerance", 0.0001);
            simulation.Add("partition", 0f);
            simulation.Add("ak1", 0f);
            simulation.Add("ak2", 0f);
            simulation.Add("ak3", 0f);
            simulation.Add("vlamda", 0f);
        }

        /// <summary>
        /// Reading gives the column count; setting it rebuilds Elements at the new width and
        /// carries over the drawn flag and material of each cell in the columns both widths share.
        /// </summary>
        public int XNum
        {
            get
            {
                return MyGeo.XNum;
            }
            set
            {
                // Keeps the old list, since Create below replaces Elements with a new one.
                List<Element> m_Elements=Elements;
                int nc = MyGeo.XNum;
                int nx = nc;
                int j;
                MyGeo.XNum = value;
                Create(value, MyGeo.YNum, MyGeo.XSpace, MyGeo.YSpace, false);
                if (nc > value) Cols.RemoveRange(value + 1, nc - value);
                else
                {
                    for (int i = nc+1; i <= value; i++)
                        Cols.Add(new DefSpace(i * MyGeo.XSpace));
                }

                // Only columns 1..min(old, new) are copied; cells in removed columns are dropped
                // and added columns keep Create's defaults.
                if (nx > value) nx = value;
                Element m_Ele,m_Ele1;
                for (int II = 1; II <= MyGeo.YNum; II++)
                {
                    for (int I = 1; I <= nx; I++)
                    {
                        // The same cell has a different index in the two lists. Example: old width
                        // 4, new width 3, row 2, column 3: old index 2 + 4 = 6, new index 2 + 3 =
                        // 5.
                        j = I - 1 + (II - 1) * nc;
                        m_Ele = m_Elements[j];
                        if (m_Ele.isDraw)
                        {
                            j = I - 1 + (II - 1) * value;
                            m_Ele1 = Elements[j];
                            m_Ele1.isDraw = true;
                            m_Ele1.materialN = m_Ele.materialN;
                            Elements[j] = m_Ele1;
                        }
                    }
                }
                isDirty = true;
            }
        }

        /// <summary>
        /// Because cells are stored row-major, changing the row count only cuts or appends whole
        /// rows at the end of Elements, without calling Create. Nodes is not resized here; reSort
        /// pads it when next called.
        /// </summary>
        public int YNum
        {
            get
            {
                return MyGeo.YNum;
            }
            set
            {
                int aa = MyGeo.YNum;
                MyGeo.YNum = value;
                if (aa > value)
                {
                    // Rows past the new count start at index value * XNum, and Rows keeps value +
                    // 1 lines.
                    int k = value * MyGeo.XNum;
                    Elements.RemoveRange(k, (aa - value) * MyGeo.XNum);
                    Rows.RemoveRange(value + 1, aa - value);
                }
                else if (value > aa)
                {
                    Element m_Ele;
                    m_Ele = new Element();
                    for (int j = aa + 1; j <= value; j++)
                    {
                        for (int I = 1; I <= MyGeo.XNum; I++)
                        {
                            m_Ele.Node1 = I + (j - 1) * (MyGeo.XNum + 1);
                            m_Ele.Node2 = m_Ele.Node1 + 1;
                            m_Ele.Node3 = m_Ele.Node1 + MyGeo.XNum + 2;
                            m_Ele.Node4 = m_Ele.Node3 - 1;
                            m_Ele.materialN = 1;
                            m_Ele.idm = 1;
                            Elements.Add(m_Ele);
                        }
                        Rows.Add(new DefSpace(j * MyGeo.YSpace));
                    }
                }
                isDirty = true;
            }
        }

        /// <summary>
        /// Setting it respaces every column line evenly at i * value, dropping any uneven spacing
        /// made by addLine or addMutiLine; material flags are kept.
        /// </summary>
        public float XSpace
        {
            get
            {
                return MyGeo.XSpace;
            }
            set
            {
                for (int i = 0; i < Cols.Count; i++)
                {
                    DefSpace m_s=Cols[i];
                    m_s.space = i * value;
                    Cols[i] = m_s;
                }
                MyGeo.XSpace = value;
                isDirty = true;
            }
        }

        /// <summary>
        /// Same as XSpace, for the row lines.
        /// </summary>
        public float YSpace
        {
            get
            {
                return MyGeo.YSpace;
            }
            set
            {
                for (int i = 0; i < Rows.Count; i++)
                {
                    DefSpace m_s = Rows[i];
                    m_s.space = i * value;
                    Rows[i] = m_s;
                }
                MyGeo.YSpace = value;
                isDirty = true;
            }
        }

        /// <summary>
        /// Gives the live Cols list, so changes made through it affect the document directly; the
        /// setter puts the caller's own list in its place.
        /// </summary>
        public List<DefSpace> cols
        {
            get
            {
                return Cols;
            }
            set
            {
                Cols = value;
            }
        }

        public List<DefSpace> rows
        {
            get
            {
                return Rows;
            }
            set
            {
                Rows = value;
            }
        }

        /// <summary>
        /// Coordinate of row line i; i runs from 0 to NRow - 1.
        /// </summary>
        public float RowSpaces(int i)
        {
            return Rows[i].space;
        }

        public float ColSpaces(int i)
        {
            return Cols[i].space;
        }

        /// <summary>
        /// Counts lines, not cells, so after Create it is one more than the row count.
        /// </summary>
        public int NRow
        {
            get
            {
                return Rows.Count; 
            }
        }

        public int NCol
        {
            get
            {
                return Cols.Count;
            }
        }

        public List<float> Rowcenters()
        {
            List<float> rcs = new List<float>();
            float m_s = 0f;
            for (int i = 1; i < Rows.Count; i++)
            {
                if (Rows[i].material)
                {
                    m_s = m_s + Rows[i].space;
                    rcs.Add(m_s / 2f);
                    // Carries this line's coordinate forward as the start of the next group.
                    m_s = Rows[i].space;
                }
            }
            return rcs;
        }

        /// <summary>
        /// The same walk over the column lines.
        /// </summary>
        public List<float> Colcenters()
        {
            List<float> rcs = new List<float>();
            float m_s = 0f;
            for (int i = 1; i < Cols.Count; i++)
            {
                if (Cols[i].material)
                {
                    m_s = m_s + Cols[i].space;
                    rcs.Add(m_s / 2f);
                    m_s = Cols[i].space;
                }
            }
            return rcs;
        }

        /// <summary>
        /// Returns the centre of every group cell, taken from Colcenters and Rowcenters, whose
        /// sample element is drawn. The sample is the element just before each closing material
        /// line, at row c1[I] and column c0[II]. A triangular mesh gives the centre of every
        /// triangle.
        /// </summary>
        public List<PointF> materialCenters()
        {
            List<PointF> c = new List<PointF>();
            if (isTrangle)
            {
                // Triangle branch: the centroid of each of the first elementCount triangles, with
                // corners read from triNodes by node number minus one.
                for (int i = 0; i < elementCount; i++)
                {
                    PointF p4 = (PointF)triNodes[Elements[i].Node1 - 1];
                    PointF p2 = (PointF)triNodes[Elements[i].Node2 - 1];
                    PointF p3 = (PointF)triNodes[Elements[i].Node3 - 1];
                    c.Add(new PointF((p4.X + p2.X + p3.X) / 3f, (p4.Y + p2.Y + p3.Y) / 3f));
                }
                return c;
            }
            List<int> c0 = new List<int>();
            List<int> c1 = new List<int>();
            List<float> cc=Colcenters();
            List<float> rc=Rowcenters();
            for (int I = 1; I < Cols.Count; I++)
                if (Cols[I].material) c0.Add(I - 1);
            for (int I = 1; I < Rows.Count; I++)
                if (Rows[I].material) c1.Add(I - 1);
            int num=0;
            for (int I = 0; I < c1.Count; I++)
            {
                for (int II = 0; II < c0.Count; II++)
                {
                    // Centres come out row by row of groups, and groups whose sample cell is
                    // undrawn are skipped, so the list can be shorter than the number of groups.
                    num = c1[I] * XNum + c0[II];
                    if (Elements[num].isDraw)
                    {
                        c.Add(new PointF(cc[II], rc[I]));
                    }
                }
            }
            return c;
        }

        public Node getNode(int i)
        {
            return Nodes[i];
        }

        public void setNode(int i, Node node)
        {
            Nodes[i] = node;
        }

        public int NodeCount
        {
            get
            {
                return nodeCount;
            }
        }

        /// <summary>
        /// Moves well cell numbers and boundary line ends to their new numbers after nspace lines
        /// are inserted after line index line in a grid xbak wide. A 1-based number n splits into
        /// 0-based row wn = (n - 1) / xbak and column np. With lineDir 1 only items in rows past
        /// line move down nspace rows; otherwise the width becomes xbak + nspace and items in
        /// columns past line move nspace to the right.
        /// </summary>
        public void updateRefine(int lineDir, int line, int nspace,int xbak)
        {
            int wn,np,jj;
            for (int iii = 0; iii < Wells.Count; iii++)
            {
                Well m_w = Wells[iii];
                wn = (m_w.elementNumber - 1) / xbak;
                np = m_w.elementNumber - wn * xbak - 1;
                if (lineDir == 1)
                {
                    if (wn > line)
                    {
                        m_w.elementNumber = (wn + nspace) * xbak + np + 1;
                        Wells[iii] = m_w;
                    }
                }
                else
                {
                    // Example: xbak = 4, element 7 gives wn = 1, np = 2; with line = 1 and nspace
                    // = 2 it becomes 1 * 6 + 2 + 1 = 9, then 11 because its column lies past the
                    // line.
                    jj = wn * (xbak + nspace) + np + 1;
                    if (np > line) jj += nspace;
                    m_w.elementNumber = jj;
                    Wells[iii] = m_w;
                }
            }

            for (int i = 0; i < Boundarys.Count; i++)
            {
                BCLine m_l = Boundarys[i];
                // Bpoint and Epoint come in as Bnd indexes and leave as node numbers worked out
                // with the same xbak-wide split, even when they do not move; that is the form the
                // remapping loop at the end of addMutiLine reads.
                int wh = ((BndNode)Bnd[m_l.Bpoint]).nodeNumber;
                int be = ((BndNode)Bnd[m_l.Epoint]).nodeNumber;
                wn = (wh - 1) / xbak;
                np = wh - wn * xbak - 1;
                if (lineDir == 1)
                {
                    if (wn > line) m_l.Bpoint = (wn + nspace) * xbak + np + 1;
                    else m_l.Bpoint = wh;
                }
                else
                {
                    jj = wn * (xbak + nspace) + np + 1;
                    if (np > line) jj += nspace;
                    m_l.Bpoint = jj;
                }
                wn = (be - 1) / xbak;
                np = be - wn * xbak - 1;
                if (lineDir == 1)
                {
                    if (wn > line) m_l.Epoint = (wn + nspace) * xbak + np + 1;
                    else m_l.Epoint = be;
                }
                else
                {
                    jj = wn * (xbak + nspace) + np + 1;
                    if (np > line) jj += nspace;
                    m_l.Epoint = jj;
                }
                Boundarys[i] = m_l;
            }
        }

        /// <summary>
        /// Gives false for any index while Elements is empty; otherwise it reads the drawn flag,
        /// and the list indexer throws for an index out of range.
        /// </summary>
        public bool isElement(int i)
        {
            if (Elements.Count > 0)
            {
                return Elements[i].isDraw;
            }
            else return false;
        }

        public int getElementID(int i)
        {
            return Elements[i].ID;
        }

        /// <summary>
        /// On a grid the stored corner number is looked up in Nodes for the ID reSort gave it; on a
        /// triangular mesh the stored number is returned as it is.
        /// </summary>
        public int getElementNode1(int i)
        {
            if (isTrangle) return Elements[i].Node1;
            else return Nodes[Elements[i].Node1 - 1].ID;
        }

        public int getElementNode2(int i)
        {
            if (isTrangle) return Elements[i].Node2;
            else return Nodes[Elements[i].Node2 - 1].ID;
        }

        public int getElementNode3(int i)
        {
            if (isTrangle) return Elements[i].Node3;
            else return Nodes[Elements[i].Node3 - 1].ID;
        }

        /// <summary>
        /// A triangle has no fourth corner, so its third is returned again.
        /// </summary>
        public int getElementNode4(int i)
        {
            if (isTrangle) return Elements[i].Node3;
            else return Nodes[Elements[i].Node4 - 1].ID;
        }

        /// <summary>
        /// j picks the property: -2 and -1 give the material number, 0..15 the matching MateriaPro
        /// field, and anything else gives 0.
        /// </summary>
        public float getElementPro(int i,int j)
        {
            Element m_ele= Elements[i];
            switch (j)
            {
                case -2:
                case -1:
                    return m_ele.materialN;
                case 0:
                    return m_ele.MateriaPro0;
                case 1:
                    return m_ele.MateriaPro1;
                case 2:
                    return m_ele.MateriaPro2;
                case 3:
                    return m_ele.MateriaPro3;
                case 4:
                    return m_ele.MateriaPro4;
                case 5:
                    return m_ele.MateriaPro5;
                case 6:
                    return m_ele.MateriaPro6;
                case 7:
                    return m_ele.MateriaPro7;
                case 8:
                    return m_ele.MateriaPro8;
                case 9:
                    return m_ele.MateriaPro9;
                case 10:
                    return m_ele.MateriaPro10;
                case 11:
                    return m_ele.MateriaPro11;
                case 12:
                    return m_ele.MateriaPro12;
                case 13:
                    return m_ele.MateriaPro13;
                case 14:
                    return m_ele.MateriaPro14 ;
                case 15:
                    return m_ele.MateriaPro15;
                default:
                    return 0f;
            }
        }

        /// <summary>
        /// A j outside 0..15 changes no field, but the element is still written back and isDirty
        /// set.
        /// </summary>
        public void setElementPro(int i, int j,float x)
        {
            Element m_ele = Elements[i];
            switch (j)
            {
                case 0:
                    m_ele.MateriaPro0 = x;
                    break;
                case 1:
                    m_ele.MateriaPro1 = x;
                    break;
                case 2:
                    m_ele.MateriaPro2 = x;
                    break;
                case 3:
                    m_ele.MateriaPro3 = x;
                    break;
                case 4:
                    m_ele.MateriaPro4 = x;
                    break;
                case 5:
                    m_ele.MateriaPro5 = x;
                    break;
                case 6:
                    m_ele.MateriaPro6 = x;
                    break;
                case 7:
                    m_ele.MateriaPro7 = x;
                    break;
                case 8:
                    m_ele.MateriaPro8 = x;
                    break;
                case 9:
                    m_ele.MateriaPro9 = x;
                    break;
                case 10:
                    m_ele.MateriaPro10 = x;
                    break;
                case 11:
                    m_ele.MateriaPro11 = x;
                    break;
                case 12:
                    m_ele.MateriaPro12 = x;
                    break;
                case 13:
                    m_ele.MateriaPro13 = x;
                    break;
                case 14:
                    m_ele.MateriaPro14 = x;
                    break;
                case 15:
                    m_ele.MateriaPro15 = x;
                    break;
            }
            Elements[i] = m_ele;
            isDirty = true;
        }

        public byte getidm(int i)
        {
            return Elements[i].idm;
        }

        public void setidm(int i,byte x)
        {
            Element m_ele = Elements[i];
            m_ele.idm = x;
            Elements[i] = m_ele;
            isDirty = true;
        }

        /// <summary>
        /// Marks cell i drawn with material m and counts it; does nothing while Elements is empty.
        /// elementCount rises on every call, so callers pass an undrawn cell.
        /// </summary>
        public void addElement(int i,int m)
        {
            if (Elements.Count > 0)
            {
                Element m_ele = Elements[i];
                m_ele.isDraw = true;
                m_ele.materialN = m;
                Elements[i] = m_ele;
                elementCount++;
                isDirty = true;
            }
        }

        /// <summary>
        /// Clears the drawn flag but keeps material and properties, so adding the cell again
        /// restores its properties, while addElement sets the material anew.
        /// </summary>
        public void deleteElement(int i)
        {
            Element m_ele = Elements[i];
            m_ele.isDraw = false;
            Elements[i] = m_ele;
            elementCount--;
            isDirty = true;
        }

        public  void setMaterial(int ni, int nj, int m)
        {
            int i1 = 0;
            int x1 = 0;
            int j1 = 0;
            int y1 = 0;
            for (int i = ni; i >= 0; i--) if (Cols[i].material)
                {
                    i1 = i;
                    break;
                }
            x1 = ni;
            for (int i = ni + 1; i < Cols.Count; i++)
            {
                if (Cols[i].material)
                {
                    break;
                }
                x1 = i;
            }
            for (int i = nj; i >= 0; i--) if (Rows[i].material)
                {
                    j1 = i;
                    break;
                }
            y1 = nj;
            for (int i = nj + 1; i < Rows.Count; i++)
            {
                if (Rows[i].material)
                {
                    break;
                }
                y1 = i;
            }
            for (int j = j1; j <= y1; j++)
            {
                int wn = j * (Cols.Count - 1);
                for (int I = i1; I <= x1; I++)
                {
                    Element m_ele = Elements[wn + I];
                    m_ele.materialN = m;
                    Elements[wn + I] = m_ele;
                }
            }
            isDirty = true;
        }

        public  void changeMaterial(int ni, int nj, int m)
        {
            int i1 = 0;
            int x1 = 0;
            int j1 = 0;
            int y1 = 0;
            int nn1 = 0;
            int nn2 = 0;
            bool iii = false;
            for (int i = 0; i < Cols.Count; i++)
                if (Cols[i].material)
                {
                    if (iii)
                    {
                        break;
                    }
                    if (nn1 == ni)
                    {
                        i1 = i;
                        iii = true;
                        x1 = i;
                    }
                    nn1++;
                }
                else
                {
                    if (iii) x1 = i;
                }
            iii = false;
            // For rows the roles swap: y1 is the start and j1 the end of the block, which is why
            // the loop below runs from y1 to j1.
            for (int i = 0; i < Rows.Count; i++) if (Rows[i].material)
                {
                    if (iii)
                    {
                        break;
                    }
                    if (nn2 == nj)
                    {
                        j1 = i;
                        iii = true;
                        y1 = i;
                    }
                    nn2++;
                }
                else if (iii) j1 = i;
            for (int j = y1; j <= j1; j++)
            {
                int wn = j * (Cols.Count - 1);
                for (int I = i1; I <= x1; I++)
                {
                    Element m_ele = Elements[wn + I];
                    m_ele.materialN = m;
                    Elements[wn + I] = m_ele;
                }
            }
            isDirty = true;
        }

        public int getMaterial(int x)
        {
            return Elements[x].materialN;
        }

        /// <summary>
        /// Gives element x, a triangle on a triangular mesh, material m.
        /// </summary>
        public void setMaterial(int x, int m)
        {
            Element m_ele = Elements[x];
            m_ele.materialN = m;
            Elements[x] = m_ele;
            isDirty = true;
        }

        /// <summary>
        /// Gives the fill colour of cell i for the property in selectedPro: the palette colour of
        /// its material when selectedPro is below 0, a colour from its idm when it is 12, and
        /// otherwise a class colour from a property value.
        /// </summary>
        public Color getElementColor(int i)
        {
            Element m_ele = Elements[i];
            if (selectedPro < 0)
            {
                Color cl = randomPro[m_ele.materialN - 1].color;
                return cl;
            }
            else
            {
                if (selectedPro == 12)
                {
                    int co = m_ele.idm;
                    // Integer division: with layNumber 10, 10 / 4 = 2, so idm 1 gives class 2 and
                    // idm 2 gives class 4.
                    return getColor(layNumber / 4 * co);
                }
                else
                {
                    // Equal ends leave no range to split, so every cell is red.
                    if (minNumber == maxNumber) return Color.Red;
                    // On a triangular mesh each triangle is coloured by its own value, bucketed as below.
                    if (isTrangle) return getTraceColor(getElementPro(i, selectedPro > 12 ? selectedPro - 1 : selectedPro));
                    int num = 0;
                    int n, m;
                    int npc = cols.Count;
                    int npcc = Colcenters().Count;
                    int p = materialCenters().Count;
                    int eni, enj, icc, jcr;
                    float p1, p2, p3, dis;
                    float ccx, rcy;

                    float[] lcx = Colcenters().ToArray();
                    float[] lcy = Rowcenters().ToArray();
                    n = getElementNode1(i);
                    m = getElementNode3(i);
                    eni = (n - 1) / npc + 1;
                    icc = n - (eni - 1) * npc;
                    jcr = (m - 1) / npc + 1;
                    enj = m - (jcr - 1) * npc;

                    ccx = (cols[icc - 1].space + cols[enj - 1].space) / 2.0f;
                    rcy = (rows[eni - 1].space + rows[jcr - 1].space) / 2.0f;
                    p3 = 1e8f;
                    // Finds the group centre nearest that point by squared distance, decoding
                    // position i1 as a column and row in a grid of npcc centres per row; p3 starts
                    // at 1e8 as the distance to beat.
                    for (int i1 = 1; i1 <= p; i1++)
                    {
                        jcr = (i1 - 1) / npcc + 1;
                        icc = i1 - (jcr - 1) * npcc;
                        p1 = lcx[icc - 1];
                        p2 = lcy[jcr - 1];
                        dis = (p1 - ccx) * (p1 - ccx) + (p2 - rcy) * (p2 - rcy);
                        if (dis < p3)
                        {
                            p3 = dis;
                            num = i1 - 1;
                        }
                    }
                    // The value is read from element index num, the position of the nearest
                    // centre, with properties above 12 moved down one because slot 12 is taken by
                    // idm.
                    float c = getElementPro(num, selectedPro > 12 ? selectedPro - 1 : selectedPro);
                    if (log) c = (float)Math.Log(c);
                    // Class index example: minNumber 0, leng 0.5 and c = 1.2 give (int)2.4 + 1 =
                    // 3. Classes past the top are held at layNumber, and getColor lifts any below
                    // 1.
                    int w = (int)((c - minNumber) / leng) + 1;
                    if (w > layNumber) w = layNumber;

                    return getColor(w);
                }
            }
        }

        /// <summary>
        /// Buckets any value into a colour class the same way as the grid branch of
        /// getElementColor, using the current minNumber, leng and log setting.
        /// </summary>
        public Color getTraceColor(float ss)
        {
            if (minNumber == maxNumber) return Color.Red;
            if (log) ss = (float)Math.Log(ss);
            int w = (int)((ss - minNumber) / leng) + 1;
            if (w > layNumber) w = layNumber;

            return getColor(w);
        }

        /// <summary>
        /// Removes 1-based material x from the palette and renumbers drawn cells: those above x
        /// move down one and those using x fall back to material 1. Example: deleting 2 of 4 turns
        /// cells with 3 into 2 and cells with 2 into 1. Only the first XNum * YNum cells are
        /// visited.
        /// </summary>
        public void deleteMaterial(int x)
        {
            randomPro.RemoveAt(x - 1);
            Element m_ele;
            for (int i = 0; i < XNum * YNum; i++)
            {
                m_ele = Elements[i];
                if (m_ele.isDraw)
                {
                    if (m_ele.materialN > x)
                    {
                        m_ele.materialN--;
                        Elements[i] = m_ele;
                    }
                    else if (m_ele.materialN == x)
                    {
                        m_ele.materialN = 1;
                        Elements[i] = m_ele;
                    }
                }
            }
        }

        /// <summary>
        /// Resizes the palette to x entries. Shrinking resets drawn cells among the first
        /// elementCount indexes that use a material above x to material 1 before cutting the
        /// palette; growing adds entries with generated half-transparent colours.
        /// </summary>
        public void changeMaterialCount(int x)
        {	
            int n,m,k;
            if (materialCount > x)
            {
                Element m_ele;
                m_ele = new Element();
                for (int i = 0; i < elementCount; i++)
                {
                    m_ele = Elements[i];
                    if (m_ele.isDraw)
                    {
                        if (m_ele.materialN > x)
                        {
                            m_ele.materialN = 1;
                            Elements[i] = m_ele;
                        }
                    }
                }
                // Removes every entry from position x on.
                randomPro.RemoveRange(x, materialCount - x);
            }
            else if (materialCount < x)
            {
                for (int i = materialCount; i < x; i++)
                {
                    int j = i;
                    // Indexes above 64 lose whole multiples of 64, so 70 becomes 6 and colours
                    // repeat.
                    if (j > 64)
                    {
                        j = j - (j / 64) * 64;
                    }
                    int[] c = new int[4];
                    // Each pass takes three bits of j, adding bit 0 to the red count, bit 1 to
                    // green and bit 2 to blue, then shifts j right by three, so each count ends in
                    // 0..3.
                    for (int ii = 0; ii < 3; ii++)
                    {
                        n = j % 2;
                        m = (j / 2) % 2;
                        k = (j / 4) % 2;
                        c[1] = c[1] + n;
                        c[2] = c[2] + m;
                        c[3] = c[3] + k;
                        j = j / 8;
                    }
                    // A nonzero count n becomes 4 - n, and times 85 that gives a channel of 0, 85,
                    // 170 or 255. Example: i = 5 (bits 101) gives counts 1, 0, 1 and channels 255,
                    // 0, 255.
                    if (c[1] != 0) c[1] = 4 - c[1];
                    if (c[2] != 0) c[2] = 4 - c[2];
                    if (c[3] != 0) c[3] = 4 - c[3];
                    ranClass m_r = new ranClass(i + 10);
                    m_r.color = Color.FromArgb(128, 85 * c[1], 85 * c[2], 85 * c[3]);
                    randomPro.Add(m_r);
                }
            }
            isDirty = true;
        }

        /// <summary>
        /// x is a 0-based palette index here, unlike in deleteMaterial; alpha is always set to 128.
        /// </summary>
        public void changeMaterialColor(int x, Color co)
        {
            randomPro[x].color = Color.FromArgb(128, co.R, co.G, co.B); 
            isDirty = true;
        }

        public void addBoundary(BCLine bcl)
        {
            Boundarys.Add(bcl);
            isDirty = true;
        }

        public BCLine getBoundary(int i)
        {
            return Boundarys[i];
        }

        public int boundCount
        {
            get
            {
                return Boundarys.Count;
            }
        }

        /// <summary>
        /// Palette size; materials are numbered from 1 to materialCount.
        /// </summary>
        public int materialCount
        {
            get
            {
                return randomPro.Count;
            }
        }

        public int boundNodeCount
        {
            get
            {
                return Bnd.Count;
            }
        }

        public void deleteBoundary(int i)
        {
            Boundarys.RemoveAt(i);
            isDirty = true;
        }

        public void changeBoundary(int i, BCLine bcl)
        {
            Boundarys[i] = bcl;
            isDirty = true;
        }

        /// <summary>
        /// Turns per-node boundary lines into runs over Bnd indexes. Walking Bnd in order, each
        /// node's first entry in bounds whose Bpoint equals its node number is taken out of bounds;
        /// it extends the open run when type, solute flag and both data values match, and otherwise
        /// starts a new run with Bpoint at this index and Stp 1. A node with no entry closes the
        /// open run. Lines are appended to Boundarys without clearing it, and the caller's list
        /// shrinks as entries are used.
        /// </summary>
        public void createBoundaryWithNode(List<BCLine> bounds)
        {
            bool temp = true;
            for (int I = 0; I < boundNodeCount; I++)
            {
                bool yn = false;
                for (int II = 0; II < bounds.Count; II++)
                    if (bounds[II].Bpoint == ((BndNode)Bnd[I]).nodeNumber)
                    {
                        yn = true;
                        if (temp)
                        {
                            BCLine m_Bcl = bounds[II];
                            m_Bcl.Bpoint = I;
                            m_Bcl.Stp = 1;
                            Boundarys.Add(m_Bcl);
                            temp = false;
                        }
                        else
                        {
                            BCLine m_Bcl = Boundarys[Boundarys.Count - 1];
                            if (m_Bcl.BCType == bounds[II].BCType
                                && m_Bcl.isSolute == bounds[II].isSolute
                                && m_Bcl.BCData == bounds[II].BCData
                                    && m_Bcl.BCTranData == bounds[II].BCTranData)
                            {
                                m_Bcl.Epoint = I;
                                Boundarys[Boundarys.Count - 1] = m_Bcl;
                            }
                            else
                            {
                                Boundarys[Boundarys.Count - 1] = m_Bcl;
                                m_Bcl = bounds[II];
                                m_Bcl.Bpoint = I;
                                m_Bcl.Stp = 1;
                                Boundarys.Add(m_Bcl);
                            }
                        }
                        // Removing the used entry keeps a later node from matching it again; break
                        // stops the scan at the first match.
                        bounds.RemoveAt(II);
                        break;
                    }
                if (!yn)
                {
                    if (!temp)
                    {
                        BCLine m_Bcl = Boundarys[Boundarys.Count - 1];
                        Boundarys[Boundarys.Count - 1] = m_Bcl;
                        temp = true;
                    }
                }
            }
	        // If a run is still open at the end, the first run starts at index 0, the last ends at
	        // the final index and their data match, the two are merged into one wrapping line with
	        // Stp -1. Example: ten nodes with runs 0..2 and 7..9 become Bpoint 2, Epoint 7,
	        // covering indexes up to 2 and from 7 on.
	        if (Boundarys.Count>1)
	        {
		        if (!temp)
		        {
                    BCLine m_Bcl = Boundarys[0];
                    BCLine m_Bcl1 = Boundarys[Boundarys.Count - 1];
			        if (m_Bcl.Bpoint==0 && m_Bcl1.Epoint==boundNodeCount-1)
					if (m_Bcl.BCType==m_Bcl1.BCType && m_Bcl.isSolute==m_Bcl1.isSolute && m_Bcl.BCData==m_Bcl1.BCData
					&& m_Bcl.BCTranData==m_Bcl1.BCTranData)
			        {
				        m_Bcl.Bpoint =m_Bcl.Epoint;
				        m_Bcl.Epoint =m_Bcl1.Bpoint;
                        m_Bcl.Stp = -1;
                        Boundarys[0] = m_Bcl;
				        Boundarys.RemoveAt(Boundarys.Count-1);
			        }
		        }
	        }
        }

        /// <summary>
        /// For boundary index x, returns the node number (the ID from reSort on a grid, or node
        /// number plus one on a triangular mesh), its direction angle, and the codes of the first
        /// boundary line covering x; kobe and kodc are 0 when no line covers it.
        /// </summary>
        public void getBC(int x, ref int nn, ref int kobe, ref int kodc, ref float an)
        {
            BndNode m_bnd = (BndNode)Bnd[x];
            if (isTrangle)
                nn = m_bnd.nodeNumber + 1;
            else
                nn = Nodes[m_bnd.nodeNumber - 1].ID;
            an = m_bnd.nodeDirection;

	        bool iii=false;
	        int bb=0;
            BCLine m_bcl;
	        // Stp 1 lines cover Bpoint..Epoint inclusive; wrapping lines cover x >= Epoint or x <=
	        // Bpoint, matching how createBoundaryWithNode merges the two ends.
	        for (int II=0;II<Boundarys.Count;II++)
	        {
                m_bcl = Boundarys[II];
                if (m_bcl.Stp == 1)
                {
                    if (x >= m_bcl.Bpoint & x <= m_bcl.Epoint)
                    {
                        iii = true;
                        bb = II;
                        break;
                    }
                }
                else 
                {
                    if (x >= m_bcl.Epoint | x <= m_bcl.Bpoint)
                    {
                        if ((x == m_bcl.Bpoint) & !isTrangle)
                        {
                            int xn;
                            if (x == 0) xn = boundNodeCount - 1; else xn = x - 1;
                        }
                        iii = true;
                        bb = II;
                        break;
                    }
                }
	        }
	        if (iii)
	        {
                m_bcl = Boundarys[bb];
                // Seepage lines report -2 when BCType is 0 and 2 otherwise; other lines report
                // BCType itself.
                if (m_bcl.isSeepage)
                {
                    if (m_bcl.BCType==0) kobe=-2; else kobe=2;
                }
                else kobe=m_bcl.BCType;
				kodc=m_bcl.isSolute;
	        }
	        else
	        {
		        kobe=0;
                kodc = 0;
	        }
        }

        /// <summary>
        /// Same lookup as getBC, but fills h, fl, ct and ctf from the covering line. When no line
        /// covers x, or the type or solute code is neither 0 nor 1, the matching ref values keep
        /// whatever the caller passed in.
        /// </summary>
        public void getBoundary(int x,ref int nn,ref float h,ref float fl,ref float ct,ref float ctf,bool isVertical)
        {
            BndNode m_bnd = (BndNode)Bnd[x];
            if (isTrangle)
                nn = m_bnd.nodeNumber + 1;
            else
                nn = Nodes[m_bnd.nodeNumber - 1].ID;

	        bool iii=false;
	        int bb=0;
            BCLine m_bcl;
	        for (int II=0;II<Boundarys.Count;II++)
	        {
                m_bcl = Boundarys[II];
                if (m_bcl.Stp == 1)
                {
                    if (x >= m_bcl.Bpoint & x <= m_bcl.Epoint)
                    {
                        iii = true;
                        bb = II;
                        break;
                    }
                }
                else
                {
                    if (x >= m_bcl.Epoint | x <= m_bcl.Bpoint)
                    {
                        iii = true;
                        bb = II;
                        break;
                    }
                }
	        }
            bool hType = !Convert.ToBoolean(Opitions["HeadType"]);
            // HeadType and FlowType are read from Opitions on every call, so changes there take
            // effect on the next lookup.
            bool flow = (Convert.ToInt16(Opitions["FlowType"]) > 0);
	        if (iii)
	        {
                m_bcl = Boundarys[bb];
		        if (m_bcl.BCType==1)
		        {
		            // A seepage line of type 1, with HeadType false and FlowType above 0, takes h
		            // from the row line of node nn instead of BCData. nn / (XNum + 1), minus one
		            // on an exact multiple, is the node's 0-based row: with XNum = 3, nn = 8 gives
		            // 1 and nn = 9 gives 2.
		            if (m_bcl.isSeepage &&hType && flow)
		            {
		                int I = nn / (XNum + 1);
		                if (I * (XNum + 1) == nn) I --;
		                h = RowSpaces(I);
		            }
		            else h=m_bcl.BCData;
		            fl=0;
		        }
		        else if (m_bcl.BCType==0)
		        {
		            fl=m_bcl.BCData;
		            h=0;
		        }
				// isSolute 1 puts BCTranData in ct and 0 in ctf; isSolute 0 does the reverse.
				if (m_bcl.isSolute == 1)
		        {
					ct=m_bcl.BCTranData;
		            ctf=0;
		        }
		        else if (m_bcl.isSolute==0)
		        {
					ctf=m_bcl.BCTranData;
					ct=0;
                }
	        }
        }

        /// <summary>
        /// Linear scan of Bnd by grid node number.
        /// </summary>
        public bool isBoundaryNode(int node)
        {
	        foreach (BndNode m_b in Bnd)
                if (m_b.nodeNumber == node) return true;
	        return false;
        }

        public int getBnd(int i)
        {
            return ((BndNode)Bnd[i]).nodeNumber;
        }

        /// <summary>
        /// Sets the geometry and builds a fresh Elements list of a1 * a2 cells, row by row, each
        /// with material 1 and idm 1. With isdo true it also resets Nodes, respaces Rows and Cols
        /// evenly and replaces ZoneRan; with isdo false the caller keeps and adjusts Rows, Cols and
        /// Nodes itself, as XNum, addLine, addMutiLine and deleteLine do.
        /// </summary>
        public void Create(int a1, int a2, float b1, float b2, bool isdo)
        {
            int i;
            Element m_Ele;
            MyGeo.XNum = a1;
            MyGeo.YNum = a2;
            MyGeo.XSpace = b1;
            MyGeo.YSpace = b2;
            Elements = new List<Element>();
            m_Ele = new Element();
            for (int j = 1; j <= MyGeo.YNum; j++)
            {
                for (i = 1; i <= MyGeo.XNum; i++)
                {
                    // Same corner numbering as the YNum setter.
                    m_Ele.Node1 = i + (j - 1) * (MyGeo.XNum + 1);
                    m_Ele.Node2 = m_Ele.Node1 + 1;
                    m_Ele.Node3 = m_Ele.Node1 + MyGeo.XNum + 2;
                    m_Ele.Node4 = m_Ele.Node3 - 1;
                    m_Ele.materialN = 1;
                    m_Ele.idm = 1;
                    Elements.Add(m_Ele);
                }
            }
            if (isdo)
            {
                Nodes.Clear();
                // One node per corner: 3 by 2 cells need 4 * 3 = 12.
                for (i = 1; i <= (MyGeo.XNum + 1) * (MyGeo.YNum + 1); i++)
                {
                    Nodes.Add(new Node());
                }

                Cols = new List<DefSpace>();
                Rows = new List<DefSpace>();
                for (int m =0; m <= MyGeo.XNum; m++) Cols.Add(new DefSpace(m * MyGeo.XSpace));
                for (int m =0; m  <= MyGeo.YNum; m++) Rows.Add(new DefSpace(m * MyGeo.YSpace));
                ranClass m_r=new ranClass(0);
                ZoneRan = new ranClass(999);
            }
        }

        /// <summary>
        /// Cuts the palette to one entry; cells keep their material numbers.
        /// </summary>
        public void initilize()
        {
            randomPro.Clear();
            randomPro.Add(new ranClass(0));
        }

        /// <summary>
        /// Clears the derived and attached data while keeping the cells: fresh Nodes for the
        /// current size, element IDs set to 0, boundaries, boundary nodes, wells, measurements and
        /// rivers emptied, and one empty stress period. Drawn flags, materials and properties stay.
        /// </summary>
        public void Recreate()
        {
	        Element m_e=new Element();

	        Nodes.Clear();
	        for ( int i=1;i<=(MyGeo.XNum+1) * (MyGeo.YNum+1);i++)
	        {
                Nodes.Add(new Node());
	        }
            for (int i = 0; i < Elements.Count; i++)
            {
                m_e = Elements[i];
                m_e.ID = 0;
                Elements[i] = m_e;
            }
            imported = false;
	        Boundarys.Clear();
            Bnd.Clear();
            Sources.Clear();
            Wells.Clear();
	        Measurements.Clear();
	        Rivers.Clear();
	        stressCount=0;
	        Sources.Clear();
            Sources.Add(new List<WellDefinition>());

	        // Matches the single empty list added just above.
	        stressCount = 1;
        }

        /// <summary>
        /// Grows or shrinks the stress periods to nn. New periods get one WellDefinition per well
        /// built from the current tmax; removal drops periods from the end. Example: 2 periods and
        /// nn = 4 add periods 3 and 4. The loops count from stressCount, so Sources.Count has to
        /// equal it.
        /// </summary>
        public void changestress(int nn)
        {
            if (nn > stressCount)
            {
                float tmax = Convert.ToSingle(simulationtime["tmax"]);
                for (int i = stressCount; i < nn; i++)
                {
                    List<WellDefinition> m_w = new List<WellDefinition>();
                    for (int j = 0; j < Wells.Count; j++) 
                        m_w.Add(new WellDefinition(tmax));
                    Sources.Add(m_w);
                }
            }
            else if (nn < stressCount)
            {
                for (int i = nn; i < stressCount; i++)
                {
                    Sources.RemoveAt(Sources.Count - 1);
                }
            }
            stressCount = nn;
            isDirty = true;
        }

        /// <summary>
        /// Appends the well and one definition built from the current tmax to each of the
        /// stressCount periods, so the well has the same index in Wells and in every period list.
        /// </summary>
        public void addWell(int nn, string name)
        {
            float tmax = Convert.ToSingle(simulationtime["tmax"]);
            Wells.Add(new Well(nn, name));
            for (int i = 0; i < stressCount; i++) Sources[i].Add(new WellDefinition(tmax));
            isDirty = true;
        }

        /// <summary>
        /// Removes position i from Wells and from each period so the lists stay aligned.
        /// </summary>
        public void deleteWell(int i)
        {
            Wells.RemoveAt(i);
            for (int j = 0; j < stressCount; j++)
            {
                Sources[j].RemoveAt(i);
            }
            isDirty = true;
        }

        /// <summary>
        /// Back to one empty stress period with no wells; isDirty is left as it is.
        /// </summary>
        public void deleteAllWells()
        {
            Wells.Clear();
            Sources.Clear();
            Sources.Add(new List<WellDefinition>());
            stressCount = 1;
        }

        /// <summary>
        /// Takes the caller's list itself and rebuilds every period with default definitions, so
        /// earlier rates and observations are dropped.
        /// </summary>
        public void setWells(List<Well> obs)
        {
            Wells = obs;
            Sources.Clear();
            for (int i = 0; i < stressCount; i++)
            {
                List<WellDefinition> m_source = new List<WellDefinition>();
                for (int j = 0; j < obs.Count; j++) 
                    m_source.Add(new WellDefinition());
                Sources.Add(m_source);
            }
            isDirty = true;
        }
        /// <summary>
        /// Copies only the six Q and C timing and strength fields into the stored definition,
        /// keeping its observation data.
        /// </summary>
        public void setSource(int i, int j, WellDefinition source)
        {
            WellDefinition m_source = Sources[i][j];
            m_source.QEnd = source.QEnd;
            m_source.QStart = source.QStart;
            m_source.QStrength = source.QStrength;

            m_source.CEnd = source.CEnd;
            m_source.CStart = source.CStart;
            m_source.CStrength = source.CStrength;

            Sources[i][j] = m_source;
            isDirty = true;
        }

        /// <summary>
        /// Overwrites the last definition of period i with a new one carrying only the Q and C
        /// fields, so it pairs with addWell, which creates that slot.
        /// </summary>
        public void addSource(int i, WellDefinition source)
        {
            WellDefinition m_source = new WellDefinition();

            m_source.QEnd = source.QEnd;
            m_source.QStart = source.QStart;
            m_source.QStrength = source.QStrength;

            m_source.CEnd = source.CEnd;
            m_source.CStart = source.CStart;
            m_source.CStrength = source.CStrength;

            Sources[i][Sources[i].Count-1] = m_source;
            isDirty = true;
        }

        /// <summary>
        /// Zeros both strengths in every period while keeping the start and end times.
        /// </summary>
        public void clearSources()
        {
            for (int i = 0; i < Sources.Count; i++)
            {
                for (int j = 0; j < Sources[i].Count; j++)
                {
                    WellDefinition m_source = Sources[i][j];
                    m_source.QStrength = 0;
                    m_source.CStrength = 0;
                    Sources[i][j] = m_source;
                }
            }
            isDirty = true;
        }

        /// <summary>
        /// Clears the observation flag of every well in one period; observation lists are kept.
        /// </summary>
        public void removeObservationWell(int nstress)
        {
            for (int j = 0; j < Sources[nstress].Count; j++)
            {
                WellDefinition m_source = Sources[nstress][j];
                m_source.isObservation = false;
                Sources[nstress][j] = m_source;
            }
        }

        /// <summary>
        /// A null obs keeps the observations already stored.
        /// </summary>
        public void setObservationWell(int i, int j,List<obserpoint> obs=null)
        {
            WellDefinition m_source = Sources[i][j];
            m_source.isObservation = true;
            if (obs != null) m_source.Observations = obs;
            Sources[i][j] = m_source;
            isDirty = true;
        }

        /// <summary>
        /// Same as setObservationWell, for the last well of period i.
        /// </summary>
        public void addObservationWell(int i, List<obserpoint> obs)
        {
            int j = Sources[i].Count-1;
            WellDefinition m_source = Sources[i][j];
            m_source.isObservation = true;
            if (obs != null) m_source.Observations = obs;
            Sources[i][j] = m_source;
            isDirty = true;
        }

        public int getWellCount()
        {
            return Wells.Count;
        }

        public Well getWell(int i)
        {
            return Wells[i];
        }

        public WellDefinition getWellDefinition(int i, int j)
        {
            return Sources[i][j];
        }

        public void changeWellDefinition(int i,int j,WellDefinition source)
        {
            Sources[i][j] = source;
            isDirty = true;
        }

        public void changeWellName(int i, string sname)
        {
            Well m_w = Wells[i];
            m_w.name = sname;
            Wells[i] = m_w;
            isDirty = true;
        }

        /// <summary>
        /// After tmax changes, moves every QEnd that equalled the old tmax (within 1e-10) to the
        /// new one, so rates set to run to the end still do; only QEnd is compared and changed.
        /// </summary>
        public void updateSource(float oldtime)
        {
            float tmax = Convert.ToSingle(simulationtime["tmax"]);
            for (int i = 0; i < Sources.Count; i++)
            {
                for (int j = 0; j < Sources[i].Count; j++)
                {
                    if (Math.Abs(Sources[i][j].QEnd - oldtime) < 1e-10)
                    {
                        WellDefinition m_w = Sources[i][j];
                        m_w.QEnd = tmax;
                        Sources[i][j] = m_w;
                    }
                }
            }
        }

        public void addmeasurement(PointF nn)
        {
            measurement m_obs = new measurement(nn);
            Measurements.Add(m_obs);
            isDirty = true;
        }

        public int getNumMeasurement()
        {
            return Measurements.Count;
        }
        /// <summary>
        /// Replaces the list with the caller's own, without setting isDirty.
        /// </summary>
        public void SetNumMeasurements(List<measurement> ms)
        {
            Measurements=ms;
        }

        public measurement getMeasurement(int i)
        {
            return Measurements[i];
        }

        public void deletemeasurement(int i)
        {
            Measurements.RemoveAt(i);
            isDirty = true;
        }

        /// <summary>
        /// Returns the material flag of row line i or of column line i.
        /// </summary>
        public bool notSameGroup(bool isRow,int i)
        {
            if (isRow) return Rows[i].material;
            else return Cols[i].material;
        }

        /// <summary>
        /// Splits a 1-based cell number into 1-based column X and row Y. Example: XNum = 4 and x =
        /// 8 give Y = 2, X = 4; x = 9 gives Y = 3, X = 1.
        /// </summary>
        public Point getXY(int x)
        {
            Point pp = default(Point);
            pp.Y = x / XNum;
            if (!(pp.Y * XNum == x))
                pp.Y += 1;
            pp.X = x - (pp.Y - 1) * XNum;
            return pp;
        }

        /// <summary>
        /// Numbers the grid: corners touching at least one drawn cell get IDs 1, 2, ... in
        /// row-major order, and drawn cells get IDs the same way, leaving nodeCount and
        /// elementCount at those totals. Corners touching no drawn cell keep their old ID.
        /// </summary>
        public void reSort()
        {
            int a = 0;
            int temp;
            int nx = MyGeo.XNum;
            int ny = MyGeo.YNum;
            while (Nodes.Count < (nx + 1) * (ny + 1)) Nodes.Add(new Node());
            Element m_e;
            Node m_t;
            m_e = new Element();
            for(int j=1;j<=ny+1;j++)
            for (int i = 1; i <= nx + 1; i++)
            {
                bool found = false;
                // Corner (i, j) touches up to four cells, (i-1, j-1), (i, j-1), (i-1, j) and (i,
                // j); the edge tests skip cells outside the grid, and the first drawn one found is
                // enough.
                if (i != 1 && j != 1)
                {
                    temp = (i - 1) -1 + (j - 1 -1) * nx;
                    m_e = Elements[temp];
                    found = m_e.isDraw;
                }

                if (!found && i != nx+1 && j != 1)
                {
                    temp = i -1+ (j - 1 -1) * nx;
                    m_e = Elements[temp];
                    found = m_e.isDraw;
                }

                if (!found && i != 1 && j != ny+1)
                {
                    temp = (i - 1) -1+ (j -1) * nx;
                    m_e = Elements[temp];
                    found = m_e.isDraw;
                }

                if (!found && i != nx+1 && j != ny+1)
                {
                    temp = ( i  + (j -1) * nx) -1;
                    m_e = Elements[temp];
                    found = m_e.isDraw;
                }

                if (found)
                {
                    a = a + 1;
                    // Example: nx = 2 with only the first cell drawn gives entries 0, 1, 3 and 4
                    // of Nodes the IDs 1 to 4.
                    temp = i + (j - 1) * (nx + 1) -1;
                    m_t = Nodes[temp];
                    m_t.ID = a;
                    Nodes[temp] = m_t;
                }
            }
            nodeCount = a;

            a = 0;
            for (int i = 0; i < Elements.Count; i++)
            {
                m_e = Elements[i];
                if (m_e.isDraw)
                {
                    a = a + 1;
                    m_e.ID = a;
                    // A drawn cell whose first property is still 0 is taken as unset and given the
                    // full default property set and idm 2.
                    if (m_e.MateriaPro0 == 0)
                    {
                        m_e.MateriaPro0 = 1;
                        m_e.MateriaPro1 = 1;
                        m_e.MateriaPro2 = 0.4f;
                        m_e.MateriaPro3 = 0.001f;
                        m_e.MateriaPro4 = 0.001f;
                        m_e.MateriaPro5 = 0.1f;

                        m_e.MateriaPro6 = 0.001f;
                        m_e.MateriaPro7 = 0.1f;
                        m_e.MateriaPro8 = 0.001f;
                        m_e.MateriaPro9 = 0.1f;
                        m_e.MateriaPro10 = 0.4f;

                        m_e.MateriaPro11 = 0.01f;
                        m_e.MateriaPro12 = 0f;
                        m_e.MateriaPro13 = 0f;
                        m_e.MateriaPro14 = 0f;
                        m_e.MateriaPro15 = 1.4f;
                        m_e.idm = 2;
                    }
                }
                Elements[i] = m_e;
            }
            elementCount = a;
        }

        /// <summary>
        /// Traces the outline of the drawn cells into Bnd as grid node numbers. It starts at the
        /// first drawn cell in index order, stores its Node4 and Node1, then steps along cell edges
        /// from Node2 until it comes back to Node4. At each node it tries three headings in the
        /// order ds gives for the current heading, taking the first whose cell ahead is drawn and
        /// whose neighbour across that edge is undrawn or off the grid.
        /// </summary>
        public void createBound()
        {
            int i, j, i1, j1, dir, m,yy=-1;
            BndNode m_bnd;
            /*--calculate total number of boundary nodes--*/
            /*--form array BND(1..nbnd) of boundary node numbers--*/
            /*--go clockwise around the boundary--*/
	        int [,]ds=new int[,]{{4,1,2},{1,2,3},{2,3,4},{3,4,1}};

            // Row dir - 1 of ds lists the headings tried after arriving with heading dir, using
            // the case labels below (1 south, 2 west, 3 north, 4 east); arriving east tries north,
            // east, then south.
            m_bnd = new BndNode();
            i = MyGeo.XNum;
            j = MyGeo.YNum;
            Bnd=new ArrayList();
            for (int m1 = 0; m1 < i * j;m1++)
            {
                if (isElement(m1))
                {
                    yy = m1;
                    break;
                }
            }
	        int en=yy;
	        if (yy>=0)
	        {
                Element m_ele = Elements[yy];
		        m_bnd.nodeNumber=m_ele.Node4;
		        // Node4 closes the loop, so the walk stops when yy returns to it; its direction
		        // uses heading 3 and the first cell.
		        m_bnd.nodeDirection=direction(3,en);
		        m=m_ele.Node4;
                Bnd.Add(m_bnd);
		        m_bnd.nodeNumber=m_ele.Node1;
                Bnd.Add(m_bnd);
		        dir=4;
		        yy=m_ele.Node2;
		        while (yy!=m)
		        {
			        /*--store the boundary node number--*/
			        m_bnd.nodeNumber = yy;
			        Bnd.Add(m_bnd);
			        /*--find the node number--*/
			        m_bnd=(BndNode)Bnd[Bnd.Count-2];
			        m_bnd.nodeDirection=direction(dir,en);
			        Bnd[Bnd.Count-2]=m_bnd;
			        // Decodes yy into 1-based row j1 and column i1 with XNum + 1 nodes per row.
			        j1=yy/(MyGeo.XNum+1);
			        if (j1 *(MyGeo.XNum+1)!=yy) j1++;
			        i1 =yy-(j1-1) *(MyGeo.XNum+1);
			        for (int i2=1;i2<=3;i2++)
			        {
				        bool found = false;
				        switch (ds[dir-1,i2-1])
				        {
				        case 3:/*--north --*/
					        if (j1>1 && i1<i+1)
					        {
						        if (i1==1 || !Elements[i1 -2+ (j1 -2)*i].isDraw)
						        {
							        Element m_ele1;
							        en=i1 -1+ (j1 -2)*i;
							        m_ele1=Elements[en];
							        if (m_ele1.isDraw)
							        {
								        yy=m_ele1.Node1;
								        dir=3;
								        found = true;
							        }
						        }
					        }
					        break;
				        case 4:/*--east  --*/
					        if (i1<i+1 && j1<j+1)
					        {
						        if (j1==1 || !Elements[i1 -1+ (j1 -2)*i].isDraw)
						        {
							        Element m_ele1;
							        en=i1 -1+ (j1 -1)*i;
							        m_ele1=Elements[en];
							        if (m_ele1.isDraw)
							        {
								        yy=m_ele1.Node2;
								        dir=4;
								        found = true;
							        }
						        }
					        }
					        break;
				        case 1:/*--south --*/
					        if (j1<j+1 && i1>1)
					        {
						        if (i1==i+1 || !Elements[i1 -1+ (j1 -1)*i].isDraw)
						        {
							        Element m_ele1;
							        en=i1 -2+ (j1 -1)*i;
							        m_ele1=Elements[en];
							        if (m_ele1.isDraw)
							        {
								        yy=m_ele1.Node3;
								        dir=1;
								        found = true;
							        }
						        }
					        }
					        break;
				        case 2:	/*--west --*/
					        if (i1>1 && j1>1)
					        {
						        if (j1==j+1 || !Elements[i1 -2+ (j1 -1)*i].isDraw)
						        {
							        Element m_ele1;
							        en=i1 -2+ (j1 -2)*i;
							        m_ele1=Elements[en];
							        if (m_ele1.isDraw)
							        {
								        yy=m_ele1.Node4;
								        dir=2;
								        found = true;
							        }
						        }
					        }
					        break;
				        }
				        if (found) break;
			        }
		        }	
		        /*--first node--*/
		        m_bnd = (BndNode)Bnd[Bnd.Count-1];
		        m_bnd.nodeDirection=direction(dir,en);
		        Bnd[Bnd.Count-1]=m_bnd;
	        }
        }

        /// <summary>
        /// Gives a direction angle in 45-degree steps for a boundary node from heading dit and the
        /// drawn state of cells near cell en, whose 0-based row is i and column j. Each case starts
        /// from a base angle, drops 45 when the cell straight on is missing and rises 45 when the
        /// diagonal cell is drawn. Example: case 3 keeps 180 when the cell in the next row is
        /// drawn, gives 135 when it is not, and 225 when the cell before that one is drawn.
        /// </summary>
        private float direction(int dit,int en)
        {
	        float a=0;
            int nn;
            bool iii = false;
            Element m_ele;
	        int i=en /MyGeo.XNum;
	        int j=en -i*MyGeo.XNum;

	        switch (dit)
	        {
	        case 1:
		        a=0;
                iii = false;
		        nn= en-MyGeo.XNum;
		        if (nn>0)
		        {
			        m_ele = Elements[nn];
			        if (m_ele.isDraw)  iii=true;
		        }
		        if (!iii) a=315;
		        nn=nn+1;
                iii = false;
		        if (nn>0 && j+1<MyGeo.XNum)
		        {
			        m_ele = Elements[nn];
			        if (m_ele.isDraw)  iii=true;
		        }
		        if (iii) a=45;
		        break;
	        case 2:
		        a = 90;
                iii = false;
                nn= en+1;
		        if (j+1<MyGeo.XNum)
		        {
			        m_ele = Elements[nn];
			        if (m_ele.isDraw)  iii=true;
		        }
		        if (!iii) a=45;
		        nn=nn+MyGeo.XNum;
                iii = false;
		        if ((j+1<MyGeo.XNum) &&(i+1<MyGeo.YNum))
		        {
			        m_ele = Elements[nn];
			        if (m_ele.isDraw)  iii=true;
		        }
		        if (iii) a=135;
		        break;
	        case 3:
		        a=180;
                iii = false;
		        nn= en+MyGeo.XNum;
		        if (i+1<MyGeo.YNum)
		        {
			        m_ele = Elements[nn];
			        if (m_ele.isDraw)  iii=true;
		        }
		        if (!iii) a=135;
		        nn=nn-1;
                iii = false;
		        if ((i+1<MyGeo.YNum) && (j-1>=0))
		        {
			        m_ele = Elements[nn];
			        if (m_ele.isDraw)  iii=true;
		        }
		        if (iii) a=225;
		        break;
	        case 4:
		        a=270;
                iii = false;
		        nn= en-1;
		        if (j-1>=0)
		        {
			        m_ele = Elements[nn];
			        if (m_ele.isDraw)  iii=true;
		        }
		        if (!iii) a=225;
		        nn=nn-MyGeo.XNum;
                iii = false;
		        if ((j-1>=0) && (nn>0))
		        {
			        m_ele = Elements[nn];
			        if (m_ele.isDraw)  iii=true;
		        }
		        if (iii) a=315;
		        break;
	        }
	        return a;
        }

        /// <summary>
        /// Inserts one row line (rc 1) or column line at index ln, lSpace beyond line ln - 1,
        /// splitting old cell ln in two. Create rebuilds Elements at the new size, each old drawn
        /// cell is copied into its new slot keeping that slot's ID and corner numbers, and reSort
        /// renumbers.
        /// </summary>
        public void addLine(int rc, int ln, float lSpace, bool ismaterial)
        {
            int nc = MyGeo.XNum;
            int j = MyGeo.YNum;
            int i;
            Element m_Ele, m_Ele1;
            int ii;
            List<Element> m_Elements = Elements;

            Elements = new List<Element>();
            isDirty = true;
            if (rc == 1)
            {
                MyGeo.YNum++;
                DefSpace m_s = new DefSpace(lSpace + RowSpaces(ln-1));
                m_s.material = ismaterial;
                Rows.Insert(ln ,m_s);
                Create(MyGeo.XNum, MyGeo.YNum, MyGeo.XSpace, MyGeo.YSpace, false);
                // Rows 1..ln keep their index and rows ln..j move down one, so old row ln fills
                // both halves of the split.
                for (int II = 1; II <= ln; II++)
                {
                    for (i = 1; i <= nc; i++)
                    {
                        ii = i - 1 + (II - 1) * nc;
                        m_Ele = m_Elements[ii];
                        if (m_Ele.isDraw)
                        {
                            m_Ele1 = Elements[ii];
                            m_Ele.ID = m_Ele1.ID;
                            m_Ele.Node1 = m_Ele1.Node1;
                            m_Ele.Node2 = m_Ele1.Node2;
                            m_Ele.Node3 = m_Ele1.Node3;
                            m_Ele.Node4 = m_Ele1.Node4;
                            Elements[ii] = m_Ele;
                        }
                    }
                }
                for (int II = ln; II <= j; II++)
                {
                    for (i = 1; i <= nc; i++)
                    {
                        ii = i - 1 + (II - 1) * nc;
                        m_Ele = m_Elements[ii];
                        if (m_Ele.isDraw)
                        {
                            ii = i - 1 + II * nc;
                            m_Ele1 = Elements[ii];
                            m_Ele.ID = m_Ele1.ID;
                            m_Ele.Node1 = m_Ele1.Node1;
                            m_Ele.Node2 = m_Ele1.Node2;
                            m_Ele.Node3 = m_Ele1.Node3;
                            m_Ele.Node4 = m_Ele1.Node4;
                            Elements[ii] = m_Ele;
                        }
                    }
                }
            }
            else
            {
                MyGeo.XNum++;
                DefSpace m_s = new DefSpace(lSpace + ColSpaces(ln - 1));
                m_s.material = ismaterial;
                Cols.Insert(ln, m_s);

                Create(MyGeo.XNum, MyGeo.YNum, MyGeo.XSpace, MyGeo.YSpace, false);
                for (int II = 1; II <= j; II++)
                {
                    // Columns 1..ln keep their position in the wider row and columns ln..nc move
                    // right one, so old column ln fills both halves. Example: nc = 3, ln = 2, row
                    // 1: old index 1 goes to new indexes 1 and 2.
                    for (i = 1; i <= ln; i++)
                    {
                        ii = i - 1 + (II - 1) * nc;
                        m_Ele = m_Elements[ii];
                        if (m_Ele.isDraw)
                        {
                            ii = i - 1 + (II - 1) * (nc + 1);
                            m_Ele1 = Elements[ii];
                            m_Ele.ID = m_Ele1.ID;
                            m_Ele.Node1 = m_Ele1.Node1;
                            m_Ele.Node2 = m_Ele1.Node2;
                            m_Ele.Node3 = m_Ele1.Node3;
                            m_Ele.Node4 = m_Ele1.Node4;
                            Elements[ii] = m_Ele;
                        }
                    }
                    for (i = ln; i <= nc; i++)
                    {
                        ii = i - 1 + (II - 1) * nc;
                        m_Ele = m_Elements[ii];
                        if (m_Ele.isDraw)
                        {
                            ii = i + (II - 1) * (nc + 1);
                            m_Ele1 = Elements[ii];
                            m_Ele.ID = m_Ele1.ID;
                            m_Ele.Node1 = m_Ele1.Node1;
                            m_Ele.Node2 = m_Ele1.Node2;
                            m_Ele.Node3 = m_Ele1.Node3;
                            m_Ele.Node4 = m_Ele1.Node4;
                            Elements[ii] = m_Ele;
                        }
                    }
                }
            }

            // Node IDs, cell IDs and default properties are redone here; Bnd and the boundary
            // lines are left as they were.
            reSort();
        }

        /// <summary>
        /// Splits cell ln, between lines ln - 1 and ln, into lSpace equal parts by inserting lSpace
        /// - 1 lines, copies the old drawn cells, then renumbers, rebuilds Bnd and maps boundary
        /// line ends back to Bnd indexes.
        /// </summary>
        public void addMutiLine(int rc, int ln, int lSpace, bool ismaterial)
        {
            int nc = MyGeo.XNum;
            int j = MyGeo.YNum;

            int i;
            Element m_Ele, m_Ele1;
            List<Element> m_Elements = Elements;

            Elements = new List<Element>();
            isDirty = true;
            int ii;
            if (rc == 1)
            {
                MyGeo.YNum += lSpace - 1;
                // Example: row lines at 0, 10, 20 with ln = 2 and lSpace = 4 give dd = 2.5 and new
                // lines at 12.5, 15 and 17.5 at indexes 2, 3 and 4, each built on the one inserted
                // before it.
                float dd = (RowSpaces(ln) - RowSpaces(ln-1)) / lSpace;
                for (int II = ln; II < ln + lSpace - 1; II++)
                {
                    DefSpace m_s = new DefSpace(dd + RowSpaces(II-1));
                    m_s.material = ismaterial;
                    Rows.Insert(II, m_s);
                }
                Create(MyGeo.XNum, MyGeo.YNum, MyGeo.XSpace, MyGeo.YSpace, false);
                for (int II = 1; II < ln; II++)
                {
                    for (i = 1; i <= nc; i++)
                    {
                        ii = i - 1 + (II - 1) * nc;
                        m_Ele = m_Elements[ii];
                        if (m_Ele.isDraw)
                        {
                            m_Ele1 = Elements[ii];
                            m_Ele.ID = m_Ele1.ID;
                            m_Ele.Node1 = m_Ele1.Node1;
                            m_Ele.Node2 = m_Ele1.Node2;
                            m_Ele.Node3 = m_Ele1.Node3;
                            m_Ele.Node4 = m_Ele1.Node4;
                            Elements[ii] = m_Ele;
                        }
                    }
                }

                // Old row ln is copied into the lSpace rows that now cover it, one row width
                // apart.
                for (i = 1; i <= nc; i++)
                {
                    ii = i - 1 + (ln - 1) * nc;
                    m_Ele = m_Elements[ii];
                    if (m_Ele.isDraw)
                    {
                        for (int iI = 0; iI < lSpace; iI++)
                        {
                            m_Ele1 = Elements[ii];
                            m_Ele.ID = m_Ele1.ID;
                            m_Ele.Node1 = m_Ele1.Node1;
                            m_Ele.Node2 = m_Ele1.Node2;
                            m_Ele.Node3 = m_Ele1.Node3;
                            m_Ele.Node4 = m_Ele1.Node4;
                            Elements[ii] = m_Ele;
                            ii += nc;
                        }
                    }
                }
                for (int II = ln + 1; II <= j; II++)
                {
                    for (i = 1; i <= nc; i++)
                    {
                        ii = i - 1 + (II - 1) * nc;
                        m_Ele = m_Elements[ii];
                        if (m_Ele.isDraw)
                        {
                            // Rows past ln move down lSpace - 1 rows.
                            ii = i - 1 + (II + lSpace - 2) * nc;
                            m_Ele1 = Elements[ii];
                            m_Ele.ID = m_Ele1.ID;
                            m_Ele.Node1 = m_Ele1.Node1;
                            m_Ele.Node2 = m_Ele1.Node2;
                            m_Ele.Node3 = m_Ele1.Node3;
                            m_Ele.Node4 = m_Ele1.Node4;
                            Elements[ii] = m_Ele;
                        }
                    }
                }
            }
            else
            {
                MyGeo.XNum += lSpace - 1;
                float ll = (ColSpaces(ln) - ColSpaces(ln-1)) / lSpace;
                for (int II = ln; II < ln + lSpace - 1; II++)
                {
                    DefSpace m_s = new DefSpace(ll + ColSpaces(II - 1));
                    m_s.material = ismaterial;
                    Cols.Insert(II, m_s);
                }
                Create(MyGeo.XNum, MyGeo.YNum, MyGeo.XSpace, MyGeo.YSpace, false);

                for (int II = 1; II <= j; II++)
                {
                    for (i = 1; i < ln; i++)
                    {
                        ii = i - 1 + (II - 1) * nc;
                        m_Ele = m_Elements[ii];
                        if (m_Ele.isDraw)
                        {
                            // The new row width is nc + lSpace - 1; columns before ln keep their
                            // column.
                            ii = i - 1 + (II - 1) * (nc + lSpace - 1);
                            m_Ele1 = Elements[ii];
                            m_Ele.ID = m_Ele1.ID;
                            m_Ele.Node1 = m_Ele1.Node1;
                            m_Ele.Node2 = m_Ele1.Node2;
                            m_Ele.Node3 = m_Ele1.Node3;
                            m_Ele.Node4 = m_Ele1.Node4;
                            Elements[ii] = m_Ele;
                        }
                    }

                    ii = ln - 1 + (II - 1) * nc;
                    m_Ele = m_Elements[ii];
                    if (m_Ele.isDraw)
                    {
                        ii = ln - 1 + (II - 1) * (nc + lSpace - 1);
                        for (int iI = 0; iI < lSpace; iI++)
                        {
                            m_Ele1 = Elements[ii];
                            m_Ele.ID = m_Ele1.ID;
                            m_Ele.Node1 = m_Ele1.Node1;
                            m_Ele.Node2 = m_Ele1.Node2;
                            m_Ele.Node3 = m_Ele1.Node3;
                            m_Ele.Node4 = m_Ele1.Node4;
                            Elements[ii] = m_Ele;
                            ii++;
                        }
                    }

                    for (i = ln + 1; i <= nc; i++)
                    {
                        ii = i - 1 + (II - 1) * nc;
                        m_Ele = m_Elements[ii];
                        if (m_Ele.isDraw)
                        {
                            ii = i + lSpace - 2 + (II - 1) * (nc + lSpace - 1);
                            m_Ele1 = Elements[ii];
                            m_Ele.ID = m_Ele1.ID;
                            m_Ele.Node1 = m_Ele1.Node1;
                            m_Ele.Node2 = m_Ele1.Node2;
                            m_Ele.Node3 = m_Ele1.Node3;
                            m_Ele.Node4 = m_Ele1.Node4;
                            Elements[ii] = m_Ele;
                        }
                    }
                }

                // Maps the first elementCount old indexes again with a closed formula that gives
                // the same slots as the loops above. Example: nc = 4, ln = 2, lSpace = 3, I = 6
                // (row 1, column 2): 6 + 1 * 2 + 2 = 10, which is row 1, column 4 of the 6-wide
                // grid.
                for (int I = 0; I < elementCount; I++)
                {
                    m_Ele = m_Elements[I];
                    if (m_Ele.isDraw)
                    {
                        ii = I + I / nc * (lSpace - 1) + (I % nc >= ln ? lSpace - 1 : 0);
                        m_Ele1 = Elements[ii];
                        m_Ele.ID = m_Ele1.ID;
                        m_Ele.Node1 = m_Ele1.Node1;
                        m_Ele.Node2 = m_Ele1.Node2;
                        m_Ele.Node3 = m_Ele1.Node3;
                        m_Ele.Node4 = m_Ele1.Node4;
                        Elements[ii] = m_Ele;
                    }
                }
            }
            // Nodes is rebuilt for the new size before reSort numbers it.
            Nodes.Clear();
            for (i = 1; i <= (MyGeo.XNum + 1) * (MyGeo.YNum + 1); i++)
            {
                Nodes.Add(new Node());
            }

            reSort();

            createBound();
            BCLine m_bcl;
            // Each line end is read as a grid node number, the form updateRefine leaves, and
            // replaced with the first Bnd index holding that number; ends with no match stay
            // unchanged.
            for (int I = 0; I < Boundarys.Count; I++)
            {
                m_bcl = Boundarys[I];
                for (i = 0; i < Bnd.Count; i++)
                    if (m_bcl.Bpoint == ((BndNode)Bnd[i]).nodeNumber)
                    {
                        m_bcl.Bpoint = i;
                        break;
                    }
                for (i = 0; i < Bnd.Count; i++)
                    if (m_bcl.Epoint == ((BndNode)Bnd[i]).nodeNumber)
                    {
                        m_bcl.Epoint = i;
                        break;
                    }
                Boundarys[I] = m_bcl;
            }
        }

        /// <summary>
        /// Removes row line (rc 1) or column line ln, merging the cells on both sides, and rebuilds
        /// Elements at the smaller size. Only the drawn flag and material are carried over, so
        /// other cell fields come back as Create left them; nothing is renumbered here.
        /// </summary>
        public void deleteLine(int rc,int ln)
        {
            int nc = MyGeo.XNum;
            int j = MyGeo.YNum;

            int i;
            Element m_Ele,m_Ele1;
            int ii;
            List<Element> m_Elements = Elements;

            Elements = new List<Element>();
            isDirty = true;
            if (rc == 1)
            {
                MyGeo.YNum--;
                Rows.RemoveAt(ln);
                Create(MyGeo.XNum, MyGeo.YNum, MyGeo.XSpace, MyGeo.YSpace, false);
                // Rows before ln stay, old row ln is dropped and rows after it move up one.
                // Example: j = 4 and ln = 2 turn rows 1, 3, 4 into 1, 2, 3.
                for (int II = 1; II < ln; II++)
                {
                    for (i = 1; i <= nc; i++)
                    {
                        ii = i - 1 + (II - 1) * nc;
                        m_Ele = m_Elements[ii];
                        if (m_Ele.isDraw)
                        {
                            m_Ele1 = Elements[ii];
                            m_Ele1.isDraw = true;
                            m_Ele1.materialN = m_Ele.materialN;
                            Elements[ii] = m_Ele1;
                        }
                    }
                }
                for (int II = ln + 1; II <= j; II++)
                {
                    for (i = 1; i <= nc; i++)
                    {
                        ii = i - 1 + (II - 1) * nc;
                        m_Ele = m_Elements[ii];
                        if (m_Ele.isDraw)
                        {
                            ii = i - 1 + (II - 2) * nc;
                            m_Ele1 = Elements[ii];
                            m_Ele1.isDraw = true;
                            m_Ele1.materialN = m_Ele.materialN;
                            Elements[ii] = m_Ele1;
                        }
                    }
                }
            }
            else
            {
                MyGeo.XNum--;
                Cols.RemoveAt(ln);
                Create(MyGeo.XNum, MyGeo.YNum, MyGeo.XSpace, MyGeo.YSpace, false);
                for (int II = 1; II <= j; II++)
                {
                    for (i = 1; i < ln; i++)
                    {
                        ii = i - 1 + (II - 1) * nc;
                        m_Ele = m_Elements[ii];
                        if (m_Ele.isDraw)
                        {
                            // Columns after ln move left one in rows that are now nc - 1 wide.
                            ii = i - 1 + (II - 1) * (nc - 1);
                            m_Ele1 = Elements[ii];
                            m_Ele1.isDraw = true;
                            m_Ele1.materialN = m_Ele.materialN;
                            Elements[ii] = m_Ele1;
                        }
                    }
                    for (i = ln + 1; i <= nc; i++)
                    {
                        ii = i - 1 + (II - 1) * nc;
                        m_Ele = m_Elements[ii];
                        if (m_Ele.isDraw)
                        {
                            ii = i - 2 + (II - 1) * (nc - 1);
                            m_Ele1 = Elements[ii];
                            m_Ele1.isDraw = true;
                            m_Ele1.materialN = m_Ele.materialN;
                            Elements[ii] = m_Ele1;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Shifts the caller's index down by 2 into selectedPro's scheme, then sets the colour
        /// range: 1..4 for idm (12), newNumber on the current range for 17, and otherwise the
        /// minimum and maximum of the property over drawn cells. Indexes above 12 read the property
        /// one lower because slot 12 is idm. With no drawn cell the range keeps its starting
        /// extremes.
        /// </summary>
        public void createNumber(int inx)
        {
            inx = inx - 2;
            selectedPro = inx;
            if (inx < 0) return;
            if (inx == 12)
            {
                maxNumber = 4f;
                minNumber = 1f;
            }
	        else if (inx==17)	newNumber();
	        else
	        {
                if (inx> 12) inx--;
		        maxNumber=-3.4e38f;
		        minNumber=3.4e38f;
                int m;
		        // A triangular mesh has elementCount cells; a grid is scanned over every slot and
		        // filtered by isElement.
		        if (isTrangle) m=elementCount; else m= MyGeo.XNum*MyGeo.YNum;
		        for (int i=0;i<m;i++)
		        {
			        if (isElement(i))
			        {
                        float dd = getElementPro(i, inx);
				        if (log)
                        {
                            float yyy = (float)Math.Log(dd);
                            if (yyy > maxNumber) maxNumber = yyy;
                            if (yyy < minNumber) minNumber = yyy;
                        }
				        else
                        {
                            if (dd > maxNumber) maxNumber = dd;
                            if (dd < minNumber) minNumber = dd;
                        }
			        }
		        }
		        newNumber();
	        }
        }

        /// <summary>
        /// Splits the range into layNumber classes, rounds the class width up to two significant
        /// digits, floors minNumber to that step and sets maxNumber to cover all classes. Example:
        /// range 0..12.34 with 10 classes gives leng 1.234 and step 0.1; 1.2 is not exact, so leng
        /// becomes 1.3, min 0 and max 13.
        /// </summary>
        public void newNumber()
        {
            leng = (maxNumber - minNumber) / layNumber;
            // A zero range leaves leng 0 and both ends unchanged; the colour methods then return
            // red.
            if (leng == 0) return;
            float logleng = (float)Math.Log10(leng);
            logleng = (float)Math.Pow(10, (Math.Floor(logleng) - 1));
            float logleng1 = (float)Math.Floor((double)(leng / logleng)) * logleng;
            if (logleng1 == leng) leng = logleng1;
            else leng = logleng1 + logleng;
            minNumber = (float)Math.Floor((double)(minNumber / logleng)) * logleng;
            maxNumber = minNumber + leng * layNumber;
        }

        /// <summary>
        /// Maps class i, held to 1..layNumber, onto a four-part ramp counted down from the top
        /// class: red at the top, then through yellow, green and cyan to blue at class 1, all at
        /// alpha 128. The locals b and r are passed to FromArgb as red and blue, so b = 255 in the
        /// first part gives red. Example: layNumber 10 gives x = 2.25, and class 5 gives dd = 5,
        /// the third part, r = 56 and colour (0, 255, 56).
        /// </summary>
        public Color getColor(int i)
        {
            float x, y, z;

            x = (layNumber - 1) / 4f;
            y = x * 2;
            z = x * 3;

            if (i < 1) i = 1;
            if (i > layNumber) i = layNumber;

            float dd = layNumber - i;
            int r, g, b;

            if (dd <= x)
            {
                g = (int)((dd / x) * 255f);
                b = 255;
                r = 0;
            }
            else if (dd <= y)
            {
                dd = dd - x;
                b = 255 - (int)((dd / x) * 255f);
                g = 255;
                r = 0;
            }
            else if (dd <= z)
            {
                dd = dd - y;
                r = (int)((dd / x) * 255f);
                g = 255;
                b = 0;
            }
            else
            {
                dd = dd - z;
                g = 255 - (int)((dd / x) * 255f);
                r = 255;
                b = 0;
            }

            return Color.FromArgb(128, b, g, r);
        }
    }
}
