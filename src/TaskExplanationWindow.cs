/*
 * Displays a localized hint in a panel and keeps it in the current language. SetExplanation
 * remembers the text key and placement. While the component is enabled it listens to
 * H_Localization.LanguageChanged, so the same key is shown again after a language switch.
 */
using UnityEngine;
using UnityEngine.UI;

public class TaskExplanationWindow : MonoBehaviour
{
    private string currentText;
    private bool currentUpped;

    [SerializeField]
    private Text explanationText;
    [SerializeField]
    private GameObject explanationWindow;
    [SerializeField]
    private RectTransform explanationRT;

    public bool IsActive { get { return explanationWindow.activeInHierarchy; } }
    /// <summary>
    /// Sets explanation text in script
    /// </summary>
    public void SetExplanation(string text, bool upped = false)
    {
        currentText = text;
        currentUpped = upped;

        // The key is localized first. Then '#' marks line breaks and {…} spans become rich-text
        // colour tags, so "Tap {here}" becomes "Tap <color=#B21200FF>here</color>".
        string localizedString = H_Localization.GetTextLang(text, "").Replace('#', '\n');
        localizedString = localizedString.Replace("{", "<color=#B21200FF>");
        localizedString = localizedString.Replace("}", "</color>");
        explanationText.text = localizedString;
        explanationWindow.SetActive(true);
        // upped lifts the panel from y 45 to y 115 and keeps its x.
        float posY = upped ? 115f : 45f;
        explanationRT.anchoredPosition = new Vector2(explanationRT.anchoredPosition.x, posY);
    }
    /// <summary>
    /// Disables text
    /// </summary>
    public void DisableExplanation()
    {
        // Clearing the key stops UpdateTextToNewLanguage from calling SetExplanation, which would
        // reopen the hidden window on a language change.
        currentText = null;
        currentUpped = false;

        explanationWindow.SetActive(false);
    }

    private void UpdateTextToNewLanguage()
    {
		// Only a hint that is still showing is shown again.
		if (currentText != null)
		{
        	SetExplanation(currentText, currentUpped);
		}
    }

    private void OnEnable()
    {
        H_Localization.LanguageChanged += UpdateTextToNewLanguage;
    }

    private void OnDisable()
    {
        H_Localization.LanguageChanged -= UpdateTextToNewLanguage;
    }
}
