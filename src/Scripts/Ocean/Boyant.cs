using UnityEngine;

// Simple floating for objects without a buoyancy descriptor. Water physics is not simulated here.
public class Boyant : MonoBehaviour
{
}
