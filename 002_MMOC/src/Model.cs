using System;
using System.Collections.Generic;
using System.Drawing;

namespace MMOC
{
    /// <summary>
    /// Raw grid size: column and row counts and the uniform spacing they were created with.
    /// </summary>
    [Serializable]
    public struct Geometry
    {
        public int XNum, YNum;
        public float XSpace, YSpace;
    }

    /// <summary>
    /// One grid line: its cumulative coordinate, and whether the cell after it holds material.
    /// </summary>
    [Serializable]
    public struct DefSpace
    {
        public float space;
        public bool material;
        public DefSpace(float space)
        {
            this.space = space;
            material = true;
        }
    }

    /// <summary>
    /// A grid cell or triangle. MateriaPro0..15 are Ksx, Ksy, n, Ss, ax, bx, ay, by, am, bm, Wcs, Wcr, Dl, Dt, Dm, rb;
    /// ID 0 means not numbered.
    /// </summary>
    [Serializable]
    public struct Element
    {
        public int ID, Node1, Node2, Node3, Node4, materialN;
        public byte idm;
        public bool isDraw;
        public float MateriaPro0, MateriaPro1, MateriaPro2, MateriaPro3, MateriaPro4, MateriaPro5, MateriaPro6, MateriaPro7,
            MateriaPro8, MateriaPro9, MateriaPro10, MateriaPro11, MateriaPro12, MateriaPro13, MateriaPro14, MateriaPro15;

        public float getProp(int j)
        {
            switch (j)
            {
                case 0: return MateriaPro0; case 1: return MateriaPro1; case 2: return MateriaPro2; case 3: return MateriaPro3;
                case 4: return MateriaPro4; case 5: return MateriaPro5; case 6: return MateriaPro6; case 7: return MateriaPro7;
                case 8: return MateriaPro8; case 9: return MateriaPro9; case 10: return MateriaPro10; case 11: return MateriaPro11;
                case 12: return MateriaPro12; case 13: return MateriaPro13; case 14: return MateriaPro14; default: return MateriaPro15;
            }
        }
    }

    /// <summary>
    /// Initial condition of a node, shown in the initial-condition grid column by column.
    /// </summary>
    [Serializable]
    public struct initCon
    {
        public float Head { get; set; }
        public float Flux { get; set; }
        public float Solute { get; set; }
        public float SoluteFlux { get; set; }
    }

    /// <summary>
    /// A grid node; ID 0 means inactive.
    /// </summary>
    [Serializable]
    public struct Node
    {
        public int ID;
        public initCon initial;
    }

    [Serializable]
    public struct BndNode
    {
        public int nodeNumber;
        public float nodeDirection;
    }

    /// <summary>
    /// A boundary line from node Bpoint to node Epoint (0 while it has no end point) with its flow and solute conditions.
    /// </summary>
    [Serializable]
    public struct BCLine
    {
        public int Bpoint, Epoint, Stp, BCType, isSolute;
        public float BCData, BCTranData;
        public bool isSeepage;
    }

    /// <summary>
    /// A well at a 1-based grid node.
    /// </summary>
    [Serializable]
    public struct Well
    {
        public int elementNumber;
        public string name;
        public Well(int nn, string name)
        {
            elementNumber = nn;
            this.name = name;
        }
    }

    /// <summary>
    /// The pumping (Q) and injected concentration (C) of one well in one stress period, and its observations.
    /// </summary>
    [Serializable]
    public struct WellDefinition
    {
        public float QStrength, QStart, QEnd, CStrength, CStart, CEnd;
        public bool isObservation;
        public List<obserpoint> Observations;
        public WellDefinition() : this(0) { }
        public WellDefinition(float tmax)
        {
            QStrength = QStart = CStrength = CStart = 0;
            QEnd = CEnd = tmax;
            isObservation = false;
            Observations = new List<obserpoint>();
        }
    }

    /// <summary>
    /// One observed record of a well: time, head, flux components, moisture, concentration and solute flux.
    /// </summary>
    [Serializable]
    public class obserpoint
    {
        public float time, head, fluxx, fluxy, moisture, conc, cflux;
    }

    /// <summary>
    /// A hard-data point with its 16 measured properties.
    /// </summary>
    [Serializable]
    public struct measurement
    {
        public PointF position;
        public float[] Parameter;
        public measurement(PointF position)
        {
            this.position = position;
            Parameter = new float[16];
        }
    }

    /// <summary>
    /// Random-field definition of one property: Mean and Variance of its logarithm (Variance 0 is deterministic),
    /// the correlation scales, seed and covariance-spectral type (5, 6 or 9).
    /// </summary>
    [Serializable]
    public struct randomGen
    {
        public float Mean, Variance, XCorScale, YCorScale;
        public int Randomseed, CStype;
        public bool Estimate;
    }

    /// <summary>
    /// A material: its colour, whether it is homogeneous, and the random-field definition of its 16 properties.
    /// </summary>
    [Serializable]
    public class ranClass
    {
        public Color color = Color.FromArgb(128, 0, 0, 0);
        public bool isHomo = true;
        public int model;
        public bool Kriging, CR, MC;
        public int NumMC = 1;
        public randomGen[] Rounds = new randomGen[16];
        public randomGen[] rands { get { return Rounds; } }

        /// <param name="id">seeds the properties' random fields, each with its own seed</param>
        public ranClass(int id)
        {
            for (int k = 0; k < 16; k++)
            {
                Rounds[k].XCorScale = Rounds[k].YCorScale = 1;
                Rounds[k].CStype = 6;
                Rounds[k].Randomseed = id * 16 + k + 1;
            }
        }
    }

    /// <summary>
    /// A measured tracer value (n, dnapl) at an element.
    /// </summary>
    [Serializable]
    public class traceMeasurement
    {
        public int ElementNumber;
        public float n, dnapl;
    }

    /// <summary>
    /// A last-in first-out stack that keeps at most capacity items, dropping the oldest; pop on an empty stack gives null.
    /// </summary>
    public class FixedStack
    {
        private LinkedList<object> items = new LinkedList<object>();
        private int capacity;
        public FixedStack(int capacity)
        {
            this.capacity = capacity;
        }
        public bool empty { get { return items.Count == 0; } }
        public void Push(object o)
        {
            items.AddFirst(o);
            if (items.Count > capacity) items.RemoveLast();
        }
        public object pop()
        {
            if (items.Count == 0) return null;
            object o = items.First.Value;
            items.RemoveFirst();
            return o;
        }
    }

    /// <summary>
    /// An entry of a combo-box column: the text shown and the value kept.
    /// </summary>
    public class type
    {
        public string Display { get; set; }
        public int Value { get; set; }
        public type(string display, int value)
        {
            Display = display;
            Value = value;
        }
    }

    /// <summary>
    /// Reads a project file's types: the program's own and the lists, tables, primitives and drawing values they
    /// hold. Any other type in the file stops the read.
    /// </summary>
    public class ProjectBinder : System.Runtime.Serialization.SerializationBinder
    {
        static readonly Type[] plain = { typeof(string), typeof(System.Collections.ArrayList), typeof(System.Collections.Hashtable), typeof(PointF), typeof(Point), typeof(Color) };

        public override Type BindToType(string assemblyName, string typeName)
        {
            Type t = Type.GetType(typeName + ", " + assemblyName);
            if (t == null || !allowed(t)) throw new System.Runtime.Serialization.SerializationException("A project holds no " + typeName);
            return t;
        }

        static bool allowed(Type t)
        {
            if (t.IsArray) return allowed(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && allowed(t.GetGenericArguments()[0]);
            return t.Assembly == typeof(ProjectBinder).Assembly || t.IsPrimitive || Array.IndexOf(plain, t) >= 0;
        }
    }
}
