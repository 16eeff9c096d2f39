/*
 * Puts the high-quality material on this object's renderer when the object wakes, then removes
 * this component at once.
 */
using UnityEngine;

public class AWE_PlatformDependedMaterial : MonoBehaviour
{
	public Material HQ_material;

	public Material LQ_material;

	private void Awake()
	{
		base.gameObject.GetComponent<Renderer>().material = HQ_material;
		Object.DestroyImmediate(this);
	}
}
