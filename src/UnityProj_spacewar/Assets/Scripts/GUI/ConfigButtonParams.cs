/*
 * Exposes a config button's inspector-assigned border object so other code can read it.
 */
using UnityEngine;

public class ConfigButtonParams : MonoBehaviour
{
	[SerializeField] private GameObject buttonBorder;
	
	public GameObject ButtonBorder
	{
		get
		{
			return buttonBorder;
		}
	}
}
