// Stand-in for the PolyMesh editor tool and its Triangulate helper: the mesh is its outline of key
// points, with no curves and no mesh built.
using System.Collections.Generic;
using UnityEngine;

public class PolyMesh : MonoBehaviour
{
	public List<Vector3> keyPoints = new List<Vector3>();

	public Vector3[] GetEdgePoints()
	{
		return keyPoints.ToArray();
	}
}

public static class Triangulate
{
	/// <summary>
	/// Signed area of the outline: positive when it winds counter-clockwise.
	/// </summary>
	public static float Area(Vector3[] points)
	{
		float area = 0;
		for(int i = 0, j = points.Length - 1; i < points.Length; j = i++)
		{
			area += points[j].x * points[i].y - points[i].x * points[j].y;
		}
		return area / 2;
	}
}
