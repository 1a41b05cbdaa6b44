/*
 * Warps a four-cornered region of a texture into an upright rectangular texture. QuadToRect sizes
 * the output from the quad's side lengths and then calls TransformQuad. TransformQuad builds a
 * projective matrix with Quad.MapQuadToQuad and applies it to every output pixel to get a source
 * position, then samples the source texture there. Corner order matters: source point 0 lands at
 * the output's top-left, 1 at top-right, 2 at bottom-right and 3 at bottom-left. Points must
 * follow that winding or the result comes out flipped or twisted.
 */
using System.Collections.Generic;
using UnityEngine;
using Object = System.Object;

namespace GARRETRA.ColoringAR
{
    public class QuadrilateralTransformation : MonoBehaviour
    {
        private void CalculateDestinationSize(List<Vector2> sourceQuadrilateral, out int newWidth, out int newHeight)
        {
            // Width is the longer of edges 0–1 and 2–3, and height the longer of 1–2 and 3–0,
            // truncated to int; for example, edges of 200.7 and 198 give a width of 200. At least
            // four points are required.
            newWidth = (int)Mathf.Max(Vector2.Distance(sourceQuadrilateral[0], sourceQuadrilateral[1]),
                Vector2.Distance(sourceQuadrilateral[2], sourceQuadrilateral[3]));
            newHeight = (int)Mathf.Max(Vector2.Distance(sourceQuadrilateral[1], sourceQuadrilateral[2]),
                Vector2.Distance(sourceQuadrilateral[3], sourceQuadrilateral[0]));
        }

        public Texture2D QuadToRect(Texture2D sourceTex, List<Vector2> sourcePoints)
        {
            int width, height;
            CalculateDestinationSize(sourcePoints, out width, out height);
            return TransformQuad(sourceTex, sourcePoints, width, height);
        }

        public Texture2D TransformQuad(Texture2D sourceTex, List<Vector2> sourcePoints, int targetWidth, int targetHeight)
        {
            int width = sourceTex.width, height = sourceTex.height;
            List<Vector2> surroundingPoints = sourcePoints;
            List<Vector2> targetPoints = new List<Vector2>();
            // Output corners are listed in the same order as the source points; the first two use
            // y = targetHeight - 1, so they form the top row, because Unity texture rows count up
            // from the bottom.
            targetPoints.Add(new Vector2(0, targetHeight - 1));
            targetPoints.Add(new Vector2(targetWidth - 1, targetHeight - 1));
            targetPoints.Add(new Vector2(targetWidth - 1, 0));
            targetPoints.Add(new Vector2(0, 0));
            double[,] matrix = Quad.MapQuadToQuad(targetPoints, surroundingPoints);
            Texture2D result = new Texture2D(targetWidth, targetHeight, TextureFormat.RGBA32, false);
            for (int ii = 0; ii < targetHeight; ii++)
                for (int jj = 0; jj < targetWidth; jj++)
                {
                    // Homogeneous division: the third matrix row gives the projective weight, so
                    // straight lines in the output stay straight in the source even under
                    // perspective.
                    var denominator = matrix[2, 0] * jj + matrix[2, 1] * ii + matrix[2, 2];
                    var newX = (float)((matrix[0, 0] * jj + matrix[0, 1] * ii + matrix[0, 2]) / denominator);
                    var newY = (float)((matrix[1, 0] * jj + matrix[1, 1] * ii + matrix[1, 2]) / denominator);
                    // Output pixels whose source position falls outside the source texture are
                    // skipped and keep the new texture's initial contents.
                    if (newX >= 0 && newY >= 0 && newX < width && newY < height)
                    {
                        // GetPixelBilinear expects normalized coordinates, so pixel positions are
                        // divided by the source size; for example, x = 320 in a 640-wide texture
                        // samples at 0.5.
                        result.SetPixel(jj, ii, sourceTex.GetPixelBilinear(newX / width, newY / height));
                    }

                }
            // SetPixel only changes the CPU copy; without Apply the texture would render without
            // the warped pixels.
            result.Apply();
            return result;
        }
    }
}
