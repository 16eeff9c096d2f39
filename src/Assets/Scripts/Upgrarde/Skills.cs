/*
 * Drives the skill upgrade window over the loaded save profile: it turns 50 XP into a skill point,
 * spends points to raise one of twelve skill values, and refunds points on reset. The twelve
 * skills form six pairs (indices 0–1, 2–3 … 10–11), and each pair shares a level total. Once one
 * member of a pair has levels, the other is locked. Every change ends in RefreshSkillWindow, which
 * redraws counts, level markers, locks and the selection. profile stays null until SavesManager
 * reports a load or SetSpecialProfile is called.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Newtonsoft.Json;

public class Skills : SingletonMonoBehaviour<Skills>
{
	public RectTransform BookPanel, XpPointsPanel;
	public Text BooksHave;
	public Text Desription;
	public RectTransform Selector;
	public RectTransform[] ButtonsPos;
	public GameObject[] ButtonsLOCK;
	public GameObject LearnBtn, ResetBtn;
	public Text XpPointsCount;
	public Text[] SkillLevelTexts, SkillLevelPrices;
	public Image[] SkillLevelImages;
	public GameObject[] LearnedRepair, LearnedHeal, LearnedShoot, LearnedArtef, LearnedSail,LearnedAbord;
	/// <summary>
	/// Static, so the selection is shared by all instances and survives closing the window; -1
	/// means nothing is selected.
	/// </summary>
	static int skillSelected = -1;
	public static int SkillSelected { get { return skillSelected; } }
	public HelpContentData HelpData;

    /// <summary>
    /// Cost in skill points of one level; also scales the reset refund.
    /// </summary>
    public static int SkillPrice { get { return 1; } }
    public static Tovar SkillCurrency { get { return TowarListLoad.Skill_pointTowar; } }
    public static Sprite SkillCurrencyIcon { get { return TowarListLoad.Skill_pointTowar.spriteIcon; } }


    /// <summary>
    /// Null until OnProfileLoaded or SetSpecialProfile runs; every method below reads it.
    /// </summary>
    SaveDataProfile profile;

    public void WriteBook()
	{
		// Converting needs at least 50 XP points; the exchange only runs if the player confirms,
		// so nothing is charged on "no".
		if (profile.GetTowarCountUNIVERSAL(TowarListLoad.XP_pointTowar._SysIndex) >= 50)
		{
			Action Buy =
				() =>
				{
					profile.AddTovarUNIVERSAL(TowarListLoad.Skill_pointTowar._SysIndex);
					profile.ChangeXpPoints(-50);
                    H_Notify.AddNotify(TowarListLoad.Skill_pointTowar.spriteIcon, 3, false, "+1");
                    // Updates ConfigPanel before redrawing this window so both show the new point
                    // count.
                    ConfigPanel.Singleton.RefreshAvailableSkillPoint();
					ConfigPanel.Singleton.Call_BACK();
					ConfigPanel.Singleton.CallHeroXP();
					RefreshSkillWindow();
				};

			H_Message.ShowMessage("WriteConfirm", "yes", "no", Buy, null, null);
		}
		else 
		{
			H_Message.ShowMessage("WriteNotEnought", "ok", (System.Action)null, null);
		}
	}

    public void ResetAct()
	{
		H_Message.ShowMessage("ask_reset", "yes", "no", ResetSkillsConfirm, null, null);
	}

	void ResetSkillsConfirm()
	{
        // Greyed out before the reset; RefreshSkillWindow below recomputes its state from the new
        // totals.
        ResetBtn.GetComponent<Button>().interactable = false;
        ResetBtn.transform.GetChild(0).GetComponent<Text>().color = new Color32(81, 86, 90, 159);
        int sum = profile.skills.Summ;
        profile.skills.ResetValues();
        // Sum is read before ResetValues runs. The refund is two fewer than the total, times
        // SkillPrice: a total of 5 returns (5 - 2) * 1 = 3 points.
        int backCount = (sum - 2) * SkillPrice;
        profile.AddTovarUNIVERSAL(SkillCurrency._SysIndex, backCount);
        H_Notify.AddNotify(SkillCurrencyIcon, 3, false, "+" + backCount.ToString());
        RefreshSkillWindow();
        // Recomputes ship parameters so the reset skill values take effect.
        ConfigPanel.CalculateShipParametrs(true, true);
    }

    public void Learn()
    {
        // One point is spent before the level is applied; the lock and the group limit are checked
        // only in SelectSkill, which decides whether LearnBtn is shown.
        profile.DecTowarUNIVERSAL(SkillCurrency._SysIndex, SkillPrice);
        H_Notify.AddNotify(SkillCurrencyIcon, 3, false, "-" + SkillPrice, false, true);

        var skills = profile.skills;
        // Each index raises one field, two indices per group, in the same pair order as
        // SelectSkill and ButtonsPos.
        if (skillSelected == 0)
            skills.repairValue += 1;
        if (skillSelected == 1)
            skills.repairLimit += 1;
        if (skillSelected == 2)
            skills.healChance += 1;
        if (skillSelected == 3)
            skills.healAuto += 1;
        if (skillSelected == 4)
            skills.shootDistance += 1;
        if (skillSelected == 5)
            skills.shootPrecision += 1;
        if (skillSelected == 6)
            skills.artefactEnergy += 1;
        if (skillSelected == 7)
            skills.artefactPower += 1;
        if (skillSelected == 8)
            skills.sailsManeurity += 1;
        if (skillSelected == 9)
            skills.sailsSpeed += 1;
        if (skillSelected == 10)
            skills.abordageDefence += 1;
        if (skillSelected == 11)
            skills.abordageDamage += 1;
        RefreshSkillWindow();
        ConfigPanel.CalculateShipParametrs(true, true);
        // When index 6 is learned, the artefact power bar is rescaled to currentArtefactPower /
        // __ArtefMagicMax after the recalculation; the zero check keeps the division defined, and
        // it is skipped when ActiveArtefacts is -1.
        if (skillSelected == 6 && ConfigPanel.__ArtefMagicMax != 0 && ConfigPanel.ActiveArtefacts != -1)
            NewControlling.singletone.ArtefactPower.value = (float)profile.currentArtefactPower / (float)ConfigPanel.__ArtefMagicMax; 
    }

	public void ResetSkillsWindow()
	{
		// Clears the selection before the refresh so it hides Selector and LearnBtn instead of
		// re-selecting; the texts are blanked afterwards because the refresh does not touch them.
		skillSelected = -1;
		RefreshSkillWindow();
		Desription.text = "";
		foreach (var c in SkillLevelTexts)
		{
			c.text = "";
		}
	}

	public void RefreshSkillWindow()
	{
		int amount = profile.GetTowarCountUNIVERSAL(SkillCurrency._SysIndex);
        ConfigPanel.Singleton.RefreshAvailableSkillPoint();
        BooksHave.text = amount.ToString();
		if (skillSelected == -1)
		{
			Selector.gameObject.SetActive(false);
			LearnBtn.SetActive(false);
		}
		else
		{
			// Re-selecting rebuilds the texts and the Learn button against the current point
			// count.
			SelectSkill(skillSelected);
		}
		int sum = 0;
		var skills = profile.skills;
		// A group's level total is the sum of its two fields, cast to int; sum collects all six
		// totals for the reset rule.
		int temp = (int)(skills.repairLimit + skills.repairValue);
		sum += temp;
		for (int i = 0; i < LearnedRepair.Length; i++)
		{
			// Markers fill from the end of the array: with temp 2 and four markers, 3 - i < 2
			// holds only for i = 2 and 3.
			LearnedRepair[i].SetActive(3 - i < temp);
		}
		temp = (int)(skills.healAuto + skills.healChance);
		sum += temp;
		for (int i = 0; i < LearnedHeal.Length; i++)
		{
			LearnedHeal[i].SetActive(3 - i < temp);
		}
		temp = (int)(skills.shootDistance + skills.shootPrecision);
		sum += temp;
		for (int i = 0; i < LearnedShoot.Length; i++)
		{
			LearnedShoot[i].SetActive(3 - i < temp);
		}
		temp = (int)(skills.artefactPower + skills.artefactEnergy);
		sum += temp;
		for (int i = 0; i < LearnedArtef.Length; i++)
		{
			LearnedArtef[i].SetActive(3 - i < temp);
		}
		temp = (int)(skills.sailsManeurity + skills.sailsSpeed);
		sum += temp;
		for (int i = 0; i < LearnedSail.Length; i++)
		{
			LearnedSail[i].SetActive(3 - i < temp);
		}
		temp = (int)(skills.abordageDefence + skills.abordageDamage);
		sum += temp;
		for (int i = 0; i < LearnedAbord.Length; i++)
		{
			LearnedAbord[i].SetActive(3 - i < temp);
		}

        // Reset is offered only once at least 3 levels are learned in total.
        ResetBtn.GetComponent<Button>().interactable = sum >= 3; 
        if (sum >= 3) ResetBtn.transform.GetChild(0).GetComponent<Text>().color = new Color32(107, 177, 231, 211);
        else ResetBtn.transform.GetChild(0).GetComponent<Text>().color = new Color32(81, 86, 90, 159);

		// A button's lock shows when the other skill of its pair has levels: button 0 raises
		// repairValue but locks on repairLimit.
		ButtonsLOCK[0].SetActive(skills.repairLimit != 0);
		ButtonsLOCK[1].SetActive(skills.repairValue != 0);
		ButtonsLOCK[2].SetActive(skills.healAuto != 0);
		ButtonsLOCK[3].SetActive(skills.healChance != 0);
		ButtonsLOCK[4].SetActive(skills.shootPrecision != 0);
		ButtonsLOCK[5].SetActive(skills.shootDistance != 0);
		ButtonsLOCK[6].SetActive(skills.artefactPower != 0);
		ButtonsLOCK[7].SetActive(skills.artefactEnergy != 0);
		ButtonsLOCK[8].SetActive(skills.sailsSpeed != 0);
		ButtonsLOCK[9].SetActive(skills.sailsManeurity != 0);
		ButtonsLOCK[10].SetActive(skills.abordageDamage != 0);
		ButtonsLOCK[11].SetActive(skills.abordageDefence != 0);
	}

	public void SelectSkill(int index)
	{
		int amount = profile.GetTowarCountUNIVERSAL(SkillCurrency._SysIndex);
		skillSelected = index;
		Selector.gameObject.SetActive(true);
        // Precondition: index is 0..11, to fit ButtonsPos and ButtonsLOCK.
        Selector.position = ButtonsPos[index].position;
        string txt = H_Localization.GetTextLang("skill_" + index);
        // Localized text is the description, then "##", then level texts separated by "##"; a
        // single '#' in the description becomes a line break. Without "##", IndexOf gives -1 and
        // Substring throws. Example: "A#B##L1##L2##L3##L4" gives the description "A\nB" and levels
        // L1 to L4.
        int endingIndex = txt.IndexOf("##");
        string desc = txt.Substring(0, endingIndex).Replace('#', '\n');
        Desription.text = desc;
        // The remainder starts with "##", so RemoveEmptyEntries drops the empty piece before it.
        string[] levels = txt.Substring(endingIndex, txt.Length - endingIndex).Split(new string[] { "##" }, StringSplitOptions.RemoveEmptyEntries);
        if (levels.Length == 4)
        {
            for (int i = 0; i < 4; i++)
            {
                SkillLevelTexts[i].text = levels[i];
            }
            var skills = profile.skills;
            int sum = 0;
            // Indices come in pairs per group, so the upper bound of each branch picks the group.
            if (index <= 1)
                sum = (int)(skills.repairLimit + skills.repairValue);
            else if (index <= 3)
                sum = (int)(skills.healChance + skills.healAuto);
            else if (index <= 5)
                sum = (int)(skills.shootDistance + skills.shootPrecision);
            else if (index <= 7)
                sum = (int)(skills.artefactEnergy + skills.artefactPower);
            else if (index <= 9)
                sum = (int)(skills.sailsManeurity + skills.sailsSpeed);
            else if (index <= 11)
                sum = (int)(skills.abordageDefence + skills.abordageDamage);
            // Learn is shown only with enough points, when this skill's pair partner has no
            // levels, and while the group total is below 4.
            LearnBtn.SetActive(amount >= SkillPrice && !ButtonsLOCK[index].activeSelf && sum < 4);
        }
        else Debug.LogError("Wrong skill levels");
	}

	override protected void Awake()
	{
		base.Awake();
		// profile is assigned through this callback once SavesManager reports a load.
		SavesManager.Subscribe(OnProfileLoaded);
        BookPanel.gameObject.SetActive(true);
		// Removes the XP panel and the per-level price and icon elements, keeping the book panel
		// and the level texts.
		Destroy(XpPointsPanel.gameObject);
		foreach (var son in SkillLevelPrices)
		{
			Destroy(son.gameObject);
		}
		foreach (var son in SkillLevelImages)
		{
			Destroy(son.gameObject);
		}
	}

	void OnProfileLoaded(object obj)
	{
		profile = SavesManager.Profile;
    }


	void OnDestroy()
	{
        // Unsubscribes so SavesManager no longer calls back into the destroyed component.
        SavesManager.Unsubscribe(OnProfileLoaded);
	}



    void OnEnable()
    {
        //LOCALIZATION//
        H_Localization.LanguageChanged += OnLanguageChanged;
    }
    void OnDisable()
    {
        //LOCALIZATION//
        H_Localization.LanguageChanged -= OnLanguageChanged;
    }
    void OnLanguageChanged()
    {
        // Redraws only the selection and the texts in the new language; unlike SelectSkill, it
        // leaves LearnBtn as it is.
        if (skillSelected == -1)
            return;
        Selector.gameObject.SetActive(true);
        Selector.position = ButtonsPos[skillSelected].position;
        string txt = H_Localization.GetTextLang("skill_" + skillSelected);
        int endingIndex = txt.IndexOf("##");
        string desc = txt.Substring(0, endingIndex).Replace('#', '\n');
        Desription.text = desc;
        string[] levels = txt.Substring(endingIndex, txt.Length - endingIndex).Split(new string[] { "##" }, StringSplitOptions.RemoveEmptyEntries);
        if (levels.Length == 4)
        {
            for (int i = 0; i < 4; i++)
            {
                SkillLevelTexts[i].text = levels[i];
            }
        }
    }

    public void SetSpecialProfile(SaveDataProfile profile_)
    {
        // A non-null profile overrides the loaded one; null falls back to SavesManager.Profile.
        if (profile_ != null)
            profile = profile_;
        else OnProfileLoaded(null);
    }
}
