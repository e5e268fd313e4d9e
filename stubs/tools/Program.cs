// Stand-ins for three outside programs the pre-processor starts. The build puts launchers named
// tecplot.exe, notepad.exe and solver.exe in stubs/bin (on PATH) that run this program with that name first:
//  tecplot.exe "<data file>" <macro>.mcr - the plotting program (a renderer): prints the title,
//    variables and zones of the data file and the points it would plot (frmMain.Project.cs, TheisDia.cs).
//  notepad.exe [files] - the text editor: prints the files it is given (frmMain.Materials.cs gives none).
//  solver.exe, run in the project folder - the flow and transport engine: reads the input deck that
//    frmMain.Output.cs outputData writes and prints what it would solve.
using System;
using System.IO;
using System.Linq;

static class Program
{
    static void Main(string[] args)
    {
        string[] a = args.Skip(1).ToArray();
        if (args[0] == "tecplot") Tecplot(a);
        else if (args[0] == "solver") Solver();
        else
        {
            if (a.Length == 0) Console.WriteLine("Notepad: no file given, an empty page.");
            foreach (string f in a) Console.WriteLine("Notepad: " + f + Environment.NewLine + File.ReadAllText(f));
        }
    }

    // Tecplot ASCII, point format: title = "..", variables = "X","Y",.., then per zone a
    // "zone t=.. i=.. [j=..]" line and one line per point.
    static void Tecplot(string[] a)
    {
        Console.WriteLine("Tecplot: " + a[0] + (a.Length > 1 ? ", macro " + a[1] : ""));
        string zone = null;
        int n = 0;
        Action end = () => { if (zone != null) Console.WriteLine("zone " + zone + ": " + n + " points"); };
        foreach (string s in File.ReadAllLines(a[0]).Select(l => l.Trim()).Where(l => l.Length > 0))
        {
            string low = s.ToLower();
            if (low.StartsWith("title") || low.StartsWith("variables")) Console.WriteLine(s);
            else if (low.StartsWith("zone")) { end(); zone = s.Substring(4).Trim(); n = 0; }
            else n++;
        }
        end();
    }

    static string[] Lines(string f) =>
        File.Exists(f) ? File.ReadAllLines(f).Where(l => l.Trim().Length > 0).ToArray() : new string[0];

    static double D(string s) => double.Parse(s.Trim().Split(' ')[0]);

    static void Solver()
    {
        string[] grid = Lines("grid.dat"), pr = File.ReadAllLines("problem.dat"), time = Lines("time.dat"); // problem.dat: the title line may be blank
        string[] types = { "Steady State Flow", "Transient Flow", "Steady State Flow & Transient Transport", "Transient Flow & Transient Transport" };
        string[] flows = { "Horizontal Plane", "Vertical Axisymmetric", "Vertical Plane" };
        Console.WriteLine("Solver: " + pr[0].Trim() + (pr[1].Trim() == "0" ? " (inverse run)" : " (forward run)"));
        Console.WriteLine(types[(int)D(pr[3]) - 1] + ", " + flows[(int)D(pr[4])] + ", " + (pr[5].Trim() == "0" ? "pressure head" : "total head"));
        Console.WriteLine(grid[0].Trim() + " elements (element.dat lists " + Lines("element.dat").Length + "), " + grid[1].Trim()
            + " nodes (node.dat lists " + Lines("node.dat").Length + ")");
        Console.WriteLine(Lines("boundary.dat").Length - 1 + " boundary nodes, " + (Lines("material.dat").Length > 0 ? "material.dat read" : "no material.dat"));
        if (time.Length == 0) { Console.WriteLine("steady state: one solution"); return; }
        double dt = D(time[0]), dtmax = D(time[1]), mul = D(time[2]), tmax = D(time[3]), t = 0;
        for (int k = 1; t < tmax; k++)
        {
            dt = Math.Min(dt, tmax - t);
            t += dt;
            Console.WriteLine("step " + k + ": dt = " + dt.ToString("g6") + ", t = " + t.ToString("g6"));
            dt = Math.Min(dt * mul, dtmax);
        }
        Console.WriteLine("done at tmax = " + tmax);
    }
}
