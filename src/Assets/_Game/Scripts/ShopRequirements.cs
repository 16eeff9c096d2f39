/*
 * Fills a requirements popup, coloring each value green when met and red when not. The shop
 * variant shows the price and minimum faction level with that faction's journal flag. The
 * town-upgrade variant hides the level row and shows prepared quest text instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopRequirements : MonoBehaviour
{
	[SerializeField]
	private Image secondItemImage;
	[SerializeField]
	private Text secondItemText;
	[SerializeField]
	private Text moneyText;
	[SerializeField]
	private Text SecondItemTextOnly;
	[SerializeField]
	private GameObject secondItemFrame;

	public void PersonalizeWindowForShop(int money, int fractionLevel, int fraction, bool moneyEnough, bool fractionLevelEnough)
	{
		secondItemFrame.gameObject.SetActive(true);
		secondItemImage.gameObject.SetActive(true);
		secondItemText.gameObject.SetActive(true);
		SecondItemTextOnly.gameObject.SetActive(false);

		secondItemText.text = fractionLevel.ToString();
		if (fractionLevelEnough)
			secondItemText.color = Color.green;
		else
			secondItemText.color = Color.red;
		moneyText.text = money.ToString();
		if (moneyEnough)
			moneyText.color = Color.green;
		else
			moneyText.color = Color.red;
		// fraction indexes Journal's Status_Flags directly.
		secondItemImage.sprite = Journal.singletone.Status_Flags[fraction].sprite;
	}


	public void PersonalizeWindowForUpgradeTown(int money, bool moneyEnough, string quests)
	{
		secondItemFrame.gameObject.SetActive(false);
		secondItemText.gameObject.SetActive(false);
		// The shop variant turns SecondItemTextOnly off again, so each call sets the text rows it
		// needs.
		SecondItemTextOnly.gameObject.SetActive(true);

		SecondItemTextOnly.text = quests;

		moneyText.text = money.ToString();
		if (moneyEnough)
			moneyText.color = Color.green;
		else
			moneyText.color = Color.red;
	}
}
