/*
 * Fits a least-squares polynomial trend surface of order 1, 2 or 3 to the sample points and
 * evaluates it at any coordinate; order 0 returns a fixed mean instead. Coordinates are first
 * scaled into the unit square of the base class extent. SerieCoef names the monomial terms, Oper
 * evaluates one term, and Seq multiplies term pairs, which GenerateMatrix sums into the normal
 * equations and solves into the shared result field. Interpolate reads result and serie, so a fit
 * must run before it for nonzero orders. CrossValidation overwrites result for each left-out point
 * and refits on all points at the end.
 */
using System;
using System.Collections.Generic;
using ZedGraph;

namespace GeostatisticalLib.Classes
{
    public class Trend : AbstractInterpolator, IInterpolator
    {
        /// <summary>
        /// Método de interpolacion por polinomios de regresion de orden 0 , 1, 2 y 3
        /// </summary>
        /// 
        int order;
        /// <summary>
        /// Term names for the current order, in the same order as the rows of result; stays null
        /// when the order is outside 1..3.
        /// </summary>
        string[] serie = null;
        /// <summary>
        /// Column vector of fitted coefficients, 1-based, where row j+1 is the coefficient of
        /// serie[j].
        /// </summary>
        Matriz result = null;

        /// <summary>
        /// Set only by the second constructor and returned by Interpolate when order is 0.
        /// </summary>
        double meanValue;


        /// <summary>
        /// Constructor del metodo de interpolacion por regresion
        /// </summary>
        public Trend(KrigingData data, int idField, int order)
            : base(data, idField)
        {
            this.method = "Trend";
            this.order = order;

            if (order >= 1 && order <= 3)
            {
                serie = SerieCoef(order);

                // Fits at once on all npoints sample points held by the base class.
                GenerateMatrix(order, npoints, Kpoints);
            }
        }

        /// <summary>
        /// Same as the first constructor, but also stores the mean used when order is 0.
        /// </summary>
        public Trend(KrigingData data, int idField, int order, double meanValue)
            : base(data, idField)
        {
            this.method = "Trend";
            this.meanValue = meanValue;
            this.order = order;

            if (order >= 1 && order <= 3)
            {
                serie = SerieCoef(order);

                GenerateMatrix(order, npoints, Kpoints);
            }
        }

        public ParameterInterpolator GetParameters()
        {
            ParameterInterpolator parameters = new ParameterInterpolator();

            parameters.Index = this.order;

            return parameters;
        }

        /// <summary>
        /// Index is read as the polynomial order; a value outside 1..3 changes order but keeps the
        /// previous serie and result.
        /// </summary>
        public void SetParameters(ParameterInterpolator parameters)
        {
            this.order = parameters.Index;
            if (order >= 1 && order <= 3)
            {
                serie = SerieCoef(order);

                GenerateMatrix(order, npoints, Kpoints);
            }
        }

        /// <summary>
        /// Returns the product of term col and term row at (x, y); summed over all points this
        /// gives one entry of the normal matrix. Example, order 1: col 1 ("x"), row 2 ("y") at
        /// (0.5, 0.2) gives 0.1.
        /// </summary>
        public double Seq(int numPoints, int order, int col, int row, double x, double y)
        {

            string valSerCol = serie[col];
            string valSerRow = serie[row];
            double valCol = Oper(valSerCol, x, y);
            double valRow = Oper(valSerRow, x, y);
            return valCol * valRow;
        }

        /// <summary>
        /// Builds the product as text instead of a number, e.g. col 1 and row 2 of order 1 give
        /// "x*y".
        /// </summary>
        public string SeqM(int numPoints, int order, int col, int row, double x, double y)
        {
            string valSerCol = serie[col];
            string valSerRow = serie[row];
            return valSerCol + "*" + valSerRow;

        }
        /// <summary>
        /// Weights term col by the sample value z, giving one entry of the right-hand side vector;
        /// row is ignored.
        /// </summary>
        public double Seq(int numPoints, int order, int col, int row, double x, double y, double z)
        {

            string valSerCol = serie[col];

            return Oper(valSerCol, x, y) * z;
        }

        /// <summary>
        /// val1 is the scaled x and val2 the scaled y; "0" and any unlisted name fall to the
        /// default 1, so "0" acts as the constant term.
        /// </summary>
        public double Oper(string type, double val1, double val2)
        {

            switch (type)
            {
                case "x":
                    return val1;
                case "y":
                    return val2;
                case "xy":
                    return val1 * val2;
                case "x2":
                    return val1 * val1;
                case "y2":
                    return val2 * val2;
                case "x2y":
                    return val1 * val1 * val2;
                case "xy2":
                    return val2 * val2 * val1;
                case "x3":
                    return val1 * val1 * val1;
                case "y3":
                    return val2 * val2 * val2;
                default:
                    return 1;
            }

        }

        /// <summary>
        /// Returns 3, 6 or 10 terms for orders 1, 2 and 3; any other order gets the linear list.
        /// </summary>
        public string[] SerieCoef(int order)
        {
            if (order == 1)
            {
                return new string[] { "0", "x", "y" };
            }
            else if (order == 2)
            {
                return new string[] { "0", "x", "y", "x2", "xy", "y2" };
            }
            else if (order == 3)
            {
                return new string[] { "0", "x", "y", "x2", "xy", "y2", "x3", "x2y", "xy2", "y3" };
            }

            else
                return new string[] { "0", "x", "y" };

        }
        /// <summary>
        /// Metodo para generar el sistema de ecuaciones para la interpolacion
        /// </summary>
        /// <param name="order">Orden del polinomio de regresion</param>
        /// <param name="num"> numero de puntos</param>
        /// <param name="data"> Datos</param>
        public void GenerateMatrix(int order, int num, double[,] data)
        {

            // The number of terms fixes the size of the square system and of the coefficient
            // vector.
            int numCoef = SerieCoef(order).Length;

            Matriz mat = new Matriz(numCoef);
            Matriz mat2 = new Matriz(numCoef, 1);

            // Width and height of the extent; points inside it scale to 0..1, and a zero width or
            // height makes the scaled values infinite or NaN.
            double dex = (extent[2] - extent[0]);
            double dey = (extent[3] - extent[1]);

            for (int i = 0; i < num; i++)
            {
                // Example: extent x from 100 to 300 and a point at x 150 gives (150 - 100) / 200 =
                // 0.25.
                double x = (data[i, 0] - extent[0]) / dex;
                double y = (data[i, 1] - extent[1]) / dey;
                double z = data[i, 2];
                for (int j = 0; j < numCoef; j++)
                {
                    for (int k = 0; k < numCoef; k++)
                    {
                        // Matriz is indexed from 1, hence the +1 on both indices.
                        mat[j + 1, k + 1] = mat[j + 1, k + 1] + Seq(num, order, k, j, x, y);
                    }
                    mat2[j + 1, 1] = mat2[j + 1, 1] + Seq(num, order, j, 0, x, y, z);
                }
            }

            // The normal matrix can only be of full rank with at least numCoef points not all
            // lying on a curve of this order.
            Matriz inv = mat.Inverse();
            // Overwrites the shared coefficients that Interpolate reads.
            result = inv * mat2;

        }
        /// <summary>
        /// Metodo para generar el sistema de ecuaciones para la interpolacion
        /// </summary>
        /// <param name="order"> Orden del polinomio de regresion</param>
        /// <param name="num">numero de puntos</param>
        /// <param name="data">data datos de coordenadadas x,y,z</param>
        public void GenerateMatrix(int order, int num, List<Kpoint> data)
        {

            // Same fit as the array version, reading X, Y and W from each Kpoint.
            int numCoef = SerieCoef(order).Length;

            Matriz mat = new Matriz(numCoef);
            Matriz mat2 = new Matriz(numCoef, 1);

            double dex = (extent[2] - extent[0]);
            double dey = (extent[3] - extent[1]);

            // generar la matriz y matriz de vectores
            for (int i = 0; i < num; i++)
            {
                double x = (data[i].X - extent[0]) / dex;
                double y = (data[i].Y - extent[1]) / dey;
                double z = data[i].W;
                for (int j = 0; j < numCoef; j++)
                {
                    for (int k = 0; k < numCoef; k++)
                    {
                        mat[j + 1, k + 1] = mat[j + 1, k + 1] + Seq(num, order, k, j, x, y);
                    }
                    mat2[j + 1, 1] = mat2[j + 1, 1] + Seq(num, order, j, 0, x, y, z);
                }
            }

            Matriz inv = mat.Inverse();
            result = inv * mat2;

        }
        /// <summary>
        /// Metodo para generar el sistema de ecuaciones para la interpolacion
        /// </summary>
        /// <param name="order">Orden del polinomio de regresion</param>
        /// <param name="num"> numero de puntos</param>
        /// <param name="data"> Datos</param>
        public Matriz GenerateMatrixCross(int order, int num, double[,] data)
        {

            // Same computation as GenerateMatrix, but the coefficients are returned and the shared
            // result field is left untouched.
            int numCoef = SerieCoef(order).Length;

            Matriz mat = new Matriz(numCoef);
            Matriz mat2 = new Matriz(numCoef, 1);

            double dex = (extent[2] - extent[0]);
            double dey = (extent[3] - extent[1]);

            for (int i = 0; i < num; i++)
            {
                double x = (data[i, 0] - extent[0]) / dex;
                double y = (data[i, 1] - extent[1]) / dey;
                double z = data[i, 2];
                for (int j = 0; j < numCoef; j++)
                {
                    for (int k = 0; k < numCoef; k++)
                    {
                        mat[j + 1, k + 1] = mat[j + 1, k + 1] + Seq(num, order, k, j, x, y);
                    }
                    mat2[j + 1, 1] = mat2[j + 1, 1] + Seq(num, order, j, 0, x, y, z);
                }
            }

            Matriz inv = mat.Inverse();
            // This local result hides the field of the same name.
            Matriz result = inv * mat2;
            return result;
        }

        /// <summary>
        /// Metodo para generar el sistema de ecuaciones para la interpolacion
        /// </summary>
        /// <param name="order">Orden del polinomio de regresion</param>
        /// <param name="num"> numero de puntos</param>
        /// <param name="data"> Datos</param>
        public Matriz GenerateMatrixCross(int order, int num, List<Kpoint> data)
        {

            // List form used by CrossValidation on each leave-one-out subset.
            int numCoef = SerieCoef(order).Length;

            Matriz mat = new Matriz(numCoef);
            Matriz mat2 = new Matriz(numCoef, 1);

            double dex = (extent[2] - extent[0]);
            double dey = (extent[3] - extent[1]);

            for (int i = 0; i < num; i++)
            {
                double x = (data[i].X - extent[0]) / dex;
                double y = (data[i].Y - extent[1]) / dey;
                double z = data[i].W;
                for (int j = 0; j < numCoef; j++)
                {
                    for (int k = 0; k < numCoef; k++)
                    {
                        mat[j + 1, k + 1] = mat[j + 1, k + 1] + Seq(num, order, k, j, x, y);
                    }
                    mat2[j + 1, 1] = mat2[j + 1, 1] + Seq(num, order, j, 0, x, y, z);

                }
            }

            Matriz inv = mat.Inverse();
            Matriz result = inv * mat2;
            return result;
        }

        /// <summary>
        /// Sobre escritura e la interpolacion del metodo
        /// </summary>
        /// <param name="x">coordenda x</param>
        /// <param name="y">coordenda y</param>
        public override double[] Interpolate(double x, double y, bool include)
        {
            // Order 0 skips serie and result entirely.
            if (order == 0)
            {
                double[] val0 = new double[1];
                val0[0] = meanValue;
                return val0;
            }

            double[] val = new double[1];
        
            double res = 0;
            int j = 0;
            // The point must be scaled with the same extent as the fit, since the coefficients
            // belong to unit-square coordinates.
            double dex = (extent[2] - extent[0]);
            double dey = (extent[3] - extent[1]);
            foreach (string val1 in serie)
            {
                // Example, order 1 with coefficients (2, 3, 4) at scaled (0.5, 0.25): 2*1 + 3*0.5
                // + 4*0.25 = 4.5.
                double valB = Oper(val1, (x - extent[0]) / dex, (y - extent[1]) / dey);
                double res0 = result[j + 1, 1].Realnumber;

                res += res0 * valB;

                j++;

            }
            val[0] = res;
            return val;
        }

        /// <summary>
        /// Trend Cross Validate.
        /// </summary>
        /// <returns>
        /// Standard Deviace en [0] and Error in [1]
        /// </returns>
        public override double[] CrossValidation()
        {
            // Slot 0 receives the root mean square residual and slot 1 the mean residual.
            double[] val = new double[2];

            List<Kpoint> points = new List<Kpoint>();
            double sse = 0.0;
            double rmse = 0.0;

            double mean = 0.0;

            for (int k = 0; k < NumPoints; k++)
            {

                // Builds a fresh subset each pass holding every point except point k.
                points = new List<Kpoint>();
                for (int l = 0; l < NumPoints; l++)
                {
                    if (l != k)
                    {
                        points.Add(Kpoints[l]);

                    }
                }
                // Assigns the subset fit to the field so the following Interpolate call uses
                // coefficients that did not see point k.
                result = GenerateMatrixCross(order, npoints - 1, points);
                Kpoint p = Kpoints[k];
                double[] zval = Interpolate(p.X, p.Y, false);
                // Stores the prediction and the residual (observed W minus prediction) back on the
                // shared Kpoint.
                p.Zinte = zval[0];
                p.SdtError = p.W - p.Zinte;
                mean = mean + p.SdtError;
                sse = sse + p.Zinte * p.Zinte;
                rmse = rmse + (p.SdtError * p.SdtError);
            }

            // Example: residuals 1, -1 and 2 give sqrt(6 / 3) ≈ 1.414 here and 2 / 3 as the mean.
            val[0] = Math.Sqrt(rmse / npoints);
            val[1] = mean / npoints;
            // Refits on all points, because the loop left result holding the fit without the last
            // point.
            GenerateMatrix(order, npoints, Kpoints);
            return val;
        }

    }
}
