/*
 * Matriz is a 1-based dense matrix backed by a 0-based double[,]. Its elements are read and
 * written through the MatrizElement value wrapper, so `m[i, j] += x` reads a copy, adds to it and
 * writes it back. Inversion goes through Statistics.Matrix, which clones the array on the way in
 * and out and runs Gauss-Jordan elimination with partial pivoting. Multiplication is a plain
 * triple loop.
 */
using System;

namespace GeostatisticalLib.Classes
{
    /// <summary>Matriz element.</summary>
    public struct MatrizElement
    {
        public double Realnumber;

        /// <summary>
        /// This operator is what lets `m[i, j] += x` compile. The getter returns a copy, the sum is
        /// built as a new element, and the setter stores it.
        /// </summary>
        public static MatrizElement operator +(MatrizElement a, double b)
        {
            return new MatrizElement { Realnumber = a.Realnumber + b };
        }
    }

    /// <summary>
    /// Dense matrix indexed from 1, zero-filled.
    /// </summary>
    public class Matriz
    {
        private readonly double[,] a;

        public Matriz(int n) : this(n, n) { }

        public Matriz(int rows, int cols)
        {
            a = new double[rows, cols];
        }

        /// <summary>
        /// Wraps the given array without copying it. Only arrays that were just created are passed
        /// here.
        /// </summary>
        private Matriz(double[,] a)
        {
            this.a = a;
        }

        public MatrizElement this[int i, int j]
        {
            // Indices are shifted down by one, so index 0, or anything past the size, throws
            // IndexOutOfRangeException.
            get { return new MatrizElement { Realnumber = a[i - 1, j - 1] }; }
            set { a[i - 1, j - 1] = value.Realnumber; }
        }

        /// <summary>Throws InvalidOperationException on a singular matrix.</summary>
        public Matriz Inverse()
        {
            // The array is cloned into the Matrix and cloned again out of it, so this Matriz is
            // never changed by inversion.
            return new Matriz(Statistics.Matrix.ToDoubleArray(Statistics.Matrix.FromDoubleArray(a).Invert()));
        }

        public static Matriz operator *(Matriz l, Matriz r)
        {
            // The result is n x p and each entry sums over l's m columns; for example, 2x3 times
            // 3x4 gives 2x4.
            int n = l.a.GetLength(0), m = l.a.GetLength(1), p = r.a.GetLength(1);
            var c = new double[n, p];
            for (var i = 0; i < n; i++)
                for (var j = 0; j < p; j++)
                    for (var k = 0; k < m; k++)
                        c[i, j] += l.a[i, k] * r.a[k, j];
            return new Matriz(c);
        }
    }
}

namespace Statistics
{
    /// <summary>
    /// Square matrix with Gauss-Jordan inversion.
    /// </summary>
    public class Matrix
    {
        private readonly double[,] a;

        private Matrix(double[,] a)
        {
            this.a = a;
        }

        public static Matrix FromDoubleArray(double[,] a)
        {
            // The array is cloned, so later changes to the caller's array do not reach the matrix.
            return new Matrix((double[,])a.Clone());
        }

        public static double[,] ToDoubleArray(Matrix m)
        {
            return (double[,])m.a.Clone();
        }

        /// <summary>
        /// Gauss-Jordan elimination with partial pivoting; throws InvalidOperationException when a pivot
        /// is below 1e-12 of the largest entry (singular matrix).
        /// </summary>
        public Matrix Invert()
        {
            var n = a.GetLength(0);
            var m = (double[,])a.Clone();
            var inv = new double[n, n];
            // scale ends as the largest absolute entry in the whole matrix, which makes the
            // singularity test relative. If that entry is 1e6, a pivot must exceed 1e-6.
            var scale = 0.0;
            for (var i = 0; i < n; i++)
            {
                inv[i, i] = 1;
                for (var j = 0; j < n; j++) scale = Math.Max(scale, Math.Abs(m[i, j]));
            }

            for (var c = 0; c < n; c++)
            {
                var p = c;
                // Partial pivoting picks the row with the largest magnitude in column c, at or
                // below row c.
                for (var r = c + 1; r < n; r++)
                    if (Math.Abs(m[r, c]) > Math.Abs(m[p, c])) p = r;
                // Written as !(x > t), the test also rejects a NaN pivot. An all-zero matrix has
                // scale 0, so 0 > 0 fails and it throws.
                if (!(Math.Abs(m[p, c]) > 1e-12 * scale)) throw new InvalidOperationException("Matrix is singular");

                for (var j = 0; j < n; j++)
                {
                    // The same row swap is applied to inv, so inv keeps recording every row
                    // operation done to m.
                    var t = m[p, j]; m[p, j] = m[c, j]; m[c, j] = t;
                    t = inv[p, j]; inv[p, j] = inv[c, j]; inv[c, j] = t;
                }

                var d = m[c, c];
                // Divides the pivot row by the pivot, so m[c, c] becomes 1.
                for (var j = 0; j < n; j++) { m[c, j] /= d; inv[c, j] /= d; }

                // Column c is cleared in every other row, above as well as below. Once all columns
                // are done, m is the identity and inv holds the inverse.
                for (var r = 0; r < n; r++)
                {
                    var f = m[r, c];
                    if (r == c || f == 0) continue;
                    for (var j = 0; j < n; j++) { m[r, j] -= f * m[c, j]; inv[r, j] -= f * inv[c, j]; }
                }
            }
            return new Matrix(inv);
        }
    }
}
