/*
 * Plays the splash logos, then the terms-of-use gate, then loads scene 1 asynchronously. The
 * antibag black overlay is faded with LeanTween. Fading it to 0 reveals the current logo, and
 * OnFadeInComplete then waits show_Logos seconds and fades it back to 1. OnFadeOutComplete then
 * advances currentLogo. When the logos run out, CheckTermsOfUseAccepted either shows the terms
 * window or goes straight to ToMainMenu, which shows the loading objects and starts the load that
 * Update reports on the slider. A key press or click skips the current logo while allowSkip is
 * set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class H_logos : MonoBehaviour
{
    float show_Logos;
    public float Show_Logo_Time;
    public GameObject[] loadingScreenObjects;
    public UnityEngine.UI.Slider LoadtingPbar;
    public GameObject[] logos;

    [SerializeField] private GameObject[] android_logos;

    public H_blackScreen antibag;
    AsyncOperation loadOp;
    int currentLogo;
    [SerializeField] private float FadingSpeed_In;
    [SerializeField] private float FadingSpeed_Out;
    bool allowSkip = false;
    public Transform[] emoji;
    public GameObject[] emoji_anims;
    [SerializeField] private GameObject termsOfUseWindow;
    [SerializeField] private GameObject useControllersWindow;

    private const string IsTermsOfUseAcceptedKey = "IsTermsOfUseAccepted";
    private const string IsUseControllersOkKey = "IsUseControllersOk";
    private const string agreement_url = "https://www.talrinix.com/terms";

    /// <summary>
    /// Matches Unity's log callback signature; any call disables crash-on-exception and quits the
    /// application.
    /// </summary>
    static void HandleExceptions(string condition, string stackTrace, LogType type)
    {
        ExceptionsHandler.DisableCrashOnException();
        Application.Quit();
    }

    /// <summary>
    /// Opens the agreement address in the system browser.
    /// </summary>
    public static void OpenAgreementUrl()
    {
        Application.OpenURL(agreement_url);
    }

    void Awake()
    {
        ExceptionsHandler.Init();
        UnityRemoteSettings.CheckInited();
    }

    // Use this for initialization
    void Start()
    {
        if (emoji_anims != null)
        {
            // One emoji animation is chosen at random; the next check reads index 3 directly, so
            // the array needs at least four entries.
            int id = Random.Range(0, emoji_anims.Length);
            if (emoji_anims[id] != null) emoji_anims[id].SetActive(true);
        }
        if (emoji_anims != null && emoji_anims[3] != null && emoji != null && emoji_anims[3].activeSelf)
        {
            int id = Random.Range(0, emoji.Length);
            // When animation 3 is the active one, its third child's Image gets the sprite of a
            // randomly chosen emoji.
            if (emoji[id] != null) ((Image)emoji_anims[3].transform.GetChild(2).GetComponent<Image>()).sprite = emoji[id].GetComponent<Image>().sprite;
        }

        // The overlay is registered as the H_blackScreen singleton and kept visible, with its
        // component disabled until ToMainMenu enables it.
        H_blackScreen.singletone = antibag;
        antibag.gameObject.SetActive(true);
        antibag.enabled = false;

        BeginSplashScreens();
    }

    void BeginSplashScreens()
    {
        allowSkip = true;
        show_Logos = (float)Show_Logo_Time;
        LeanTween.alpha((RectTransform)antibag.transform, 0f, FadingSpeed_Out).setOnComplete(OnFadeInComplete);
    }

    void OnFadeOutComplete()
    {
        show_Logos = Show_Logo_Time;
        // Only later logos are activated here, so the first logo shows only if it is already
        // active in the scene.
        logos[currentLogo].SetActive(false);
        currentLogo++;
        if (currentLogo < logos.Length)
        {
            logos[currentLogo].SetActive(true);
            LeanTween.alpha((RectTransform)antibag.transform, 0f, FadingSpeed_Out).setOnComplete(OnFadeInComplete);
            allowSkip = true;
        }
        else
        {
            allowSkip = false;
            OnSplashScreensEnded();
        }
    }

    private void OnSplashScreensEnded()
    {
        CheckTermsOfUseAccepted();
    }
    
    void OnFadeInComplete()
    {
        // The delay is the logo's on-screen time; skipping bypasses it by cancelling this tween.
        LeanTween.alpha((RectTransform)antibag.transform, 1f, FadingSpeed_In).setDelay(show_Logos).setOnComplete(OnFadeOutComplete);
    }

    void ToMainMenu()
    {
        Debug.Log("ToMainMenu");
        if (loadingScreenObjects != null)
        {
            foreach (var obj in loadingScreenObjects)
            {
                if (obj != null) obj.SetActive(true);
            }
        }
        antibag.enabled = true;
        LoadGame();
    }

    void LoadGame()
    {
        Debug.Log("LoadGame");
        // Repeat calls are ignored, so only one scene load can start.
        if (loadOp != null) return;
        loadOp = SceneManager.LoadSceneAsync(1);
    }

    void Update()
    {
        if (loadOp != null && !loadOp.isDone)
        {
            LoadtingPbar.value = loadOp.progress;
        }
        if (allowSkip)
        {
            if (Input.anyKey || Input.GetMouseButtonDown(0))
            {
                // cancelAll stops every LeanTween tween, not just this one; the fade to black then
                // runs without delay and advances to the next logo.
                LeanTween.cancelAll();
                LeanTween.alpha(antibag.transform as RectTransform, 1f, FadingSpeed_In).setOnComplete(OnFadeOutComplete);
                // Cleared so a held key cannot skip again until the next logo re-enables skipping.
                allowSkip = false;
            }
        }
    }
    
    void CheckTermsOfUseAccepted()
    {
        if (!PlayerPrefsExtra.GetBool(IsTermsOfUseAcceptedKey, false))
        {
            Debug.Log("Showing terms");
            // Languages are loaded and the saved language applied first, so the terms window shows
            // localized text.
            H_Localization.LoadLanguages(false);
            H_Localization.SetLang(SaveDataSettings.SelectLanguage());
            termsOfUseWindow.SetActive(true);
        }
        else
        {
            Debug.Log("Terms already accepted");
            ToMainMenu();
        }
    }
    public void OnTermsOfUseReadClick()
    {
        OpenAgreementUrl();
    }
    public void OnTermsOfUseAcceptClick()
    {
        termsOfUseWindow.SetActive(false);
        // Storing the flag makes later launches go straight from the logos to loading.
        PlayerPrefsExtra.SetBool(IsTermsOfUseAcceptedKey, true);
        ToMainMenu();
    }
    public GameObject KARTRIDGE_Window;

    public void OnUseControllersButtonClick()
    {
        useControllersWindow.SetActive(false);
        StartCoroutine(ToMainMenuCoroutine());
        PlayerPrefsExtra.SetBool(IsUseControllersOkKey, true);
    }

    IEnumerator ToMainMenuCoroutine()
    {
        if (loadingScreenObjects != null)
        {
            foreach (var obj in loadingScreenObjects)
            {
                if (obj != null) obj.SetActive(true);
            }
        }
        // Gives the loading objects 0.2 seconds of scaled time on screen before loading starts.
        yield return new WaitForSeconds(0.2f);
        ToMainMenu();
    }
}
