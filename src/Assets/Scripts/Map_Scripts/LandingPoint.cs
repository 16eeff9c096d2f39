/*
 * Holds ShipPoint, a Transform assigned in the Inspector.
 */
using UnityEngine;

public class LandingPoint : MonoBehaviour
{

    public Transform ShipPoint;
}
