/*
 * Loads a text table per language from Resources and looks texts up by key, going from the current
 * language to English and then to a default. LoadLanguages fills the tables; GetTextLang loads
 * them on first use, without the word list, if nothing has loaded them yet. SetLang stores the
 * language in the settings and rewrites every H_locaHolder Text and H_UI_label found in the scene.
 * It then raises LanguageChanged for other listeners. AntiBlackword masks listed words with
 * asterisks.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public static class H_Localization
{
    // Tab-separated: the first line is "key" and the GameLanguage names of the columns, then one key per line.
    // A language with no column, or an empty cell, falls back to English; a key with no text gives the default.
    const string LanguagesTable = "Localization/Languages";
    // Words hidden in players' names and chat, one per line.
    const string BlackwordsList = "Localization/Blackwords";

    public static event Action LanguageChanged;

    static Dictionary<GameLanguage, Dictionary<string, string>> tables;
    static GameLanguage currentLang = GameLanguage.English;
    static string[] blackwords = new string[0];

    public static void LoadLanguages(bool withBlackwords = true)
    {
        tables = new Dictionary<GameLanguage, Dictionary<string, string>>();
        string[] lines = Resources.Load<TextAsset>(LanguagesTable).text.Split('\n');
        string[] header = lines[0].TrimEnd('\r').Split('\t');
        // Column 0 holds the keys, so columns[0] stays unset and is never read; a header name that
        // is not a GameLanguage makes Enum.Parse throw.
        GameLanguage[] columns = new GameLanguage[header.Length];
        for (int c = 1; c < header.Length; c++)
        {
            columns[c] = (GameLanguage)Enum.Parse(typeof(GameLanguage), header[c]);
            tables[columns[c]] = new Dictionary<string, string>();
        }
        for (int i = 1; i < lines.Length; i++)
        {
            string[] cells = lines[i].TrimEnd('\r').Split('\t');
            // A row shorter than the header leaves its missing languages out, and cells past the
            // header are ignored; a repeated key keeps its last text.
            for (int c = 1; c < cells.Length && c < header.Length; c++)
            {
                if (cells[c].Length > 0)
                {
                    tables[columns[c]][cells[0]] = cells[c];
                }
            }
        }

        if (withBlackwords)
        {
            blackwords = Resources.Load<TextAsset>(BlackwordsList).text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }
    }

    public static void SetLang(GameLanguage lang)
    {
        currentLang = lang;
        if (SavesManager.Instance != null)
        {
            SavesManager.Instance.Settings.language = lang;
        }

        foreach (H_locaHolder holder in UnityEngine.Object.FindObjectsOfType<H_locaHolder>())
        {
            Text text = holder.GetComponent<Text>();
            if (text != null)
            {
                text.text = GetTextLang(holder.LocaLink);
            }
        }
        foreach (H_UI_label label in UnityEngine.Object.FindObjectsOfType<H_UI_label>())
        {
            if (label.TextKeyID.Length > 0)
            {
                label.SetTextLocalized(label.TextKeyID);
            }
        }

        if (LanguageChanged != null)
        {
            LanguageChanged();
        }
    }

    public static string GetTextLang(string key)
    {
        return GetTextLang(key, key);
    }

    public static string GetTextLang(string key, string defaultText)
    {
        if (tables == null)
        {
            LoadLanguages(false);
        }

        string text;
        // The current language's table is tried first, then English's, so a key with only an
        // English text gives English under French. A null key skips both and returns defaultText.
        if (key != null && ((tables.ContainsKey(currentLang) && tables[currentLang].TryGetValue(key, out text)) || tables[GameLanguage.English].TryGetValue(key, out text)))
        {
            return text;
        }
        return defaultText;
    }

    public static void ChangeLocaHolder(Text text, string key)
    {
        H_locaHolder holder = text.GetComponent<H_locaHolder>();
        if (holder == null)
        {
            holder = text.gameObject.AddComponent<H_locaHolder>();
        }
        holder.LocaLink = key;
        text.text = GetTextLang(key);
    }

    public static string AntiBlackword(string text)
    {
        foreach (string word in blackwords)
        {
            // Regex.Escape makes each word match literally, and the stars keep the length: with
            // "bad" listed, "Bad" becomes "***".
            text = Regex.Replace(text, Regex.Escape(word), new string('*', word.Length), RegexOptions.IgnoreCase);
        }
        return text;
    }
}
