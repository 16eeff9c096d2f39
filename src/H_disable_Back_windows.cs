/*
 * Keeps only the front window interactive among sibling windows with CanvasGroups, treating later
 * siblings as in front. Enabling a window focuses its preferred control and locks the windows
 * before it. Disabling it hands interactivity and focus back to the nearest active window behind
 * it.
 */
using UnityEngine.EventSystems;
using UnityEngine;

public class H_disable_Back_windows : MonoBehaviour
{
	public GameObject Focused_Primary;
	public GameObject Focused_Secondary;

	void OnEnable()
	{
		// Locking and focus happen only if this window's group is interactable when enabled, and
		// either way the window ends interactable.
		if (GetComponent<CanvasGroup>().interactable)
		{
			if (Focused_Primary != null && Focused_Primary.activeInHierarchy)
			{
				EventSystem.current.SetSelectedGameObject(Focused_Primary);
			}
			else if (Focused_Secondary != null && Focused_Secondary.activeInHierarchy)
			{
				EventSystem.current.SetSelectedGameObject(Focused_Secondary);
			}

			// Only siblings before this one are locked, and those after it are left alone.
			for (int i = 0; i < transform.parent.childCount; i++)
			{
				if (transform.parent.GetChild(i) == transform)
				{
					break;
				}
				if (transform.parent.GetChild(i).GetComponent<CanvasGroup>())
					transform.parent.GetChild(i).GetComponent<CanvasGroup>().interactable = false;
			}
		}
		GetComponent<CanvasGroup>().interactable = true;
	}

	void OnDisable()
	{
		if (GetComponent<CanvasGroup>().interactable)
		{
			int P = -1;
			for (int i = 0; i < transform.parent.childCount; i++)
			{
				if (transform.parent.GetChild(i) == transform)
				{
					// Starts from the sibling just before this one; for the first child, P stays
					// -1 and nothing is restored.
					P = i - 1;
					break;
				}
			}
			if (P != -1)
			{
				for (int i = P; i >= 0; i--)
				{
					if (transform.parent.GetChild(i).GetComponent<CanvasGroup>())
					{
						// Inactive windows passed on the way are unlocked too. The first active
						// one ends the walk and takes focus from its Focused_Primary, or else its
						// Focused_Secondary.
						if (transform.parent.GetChild(i).gameObject.activeSelf)
						{
							transform.parent.GetChild(i).GetComponent<CanvasGroup>().interactable = true;
							H_disable_Back_windows P_Stored = transform.parent.GetChild(i).GetComponent<H_disable_Back_windows>();
							if (P_Stored != null)
							{
								if (P_Stored.Focused_Primary != null && P_Stored.Focused_Primary.activeInHierarchy)
								{
									EventSystem.current.SetSelectedGameObject(P_Stored.Focused_Primary);
									break;
								}
								else if (P_Stored.Focused_Secondary != null && P_Stored.Focused_Secondary.activeInHierarchy)
								{
									EventSystem.current.SetSelectedGameObject(P_Stored.Focused_Secondary);
									break;
								}
							}
							break;
						}
						else
						{
							transform.parent.GetChild(i).GetComponent<CanvasGroup>().interactable = true;
						}
					}
				}
			}
		}
	}
}
