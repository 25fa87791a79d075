using LapinerTools.Steam;
using LapinerTools.Steam.Data;
using LapinerTools.Steam.UI;
using LapinerTools.uMyGUI;
using System.IO;
using UnityEngine;

/// <summary>
/// shows how to create and upload a new item by using popups
/// </summary>
public class SteamWorkshopUploadNewItemExamplePopup : MonoBehaviour
{
    [SerializeField]
    string modDevFolder = "E:/References/Academia/Mods";

    [SerializeField]
    string contentFolder = "TestReplaceSprite"; //the folder that should get uploaded

    [SerializeField]
    string modName = "Prisoner Students"; //the name or primaty key of the uMod

    void Start()
    {
        //text mandatory
        Assertion.AssertNotEmpty(contentFolder);

        SteamWorkshopMain.Instance.IsDebugLogEnabled = true;
        // If contentFolder is absolute, Path.Combine drops modDevFolder.
        string fullContentPath = Path.Combine(modDevFolder, contentFolder);
        if (!Directory.Exists(fullContentPath))
        {
            //your mods need some content, for testing we create an empty folder
            Directory.CreateDirectory(fullContentPath);
        }
        Assertion.Assert(Directory.Exists(fullContentPath));
        Debug.Log("fullContentPath: " + fullContentPath);

        WorkshopItemUpdate item = new WorkshopItemUpdate();
        item.Name = modName;
        item.ContentPath = fullContentPath;

        // The preview image sits inside the uploaded content folder, so it ships with the content
        // too; it is never created here.
        item.IconPath = Path.Combine(fullContentPath, "PreviewImage.png");

        // The popup registered as "steam_ugc_upload" must be a SteamWorkshopPopupUpload, or this
        // cast throws InvalidCastException.
        SteamWorkshopPopupUpload popup = (SteamWorkshopPopupUpload)uMyGUI_PopupManager.Instance.ShowPopup("steam_ugc_upload");
        popup.UploadUI.SetItemData(item);
    }
}
