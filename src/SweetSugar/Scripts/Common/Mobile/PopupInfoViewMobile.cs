/*
 * Popup view: Text formats its value through TextFormatting, and Visible maps true and false to a
 * CanvasGroup alpha of 1 or 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupInfoViewMobile : RectTransformMonoBehaviour
{
    [SerializeField]
    private CanvasGroup canvasGroup;

    [SerializeField]
    private Text text;

    [SerializeField]
    private RectTransform visibleArea;

    public string Text
    {
        get { return text.text; }
        set { text.text = TextFormatting.FormatGameText(value); }
    }

    public bool Visible
    {
        get
        {
            // Reads true only at an alpha of exactly 1, so a partly faded group counts as not
            // visible.
            return canvasGroup.alpha == 1.0f;
        }
        set { canvasGroup.alpha = value ? 1.0f : 0.0f; }
    }

    public RectTransform VisibleArea
    {
        get { return visibleArea; }
    }
}
