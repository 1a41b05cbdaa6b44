using System.Collections.Generic;
using UnityEngine;

namespace GARRETRA.ColoringAR
{
    /// <summary>
    /// Perspective maps between quadrilaterals as 3x3 matrices m: a point (x, y) goes to
    /// ((m[0,0] x + m[0,1] y + m[0,2]) / w, (m[1,0] x + m[1,1] y + m[1,2]) / w), where
    /// w = m[2,0] x + m[2,1] y + m[2,2].
    /// </summary>
    public static class Quad
    {
        /// <summary>
        /// The map that takes each corner of from to the corner of to at the same index; both need four
        /// points.
        /// </summary>
        public static double[,] MapQuadToQuad(List<Vector2> from, List<Vector2> to)
        {
            // The adjugate stands for the inverse: a perspective matrix means the same at any scale.
            return Multiply(SquareToQuad(to), Adjugate(SquareToQuad(from)));
        }

        /// <summary>
        /// Takes the unit square's corners (0,0), (1,0), (1,1), (0,1) to q[0], q[1], q[2], q[3].
        /// </summary>
        private static double[,] SquareToQuad(List<Vector2> q)
        {
            double x0 = q[0].x, y0 = q[0].y, x1 = q[1].x, y1 = q[1].y;
            double x2 = q[2].x, y2 = q[2].y, x3 = q[3].x, y3 = q[3].y;
            double dx1 = x1 - x2, dx2 = x3 - x2, dx3 = x0 - x1 + x2 - x3;
            double dy1 = y1 - y2, dy2 = y3 - y2, dy3 = y0 - y1 + y2 - y3;
            // A parallelogram gives g = h = 0, an affine map.
            double det = dx1 * dy2 - dx2 * dy1;
            double g = (dx3 * dy2 - dx2 * dy3) / det;
            double h = (dx1 * dy3 - dx3 * dy1) / det;
            return new double[,]
            {
                { x1 - x0 + g * x1, x3 - x0 + h * x3, x0 },
                { y1 - y0 + g * y1, y3 - y0 + h * y3, y0 },
                { g, h, 1 }
            };
        }

        private static double[,] Adjugate(double[,] m)
        {
            var a = new double[3, 3];
            for (int r = 0; r < 3; r++)
                for (int c = 0; c < 3; c++)
                {
                    // Cofactor of m[c, r], from the rows and columns after it, taken cyclically.
                    int r1 = (c + 1) % 3, r2 = (c + 2) % 3, c1 = (r + 1) % 3, c2 = (r + 2) % 3;
                    a[r, c] = m[r1, c1] * m[r2, c2] - m[r1, c2] * m[r2, c1];
                }
            return a;
        }

        private static double[,] Multiply(double[,] a, double[,] b)
        {
            var p = new double[3, 3];
            for (int r = 0; r < 3; r++)
                for (int c = 0; c < 3; c++)
                    p[r, c] = a[r, 0] * b[0, c] + a[r, 1] * b[1, c] + a[r, 2] * b[2, c];
            return p;
        }
    }
}
