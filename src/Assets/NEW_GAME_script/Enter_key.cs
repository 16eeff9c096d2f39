/*
 * Lets Return, keypad Enter or the gamepad button at gamepadMap[1] press this object's Button,
 * invoking its onClick only while it is interactable and no CheckItOver object is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class Enter_key : MonoBehaviour
{
    public GameObject[] CheckItOver;
    Button it;

    void Awake()
    {
        it = GetComponent<Button>();
    } 

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) || H_input.Gamepad_Down[SavesManager.Instance.Settings.gamepadMap[1]])
        {
            // An empty CheckItOver array leaves this true, so nothing blocks the press.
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
