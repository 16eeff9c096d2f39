/*
 * Destroys itself on Awake, and its serialized text asset reference goes with it.
 */
using UnityEngine;

public class CheckLVL : MonoBehaviour
{

	public void Awake()
	{
		Destroy(this);
	}

#pragma warning disable 649
	[SerializeField] TextAsset ServiceBinder;
#pragma warning restore 649

}
