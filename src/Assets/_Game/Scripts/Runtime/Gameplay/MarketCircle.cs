/*
 * Opens a store or team window when the player steps into a marker while unarmed, and closes all
 * panels after the player walks away. OpenedOnce prevents reopening until the player leaves. The
 * entry and exit radii differ, about 0.017 and 0.032 units from squared 0.0003 and 0.001, so
 * hovering on one edge doesn't retrigger.
 */
using UnityEngine;

public class MarketCircle : MonoBehaviour {

	[SerializeField]
	GameObject OpenArea;
	[SerializeField]
	bool OpenedOnce;
	[SerializeField]
	bool OpenStore;
	[SerializeField]
	bool OpenTabern;

	const float EnterDistance = 0.0003f;
	const float LeaveDistance = 0.001f;
	
	
	void Update () {

		if(!Explore.LockForChest){

			if(!Explore.Singletone.Weapon && !OpenedOnce && !OpenArea.gameObject.activeSelf && !H_blackScreen.singletone.gameObject.activeSelf)
				OpenArea.gameObject.SetActive(true);
			else if(Explore.Singletone.Weapon && OpenedOnce && OpenArea.gameObject.activeSelf || H_blackScreen.singletone.gameObject.activeSelf)
				OpenArea.gameObject.SetActive(false);
		}

		if(!Explore.Singletone.Weapon){

			// The reset only happens after the marker was hidden on open and the player is outside
			// the larger radius.
			if(OpenedOnce)
				if(!OpenArea.gameObject.activeSelf)
					if((Explore.Singletone.Personague.position-OpenArea.transform.position).sqrMagnitude>LeaveDistance){

						OpenedOnce = false;
						ConfigPanel.Singleton.Call_BACK_All();
					}
			if(OpenArea.gameObject.activeSelf)
			if((Explore.Singletone.Personague.position-OpenArea.transform.position).sqrMagnitude<EnterDistance)
				if(!OpenedOnce){

					OpenedOnce = true;

					if(OpenStore)
						ConfigPanel.Singleton.Call_Trum_Store_Storage();
					if(OpenTabern)
						ConfigPanel.Singleton.Call_TeamWindow();
					
					// The cursor is freed when any of the shown UI panels is open, so it can be
					// used.
					if(NEW_UI_aditional.singletne.UI_trum_storage_market.activeSelf||NEW_UI_aditional.singletne.UI_conf_team.activeSelf||NEW_UI_aditional.singletne.UI_conf_skill)
					{
						H_input.Show_Cursor();
						Cursor.lockState = CursorLockMode.None;
					}
					OpenArea.gameObject.SetActive(false);
				}
		}
	}
}
