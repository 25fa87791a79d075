using System.Collections.Generic;
using System.IO;
using Common.Signal;
using Game;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The scenes' texts in the chosen language, as the engine's localized labels show them: when the language
    /// changes, each text (shown or hidden, in the scenes and their prefabs) that reads as an entry of the
    /// language's file reads as the same entry of the new language's file; the texts the game looks up
    /// afterwards come in the new language by themselves.
    /// </summary>
    public sealed class LocalizedTexts : MonoBehaviour
    {
        [SerializeField] private GameObject prefabs;

        private readonly List<string> ids = new List<string>();
        private Dictionary<string, string> shown;

        private void Awake()
        {
            Assertion.AssertNotNull(prefabs);
            foreach (string line in File.ReadAllLines(Application.streamingAssetsPath + "/Localization/English.txt"))
            {
                int separator = line.IndexOf('=');
                if (separator > 0)
                {
                    ids.Add(line.Substring(0, separator));
                }
            }
            shown = Entries();
            GameSignals.LANGUAGE_CHANGED.AddListener(OnLanguageChanged);
        }

        private void OnDestroy()
        {
            GameSignals.LANGUAGE_CHANGED.RemoveListener(OnLanguageChanged);
        }

        /// <summary>
        /// The entries' ids by their texts in the current language (the first id where two read alike).
        /// </summary>
        private Dictionary<string, string> Entries()
        {
            Dictionary<string, string> entries = new Dictionary<string, string>();
            foreach (string id in ids)
            {
                string text = LocalizationCenter.GetRawTranslation(id);
                if (!string.IsNullOrEmpty(text) && !entries.ContainsKey(text))
                {
                    entries[text] = id;
                }
            }
            return entries;
        }

        private void OnLanguageChanged(ISignalParameters parameters)
        {
            List<GameObject> roots = new List<GameObject>(SceneBuilder.AllRoots) { prefabs };
            foreach (GameObject root in roots)
            {
                if (root != null)
                {
                    Translate(root.transform);
                }
            }
            shown = Entries();
        }

        private void Translate(Transform parent)
        {
            Text text = parent.GetComponent<Text>();
            if (text != null)
            {
                text.text = Translated(text.text);
            }
            TMP_Text tmp = parent.GetComponent<TMP_Text>();
            if (tmp != null)
            {
                tmp.text = Translated(tmp.text);
            }
            foreach (Transform child in parent)
            {
                Translate(child);
            }
        }

        /// <summary>
        /// The text in the new language when it is an entry of the old one; a label that breaks its entry's
        /// words onto lines (the build selectors) keeps doing so.
        /// </summary>
        private string Translated(string text)
        {
            string id;
            if (string.IsNullOrEmpty(text) || !shown.TryGetValue(text.Replace('\n', ' '), out id))
            {
                return text;
            }
            string translated = LocalizationCenter.GetTranslation(id);
            return text.Contains("\n") ? translated.Replace(' ', '\n') : translated;
        }
    }
}
