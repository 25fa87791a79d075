using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The game's texts by id, read on first use from StreamingAssets/Localization/(language).txt:
/// one "Id=Text" a line, the text running to the end of the line. The language is English until
/// SetLanguage changes it.
/// </summary>
public static class LocalizationCenter
{
    private static string LANGUAGE = "English";

    private static Dictionary<string, string> TEXTS;

    /// <summary>
    /// Switches to the texts of the language with the code; they are read on the next lookup.
    /// </summary>
    public static void SetLanguage(string code)
    {
        LANGUAGE = code;
        TEXTS = null;
    }

    /// <summary>
    /// The text for the id; the id itself when there is none.
    /// </summary>
    public static string GetTranslation(string id)
    {
        return GetRawTranslation(id) ?? id;
    }

    /// <summary>
    /// The text for the id; null when there is none.
    /// </summary>
    public static string GetRawTranslation(string id)
    {
        if (TEXTS == null)
        {
            TEXTS = Load();
        }
        string text;
        TEXTS.TryGetValue(id, out text);
        return text;
    }

    private static Dictionary<string, string> Load()
    {
        Dictionary<string, string> texts = new Dictionary<string, string>();
        foreach (string line in File.ReadAllLines(Application.streamingAssetsPath + "/Localization/" + LANGUAGE + ".txt"))
        {
            int separator = line.IndexOf('=');
            if (separator > 0)
            {
                texts[line.Substring(0, separator)] = line.Substring(separator + 1);
            }
        }
        return texts;
    }
}
