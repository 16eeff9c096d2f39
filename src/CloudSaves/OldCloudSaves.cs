/*
 * Restores a player's progress from a cloud record that has already been split into sections:
 * element 0 is total play time, element 2 holds the profile fields, element 4 holds quest state,
 * and elements from 5 on are per-map save files. LoadCloudData compares cloud and local play time
 * and only continues when the cloud copy is not behind. It then builds a new profile, fills and
 * installs it, restores quests, makes sure a player ship exists, writes the map files and runs the
 * global load and save. LoadBaseCloud and LoadQuestsCloud read their fields through
 * GetDataFromStringArr, which advances the shared static cursor index.
 */
using System;
using System.IO;
using UnityEngine;

public static class OldCloudSaves
{
	private const char charForSplit = ';';

	private const char charForSplitInside = '/';

	/// <summary>
	/// Cursor into the array currently being parsed. LoadBaseCloud and LoadQuestsCloud each reset
	/// it to 0, so the two parsers must never run interleaved.
	/// </summary>
	private static int index;

	/// <summary>
	/// Returns false and keeps local saves only when local time is strictly greater; equal times
	/// choose the cloud. For example, local 05:00:00 against cloud 04:59:00 returns false. The
	/// TimeSpan.Parse call is outside any try, so a malformed first element throws to the caller.
	/// </summary>
	public static bool LoadCloudData(string[] cloudDataSplit)
	{
		TimeSpan timeSpan = TimeSpan.Parse(cloudDataSplit[0]);
		TimeSpan timeInGame = SingletonMonoBehaviour<SavesManager>.Instance.Settings.timeInGame;
		Debug.Log((object)$"cloudGameTime={timeSpan}, localGameTime={timeInGame}");
		if (timeInGame > timeSpan)
		{
			Debug.Log((object)"Using local saves");
			return false;
		}
		Debug.Log((object)"Using cloud saves");
		// Local play time is overwritten before any section is parsed, so it keeps the cloud value
		// even if later sections fail.
		SingletonMonoBehaviour<SavesManager>.Instance.Settings.timeInGame = timeSpan;
		Debug.Log((object)"!!Tempest data is started to load");
		try
		{
			Debug.Log((object)"!!Tempest cloud data base");
			SaveDataProfile saveDataProfile = new SaveDataProfile();
			saveDataProfile.CheckValues();
			try
			{
				LoadBaseCloud(cloudDataSplit[2], saveDataProfile);
			}
			catch (Exception ex)
			{
				Debug.LogError((object)ex);
			}
			// The profile is installed even when LoadBaseCloud threw partway through; fields after
			// the failing one keep whatever the new profile held.
			SingletonMonoBehaviour<SavesManager>.Instance.SetProfile(saveDataProfile);
			Debug.Log((object)"!!Tempest cloud data quests");
			try
			{
				LoadQuestsCloud(cloudDataSplit[4]);
			}
			catch (Exception ex)
			{
				Debug.LogError((object)ex);
			}
			if (T_Core.MyShip == null)
			{
				// Creates a player ship only when none exists. The negated Random.Range(1,
				// 49999999) gives a value from -49999998 to -1.
				T_Core.MySelf.InitShipAsPlayer(0, -UnityEngine.Random.Range(1, 49999999), ConfigPanel.FlagIndex, ConfigPanel.FracIndex, 0f, 0f, 180f, true);
			}
			Debug.Log((object)"!!Tempest cloud data map");
			try
			{
				LoadMaps(cloudDataSplit);
			}
			catch (Exception ex)
			{
				Debug.LogError((object)ex);
			}
			float posX = 0f;
			float posY = 0f;
			// LoadMap writes the position into posX/posY, which AfterLoadSetup then uses.
			SaveLoadUtils.LoadMap(ref posX, ref posY);
			SaveLoadUtils.AfterLoadSetup(true, true, true, true, posX, posY);
		}
		catch (InvalidCastException ex)
		{
			Debug.LogError((object)ex);
			H_Core.GLOBAL_LOAD();
			return false;
		}
		SetTutorCloud();
		H_Core.GLOBAL_LOAD(false, false, true);
		H_Core.GLOBAL_SAVE();
		H_Core.DisableTimeScale();
		Debug.Log((object)"!!Tempest data is loaded");
		return true;
	}

	/// <summary>
	/// Fields are read strictly in this order, so the order is the record format: adding or
	/// removing a read shifts every later field. Once the data runs out, reads return an empty
	/// string, int.Parse throws FormatException, and the caller catches it.
	/// </summary>
	public static void LoadBaseCloud(string cloudDataSplit, SaveDataProfile profile)
	{
		index = 0;
		string[] array = cloudDataSplit.Split('/');
		// Float fields have H_Core.rep_it replaced with H_Core.rep_on before parsing.
		profile.respawnPosX = float.Parse(GetDataFromStringArr(array).Replace(H_Core.rep_it, H_Core.rep_on));
		profile.respawnPosY = float.Parse(GetDataFromStringArr(array).Replace(H_Core.rep_it, H_Core.rep_on));
		profile.respawnMap = int.Parse(GetDataFromStringArr(array));
		profile.skills.repairValue = int.Parse(GetDataFromStringArr(array));
		profile.skills.repairLimit = int.Parse(GetDataFromStringArr(array));
		profile.skills.healChance = int.Parse(GetDataFromStringArr(array));
		profile.skills.healAuto = int.Parse(GetDataFromStringArr(array));
		profile.skills.shootDistance = int.Parse(GetDataFromStringArr(array));
		profile.skills.shootPrecision = int.Parse(GetDataFromStringArr(array));
		profile.skills.artefactEnergy = int.Parse(GetDataFromStringArr(array));
		profile.skills.artefactPower = int.Parse(GetDataFromStringArr(array));
		profile.skills.sailsManeurity = int.Parse(GetDataFromStringArr(array));
		profile.skills.sailsSpeed = int.Parse(GetDataFromStringArr(array));
		profile.skills.abordageDefence = int.Parse(GetDataFromStringArr(array));
		profile.skills.abordageDamage = int.Parse(GetDataFromStringArr(array));
		profile.currentArtefactPower = int.Parse(GetDataFromStringArr(array));
		profile.lastVisitedTown = GetDataFromStringArr(array);
		for (int i = 0; i < 10; i++)
		{
			profile.trophyCounter[i] = int.Parse(GetDataFromStringArr(array));
		}
		profile.map.year = int.Parse(GetDataFromStringArr(array));
		profile.map.month = int.Parse(GetDataFromStringArr(array));
		profile.map.day = int.Parse(GetDataFromStringArr(array));
		profile.depositAmount = int.Parse(GetDataFromStringArr(array));
		profile.map.time = float.Parse(GetDataFromStringArr(array).Replace(H_Core.rep_it, H_Core.rep_on));
		profile.map.currentMapNumber = int.Parse(GetDataFromStringArr(array));
		// One field is parsed and discarded so that the following fields stay aligned.
		int.Parse(GetDataFromStringArr(array));
		profile.piastresAmount = int.Parse(GetDataFromStringArr(array));
		// Ship hull and sail values alternate: case 0, sails 0, case 1, sails 1, and so on.
		for (int j = 0; j < 10; j++)
		{
			profile.shipCaseHP[j] = int.Parse(GetDataFromStringArr(array));
			profile.shipSailsHP[j] = int.Parse(GetDataFromStringArr(array));
		}
		profile.statistics.HAWK_far_shoot = int.Parse(GetDataFromStringArr(array));
		profile.statistics.RAM_hits = int.Parse(GetDataFromStringArr(array));
		profile.statistics.SPIDER_knipp_canonb = int.Parse(GetDataFromStringArr(array));
		profile.statistics.SNAKE_pois_canonb = int.Parse(GetDataFromStringArr(array));
		profile.statistics.distancePassed = int.Parse(GetDataFromStringArr(array));
		profile.statistics.questsDone = int.Parse(GetDataFromStringArr(array));
		profile.statistics.legendsDone = int.Parse(GetDataFromStringArr(array));
		profile.statistics.totalGold = int.Parse(GetDataFromStringArr(array));
		profile.statistics.totalTrade = int.Parse(GetDataFromStringArr(array));
		profile.statistics.canonballsShoot = int.Parse(GetDataFromStringArr(array));
		profile.statistics.canonballsMiss = int.Parse(GetDataFromStringArr(array));
		profile.statistics.kills = int.Parse(GetDataFromStringArr(array));
		profile.statistics.lose = int.Parse(GetDataFromStringArr(array));
		profile.statistics.abordagesTotal = int.Parse(GetDataFromStringArr(array));
		profile.statistics.abordagesFailed = int.Parse(GetDataFromStringArr(array));
		profile.statistics.timesEscaped = int.Parse(GetDataFromStringArr(array));
		profile.statistics.towersDestroyed = int.Parse(GetDataFromStringArr(array));
		profile.statistics.monstersKilled = int.Parse(GetDataFromStringArr(array));
		for (int k = 0; k < 30; k++)
		{
			profile.achievements.achievementValues[k] = int.Parse(GetDataFromStringArr(array));
			if (k == 28)
			{
				// Morale is derived from achievement 28; for example, a stored 35 gives morale 65.
				profile.morale = (int)(100 - profile.achievements.achievementValues[k]);
			}
		}
		for (int l = 0; l < 9; l++)
		{
			profile.fractions.fractionToPlayer[l] = int.Parse(GetDataFromStringArr(array));
		}
		// Each of the 64 slots always consumes one index field. It consumes an extra boolean only
		// when its perk link equals its own index and it is not an officer slot, so the field
		// count depends on how ConfigPanel's slots are set up.
		for (int m = 0; m < 64; m++)
		{
			profile.allSlotsEqIndx[m] = int.Parse(GetDataFromStringArr(array));
			EquipSlot_new equipSlot_new = ConfigPanel.Singleton.AllSlots_New[m];
			equipSlot_new.BuyedPerkSlot = true;
			if ((equipSlot_new.MyPerkLink_1 == equipSlot_new.Auto_InedxNumber || equipSlot_new.MyPerkLink_2 == equipSlot_new.Auto_InedxNumber) && equipSlot_new.EquipType != AWE_global.SlotType.Officer_Abordage && equipSlot_new.EquipType != AWE_global.SlotType.Officer_Canon && equipSlot_new.EquipType != AWE_global.SlotType.Officer_Parus)
			{
				equipSlot_new.BuyedPerkSlot = bool.Parse(GetDataFromStringArr(array));
			}
		}
		// 1200 items times three fields gives 3600 fields.
		for (int n = 0; n < 1200; n++)
		{
			profile.itemCount[n] = int.Parse(GetDataFromStringArr(array));
			profile.itemProduct[n] = int.Parse(GetDataFromStringArr(array));
			profile.itemWhere[n] = int.Parse(GetDataFromStringArr(array));
		}
		int num = array.Length - index;
		// When exactly five fields remain, they are scanned for "chptd1". On a match, DLC flags
		// are set and the method returns without reading the optional tail. Without a match, the
		// scan uses up every field, so all the following optional reads are skipped.
		if (num == 5)
		{
			while (index < array.Length)
			{
				if (GetDataFromStringArr(array).Contains("chptd1"))
				{
					SavesManager.Profile.purchases.dlc_unlock = 1;
					H_Core.DLC_LANDING = (H_Core.DLC_CHINE = true);
					H_Core.CheckQuestsActivation();
					return;
				}
			}
		}
		// Optional tail fields are read only while data remains; shorter records leave their
		// defaults. The order is teamPay, 20 totem buffs, then ship pairs 10 to 19.
		if (index < array.Length)
		{
			profile.teamPay = int.Parse(GetDataFromStringArr(array));
		}
		for (int num2 = 0; num2 < 20; num2++)
		{
			if (index < array.Length)
			{
				profile.totemBuffs[num2] = int.Parse(GetDataFromStringArr(array));
			}
		}
		for (int num3 = 10; num3 < 20; num3++)
		{
			if (index < array.Length)
			{
				profile.shipCaseHP[num3] = int.Parse(GetDataFromStringArr(array));
			}
			if (index < array.Length)
			{
				profile.shipSailsHP[num3] = int.Parse(GetDataFromStringArr(array));
			}
		}
		// The final field must equal "chptd1" exactly. Past the end it reads as empty and does not
		// match.
		if (GetDataFromStringArr(array) == "chptd1")
		{
			SavesManager.Profile.purchases.dlc_unlock = 1;
			H_Core.DLC_LANDING = (H_Core.DLC_CHINE = true);
			H_Core.CheckQuestsActivation();
		}
	}

	private static void SetTutorCloud()
	{
		// Camera rotation input is enabled only when the global map is not shown.
		SavesManager.Profile.tutorialFinished = true;
		if (!NewGlobalMap.MapShowed)
		{
			H_camera.CurCamera.Rot_By_LMB_or_Finger = true;
			H_camera.CurCamera.Rot_By_RMB_or_TwoFingers = true;
		}
	}

	/// <summary>
	/// Walks NewEventsList in order, reading per event EXE, ENABLE, two day counters, two booleans,
	/// and then the per-step saved values. The number of fields per event depends on its SCR setup.
	/// Parsing stops at the first event whose leading field is not an integer, including an empty
	/// read at the end, and later events are left unchanged.
	/// </summary>
	public static void LoadQuestsCloud(string cloudDataSplit)
	{
		index = 0;
		string[] array = cloudDataSplit.Split('/');
		foreach (NewEvent newEvents in Events.Singletone.NewEventsList)
		{
			Debug.Log((object)newEvents.ToString());
			if (array.Length < index)
			{
				break;
			}
			int num = 0;
			if (!int.TryParse(GetDataFromStringArr(array), out num))
			{
				break;
			}
			newEvents.EXE.Set(num);
			newEvents.debug_EXE = newEvents.EXE.Get();
			newEvents.ENABLE.Set(int.Parse(GetDataFromStringArr(array)));
			newEvents.DaysTo_Block.Set(int.Parse(GetDataFromStringArr(array)));
			newEvents.DaysTo_Unblock.Set(int.Parse(GetDataFromStringArr(array)));
			newEvents.NewQwestInJournal = bool.Parse(GetDataFromStringArr(array));
			newEvents.ShowOnMap = bool.Parse(GetDataFromStringArr(array));
			for (int i = 0; i < newEvents.SCR.Count; i++)
			{
				// Visuals of steps after the current EXE step are hidden; for example, EXE 2 hides
				// SCR[3] onward. Visuals are never re-enabled here.
				if (newEvents.SCR[i].visualComponent != null && i > newEvents.EXE.Get())
				{
					newEvents.SCR[i].visualComponent.SetActive(false);
				}
				// A step stores an int or journal value only when its save key is not none, so
				// steps without keys consume no fields.
				if (newEvents.SCR[i].param_int_save != ESaveHashTableNames.none)
				{
					newEvents.SCR[i].param_int_save.Set(int.Parse(GetDataFromStringArr(array)));
				}
				if (newEvents.SCR[i].param_journ_save != ESaveHashTableNames.none)
				{
					newEvents.SCR[i].param_journ_save.Set(int.Parse(GetDataFromStringArr(array)));
				}
				if (newEvents.SCR[i].param_bool.Count <= 0)
				{
					continue;
				}
				for (int j = 0; j < newEvents.SCR[i].param_bool.Count; j++)
				{
					newEvents.SCR[i].param_bool[j] = bool.Parse(GetDataFromStringArr(array));
				}
			}
		}
	}

	/// <summary>
	/// Element i is written to "nw_save1" + (i - 5) + ".save"; for example, element 7 goes to
	/// nw_save12.save. Empty elements are skipped and leave any existing file untouched.
	/// FileMode.Create replaces the file's contents.
	/// </summary>
	public static void LoadMaps(string[] cloudDataSplit)
	{
		for (int i = 5; i < cloudDataSplit.Length; i++)
		{
			int num = i - 5;
			if (string.IsNullOrEmpty(cloudDataSplit[i]))
			{
				continue;
			}
			string persistentFilePath = SaveLoadUtils.GetPersistentFilePath("nw_save1" + num + ".save");
			try
			{
				byte[] value = Convert.FromBase64String(cloudDataSplit[i]);
				using (FileStream output = new FileStream(persistentFilePath, FileMode.Create))
				{
					using (BinaryWriter binaryWriter = new BinaryWriter(output))
					{
						binaryWriter.Write(value);
					}
				}
			}
			catch (Exception ex)
			{
				Debug.Log((object)("Cloud load maps exception: " + ex));
				File.WriteAllText(persistentFilePath, cloudDataSplit[i]);
			}
		}
	}

	/// <summary>
	/// Returns the element at index and advances the cursor. Past the end, it returns an empty
	/// string and leaves index unchanged.
	/// </summary>
	private static string GetDataFromStringArr(string[] stringArr)
	{
		if (index >= stringArr.Length)
		{
			return string.Empty;
		}
		string result = stringArr[index];
		index++;
		return result;
	}
}
