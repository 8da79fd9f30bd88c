/*
 * Keeps a dense matrix in a two-dimensional array whose size is fixed at construction. Add,
 * Multiply and Transpose each build and return a new matrix and leave their operands unchanged;
 * the + and * operators simply call Add and Multiply. Shapes are checked before any arithmetic,
 * and a mismatch throws ArgumentException.
 */
using System;
using System.Collections.Generic;

namespace Ixmebex.DotNetMatrix
{
    /// <summary>
    /// A dense real matrix with the operations the INS utilities use: element access, sum,
    /// product, transpose and a scaled identity.
    /// </summary>
    public class GeneralMatrix : IDisposable
    {
        private readonly double[,] m_a;

        public int RowDimension { get; }
        public int ColumnDimension { get; }

        public GeneralMatrix(int m, int n) : this(m, n, 0.0)
        {
        }

        public GeneralMatrix(int m, int n, double s)
        {
            RowDimension = m;
            ColumnDimension = n;
            m_a = new double[m, n];
            // Fills every cell with s; the two-argument constructor passes 0.0, so a new matrix
            // starts as all zeros.
            for (int i = 0; i < m; i++)
                for (int j = 0; j < n; j++)
                    m_a[i, j] = s;
        }

        /// <summary>
        /// Builds an m-row matrix from values packed by columns, so three values with m = 3 give a
        /// column vector.
        /// </summary>
        public GeneralMatrix(IList<double> vals, int m)
        {
            RowDimension = m;
            // Guarding m = 0 avoids a division by zero; six values with m = 3 give 2 columns.
            ColumnDimension = m != 0 ? vals.Count / m : 0;
            // Catches a count that isn't a multiple of m: seven values with m = 3 give 2 columns,
            // 3 × 2 = 6 ≠ 7, so it throws.
            if (m * ColumnDimension != vals.Count)
                throw new ArgumentException("Array length must be a multiple of m.");
            m_a = new double[m, ColumnDimension];
            // Reads by columns, index i + j·m: with six values and m = 3, element (1,1) comes from
            // vals[4].
            for (int i = 0; i < m; i++)
                for (int j = 0; j < ColumnDimension; j++)
                    m_a[i, j] = vals[i + j * m];
        }

        /// <summary>
        /// An m by n matrix with s on the diagonal and zero elsewhere.
        /// </summary>
        public static GeneralMatrix Identity(int m, int n, double s = 1.0)
        {
            var x = new GeneralMatrix(m, n);
            // Only the first min(m, n) diagonal cells get s, so a 2 × 3 identity sets (0,0) and
            // (1,1) and leaves the third column zero.
            for (int i = 0; i < Math.Min(m, n); i++)
                x.m_a[i, i] = s;
            return x;
        }

        public double GetElement(int i, int j)
        {
            return m_a[i, j];
        }

        public void SetElement(int i, int j, double s)
        {
            m_a[i, j] = s;
        }

        public GeneralMatrix Transpose()
        {
            // The result has the swapped shape, so a 2 × 3 matrix gives a 3 × 2 one.
            var x = new GeneralMatrix(ColumnDimension, RowDimension);
            for (int i = 0; i < RowDimension; i++)
                for (int j = 0; j < ColumnDimension; j++)
                    x.m_a[j, i] = m_a[i, j];
            return x;
        }

        public GeneralMatrix Add(GeneralMatrix b)
        {
            if (b.RowDimension != RowDimension || b.ColumnDimension != ColumnDimension)
                throw new ArgumentException("GeneralMatrix dimensions must agree.");
            var x = new GeneralMatrix(RowDimension, ColumnDimension);
            for (int i = 0; i < RowDimension; i++)
                for (int j = 0; j < ColumnDimension; j++)
                    x.m_a[i, j] = m_a[i, j] + b.m_a[i, j];
            return x;
        }

        public GeneralMatrix Multiply(GeneralMatrix b)
        {
            // The inner sizes must match; a 2 × 3 matrix times a 3 × 4 one gives 2 × 4, with each
            // cell the sum of three products.
            if (b.RowDimension != ColumnDimension)
                throw new ArgumentException("GeneralMatrix inner dimensions must agree.");
            var x = new GeneralMatrix(RowDimension, b.ColumnDimension);
            for (int i = 0; i < RowDimension; i++)
                for (int j = 0; j < b.ColumnDimension; j++)
                {
                    double s = 0;
                    for (int k = 0; k < ColumnDimension; k++)
                        s += m_a[i, k] * b.m_a[k, j];
                    x.m_a[i, j] = s;
                }
            return x;
        }

        public static GeneralMatrix operator +(GeneralMatrix a, GeneralMatrix b)
        {
            return a.Add(b);
        }

        public static GeneralMatrix operator *(GeneralMatrix a, GeneralMatrix b)
        {
            return a.Multiply(b);
        }

        public void Dispose()
        {
        }
    }
}
