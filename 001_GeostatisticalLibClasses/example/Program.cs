/*
 * Builds a twelve-sample table and runs the library on it in this order: data extent, experimental
 * semivariogram, spherical model fit, simple and universal kriging at the centre point, a
 * first-order trend surface, then leave-one-out cross-validation. The fitted model is handed to
 * the SimpleKriging object and to the new UniversalKriging object before either one interpolates,
 * so all three estimators share one table and one model.
 */
using System;
using System.Collections;
using System.Drawing;
using GeostatisticalLib.Classes;

/// <summary>
/// Short tour of the library on a dozen made-up head samples (m) over a 100 x 100 m area.
/// </summary>
static class Program
{
    static void Main()
    {
        // Each row is x, y, head; every coordinate lies between 4 and 97, inside the 100 x 100 m
        // area.
        double[,] samples =
        {
            { 5, 8, 52.1 }, { 32, 4, 54.0 }, { 61, 12, 56.3 }, { 94, 6, 58.9 },
            { 12, 41, 50.2 }, { 40, 37, 52.8 }, { 70, 45, 54.1 }, { 97, 38, 57.0 },
            { 8, 83, 47.9 }, { 35, 72, 50.6 }, { 66, 90, 51.4 }, { 91, 77, 54.8 }
        };
        var data = new KrigingData();
        data.Columns.Add("Head", typeof(double));
        for (var i = 0; i < samples.GetLength(0); i++)
            data.Rows.Add(new PointF((float)samples[i, 0], (float)samples[i, 1]), samples[i, 2]);

        var sk = new SimpleKriging(data, 1);
        // The format string prints extent[0]..extent[2] as the x span and extent[1]..extent[3] as
        // the y span, and extentZ[0]..extentZ[1] as the value span.
        Console.WriteLine("{0} samples, extent x {1}..{2}, y {3}..{4}, values {5}..{6}", sk.npoints,
            sk.extent[0], sk.extent[2], sk.extent[1], sk.extent[3], sk.extentZ[0], sk.extentZ[1]);

        // Bins are [0, 15), [15, 30) … [105, 120). The widest pair, (94, 6) to (8, 83), is about
        // 115.4 m apart, so every one of the 66 pairs falls in a bin.
        const double lag = 15; const int nlag = 8;
        ArrayList gdist, gsemi;
        sk.CalculateLags(lag, nlag, out gdist, out gsemi);
        Console.WriteLine("Experimental semivariogram (lag {0}, {1} lags): mean distance, semivariance", lag, nlag);
        for (var i = 0; i < gdist.Count; i++)
            Console.WriteLine("  {0,8:F2} {1,8:F3}", gdist[i], gsemi[i]);

        // The fit gets the same lag size and count as the printed semivariogram, so it sees the
        // same bins.
        var model = new FitModel(new SpatialContinuity(sk, nlag, lag), Model.Spherical).BestParameterModel();
        Console.WriteLine("Spherical model: C0 = {0}, C1 = {1:F3}, Range = {2}", model.C0, model.C1, model.Range);
        // The model is set on sk here, before sk.Interpolate runs.
        sk.SetKrigingModel(model);
        var uk = new UniversalKriging(data, 1, model);

        double x = 50, y = 50;
        // The print below reads element 0 as the estimate and element 1 as its standard error.
        var s = sk.Interpolate(x, y, true);
        var u = uk.Interpolate(x, y, true);
        Console.WriteLine("At ({0}, {1}): simple kriging {2:F3} (std error {3:F3}), universal kriging {4:F3} (std error {5:F3})",
            x, y, s[0], s[1], u[0], u[1]);
        var trend = new Trend(data, 1, 1);
        Console.WriteLine("Trend surface of order 1: {0:F3}", trend.Interpolate(x, y, true)[0]);

        Console.WriteLine("Leave-one-out cross-validation (RMSE, mean error, RMS std error, mean std'ized error, RMS std'ized error):");
        Console.WriteLine("  simple kriging    {0}", Figures(sk.CrossValidation()));
        Console.WriteLine("  universal kriging {0}", Figures(uk.CrossValidation()));
        // Only two figures are labelled for the trend, against five for the kriging rows.
        Console.WriteLine("  trend (RMSE, mean error) {0}", Figures(trend.CrossValidation()));
    }

    static string Figures(double[] v)
    {
        // Turns a null result into "none"; otherwise it formats each value with three decimals,
        // separated by two spaces.
        return v == null ? "none" : string.Join("  ", Array.ConvertAll(v, d => d.ToString("F3")));
    }
}
