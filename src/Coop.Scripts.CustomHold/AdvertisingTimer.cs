/*
 * Wraps a timer label and a watch-ad image behind two properties. Setting TimeText also shows the
 * label's background only when the new text is non-empty, and Awake clears the text so the
 * background starts hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdvertisingTimer : MonoBehaviour
{
    [SerializeField]
    private Image timeBgImage;
    [SerializeField]
    private Text timeText;
    [SerializeField]
    private Image watchAdImage;

    public string TimeText
    {
        get => timeText.text;
        set
        {
            timeText.text = value;
            timeBgImage.gameObject.SetActive(!string.IsNullOrEmpty(timeText.text));
        }
    }

    public bool WatchAdVisibility
    {
        get => watchAdImage.gameObject.activeSelf;
        set => watchAdImage.gameObject.SetActive(value);
    }

    private void Awake()
    {
        TimeText = string.Empty;
    }
}
