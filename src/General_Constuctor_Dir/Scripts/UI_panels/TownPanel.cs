/*
 * Sets up the town screen on enable: subscribes to language changes, moves the player ship to
 * layer 11, and fills the title, faction name, quest counter and a price badge. It deactivates
 * itself if there is no town event or the save index is -1. OnDisable undoes this: it
 * unsubscribes, returns the ship to layer 12, hides the badge and counter and clears both texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class TownPanel : MonoBehaviour
{
	private void OnEnable()
	{
		H_Localization.LanguageChanged += OnLanguageChanged;
		T_Core.MyShip.gameObject.layer = 11;
		if (Events.Singletone != null)
		{
			Text OffersOutput = ConfigPanel.Singleton.OffersOutput;
			OffersOutput.transform.parent.gameObject.SetActive(false);
			if (Events.Town_Event == null)
			{
				base.gameObject.SetActive(false);
			}
			else
			{
				NEW_UI_aditional.singletne.UI_top_title.text = H_Localization.GetTextLang(Events.Town_Event.NAME, "");
				Factions townFraction = (Factions)Events.InTownFortFraction;
				if (townFraction != Factions.None && townFraction != Factions.Tutorial)
				{
					NEW_UI_aditional.singletne.UI_fraction.text = H_Localization.GetTextLang("fracName" + Events.InTownFortFraction, "");
				}
				ConfigPanel.Singleton.CountAvailableQwests();
				if (Events.InTown_SAVEINDEX == -1)
				{
					base.gameObject.SetActive(false);
				}
				else
				{
					// The offer multiplier becomes a whole percent. Example: 1.15 gives 115, shown
					// as +15% in red; 0.9 gives 90, shown as -10% in green, where the minus comes
					// from the number itself. Exactly 100 hides the badge.
					int num = Mathf.RoundToInt(Events.InTown_serv_OFFER * 100f);
					if (num != 100)
					{
						OffersOutput.transform.parent.gameObject.SetActive(true);
						if (num > 100)
						{
							OffersOutput.text = "+" + (num - 100) + "%";
							OffersOutput.color = new Color32(byte.MaxValue, 37, 0, byte.MaxValue);
							OffersOutput.transform.parent.GetComponent<Image>().color = new Color32(byte.MaxValue, 0, 0, 227);
						}
						else
						{
							OffersOutput.text = num - 100 + "%";
							OffersOutput.color = new Color32(186, byte.MaxValue, 107, byte.MaxValue);
							OffersOutput.transform.parent.GetComponent<Image>().color = new Color32(19, byte.MaxValue, 0, 227);
						}
					}
					else
					{
						OffersOutput.transform.parent.gameObject.SetActive(false);
					}
				}
			}
			// Ship parameters are recalculated whichever branch ran, even after the panel has
			// switched itself off.
			ConfigPanel.CalculateShipParametrs(true, true);
		}
	}

	private void OnDisable()
	{
		H_Localization.LanguageChanged -= OnLanguageChanged;
		if (T_Core.MyShip != null)
		{
			T_Core.MyShip.gameObject.layer = 12;
		}
		ConfigPanel.Singleton.AvailableQwestsCounter.gameObject.SetActive(false);
		ConfigPanel.Singleton.OffersOutput.transform.parent.gameObject.SetActive(false);
		NEW_UI_aditional.singletne.UI_top_title.text = (NEW_UI_aditional.singletne.UI_fraction.text = string.Empty);
	}

	private void OnLanguageChanged()
	{
		if (Events.InTown && Events.Town_Event != null)
		{
			NEW_UI_aditional.singletne.UI_top_title.text = H_Localization.GetTextLang(Events.Town_Event.NAME, "");
		}
		// Fraction values -1 and -2 are skipped; otherwise the name is refreshed even when InTown
		// is false.
		if (Events.InTownFortFraction != -1 && Events.InTownFortFraction != -2)
		{
			NEW_UI_aditional.singletne.UI_fraction.text = H_Localization.GetTextLang("fracName" + Events.InTownFortFraction, "");
		}
	}
}
