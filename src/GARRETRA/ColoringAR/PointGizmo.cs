/*
 * Draws a sphere of radius 0.1, red by default, at the object's position as an editor gizmo.
 */
using UnityEngine;

namespace GARRETRA.ColoringAR
{
    public class PointGizmo : MonoBehaviour
    {
        public Color pointColor = Color.red;
        void OnDrawGizmos()
        {
            Gizmos.color = pointColor;
            Gizmos.DrawSphere(transform.position, 0.1f);
        }
    }
}
