/*
 * Shows one pistol's stats in a selectable panel: Init stores the pistol and fills the texts and
 * icon, and a click passes that pistol to Explore.Singletone.SelectPistol.
 */
using UnityEngine;
using UnityEngine.UI;

public class PistolSelect : RectTransformMonoBehaviour
{
    [SerializeField]
    private Text[] titles;
    [SerializeField]
    private Text damageText;
    [SerializeField]
    private Text reloadText;
    [SerializeField]
    private Text shootsText;
    [SerializeField]
    private Image iconImage;
    
    private PistolData pistol;

    private void OnEnable()
    {
        foreach(Text t in titles)
        {
            // Each title's current text is used as the localization key and replaced with the
            // result.
            t.text = H_Localization.GetTextLang(t.text);
        }
    }

    public void Init(PistolData pistol)
    {
        this.pistol = pistol;
        // Shows the pistol's damage and ConfigPanel.__AbordReload joined by " + ": 10 and 2 give
        // "10 + 2".
        damageText.text = pistol.Damage + " + " + ConfigPanel.__AbordReload.ToString();
        reloadText.text = pistol.Reload.ToString();
        shootsText.text = pistol.Shoots.ToString();
        iconImage.sprite = pistol.Icon;
    }

    public void IconOnClick()
    {
        // pistol is null until Init has been called.
        Explore.Singletone.SelectPistol(pistol);
    }
}
