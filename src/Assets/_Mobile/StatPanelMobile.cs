/*
 * Shows one stat row in the officer window: Set fills a title text and a value text.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatPanelMobile : BaseMonoBehaviour
{
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Text valueText;

    public void Set(string title, string value) {
        this.titleText.text = title;
        this.valueText.text = value;
    }
}
