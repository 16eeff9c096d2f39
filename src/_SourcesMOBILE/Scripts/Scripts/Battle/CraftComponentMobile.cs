/*
 * Exposes the amount label and icon image of a craft component entry through read-only properties,
 * for other code to fill in.
 */
using UnityEngine;
using UnityEngine.UI;

public class CraftComponentMobile : RectTransformMonoBehaviour
{
    [SerializeField]
    private Text amountText;

    [SerializeField]
    private Image iconImage;

    public Text AmountText
    {
        get
        {
            return amountText;
        }
    }

    public Image IconImage
    {
        get
        {
            return iconImage;
        }
    }
}
