/*
 * Runs one shared modal message window driven through static ShowMessage overloads. Each show call
 * activates the instance registered in Awake, pushes it on GUIWindowsController, sets localized
 * text, configures up to three buttons and may attach caller content or a help panel under the
 * scroll content. It then scrolls to the top on a later frame and recolors button labels by their
 * interactable state. A button press closes the window first, then runs either the one-shot int
 * callback or that button's static Action. All calls share the static handlers and the singleton,
 * so each new show replaces the previous handlers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class H_Message : BaseWindow {
    /// <summary>
    /// Serialized references are wired in the Inspector; content is the parent that attached help
    /// or extra content is placed under.
    /// </summary>
    [SerializeField] private ScrollRect scrollRect;
    [SerializeField] private RectTransform content;
    [SerializeField] private HelpContentMobile helpContentPrefab;
    [SerializeField] private RectTransform view;
    [SerializeField] private MobileLayoutGroupSizeFitter mobSizeFitter;
    [SerializeField] private HorizontalLayoutGroup btnsLayoutGroup;
    public Text MessageText;

    public Button[] Btns;
    public GameObject MsgWin;
    public H_UI_popup_text MsgPopupPrefab;
    public static bool Inited = false;
    /// <summary>
    /// Set only in Awake; every static method dereferences it, so none may run before this window's
    /// Awake.
    /// </summary>
    public static H_Message singletone = null;
    /// <summary>
    /// One handler per button, overwritten by every ShowMessage overload and ShowHelpMessage, and
    /// used only while _callback is null.
    /// </summary>
    public static Action _BtnFunc1;
    public static Action _BtnFunc2;
    public static Action _BtnFunc3;

    /// <summary>
    /// Receives the pressed button's index 0, 1 or 2. Only the button handlers clear it; the
    /// Action-based overloads leave it as is, so while it is set it takes precedence over the
    /// static handlers.
    /// </summary>
    private Action<int> _callback;
    private HelpContentMobile helpContent;
    private Transform extraContent;
    /// <summary>
    /// Set by DisableBackButtonOnce and cleared by Close, so it lasts for one showing of the
    /// window.
    /// </summary>
    private bool backButtonDisabledOnce;

    /// <summary>
    /// Label colors applied by CheckBtnsInteractable to enabled and disabled buttons.
    /// </summary>
    private readonly Color btnColorTextEnabled = new Color(1f, 0.816f, 0.537f, 1f);
    private readonly Color btnColorTextDisabled = new Color(0.3f, 0.3f, 0.3f, 1f);
    
    private static readonly Vector2 WindowBigSize = new Vector2(950, 300)
        ;
    /// <summary>
    /// The view size that Close restores.
    /// </summary>
    private static readonly Vector2 WindowSmallSize = new Vector2(720, 300);

    /// <summary>
    /// Only shows the body; pushing onto GUIWindowsController is left to the ShowMessage overloads.
    /// </summary>
    public override void Open() {
        windowBody.SetActive(true);
    }

    public override void Hide() {

    }

    /// <summary>
    /// Undoes what the show calls may have changed: MessageText hidden by ShowHelpMessage, attached
    /// content and the view size. The window owns the attached content, so a caller's extraContent
    /// is destroyed here. The fields are not nulled; once Unity has destroyed the objects, the bool
    /// checks are false and later closes skip them.
    /// </summary>
    public override void Close() {
        backButtonDisabledOnce = false;
        windowBody.SetActive(false);
        GUIWindowsController.Instance.Pop();
        MessageText.gameObject.SetActive(true);
        if (helpContent) {
            Destroy(helpContent.gameObject);
        }

        if (extraContent) {
            Destroy(extraContent.gameObject);
        }

        singletone.view.sizeDelta = WindowSmallSize;
    }

    /// <summary>
    /// Close runs before the handler, so the handler sees the window already popped and may open a
    /// new message. The callback is copied and the field cleared before the call. If the callback
    /// opens another callback message, its new _callback is not wiped afterwards.
    /// </summary>
    public void Act_Btn_1() {
        Close();
        if (_callback != null) {
            var callback = _callback;
            _callback = null;
            callback(0);
        }
        else if (_BtnFunc1 != null) {
            _BtnFunc1();
        }
    }

    public void Act_Btn_2() {
        Close();
        if (_callback != null) {
            var callback = _callback;
            _callback = null;
            callback(1);
        }
        else if (_BtnFunc2 != null) {
            _BtnFunc2();
        }
    }

    public void Act_Btn_3() {
        Close();
        if (_callback != null) {
            var callback = _callback;
            _callback = null;
            callback(2);
        }
        else if (_BtnFunc3 != null) {
            _BtnFunc3();
        }
    }

    /// <summary>
    /// Three-button form; every button is made active and interactable before labels are set, which
    /// resets any state left by a previous choice call.
    /// </summary>
    public static void ShowMessage(string MsgText,
        string Btn_1,
        string Btn_2,
        string Btn_3,
        Action BtnFunc1 = null,
        Action BtnFunc2 = null,
        Action BtnFunc3 = null) {
        singletone.Open();
        GUIWindowsController.Instance.Push(singletone, false);
        singletone.MessageText.text = H_Localization.GetTextLang(MsgText, MsgText).FormatGameText();
        _BtnFunc1 = BtnFunc1;
        _BtnFunc2 = BtnFunc2;
        _BtnFunc3 = BtnFunc3;
        singletone.Btns[0].interactable = true;
        singletone.Btns[1].interactable = true;
        singletone.Btns[2].interactable = true;
        singletone.Btns[0].gameObject.SetActive(true);
        singletone.Btns[1].gameObject.SetActive(true);
        singletone.Btns[2].gameObject.SetActive(true);
        // Each button's label is the Text on its first child, so every entry in Btns must have one
        // there.
        singletone.Btns[0].transform.GetChild(0).GetComponent<Text>().text = H_Localization.GetTextLang(Btn_1,Btn_1);
        singletone.Btns[1].transform.GetChild(0).GetComponent<Text>().text = H_Localization.GetTextLang(Btn_2,Btn_2);
        singletone.Btns[2].transform.GetChild(0).GetComponent<Text>().text = H_Localization.GetTextLang(Btn_3,Btn_3);

        CheckActButtonsMobile();
        singletone.ScrollUp();
        singletone.CheckBtnsInteractable();
    }

    /// <summary>
    /// Two-button form that hides the third button and returns the window so callers can adjust it
    /// further.
    /// </summary>
    public static H_Message ShowMessage(string MsgText,
        string Btn_1,
        string Btn_2,
        Action BtnFunc1 = null,
        Action BtnFunc2 = null,
        Transform extraContent = null) {
        singletone.Open();
        GUIWindowsController.Instance.Push(singletone, false);
        singletone.MessageText.text = H_Localization.GetTextLang(MsgText, MsgText).FormatGameText();
        _BtnFunc1 = BtnFunc1;
        _BtnFunc2 = BtnFunc2;
        _BtnFunc3 = null;
        singletone.Btns[0].interactable = true;
        singletone.Btns[1].interactable = true;
        singletone.Btns[0].gameObject.SetActive(true);
        singletone.Btns[1].gameObject.SetActive(true);
        singletone.Btns[2].gameObject.SetActive(false);
        singletone.Btns[0].transform.GetChild(0).GetComponent<Text>().text = H_Localization.GetTextLang(Btn_1,Btn_1);
        singletone.Btns[1].transform.GetChild(0).GetComponent<Text>().text = H_Localization.GetTextLang(Btn_2,Btn_2);
        CheckActButtonsMobile();

        // SetParent with worldPositionStays false keeps the content's local layout values inside
        // the scroll content.
        if (extraContent) {
            singletone.extraContent = extraContent;
            singletone.extraContent.transform.SetParent(singletone.content, false);
        }

        singletone.ScrollUp();
        singletone.CheckBtnsInteractable();
        return singletone;
    }

    /// <summary>
    /// FirstButton to ThirdButton carry the same 0, 1, 2 indices that the button handlers pass to
    /// _callback.
    /// </summary>
    public enum ButtonType
    {
        BackButton = -1,
        FirstButton = 0,
        SecondButton = 1,
        ThirdButton = 2,
    }

    /// <summary>
    /// Only stores the flag for IsBackButtonDisabled; Close clears it.
    /// </summary>
    public void DisableBackButtonOnce()
    {
        backButtonDisabledOnce = true;
    }

    public bool IsBackButtonDisabled()
    {
        return backButtonDisabledOnce;
    }

    /// <summary>
    /// All three buttons are hidden, so this window is closed only through Close, not through
    /// Act_Btn_1 to Act_Btn_3.
    /// </summary>
    public static void ShowMessage(string MsgText, Transform extraContent) {
        singletone.Open();
        GUIWindowsController.Instance.Push(singletone, false);
        singletone.MessageText.text = H_Localization.GetTextLang(MsgText, MsgText).FormatGameText();
        _BtnFunc1 = null;
        _BtnFunc2 = null;
        _BtnFunc3 = null;
        singletone.Btns[0].gameObject.SetActive(false);
        singletone.Btns[1].gameObject.SetActive(false);
        singletone.Btns[2].gameObject.SetActive(false);
        CheckActButtonsMobile();

        if (extraContent) {
            singletone.extraContent = extraContent;
            singletone.extraContent.transform.SetParent(singletone.content, false);
        }

        singletone.ScrollUp();
        singletone.CheckBtnsInteractable();
    }

    /// <summary>
    /// Stores the callback instead of the static handlers. Pressing the first button calls it with
    /// 0 and the second with 1.
    /// </summary>
    public static void ShowMessage(string MsgText, string Btn_1, string Btn_2, Action<int> callback) {
        singletone.Open();
        GUIWindowsController.Instance.Push(singletone, false);
        singletone.MessageText.text = H_Localization.GetTextLang(MsgText, MsgText).FormatGameText();
        singletone._callback = callback;
        singletone.Btns[0].interactable = true;
        singletone.Btns[1].interactable = true;
        singletone.Btns[0].gameObject.SetActive(true);
        singletone.Btns[1].gameObject.SetActive(true);
        singletone.Btns[2].gameObject.SetActive(false);
        singletone.Btns[0].transform.GetChild(0).GetComponent<Text>().text = H_Localization.GetTextLang(Btn_1,Btn_1);
        singletone.Btns[1].transform.GetChild(0).GetComponent<Text>().text = H_Localization.GetTextLang(Btn_2,Btn_2);

        CheckActButtonsMobile();
        singletone.ScrollUp();
        singletone.CheckBtnsInteractable();
    }

    /// <summary>
    /// Single-button form; the default label "ok" goes through localization like any other key.
    /// </summary>
    public static void ShowMessage(string MsgText, string Btn_1 = "ok", Action BtnFunc1 = null, Transform extraContent = null) {
        Debug.Log("msg_called");
        singletone.Open();
        GUIWindowsController.Instance.Push(singletone, false);
        singletone.MessageText.text = H_Localization.GetTextLang(MsgText, MsgText).FormatGameText();
        _BtnFunc1 = BtnFunc1;
        singletone.Btns[0].interactable = true;
        _BtnFunc2 = null;
        _BtnFunc3 = null;
        singletone.Btns[0].gameObject.SetActive(true);
        singletone.Btns[1].gameObject.SetActive(false);
        singletone.Btns[2].gameObject.SetActive(false);
        singletone.Btns[0].transform.GetChild(0).GetComponent<Text>().text = H_Localization.GetTextLang(Btn_1,Btn_1);
        CheckActButtonsMobile();

        if (extraContent) {
            singletone.extraContent = extraContent;
            singletone.extraContent.transform.SetParent(singletone.content, false);
        }

        singletone.ScrollUp();
        singletone.CheckBtnsInteractable();
    }

    /// <summary>
    /// Spawns an independent popup from the prefab; the window is not opened or pushed.
    /// </summary>
    public static void ShowPopupMessage(string text, Color textColor, Transform parent, Vector3 localPosition) {
        Instantiate(singletone.MsgPopupPrefab).Show(text, textColor, parent, localPosition);
    }

    /// <summary>
    /// Replaces the text with a fresh help prefab instance under content and hides all buttons;
    /// Close destroys that instance and shows MessageText again.
    /// </summary>
    public static void ShowHelpMessage(HelpContentData helpContentData) {
        singletone.Open();
        GUIWindowsController.Instance.Push(singletone, false);
        singletone.MessageText.gameObject.SetActive(false);
        _BtnFunc1 = null;
        _BtnFunc2 = null;
        _BtnFunc3 = null;
        singletone.Btns[0].gameObject.SetActive(false);
        singletone.Btns[1].gameObject.SetActive(false);
        singletone.Btns[2].gameObject.SetActive(false);
        singletone.helpContent = Instantiate(singletone.helpContentPrefab);
        singletone.helpContent.transform.SetParent(singletone.content, false);
        singletone.helpContent.SetData(helpContentData);
        CheckActButtonsMobile();
        singletone.mobSizeFitter.CurrentMaxSize = 1;
        singletone.ScrollUp();
        singletone.CheckBtnsInteractable();
    }

    /// <summary>
    /// Registers this instance as the shared window; if several exist, the last to wake wins.
    /// </summary>
    private void Awake() {
        singletone = this;
        btnsLayoutGroup.padding = new RectOffset(110,110, 0,0);
    }
    /// <summary>
    /// Deferred by a frame so the layout has rebuilt with the new content first; a vertical
    /// normalized position of 1 is the top of the scroll range.
    /// </summary>
    private void ScrollUp() { 
        this.ActionAfterFrame(() => { 
            scrollRect.verticalNormalizedPosition =1f;
        });

    }

    /// <summary>
    /// Each text is localized and followed by a newline, then the last character is removed: ["a",
    /// "b"] gives "a\nb\n" and then "a\nb". An empty sequence leaves the builder empty, and
    /// Remove(-1, 1) throws ArgumentOutOfRangeException, so at least one text is required.
    /// </summary>
    public static void ShowMessage(IEnumerable<string> MsgTexts, string Btn_1, Action BtnFunc1 = null) {
        Debug.Log("msg_called");

        singletone.Open();
        GUIWindowsController.Instance.Push(singletone, false);
        StringBuilder builder = new StringBuilder();
        foreach (string msgText in MsgTexts) {
            builder.Append(H_Localization.GetTextLang(msgText, msgText).FormatGameText() +"\n");
        }

        singletone.MessageText.text = builder.Remove(builder.Length - 1, 1).ToString();
        _BtnFunc1 = BtnFunc1;
        _BtnFunc2 = null;
        _BtnFunc3 = null;
        singletone.Btns[0].interactable = true;
        singletone.Btns[0].gameObject.SetActive(true);
        singletone.Btns[1].gameObject.SetActive(false);
        singletone.Btns[2].gameObject.SetActive(false);
        singletone.Btns[0].transform.GetChild(0).GetComponent<Text>().text = H_Localization.GetTextLang(Btn_1,Btn_1);
        CheckActButtonsMobile();
        singletone.ScrollUp();
        singletone.CheckBtnsInteractable();
    }

    private static void CheckActButtonsMobile() {
    }

    public void LockerMobileOnClick() {

    }

	/// <summary>
	/// Two-button choice where a button whose action is null is shown but disabled. The labels are
	/// then recolored again, because the show call colored them while both buttons were still
	/// interactable.
	/// </summary>
	public static void ShowMessageChoice(string MsgText, 
		string Btn_1, 
		string Btn_2, 
		Action BtnFunc1 = null,
		Action BtnFunc2 = null,
		Transform extraContent = null)
	{
		ShowMessage(MsgText, Btn_1, Btn_2, BtnFunc1, BtnFunc2, extraContent);
		singletone.Btns[0].interactable = BtnFunc1 != null;
		singletone.Btns[1].interactable = BtnFunc2 != null;
        singletone.CheckBtnsInteractable();
    }

    /// <summary>
    /// Three-button choice with the same rule: a null action disables its button and greys its
    /// label.
    /// </summary>
    public static void ShowMessageChoice(string MsgText, 
		string Btn_1, 
		string Btn_2,
		string Btn_3,
		Action BtnFunc1 = null,
		Action BtnFunc2 = null,
		Action BtnFunc3 = null) {
        ShowMessage(MsgText, Btn_1, Btn_2, Btn_3, BtnFunc1, BtnFunc2, BtnFunc3);
        singletone.mobSizeFitter.CurrentMaxSize = 2;
        singletone.Btns[0].interactable = BtnFunc1 != null;
        singletone.Btns[1].interactable = BtnFunc2 != null;
        singletone.Btns[2].interactable = BtnFunc3 != null;
        singletone.CheckBtnsInteractable();
    }

	/// <summary>
	/// Visits every button, hidden ones included, and colors its label from its current
	/// interactable flag.
	/// </summary>
	private void CheckBtnsInteractable() {
		foreach(var btn in Btns)		{
			btn.transform.GetChild(0).GetComponent<Text>().color = btn.interactable? btnColorTextEnabled: btnColorTextDisabled;
		}
	}
}
