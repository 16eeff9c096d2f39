/*
 * Quits the running application when OnButtonExitClick is invoked.
 */
using UnityEngine;

public class ExitScript : MonoBehaviour
{

	private GameObject railHolder;

	void OnEnable()
	{
	}

	public void OnButtonExitClick()
	{
		Application.Quit();
	}

	public void LateUpdate()
	{
	}

}
