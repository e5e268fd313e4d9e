/*
 * Estimates a value and a standard deviation at any location by universal kriging with a linear
 * drift in x and y. The neighbour system from Search is bordered with a row and column of ones and
 * with the neighbours' X and Y coordinates, so the weights reproduce a constant plus a planar
 * trend. Construction scans all pairs of the npoints sampled points to set maxDistance and
 * maxVariance, and each Interpolate call widens them with its neighbour pairs. CalculateLags,
 * Distances and SemiVariances give empirical variogram data, CalculateModelGraphic samples
 * KrigingModel for plotting, and CrossValidation reruns Interpolate at the sample points.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Statistics;
using System.Windows.Forms;

namespace GeostatisticalLib.Classes
{
    /// <summary>
    /// Universal Kriging Process
    /// </summary>
    public class UniversalKriging : AbstractInterpolator, IKriging
    {
        #region protected Variables
        /// <summary>
        /// Rebuilt by CalculateLags with one row per lag. Its columns are bin start, bin end, mean
        /// distance, mean semivariance and pair count.
        /// </summary>
        private double[,] mlags;
        private double maxDistance;
        private double maxVariance;
        private double lag;
        /// <summary>
        /// Reallocated by each Interpolate call at size nPn + 3: neighbour entries first, then one
        /// constant and two drift entries.
        /// </summary>
        private double[] vectorG;
        private double[] weights;
       
        #endregion

        #region Constructor

        /// <summary>
        /// The linear default is used until SetKrigingModel replaces it. CalculateDistances runs
        /// after base construction, over the npoints sampled points.
        /// </summary>
        public UniversalKriging(KrigingData data, int idField): base(data, idField)
        {
            this.method = "Universal Kriging";
            this.KrigingModel = new ModelLineal { C0 = 0, C1 = 1, Range = 1 };
            CalculateDistances();
        }

        /// <summary>
        /// A null model leaves KrigingModel unset, so SetKrigingModel must be called before
        /// Interpolate, CrossValidation or CalculateModelGraphic.
        /// </summary>
        public UniversalKriging(KrigingData data, int idField, IKrigingModel model): base(data, idField)
        {
            this.method = "Universal Kriging";
            if (model != null)
                this.KrigingModel = model;

            CalculateDistances();
        }

        #endregion
        #region Properties

        public IKrigingModel KrigingModel { get; set; }

        public double MaxDistance
        {
            get { return this.maxDistance; }
        }

        public double MaxVariance
        {
            get { return this.maxVariance; }
        }

        /// <summary>
        /// Stored only. CalculateLags takes its own lag argument, which hides this field.
        /// </summary>
        public double ValueLag
        {
            get { return this.lag; }
            set { lag = value; }
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Euclidean distance between sampled points i and j; (0,0) and (6,8) give 10.
        /// </summary>
        public double Mdistances(int i, int j)
        {
            return Math.Sqrt(
                (Kpoints[i].X - Kpoints[j].X) * (Kpoints[i].X - Kpoints[j].X) +
                    (Kpoints[i].Y - Kpoints[j].Y) * (Kpoints[i].Y - Kpoints[j].Y));
        }

        /// <summary>
        /// Half the squared value difference; values 10 and 4 give 0.5 * 36 = 18.
        /// </summary>
        public double MsemiVarEmp(int i, int j)
        {
            return (0.5 * ((Kpoints[i].W - Kpoints[j].W) * (Kpoints[i].W - Kpoints[j].W)));
        }

        /// <summary>
        /// Bins each unordered pair of sampled points into nlag half-open distance intervals
        /// [i*lag, (i+1)*lag). It returns mean distance and mean semivariance for non-empty bins
        /// only, in matching order. With lag 5 and nlag 4, a pair 19.9 apart goes to the fourth bin
        /// and a pair 20 apart is dropped.
        /// </summary>
        public void CalculateLags(double lag, int nlag, out ArrayList gdist, out ArrayList gsemi)
        {
            this.mlags = new double[nlag, 5];
            gdist = new ArrayList();
            gsemi = new ArrayList();

            var i = 0;
            var a = 0.0;

            for (i = 0; i < nlag; i++)
            {
                mlags[i, 0] = a;
                mlags[i, 1] = a + lag;
                mlags[i, 2] = 0.0;
                mlags[i, 3] = 0.0;
                mlags[i, 4] = 0.0;
                a = a + lag;
            }

            for (var j = 0; j < this.npoints; j++)
            {
                // Starting k at j and skipping j == k counts each pair once.
                for (var k = j; k < this.npoints; k++)
                {
                    if (j != k)
                    {
                        var dist = 0.0;
                        var semi = 0.0;

                        dist = this.Mdistances(j, k);
                        semi = this.MsemiVarEmp(j, k);

                        for (i = 0; i < nlag; i++)
                        {
                            if ((dist >= mlags[i, 0]) && (dist < mlags[i, 1]))
                            {
                                mlags[i, 2] += dist;
                                mlags[i, 3] += semi;
                                mlags[i, 4] += 1;
                            }
                        }
                    }
                }
            }

            for (i = 0; i < nlag; i++)
            {
                // An empty bin stores its midpoint in column 2 but is left out of gdist and gsemi,
                // so the outputs can be shorter than nlag.
                if (mlags[i, 4] > 0.0)
                {
                    mlags[i, 2] /= mlags[i, 4];
                    mlags[i, 3] /= mlags[i, 4];
                    gdist.Add(mlags[i, 2]);
                    gsemi.Add(mlags[i, 3]);
                }
                else
                    mlags[i, 2] = mlags[i, 0] + 0.5 * lag;
            }
        }

        /// <summary>
        /// Uses maxDistance as it stands, so the plotted curve reaches farther once Interpolate
        /// calls have widened it.
        /// </summary>
        public void CalculateModelGraphic(out ArrayList gdistF, out ArrayList gsemiT)
        {
            var i = 0;
            var np = 30;
            var dist = 0.0;
            var semiv = 0.0;
            // With maxDistance 300 the step is 10, giving distances 0, 10, ..., 290.
            var mx = maxDistance / np;

            gdistF = new ArrayList();
            gsemiT = new ArrayList();

            for (i = 0; i < np; i++)
            {
                dist = mx * i;
                semiv = KrigingModel.GetValue(dist);

                gdistF.Add(dist);
                gsemiT.Add(semiv);
            }
        }

        /// <summary>
        /// Pair distances in j&lt;k order, matching SemiVariances index by index. n points give
        /// n(n-1)/2 entries.
        /// </summary>
        public System.Collections.ArrayList Distances()
        {
            var res = new System.Collections.ArrayList();

            for (var j = 0; j < this.npoints; j++)
            {
                for (var k = j; k < this.npoints; k++)
                {
                    if (j != k)
                    {
                        var dist = 0.0;
            
                        dist = this.Mdistances(j, k);
                       
                        res.Add(dist);                      
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Same pair order as Distances, so both lists can be plotted against each other.
        /// </summary>
        public System.Collections.ArrayList SemiVariances()
        { 
            var res = new System.Collections.ArrayList();

            for (var j = 0; j < this.npoints; j++)
            {
                for (var k = j; k < this.npoints; k++)
                {
                    if (j != k)
                    {
                        res.Add(this.MsemiVarEmp(j, k));
                    }
                }
            }

            return res;
	    }

        /// <summary>
        /// Returns {estimate, standard deviation}. A single neighbour returns its value with a NaN
        /// deviation. No neighbours, or an exception while building or inverting the system, gives
        /// two NaNs.
        /// </summary>
        public override double[] Interpolate(double x, double y, Boolean include)
        {
            List<Kpoint> cpointsF;

            Search.ListPointAvailables(out cpointsF, x, y, include);

            if (cpointsF.Count == 1)
                return new double[] { cpointsF[0].W, double.NaN };
            else if (cpointsF.Count == 0)
                return new double[] { double.NaN, double.NaN };            

            var nPn = cpointsF.Count;

            var vkrig = 0.0;

            // The system has nPn neighbour rows, then one unbiasedness row and two drift rows for
            // x and y.
            vectorG = new double[nPn + 3];
            weights = new double[nPn + 3];
            vectorG[nPn] = 1;

            double[,] mdistances = new double[nPn + 3, nPn + 3];
            double[,] msemiVarEmp = new double[nPn + 3, nPn + 3];
            double[,] msemiVarTeo = new double[nPn + 3, nPn + 3];
            double[,] inva = new double[nPn + 3, nPn + 3];

            CalculateDistancesAround(ref cpointsF, ref mdistances, ref msemiVarEmp);

            try
            {
                // On return inva holds the inverse of the bordered system matrix.
                GenerateMatrixProximity(nPn, ref msemiVarTeo, ref inva, ref mdistances, ref cpointsF);
            }
            catch (Exception)
            { return new double[] { double.NaN, double.NaN }; }

            // Model semivariance from the target to each neighbour fills the first nPn
            // right-hand-side entries.
            for (var i = 0; i < nPn; i++)
                vectorG[i] = KrigingModel.GetValue(Utils.GetDistance(x, y, cpointsF[i]));

            // Constraint entries: 1 for the constant term and the target's own x and y for the
            // drift. These make the weights reproduce any plane a + b·x + c·y exactly.
            vectorG[nPn] = 1.0;
            vectorG[nPn + 1] = x;
            vectorG[nPn + 2] = y;

            // Solves all nPn + 3 unknowns at once; entries beyond nPn are Lagrange multipliers.
            for (var i = 0; i < nPn + 3; i++)
            {
                weights[i] = 0;

                for (var j = 0; j < nPn + 3; j++)
                    weights[i] = weights[i] + (inva[i, j] * vectorG[j]);
            }
            
            // Only the first nPn weights multiply data values, so the multipliers stay out of the
            // estimate.
            for (var i = 0; i < nPn; i++)
                vkrig = vkrig + (weights[i] * cpointsF[i].W);

            var vstd = 0.0;
                      
            // Sums over all nPn + 3 entries, so the multipliers contribute through 1, x and y. A
            // negative sum makes Math.Sqrt return NaN.
            for (var i = 0; i <= nPn + 2; i++)
                vstd = vstd + (weights[i] * vectorG[i]);

            vstd = Math.Sqrt(vstd);
            
            return new[] { vkrig, vstd };
        }

        /// <summary>
        /// Besides filling the matrices, this widens maxDistance and maxVariance, so MaxDistance
        /// and MaxVariance can grow after each Interpolate call.
        /// </summary>
        private void CalculateDistancesAround(ref List<Kpoint> cpoints, ref double[,] mdistances, ref double[,] msemiVarEmp)
        {
            // Find the distances among the pn points.
            for (var i = 0; i < cpoints.Count; i++)
            {
                for (var j = 0; j < cpoints.Count; j++)
                {
                    mdistances[i, j] = Utils.GetDistance(cpoints[i], cpoints[j]);

                    msemiVarEmp[i, j] = Utils.GetSemivariance(cpoints[i], cpoints[j]);

                    if (mdistances[i, j] > maxDistance)
                        maxDistance = mdistances[i, j];

                    if (msemiVarEmp[i, j] > maxVariance)
                        maxVariance = msemiVarEmp[i, j];
                }
            }
        }

        /// <summary>
        /// Scans all ordered pairs, including i == j, for the largest distance and half squared
        /// difference. Both start at 0, so with no points they stay 0.
        /// </summary>
        private void CalculateDistances()
        {
            var dist = 0.0;
            var semiv = 0.0;
            
            for (var i = 0; i < npoints; i++)
            {
                for (var j = 0; j < npoints; j++)
                {
                    dist = Mdistances(i, j);
                    semiv = MsemiVarEmp(i, j);
                    
                    if (dist > maxDistance)
                        maxDistance = dist;

                    if (semiv > maxVariance)
                        maxVariance = semiv;
                }
            }
        }

        /// <summary>
        /// Builds the bordered matrix [[G, 1, X, Y], [1ᵀ, 0, 0, 0], [Xᵀ, 0, 0, 0], [Yᵀ, 0, 0, 0]]
        /// in inva, where G holds model semivariances between neighbours, and then inverts it.
        /// msemiVarTeo receives only G bordered by ones. inva is passed by ref because the inverse
        /// is a new array assigned back.
        /// </summary>
        private void GenerateMatrixProximity(int nPn, ref double[,] msemiVarTeo, ref double[,] inva, ref double[,] mdistances, 
            ref List<Kpoint> cpointsF)
        {
            // i runs through nPn, so this also writes the corner cell, which is reset to 0 below.
            for (var i = 0; i <= nPn; i++)
            {
                msemiVarTeo[i, nPn] = 1.0;

                if (i < nPn)
                {
                    inva[i, nPn + 1] = cpointsF[i].X;
                    inva[i, nPn + 2] = cpointsF[i].Y;
                }

                inva[i, nPn] = 1.0;
            }

            // The cells where the constraint rows meet the constraint columns are never written
            // and keep the 0 from allocation, as the bordered form requires.
            for (var j = 0; j <= nPn; j++)
            {
                msemiVarTeo[nPn, j] = 1.0;
                inva[nPn, j] = 1.0;

                if (j < nPn)
                {
                    inva[nPn + 1, j] = cpointsF[j].X;
                    inva[nPn + 2, j] = cpointsF[j].Y;
                }
            }

            // Both loops set the corner to 1, so it must be cleared here.
            msemiVarTeo[nPn, nPn] = 0;
            inva[nPn, nPn] = 0;

            for (var i = 0; i < nPn; i++)
            {
                for (var j = 0; j < nPn; j++)
                {
                    msemiVarTeo[i, j] = KrigingModel.GetValue(mdistances[i, j]);
                    inva[i, j] = KrigingModel.GetValue(mdistances[i, j]);
                }
            }

            // Two neighbours at the same location give identical rows, and then the matrix has no
            // inverse.
            var m = Matrix.FromDoubleArray(inva).Invert();
            inva = Matrix.ToDoubleArray(m);
        }

        /// <summary>
        /// Leave-one-out check at each sample point with include false. It returns {RMS error, mean
        /// error, RMS kriging deviation, mean standardised error, RMS standardised error}, where
        /// error is estimate minus observed. Points with NaN output or zero deviation are skipped,
        /// and null is returned if none are counted.
        /// </summary>
        public override double[] CrossValidation()
        {
            double[] cv = new double[5];

            List<Kpoint> cpointsF = new List<Kpoint>();
            var diff = 0.0;
            var sumo = 0.0;
            var sume = 0.0;
            var np = 0;
            var sumEstStd = 0.0;
            var sumEstErr = 0.0;
            var sumErrVerd = 0.0;
            var sumErrVerdSobEst = 0.0;

            for (var i = 0; i < this.NumPoints; i++)
            {
                cpointsF = new List<Kpoint>();

                for (var j = 0; j < this.NumPoints; j++)
                {
                    if (j != i)
                        cpointsF.Add(this.Kpoints[j]);
                }

                var cent = this.Kpoints[i];
                var values = this.Interpolate(cent.X, cent.Y, false);

                // double.Equals counts NaN as equal to NaN, so these checks catch NaN where ==
                // would not.
                if ((!values[1].Equals(double.NaN)) && (!values[0].Equals(double.NaN)))
                {
                    cent.Zinte = values[0];
                    cent.Error = values[1];

                    // Skipping zero deviations avoids dividing by zero in the standardised sums.
                    if (cent.Error != 0)
                    {
                        cent.SdtError = cent.Zinte - cent.W;

                        sumEstErr += cent.Error * cent.Error;
                        sumEstStd += cent.SdtError;
                        sumErrVerd += cent.SdtError / cent.Error;
                        sumErrVerdSobEst += cent.SdtError / cent.Error * (cent.SdtError / cent.Error);

                        sumo += cent.Zinte;
                        sume += cent.Zinte * cent.Zinte;
                        diff += cent.SdtError * cent.SdtError;
                        np += 1;
                    }
                }
            }

            if (np > 0)
            {
                cv[0] = Math.Sqrt(diff / np);
                cv[1] = sumEstStd / np;
                cv[2] = Math.Sqrt(sumEstErr / np);
                cv[3] = sumErrVerd / np;
                cv[4] = Math.Sqrt(sumErrVerdSobEst / np);
            }
            else
                return null;

            return cv;
        }

        /// <summary>
        /// Returns only the deviation part of Interpolate with include true, one entry per input
        /// point in order.
        /// </summary>
        public List<double> SurfaceError(List<PointF> points)
        {
            return (from p in points
                    select Interpolate(p.X, p.Y, true)[1]).ToList();
        }

        /// <summary>
        /// Returns this same instance, which carries the points, extent and Search used here.
        /// </summary>
        public DataSourceInterpolators GetDataSource()
        {
            return this;
        }

        /// <summary>
        /// Takes effect on the next Interpolate. maxDistance and maxVariance are not recomputed, as
        /// they do not depend on the model.
        /// </summary>
        public void SetKrigingModel(IKrigingModel model)
        {
            this.KrigingModel = model;
        }

        #endregion
    }
}
