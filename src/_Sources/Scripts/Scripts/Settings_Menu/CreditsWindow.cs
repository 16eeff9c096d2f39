/*
 * Shows the credits text, or, once cheatCounter reaches 10, the build version followed by the log
 * output in the log font. The text's first-seen content, y position, alignment and font size are
 * kept in static fields, so every window instance restores the same baseline when enabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CreditsWindow : BaseWindow
{
    [SerializeField] private GameObject PC_Menu = null;

    [SerializeField] private Text _infoText;

    [SerializeField] private Font fontMain;
    [SerializeField] private Font fontLog;
    private static TextAnchor alignment;
    
    private static int fontSize = 37;

    private static float originalY = 0;
    private static string originalText = null;
    public static int cheatCounter = 0;

    void Awake()
    {
        
        // Captured only once per run, before OnEnable rewrites the text, so a later instance
        // doesn't take already edited text as its original.
        if (originalText == null)
        {
            originalText = _infoText.text;
            originalY = _infoText.transform.position.y;
            alignment = _infoText.alignment;
            fontSize = _infoText.fontSize;
        }
    }

    public override void Close()
    {
        windowBody.SetActive(false);
        PC_Menu.SetActive(true);
    }

    public void OnEnable()
    {
        var newPos = _infoText.transform.position;
        newPos.y = originalY;
        _infoText.transform.position = newPos;
        var version = "Version: " + Application.version + " " + BuildVersionHolder.GetBuildVersion();
        if (cheatCounter >= 10)
        {
            
            _infoText.font = fontLog;

            _infoText.alignment = TextAnchor.UpperLeft;
            _infoText.fontSize = 22;
            _infoText.resizeTextMinSize = 22;
            _infoText.resizeTextMaxSize = 22;
            _infoText.text =  version + "\n" + "<color=white>" + Log.GetLogStrings(true, true) + "</color>";
        }
        else
        {
            _infoText.font = fontMain;
            _infoText.fontSize = 37;
            _infoText.resizeTextMinSize = 30;
            _infoText.resizeTextMaxSize = 40;
            _infoText.alignment = alignment;
           _infoText.text = originalText;
            // For the country code "us" one title in the credits is replaced by another. After
            // that, the "Version-" marker is swapped for the version line.
            if (Analytics.country == "us")
            {
                var insert = "Pirates Flag:" + '\n' + "Caribbean Action RPG";
                _infoText.text = _infoText.text.Replace("Tempest", insert);
            }
            _infoText.text = _infoText.text.Replace("Version-", version);
        }
    }
}
