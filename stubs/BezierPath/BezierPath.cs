// Stand-in for the Bezier path utility (outside code): a smooth cubic path through given points, sampled into a point list.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A chain of cubic Bezier segments, one per pair of consecutive points. Interpolate sets the
/// control points so the path passes through every point with a tangent shared by the segments
/// on each side; GetDrawingPoints0 samples the chain at a fixed number of steps per segment.
/// </summary>
public class BezierPath
{
    private const int SEGMENTS_PER_CURVE = 10;

    /// <summary>
    /// Four entries per segment (start, two handles, end), so segment i starts at index 4 * i.
    /// </summary>
    private List<Vector3> _controlPoints = new List<Vector3>();
    private int _curveCount;

    /// <summary>
    /// The tangent at a point is half the vector from its previous to its next point (one-sided at
    /// the ends), and each handle sits that tangent times scale away from its point. A scale of 0
    /// gives straight lines; about 0.33 gives a Catmull-Rom-like curve.
    /// </summary>
    public void Interpolate(List<Vector3> segmentPoints, float scale)
    {
        _controlPoints.Clear();
        _curveCount = 0;

        if (segmentPoints == null || segmentPoints.Count == 0)
        {
            return;
        }

        if (segmentPoints.Count == 1)
        {
            // A single point is a degenerate segment that stays in place.
            Vector3 only = segmentPoints[0];
            _controlPoints.Add(only);
            _controlPoints.Add(only);
            _controlPoints.Add(only);
            _controlPoints.Add(only);
            _curveCount = 1;
            return;
        }

        int last = segmentPoints.Count - 1;
        Vector3[] tangents = new Vector3[segmentPoints.Count];
        tangents[0] = segmentPoints[1] - segmentPoints[0];
        tangents[last] = segmentPoints[last] - segmentPoints[last - 1];
        for (int i = 1; i < last; i++)
        {
            tangents[i] = (segmentPoints[i + 1] - segmentPoints[i - 1]) * 0.5f;
        }

        for (int i = 0; i < last; i++)
        {
            Vector3 start = segmentPoints[i];
            Vector3 end = segmentPoints[i + 1];
            _controlPoints.Add(start);
            _controlPoints.Add(start + tangents[i] * scale);
            _controlPoints.Add(end - tangents[i + 1] * scale);
            _controlPoints.Add(end);
        }
        _curveCount = last;
    }

    /// <summary>
    /// Every segment contributes its start and the points between; the very last point of the path
    /// closes the list, so it runs from the first given point to the last one.
    /// </summary>
    public List<Vector3> GetDrawingPoints0()
    {
        List<Vector3> drawingPoints = new List<Vector3>();
        for (int curve = 0; curve < _curveCount; curve++)
        {
            int index = curve * 4;
            for (int step = 0; step < SEGMENTS_PER_CURVE; step++)
            {
                float t = step / (float)SEGMENTS_PER_CURVE;
                drawingPoints.Add(CalculateBezierPoint(t,
                    _controlPoints[index], _controlPoints[index + 1], _controlPoints[index + 2], _controlPoints[index + 3]));
            }
        }

        if (_curveCount > 0)
        {
            drawingPoints.Add(_controlPoints[_controlPoints.Count - 1]);
        }
        return drawingPoints;
    }

    private static Vector3 CalculateBezierPoint(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
    {
        float u = 1f - t;
        return (u * u * u) * p0 + (3f * u * u * t) * p1 + (3f * u * t * t) * p2 + (t * t * t) * p3;
    }
}
