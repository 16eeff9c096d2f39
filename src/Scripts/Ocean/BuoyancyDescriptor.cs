/*
 * Asset of buoyancy settings, created from the Ocean/Buoyancy menu and passed to
 * LoadFromDescriptor.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Buoyancy", menuName = "Ocean/Buoyancy", order = 1)]
public class BuoyancyDescriptor : ScriptableObject
{
	public float magnitude;

	public float ypos;

	public float CenterOfMassOffset;

	public Rect size;
}
