using UnityEngine;

public class HideObject : MonoBehaviour
{
	public bool mobile;
	public bool pc;

	// Use this for initialization
	void Start()
	{
		// The object stays active only when pc is set.
		gameObject.SetActive(pc);
	}
}
