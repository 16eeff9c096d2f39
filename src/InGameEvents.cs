/// <summary>
/// Game events sent through InGameEventManager.
/// </summary>
public enum InGameEvents
{
	/// <summary>
	/// Each member's value is its position in this list, so reordering members changes the numbers.
	/// </summary>
	OnSettingsLoaded,
	OnProfileLoaded,
	OnResetProgress,
	OnItemsCountChanged,
	OnOceanQualityChanged,
	OnSpeedUpToogle,
	OnPlayerShoot,
	OnFracPiratePerkClicked
}
