/*
 * On Awake, adds a Boyant component when simple is set; otherwise adds a Buoyancy configured from
 * desc and then destroys this initializer.
 */
using System;
using UnityEngine;

public class BuoyancyIniter : MonoBehaviour
{
	private void Awake()
	{
		if (simple)
		{
			base.gameObject.AddComponent<Boyant>();
		}
		else
		{
			base.gameObject.AddComponent<Buoyancy>().LoadFromDescriptor(desc);
			UnityEngine.Object.Destroy(this);
		}
	}

	[SerializeField]
	private BuoyancyDescriptor desc;

	[SerializeField]
	private bool simple;
}
