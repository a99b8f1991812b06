using System.Collections.Generic;
using UnityEngine;

public class BezierCurve : MonoBehaviour
{
    /// <summary>
    /// Quadratic Bezier from p1 to p3 pulled toward p2; returns segments + 1 points with both ends
    /// included.
    /// </summary>
    public static List<Vector3> GenerateCurve(Vector3 p1, Vector3 p2, Vector3 p3, float segments)
    {
        List<Vector3> curvePoints = new List<Vector3>();
        
        for (int i = 0; i <= segments; i++)
        {
            Vector3 pa = Vector3.Lerp(p1, p2, (i / segments));
            Vector3 pb = Vector3.Lerp(p2, p3, (i / segments));
            Vector3 pc = Vector3.Lerp(pa, pb, (i / segments));
        
            curvePoints.Add(pc);
        }
        
        return curvePoints;
    }
}
