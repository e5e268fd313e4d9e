/*
 * Checks the kriging, trend and model-fitting classes on small sample tables whose answers can be
 * worked out by hand or read from a known surface. Two Table helpers build a KrigingData from x,
 * y, z triples or from a function sampled at twelve fixed positions, and each test builds its
 * interpolator from such a table. Planes and polynomials check that drift and trend terms return
 * their own surface exactly. Degenerate tables check the NaN and null results for singular systems
 * and for missing neighbours.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using GeostatisticalLib.Classes;
using Xunit;

namespace GeostatisticalLib.Tests
{
    public class GeostatTests
    {
        // The dozen sample positions of the example.
        static readonly double[,] Xy =
        {
            { 5, 8 }, { 32, 4 }, { 61, 12 }, { 94, 6 }, { 12, 41 }, { 40, 37 },
            { 70, 45 }, { 97, 38 }, { 8, 83 }, { 35, 72 }, { 66, 90 }, { 91, 77 }
        };

        /// <summary>
        /// Reads xyz as consecutive x, y, z triples, one row each, with the position first as a
        /// PointF and z second, the order CrossValidationLeavesOneOut reads back through r[0] and
        /// r[1]; a length that is not a multiple of three indexes past the array's end.
        /// </summary>
        static KrigingData Table(params double[] xyz)
        {
            var data = new KrigingData();
            data.Columns.Add("Z", typeof(double));
            for (var i = 0; i < xyz.Length; i += 3)
                data.Rows.Add(new PointF((float)xyz[i], (float)xyz[i + 1]), xyz[i + 2]);
            return data;
        }

        /// <summary>
        /// Samples f at each of the twelve Xy positions and hands the triples to the other
        /// overload, so every table built this way shares one geometry.
        /// </summary>
        static KrigingData Table(Func<double, double, double> f)
        {
            var xyz = new double[Xy.GetLength(0) * 3];
            for (var i = 0; i < Xy.GetLength(0); i++)
            {
                xyz[3 * i] = Xy[i, 0]; xyz[3 * i + 1] = Xy[i, 1]; xyz[3 * i + 2] = f(Xy[i, 0], Xy[i, 1]);
            }
            return Table(xyz);
        }

        /// <summary>
        /// A linear surface, which kriging with a linear drift and trends of order one or more must
        /// return exactly.
        /// </summary>
        static double Plane(double x, double y) { return 10 + 0.5 * x - 0.2 * y; }

        /// <summary>
        /// Zero C0 and a C1 of 1 give a variogram that rises from 0 to the sill C0 + C1 = 1 at
        /// distance 60.
        /// </summary>
        static IKrigingModel Spherical() { return new ModelSpherical { C0 = 0, C1 = 1, Range = 60 }; }

        [Fact]
        public void LoadsSamplesFromTable()
        {
            // Z is all zeros here. The Head column at index 2 holds the values, and the
            // constructor's second argument picks that column, so W comes from Head.
            var data = Table(1, 2, 0, 7, -3, 0, 4, 9, 0);
            data.Columns.Add("Head", typeof(double));
            data.Rows[0][2] = 5.0; data.Rows[1][2] = 2.5; data.Rows[2][2] = 8.0;
            var sk = new SimpleKriging(data, 2);

            Assert.Equal(3, sk.npoints);
            Assert.Equal(new[] { 1.0, 7, 4 }, sk.Kpoints.Select(p => p.X));
            Assert.Equal(new[] { 2.0, -3, 9 }, sk.Kpoints.Select(p => p.Y));
            Assert.Equal(new[] { 5.0, 2.5, 8 }, sk.Kpoints.Select(p => p.W));
            // extent is min x, min y, max x, max y: x runs from 1 to 7 and y from -3 to 9. extentZ
            // is the smallest and largest W.
            Assert.Equal(new[] { 1.0, -3, 7, 9 }, sk.extent);
            Assert.Equal(new[] { 2.5, 8 }, sk.extentZ);
        }

        [Fact]
        public void ExperimentalSemivariogram()
        {
            // Distances 3, 4, 5; semivariances 2, 8, 2.
            var sk = new SimpleKriging(Table(0, 0, 0, 3, 0, 2, 0, 4, 4), 1);
            // Pairs come in the order (0,1), (0,2), (1,2), and each semivariance is half the
            // squared difference, e.g. (0 - 4)² / 2 = 8 for the pair 4 apart.
            Assert.Equal(new[] { 3.0, 4, 5 }, sk.Distances().Cast<double>());
            Assert.Equal(new[] { 2.0, 8, 2 }, sk.SemiVariances().Cast<double>());

            ArrayList gdist, gsemi;
            sk.CalculateLags(2, 3, out gdist, out gsemi); // bins [0,2) empty, [2,4): 3, [4,6): 4 and 5
            // The empty first bin yields no entry. The last bin averages its pairs: (4 + 5) / 2 =
            // 4.5 in distance and (8 + 2) / 2 = 5 in semivariance.
            Assert.Equal(new[] { 3.0, 4.5 }, gdist.Cast<double>());
            Assert.Equal(new[] { 2.0, 5 }, gsemi.Cast<double>());
            sk.CalculateLags(2, 2, out gdist, out gsemi); // pairs at 4 or farther are dropped
            Assert.Equal(new[] { 3.0 }, gdist.Cast<double>());
        }

        [Fact]
        public void FitsModelAndDrawsIt()
        {
            var sk = new SimpleKriging(Table(0, 0, 0, 3, 0, 2, 0, 4, 4), 1);
            var model = new FitModel(new SpatialContinuity(sk, 3, 2), Model.Gaussian).BestParameterModel();
            Assert.IsType<ModelGaussian>(model);
            Assert.Equal(new[] { 0.0, 5, 2 }, new[] { model.C0, model.C1, model.Range }); // C1 = top bin mean, range = 3 * 2 / 3

            sk.SetKrigingModel(model);
            ArrayList gdist, gsemi;
            sk.CalculateModelGraphic(out gdist, out gsemi);
            // The curve has 30 points starting at distance 0, so the last lies one step short of
            // the largest pair distance, 5.
            Assert.Equal(30, gdist.Count);
            Assert.Equal(29 * 5 / 30.0, (double)gdist[29], 12); // step: largest distance / 30
            Assert.Equal(0.0, (double)gsemi[0]);
            // Index 6 times the step 5 / 30 is h = 1, and the Gaussian form C1 (1 - exp(-3 h² /
            // a²)) with a = 2 gives exp(-3 × 0.25).
            Assert.Equal(5 * (1 - Math.Exp(-3 * 0.25)), (double)gsemi[6], 12); // h = 1
        }

        [Theory]
        [InlineData(Model.Linear, 2.0)]
        [InlineData(Model.Spherical, 2.375)]
        [InlineData(Model.Exponential, 2.55373967970)]
        [InlineData(Model.Gaussian, 2.05526689452)]
        [InlineData(Model.Circular, 2.21799556209)]
        public void ModelsFollowTextbookFormulas(Model kind, double atHalfRange)
        {
            // The one-point table serves only to obtain a model of the requested kind; its fitted
            // parameters are overwritten on the next line.
            var m = new FitModel(new SpatialContinuity(new SimpleKriging(Table(0, 0, 1), 1), 1, 1), kind).BestParameterModel();
            m.C0 = 1; m.C1 = 2; m.Range = 10;
            Assert.Equal(0.0, m.GetValue(0));
            // At h = 5 with range 10, spherical gives 1 + 2 (1.5 × 0.5 - 0.5 × 0.5³) = 2.375 and
            // exponential gives 1 + 2 (1 - exp(-1.5)) ≈ 2.554. At h = 0 every model gives 0 rather
            // than C0.
            Assert.Equal(atHalfRange, m.GetValue(5), 9);
            // Exponential and Gaussian only approach C0 + C1 = 3, so only the other models are
            // checked at twice the range.
            if (kind != Model.Exponential && kind != Model.Gaussian)
                Assert.Equal(3.0, m.GetValue(20)); // sill beyond the range
        }

        [Fact]
        public void KrigingEstimatesWithStandardError()
        {
            // By hand: gamma = h / 4, matrix [[0, .5], [.5, 0]], weights .5, .5, variance .25.
            var sk = new SimpleKriging(Table(0, 0, 1, 2, 0, 3), 1, new ModelLineal { C0 = 0, C1 = 1, Range = 4 });
            // Interpolate returns the estimate and then the standard error, which is the square
            // root of the 0.25 variance worked above.
            Assert.Equal(new[] { 2.0, 0.5 }, sk.Interpolate(1, 0, true).Select(v => Math.Round(v, 12)));

            var uk = new UniversalKriging(Table(Plane), 1, Spherical());
            var u = uk.Interpolate(50, 50, true);
            Assert.Equal(Plane(50, 50), u[0], 9); // the linear drift reproduces a plane
            Assert.True(u[1] > 0);
            // SurfaceError gives, point by point, the same error as Interpolate's second value.
            Assert.Equal(new[] { u[1], uk.Interpolate(20, 60, true)[1] }, uk.SurfaceError(new[] { new PointF(50, 50), new PointF(20, 60) }.ToList()));

            // Without a model both take the linear one of range 1: gamma 1 between the two points and to (1, 0), weights 1, 1.
            Assert.Equal(new[] { 4.0, Math.Round(Math.Sqrt(2), 12) }, new SimpleKriging(Table(0, 0, 1, 2, 0, 3), 1).Interpolate(1, 0, true).Select(v => Math.Round(v, 12)));
            // The default linear model leaves the drift intact, so the plane is still returned at
            // (50, 50).
            Assert.Equal(Plane(50, 50), new UniversalKriging(Table(Plane), 1).Interpolate(50, 50, true)[0], 9);
        }

        static double Poly(int order, double x, double y)
        {
            // Degree-one terms are always present, and quadratic and cubic terms are added for
            // orders 2 and 3, so Poly(0) is the same plane as Poly(1).
            var z = 1 + 0.1 * x + 0.2 * y;
            if (order >= 2) z += 0.01 * x * x - 0.02 * x * y + 0.005 * y * y;
            if (order >= 3) z += 1e-4 * x * x * x - 2e-4 * x * x * y + 1e-4 * x * y * y + 3e-5 * y * y * y;
            return z;
        }

        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        [InlineData(2)]
        [InlineData(3)]
        public void TrendReproducesPolynomialOfItsOrder(int order)
        {
            var trend = new Trend(Table((x, y) => Poly(order, x, y)), 1, order, 7.5);
            // Order 0 does not fit the data and returns the constant passed as the fourth
            // argument, 7.5. Higher orders must return the polynomial itself at (50, 60) to six
            // decimals.
            Assert.Equal(order == 0 ? 7.5 : Poly(order, 50, 60), trend.Interpolate(50, 60, true)[0], 6);
        }

        [Fact]
        public void TrendParametersRefit()
        {
            var trend = new Trend(Table((x, y) => Poly(2, x, y)), 1, 1);
            // A first-order trend cannot follow the quadratic terms, so its estimate already
            // differs at three decimals.
            Assert.NotEqual(Poly(2, 50, 60), trend.Interpolate(50, 60, true)[0], 3);

            // After SetParameters with Index 2, the same object returns the quadratic exactly, as
            // a second-order trend does in the test above.
            trend.SetParameters(new ParameterInterpolator { Index = 2 });
            Assert.Equal(Poly(2, 50, 60), trend.Interpolate(50, 60, true)[0], 6);
        }

        [Fact]
        public void CrossValidationLeavesOneOut()
        {
            var data = Table((x, y) => Plane(x, y) + 3 * Math.Sin(x / 9) * Math.Cos(y / 13));
            var sk = new SimpleKriging(data, 1, Spherical());
            // cv holds five values: [0] is the root mean squared leave-one-out error and [1] is
            // the mean error. The loop below rebuilds both by hand.
            var cv = sk.CrossValidation();

            // Each point estimated by a kriging built without its row.
            double sq = 0, sum = 0;
            for (var i = 0; i < data.Rows.Count; i++)
            {
                // Copy keeps data whole, so each pass removes only row i instead of one more row
                // per pass.
                var rest = data.Copy();
                rest.Rows.RemoveAt(i);
                var other = new SimpleKriging(Table(rest.Rows.Cast<System.Data.DataRow>()
                    .SelectMany(r => new[] { (double)((PointF)r[0]).X, ((PointF)r[0]).Y, (double)r[1] }).ToArray()), 1, Spherical());
                var p = sk.Kpoints[i];
                var e = other.Interpolate(p.X, p.Y, true)[0] - p.W;
                // The SdtError of each sample holds its leave-one-out error, the estimate minus
                // the measured value.
                Assert.Equal(e, p.SdtError, 9);
                sq += e * e; sum += e;
            }
            Assert.Equal(5, cv.Length);
            Assert.Equal(Math.Sqrt(sq / 12), cv[0], 9);
            Assert.Equal(sum / 12, cv[1], 9);

            data = Table(Plane);
            cv = new UniversalKriging(data, 1, Spherical()).CrossValidation();
            // On a plane, universal kriging leaves no error, yet cv[2] stays positive. A
            // first-order trend returns just two values, both zero.
            Assert.Equal(0, cv[0], 8);
            Assert.True(cv[2] > 0);
            cv = new Trend(data, 1, 1).CrossValidation();
            Assert.Equal(new[] { 0.0, 0.0 }, cv.Select(v => Math.Round(v, 8)));
        }

        [Fact]
        public void SearchFindsNearestSixteen()
        {
            var rnd = new Random(7);
            // Seed 7 makes the 40 positions the same on every run. x and y take steps of 0.1 in
            // [0, 99.9], and z is the sample's index.
            var xyz = Enumerable.Range(0, 40).SelectMany(i => new[] { rnd.Next(1000) / 10.0, rnd.Next(1000) / 10.0, i }).ToArray();
            var sk = new SimpleKriging(Table(xyz), 1);
            var at = sk.Kpoints[5];
            // Queries are placed in the middle, outside the extent and exactly on sample 5, where
            // include false must drop that sample.
            foreach (var q in new[] { new[] { 50.0, 50 }, new[] { -20.0, 130 }, new[] { at.X, at.Y } })
                foreach (var include in new[] { true, false })
                {
                    // OrderBy is stable, so equal distances keep Kpoints order, and the search
                    // must list ties the same way to match.
                    var expected = sk.Kpoints.Where(p => include || p.X != q[0] || p.Y != q[1])
                        .OrderBy(p => Utils.GetDistance(q[0], q[1], p)).Take(16).ToList();
                    sk.GetSearch().ListPointAvailables(out var found, q[0], q[1], include);
                    Assert.Equal(expected, found);
                }
        }

        [Fact]
        public void SingularSystemGivesNaN()
        {
            // Two samples share the position (10, 10), so their rows of the kriging matrix are
            // identical and the system has no unique solution.
            var data = Table(10, 10, 1, 10, 10, 2, 30, 10, 3, 20, 40, 4);
            Assert.Equal(new[] { double.NaN, double.NaN }, new SimpleKriging(data, 1, Spherical()).Interpolate(20, 20, true));
            Assert.Equal(new[] { double.NaN, double.NaN }, new UniversalKriging(data, 1, Spherical()).Interpolate(20, 20, true));
        }

        [Fact]
        public void OneNeighbourGivesItsValue()
        {
            var sk = new SimpleKriging(Table(0, 0, 4, 10, 0, 6), 1, Spherical());
            // With include false, the sample at (0, 0) is left out, so the only neighbour is (10,
            // 0): its value 6 comes back and the error is NaN.
            Assert.Equal(new[] { 6, double.NaN }, sk.Interpolate(0, 0, false));
            Assert.Null(sk.CrossValidation()); // every point has a single neighbour
        }

        [Fact]
        public void NoNeighbourGivesNaN()
        {
            var sk = new SimpleKriging(Table(0, 0, 4), 1, Spherical());
            // The only sample sits on the query point and is excluded, which leaves no neighbour.
            Assert.Equal(new[] { double.NaN, double.NaN }, sk.Interpolate(0, 0, false));
        }
    }
}
