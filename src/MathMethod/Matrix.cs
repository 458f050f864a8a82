/*
 * Solves a·x = b by Gaussian elimination with partial pivoting on an augmented copy, so a and b
 * are left unchanged, then back-substitutes. A zero pivot makes it return false with results null
 * instead of dividing by zero.
 */
using System;

namespace SelreFen.Formulae.MathMethod
{
    /// <summary>
    /// 矩阵运算
    /// </summary>
    public static class Matrix
    {
        /// <summary>
        /// 高斯消元法（列主元）求解 a·x = b
        /// </summary>
        /// <param name="a">系数矩阵 rows×cols</param>
        /// <param name="b">常数列 rows×1</param>
        /// <param name="rows">方程个数</param>
        /// <param name="cols">未知数个数</param>
        /// <param name="results">解 x；矩阵奇异时为 null</param>
        /// <returns>是否求解成功</returns>
        public static bool GaussEliminationMethod(double[,] a, double[,] b, int rows, int cols, out double[] results)
        {
            results = null;
            // Column cols holds b, so row swaps and eliminations carry the right-hand side along
            // with its row.
            var m = new double[rows, cols + 1];
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                    m[i, j] = a[i, j];
                m[i, cols] = b[i, 0];
            }
            for (int k = 0; k < cols; k++)
            {
                int pivot = k;
                for (int i = k + 1; i < rows; i++)
                    if (Math.Abs(m[i, k]) > Math.Abs(m[pivot, k]))
                        pivot = i;
                // Only an exact zero is rejected, which means no nonzero entry at or below row k;
                // with more unknowns than rows, k reaches rows and the first test fails as well.
                if (pivot >= rows || m[pivot, k] == 0.0)
                    return false;
                for (int j = k; j <= cols; j++)
                {
                    double t = m[k, j]; m[k, j] = m[pivot, j]; m[pivot, j] = t;
                }
                for (int i = k + 1; i < rows; i++)
                {
                    double f = m[i, k] / m[k, k];
                    for (int j = k; j <= cols; j++)
                        m[i, j] -= f * m[k, j];
                }
            }
            var x = new double[cols];
            // Back substitution runs upward from the last unknown over the first cols rows; any
            // further rows are ignored.
            for (int k = cols - 1; k >= 0; k--)
            {
                double s = m[k, cols];
                for (int j = k + 1; j < cols; j++)
                    s -= m[k, j] * x[j];
                x[k] = s / m[k, k];
            }
            results = x;
            return true;
        }
    }
}
