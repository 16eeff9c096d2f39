/*
 * Runs the options window. Open copies the saved settings into the dropdowns, toggles and sliders,
 * and each control callback passes the new choice to H_Settings.singletone or H_Localization.
 * Awake subscribes OnLanguageChanged, which relabels the dropdowns when the language event fires
 * and every time the component is enabled. Resolution options are built from H_Settings lists, and
 * the index saved under the "resolSelected" PlayerPrefs key is applied to them, so OnStart or
 * ResolutionUpdate has to fill the list first. Difficulty is stored as a multiplier and shown as
 * that multiplier's position in difficultyParam.
 */
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class Settings_mobile : BaseWindow
{
	/// <summary>
	/// Assigned in Awake, so it points at whichever instance woke last.
	/// </summary>
	public static Settings_mobile singletone;
	// - Language part of OPTIONS MENU
	public Dropdown Language;
	
	
	// - Resolution part of OPTIONS MENU
	public Dropdown Resolution;
	public GameObject ResolutionTXT;
	public GameObject agreementButton;
	/// <summary>
	/// True only between a pointer-down on a resolution item and the next SetResolution, which
	/// passes it on and then clears it. Value changes made from code therefore report false.
	/// </summary>
	private bool wasManualSetResolution;

	// - Quality part of OPTIONS MENU
	public Dropdown WaterQ;
	public Dropdown Difficulty;

	//- Sound part of OPTIONS MENU
	public Toggle SndToggle;
	public Toggle MusToggle;
	public Toggle Wheel;
	public Toggle Autoshoot;
	public Toggle ClickToSwim;
	public Toggle CamFallow;
	public Slider CamSens;
	public Slider CamCinemat;
	/// <summary>
	/// Difficulty multipliers indexed by the Difficulty dropdown: option 0 maps to 0.6, 1 to 1.0
	/// and 2 to 1.4. The dropdown must not have more than three options, or the lookup goes past
	/// the array.
	/// </summary>
	private float[] difficultyParam = new float[3] { 0.6f, 1.0f, 1.4f };

	
	public GameObject ResetSaves_btn;
	public GameObject Close_btn;
	
	[SerializeField]
	private GameObject googlePlayButton;
	[SerializeField]
	private GameObject iosRestorePurchasesButton;
	[SerializeField]
	private GameObject iosCloudSaveOnButton;
	[SerializeField]
	private GameObject iosCloudSaveOffButton;
	[SerializeField]
	private GameObject vkButton;
	[SerializeField]
	private H_Achieves achievementsWindow;
	[SerializeField]
	private GameObject creditsButton;
	[SerializeField]
	private BaseWindow creditsWindow;
	[SerializeField]
	private GameObject[] socialButtons;

	private void Awake()
	{
		singletone = this;

		// This is a static event, so OnDestroy must remove the handler to keep a destroyed window
		// from being called.
		H_Localization.LanguageChanged += OnLanguageChanged;
		
		// These objects are destroyed on every Awake, so after that their fields compare equal to
		// null.
		Destroy(googlePlayButton);
		Destroy(iosRestorePurchasesButton);
		Destroy(iosCloudSaveOnButton);
		Destroy(iosCloudSaveOffButton);
		Destroy(agreementButton);
	}

	public void SetLanguage()
	{
		if (Language.value != SavesManager.Instance.Settings.lang)
		{
			H_Localization.SetLang((GameLanguage)Language.value);
		}
	}
	
	public void OnLanguageChanged() {
		// Only option index 1 shows vkButton; every other index hides it.
		if (Language.value == 1)
		{            
				vkButton.SetActive(true);			
		}
		else
		{
			vkButton.SetActive(false);
		}
		
		// Changing option text does not refresh a Dropdown's caption, so each caption is copied
		// again from its selected option.
		Language.captionText.text = Language.options[Language.value].text;

		// Each label is looked up by key, and the option's current text is passed as the second
		// argument.
		WaterQ.options[0].text = H_Localization.GetTextLang("low",  WaterQ.options[0].text);
		WaterQ.options[1].text = H_Localization.GetTextLang("mid",  WaterQ.options[1].text);
		WaterQ.options[2].text = H_Localization.GetTextLang("high",  WaterQ.options[2].text);
		WaterQ.captionText.text = WaterQ.options[WaterQ.value].text;

		Difficulty.options[0].text = H_Localization.GetTextLang("low", Difficulty.options[0].text);
		Difficulty.options[1].text = H_Localization.GetTextLang("mid", Difficulty.options[1].text);
		Difficulty.options[2].text = H_Localization.GetTextLang("high", Difficulty.options[2].text);
		Difficulty.captionText.text = Difficulty.options[Difficulty.value].text;		
	}

	private void OnEnable() {
		// Refreshes the labels whenever the component is enabled, not only when the language event
		// fires.
		OnLanguageChanged();
	}

	void OnDestroy()
	{
		H_Localization.LanguageChanged -= OnLanguageChanged;
	}

	public void SetResolution()
	{
		// The manual flag is handed over first and then cleared, and the caption's localisation
		// holder is synced last.
		H_Settings.singletone.SetResolution(Resolution.value, wasManualSetResolution);
		wasManualSetResolution = false;
		ResolutionChanged();
	}

	public void ResolutionItemOnPointerDown()
	{
		wasManualSetResolution = true;
	}

	public void SetDifficulty()
	{
		// Maps the selected index to a multiplier; for example, index 2 sends SetDifficulty(1.4).
		H_Settings.singletone.SetDifficulty(difficultyParam[Difficulty.value]);
	}

	public void OnMusicChanged(bool enabled)
	{
		// Music is on or off only: true sets volume 1.0 and false sets 0.
		if(enabled)
		{
			H_Settings.singletone.SetGlobalVolumeMusic(1.0f);
		}
		else
		{
			H_Settings.singletone.SetGlobalVolumeMusic(0f);
		}

	}
	
	public void OnSoundChanged(bool enabled)
	{
		if(enabled)
		{
			H_Settings.singletone.SetGlobalVolumeGame(1.0f);
		}
		else
		{
			H_Settings.singletone.SetGlobalVolumeGame(0);
		}
	}
	
	public override void Close()
	{
		base.Close();
	}
	
	public override void Open()
	{
		base.Open();
		SaveDataSettings settings = SavesManager.Instance.Settings;
		Language.value = settings.lang;
		Language.RefreshShownValue();
		WaterQ.value = settings.GraphicsQuality;
		WaterQ.RefreshShownValue();
		// Any volume above zero shows the toggle as on; for example, a saved 0.3 turns SndToggle
		// on.
		SndToggle.isOn = settings.soundVolume > 0;
		MusToggle.isOn = settings.musicVolume > 0;
		Wheel.isOn = settings.wheelEnabled;
		CamCinemat.value = settings.cinematicCameraDuration;
		CamSens.value = settings.mainCameraSensitivity;
		Autoshoot.isOn = settings.autoshoot;
		ClickToSwim.isOn = settings.clickToSwim;
		CamFallow.isOn = settings.cameraFollow;
		// Compares floats exactly with the saved multiplier. If none of 0.6, 1.0 or 1.4 matches,
		// Difficulty keeps its previous index.
		for (int i = 0; i < difficultyParam.Length; i++)
		{
			if (difficultyParam[i] == settings.difficulty)
			{
				Difficulty.value = i;
			}
		}
		Difficulty.RefreshShownValue();
		// Resolution's value is not read from settings here; it keeps the index that OnStart or
		// ResolutionUpdate set.
		Resolution.RefreshShownValue();
	}
	
	public void onGPGSButtonClicked()
	{

		
		
	}
	
	public void onAchievementsButtonClicked()
	{
		// Push runs before Open, so the current top window is hidden before the achievements
		// window shows.
		GUIWindowsController.Instance.Push(achievementsWindow);
		achievementsWindow.Open();
	}
	
	public void OnLeaderboardsButtonClicked()
    {
		H_Leaderboards.ShowLeaderboard();
    }
	
	public void OnCredirtsButtonClicked()
	{
		// The static counter on CreditsWindow goes up on every click, before the window opens.
		CreditsWindow.cheatCounter++;

		GUIWindowsController.Instance.Push(creditsWindow);
		creditsWindow.Open();
	}
	
	public void OnCloudSaveButtonClicked()
	{
		

	}

	public void onVKButtonClicked()
	{
		
	}

	public void onFBButtonClicked()
	{
		
	}

	public void OnStart()
	{

		Language.value = SavesManager.Instance.Settings.lang;
		WaterQ.value = SavesManager.Instance.Settings.GraphicsQuality;
		for (int i = 0; i < difficultyParam.Length; i++)
		{
			if (difficultyParam[i] == SavesManager.Instance.Settings.difficulty)
			{
				Difficulty.value = i;
			}
		}
		H_Settings.singletone.ResetSaves_btn = ResetSaves_btn;
		int resCnt = H_Settings.ResoultionCount;
		
		// Appends one "WxH" label for each resolution; for example, Vector2(1280, 720) gives
		// "1280x720". Options already in the list are kept, whereas ResolutionUpdate clears the
		// list first.
		for (int i = 0; i < resCnt; i++)
		{
			Vector2 res = H_Settings.GetResolution(i);
			Resolution.options.Add(
				new Dropdown.OptionData()
				{
					text = res.x.ToString() + "x" + res.y.ToString()
				});
		}
		// The saved index defaults to 0 and must be below resCnt for GetResolution and
		// Resolution.value to match.
		int resolIdx = PlayerPrefs.GetInt("resolSelected", 0);
		Vector2 resSelected = H_Settings.GetResolution(resolIdx);
		Resolution.value = resolIdx;
		Resolution.captionText.text = resSelected.x.ToString() + "x" + resSelected.y.ToString();
		ResolutionChanged();
	}

	public void OnRestorePurchasersClicked()
	{

	}

	public void ResolutionUpdate()
	{
		Resolution.options.Clear();
		// Builds exactly eight entries, so Resolution_List_W and Resolution_List_H need at least
		// eight items and the saved index must be below eight.
		for(int i =0;i<8;i++)
		{
			Resolution.options.Add(
			new Dropdown.OptionData()
			{
				text = H_Settings.Resolution_List_W[i].ToString()+"x"+ H_Settings.Resolution_List_H[i].ToString()
			});
		}
		int resolIdx = PlayerPrefs.GetInt("resolSelected", 0);
		Resolution.value = resolIdx;
		Resolution.captionText.text = H_Settings.Resolution_List_W[resolIdx].ToString()+"x"+H_Settings.Resolution_List_H[resolIdx].ToString();
		ResolutionChanged();
	}

	private void ResolutionChanged()
	{
		// If the caption carries an H_locaHolder, its LocaLink is set to the current resolution
		// label.
		H_locaHolder localizeOnEnable =Resolution.captionText.GetComponent<H_locaHolder>();
		if(localizeOnEnable != null)
		{
			localizeOnEnable.LocaLink = Resolution.captionText.text;
		}
	}

	public void OnGraphicsQualityChanged()
	{
		// Passes the raw dropdown index, with no mapping.
		H_Settings.singletone.OnChangedWaterQuality(WaterQ.value);
	}

	public void OnDifficultyChanged()
	{
		H_Settings.singletone.SetDifficulty(difficultyParam[Difficulty.value]);
	}
}
