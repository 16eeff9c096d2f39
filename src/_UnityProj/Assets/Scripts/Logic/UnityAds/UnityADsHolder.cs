/*
 * Holds only a public static field typed as this component and has no behaviour.
 */
using UnityEngine;

public class UnityADsHolder : MonoBehaviour
{
    public static UnityADsHolder singleton;
}
