/*
 * Holds rate dialog state and inspector references: a three-step state, a placement string, a
 * legacy key name and DefaultTime, which is 30*60, or 1800.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateMeDialog : MonoBehaviour {

	enum RateState
	{
		Closed,
		StarClicked,
		Rated
	}
	RateState rateState;

	private string placement = "unknow";

	public const string LegacyTimeToShowKey = "RateMeDialog.TimeToShow";
	public const float DefaultTime = 30f*60f;

	private bool firstTimeEnabled = false;

	[SerializeField]
	private Text textTitle;
	[SerializeField]
	private Text textQuestion;
	[SerializeField]
	private Text textGoldCnt;
	[SerializeField]
	private CanvasGroup starsGroup;
	[SerializeField]
	private Button buttonRateMe;
	[SerializeField]
	private Text textButtonRateMe;
}
