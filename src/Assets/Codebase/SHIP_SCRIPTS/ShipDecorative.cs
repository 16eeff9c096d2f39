/*
 * Shifts the sail material's main and normal-map textures down by 0.85 at start and, if a Buoyancy
 * component is attached, enables its correction.
 */
using UnityEngine;

public class ShipDecorative : MonoBehaviour
{
	public Renderer Parus;
	void Start()
	{
		Parus.material.SetTextureOffset("_MainTex", new Vector2(0f, -0.85f));
		Parus.material.SetTextureOffset("_BumpMap", new Vector2(0f, -0.85f));
		Buoyancy _buoyancy = transform.GetComponent<Buoyancy>();
		if (_buoyancy != null)
		{
			_buoyancy.correction_enabled = true;
		}
	}
}
