/*
 * Loads and saves the settings, profile and event-state files, and builds and applies one text
 * blob for cloud sync. Each file is a header line starting with TSF, followed by JSON. The
 * profile, events and cloud headers also carry a SHA-256 hex hash of the JSON, which Parse checks
 * before deserializing; settings are written and read without a hash. All JSON goes through one
 * lazily built JsonSerializerSettings, whose binder limits named types to the save-data assembly.
 * Profile and events live in timestamp-named folders chosen by GetSaveFolder, which prunes older
 * backups, and Subscribe replays the profile-loaded event for late listeners.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;

public class SavesManager : SingletonMonoBehaviour<SavesManager>
{
	/// <summary>
	/// Stripped from the hash part of a header, so a trailing carriage return, as in a CRLF cloud
	/// string, does not break the comparison.
	/// </summary>
	public readonly char[] TRIM_CHARS = new char[2] { '\n', '\r' };

	public const string SAVE_ID = "TSF";

	private const int BACKUPS_COUNT = 3;

	private const string FOLDER_FORMAT = "yyyy-MM-dd-HH-mm-ss";

	[ShowInInspector]
	private SaveDataSettings settings = new SaveDataSettings();

	[ShowInInspector]
	private SaveDataProfile profile = new SaveDataProfile();

	/// <summary>
	/// Shared by every serialize and deserialize call. LoadEvents and SaveEvents change its
	/// DefaultValueHandling for one call and then set it back to Include.
	/// </summary>
	private JsonSerializerSettings serializationSettings;

	/// <summary>
	/// Static and set only in SetProfile. Subscribe reads it to decide whether to replay the load
	/// notification.
	/// </summary>
	private static bool isProfileLoaded;

	public SaveDataSettings Settings
	{
		get
		{
			return settings;
		}
	}

	/// <summary>
	/// These static shortcuts go through Instance on each call, so they reflect whatever profile
	/// SetProfile last assigned.
	/// </summary>
	public static SaveDataProfile Profile
	{
		get
		{
			return Instance.profile;
		}
	}

	public static SaveDataSkills Skills
	{
		get
		{
			return Instance.profile.skills;
		}
	}

	public static SaveDataStatistics Statictics
	{
		get
		{
			return Instance.profile.statistics;
		}
	}

	public static SaveDataFractions Fractions
	{
		get
		{
			return Instance.profile.fractions;
		}
	}

	/// <summary>
	/// Unlike CreateSettings, this returns a checked profile without making it the current one.
	/// </summary>
	public SaveDataProfile CreateProfile()
	{
		SaveDataProfile saveDataProfile = new SaveDataProfile();
		saveDataProfile.CheckValues();
		return saveDataProfile;
	}

	/// <summary>
	/// Replaces the current settings with checked defaults but raises no OnSettingsLoaded event,
	/// unlike SetSettings.
	/// </summary>
	public SaveDataSettings CreateSettings()
	{
		settings = new SaveDataSettings();
		settings.CheckValues();
		return settings;
	}

	public void SetSettings(SaveDataSettings settings)
	{
		this.settings = settings;
		InGameEventManager.SendEvent(InGameEvents.OnSettingsLoaded);
		Log.OutDebug("settings loaded");
	}

	/// <summary>
	/// Raises OnProfileLoaded and marks the profile as loaded, so any later Subscribe call fires
	/// its handler at once.
	/// </summary>
	public void SetProfile(SaveDataProfile profile)
	{
		this.profile = profile;
		InGameEventManager.SendEvent(InGameEvents.OnProfileLoaded);
		isProfileLoaded = true;
		Log.OutDebug("profile loaded");
	}

	/// <summary>
	/// Reads without a hash check, to match SaveSettings, which writes a bare TSF header. If no
	/// usable file exists, fresh defaults take the OS-derived language. Either way, CheckValues
	/// runs before the settings become current.
	/// </summary>
	public void LoadSettings()
	{
		string persistentFilePath = SaveLoadUtils.GetPersistentFilePath("settings.tsf", "Settings");
		SaveDataSettings saveDataSettings = LoadFile<SaveDataSettings>(persistentFilePath, false);
		if (saveDataSettings == null)
		{
			saveDataSettings = new SaveDataSettings();
			saveDataSettings.language = SaveDataSettings.SelectLanguage();
		}
		saveDataSettings.CheckValues();
		SetSettings(saveDataSettings);
	}

	/// <summary>
	/// Always reads from the newest timestamp folder. A missing or rejected file gives a new
	/// profile flagged isLegendsFixed, while a loaded one is marked tutorialFinished. The version
	/// is forced to 2 before the check and publish.
	/// </summary>
	public void LoadProfile()
	{
		string persistentFilePath = SaveLoadUtils.GetPersistentFilePath("profile.tsf", GetSaveFolder(true));
		profile = LoadFile<SaveDataProfile>(persistentFilePath);
		if (profile == null)
		{
			profile = new SaveDataProfile();
			profile.isLegendsFixed = true;
		}
		else
		{
			profile.tutorialFinished = true;
		}
		profile.version = 2;
		profile.CheckValues();
		SetProfile(profile);
		Log.OutDebug("profile loaded");
	}

	/// <summary>
	/// Populate gives members absent from the JSON their declared default values; it pairs with
	/// SaveEvents, which leaves defaults out when writing. LoadFile catches parse errors, so a
	/// broken file still lets the setting return to Include.
	/// </summary>
	public void LoadEvents()
	{
		CheckSerializationSettings();
		serializationSettings.DefaultValueHandling = DefaultValueHandling.Populate;
		SaveDataEvents events = null;
		string persistentFilePath = SaveLoadUtils.GetPersistentFilePath("events.tsf", GetSaveFolder(true));
		events = LoadFile<SaveDataEvents>(persistentFilePath);
		serializationSettings.DefaultValueHandling = DefaultValueHandling.Include;
		ApplyLoadedEvents(events);
		Log.OutDebug("events loaded");
	}

	/// <summary>
	/// Copies saved state onto the live event list, matched by id. Ids that are not found (-1) are
	/// skipped, and null input does nothing. Commands are matched by position up to the shorter
	/// list, and visuals of commands past the saved EXE are hidden. Int and journal values are
	/// copied only into slots that are already non-null. Bool values are copied one by one up to
	/// the shorter list, except for ShowChoiceWindow commands.
	/// </summary>
	private void ApplyLoadedEvents(SaveDataEvents events)
	{
		if (events == null || events.events == null)
		{
			return;
		}
		foreach (SaveDataEvent saveDataEvent in events.events)
		{
			int eventIndex = Events.Singletone.GetEventIndex(saveDataEvent.id);
			if (eventIndex == -1)
			{
				continue;
			}
			NewEvent newEvent = Events.Singletone.NewEventsList[eventIndex];
			newEvent.EXE = saveDataEvent.EXE;
			newEvent.debug_EXE = saveDataEvent.EXE;
			newEvent.ENABLE = (saveDataEvent.enabled ? 1 : 0);
			newEvent.NewQwestInJournal = saveDataEvent.newQwest;
			newEvent.DaysTo_Block = saveDataEvent.toBlock;
			newEvent.DaysTo_Unblock = saveDataEvent.toUnblock;
			newEvent.ShowOnMap = saveDataEvent.showOnMap;
			for (int j = 0; j < saveDataEvent.commands.Length; j++)
			{
				if (j >= newEvent.SCR.Count)
				{
					break;
				}
				CMD cMD = newEvent.SCR[j];
				SaveDataCommand saveDataCommand = saveDataEvent.commands[j];
				if ((UnityEngine.Object)cMD.visualComponent != (UnityEngine.Object)null && j > (int)newEvent.EXE)
				{
					cMD.visualComponent.SetActive(false);
				}
				if (cMD.param_int_save != null)
				{
					cMD.param_int_save = saveDataCommand.intP;
				}
				if (cMD.param_journ_save != null)
				{
					cMD.param_journ_save = saveDataCommand.journP;
				}
				if (cMD.type == CommandTypes.ShowChoiceWindow || cMD.param_bool.Count <= 0 || saveDataCommand.boolP == null)
				{
					continue;
				}
				for (int k = 0; k < cMD.param_bool.Count && k < saveDataCommand.boolP.Count; k++)
				{
					cMD.param_bool[k] = saveDataCommand.boolP[k];
				}
			}
		}
	}

	public void ResetEvents()
	{
		Events.Singletone.HideCurrentExeVisual();
		Events.Singletone.ResetEvents();
	}

	/// <summary>
	/// Expects the CreateCloudSave format: a header up to the first newline, then JSON. With no
	/// newline, Substring throws. On a hash mismatch, Parse returns null and the next member access
	/// throws. Both cases end in the outer catch and return false. The cloud copy is rejected when
	/// its play time is below the local one, unless a local profile exists and the cloud profile
	/// lacks isLegendsFixed.
	/// </summary>
	public bool LoadCloudSave(string save)
	{
		try
		{
			string header = save.Substring(0, save.IndexOf('\n'));
			string data = save.Substring(header.Length + 1);
			CloudDataContainer cloudDataContainer = Parse<CloudDataContainer>(header, data);
			if (settings == null)
			{
				CreateSettings();
			}
			if (cloudDataContainer.timeInGame < Instance.Settings.timeInGame && (profile == null || cloudDataContainer.profile.isLegendsFixed))
			{
				Debug.Log("LoadCloudSave(...): cloud save is outdated: cloudTime=" + cloudDataContainer.timeInGame + ", localTime=" + Instance.Settings.timeInGame);
				return false;
			}
			SetProfile(cloudDataContainer.profile);
			ApplyLoadedEvents(cloudDataContainer.events);
			settings.difficulty = cloudDataContainer.difficulty;
			settings.timeInGame = cloudDataContainer.timeInGame;
			// The container's profile is the object SetProfile just made current, so this marks
			// the live profile.
			cloudDataContainer.profile.tutorialFinished = true;
			// maps and mapsIDs are parallel arrays. Each Base64 entry is decoded and written over
			// the matching local map file.
			for (int i = 0; i < cloudDataContainer.maps.Length; i++)
			{
				string path = SaveLoadUtils.GetPersistentFilePath("nw_save1" + cloudDataContainer.mapsIDs[i] + ".save");
				byte[] bytes = System.Convert.FromBase64String(cloudDataContainer.maps[i]);
				using (FileStream output = new FileStream(path, FileMode.Create))
				{
					using (BinaryWriter binaryWriter = new BinaryWriter(output))
					{
						binaryWriter.Write(bytes);
					}
				}
			}
			// Creates a player ship when none exists, before map loading and setup run.
			if ((UnityEngine.Object)T_Core.MyShip == (UnityEngine.Object)null)
			{
				T_Core.MySelf.InitShipAsPlayer(0, -UnityEngine.Random.Range(1, 49999999), ConfigPanel.FlagIndex, ConfigPanel.FracIndex, 0f, 0f, 180f, true);
			}
			float i_num = 0f;
			float i_num2 = 0f;
			// A broken map section is logged and skipped. Setup then runs with whatever LoadMap
			// left in i_num and i_num2, which start at zero.
			try
			{
				SaveLoadUtils.LoadMap(ref i_num, ref i_num2);
			}
			catch (Exception ex)
			{
				Debug.LogError(ex);
				Debug.LogError("map section save data is broken");
			}
			SaveLoadUtils.AfterLoadSetup(true, true, true, true, i_num, i_num2);
			if (H_Core.DLC_TOWN && (UnityEngine.Object)OurTownScript.Singleton != (UnityEngine.Object)null)
			{
				OurTownScript.Singleton.UpdateTownEve();
				OurTownScript.Singleton.ValidateTown();
			}
			H_Core.GLOBAL_SAVE(true, true, true, true);
			return true;
		}
		catch (Exception ex2)
		{
			Debug.LogError(ex2);
			Debug.LogError("Cloud save data is broken");
			return false;
		}
	}

	/// <summary>
	/// Produces the text LoadCloudSave accepts: TSF, the hash of the JSON, a newline, then the JSON
	/// of profile, events, maps, difficulty and play time.
	/// </summary>
	public string CreateCloudSave()
	{
		CheckSerializationSettings();
		CloudDataContainer cloudDataContainer = new CloudDataContainer();
		cloudDataContainer.profile = profile;
		cloudDataContainer.events = SaveLoadUtils.GetEventsSaveData();
		SaveLoadUtils.SaveMaps(cloudDataContainer);
		cloudDataContainer.difficulty = settings.difficulty;
		cloudDataContainer.timeInGame = settings.timeInGame;
		string text = JsonConvert.SerializeObject(cloudDataContainer, serializationSettings);
		return "TSF" + GetHash(text) + "\n" + text;
	}

	/// <summary>
	/// Writes a header of TSF alone, which LoadSettings reads with hashCheck false, so the two must
	/// stay in step. Only IOException is caught here.
	/// </summary>
	public void SaveSettings()
	{
		CheckSerializationSettings();
		try
		{
			string text = JsonConvert.SerializeObject(settings, serializationSettings);
			StreamWriter streamWriter = File.CreateText(SaveLoadUtils.GetPersistentFilePath("settings.tsf", "Settings"));
			streamWriter.Write("TSF\n" + text);
			streamWriter.Close();
		}
		catch (IOException ex)
		{
			Debug.LogError(ex);
		}
	}

	/// <summary>
	/// Ignore leaves members equal to their defaults out of the JSON, and LoadEvents restores them
	/// with Populate. GetSaveFolder(false) may prune old backup folders or return a new folder
	/// name.
	/// </summary>
	public void SaveEvents(SaveDataEvents events)
	{
		CheckSerializationSettings();
		serializationSettings.DefaultValueHandling = DefaultValueHandling.Ignore;
		string text = JsonConvert.SerializeObject(events, serializationSettings);
		serializationSettings.DefaultValueHandling = DefaultValueHandling.Include;
		try
		{
			StreamWriter streamWriter = File.CreateText(SaveLoadUtils.GetPersistentFilePath("events.tsf", GetSaveFolder(false)));
			streamWriter.Write("TSF" + GetHash(text) + "\n" + text);
			streamWriter.Close();
		}
		catch (IOException ex)
		{
			Debug.LogError(ex);
		}
	}

	public void SaveProfile()
	{
		// DLC flags are OR-ed between the profile and H_Core and written back to both, so once
		// either side is true both stay true. For example, profile false and H_Core true gives
		// true in each.
		Profile.dlcLanding = (H_Core.DLC_LANDING = Profile.dlcLanding || H_Core.DLC_LANDING);
		Profile.dlcChine = (H_Core.DLC_CHINE = Profile.dlcChine || H_Core.DLC_CHINE);
		Profile.dlcTown = (H_Core.DLC_TOWN = Profile.dlcTown || H_Core.DLC_TOWN);
        CheckSerializationSettings();
        string text = JsonConvert.SerializeObject(profile, serializationSettings);
        try
        {
			StreamWriter streamWriter = File.CreateText(SaveLoadUtils.GetPersistentFilePath("profile.tsf", GetSaveFolder(false)));
			streamWriter.Write("TSF" + GetHash(text) + "\n" + text);
			streamWriter.Close();
		}
		catch (Exception ex)
		{
			Debug.LogError(ex);
		}
	}

	/// <summary>
	/// SHA-256 of the UTF-8 bytes as 64 lowercase hex digits, the form Parse compares against the
	/// header.
	/// </summary>
	private string GetHash(string data)
	{
		SHA256Managed sHA256Managed = new SHA256Managed();
		byte[] array = sHA256Managed.ComputeHash(Encoding.UTF8.GetBytes(data), 0, Encoding.UTF8.GetByteCount(data));
		string text = "";
		byte[] array2 = array;
		foreach (byte b in array2)
		{
			text += b.ToString("x2");
		}
		return text;
	}

	/// <summary>
	/// Returns null when the file is missing, unreadable, fails the hash check or fails to parse;
	/// errors are logged, not thrown. ReadLine drops the newline, so data is exactly the text that
	/// was hashed when saving.
	/// </summary>
	private T LoadFile<T>(string path, bool hashCheck = true) where T : SaveDataBase
	{
		T result = null;
		if (File.Exists(path))
		{
			try
			{
				StreamReader streamReader = File.OpenText(path);
				string header = streamReader.ReadLine();
				string data = streamReader.ReadToEnd();
				streamReader.Close();
				result = Parse<T>(header, data, hashCheck);
				return result;
			}
			catch (Exception ex)
			{
				Debug.LogError("Save file " + path + " broken\n" + ex.Message);
				return result;
			}
		}
		return result;
	}

	/// <summary>
	/// Reads the same header-and-JSON format as LoadFile, but from a Resources text asset. Returns
	/// null if the asset is missing or broken.
	/// </summary>
	private T LoadFileFromResources<T>(string path, bool hashCheck = true) where T : SaveDataBase
	{
		T result = null;
		TextAsset textAsset = Resources.Load(path) as TextAsset;
		if ((UnityEngine.Object)textAsset != (UnityEngine.Object)null)
		{
			try
			{
				string header = textAsset.text.Substring(0, textAsset.text.IndexOf('\n'));
				string data = textAsset.text.Substring(header.Length + 1);
				result = Parse<T>(header, data, hashCheck);
				return result;
			}
			catch (Exception ex)
			{
				Debug.LogError("Save file " + path + " broken\n" + ex.Message);
				return result;
			}
		}
		return result;
	}

	/// <summary>
	/// Built once and reused. TypeNameHandling.Auto writes type names where the declared and actual
	/// types differ, and SaveTypesBinder decides which names may be resolved on read.
	/// </summary>
	private void CheckSerializationSettings()
	{
		if (serializationSettings != null)
		{
			return;
		}
		serializationSettings = new JsonSerializerSettings();
		serializationSettings.TypeNameHandling = TypeNameHandling.Auto;
		serializationSettings.Binder = new SaveTypesBinder();
		serializationSettings.Converters.Add(new IntZConverter());
	}

	/// <summary>
	/// Resolves a type name the normal way, then throws for any type outside the assembly that
	/// defines SaveDataBase, which ends the parse.
	/// </summary>
	private class SaveTypesBinder : DefaultSerializationBinder
	{
		public override Type BindToType(string assemblyName, string typeName)
		{
			Type type = base.BindToType(assemblyName, typeName);
			if (type == null || type.Assembly != typeof(SaveDataBase).Assembly)
			{
				throw new JsonSerializationException("Type " + typeName + " is not allowed in save data");
			}
			return type;
		}
	}

	/// <summary>
	/// Returns null unless the header starts with TSF and, when hashCheck is set, the rest of the
	/// header, trimmed of line breaks, equals GetHash(data). CheckValues has run on every object
	/// this returns.
	/// </summary>
	private T Parse<T>(string header, string data, bool hashCheck = true) where T : SaveDataBase
	{
		CheckSerializationSettings();
		T result = null;
		if (header.StartsWith("TSF"))
		{
			if (hashCheck)
			{
				string text = header.Substring("TSF".Length).Trim(TRIM_CHARS);
				string strB = GetHash(data);
				if (text.Equals(strB))
				{
					result = JsonConvert.DeserializeObject<T>(data, serializationSettings);
					result.CheckValues();
				}
			}
			else
			{
				result = JsonConvert.DeserializeObject<T>(data, serializationSettings);
				result.CheckValues();
			}
		}
		return result;
	}

	/// <summary>
	/// Only directory names in the timestamp format count, sorted newest first. With alwaysLatest,
	/// returns the newest name, or the current time if there is none. Otherwise, folders beyond the
	/// three newest are deleted, and the newest is reused if it is under an hour old: created at
	/// 10:00, it is reused at 10:40, but at 11:05 a new current-time name is returned.
	/// </summary>
	private string GetSaveFolder(bool alwaysLatest = false)
	{
		List<DateTime> list = new List<DateTime>(3);
		string[] directories = Directory.GetDirectories(SaveLoadUtils.GetPersistentFilePath(""));
		foreach (string text in directories)
		{
			DateTime result;
			if (DateTime.TryParseExact(new DirectoryInfo(text).Name, "yyyy-MM-dd-HH-mm-ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
			{
				list.Add(result);
			}
		}
		list.Sort((DateTime a, DateTime b) => b.CompareTo(a));
		if (alwaysLatest)
		{
			if (list.Count <= 0)
			{
				return DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
			}
			return list[0].ToString("yyyy-MM-dd-HH-mm-ss");
		}
		if (list.Count > 3)
		{
			for (int num = list.Count - 1; num >= 3; num--)
			{
				Directory.Delete(SaveLoadUtils.GetPersistentFilePath(list[num].ToString("yyyy-MM-dd-HH-mm-ss")), true);
				list.RemoveAt(num);
			}
		}
		if (list.Count > 0 && DateTime.Now - list[0] < TimeSpan.FromHours(1.0))
		{
			return list[0].ToString("yyyy-MM-dd-HH-mm-ss");
		}
		return DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
	}

	/// <summary>
	/// Registers the handler. If a profile was already set, calls it at once with null so late
	/// subscribers do not miss the load.
	/// </summary>
	public static void Subscribe(Action<object> onProfileLoaded)
	{
		InGameEventManager.Subsribe(InGameEvents.OnProfileLoaded, onProfileLoaded);
		if (isProfileLoaded)
		{
			onProfileLoaded(null);
		}
	}

	public static void Unsubscribe(Action<object> onProfileLoaded)
	{
		InGameEventManager.Unsubsribe(InGameEvents.OnProfileLoaded, onProfileLoaded);
	}
}
