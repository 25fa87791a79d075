using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The game's texts by id, read on first use from StreamingAssets/Localization/English.txt:
/// one "Id=Text" a line, the text running to the end of the line.
/// </summary>
public static class LocalizationCenter
{
    public const string FILE = "/Localization/English.txt";

    private static Dictionary<string, string> TEXTS;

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
        foreach (string line in File.ReadAllLines(Application.streamingAssetsPath + FILE))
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
