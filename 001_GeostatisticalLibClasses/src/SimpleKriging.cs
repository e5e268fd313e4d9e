/*
 * Estimates a value and a standard deviation at any location by simple kriging over the neighbours
 * returned by Search, with KrigingModel as the theoretical semivariogram. Construction scans all
 * pairs of the npoints sampled points to set maxDistance and maxVariance, and each Interpolate
 * call widens them further with its neighbour pairs. CalculateLags, Distances and SemiVariances
 * expose empirical variogram data over the sampled pairs. CalculateModelGraphic samples the model
 * curve for plotting against that data. CrossValidation reruns Interpolate at the sample points
 * and summarises the errors.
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
    /// An interpolation method to generate grids of gridPoints or matrix polygons.
    /// </summary>
    public class SimpleKriging : AbstractInterpolator, IKriging
    {
        #region protected Variables
        /// <summary>
        /// Table rebuilt by CalculateLags with one row per lag. Its columns hold bin start, bin
        /// end, mean distance, mean semivariance and pair count.
        /// </summary>
        private double[,] mlags;
        private double maxDistance;
        private double maxVariance;
        private double lag;
        /// <summary>
        /// Reallocated by every Interpolate call. They hold the model semivariance from the target
        /// to each neighbour and the resulting weights.
        /// </summary>
        private double[] vectorG;
        private double[] weights;
       
        #endregion

        #region Constructor

        /// <summary>
        /// The linear default serves Interpolate and CalculateModelGraphic until SetKrigingModel
        /// replaces it. CalculateDistances runs after base construction, over the npoints sampled
        /// points.
        /// </summary>
        public SimpleKriging(KrigingData data, int idField) : base(data, idField)
        {
            this.method = "Simple Kriging";
            this.KrigingModel = new ModelLineal() { C0 = 0, C1 = 1, Range = 1 };
            CalculateDistances();
        }

        /// <summary>
        /// A null model leaves KrigingModel unset, so SetKrigingModel must be called before
        /// Interpolate, CrossValidation or CalculateModelGraphic.
        /// </summary>
        public SimpleKriging(KrigingData shapeLayer, int idField, IKrigingModel model)
            : base(shapeLayer, idField)
        {
            this.method = "Simple Kriging";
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
        /// Euclidean distance between sampled points i and j; (0,0) and (3,4) give 5.
        /// </summary>
        public double Mdistances(int i, int j)
        {
            return Math.Sqrt(
                (Kpoints[i].X - Kpoints[j].X) * (Kpoints[i].X - Kpoints[j].X) +
                    (Kpoints[i].Y - Kpoints[j].Y) * (Kpoints[i].Y - Kpoints[j].Y));
        }

        /// <summary>
        /// Half the squared value difference, the per-pair term of the empirical semivariogram;
        /// values 3 and 5 give 0.5 * 4 = 2.
        /// </summary>
        public double MsemiVarEmp(int i, int j)
        {
            return (0.5 * ((Kpoints[i].W - Kpoints[j].W) * (Kpoints[i].W - Kpoints[j].W)));
        }

        /// <summary>
        /// Bins each unordered pair of sampled points by distance into nlag half-open intervals
        /// [i*lag, (i+1)*lag). For non-empty bins only, it returns the mean distance and mean
        /// semivariance in matching order. With lag 10 and nlag 3, a pair 25 apart lands in the
        /// third bin and a pair 30 or more apart is dropped.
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
                // k starts at j and j == k is skipped, so each pair is counted once.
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
                // Empty bins get their midpoint in column 2 but add nothing to the outputs, so
                // gdist and gsemi can be shorter than nlag.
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
        /// Samples the model at 30 evenly spaced distances from 0 up to 29/30 of maxDistance. If
        /// maxDistance is 0, every sample sits at distance 0.
        /// </summary>
        public void CalculateModelGraphic(out ArrayList gdistF, out ArrayList gsemiT)
        {
            var i = 0;
            var np = 30;
            var dist = 0.0;
            var semiv = 0.0;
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
        /// Lists pair distances in the same j&lt;k order as SemiVariances, so equal indices in both
        /// lists refer to the same pair. n points give n(n-1)/2 entries; 4 points give 6.
        /// </summary>
        public System.Collections.ArrayList Distances()
        {
            var res = new System.Collections.ArrayList();
            
            for (var j = 0; j < npoints; j++)
            {
                for (var k = j; k < npoints; k++)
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
        /// Lines up index by index with Distances.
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
        /// Returns {estimate, standard deviation}. A single neighbour returns its own value with a
        /// NaN deviation. No neighbours, or an exception while building or inverting the neighbour
        /// matrix, returns two NaNs.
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

            vectorG = new double[nPn];
            weights = new double[nPn];
            double[,] mdistances = new double[nPn, nPn];
            double[,] msemiVarEmp = new double[nPn, nPn];
            double[,] msemiVarTeo = new double[nPn, nPn];
            double[,] inva = new double[nPn, nPn];

            CalculateDistancesAround(ref cpointsF, ref mdistances,ref msemiVarEmp);

            try
            {
                // inva comes back holding the inverse of the model semivariance matrix among the
                // neighbours. There is no Lagrange row, so the weights are not constrained to sum
                // to 1.
                GenerateMatrixProximity(nPn, ref msemiVarTeo, ref inva, ref mdistances);
            }
            catch (Exception)
            { return new double[] { double.NaN, double.NaN }; }

            // Model semivariance from the target (x, y) to each neighbour forms the right-hand
            // side.
            for (var i = 0; i < nPn; i++)
            {
                vectorG[i] = KrigingModel.GetValue(Utils.GetDistance(x, y, cpointsF[i]));
            }

            // weights = inva * vectorG, a plain matrix-vector product.
            for (var i = 0; i < nPn; i++)
            {
                weights[i] = 0;

                for (var j = 0; j < nPn; j++)
                    weights[i] = weights[i] + (inva[i, j] * vectorG[j]);
            }

            // The estimate is the weighted sum of the raw neighbour values, with no mean
            // subtracted.
            for (var i = 0; i < nPn; i++)
                vkrig = vkrig + (weights[i] * cpointsF[i].W);

            var vstd = 0.0;
	
	        // The variance term is weights dotted with vectorG; if it comes out negative,
	        // Math.Sqrt yields NaN.
	        for (var i=0;i<nPn;i++)
		        vstd += (weights[i]*vectorG[i]);
            
            vstd = Math.Sqrt(vstd);

            return new double[] { vkrig, vstd };
        }

        /// <summary>
        /// Also widens maxDistance and maxVariance, so MaxDistance and MaxVariance may grow with
        /// each call.
        /// </summary>
        private void CalculateDistancesAround(ref List<Kpoint> cpoints, ref double[,] mdistances, 
            ref double[,] msemiVarEmp)
        {
            // Find the distances among the pn points.
            for (var i = 0; i < cpoints.Count; i++)
            {
                for (var j = 0; j < cpoints.Count; j++)
                {
                    var dist = Utils.GetDistance(cpoints[i], cpoints[j]);

                    mdistances[i, j] = dist;
                    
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
        /// Fills both matrices with the model semivariance for each neighbour distance, then
        /// replaces inva with its inverse through Statistics.Matrix. inva is passed by ref because
        /// the inverse is a new array assigned back to the caller's variable.
        /// </summary>
        private void GenerateMatrixProximity(int nPn, ref double[,] msemiVarTeo, ref double[,] inva, ref double[,] mdistances)
        {
          
            for (var i = 0; i < nPn; i++)
            {
                for (var j = 0; j < nPn; j++)
                {
                    msemiVarTeo[i, j] = KrigingModel.GetValue(mdistances[i, j]);
                    
                    inva[i, j] = KrigingModel.GetValue(mdistances[i, j]);
                    
                }
            }
           
            var m = Matrix.FromDoubleArray(inva);
            m = m.Invert();
            inva = Matrix.ToDoubleArray(m);
        }

        /// <summary>
        /// Leave-one-out check that interpolates at each sample point with include false. It
        /// returns {RMS error, mean error, RMS kriging deviation, mean standardised error, RMS
        /// standardised error}. Error is estimate minus observed, and standardised error divides
        /// that by the kriging deviation. Points with a NaN result or zero deviation are skipped,
        /// and null is returned when none remain.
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

            for (var i = 0; i < NumPoints; i++)
            {
                cpointsF = new List<Kpoint>();

                for (int j = 0; j < NumPoints; j++)
                {
                    if (j != i)
                        cpointsF.Add(Kpoints[j]);
                }

                var cent = this.Kpoints[i];
                var values = Interpolate(cent.X, cent.Y, false);

                // double.Equals treats NaN as equal to NaN, so these tests do reject NaN results,
                // unlike ==.
                if ((!values[1].Equals(double.NaN)) && (!values[0].Equals(double.NaN)))
                {
                    cent.Zinte = values[0];
                    cent.Error = values[1];

                    // A zero deviation would divide by zero in the standardised terms below.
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
        /// Keeps only the deviation from Interpolate with include true, in input order. Points with
        /// fewer than two neighbours give NaN.
        /// </summary>
        public List<double> SurfaceError(List<PointF> points)
        {           
            return (from p in points
                select Interpolate(p.X, p.Y, true)[1]).ToList();                                
        }

        /// <summary>
        /// Returns this same instance, whose points, extent and Search the interpolation runs on.
        /// </summary>
        public DataSourceInterpolators GetDataSource()
        {
            return this;
        }

        /// <summary>
        /// Takes effect on the next Interpolate. maxDistance and maxVariance stay as they are,
        /// since they do not depend on the model.
        /// </summary>
        public void SetKrigingModel(IKrigingModel model)
        {
            this.KrigingModel = model;
        }

        #endregion
    }  
}
