/*
 * Samples points along a quadratic or cubic Bezier curve into the vertexs list at construction.
 */
using UnityEngine;
using System.Collections.Generic;

public class MyBezier
{
	public List<Vector3> vertexs;

	public MyBezier (Vector3 p0, Vector3 p1, Vector3 p2, float vertexCount)
	{
		vertexs = new List<Vector3> ();

		//add vertex
		float step = 1f / vertexCount;
		// Points are taken at t = i / vertexCount while i < vertexCount, so the end point at t = 1
		// is left out: a count of 4 gives t = 0, 0.25, 0.5, 0.75, and a count of 0 or less leaves
		// the list empty.
		for (int i = 0; i < vertexCount; i++) {
			vertexs.Add (GetPoint (p0, p1, p2, i * step));
		}
	}

	public MyBezier (Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float vertexCount)
	{
		vertexs = new List<Vector3> ();

		//add vertex
		float step = 1f / vertexCount;
		for (int i = 0; i < vertexCount; i++) {
			vertexs.Add (GetPoint (p0, p1, p2, p3, i * step));
		}
	}

	Vector3 GetPoint (Vector3 p0, Vector3 p1, Vector3 p2, float t)
	{
		float oneSubT = 1 - t;
		// Bernstein form (1-t)^2 p0 + 2t(1-t) p1 + t^2 p2; at t = 0.5 this gives 0.25 p0 + 0.5 p1
		// + 0.25 p2.
		Vector3 point = p0 * Mathf.Pow (oneSubT, 2) + 2 * p1 * t * (oneSubT) + p2 * Mathf.Pow (t, 2);
		return point;
	}

	Vector3 GetPoint (Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
	{
		float oneSubT = 1 - t;
		Vector3 point = p0 * Mathf.Pow (oneSubT, 3) + 3 * p1 * t * Mathf.Pow (oneSubT, 2) + 3 * p2 * Mathf.Pow (t, 2) * oneSubT + p3 * Mathf.Pow (t, 3);
		return point;
	}
}
