/*
 * Each frame rebuilds a LineRenderer path as a chain of quadratic Bezier curves, one per
 * consecutive pair of _points, each bent toward the matching _controlPoints entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class HoseRenderer : MonoBehaviour
{
    private LineRenderer _lineRenderer;
    [SerializeField] private GameObject[] _points;
    [SerializeField] private GameObject[] _controlPoints;
    private List<Vector3> positions = new List<Vector3>();

    // Start is called before the first frame update
    void Start()
    {
        _lineRenderer = GetComponent<LineRenderer>();
    }

    // Update is called once per frame
    private void Update()
    {
        SetLinePositions();
    }

    private void SetLinePositions()
    {
        positions.Clear();
        // n points give n - 1 curves and need at least n - 1 control points; fewer than two points
        // leave the line empty.
        for (int i = 0; i < _points.Length - 1; i++)
        {
            // Each call returns 11 points and shared ends appear twice, so 3 points yield 22
            // positions.
            foreach (var pos in BezierCurve.GenerateCurve(_points[i].transform.position,
                         _controlPoints[i].transform.position, _points[i + 1].transform.position, 10))
            {
                positions.Add(pos);
            }
        }

        _lineRenderer.positionCount = positions.Count;
        _lineRenderer.SetPositions(positions.ToArray());
    }
}
