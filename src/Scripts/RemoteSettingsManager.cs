/*
 * Static game settings with built-in defaults. After CheckInited subscribes HandleRemoteUpdate to
 * RemoteSettings.Updated, each update overwrites eight of these fields; all other fields keep
 * their initial values.
 */
using System;
using UnityEngine;

public class UnityRemoteSettings
{
	/// <summary>
	/// Splits the string on ';' and multiplies each of the six values by 3600, so fewer than six
	/// parts throw an index error. The default "24;24;12;0;24;12" yields 86400, 86400, 43200, 0,
	/// 86400, 43200, the same values as the field initializers below.
	/// </summary>
	private static void ParseSaleParams()
	{
		string[] parts = useSalesFullVersionParams.Split(new char[]
		{
			';'
		});
		float hoursToSeconds = 3600f;
		UnityRemoteSettings.wait30 = CommonUtils.ParseFloat(parts[0]) * hoursToSeconds;
		UnityRemoteSettings.sale30 = CommonUtils.ParseFloat(parts[1]) * hoursToSeconds;
		UnityRemoteSettings.chance30 = CommonUtils.ParseFloat(parts[2]) * hoursToSeconds;
		UnityRemoteSettings.wait50 = CommonUtils.ParseFloat(parts[3]) * hoursToSeconds;
		UnityRemoteSettings.sale50 = CommonUtils.ParseFloat(parts[4]) * hoursToSeconds;
		UnityRemoteSettings.chance50 = CommonUtils.ParseFloat(parts[5]) * hoursToSeconds;
	}

	/// <summary>
	/// The flag makes repeated calls subscribe the handler only once.
	/// </summary>
	public static void CheckInited()
	{
		if (UnityRemoteSettings.isInited)
		{
			return;
		}
		UnityRemoteSettings.isInited = true;
		RemoteSettings.Updated += UnityRemoteSettings.HandleRemoteUpdate;
	}

	/// <summary>
	/// Each read passes the field's current value as its default, so a key absent from the remote
	/// data leaves that field unchanged.
	/// </summary>
	private static void HandleRemoteUpdate()
	{
		UnityRemoteSettings.enabledFireBase = RemoteSettings.GetBool("enabledFireBase", UnityRemoteSettings.enabledFireBase);
		UnityRemoteSettings.notificationDelaySec = RemoteSettings.GetFloat("notificationDelaySec", UnityRemoteSettings.notificationDelaySec);
		UnityRemoteSettings.notificationEdgeSec = RemoteSettings.GetFloat("notificationEdgeSec", UnityRemoteSettings.notificationEdgeSec);
		UnityRemoteSettings.fbWebUrl = RemoteSettings.GetString("fbWebUrl", UnityRemoteSettings.fbWebUrl);
		UnityRemoteSettings.fbAppUrl = RemoteSettings.GetString("fbAppUrl", UnityRemoteSettings.fbAppUrl);
		UnityRemoteSettings.IsActiveChineseNewYear = RemoteSettings.GetBool("IsActiveChineseNewYear", UnityRemoteSettings.IsActiveChineseNewYear);
		UnityRemoteSettings.halloweenIsActive = RemoteSettings.GetBool("halloweenIsActive", UnityRemoteSettings.halloweenIsActive);
		UnityRemoteSettings.halloweenSellHerbs = RemoteSettings.GetBool("halloweenSellHerbs", UnityRemoteSettings.halloweenSellHerbs);
	}

	public static bool enabledFireBase = false;

	/// <summary>
	/// In seconds: 7200 is two hours and 1800 below is thirty minutes.
	/// </summary>
	public static float notificationDelaySec = 7200f;

	public static float notificationEdgeSec = 1800f;

	public static string fbWebUrl = "https://www.facebook.com/examplepage";

	public static string fbAppUrl = "fb://facewebmodal/f?href=https://www.facebook.com/examplepage";

	public static float rateMe_FirstTime = 1200f;

	public static float rateMe_RepeatTime = 3600f;

	public static int rateMe_Reward = 20000;

	public static int rateMe_Pass = 4;

	public static int rateMe_ForcedCooldown = 5;

	public static string useSalesInShop = "";

	public static string useSalesFullVersionParams = "24;24;12;0;24;12";

	public static float useSalesFVNotificationDelay = 7200f;

	/// <summary>
	/// These six defaults equal what ParseSaleParams produces from the default
	/// useSalesFullVersionParams string.
	/// </summary>
	public static float wait30 = 86400f;

	public static float sale30 = 86400f;

	public static float chance30 = 43200f;

	public static float wait50 = 0f;

	public static float sale50 = 86400f;

	public static float chance50 = 43200f;

	public static bool useBuyWordOnFullVersionBandle = false;

	public static int freeGoldAdsCooldown = 1800;

	public static int freeGoldAdsReward = 1000;

	public static int freeGoldAdsCount = 3;

	public static bool IsActiveChineseNewYear = true;

	public static bool halloweenIsActive;

	public static bool halloweenSellHerbs = true;

	public static bool isPremiumInappsDisabled;

	private static bool isInited;
}
