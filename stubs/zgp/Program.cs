// Stand-in for zgp.exe, the triangular mesh generator started by GeometryGrid.cs.
// "zgp my.rg2 my.mh2": meshes the zones of my.rg2 (conforming Delaunay, interior points on a
// triangular lattice at the spacing of the edge points); the input nodes come first, in order.
// "zgp my.r2 my.dat": splits the triangles listed in my.r2 at their edge midpoints (neighbours are
// split too, so the mesh stays conforming) and writes the output mesh named there.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using NetTopologySuite.Geometries;
using NetTopologySuite.Triangulate;

static class Program
{
    static readonly char[] ws = { ' ', '\t' };

    static void Main(string[] a)
    {
        // Started as "<folder>\zgp.exe", Mono looks for the libraries in the wrong folder: load them from beside this file.
        AppDomain.CurrentDomain.AssemblyResolve += Load;
        Run(a);
    }

    static Assembly Load(object s, ResolveEventArgs e) => Assembly.LoadFrom(Path.Combine(Path.GetDirectoryName(
        typeof(Program).Assembly.Location.Replace('\\', '/')), new AssemblyName(e.Name).Name + ".dll"));

    static void Run(string[] a)
    {
        if (Path.GetExtension(a[0]).ToLower() == ".r2") Refine(File.ReadAllLines(a[0]));
        else Mesh(File.ReadAllLines(a[0]), a[1]);
    }

    static int[] Ints(IEnumerable<string> lines) =>
        string.Join(" ", lines).Split(ws, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();

    // my.rg2: node count; nodes {x,10}{y,10}{m,5} (split by columns, or by numbers where a value
    // overflowed its field); then 0, zone count and per zone: count, number, 0, the 1-based node
    // numbers of its ring, count times "2".
    static void Mesh(string[] L, string outName)
    {
        int t = int.Parse(L[0].Trim());
        var num = new Regex(@"[-+]?(\d+([.,]\d*)?|[.,]\d+)([eE][-+]?\d+)?");
        var pts = new List<Coordinate>();
        for (int i = 1; i <= t; i++)
        {
            var m = L[i].Length == 25 ? new[] { L[i].Substring(0, 10), L[i].Substring(10, 10) }
                : num.Matches(L[i]).Cast<Match>().Select(v => v.Value).ToArray();
            pts.Add(new Coordinate(double.Parse(m[0]), double.Parse(m[1])));
        }
        int[] tok = Ints(L.Skip(t + 1));
        var gf = new GeometryFactory();
        var polys = new List<Polygon>();
        double h = 0;
        for (int z = 0, k = 2; z < tok[1]; z++)
        {
            int cnt = tok[k];
            var c = new Coordinate[cnt + 1];
            for (int j = 0; j < cnt; j++) c[j] = pts[tok[k + 3 + j] - 1];
            c[cnt] = c[0];
            for (int j = 0; j < cnt; j++) h = Math.Max(h, c[j].Distance(c[j + 1]));
            polys.Add(gf.CreatePolygon(c));
            k += 3 + 2 * cnt;
        }
        var edges = gf.CreateMultiLineString(polys.Select(p => (LineString)p.ExteriorRing).ToArray());
        bool inside(Point p) => polys.Any(q => q.Contains(p));
        var env = edges.EnvelopeInternal;
        var sites = new List<Coordinate>(pts);
        double dy = h * Math.Sqrt(3) / 2;
        // the lattice is set off the vertices, so no interior node sits on the line of an edge, and each node is moved
        // by up to 1% of the spacing (the same moves each run), as NTS's point location can fail on the lattice's lines
        var jog = new Random(1);
        for (int r = 0; env.MinY + (r + 0.41) * dy < env.MaxY; r++)
            for (double x = env.MinX + (0.29 + r % 2 * 0.5) * h; x < env.MaxX; x += h)
            {
                var p = gf.CreatePoint(new Coordinate(x + (jog.NextDouble() - 0.5) * h / 50, env.MinY + (r + 0.41) * dy + (jog.NextDouble() - 0.5) * h / 50));
                if (inside(p) && edges.Distance(p) > h / 2) sites.Add(p.Coordinate);
            }
        var b = new ConformingDelaunayTriangulationBuilder();
        b.SetSites(gf.CreateMultiPointFromCoords(sites.ToArray()));
        b.Constraints = edges;
        var nodes = new List<Coordinate>();
        var idx = new Dictionary<Coordinate, int>();
        int id(Coordinate c)
        {
            if (!idx.TryGetValue(c, out int i)) { idx[c] = i = nodes.Count; nodes.Add(c); }
            return i;
        }
        foreach (var p in sites) id(p);
        var el = new List<int[]>();
        foreach (Polygon g in b.GetTriangles(gf).Geometries)
            if (inside(g.Centroid))
            {
                var c = g.Coordinates;
                bool ccw = (c[1].X - c[0].X) * (c[2].Y - c[0].Y) > (c[1].Y - c[0].Y) * (c[2].X - c[0].X);
                el.Add(ccw ? new[] { id(c[0]), id(c[1]), id(c[2]) } : new[] { id(c[0]), id(c[2]), id(c[1]) });
            }
        Write(outName, nodes, el);
    }

    // my.r2: lines 3 and 4 name the input and output meshes, line 6 holds the count of listed
    // triangles, then their 1-based numbers.
    static void Refine(string[] r)
    {
        var m = File.ReadAllLines(r[2].Trim());
        int n = int.Parse(m[0].Trim());
        var nodes = new List<Coordinate>();
        for (int i = 1; i <= n; i++)
        {
            var s = m[i].Split(ws, StringSplitOptions.RemoveEmptyEntries);
            nodes.Add(new Coordinate(double.Parse(s[0]), double.Parse(s[1])));
        }
        int ne = Ints(new[] { m[n + 4] })[1];
        var tri = Enumerable.Range(n + 5, ne).Select(i => Ints(new[] { m[i] }).Select(v => v - 1).ToArray()).ToList();
        int cnt = int.Parse(r[5].Split(ws, StringSplitOptions.RemoveEmptyEntries)[1]);
        var mid = new Dictionary<long, int>();
        long key(int p, int q) => Math.Min(p, q) * 10000000L + Math.Max(p, q);
        foreach (int t in Ints(r.Skip(6)).Take(cnt))
            for (int e = 0; e < 3; e++)
            {
                int p = tri[t - 1][e], q = tri[t - 1][(e + 1) % 3];
                if (mid.ContainsKey(key(p, q))) continue;
                mid[key(p, q)] = nodes.Count;
                nodes.Add(new Coordinate((nodes[p].X + nodes[q].X) / 2, (nodes[p].Y + nodes[q].Y) / 2));
            }
        var el = new List<int[]>();
        foreach (var v in tri)
        {
            // the triangle's outline with the midpoints of its split edges
            var p = new List<int>();
            for (int e = 0; e < 3; e++)
            {
                p.Add(v[e]);
                if (mid.TryGetValue(key(v[e], v[(e + 1) % 3]), out int q)) p.Add(q);
            }
            // cut off each corner between two midpoints, then fan the rest from a midpoint
            foreach (int c in v)
            {
                int i = p.IndexOf(c), k = p.Count, a = p[(i + k - 1) % k], b = p[(i + 1) % k];
                if (k > 3 && a >= n && b >= n) { el.Add(new[] { a, c, b }); p.RemoveAt(i); }
            }
            int f = Math.Max(0, p.FindIndex(q => q >= n));
            for (int j = 1; j < p.Count - 1; j++)
                el.Add(new[] { p[f], p[(f + j) % p.Count], p[(f + j + 1) % p.Count] });
        }
        Write(r[3].Trim(), nodes, el);
    }

    // my.mh2: node count; "x y 0" per node; three lines the reader skips; "3 <element count>";
    // "n1 n2 n3" per triangle (1-based).
    static void Write(string f, List<Coordinate> nodes, List<int[]> el)
    {
        var w = File.CreateText(f);
        w.WriteLine(nodes.Count);
        foreach (var c in nodes) w.WriteLine(((float)c.X).ToString("R") + " " + ((float)c.Y).ToString("R") + " 0");
        w.WriteLine();
        w.WriteLine("0");
        w.WriteLine();
        w.WriteLine("3 " + el.Count);
        foreach (var t in el) w.WriteLine((t[0] + 1) + " " + (t[1] + 1) + " " + (t[2] + 1));
        w.Close();
        Console.WriteLine(f + ": " + nodes.Count + " nodes, " + el.Count + " triangles");
    }
}
