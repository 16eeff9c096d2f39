/*
 * Lets Escape or the gamepad button at gamepadMap[0] invoke this object's Button. The press is
 * skipped while an active HIGHLIGHT_INTERFACE object is found, any CheckItOver object is active,
 * or the button is not interactable.
 */
using UnityEngine;
using UnityEngine.UI;

public class Escape_key : MonoBehaviour
{
	public GameObject[] CheckItOver;
	Button it;

	private void Awake()
	{
		it = GetComponent<Button>();
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) || H_input.Gamepad_Down[SavesManager.Instance.Settings.gamepadMap[0]])
		{
			if (!GameObject.Find("HIGHLIGHT_INTERFACE") || !GameObject.Find("HIGHLIGHT_INTERFACE").activeSelf)
			{
				bool AllItemsClosed = true;
				if (CheckItOver.Length != 0)
				{
					for (int i = 0; i < CheckItOver.Length; i++)
					{
						if (CheckItOver[i].activeSelf)
						{
							AllItemsClosed = false;
							break;
						}
					}
				}
				if (AllItemsClosed && it.interactable)
					it.onClick.Invoke();
			}
		}
    }
}
