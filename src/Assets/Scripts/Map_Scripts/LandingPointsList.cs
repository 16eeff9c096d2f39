/*
 * A PointsList that adds one extra Vector3 per point, read by point index.
 */
using UnityEngine;

public class LandingPointsList : PointsList {

    [SerializeField]
    private Vector3[] additionalData;

    public Vector3 GetClosestPointAdditionalData(int i)
    {
        return additionalData[i];
    }
}
