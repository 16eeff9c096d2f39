/*
 * Sets up the interface at load. It registers itself as the shared instance, hides every direct
 * child and then re-shows the notification objects. It then gives its black screen to
 * H_blackScreen, calls it, and shows the main menu and bokeh.
 */
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine;

public class H_InterfacePresetup : MonoBehaviour
{
	public static H_InterfacePresetup singletone;

	public H_blackScreen Blackscreen;
	public GameObject MainMenu;
	public GameObject Bokeh;
	public GameObject[] notyfy;
	public GameObject StarterUserUI;
	public GameObject Loader;

	void Awake()
	{
		singletone = this;

		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(false);
		}
		// Runs after the hide loop, so notification objects among the children end up active.
		for (int i = 0; i < notyfy.Length; i++)
		{
			notyfy[i].SetActive(true);
		}

		// Assigned before the static CallBlackScreen call below.
		H_blackScreen.singletone = Blackscreen;
		H_blackScreen.CallBlackScreen(null);
		MainMenu.SetActive(true);
		Bokeh.gameObject.SetActive(true);
	}
	void Update()
	{
	}

}
