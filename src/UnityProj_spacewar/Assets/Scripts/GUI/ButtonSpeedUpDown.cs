/*
 * Drives a button that switches game time between normal and slowed. Its label follows
 * H_Core.UserSlowMo and is refreshed on language and slow-mo events while the button is enabled.
 * Start publishes the instance in the static singletone and hides the extra indicators, and the
 * wait icon later greys out the main icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonSpeedUpDown : MonoBehaviour {

	[SerializeField] private Text textButton;
	[SerializeField] private GameObject title;
	[SerializeField] private GameObject percentText;
	[SerializeField] private GameObject icon;
	[SerializeField] private GameObject waitAdvIcon;
	[HideInInspector]
	public static ButtonSpeedUpDown singletone;
	private Image iconImg;

	public void SetSlowMo_nonstatc(float TargetTimeScale)
    {
		// At most 1 means no user slowdown, so the requested scale passes through. Otherwise time
		// is reset to 1: with UserSlowMo 2, any target gives 1.
		if (H_Core.UserSlowMo <= 1) //if slow down not exist
        {
			H_Core.Singletoon.SetSlowMo_nonstatc(TargetTimeScale);
			return;
        }
		H_Core.Singletoon.SetSlowMo_nonstatc(1);
    }
	// Use this for initialization
	private void Start () {
        singletone = this;
		title.SetActive(false);
		percentText.SetActive(false);
		iconImg = icon.GetComponent<Image>();
		waitAdvIcon.SetActive(false);
        // OnEnable already ran before Start, so the first refresh happens twice.
        UpdateText();
    }

    private void OnEnable()
    {
		H_Localization.LanguageChanged += UpdateText;
		H_Core.UserSlowMoChanged += UpdateText;
		UpdateText();
	}

    private void OnDisable()
    {
		H_Localization.LanguageChanged -= UpdateText;
		// Unsubscribing keeps a disabled button from receiving text refreshes.
		H_Core.UserSlowMoChanged -= UpdateText;
	}

    private void UpdateText()
    {
		textButton.text = (H_Core.UserSlowMo <= 1) ? H_Localization.GetTextLang("speed_up_mobile") : H_Localization.GetTextLang("slow_down_mobile");
    }
	public void DisableIcon(bool status)
    {
		// iconImg is null until Start, so earlier calls change nothing.
		if (iconImg != null)
		{
			iconImg.color = (status == true) ? Color.white : Color.gray;
		}
	}

	public void UpdateAdvIcon(bool val)
    {
		if (val == true)
        {
			Debug.Log("show waitAdv");
			waitAdvIcon.SetActive(true);
			if (iconImg != null)
            {
				iconImg.color = Color.gray;
			}            
        }
		else
        {
			Debug.Log("hide waitAdv");
			waitAdvIcon.SetActive(false);
			if (iconImg != null)
			{
				iconImg.color = Color.white;
			}
		}
	}
}
