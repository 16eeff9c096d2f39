using UnityEngine;

/// <summary>
/// Achievements window. An achievement is unlocked when its value in the profile is above zero.
/// </summary>
public class H_Achieves : BaseWindow
{
	public static H_Achieves singletone;

	[SerializeField]
	private Sprite achieveIcon;

	private void Awake()
	{
		singletone = this;
	}

	public bool IsAchUnlocked(Achievement achievement)
	{
		// Throws if the profile array has fewer entries than the Achievement enum.
		return SavesManager.Profile.achievements.achievementValues[(int)achievement] > 0;
	}

	public void UnlockAchieve(Achievement achievement, bool showNotify = false, bool save = false)
	{
		if (!IsAchUnlocked(achievement))
			SavesManager.Profile.achievements.achievementValues[(int)achievement] = 1;
		// The notify and the save still run when the achievement was already unlocked.
		if (showNotify)
			H_Notify.AddNotify(achieveIcon, 5f, false, achievement.ToString(), isAch: true);
		if (save)
			H_Core.GLOBAL_SAVE();
	}
}
