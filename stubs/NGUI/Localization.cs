// Stand-in for NGUI's Localization and UILocalize (plain, for running the game's scripts without the engine).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The game's texts by key, read from its localization file (Resources "Localization", CSV: the
/// first row is "KEY" and one column per language, each further row a key and its texts). Get
/// gives the current language's text, or the key itself where there is none. The language is
/// kept in PlayerPrefs ("Language"); changing it fires onLocalize.
/// </summary>
public static class Localization
{
    private const string FileName = "Localization";
    private const string PrefsKey = "Language";

    private static bool s_Loaded;
    private static string[] s_Languages = new string[0];
    private static readonly Dictionary<string, string[]> s_Texts = new Dictionary<string, string[]>();
    private static string s_Language;
    private static int s_LanguageIndex = -1;

    /// <summary>Called after the language changes.</summary>
    public static Action onLocalize;

    static Localization()
    {
        UnityHost.ResetHooks += ResetState;
    }

    // The host's Reset: the file is read again and the language chosen again; handlers are dropped.
    private static void ResetState()
    {
        s_Loaded = false;
        s_Languages = new string[0];
        s_Texts.Clear();
        s_Language = null;
        s_LanguageIndex = -1;
        onLocalize = null;
    }

    /// <summary>The languages of the file, in its column order.</summary>
    public static string[] knownLanguages
    {
        get
        {
            Load();
            return s_Languages;
        }
    }

    /// <summary>
    /// The current language: at first the one saved in PlayerPrefs if the file knows it, else the
    /// file's first. Setting a language the file does not know changes nothing.
    /// </summary>
    public static string language
    {
        get
        {
            Load();
            if (s_Language == null)
            {
                string saved = PlayerPrefs.GetString(PrefsKey, "");
                int idx = Array.IndexOf(s_Languages, saved);
                if (idx < 0 && s_Languages.Length > 0) idx = 0;
                s_LanguageIndex = idx;
                s_Language = idx >= 0 ? s_Languages[idx] : "";
            }
            return s_Language;
        }
        set
        {
            Load();
            int idx = value == null ? -1 : Array.IndexOf(s_Languages, value);
            if (idx < 0 || value == language) return;
            s_Language = value;
            s_LanguageIndex = idx;
            PlayerPrefs.SetString(PrefsKey, value);
            onLocalize?.Invoke();
        }
    }

    /// <summary>
    /// The current language's text for the key, or the key where there is none. With
    /// autoTransOnFail, a key with no text in the current language gives the text of the file's
    /// first language instead, if it has one.
    /// </summary>
    public static string Get(string key, bool autoTransOnFail = false)
    {
        if (string.IsNullOrEmpty(key)) return key;
        string lang = language;
        if (s_Texts.TryGetValue(key, out var texts) && s_LanguageIndex >= 0 && s_LanguageIndex < texts.Length
            && !string.IsNullOrEmpty(texts[s_LanguageIndex]))
            return texts[s_LanguageIndex];
        if (autoTransOnFail && texts != null && texts.Length > 0 && !string.IsNullOrEmpty(texts[0]))
            return texts[0];
        if (autoTransOnFail) Debug.LogWarning("Localization key not found: '" + key + "' for language " + lang);
        return key;
    }

    /// <summary>The text for the key with the parameters put in ({0}, {1}, ...).</summary>
    public static string Format(string key, params object[] parameters)
    {
        string text = Get(key);
        try
        {
            return string.Format(text, parameters);
        }
        catch (FormatException)
        {
            Debug.LogError("string.Format(1): " + text);
            return text;
        }
    }

    private static void Load()
    {
        if (s_Loaded) return;
        s_Loaded = true;
        var asset = Resources.Load<TextAsset>(FileName);
        if (asset == null || string.IsNullOrEmpty(asset.text)) return;

        var rows = ParseCsv(asset.text);
        if (rows.Count == 0 || rows[0].Count == 0) return;
        var header = rows[0];
        s_Languages = new string[header.Count - 1];
        for (int i = 1; i < header.Count; ++i) s_Languages[i - 1] = header[i].Trim();

        for (int r = 1; r < rows.Count; ++r)
        {
            var row = rows[r];
            if (row.Count == 0 || string.IsNullOrEmpty(row[0])) continue;
            var texts = new string[s_Languages.Length];
            for (int i = 1; i < row.Count && i - 1 < texts.Length; ++i) texts[i - 1] = row[i];
            s_Texts[row[0]] = texts;
        }
    }

    // CSV rows: fields split by commas; a quoted field may hold commas, line breaks and "" for a quote.
    private static List<List<string>> ParseCsv(string text)
    {
        var rows = new List<List<string>>();
        var row = new List<string>();
        var field = new StringBuilder();
        bool quoted = false, any = false;
        int i = 0;
        if (text.Length > 0 && text[0] == '\uFEFF') i = 1;
        for (; i < text.Length; ++i)
        {
            char ch = text[i];
            if (quoted)
            {
                if (ch == '"')
                {
                    if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); ++i; }
                    else quoted = false;
                }
                else field.Append(ch);
                continue;
            }
            switch (ch)
            {
                case '"':
                    quoted = true;
                    any = true;
                    break;
                case ',':
                    row.Add(field.ToString());
                    field.Clear();
                    any = true;
                    break;
                case '\r':
                    break;
                case '\n':
                    if (any || field.Length > 0) row.Add(field.ToString());
                    if (row.Count > 0) rows.Add(row);
                    row = new List<string>();
                    field.Clear();
                    any = false;
                    break;
                default:
                    field.Append(ch);
                    any = true;
                    break;
            }
        }
        if (any || field.Length > 0) row.Add(field.ToString());
        if (row.Count > 0) rows.Add(row);
        return rows;
    }
}

/// <summary>
/// Shows the text of its key on the label of its object when it starts, when it is enabled again
/// and when the language changes.
/// </summary>
[RequireComponent(typeof(UIWidget))]
public class UILocalize : MonoBehaviour
{
    public string key;

    private bool mStarted;

    private void OnEnable()
    {
        Localization.onLocalize += OnLocalize;
        if (mStarted) OnLocalize();
    }

    private void OnDisable()
    {
        Localization.onLocalize -= OnLocalize;
    }

    private void Start()
    {
        mStarted = true;
        OnLocalize();
    }

    private void OnLocalize()
    {
        var label = GetComponent<UILabel>();
        if (label == null) return;
        if (string.IsNullOrEmpty(key)) key = label.text;
        if (!string.IsNullOrEmpty(key)) label.text = Localization.Get(key);
    }
}
