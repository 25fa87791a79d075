// Stands in for the Steam Workshop helper's UI parts: the browse list and the upload popup.
using System.Collections.Generic;
using Steamworks;
using LapinerTools.Steam.Data;
using LapinerTools.uMyGUI;
using UnityEngine;
using UnityEngine.UI;

namespace LapinerTools.Steam.UI
{
    /// <summary>
    /// The workshop browser: lists the first page of all items as child entries named
    /// "WorkshopItem&lt;id&gt;", each a Text with the item's name and a Button that subscribes to it,
    /// or unsubscribes from it when already subscribed.
    /// </summary>
    public class SteamWorkshopUIBrowse : MonoBehaviour
    {
        private readonly List<GameObject> entries = new List<GameObject>();

        /// <summary>Loads the list anew and rebuilds the entries.</summary>
        public void ReloadItems()
        {
            SteamWorkshopMain.Instance.Sorting = new WorkshopSortMode(EUGCQuery.k_EUGCQuery_RankedByVote, EWorkshopSource.PUBLIC);
            SteamWorkshopMain.Instance.GetItemList(1, ShowItems);
        }

        private void ShowItems(WorkshopItemListEventArgs args)
        {
            foreach (GameObject entry in entries)
            {
                DestroyImmediate(entry);
            }
            entries.Clear();
            if (args.IsError)
            {
                return;
            }
            foreach (WorkshopItem item in args.ItemList.Items)
            {
                GameObject entry = new GameObject("WorkshopItem" + item.SteamId);
                entry.transform.SetParent(transform, false);
                entry.AddComponent<Text>().text = item.IsSubscribed ? item.Name + " (subscribed)" : item.Name;
                entry.AddComponent<Button>().onClick.AddListener(() => ToggleSubscription(item));
                entries.Add(entry);
            }
        }

        private void ToggleSubscription(WorkshopItem item)
        {
            if (item.IsSubscribed)
            {
                SteamWorkshopMain.Instance.Unsubscribe(item, null);
            }
            else
            {
                SteamWorkshopMain.Instance.Subscribe(item, null);
            }
            ReloadItems();
        }
    }

    /// <summary>The upload form: holds the item to publish; its child Button "Upload" publishes it and closes the popup.</summary>
    public class SteamWorkshopUIUpload : MonoBehaviour
    {
        private WorkshopItemUpdate itemData;

        private void Awake()
        {
            GameObject upload = new GameObject("Upload");
            upload.transform.SetParent(transform, false);
            upload.AddComponent<Text>().text = "Upload";
            upload.AddComponent<Button>().onClick.AddListener(() =>
                SteamWorkshopMain.Instance.Upload(itemData, args => uMyGUI_PopupManager.Instance.HidePopup("steam_ugc_upload")));
        }

        /// <summary>Sets the item the Upload button publishes.</summary>
        public void SetItemData(WorkshopItemUpdate item)
        {
            itemData = item;
        }
    }

    /// <summary>The popup holding the upload form.</summary>
    public class SteamWorkshopPopupUpload : uMyGUI_Popup
    {
        private SteamWorkshopUIUpload uploadUI;

        /// <summary>The form.</summary>
        public SteamWorkshopUIUpload UploadUI
        {
            get { return uploadUI ??= gameObject.AddComponent<SteamWorkshopUIUpload>(); }
        }
    }
}
