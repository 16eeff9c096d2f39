/*
 * Stores points in local space, with parallel rotations and asset ids, and finds the index of the
 * point nearest a world position.
 */
using UnityEngine;

public class PointsList : MonoBehaviour {

    [SerializeField]
    private Vector3[] points;

    [SerializeField]
    private Quaternion[] rotations;

    [SerializeField]
    private string[] assetIDs;

    public int GetClosestPoint(Vector3 position)
    {
        // With no points, or with every point farther than about 1000 units (squared 999999),
        // index 0 is returned.
        int result = 0;
        float min = 999999;
        float tempDistance;
        for (int i = 0; i < points.Length; i++)
        {
            tempDistance = (transform.TransformPoint(points[i]) - position).sqrMagnitude;
            if ((transform.TransformPoint(points[i]) - position).sqrMagnitude < min)
            {
                result = i;
                min = tempDistance;
            }
        }
        return result;
    }

    public Vector3 GetPointPosition(int i)
    {
        return transform.TransformPoint(points[i]);
    }

    public Quaternion GetPointRotation(int i)
    {
        // Rotations are returned as stored, not rotated by this transform.
        return rotations[i];
    }

    public string GetPointAssetID(int i)
    {
        return assetIDs[i];
    }

    public int Count()
    {
        return points.Length;
    }
}
