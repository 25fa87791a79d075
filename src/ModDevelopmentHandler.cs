/*
 * Lists the mod folders found under a chosen development folder, keeps a JSON settings file in
 * each one, and lets the player edit the selected mod, subscribe to it locally, and upload or
 * update it as a Steam Workshop item. DoLoad saves the path to PlayerPrefs and recycles the old
 * entry views. Process then reads or creates each folder's ModDevelopmentData and passes it to
 * Add, which builds an entry view and records it in dataMap. A selection arrives by signal and
 * sets selectedModData, which the name and description setters, Save, Reload, Upload and Subscribe
 * all work on, so a selection must come first. Uploads and subscriptions go out as signals for
 * other handlers, and the upload-finished signal redraws the details.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Common;
using Common.Event;
using Common.Query;
using Common.Query.Worker;
using Common.Signal;
using Common.Xml;
using LapinerTools.Steam.Data;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Game
{
    public class ModDevelopmentHandler : SignalHandlerAcademiaComponent
    {
        #region fields
        [SerializeField]
        private PrefabManager pool;

        [SerializeField]
        private InputField modsDevFolderField;
        [SerializeField]
        private RectTransform modListRoot;
        [SerializeField]
        private ToggleGroup toggleGroup;

        [SerializeField]
        private GameObject detailsRoot;
        [SerializeField]
        private RawImage previewImage;
        [SerializeField]
        private InputField nameField;
        [SerializeField]
        private InputField descriptionField;
        [SerializeField]
        private Button subscribeButton;
        [SerializeField]
        private Button uploadButton;
        [SerializeField]
        private Button updateButton;

        /// <summary>
        /// The mod shown in the details panel. It is null until a SELECT_MOD_DEV_ENTRY signal
        /// arrives, and the property setters, Upload and Subscribe assert on it.
        /// </summary>
        private ModDevelopmentData selectedModData;

        /// <summary>
        /// Maps each loaded mod's data to its pooled entry view. It is the list that Clear recycles
        /// and also the set that IsUsed scans for temporary ids already taken in the current load.
        /// </summary>
        private Dictionary<ModDevelopmentData, ModDevelopmentEntryView> dataMap = new Dictionary<ModDevelopmentData, ModDevelopmentEntryView>();


        /// <summary>
        /// PlayerPrefs key that keeps the last loaded development folder path between sessions.
        /// </summary>
        private const string MODS_DEV_FOLDER_KEY = "VelbeNix.Academia.ModsDevelopmentFolder";
        private const string DATA_JSON_FILE = "ModData.json";
        private const string PREVIEW_IMAGE_FILE = "PreviewImage.png";

        /// <summary>
        /// Optional file in a mod folder. Its PublishedFileId node supplies the workshop id when
        /// the data has none yet.
        /// </summary>
        private const string WORKSHOP_ITEM_INFO_FILE = "WorkshopItemInfo.xml";
        private static readonly SimpleXmlReader XML_READER = new SimpleXmlReader();
        #endregion

        /// <summary>
        /// Hides the details panel until a mod is selected. It also refills the folder field from
        /// PlayerPrefs, so the player only has to press load again.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            Assertion.AssertNotNull(pool);
            Assertion.AssertNotNull(modsDevFolderField);
            Assertion.AssertNotNull(modListRoot);
            Assertion.AssertNotNull(toggleGroup);
            Assertion.AssertNotNull(detailsRoot);
            Assertion.AssertNotNull(previewImage);
            Assertion.AssertNotNull(nameField);
            Assertion.AssertNotNull(descriptionField);
            Assertion.AssertNotNull(subscribeButton);
            Assertion.AssertNotNull(uploadButton);
            Assertion.AssertNotNull(updateButton);

            detailsRoot.Deactivate();

            if (PlayerPrefs.HasKey(MODS_DEV_FOLDER_KEY))
            {
                modsDevFolderField.text = PlayerPrefs.GetString(MODS_DEV_FOLDER_KEY);
            }

            AddSignalListener(GameSignals.SELECT_MOD_DEV_ENTRY, SelectModDevEntry);
            AddSignalListener(GameSignals.WORKSHOP_ITEM_UPLOADED, OnWorkshopItemUploaded);
        }

        /// <summary>
        /// Does nothing when the field is empty. A missing directory shows a modal message and
        /// leaves the current list as it is. Only a path that exists is saved to PlayerPrefs, and
        /// then the list is rebuilt from each immediate subdirectory.
        /// </summary>
        public void DoLoad()
        {
            string modsDevFolderPath = modsDevFolderField.text;
            if(string.IsNullOrEmpty(modsDevFolderPath))
            {
                return;
            }
            if (!Directory.Exists(modsDevFolderPath))
            {
                Signal signal = GameSignals.SHOW_MODAL_MESSAGE;
                signal.ClearParameters();
                signal.AddParameter("HeaderText", LocalizationCenter.GetTranslation("ModDevelopment"));
                signal.AddParameter("BodyText", LocalizationCenter.GetTranslation("SpecifiedPathDoesNotExist"));
                signal.Dispatch();
                return;
            }

            PlayerPrefs.SetString(MODS_DEV_FOLDER_KEY, modsDevFolderPath);

            // The old views must be recycled and the map emptied first. Otherwise IsUsed would
            // still see the previous load's temporary ids, and entries would pile up under the
            // list root.
            Clear();

            string[] modFolderPaths = Directory.GetDirectories(modsDevFolderPath);
            for(int i = 0; i < modFolderPaths.Length; ++i)
            {
                Process(modFolderPaths[i]);
            }
        }

        private void Clear()
        {
            foreach(KeyValuePair<ModDevelopmentData, ModDevelopmentEntryView> kvp in dataMap)
            {
                kvp.Value.Recycle();
            }
            dataMap.Clear();
        }

        /// <summary>
        /// Builds the data for one mod folder. If ModData.json exists, its folder name, full path
        /// and preview path are rewritten to match where the folder is now, so a moved or renamed
        /// folder still points at its own files; the file is written back only when something
        /// changed. If the file is missing, fresh data named after the folder is created and
        /// written out at once.
        /// </summary>
        private void Process(string modFullFolderPath)
        {
            string dataFilePath = Path.Combine(modFullFolderPath, DATA_JSON_FILE);
            ModDevelopmentData modDevData = null;

            string folderName = ResolveFolderName(modFullFolderPath);
            if (File.Exists(dataFilePath))
            {
                modDevData = JsonUtility.FromJson<ModDevelopmentData>(File.ReadAllText(dataFilePath));

                bool shouldSave = false;
                if (modDevData.FolderName != folderName)
                {
                    modDevData.FolderName = folderName;
                    shouldSave = true;
                }
                if (modDevData.FullFolderPath != modFullFolderPath)
                {
                    modDevData.FullFolderPath = modFullFolderPath;
                    shouldSave = true;
                }
                string previewImagePath = Path.Combine(modFullFolderPath, PREVIEW_IMAGE_FILE);
                if (modDevData.PreviewImagePath != previewImagePath)
                {
                    modDevData.PreviewImagePath = previewImagePath;
                    shouldSave = true;
                }

                // A zero id means none was assigned yet. An id already held by a mod loaded
                // earlier in this pass would collide, for example when two folders were copied
                // from the same source, so the later folder gets a new id.
                if(modDevData.TemporarySteamId == 0 || IsUsed(modDevData.TemporarySteamId))
                {
                    modDevData.TemporarySteamId = GenerateNewTemporarySteamId();
                    shouldSave = true;
                }

                if (shouldSave)
                {
                    File.WriteAllText(dataFilePath, JsonUtility.ToJson(modDevData, true));
                }
            }
            else
            {        
                modDevData = new ModDevelopmentData();
                modDevData.FolderName = folderName;
                modDevData.Name = folderName;
                modDevData.FullFolderPath = modFullFolderPath;
                modDevData.PreviewImagePath = Path.Combine(modFullFolderPath, PREVIEW_IMAGE_FILE);

                modDevData.TemporarySteamId = GenerateNewTemporarySteamId();

                File.WriteAllText(dataFilePath, JsonUtility.ToJson(modDevData, true));
            }

            LoadPreviewImage(modDevData);
            Add(modDevData);
        }

        /// <summary>
        /// Draws a random id between 1 and int.MaxValue - 1, because the upper bound of
        /// Random.Range for ints is exclusive, so the result is never zero. It draws again while
        /// the HasSubsribedMod query reports a subscribed mod with that id.
        /// </summary>
        private ulong GenerateNewTemporarySteamId()
        {
            ulong steamId = 0;
            bool hasSubscribedMod = false;

            do 
            { 
                steamId = (ulong)(Random.Range(1, int.MaxValue));
                if (IsUsed(steamId))
                {
                    continue;
                }
                hasSubscribedMod = HasSubscribedMod(steamId);
            }
            while (hasSubscribedMod);

            Assertion.Assert(steamId != 0);
            return steamId;
        }

        /// <summary>
        /// Asks the resolver registered for the HasSubsribedMod query whether a mod with this id is
        /// subscribed. The query name must match that registration exactly as spelled.
        /// </summary>
        private static bool HasSubscribedMod(ulong steamId)
        {
            IQueryRequest request = QuerySystem.Start("HasSubsribedMod");
            request.AddParameter("ID", steamId);
            return QuerySystem.Complete<bool>(request);
        }

        /// <summary>
        /// Linear scan over the mods already in dataMap. Folders not yet processed in the current
        /// DoLoad pass are not seen.
        /// </summary>
        private bool IsUsed(ulong steamId)
        {
            foreach (KeyValuePair<ModDevelopmentData, ModDevelopmentEntryView> kvp in dataMap)
            {
                if (kvp.Key.TemporarySteamId == steamId)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Rebuilds the texture from PreviewImage.png on every call. Without the file, the existing
        /// PreviewImageTexture is left unchanged. The 2x2 size is only a starting size; LoadImage
        /// resizes the texture to the PNG's real dimensions.
        /// </summary>
        private static void LoadPreviewImage(ModDevelopmentData modData)
        {
            string previewImagePath = Path.Combine(modData.FullFolderPath, PREVIEW_IMAGE_FILE);

            if (File.Exists(previewImagePath))
            {
                byte[] bytes = System.IO.File.ReadAllBytes(previewImagePath);
                Texture2D tex = new Texture2D(2, 2, TextureFormat.ARGB32, false);
                tex.LoadImage(bytes);
                // The texture is built without a mip chain for a single UI preview. Clamp stops
                // the edge pixels from wrapping around when the image is scaled.
                tex.wrapMode = TextureWrapMode.Clamp;
                tex.mipMapBias = 0f;
                tex.anisoLevel = 0;
                tex.filterMode = FilterMode.Bilinear;
                modData.PreviewImageTexture = tex;
            }
        }

        /// <summary>
        /// Takes an entry view from the pool by prefab name and parents it under the list root. The
        /// scale is then set back to one so the entry does not keep a scale from its previous
        /// parent. Init joins the view to the shared toggle group.
        /// </summary>
        private void Add(ModDevelopmentData data)
        {
            GameObject modSlot = pool.Request("ModDevelopmentEntryView");
            modSlot.transform.SetParent(this.modListRoot);
            modSlot.transform.localScale = VectorUtils.ONE;

            ModDevelopmentEntryView entryView = modSlot.GetComponent<ModDevelopmentEntryView>();
            entryView.Init(data, this.toggleGroup);

            dataMap[data] = entryView;
        }

        /// <summary>
        /// Returns the last path segment after trimming trailing separators. It looks for '/' first
        /// and for '\' only when no '/' is present. Example: "C:\Mods\MyMod\" trims to
        /// "C:\Mods\MyMod", has no '/', and the last '\' gives "MyMod". A path with no separator is
        /// returned whole.
        /// </summary>
        private static string ResolveFolderName(string fullPath)
        {
            fullPath = fullPath.TrimEnd('/', '\\');
            int index = fullPath.LastIndexOf('/');
            if(index < 0)
            {
                index = fullPath.LastIndexOf('\\');
            }
            if (index < 0)
            {
                return fullPath;
            }
            return fullPath.Substring(index + 1);
        }

        #region input fields
        /// <summary>
        /// Write-only and fed by the name input field. The change stays in memory until Save or
        /// Upload writes the JSON.
        /// </summary>
        public string ModName
        {
            set
            {
                Assertion.AssertNotNull(selectedModData);
                selectedModData.Name = value;
            }
        }

        /// <summary>
        /// Fed by the description field; like ModName, the change is held in memory until the JSON
        /// is written.
        /// </summary>
        public string ModDescription
        {
            set
            {
                Assertion.AssertNotNull(selectedModData);
                selectedModData.Description = value;
            }
        }
        #endregion

        #region button callbacks
        /// <summary>
        /// Writes the selected mod's JSON and confirms with a modal that names the mod. Does
        /// nothing when no mod is selected.
        /// </summary>
        public void Save()
        {
            if(selectedModData == null)
            {
                return;
            }
            SaveJsonData();

            Signal signal = GameSignals.SHOW_MODAL_MESSAGE;
            signal.ClearParameters();
            signal.AddParameter("HeaderText", LocalizationCenter.GetTranslation("ModDevelopment"));
            string msg = LocalizationCenter.GetTranslation("ModSettingsSaved");
            signal.AddParameter("BodyText", msg.FormatWith(selectedModData.Name));
            signal.Dispatch();
        }

        private void SaveJsonData()
        {
            string dataFilePath = Path.Combine(selectedModData.FullFolderPath, DATA_JSON_FILE);
            System.IO.File.WriteAllText(dataFilePath, JsonUtility.ToJson(selectedModData, true));
        }

        /// <summary>
        /// Reads PreviewImage.png from disk again, so an edited image shows without reloading the
        /// whole folder.
        /// </summary>
        public void Reload()
        {
            if (selectedModData == null)
            {
                return;
            }
            LoadPreviewImage(selectedModData);
            previewImage.texture = selectedModData.PreviewImageTexture;
        }

        /// <summary>
        /// Saves the JSON first so the uploaded folder carries the current settings. A known
        /// PublishedFileId updates that item; otherwise a new item is created. The whole mod folder
        /// is the content and PreviewImage.png is the icon. The actual upload is done by whatever
        /// listens for UPLOAD_WORKSHOP_ITEM.
        /// </summary>
        public void Upload()
        {
            Assertion.AssertNotNull(selectedModData);

            SaveJsonData();

            WorkshopItemUpdate item = null;
            if (selectedModData.PublishedFileId.Value > 0)
            {
                item = new WorkshopItemUpdate(selectedModData.PublishedFileId);
            }        
            else
            {
                item = new WorkshopItemUpdate();
            }
            item.Name = selectedModData.Name;
            item.Description = selectedModData.Description;
            item.ContentPath = selectedModData.FullFolderPath;
            item.IconPath = Path.Combine(selectedModData.FullFolderPath, PREVIEW_IMAGE_FILE);

            item.ChangeNote = string.Empty;

            Signal signal = GameSignals.UPLOAD_WORKSHOP_ITEM;
            signal.ClearParameters();
            signal.AddParameter("WorkshopItemUpdate", item);
            signal.Dispatch();
        }

        /// <summary>
        /// Passes the selected data to the SUBSCRIBE_MOD_IN_DEVELOPMENT listeners and shows a
        /// success message. It then redraws the details so the subscribe button is checked again
        /// against the HasSubsribedMod query.
        /// </summary>
        public void Subscribe()
        {
            Assertion.AssertNotNull(selectedModData);
            {
                Signal signal = GameSignals.SUBSCRIBE_MOD_IN_DEVELOPMENT;
                signal.ClearParameters();
                signal.AddParameter("ModDevData", selectedModData);
                signal.Dispatch();
            }        
            {
                Signal signal = GameSignals.SHOW_MODAL_MESSAGE;
                signal.ClearParameters();
                signal.AddParameter("HeaderText", LocalizationCenter.GetTranslation("ModDevelopment"));
                string msg = LocalizationCenter.GetTranslation("SubscriptionToLocalModSuccessful");
                signal.AddParameter("BodyText", msg.FormatWith(selectedModData.Name));
                signal.Dispatch();
            }
            UpdateDetailsDisplay();
        }
        #endregion

        #region signalhandling
        /// <summary>
        /// Makes the data sent with the signal the selected mod and shows its details.
        /// </summary>
        private void SelectModDevEntry(ISignalParameters parameters)
        {
            ModDevelopmentData modDevData = parameters.GetParameter("ModDevData") as ModDevelopmentData;
            this.selectedModData = modDevData;

            UpdateDetailsDisplay();
        }

        /// <summary>
        /// Fills the details panel from selectedModData, which must be set. Upload and update are
        /// never enabled together: once a PublishedFileId is known, only update is enabled.
        /// Subscribe is enabled only while no subscribed mod has this mod's temporary id.
        /// </summary>
        private void UpdateDetailsDisplay()
        {
            previewImage.texture = selectedModData.PreviewImageTexture;
            nameField.text = selectedModData.Name;
            descriptionField.text = selectedModData.Description;

            // Must run before the button check, so an id recorded only in WorkshopItemInfo.xml is
            // picked up.
            ResolvePublishedFileId(selectedModData);
            if (selectedModData.PublishedFileId.Value > 0)
            {
                uploadButton.interactable = false;
                updateButton.interactable = true;
            }
            else
            {
                uploadButton.interactable = true;
                updateButton.interactable = false;
            }

            subscribeButton.interactable = !HasSubscribedMod(selectedModData.TemporarySteamId);

            detailsRoot.Activate();
        }

        /// <summary>
        /// Fills PublishedFileId from WorkshopItemInfo.xml only when the data has none. A missing
        /// file or a missing node leaves the value unchanged. Nothing is saved here, so the id
        /// reaches ModData.json only on the next save.
        /// </summary>
        private static void ResolvePublishedFileId(ModDevelopmentData modData)
        {
            if (modData.PublishedFileId.Value > 0)
            {
                return;
            }

            string workshopItemInfoFilePath = Path.Combine(modData.FullFolderPath, WORKSHOP_ITEM_INFO_FILE);
            if (!File.Exists(workshopItemInfoFilePath))
            {
                return;
            }

            string xmlData = File.ReadAllText(workshopItemInfoFilePath);
            SimpleXmlNode node = XML_READER.Read(xmlData).FindFirstNodeInChildren("PublishedFileId");
            if (node == null)
            {
                return;
            }

            // ulong.Parse throws if the node text is not a plain unsigned number.
            ulong publishedFileIdValue = ulong.Parse(node.InnerText);
            modData.PublishedFileId = new PublishedFileId_t(publishedFileIdValue);
        }

        /// <summary>
        /// Redraws the details so the buttons reflect any published id that is now available.
        /// </summary>
        private void OnWorkshopItemUploaded(ISignalParameters parameters)
        {
            UpdateDetailsDisplay();
        }
        #endregion
    }
}
