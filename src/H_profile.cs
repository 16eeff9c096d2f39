/*
 * Edits the player name in the saved profile.
 */
using UnityEngine;
using UnityEngine.UI;

public class H_profile : MonoBehaviour
{

	public static string SENDPlayerName = "-";
	public static H_profile singletone;

	public InputField PlayerName;

	public Button Close;

	public void OnPlayerNameChanged()
	{
		// Close can only be clicked when the name has three or more characters.
		Close.interactable = PlayerName.text.Length >= 3;
	}

	public void OnConfirmClick()
	{
		SavesManager.Profile.playerName = PlayerName.text;
		// The save keeps the name as typed. SENDPlayerName holds the version filtered by
		// H_Localization.AntiBlackword.
		SENDPlayerName = H_Localization.AntiBlackword(SavesManager.Profile.playerName);
	}

	void Awake()
	{
		singletone = this;
	}

	void OnEnable()
	{
		// Each time the panel is shown, it reloads the saved name and focuses the field.
		PlayerName.text = SavesManager.Profile.playerName;
		PlayerName.ActivateInputField();
	}
}
