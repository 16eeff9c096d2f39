/*
 * Removes this component from its GameObject as soon as Awake runs.
 */
using UnityEngine;

public class MRGSHolder : MonoBehaviour
{
	public void Awake()
	{
		Destroy(this);
	}
}
