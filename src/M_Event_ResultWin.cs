/*
 * Drives one modal event window that shows a title, body text and reward buttons, then turns the
 * player's answer into state changes on the current scripted event. The content comes from one of
 * three sources: the current show-text command (Events.ShowText_Event at index
 * Events.ShowText_EXE), a town visit, or tutorial strings. Every show method hides the back button
 * and records its previous visibility in BackWasVisible, and the accept, option-back, close and
 * decline handlers put it back. For scripted events, the run of ChangeItemAmount commands after
 * the current one is collected into the parallel tovarIndexes/tovarCounts lists, which
 * SetupRewardsButtons resolves into buttons. Start publishes the instance through the static
 * singletone field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class M_Event_ResultWin : MonoBehaviour
{
	public static M_Event_ResultWin singletone;

	public GameObject MySelf;

	public Button[] Choose;

	[Header("Кнопки с наградами")]
	[SerializeField]
	private RewardInMessageBox[] rewards;

	[Space(10f)]
	private List<int> tovarIndexes = new List<int>();

	private List<int> tovarCounts = new List<int>();

	/// <summary>
	/// Running total of reward amounts. Only its sign matters: it chooses between the gain and loss
	/// labels, and zero leaves the label text as it was. ClearAllRewards resets it.
	/// </summary>
	private int sumTovarCount;

	public static Tovar[] ChooseTov = new Tovar[5];

	public static int[] ChooseCOUNT = new int[5];

	/// <summary>
	/// Set true only when the current command's param_int[0] is 2. Accept is then disabled and
	/// SelectedTrophy is -1.
	/// </summary>
	public static bool RequireChoose = false;

	public int SelectedTrophy = -1;

	/// <summary>
	/// True when the current command's param_int[0] is 1. It switches the reward label to the
	/// "will_you_gain"/"will_you_lost" wording.
	/// </summary>
	public static bool WillReciveGlobal = false;

	public Color Disab;

	public Button Accept;

	public Button Decline;

	[SerializeField]
	private Text acceptText;

	[SerializeField]
	private Image acceptImage;

	[SerializeField]
	private Text declineText;

	[SerializeField]
	private Image declineImage;

	/// <summary>
	/// Fixed button palette. ValidateAcceptBtnListeners applies the decline and enabled-accept
	/// colours, and SHOW_TEXT_WIN_CHOICE replaces them with the enabled or disabled variants.
	/// </summary>
	private readonly Color declineColorBack = new Color(0.796f, 0.443f, 0.286f, 1f);

	private readonly Color declineColorText = new Color(1f, 0.647f, 0.325f, 1f);

	private readonly Color acceptColorBack = new Color(0.686f, 0.765f, 0.678f, 1f);

	private readonly Color acceptColorTextEnabled = new Color(1f, 0.816f, 0.537f, 1f);

	private readonly Color acceptColorTextDisabled = new Color(0.3f, 0.3f, 0.3f, 1f);

	public Text EventTitle;

	[SerializeField]
	private GameObject imageAndTextPrefab;

	public Text mainText;

	public ScrollRect scroll;

	public Image closeWinText;

	public Text TrophyToChoose;

	private bool backActionInStack;

	[SerializeField]
	private RectTransform visibleAreaTransform;

	[SerializeField]
	private RectTransform contentTransform;

	[SerializeField]
	private GridLayoutGroup contentRewardLayoutGroup;

	[SerializeField]
	private Color mobileBgColor;

	[SerializeField]
	private Image bgImage;

	private const float VisibleAreaMaxHeight = 547f;

	/// <summary>
	/// Prefab instances created one per extra text by ShowTutorialTextWindowMobile. They are
	/// destroyed and the array is nulled by ClearAdditionalTextFields.
	/// </summary>
	private GameObject[] tutorialTextFields;

	/// <summary>
	/// Back-button visibility recorded when a window opens, so the closing handlers can put it
	/// back.
	/// </summary>
	private bool BackWasVisible;

	public QWEST_window callit;

	public float deltaTime;

	private bool closeWin;

	public string MainTextValue
	{
		get
		{
			return mainText.text;
		}
		// The setter hides the text object when the new value is null or empty. Assigning
		// mainText.text directly skips this toggle.
		set
		{
			mainText.text = value;
			mainText.gameObject.SetActive(!string.IsNullOrEmpty(MainTextValue));
		}
	}

	public Action OnAcceptAction { get; set; }

	/// <summary>
	/// Looks for an AudioClip under Resources/Speech named by the given key. If no clip is found,
	/// nothing plays and no error is raised.
	/// </summary>
	public void Play_speech(string LocaName)
	{
		AudioClip audioClip = Resources.Load("Speech/" + LocaName) as AudioClip;
		if (audioClip != null)
		{
			H_Sound_Music.PlayClipAt(audioClip, Vector3.zero, 1f, 100f, 100f);
		}
	}

	/// <summary>
	/// Opens a plain informational window with Accept only. ShowText_Event is cleared, so on accept
	/// OnAcceptButtonSame takes its no-event branch: it just hides the window and saves. Speech is
	/// looked up by the untranslated key, and '#' in the localized text becomes a line break.
	/// </summary>
	public void SYS_RUN_WIN_as_townVisit(string title, string _mainText, float offsetX = 0f)
	{
		SetWindowOffset(offsetX);
		Accept.transform.localPosition = new Vector3(0f, Accept.transform.localPosition.y, Accept.transform.localPosition.z);
		ValidateAcceptBtnListeners();
		Events.ShowText_Event = null;
		RewardInMessageBox[] array = rewards;
		foreach (RewardInMessageBox rewardInMessageBox in array)
		{
			rewardInMessageBox.DisableReward();
		}
		TrophyToChoose.text = "";
		Play_speech(_mainText);
		EventTitle.text = H_Localization.GetTextLang(title);
		MainTextValue = H_Localization.GetTextLang(_mainText).Replace('#', '\n');
		NEW_UI_aditional.singletne.UI_evnt_revard.SetActive(value: true);
		Accept.gameObject.SetActive(value: true);
		Decline.gameObject.SetActive(value: false);
		Accept.interactable = true;
		BackWasVisible = ConfigPanel.Singleton.BackBtn.activeSelf;
		ConfigPanel.Singleton.BackBtn.SetActive(value: false);
		CheckButtonsMobile();
		SetupContentMobile(isTutorial: false);
		ScrollUp();
	}

	/// <summary>
	/// Tutorial window with optional extra text rows, images and rewards. The callback, when given,
	/// runs before the normal accept handling. extraImages is indexed by the same position as
	/// extraTexts, so when it is supplied it must be at least as long.
	/// </summary>
	public void ShowTutorialTextWindowMobile(string text, string[] extraTexts = null, Sprite[] extraImages = null, string tutorType = "", string title = "t_title", Action callback = null, int[] tovarTypes = null, int[] tovarCount = null)
	{
		if (string.IsNullOrEmpty(text) && extraTexts != null)
		{
			string text2 = "";
			for (int i = 0; i < extraTexts.Length; i++)
			{
				text2 = text2 + extraTexts[i] + ",";
			}
		}
		Accept.gameObject.SetActive(value: true);
		Decline.gameObject.SetActive(value: false);
		Accept.transform.localPosition = new Vector3(0f, Accept.transform.localPosition.y, Accept.transform.localPosition.z);
		SetWindowOffset();
		ValidateAcceptBtnListeners(moveForward: true, callback);
		EventTitle.text = H_Localization.GetTextLang(title);
		MainTextValue = ((!text.Equals("")) ? H_Localization.GetTextLang(text) : "");
		// Each prefab instance is expected to have an image at child 0 and a Text at child 1.
		int num = ((extraTexts != null) ? extraTexts.Length : 0);
		tutorialTextFields = new GameObject[num];
		for (int j = 0; j < num; j++)
		{
			tutorialTextFields[j] = UnityEngine.Object.Instantiate(imageAndTextPrefab);
			tutorialTextFields[j].transform.SetParent(contentTransform, worldPositionStays: false);
			Transform child = tutorialTextFields[j].transform.GetChild(0);
			Transform child2 = tutorialTextFields[j].transform.GetChild(1);
			child.GetComponent<Image>().gameObject.SetActive(value: false);
			string text3 = H_Localization.GetTextLang(extraTexts[j]).Replace('#', '\n');
			// Braces mark highlighted spans. For example, "Press {E}" becomes "Press
			// <color=#FF4400>E</color>".
			text3 = text3.Replace("{", "<color=#FF4400>");
			text3 = text3.Replace("}", "</color>");
			child2.GetComponent<Text>().text = text3;
			if (extraImages != null)
			{
				if (extraImages[j] == null)
				{
					child.GetComponent<Image>().gameObject.SetActive(value: false);
				}
				else
				{
					// tutorType only adjusts layout sizes. Unlisted types keep the prefab's sizes
					// but still show the image.
					switch (tutorType)
					{
					case "teampos":
						child.GetComponent<RectTransform>().sizeDelta = new Vector2(265f, 300f);
						break;
					case "upgrade":
					case "market":
					case "battleevent":
						tutorialTextFields[j].GetComponent<LayoutElement>().preferredHeight = 250f;
						break;
					case "qmarker":
						child.GetComponent<RectTransform>().sizeDelta = new Vector2(80f, 80f);
						break;
					}
					child.GetComponent<Image>().sprite = extraImages[j];
					child.GetComponent<Image>().gameObject.SetActive(value: true);
				}
			}
			// With no image, the text rect is stretched to fill its parent and centred.
			if (!child.GetComponent<Image>().gameObject.activeSelf)
			{
				child2.GetComponent<RectTransform>().offsetMin = Vector2.zero;
				child2.GetComponent<RectTransform>().offsetMax = Vector2.zero;
				child2.GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
			}
		}
		string text4 = mainText.text.Replace("{", "<color=#FF4400FF>");
		text4 = text4.Replace("}", "</color>");
		MainTextValue = text4;
		TrophyToChoose.gameObject.SetActive(value: false);
		ClearAllRewards();
		WillReciveGlobal = false;
		// tovarTypes and tovarCount are paired by position. Their sum sets the gain/loss label.
		if (tovarTypes != null)
		{
			tovarIndexes = new List<int>(tovarTypes);
			tovarCounts = new List<int>(tovarCount);
			foreach (int num2 in tovarCounts)
			{
				sumTovarCount += num2;
			}
			SetupRewardsButtons();
		}
		// In town, outside the global map, the back button is switched on first so that
		// BackWasVisible below records it as visible and closing restores it.
		if (!NewGlobalMap.MapShowed && Events.InTown && PirateAnimation.singletone != null)
		{
			ConfigPanel.Singleton.BackBtn.SetActive(value: true);
		}
		NEW_UI_aditional.singletne.UI_evnt_revard.SetActive(value: true);
		// Freezes game time while the window is open. OnAcceptButtonClick restores it to 1.
		if (!NewGlobalMap.MapShowed)
		{
			H_Core.SetSlowMo(0f);
		}
		SelectedTrophy = 0;
		RequireChoose = false;
		Accept.interactable = true;
		NewControlling.singletone.ExitMouseLook();
		BackWasVisible = ConfigPanel.Singleton.BackBtn.activeSelf;
		ConfigPanel.Singleton.BackBtn.SetActive(value: false);
		CheckButtonsMobile();
		SetupContentMobile(isTutorial: true);
		ScrollUp();
	}

	/// <summary>
	/// Gives the window its own Canvas (override sorting, order 2) and a GraphicRaycaster. Each
	/// component is added only if missing, so repeated calls add no duplicates.
	/// </summary>
	private void AddCanvasAndRaycastToWindow()
	{
		if (NEW_UI_aditional.singletne.UI_evnt_revard.GetComponent<Canvas>() == null)
		{
			Canvas canvas = NEW_UI_aditional.singletne.UI_evnt_revard.AddComponent<Canvas>();
			canvas.overrideSorting = true;
			canvas.sortingOrder = 2;
		}
		if (NEW_UI_aditional.singletne.UI_evnt_revard.GetComponent<GraphicRaycaster>() == null)
		{
			NEW_UI_aditional.singletne.UI_evnt_revard.AddComponent<GraphicRaycaster>();
		}
	}

	/// <summary>
	/// Text-only tutorial window: no extra rows, and every reward button is disabled and then set
	/// to active status.
	/// </summary>
	public void ShowTutorialTextWindow(string text)
	{
		Decline.gameObject.SetActive(value: false);
		Accept.transform.localPosition = new Vector3(0f, Accept.transform.localPosition.y, Accept.transform.localPosition.z);
		SetWindowOffset();
		ValidateAcceptBtnListeners();
		EventTitle.text = H_Localization.GetTextLang("t_title");
		MainTextValue = H_Localization.GetTextLang(text).Replace('#', '\n');
		string text2 = mainText.text.Replace("{", "<color=#FF4400FF>");
		text2 = text2.Replace("}", "</color>");
		MainTextValue = text2;
		TrophyToChoose.gameObject.SetActive(value: false);
		RewardInMessageBox[] array = rewards;
		foreach (RewardInMessageBox rewardInMessageBox in array)
		{
			rewardInMessageBox.DisableReward();
		}
		if (!NewGlobalMap.MapShowed && Events.InTown && PirateAnimation.singletone != null)
		{
			ConfigPanel.Singleton.BackBtn.SetActive(value: true);
		}
		NEW_UI_aditional.singletne.UI_evnt_revard.SetActive(value: true);
		RewardInMessageBox[] array2 = rewards;
		foreach (RewardInMessageBox rewardInMessageBox2 in array2)
		{
			rewardInMessageBox2.SetStatusToActive();
		}
		if (!NewGlobalMap.MapShowed)
		{
			H_Core.SetSlowMo(0f);
		}
		SelectedTrophy = 0;
		RequireChoose = false;
		Accept.interactable = true;
		NewControlling.singletone.ExitMouseLook();
		BackWasVisible = ConfigPanel.Singleton.BackBtn.activeSelf;
		ConfigPanel.Singleton.BackBtn.SetActive(value: false);
	}

	/// <summary>
	/// Two-action window built on SHOW_TEXT_WIN. Decline is always shown, whatever AllowDecline is.
	/// The title argument "  " has length 2, which fails the length &gt; 2 test, so the title falls
	/// back to the event NAME. A null action leaves its button non-interactable and greyed. A
	/// non-null action replaces all listeners with that action followed by CloseWindow.
	/// </summary>
	public void SHOW_TEXT_WIN_CHOICE(string OverrideTextBtnAccept, string OverrideTextBtnDecline, float offsetX = 0f, bool AllowDecline = false, string OverrideTextAccept = "", string OverrideTextTitle = "", bool moveForward = true, H_Core.H_delegate firstBtnAct = null, H_Core.H_delegate secondBtnAct = null)
	{
		SHOW_TEXT_WIN(offsetX, AllowDecline: true, OverrideTextAccept, "  ", moveForward, validateBtns: false, isMultiChoiseWindow: true);
		if (firstBtnAct != null)
		{
			Accept.onClick.RemoveAllListeners();
			Accept.onClick.AddListener(delegate
			{
				firstBtnAct();
			});
			Accept.onClick.AddListener(CloseWindow);
			Accept.interactable = true;
			acceptText.color = acceptColorTextEnabled;
		}
		else
		{
			Accept.interactable = false;
			acceptText.color = acceptColorTextDisabled;
		}
		acceptText.text = H_Localization.GetTextLang(OverrideTextBtnAccept);
		acceptText.transform.SetLocalPositionX(0f);
		acceptImage.gameObject.SetActive(value: false);
		if (secondBtnAct != null)
		{
			Decline.onClick.RemoveAllListeners();
			Decline.onClick.AddListener(delegate
			{
				secondBtnAct();
			});
			Decline.onClick.AddListener(CloseWindow);
			Decline.interactable = true;
			declineText.color = acceptColorTextEnabled;
		}
		else
		{
			Decline.interactable = false;
			declineText.color = acceptColorTextDisabled;
		}
		declineText.text = H_Localization.GetTextLang(OverrideTextBtnDecline);
		declineText.transform.SetLocalPositionX(0f);
		declineImage.gameObject.SetActive(value: false);
		// Decline gets the accept background, so both choices look alike.
		Decline.gameObject.GetComponent<Image>().color = acceptColorBack;
	}

	/// <summary>
	/// Requires Events.ShowText_Event to be set and Events.ShowText_EXE to index the current
	/// show-text command in its SCR list. The command list is copied to an array, but the CMD
	/// objects themselves are shared, so edits to them persist on the event.
	/// </summary>
	public void SHOW_TEXT_WIN(float offsetX = 0f, bool AllowDecline = false, string OverrideTextAccept = "", string OverrideTextTitle = "", bool moveForward = true, bool validateBtns = true, bool isMultiChoiseWindow = false)
	{
		CMD[] array = Events.ShowText_Event.SCR.ToArray();
		string nAME = Events.ShowText_Event.NAME;
		Decline.interactable = true;
		Accept.interactable = true;
		// Outside free exploration, config panels are closed. In free exploration without the
		// exit-to-ship button, the cursor is unlocked; OnAcceptButtonClick locks it again.
		if (!Explore.Singletone.FREE_EXPLORE)
		{
			ConfigPanel.Singleton.Call_BACK_All();
			ConfigPanel.Singleton.SelectorCONFIG.SetActive(value: false);
			ConfigPanel.Singleton.SelectorCONFIG.gameObject.transform.position = ConfigPanel.Singleton.buttonsCONFIG[3].transform.position + new Vector3(1f, 1f, 1f);
		}
		else if (!Explore.Singletone.ExitToShipFromFreeLanding.activeSelf)
		{
			H_input.Show_Cursor();
			Cursor.lockState = CursorLockMode.None;
		}
		Accept.gameObject.SetActive(value: true);
		Decline.gameObject.SetActive(AllowDecline);
		if (validateBtns)
		{
			ValidateAcceptBtnListeners(moveForward);
		}
		// With Decline visible, Accept is moved to x = 200 so the two buttons sit side by side.
		if (AllowDecline)
		{
			Accept.transform.localPosition = new Vector3(200f, Accept.transform.localPosition.y, Accept.transform.localPosition.z);
		}
		else
		{
			Accept.transform.localPosition = new Vector3(0f, Accept.transform.localPosition.y, Accept.transform.localPosition.z);
		}
		SetWindowOffset(offsetX);
		string mainText = "";
		bool flag = false;
		// Looks ahead at most 7 commands for text to append. With ShowText_EXE = 3, indices 4 to
		// 10 are checked. The scan stops at the first ShowWindow, MakeNoteInJournal or
		// RemoveAnyNoteFromJournal. Only a journal note supplies text; the other two clear it.
		for (int i = Events.ShowText_EXE + 1; i < array.Length; i++)
		{
			if (i > Events.ShowText_EXE + 7)
			{
				break;
			}
			switch (array[i].type)
			{
			case CommandTypes.ShowWindow:
				mainText = "";
				flag = true;
				break;
			case CommandTypes.MakeNoteInJournal:
				mainText = array[i].param_str[0];
				flag = true;
				break;
			default:
				if (array[i].type == CommandTypes.RemoveAnyNoteFromJournal)
				{
					mainText = "";
					flag = true;
				}
				break;
			}
			if (flag)
			{
				break;
			}
		}
		if (OverrideTextTitle.Length > 2)
		{
			EventTitle.text = H_Localization.GetTextLang(OverrideTextTitle);
		}
		else
		{
			EventTitle.text = H_Localization.GetTextLang(nAME);
		}
		// Overrides shorter than 3 characters are treated as absent.
		if (OverrideTextAccept.Length > 2)
		{
			MainTextValue = H_Localization.GetTextLang(OverrideTextAccept).Replace('#', '\n');
		}
		else
		{
			// Writes the field directly, so the empty-text visibility toggle does not run here.
			// The later MainTextValue assignment performs it.
			this.mainText.text = H_Localization.GetTextLang(array[Events.ShowText_EXE].param_str[0]).Replace('#', '\n');
		}
		string text = string.Empty;
		text = "EAEAECFF";
		// The journal text is appended after a blank line in light grey. Its braces are stripped
		// so the highlight pass below does not colour it.
		if (mainText.Length > 1)
		{
			MainTextValue = MainTextValue + $"\n\n<color=#{text}>" + H_Localization.GetTextLang(mainText).Replace('#', '\n').Replace("{", "")
				.Replace("}", "") + "</color>";
		}
		string text2 = this.mainText.text.Replace("{", "<color=#FF4400FF>");
		text2 = text2.Replace("}", "</color>");
		MainTextValue = text2;
		bool flag2 = false;
		bool flag3 = false;
		// param_int[0] selects the reward mode: 1 means the rewards will be received (future
		// wording), and 2 means the player must choose. Any other value, or an empty list, means
		// an immediate reward with nothing to choose.
		if (array[Events.ShowText_EXE].param_int.Count >= 1)
		{
			if (array[Events.ShowText_EXE].param_int[0] == 1)
			{
				flag2 = true;
			}
			if (array[Events.ShowText_EXE].param_int[0] == 2)
			{
				flag3 = true;
			}
		}
		WillReciveGlobal = flag2;
		// Order matters. Clearing resets the lists and the sum, and the piastre rewrite must run
		// before collection so the collected counts include the rewritten amounts.
		ClearAllRewards();
		SetRandomPiastresForLandingQuest(array);
		GetAllRewardIndexesFromEvents(array);
		SetupRewardsButtons();
		if (!NewGlobalMap.MapShowed && Events.InTown && PirateAnimation.singletone != null)
		{
			ConfigPanel.Singleton.BackBtn.SetActive(value: true);
		}
		NEW_UI_aditional.singletne.UI_evnt_revard.SetActive(value: true);
		RewardInMessageBox[] array2 = rewards;
		foreach (RewardInMessageBox rewardInMessageBox in array2)
		{
			rewardInMessageBox.SetStatusToActive();
		}
		// flag2 and flag3 cannot both be true. So mode 2 always reaches the second branch,
		// disabling Accept with no trophy selected.
		if (!flag3)
		{
			SelectedTrophy = 0;
			RequireChoose = false;
			Accept.interactable = true;
		}
		else if (!flag2)
		{
			SelectedTrophy = -1;
			RequireChoose = true;
			Accept.interactable = false;
		}
		if (!Explore.Singletone.FREE_EXPLORE)
		{
			NewControlling.singletone.ExitMouseLook();
		}
		BackWasVisible = ConfigPanel.Singleton.BackBtn.activeSelf;
		ConfigPanel.Singleton.BackBtn.SetActive(value: false);
		CheckButtonsMobile();
		ScrollUp();
	}

	/// <summary>
	/// Walks the consecutive ChangeItemAmount commands after the current one and overwrites the
	/// amount of item -200 in the event's own command data, based on the level type. The sum is
	/// updated before the rewrite, so it uses the original amount's sign. For example,
	/// ThePirateCamp sets 600, which SetupRewardsButtons later randomizes.
	/// </summary>
	private void SetRandomPiastresForLandingQuest(CMD[] eventSCR)
	{
		for (int i = Events.ShowText_EXE + 1; i < eventSCR.Length; i++)
		{
			if (eventSCR[i].type != CommandTypes.ChangeItemAmount)
			{
				break;
			}
			int num = eventSCR[i].param_int[0];
			sumTovarCount += eventSCR[i].param_int[1];
			if (num != -200)
			{
				continue;
			}
			switch ((ExploreLevelName)Explore.Level_Type)
			{
			case ExploreLevelName.TheSealOfDeath:
				eventSCR[i].param_int[1] = 1000;
				break;
			case ExploreLevelName.ThePirateCamp:
				eventSCR[i].param_int[1] = 600;
				break;
			case ExploreLevelName.TheFieryPaths:
				eventSCR[i].param_int[1] = 1200;
				break;
			case ExploreLevelName.TheValleyOfDeath:
				eventSCR[i].param_int[1] = 500;
				break;
			case ExploreLevelName.SwordsAndPincers:
				eventSCR[i].param_int[1] = 600;
				break;
			case ExploreLevelName.TheForsakenTown:
				eventSCR[i].param_int[1] = 800;
				break;
			case ExploreLevelName.TheBesiegedTown:
				eventSCR[i].param_int[1] = 500;
				break;
			default:
				eventSCR[i].param_int[1] = 700;
				break;
			}
		}
	}

	/// <summary>
	/// Fills at most rewards.Length buttons; extra entries are ignored. Unity's integer
	/// Random.Range excludes its upper bound. For -200 the amount varies by a quarter: 600 gives
	/// 600/4 = 150, so Range(450, 750) yields 450 to 749. -202 gives one item from 336 to 348. -203
	/// gives item 44 or 326 with 2 to 5 units, or 10 to 12 when Level_Type is 7.
	/// </summary>
	private void SetupRewardsButtons(bool bonusVideoReward = false)
	{
		int count = tovarIndexes.Count;
		if (count == 0)
		{
			TrophyToChoose.gameObject.SetActive(value: false);
			return;
		}
		for (int i = 0; i < count && i < rewards.Length; i++)
		{
			int num = tovarIndexes[i];
			int num2 = tovarCounts[i];
			bool playVideo = false;
			if (num == -200)
			{
				int num3 = num2 / 4;
				num2 = UnityEngine.Random.Range(num2 - num3, num2 + num3);
			}
			if (num == -201)
			{
				num2 = 1;
				float num4 = 0f;
				// -201 picks a random item per level. Random.value is scaled so that each 0.1 band
				// is one equally likely outcome: a 0.6 scale gives six bands, 0.4 gives four, and
				// 0.3 gives three. For example, in TheSealOfDeath a value of 0.5 gives 0.3, which
				// falls in the fourth band, so the item is 276 to 279.
				switch ((ExploreLevelName)Explore.Level_Type)
				{
				case ExploreLevelName.TheSealOfDeath:
					num4 = UnityEngine.Random.value * 0.6f;
					if (num4 < 0.1f)
					{
						num = UnityEngine.Random.Range(34, 37);
					}
					else if (num4 < 0.2f)
					{
						num = UnityEngine.Random.Range(41, 43);
					}
					else if (num4 < 0.3f)
					{
						num = UnityEngine.Random.Range(262, 264);
					}
					else if (num4 < 0.4f)
					{
						num = UnityEngine.Random.Range(276, 280);
					}
					else if (num4 < 0.5f)
					{
						num2 = UnityEngine.Random.Range(50, 70);
						num = 313;
					}
					else
					{
						num2 = UnityEngine.Random.Range(10, 30);
						num = 319;
					}
					break;
				case ExploreLevelName.ThePirateCamp:
					num4 = UnityEngine.Random.value * 0.4f;
					if (num4 < 0.1f)
					{
						num = UnityEngine.Random.Range(34, 37);
					}
					else if (num4 < 0.2f)
					{
						num = UnityEngine.Random.Range(41, 43);
					}
					else if (num4 < 0.3f)
					{
						num2 = UnityEngine.Random.Range(50, 80);
						num = UnityEngine.Random.Range(23, 33);
					}
					else
					{
						num = UnityEngine.Random.Range(197, 203);
					}
					break;
				case ExploreLevelName.TheFieryPaths:
					num4 = UnityEngine.Random.value * 0.3f;
					if (num4 < 0.1f)
					{
						num = 220;
					}
					else if (num4 < 0.2f)
					{
						num2 = UnityEngine.Random.Range(70, 80);
						num = 28;
					}
					else
					{
						num2 = UnityEngine.Random.Range(120, 200);
						num = 51;
					}
					break;
				case ExploreLevelName.TheValleyOfDeath:
					num = UnityEngine.Random.Range(285, 292);
					break;
				case ExploreLevelName.SwordsAndPincers:
					num2 = 6;
					num = 57;
					break;
				case ExploreLevelName.TheForsakenTown:
					num4 = UnityEngine.Random.value * 0.3f;
					if (num4 < 0.1f)
					{
						num2 = UnityEngine.Random.Range(7, 15);
						num = 59;
					}
					else if (num4 < 0.2f)
					{
						num2 = UnityEngine.Random.Range(15, 20);
						num = 305;
					}
					else
					{
						num2 = UnityEngine.Random.Range(10, 15);
						num = 306;
					}
					break;
				case ExploreLevelName.TheBesiegedTown:
					num4 = UnityEngine.Random.value * 0.3f;
					if (num4 < 0.1f)
					{
						num2 = UnityEngine.Random.Range(40, 60);
						num = 314;
					}
					else if (num4 < 0.2f)
					{
						num2 = UnityEngine.Random.Range(150, 200);
						num = 30;
					}
					else
					{
						num2 = UnityEngine.Random.Range(40, 60);
						num = 29;
					}
					break;
				default:
					num4 = UnityEngine.Random.value * 0.3f;
					if (num4 < 0.1f)
					{
						num2 = UnityEngine.Random.Range(150, 200);
						num = 25;
					}
					else if (num4 < 0.2f)
					{
						num2 = UnityEngine.Random.Range(150, 200);
						num = 30;
					}
					else
					{
						num = 197;
					}
					break;
				}
			}
			if (num == -202)
			{
				num2 = 1;
				num = UnityEngine.Random.Range(336, 349);
			}
			if (num == -203)
			{
				num2 = UnityEngine.Random.Range(2, 6);
				if (Explore.Level_Type == 7)
				{
					num2 = UnityEngine.Random.Range(10, 13);
				}
				if (UnityEngine.Random.value > 0.5f)
				{
					num = 44;
				}
				else
				{
					num = 326;
				}
			}
			rewards[i].SetupButton(num, num2, playVideo);
		}
		// Past or future wording follows WillReciveGlobal. When the sum is zero, the previous
		// label text stays.
		TrophyToChoose.gameObject.SetActive(value: true);
		if (WillReciveGlobal)
		{
			if (sumTovarCount > 0)
			{
				TrophyToChoose.text = H_Localization.GetTextLang("will_you_gain");
			}
			else if (sumTovarCount < 0)
			{
				TrophyToChoose.text = H_Localization.GetTextLang("will_you_lost");
			}
		}
		else if (sumTovarCount > 0)
		{
			TrophyToChoose.text = H_Localization.GetTextLang("you_gain");
		}
		else if (sumTovarCount < 0)
		{
			TrophyToChoose.text = H_Localization.GetTextLang("you_lost");
		}
	}

	/// <summary>
	/// Empties the parallel lists, zeroes the sum and disables every reward button before a new
	/// fill.
	/// </summary>
	private void ClearAllRewards()
	{
		tovarIndexes.Clear();
		tovarCounts.Clear();
		sumTovarCount = 0;
		RewardInMessageBox[] array = rewards;
		foreach (RewardInMessageBox rewardInMessageBox in array)
		{
			rewardInMessageBox.DisableReward();
		}
	}

	/// <summary>
	/// Collects only the unbroken run of ChangeItemAmount commands directly after the current
	/// command.
	/// </summary>
	private void GetAllRewardIndexesFromEvents(CMD[] eventSCR)
	{
		for (int i = Events.ShowText_EXE + 1; i < eventSCR.Length; i++)
		{
			if (eventSCR[i].type != CommandTypes.ChangeItemAmount)
			{
				break;
			}
			tovarIndexes.Add(eventSCR[i].param_int[0]);
			tovarCounts.Add(eventSCR[i].param_int[1]);
		}
	}

	/// <summary>
	/// Reads the index already resolved on the button, so randomized rewards report the item
	/// actually shown.
	/// </summary>
	public Tovar GetTovarByIndex(int index)
	{
		return ConfigPanel.Singleton.TowarListLoad.Tovars[rewards[index].TovarIndex];
	}

	public int GetTovarCountByIndex(int index)
	{
		return rewards[index].TovarCount;
	}

	/// <summary>
	/// Order of the accept path: relock the cursor in free exploration, restore the back button,
	/// destroy the extra rows, finish the event, step back in town, refresh event points, and
	/// restore the time scale.
	/// </summary>
	private void OnAcceptButtonClick()
	{
		if (Explore.Singletone.FREE_EXPLORE && !Explore.Singletone.ExitToShipFromFreeLanding.activeSelf)
		{
			H_input.Hide_Cursor();
			Cursor.lockState = CursorLockMode.Locked;
		}
		ConfigPanel.Singleton.BackBtn.SetActive(BackWasVisible);
		ClearAdditionalTextFields();
		ConfigPanel.Singleton.BackBtn.SetActive(BackWasVisible);
		OnAcceptButtonSame();
		if (Events.InTown)
		{
			ConfigPanel.Singleton.Call_BACK();
		}
		Events.Singletone.NEW_DisablingEnablingEventsPoint(null);
		if (!NewGlobalMap.MapShowed && H_Core.UserSlowMo < 1f)
		{
			H_Core.SetSlowMo(1f);
		}
	}

	public void ClearAdditionalTextFields()
	{
		if (tutorialTextFields != null)
		{
			GameObject[] array = tutorialTextFields;
			foreach (GameObject obj in array)
			{
				UnityEngine.Object.Destroy(obj);
			}
			tutorialTextFields = null;
		}
	}

	/// <summary>
	/// Saves a numeric stamp year*10000 + month*100 + day when param_journ_save is not -1. For
	/// example, year 12, month 4, day 7 gives 120407. It then marks the event answered forward and
	/// clears it. A global save runs on both branches.
	/// </summary>
	private void OnAcceptButtonSame()
	{
		if (Events.ShowText_Event != null)
		{
			if ((int)Events.ShowText_Event.SCR[Events.ShowText_EXE].param_journ_save != -1)
			{
				SaveDataMap map = SavesManager.Profile.map;
				int num = (int)((int)map.year * 10000 + (int)map.month * 100 + map.day);
				Events.ShowText_Event.SCR[Events.ShowText_EXE].param_journ_save.Set(num);
			}
			singletone.MySelf.SetActive(value: false);
			Events.ShowText_Event.Answer_FORVARD = true;
			if (Events.ShowText_Event.IS_LEGEND)
			{
				Analytics.singletone.EventQuestStepComplete(Events.ShowText_Event, true);
			}
			Events.Singletone.NEW_DisablingEnablingEventsPoint(Events.ShowText_Event);
			Events.ShowText_Event = null;
			if (Events.InTown)
			{
				Events.Singletone.NEW_DisablingEnablingEventsPoint(null);
			}
			Events.Singletone.Refresh_small_icons();
			ConfigPanel.RecalcMass();
		}
		else
		{
			MySelf.SetActive(value: false);
		}
		H_Core.GLOBAL_SAVE(true, true, true, true);
	}

	public void AcceptBtnAct()
	{
		OnAcceptButtonClick();
	}

	/// <summary>
	/// Alternate accept that answers the event "back" instead of forward. It hides the window only
	/// when an event is pending.
	/// </summary>
	public void AcceptBtnActOptionBack()
	{
		ClearAdditionalTextFields();
		ConfigPanel.Singleton.BackBtn.SetActive(BackWasVisible);
		if (Events.ShowText_Event != null)
		{
			Events.ShowText_Event.Answer_BACK = true;
			Events.ShowText_Event.Answer_FORVARD = false;
			Events.Singletone.NEW_DisablingEnablingEventsPoint(Events.ShowText_Event);
			Events.ShowText_Event = null;
			MySelf.SetActive(value: false);
		}
		if (Events.InTown)
		{
			ConfigPanel.Singleton.Call_BACK();
		}
	}

	/// <summary>
	/// Used after the choice buttons' actions. It clears the event without setting any answer flag.
	/// </summary>
	public void CloseWindow()
	{
		ConfigPanel.Singleton.BackBtn.SetActive(BackWasVisible);
		if (Events.InTown)
		{
			ConfigPanel.Singleton.Call_BACK();
		}
		MySelf.SetActive(value: false);
		Events.ShowText_Event = null;
	}

	/// <summary>
	/// Resets the pending event (ENABLE and EXE set to 0, both answers cleared,
	/// SCR[0].param_bool[0] false) and reopens the quest window. With no pending event the window
	/// stays open.
	/// </summary>
	public void DeclineBtnAct()
	{
		SaveLoadUtils.isDisabledSavePreviewQuest = false;
		ConfigPanel.Singleton.BackBtn.SetActive(BackWasVisible);
		if (Events.ShowText_Event != null)
		{
			MySelf.SetActive(value: false);
			Events.ShowText_Event.ENABLE.Set(0);
			Events.ShowText_Event.EXE.Set(0);
			Events.ShowText_Event.debug_EXE = 0;
			Events.ShowText_Event.Answer_BACK = false;
			Events.ShowText_Event.Answer_FORVARD = false;
			Events.ShowText_Event.SCR[0].param_bool[0] = false;
			Events.ShowText_Event = null;
			QWEST_window.singletone.CallWindow();
		}
	}

	/// <summary>
	/// Registers this instance and hands QWEST_window its instance from the serialized callit
	/// field.
	/// </summary>
	private void Start()
	{
		singletone = this;
		QWEST_window.singletone = callit;
		QWEST_window.singletone.InitForFreeVersion();
		SetupUIMobile();
	}

	private void SetupUIMobile()
	{
	}

	private void Update()
	{
		_ = MySelf.activeSelf;
	}

	private void CheckButtonsMobile()
	{
	}

	public void HideCloseWinText()
	{
		closeWin = false;
		if (closeWinText.gameObject.activeSelf)
		{
			closeWinText.gameObject.SetActive(value: false);
		}
	}

	public void BgOnPointerClick()
	{
	}

	private void SetupContentMobile(bool isTutorial)
	{
	}

	/// <summary>
	/// A normalized value of 1 scrolls to the top.
	/// </summary>
	private void ScrollUp()
	{
		scroll.verticalNormalizedPosition = 1f;
	}

	/// <summary>
	/// On iPhone X, a nonzero offset also gets the left inset from NEW_UI_aditional's
	/// RectTransform. The y position is always 0.
	/// </summary>
	private void SetWindowOffset(float offsetX = 0f)
	{
		float num = 0f;
		if (H_Core.IsIphoneX && offsetX != 0f)
		{
			num = NEW_UI_aditional.singletne.RectTransform.offsetMin.x;
		}
		MySelf.GetComponent<RectTransform>().anchoredPosition = new Vector2(offsetX + num, 0f);
	}

	/// <summary>
	/// Replaces all listeners on both buttons. Listeners run in the order they were added, so the
	/// callback runs before the accept handler. It also restores the default labels and colours
	/// that SHOW_TEXT_WIN_CHOICE overrides.
	/// </summary>
	private void ValidateAcceptBtnListeners(bool moveForward = true, Action callback = null)
	{
		Accept.onClick.RemoveAllListeners();
		if (callback != null)
		{
			Accept.onClick.AddListener(delegate
			{
				callback();
			});
		}
		if (moveForward)
		{
			Accept.onClick.AddListener(AcceptBtnAct);
		}
		else
		{
			Accept.onClick.AddListener(AcceptBtnActOptionBack);
		}
		if (Decline.gameObject.GetComponent<Image>() != null)
		{
			Decline.gameObject.GetComponent<Image>().color = declineColorBack;
		}
		declineText.color = declineColorText;
		acceptText.color = acceptColorTextEnabled;
		Decline.onClick.RemoveAllListeners();
		Decline.onClick.AddListener(DeclineBtnAct);
		acceptText.text = H_Localization.GetTextLang("Accept");
		acceptText.transform.SetLocalPositionX(0f);
		acceptImage.gameObject.SetActive(value: false);
		declineText.text = H_Localization.GetTextLang("cancel");
		declineText.transform.SetLocalPositionX(0f);
		declineImage.gameObject.SetActive(value: false);
	}

	/// <summary>
	/// Adds a sign and a trailing space: -5 gives "-5 ", 0 gives "+0 ", and 7 gives "+7 ".
	/// </summary>
	public static string GetAmmountChangeString(int ammount)
	{
		if (ammount < 0)
		{
			return ammount + " ";
		}
		return "+" + ammount + " ";
	}
}
