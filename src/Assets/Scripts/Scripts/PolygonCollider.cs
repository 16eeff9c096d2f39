/*
 * Holds a point loop and a boarding rectangle in this transform's local space, with the
 * rectangle's y axis laid along local z. Polygons move between two transforms' local spaces by
 * going through world space, so results from another collider come back in this collider's space.
 * The points feed two operations: BuildWallCollider extrudes them into a MeshCollider wall, and
 * FindPolygonUnion traces an outline around this loop and another loop. FindPolygonUnion relies on
 * FindIntersection to find where edges cross in the XZ plane.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PolygonCollider : MonoBehaviour
{
	public void SetPoints(Vector3[] p)
	{
		points = p;
	}

	public Vector3[] GetPoints()
	{
		return points;
	}

	public Rect GetBoardingArea()
	{
		return boardingArea;
	}

	/// <summary>
	/// Returns whichever rectangle has the smaller height, and a tie keeps this collider's area;
	/// unlike the polygon variant below, the rectangle is not moved into another space.
	/// </summary>
	public Rect GetSmallestBoardingArea(Rect anotherArea)
	{
		if (boardingArea.height <= anotherArea.height)
		{
			return boardingArea;
		}
		return anotherArea;
	}

	/// <summary>
	/// Uses the same height test, but when the other collider's area is chosen its corners are
	/// mapped from that collider's local space into this one's.
	/// </summary>
	public Vector3[] GetSmallestBoardingAreaAsPolygon(PolygonCollider anotherCollider)
	{
		if (boardingArea.height <= anotherCollider.GetBoardingArea().height)
		{
			return GetBoardingAreaAsPolygon();
		}
		else
		{
			Vector3[] boardingAreaAsPolygon = anotherCollider.GetBoardingAreaAsPolygon();
			ChangePolygonPivot(ref boardingAreaAsPolygon, anotherCollider.transform, base.transform);
			return boardingAreaAsPolygon;
		}
	}

	/// <summary>
	/// Corner order is (xMin,yMin), (xMin,yMax), (xMax,yMax), (xMax,yMin) with height 0;
	/// Rect(0,0,2,3) gives (0,0,0), (0,0,3), (2,0,3), (2,0,0).
	/// </summary>
	public Vector3[] GetBoardingAreaAsPolygon()
	{
		Vector3[] polygon = new Vector3[4];
		Vector3 offset = Vector3.zero;
		polygon[0] = offset + new Vector3(boardingArea.xMin, 0f, boardingArea.yMin);
		polygon[1] = offset + new Vector3(boardingArea.xMin, 0f, boardingArea.yMax);
		polygon[2] = offset + new Vector3(boardingArea.xMax, 0f, boardingArea.yMax);
		polygon[3] = offset + new Vector3(boardingArea.xMax, 0f, boardingArea.yMin);
		return polygon;
	}

	/// <summary>
	/// Works in place: each point goes from orginalPivot local space to world space, then into
	/// newPivot local space.
	/// </summary>
	public static void ChangePolygonPivot(ref Vector3[] polygon, Transform orginalPivot, Transform newPivot)
	{
		for (int i = 0; i < polygon.Length; i++)
		{
			polygon[i] = newPivot.InverseTransformPoint(orginalPivot.TransformPoint(polygon[i]));
		}
	}

	public Vector3[] GetPolygonTransformed(PolygonCollider newPivot)
	{
		Vector3[] transformed = new Vector3[points.Length];
		// Copies first so that the stored points array is left unchanged.
		points.CopyTo(transformed, 0);
		ChangePolygonPivot(ref transformed, base.transform, newPivot.transform);
		return transformed;
	}

	/// <summary>
	/// Point i gives a top vertex 2i at +wallHeight and a bottom vertex 2i+1 at -wallHeight, so the
	/// wall is 2*wallHeight tall; one quad of two triangles joins each neighbouring pair of points.
	/// </summary>
	public void BuildWallCollider(Vector3[] refPoints)
	{
		Mesh mesh = new Mesh();
		List<Vector3> vertices = new List<Vector3>(refPoints.Length * 2);
		int i;
		for (i = 0; i < refPoints.Length; i++)
		{
			vertices.Add(refPoints[i] + Vector3.up * wallHeight);
			vertices.Add(refPoints[i] - Vector3.up * wallHeight);
		}
		mesh.SetVertices(vertices);
		int[] triangles = new int[refPoints.Length * 2 * 3];
		for (i = 0; i < refPoints.Length - 1; i++)
		{
			// For i=0 the triangles are (0,2,1) and (2,3,1), which join point 0's top and bottom
			// to point 1's.
			triangles[i * 6] = 2 * i;
			triangles[i * 6 + 1] = 2 + 2 * i;
			triangles[i * 6 + 2] = 1 + 2 * i;
			triangles[i * 6 + 3] = 2 + 2 * i;
			triangles[i * 6 + 4] = 3 + 2 * i;
			triangles[i * 6 + 5] = 1 + 2 * i;
		}
		// The closing quad joins the last point's top (i-1) and bottom (i) back to vertices 0 and
		// 1, so the wall forms a closed ring.
		int last = refPoints.Length - 1;
		i = vertices.Count - 1;
		triangles[last * 6] = i - 1;
		triangles[last * 6 + 1] = 0;
		triangles[last * 6 + 2] = i;
		triangles[last * 6 + 3] = 0;
		triangles[last * 6 + 4] = 1;
		triangles[last * 6 + 5] = i;
		mesh.SetTriangles(triangles, 0);
		// Every call adds another MeshCollider; Clean removes only the first one GetComponent
		// finds.
		base.gameObject.AddComponent<MeshCollider>().sharedMesh = mesh;
	}

	public void Clean()
	{
		if (GetComponent<MeshCollider>() != null)
		{
			UnityEngine.Object.Destroy(GetComponent<MeshCollider>());
		}
	}

	/// <summary>
	/// Starts from the vertex with the smallest x, with ties going to the larger z, taken from both
	/// loops. It then walks the current loop's edges, and on each edge it looks for the nearest
	/// crossing with the other loop. At a crossing it records the hit point and continues along the
	/// other loop from the crossed edge. Otherwise it steps to the next vertex, and it stops on
	/// coming back to the start.
	/// </summary>
	public List<Vector3> FindPolygonUnion(Vector3[] otherPoints)
	{
		int currentPolygon = 0;
		int currentIndex = 0;
		Vector3 current = points[currentIndex];
		for (int i = 0; i < 2; i++)
		{
			// Pass i=0 scans points and pass i=1 scans otherPoints; the strict comparison keeps
			// the earlier candidate when two are equal.
			Vector3[] candidates = (i != 0) ? otherPoints : points;
			for (int j = 0; j < candidates.Length; j++)
			{
				Vector3 candidate = candidates[j];
				if (candidate.x < current.x || (candidate.x == current.x && candidate.z > current.z))
				{
					currentPolygon = i;
					currentIndex = j;
					current = candidates[currentIndex];
				}
			}
		}
		List<Vector3> result = new List<Vector3>(points.Length);
		Vector3[] currentPoints = (currentPolygon != 0) ? otherPoints : points;
		Vector3[] crossPoints = otherPoints;
		Vector3 start = current;
		result.Add(start);
		for (;;)
		{
			int nextIndex = (currentIndex + 1) % currentPoints.Length;
			Vector3 p = currentPoints[nextIndex];
			// crossPoints is always the loop that is not being walked.
			if ((currentPolygon + 1) % 2 == 0)
			{
				crossPoints = points;
			}
			else
			{
				crossPoints = otherPoints;
			}
			Vector3 hitPoint = new Vector3(0f, 0f);
			int hitEdge = -1;
			float nearestT = 2f;
			for (int k = 0; k < crossPoints.Length; k++)
			{
				int nextK = (k + 1) % crossPoints.Length;
				Vector3 edgeStart = crossPoints[k];
				Vector3 edgeEnd = crossPoints[nextK];
				bool linesIntersect;
				bool segmentsIntersect;
				Vector3 intersection;
				Vector3 closeP1;
				Vector3 closeP2;
				float t1;
				float t2;
				FindIntersection(current, p, edgeStart, edgeEnd, out linesIntersect, out segmentsIntersect, out intersection, out closeP1, out closeP2, out t1, out t2);
				// The 0.001 floor skips the crossing at the segment's own start, which after a
				// switch is the hit point itself; without it the walk would hit that point again
				// and keep switching back. nearestT starts at 2, above any valid t1, which is at
				// most 1.
				if (segmentsIntersect && t1 > 0.001 && t1 < nearestT && t1 < nearestT)
				{
					nearestT = t1;
					hitEdge = k;
					hitPoint = intersection;
				}
			}
			if (nearestT < 2f)
			{
				result.Add(hitPoint);
				currentPolygon = (currentPolygon + 1) % 2;
				if (currentPolygon == 0)
				{
					currentPoints = points;
				}
				else
				{
					currentPoints = otherPoints;
				}
				current = hitPoint;
				// Setting the index to the crossed edge's start k makes the next step run from
				// hitPoint toward vertex k+1 of the new loop.
				currentIndex = hitEdge;
			}
			else
			{
				current = p;
				currentIndex = nextIndex;
				// Unity's Vector3 == compares approximately, with a tolerance of about 1e-5, not
				// bit for bit.
				if (current == start)
				{
					break;
				}
				result.Add(current);
			}
		}
		return result;
	}

	/// <summary>
	/// Solves p1 + t1*(p2-p1) = p3 + t2*(p4-p3) in the XZ plane. When the lines are parallel but
	/// not on top of each other, the denominator is zero, t1 becomes infinite, and every output is
	/// set to NaN or infinity.
	/// </summary>
	private void FindIntersection(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4, out bool lines_intersect, out bool segments_intersect, out Vector3 intersection, out Vector3 close_p1, out Vector3 close_p2, out float t1, out float t2)
	{
		float dx12 = p2.x - p1.x;
		float dz12 = p2.z - p1.z;
		float dx34 = p4.x - p3.x;
		float dz34 = p4.z - p3.z;
		float denominator = dz12 * dx34 - dx12 * dz34;
		t1 = ((p1.x - p3.x) * dz34 + (p3.z - p1.z) * dx34) / denominator;
		if (float.IsInfinity(t1))
		{
			lines_intersect = false;
			segments_intersect = false;
			intersection = new Vector3(float.NaN, float.NaN, float.NaN);
			close_p1 = new Vector3(float.NaN, float.NaN, float.NaN);
			close_p2 = new Vector3(float.NaN, float.NaN, float.NaN);
			t2 = float.PositiveInfinity;
			return;
		}
		lines_intersect = true;
		t2 = ((p3.x - p1.x) * dz12 + (p1.z - p3.z) * dx12) / -denominator;
		intersection = new Vector3(p1.x + dx12 * t1, 0f, p1.z + dz12 * t1);
		// The segment test uses the unclamped parameters; only afterwards are t1 and t2 clamped to
		// [0,1] to place close_p1 and close_p2 on the segments.
		segments_intersect = (t1 >= 0f && t1 <= 1f && t2 >= 0f && t2 <= 1f);
		if (t1 < 0f)
		{
			t1 = 0f;
		}
		else if (t1 > 1f)
		{
			t1 = 1f;
		}
		if (t2 < 0f)
		{
			t2 = 0f;
		}
		else if (t2 > 1f)
		{
			t2 = 1f;
		}
		close_p1 = new Vector3(p1.x + dx12 * t1, 0f, p1.z + dz12 * t1);
		close_p2 = new Vector3(p3.x + dx34 * t2, 0f, p3.z + dz34 * t2);
	}

	[SerializeField]
	private Vector3[] points;

	[SerializeField]
	private float wallHeight;

	[SerializeField]
	private Rect boardingArea;
}
