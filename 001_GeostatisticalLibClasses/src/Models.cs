/*
 * Semivariogram models: KrigingModelBase computes nugget plus partial sill times a shape in r = h
 * / Range, and each subclass supplies only the shape, which is 0 at r = 0 and rises toward 1.
 * SpatialContinuity measures every sample pair, sorts the distances into fixed-width lag bins, and
 * collects the mean semivariance of each non-empty bin into a Stat.
 */
using System;

namespace GeostatisticalLib.Classes
{
    public enum Model { Circular, Exponential, Gaussian, Linear, Spherical }

    /// <summary>
    /// Semivariogram model: nugget C0, partial sill C1, range.
    /// </summary>
    public interface IKrigingModel
    {
        double C0 { get; set; }
        double C1 { get; set; }
        double Range { get; set; }
        double GetValue(double h);
    }

    /// <summary>
    /// gamma(0) = 0; for h > 0, C0 + C1 times the model's shape at h / Range.
    /// </summary>
    public abstract class KrigingModelBase : IKrigingModel
    {
        public double C0 { get; set; }
        public double C1 { get; set; }
        public double Range { get; set; }

        public double GetValue(double h)
        {
            // The nugget applies only for h > 0, so gamma jumps from 0 to about C0 just past zero.
            // Example, spherical with C0 = 0, C1 = 2, Range = 60, h = 30: r = 0.5, shape 0.75 -
            // 0.0625 = 0.6875, gamma 1.375.
            return h <= 0 ? 0 : C0 + C1 * Shape(h / Range);
        }

        protected abstract double Shape(double r);
    }

    public class ModelLineal : KrigingModelBase
    {
        /// <summary>
        /// Rises linearly to 1 at r = 1, then stays flat.
        /// </summary>
        protected override double Shape(double r) { return Math.Min(r, 1); }
    }

    public class ModelSpherical : KrigingModelBase
    {
        /// <summary>
        /// Reaches exactly 1 at r = 1, where 1.5 - 0.5 = 1, so the curve joins the flat part
        /// without a step.
        /// </summary>
        protected override double Shape(double r) { return r <= 1 ? 1.5 * r - 0.5 * r * r * r : 1; }
    }

    public class ModelExponential : KrigingModelBase
    {
        /// <summary>
        /// Never reaches 1; at r = 1 it is 1 - e^-3, about 0.95, so Range is where about 95% of the
        /// sill is reached.
        /// </summary>
        protected override double Shape(double r) { return 1 - Math.Exp(-3 * r); }
    }

    public class ModelGaussian : KrigingModelBase
    {
        /// <summary>
        /// Also about 0.95 at r = 1, but it rises as r squared near the origin, so it is flatter at
        /// short distances than the exponential.
        /// </summary>
        protected override double Shape(double r) { return 1 - Math.Exp(-3 * r * r); }
    }

    public class ModelCircular : KrigingModelBase
    {
        protected override double Shape(double r)
        {
            // At r = 0 the value is 1 - (2/π)(π/2) = 0; at r = 1, Acos(1) and the root are both 0,
            // giving 1.
            return r <= 1 ? 1 - 2 / Math.PI * (Math.Acos(r) - r * Math.Sqrt(1 - r * r)) : 1;
        }
    }

    /// <summary>
    /// Experimental semivariogram summary: the range of the mean semivariances of the non-empty lag bins,
    /// binned as CalculateLags does.
    /// </summary>
    public class SpatialContinuity
    {
        public SpatialContinuity(DataSourceInterpolators data, int numberOfLags, double lagSize)
        {
            NumberOfLags = numberOfLags;
            LagSize = lagSize;
            var sum = new double[numberOfLags];
            var count = new int[numberOfLags];
            var p = data.Kpoints;

            // Each unordered pair is counted once, since j > i: n points give n(n-1)/2 pairs, for
            // example 66 for 12 points.
            for (var i = 0; i < p.Count; i++)
                for (var j = i + 1; j < p.Count; j++)
                {
                    var d = Utils.GetDistance(p[i], p[j]);
                    var a = 0.0;
                    // Bin b covers [b·lagSize, (b+1)·lagSize). A distance exactly on a bin edge
                    // goes to the upper bin, and distances of numberOfLags·lagSize or more are
                    // dropped.
                    for (var b = 0; b < numberOfLags; b++, a += lagSize)
                        if (d >= a && d < a + lagSize)
                        {
                            sum[b] += Utils.GetSemivariance(p[i], p[j]);
                            count[b]++;
                        }
                }

            SemivarianceStatistic = new Stat(false);
            // Empty bins are skipped, so a bin with no pairs adds no zero mean to the statistic.
            for (var b = 0; b < numberOfLags; b++)
                if (count[b] > 0)
                    SemivarianceStatistic += new Stat(sum[b] / count[b]);
        }

        public Stat SemivarianceStatistic { get; private set; }
        public int NumberOfLags { get; private set; }
        public double LagSize { get; private set; }
    }
}
