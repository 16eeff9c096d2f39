/*
 * Deletes itself in Awake and has no other behaviour.
 */
using UnityEngine;

public class MaxSdkHolder : MonoBehaviour
{

	public void Awake()
	{
		Destroy(this);
    }
}
