/*
 * Holds the saved options: gameplay, camera, audio, graphics, input bindings and network choices.
 * SavesManager writes and reads this object as JSON. Fields start at their initializer values.
 * After a load, CheckValues fills null or short input arrays from the static default tables built
 * in the static constructor, and it caps the graphics level. The gamepad preset methods overwrite
 * the current map in place, then pass it to the input singleton so its titles match.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

[Serializable]
public class SaveDataSettings : SaveDataBase
{
	/// <summary>
	/// Default keyboard bindings kept as ints. CheckValues casts them to KeyCode when it fills or
	/// pads keys, so after a check keys has at least this many entries (44).
	/// </summary>
	private static readonly int[] defaultKeys;
	/// <summary>
	/// Gamepad presets of 24 entries each. The PS preset is also the fallback when gamepadMap is
	/// null.
	/// </summary>
	private static readonly int[] defaultXboxPreset;
	private static readonly int[] defaultPSpreset;
	private static readonly int[] defaultPS4preset;

	public int version = 1;

	/// <summary>
	/// Range only shapes the inspector slider. Values that are assigned or loaded outside it are
	/// not clamped here.
	/// </summary>
	[Range(0.6f, 1.4f)]
	public float difficulty = 1f;

	[Range(0f, 1f)]
	public float mainCameraSensitivity = 0.6f;

	[Range(0f, 100f)]
	public float cinematicCameraDuration = 50f;

	[Range(0f, 1f)]
	public float mapTimeSpeed = 0.5f;

	[Range(0f, 1f)]
	public float musicVolume = 0.5f;

	[Range(0f, 1f)]
	public float soundVolume = 0.7f;

	public GameLanguage language;

	public bool lockCursorInWindow;

	public bool cameraFollow = true;

	public bool lightnings = true;

	public bool shadowsOnLand = true;

	public bool autoshoot;

	public bool clickToSwim;

	public bool invertedX;

	public bool invertedY;

	public bool invertedZoom;

	public bool touchControls;

	public bool wheelEnabled;

	public bool TV3DRender;

	[Range(0.005f, 0.03f)]
	public float eyeDistance = 0.01f;

	[Range(0f, 0.9f)]
	public float addDepth = 0.35f;

	public int antiAliasing;

	/// <summary>
	/// Also exposed as GraphicsQuality, whose setter caps it. CheckValues lowers any value above 2
	/// to 2.
	/// </summary>
	[Range(0f, 3f)]
	public int waterQuality = 1;

	[Range(-1300f, -150f)]
	public int UISize = -150;

	public KeyCode[] keys;

	public int[] gamepadMap;

	public bool networkAutofind;

	public bool networkOpenGame;

	public bool networkAllAlly = true;

	public int networkRegion;

	/// <summary>
	/// LoadCloudSave compares this with a cloud save's time to decide whether the cloud copy is
	/// older.
	/// </summary>
	public TimeSpan timeInGame = TimeSpan.Zero;

	/// <summary>
	/// Aliases waterQuality. The setter applies only an upper bound, the last variant index: if
	/// H_Settings.WaterQualityVariantsCount() returns 4, setting 5 stores 3.
	/// </summary>
	public int GraphicsQuality
	{
		get
		{
			return waterQuality;
		}
		set
		{
            int num = H_Settings.WaterQualityVariantsCount() - 1;
            waterQuality = ((value > num) ? num : value);
		}
	}

	static SaveDataSettings()
	{
		defaultKeys = new int[44]
		{
			119, 115, 97, 100, 32, 9, 101, 113, 106, 109,
			264, 261, 260, 262, 13, 8, 280, 281, 105, 108,
			306, 305, 273, 273, 274, 274, 276, 276, 275, 275,
			49, 49, 50, 50, 51, 51, 52, 52, 96, 96,
			98, 98, 99, 99
		};
		defaultXboxPreset = new int[24]
		{
			6, 7, 3, 0, 2, 1, 26, 40, 39, 25,
			8, 9, 4, 22, 5, 29, 35, 21, 34, 20,
			23, 37, 24, 38
		};
		defaultPSpreset = new int[24]
		{
			8, 9, 0, 2, 3, 1, 26, 40, 39, 25,
			10, 11, 4, 6, 5, 7, 35, 21, 34, 20,
			22, 36, 24, 38
		};
		defaultPS4preset = new int[24]
		{
			8, 9, 3, 1, 0, 2, 27, 41, 40, 26,
			10, 11, 4, 6, 5, 7, 35, 21, 34, 20,
			22, 36, 25, 39
		};
	}

	/// <summary>
	/// Maps the OS language to a game language. All three Chinese variants give Chinese, Ukrainian
	/// gives Russian, and any language not listed gives English. LoadSettings calls this when no
	/// settings file could be loaded.
	/// </summary>
	public static GameLanguage SelectLanguage()
	{
		switch (Application.systemLanguage)
		{
		case SystemLanguage.Chinese:
		case SystemLanguage.ChineseSimplified:
		case SystemLanguage.ChineseTraditional:
			return GameLanguage.Chinese;
		case SystemLanguage.French:
			return GameLanguage.French;
		case SystemLanguage.German:
			return GameLanguage.German;
		case SystemLanguage.Japanese:
			return GameLanguage.Japanese;
		case SystemLanguage.Russian:
		case SystemLanguage.Ukrainian:
			return GameLanguage.Russian;
		case SystemLanguage.Spanish:
			return GameLanguage.Spanish;
		default:
			return GameLanguage.English;
		}
	}

	/// <summary>
	/// Repairs the input arrays. A null keys or gamepadMap gets a fresh copy of the defaults, so
	/// later edits leave the static tables unchanged. A shorter keys array is widened to the
	/// default length, keeping the saved entries: 40 saved keys keep indexes 0–39 and take defaults
	/// at 40–43. Longer arrays are left as they are.
	/// </summary>
	public override void CheckValues()
	{
		base.CheckValues();
		if (keys == null)
		{
			keys = new KeyCode[defaultKeys.Length];
			Array.Copy(defaultKeys, keys, defaultKeys.Length);
		}
		if (gamepadMap == null)
		{
			gamepadMap = new int[defaultPSpreset.Length];
			Array.Copy(defaultPSpreset, gamepadMap, defaultPSpreset.Length);
		}
		if (keys.Length < defaultKeys.Length)
		{
			KeyCode[] array = new KeyCode[defaultKeys.Length];
			Array.Copy(keys, array, keys.Length);
			for (int i = keys.Length; i < defaultKeys.Length; i++)
			{
				array[i] = (KeyCode)defaultKeys[i];
			}
			keys = array;
		}
        if (GraphicsQuality > 2)
        {
            GraphicsQuality = 2;
        }
	}

	/// <summary>
	/// Numeric form of language, kept out of the JSON so it is not written as a separate value.
	/// </summary>
	[JsonIgnore]
	public int lang
	{
		get
		{
			return (int)language;
		}
	}

	/// <summary>
	/// Copies gamepadMap.Length preset entries over the existing array instead of replacing it,
	/// then refreshes the gamepad titles. gamepadMap must be non-null, which CheckValues ensures.
	/// </summary>
	public void SetXboxGamepadPreset()
	{
		Array.Copy(defaultXboxPreset, gamepadMap, gamepadMap.Length);
		H_input.singletone.UpdateGamepadTitles(gamepadMap);
	}

	public void SetPSGamepadPreset()
	{
		Array.Copy(defaultPSpreset, gamepadMap, gamepadMap.Length);
		H_input.singletone.UpdateGamepadTitles(gamepadMap);
	}

	public void SetPS4GamepadPreset()
	{
		Array.Copy(defaultPS4preset, gamepadMap, gamepadMap.Length);
		H_input.singletone.UpdateGamepadTitles(gamepadMap);
	}
}
