using System;
using System.Data;
using System.Drawing;

namespace GeostatisticalLib.Classes
{
    /// <summary>
    /// Sample table: a "Coordinate" column of PointF; the caller adds value columns, addressed by ordinal.
    /// </summary>
    public class KrigingData : DataTable
    {
        public KrigingData()
        {
            Columns.Add("Coordinate", typeof(PointF));
        }
    }

    /// <summary>
    /// One sample: position, value W, and the estimate and errors cross-validation writes back.
    /// </summary>
    public class Kpoint
    {
        public Kpoint(double x, double y, double w, int index)
        {
            X = x; Y = y; W = w; Index = index;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double W { get; set; }
        /// <summary>Source row in the KrigingData table.</summary>
        public int Index { get; set; }
        public double Zinte { get; set; }
        public double Error { get; set; }
        public double SdtError { get; set; }
    }

    /// <summary>
    /// Running minimum and maximum; new Stat(false) is empty.
    /// </summary>
    public struct Stat
    {
        public Stat(bool hasValue)
        {
            Min = double.MaxValue; Max = -double.MaxValue;
        }

        public Stat(double value)
        {
            Min = Max = value;
        }

        public double Min { get; private set; }
        public double Max { get; private set; }

        public static Stat operator +(Stat a, Stat b)
        {
            return new Stat(false) { Min = Math.Min(a.Min, b.Min), Max = Math.Max(a.Max, b.Max) };
        }
    }

    public static class Utils
    {
        public static double GetDistance(double x, double y, Kpoint p)
        {
            return Math.Sqrt((p.X - x) * (p.X - x) + (p.Y - y) * (p.Y - y));
        }

        public static double GetDistance(Kpoint a, Kpoint b)
        {
            return GetDistance(a.X, a.Y, b);
        }

        /// <summary>Half the squared difference of the two values.</summary>
        public static double GetSemivariance(Kpoint a, Kpoint b)
        {
            return 0.5 * (a.W - b.W) * (a.W - b.W);
        }
    }

    public class ParameterInterpolator
    {
        /// <summary>Trend order.</summary>
        public int Index { get; set; }
    }

    public interface IInterpolator { }

    public interface IKriging { }

    /// <summary>
    /// Base of the interpolators: the loaded samples, an estimate at a point and leave-one-out validation.
    /// </summary>
    public abstract class AbstractInterpolator : DataSourceInterpolators
    {
        protected AbstractInterpolator(KrigingData data, int idField) : base(data, idField) { }

        public string method { get; set; }

        public int NumPoints
        {
            get { return Kpoints.Count; }
        }

        public abstract double[] Interpolate(double x, double y, bool include);

        public abstract double[] CrossValidation();
    }
}
