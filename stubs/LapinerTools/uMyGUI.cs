// Stands in for uMyGUI's popups as the Steam Workshop helper ships them: the popup manager, the base popup and the text popup.
using System.Collections.Generic;
using LapinerTools.Steam.UI;
using UnityEngine;
using UnityEngine.UI;

namespace LapinerTools.uMyGUI
{
    /// <summary>
    /// Shows and hides popups by name. Each is made on first show as a child object of that name:
    /// "text" is a uMyGUI_PopupText, "steam_ugc_upload" a SteamWorkshopPopupUpload, any other a
    /// plain uMyGUI_Popup.
    /// </summary>
    public class uMyGUI_PopupManager : MonoBehaviour
    {
        private static uMyGUI_PopupManager instance;
        private readonly Dictionary<string, uMyGUI_Popup> popups = new Dictionary<string, uMyGUI_Popup>();

        /// <summary>The manager, made on first use.</summary>
        public static uMyGUI_PopupManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameObject("uMyGUI_PopupManager").AddComponent<uMyGUI_PopupManager>();
                }
                return instance;
            }
        }

        /// <summary>Shows the named popup and returns it.</summary>
        public uMyGUI_Popup ShowPopup(string name)
        {
            if (!popups.TryGetValue(name, out uMyGUI_Popup popup) || popup == null)
            {
                GameObject go = new GameObject(name);
                go.transform.SetParent(transform, false);
                popup = name switch
                {
                    "text" => go.AddComponent<uMyGUI_PopupText>(),
                    "steam_ugc_upload" => go.AddComponent<SteamWorkshopPopupUpload>(),
                    _ => go.AddComponent<uMyGUI_Popup>(),
                };
                popups[name] = popup;
            }
            popup.gameObject.SetActive(true);
            return popup;
        }

        /// <summary>Hides the named popup; one never shown is left alone.</summary>
        public void HidePopup(string name)
        {
            if (popups.TryGetValue(name, out uMyGUI_Popup popup) && popup != null)
            {
                popup.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>A popup: shown while its object is active.</summary>
    public class uMyGUI_Popup : MonoBehaviour
    {
    }

    /// <summary>A popup with a header and a body text, as child Texts "Header" and "Body".</summary>
    public class uMyGUI_PopupText : uMyGUI_Popup
    {
        private Text header;
        private Text body;

        private void Awake()
        {
            header = AddText("Header");
            body = AddText("Body");
        }

        /// <summary>Sets both texts.</summary>
        public void SetText(string headerText, string bodyText)
        {
            header.text = headerText;
            body.text = bodyText;
        }

        private Text AddText(string name)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(transform, false);
            return go.AddComponent<Text>();
        }
    }
}
