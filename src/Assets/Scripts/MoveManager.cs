using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Editor drawing of the move nodes' paths (from OnDrawGizmos, in the current Gizmos colour).
/// </summary>
public static class MoveManager
{
	//! Points sampled along each curve segment between two points.
	private const int CURVE_STEPS_PER_SEGMENT = 16;

	/// <summary>
	/// Draws straight lines from each point to the next.
	/// </summary>
	public static void DrawStraight(Vector3[] pts)
	{
		for (int i = 0; i < pts.Length - 1; i++)
		{
			Gizmos.DrawLine(pts[i], pts[i + 1]);
		}
	}

	/// <summary>
	/// Draws a smooth curve (Catmull-Rom) through the points.
	/// </summary>
	public static void DrawCurved(Vector3[] pts)
	{
		List<Vector3> curve = CurvePoints(pts);
		for (int i = 0; i < curve.Count - 1; i++)
		{
			Gizmos.DrawLine(curve[i], curve[i + 1]);
		}
	}

	/// <summary>
	/// The smooth curve (Catmull-Rom) through the points, sampled: the first point, then each segment's steps.
	/// </summary>
	public static List<Vector3> CurvePoints(Vector3[] pts)
	{
		List<Vector3> curve = new List<Vector3>();
		curve.Add(pts[0]);
		for (int segment = 0; segment < pts.Length - 1; segment++)
		{
			Vector3 p0 = pts[System.Math.Max(segment - 1, 0)];
			Vector3 p1 = pts[segment];
			Vector3 p2 = pts[segment + 1];
			Vector3 p3 = pts[System.Math.Min(segment + 2, pts.Length - 1)];

			for (int step = 1; step <= CURVE_STEPS_PER_SEGMENT; step++)
			{
				curve.Add(CatmullRom(p0, p1, p2, p3, (float)step / CURVE_STEPS_PER_SEGMENT));
			}
		}
		return curve;
	}

	private static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
	{
		float t2 = t * t;
		float t3 = t2 * t;
		return (p1 * 2.0f
				+ (p2 - p0) * t
				+ (p0 * 2.0f - p1 * 5.0f + p2 * 4.0f - p3) * t2
				+ (p1 * 3.0f - p0 - p2 * 3.0f + p3) * t3) * 0.5f;
	}
}
