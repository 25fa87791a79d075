/*
 * Keeps the player's subscribed mods, loaded from SubscribedMods.xml in persistent data on Awake,
 * merged with pages of subscribed items from the Steam Workshop, and saved back to that file. Each
 * ModData sits in modMap under its SteamId and in orderedList, where its Order is its 1-based
 * position as restored by FixOrder. UI signals move, unsubscribe or update mods, and Steam events
 * add or drop them. Each change either marks the list dirty, which the CheckDirty coroutine writes
 * within about 5 seconds, or writes at once. SUBSCRIBED_MODS_CHANGED tells listeners to rebuild
 * from Mods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Common;
using Common.Query;
using Common.Signal;
using LapinerTools.Steam;
using LapinerTools.Steam.Data;
using LapinerTools.uMyGUI;
using Common.Xml;
using UnityEngine;
using Application = UnityEngine.Application;
using Debug = UnityEngine.Debug;

namespace Game
{
    public class SubscribedModsManager : SignalHandlerAcademiaComponent
    {
        #region Constants

        private const string ROOT = "SubscribedMods";
        /// <summary>
        /// Name of the root attribute that stores the build number the file was written under;
        /// Parse compares it with the current one.
        /// </summary>
        private const string BUILD_NUMBER_STRING = "BuildNumber";

        private static readonly WorkshopSortMode SORT_MODE
            = new WorkshopSortMode(Steamworks.EUGCQuery.k_EUGCQuery_RankedByVote,
                       EWorkshopSource.SUBSCRIBED);
        private static readonly BoolGameVariable STEAM_ENABLED = new BoolGameVariable("SteamEnabled");
        private static readonly InstanceLoader LOADER = new InstanceLoader(typeof(ModData));
        private static readonly InstanceWriter WRITER = new InstanceWriter(typeof(ModData));
        private static readonly StringGameVariable BUILD_NUMBER = new StringGameVariable("BuildNumber");

        #endregion


        #region Fields

        private string subscribedModsPath;
        private bool dirty;

        /// <summary>
        /// modMap and orderedList hold the same ModData objects; every add and remove path updates
        /// both.
        /// </summary>
        private Dictionary<ulong, ModData> modMap = new Dictionary<ulong, ModData>();
        private List<ModData> orderedList = new List<ModData>();
        /// <summary>
        /// SteamIds seen as subscribed across the pages of the current Workshop listing; cleared
        /// when page 1 arrives.
        /// </summary>
        private HashSet<ulong> processedItems = new HashSet<ulong>();
        private HashSet<ModData> unsubscribeSet = new HashSet<ModData>();

        #endregion


        #region Methods

        protected override void Awake()
        {
            base.Awake();

            ParseSubscribedMods();

            SteamWorkshopMain.Instance.OnItemListLoaded += OnItemListLoaded;
            SteamWorkshopMain.Instance.OnSubscribed += OnSubscribed;
            SteamWorkshopMain.Instance.OnInstalled += OnInstalled;
            SteamWorkshopMain.Instance.OnUnsubscribed += OnUnsubscribed;

            // The ID parameter must be a boxed ulong, since unboxing any other numeric type throws
            // InvalidCastException; the answer is whether that id is in modMap, Workshop or local.
            QuerySystem.RegisterResolver("HasSubsribedMod", (IQueryRequest request) => {
                ulong id = (ulong)request.GetParameter("ID");
                return modMap.ContainsKey(id);
            });

            AddSignalListener(GameSignals.MARK_SUBSCRIBED_MODS_AS_DIRTY, MarkAsDirty);
            AddSignalListener(GameSignals.MOVE_UP_MOD, MoveUpMod);
            AddSignalListener(GameSignals.MOVE_DOWN_MOD, MoveDownMod);
            AddSignalListener(GameSignals.SUBSCRIBE_MOD_IN_DEVELOPMENT, SubscribeModInDevelopment);
            AddSignalListener(GameSignals.UNSUBSCRIBE_MOD, UnsubscribeMod);
            AddSignalListener(GameSignals.UPDATE_MOD, UpdateMod);

            // Runs until the application stops playing, saving the list whenever something has
            // marked it dirty.
            StartCoroutine(CheckDirty());
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            SteamWorkshopMain.Instance.OnItemListLoaded -= OnItemListLoaded;
            SteamWorkshopMain.Instance.OnSubscribed -= OnSubscribed;
            SteamWorkshopMain.Instance.OnInstalled -= OnInstalled;
            SteamWorkshopMain.Instance.OnUnsubscribed -= OnUnsubscribed;
            QuerySystem.RemoveResolver("HasSubsribedMod");
        }


        private void Start()
        {
            // Lets listeners show the mods parsed from disk before any Workshop listing arrives.
            GameSignals.SUBSCRIBED_MODS_CHANGED.Dispatch();

            Refresh();
        }


        private void Refresh()
        {
            // With Steam disabled nothing is requested, and the list stays as read from the file.
            if (STEAM_ENABLED.Value)
            {
                SteamWorkshopMain.Instance.Sorting = SORT_MODE;
                LoadItems(1);
            }
        }


        public void RefreshWithPopup()
        {
            if (STEAM_ENABLED.Value)
            {
                // The loading popup is hidden in the LoadItems callback when a page returns.
                uMyGUI_PopupManager.Instance.ShowPopup("loading");
                SteamWorkshopMain.Instance.Sorting = SORT_MODE;
                LoadItems(1);
            }
        }


        private void LoadItems(int page)
        {
            // Pages are numbered from 1; merging happens in OnItemListLoaded, subscribed in Awake,
            // while this callback only hides the popup and chains requests.
            SteamWorkshopMain.Instance.GetItemList((uint)page, (WorkshopItemListEventArgs p_itemListArgs) => {
                uMyGUI_PopupManager.Instance.HidePopup("loading");
                // The subscribed list comes a page at a time; the pages after this one follow.
                if (!p_itemListArgs.IsError && page < p_itemListArgs.ItemList.PagesItems)
                {
                    LoadItems(page + 1);
                }
            });
        }


        private void ParseSubscribedMods()
        {

            subscribedModsPath = Path.Combine(Application.persistentDataPath, "SubscribedMods.xml");

            Debug.Log("subscribedModsPath: " + subscribedModsPath);

            // A missing file is created empty so later writes have a target; nothing is parsed
            // then.
            if (File.Exists(subscribedModsPath))
            {
                var text = File.ReadAllText(subscribedModsPath);
                Parse(text);
            }
            else
            {
                File.Create(subscribedModsPath).Dispose();
                Debug.Log("File created at " + subscribedModsPath);
            }
        }


        private void Parse(string xmlText)
        {
            // An empty file, as created on first run, leaves the lists untouched.
            if (string.IsNullOrEmpty(xmlText))
            {
                return;
            }

            var reader = new SimpleXmlReader();
            var root = reader.Read(xmlText)
                .FindFirstNodeInChildren(ROOT);
            // Without a SubscribedMods root the current lists are kept as they are.
            if (root == null)
            {
                return;
            }

            // Entries are rebuilt from scratch; a repeated SteamId replaces the earlier one in
            // modMap, while both copies are appended to orderedList.
            modMap.Clear();
            orderedList.Clear();
            for (var i = 0; i < root.Children.Count; i++)
            {
                SimpleXmlNode node = root.Children[i];
                if ("ModData" == node.TagName)
                {
                    ModData data = new ModData();
                    LOADER.Load(node, data);
                    Assertion.Assert(data.SteamId != 0);
                    modMap[data.SteamId] = data;
                    orderedList.Add(data);
                }
            }

            FixOrder();

            // A file without the attribute yields null, which differs from any non-null build
            // number, so the list is rewritten under the current build.
            var buildNumberString = root.HasAttribute(BUILD_NUMBER_STRING)
                        ? root.GetAttribute(BUILD_NUMBER_STRING)
                        : null;
            if (BUILD_NUMBER.Value != buildNumberString)
            {
                MarkAsDirty();
            }
        }


        private void FixOrder()
        {
            // After sorting with ModData.AscendingOrder, mods are renumbered 1 to n, so three mods
            // holding Order 2, 5 and 9 end with 1, 2 and 3; MoveUpMod and MoveDownMod rely on
            // Order - 1 being the list index.
            orderedList.Sort(ModData.AscendingOrder);
            for (int i = 0; i < orderedList.Count; i++)
            {
                orderedList[i].Order = i + 1;
            }
        }


        #region Item List

        private void OnItemListLoaded(WorkshopItemListEventArgs itemListArgs)
        {
            if (itemListArgs.IsError)
            {
                Debug.LogError("No items");
            }
            else
            {
                ProcessItems(itemListArgs.ItemList);
            }
        }


        /// <summary>
        /// Mods whose WorkshopItem is set but are missing from every page of the subscribed list
        /// are dropped after its last page; local development mods have no WorkshopItem and are
        /// never dropped here.
        /// </summary>
        private void ProcessItems(WorkshopItemList itemList)
        {
            // Page 1 starts a new listing, so ids gathered during an earlier refresh are
            // forgotten.
            if (itemList.Page <= 1)
            {
                processedItems.Clear();
            }
            foreach (WorkshopItem item in itemList.Items)
            {
                // Items not marked as subscribed are skipped and count as unseen.
                if (item.IsSubscribed)
                {
                    ProcessItem(item);
                    processedItems.Add(item.SteamId);
                }
            }

            // Until the last page arrives, no mod can be judged missing.
            if (itemList.Page < itemList.PagesItems)
            {
                return;
            }

            unsubscribeSet.Clear();
            foreach (KeyValuePair<ulong, ModData> entry in modMap)
            {
                // Example: with mods A, B and C held and only A and C seen over all pages, B alone
                // is dropped, provided it has a WorkshopItem.
                if (entry.Value.WorkshopItem != null && !processedItems.Contains(entry.Value.SteamId))
                {
                    unsubscribeSet.Add(entry.Value);
                }
            }

            if (unsubscribeSet.Count > 0)
            {
                foreach (ModData modData in unsubscribeSet)
                {
                    Unsubscribe(modData);
                }

                // One change signal covers all drops, on top of the one each Unsubscribe call
                // already sends.
                GameSignals.SUBSCRIBED_MODS_CHANGED.Dispatch();
            }
        }


        private void ProcessItem(WorkshopItem item)
        {
            ulong steamId = item.SteamNative.m_nPublishedFileId.m_PublishedFileId;

            // An unknown id becomes a new mod at the end of the list; a known one has its
            // displayed fields refreshed from the Workshop item.
            var modData = modMap.Find(steamId);
            if (modData == null)
            {
                AddNew(item);
            }
            else
            {
                bool changed = false;
                if (modData.Name != item.Name)
                {
                    modData.Name = item.Name;
                    changed = true;
                }

                if (modData.Description != item.Description)
                {
                    modData.Description = item.Description;
                    changed = true;
                }

                if (modData.LocalFolder != item.InstalledLocalFolder)
                {
                    modData.LocalFolder = item.InstalledLocalFolder;
                    changed = true;
                }

                if (modData.PreviewImageUrl != item.PreviewImageURL)
                {
                    modData.PreviewImageUrl = item.PreviewImageURL;
                    changed = true;
                }

                if (modData.Author != item.OwnerName)
                {
                    modData.Author = item.OwnerName;
                    changed = true;
                }

                // The live item reference is replaced every time but, on its own, does not mark
                // the list dirty.
                modData.WorkshopItem = item;

                if (changed)
                {
                    MarkAsDirty();
                    GameSignals.SUBSCRIBED_MODS_CHANGED.Dispatch();
                }
            }
        }


        private void SubscribeModInDevelopment(ISignalParameters parameters)
        {
            var modDevData = parameters.GetParameter("ModDevData") as ModDevelopmentData;

            Assertion.Assert(modDevData.TemporarySteamId != 0);

            // A temporary id already present means this development mod is listed, so nothing
            // changes.
            if (modMap.ContainsKey(modDevData.TemporarySteamId))
            {
                return;
            }

            ModData item = new ModData();
            item.SteamId = modDevData.TemporarySteamId;
            // No WorkshopItem is set, which keeps this entry out of Steam unsubscribe calls, the
            // update button and the end-of-listing drop in ProcessItems.
            item.Name = modDevData.Name + " (Local)";
            item.Description = modDevData.Description;
            item.LocalFolder = modDevData.FullFolderPath;
            // Order of count + 1 places the new mod last, matching its position after AddNew
            // appends it.
            item.Order = modMap.Count + 1;
            item.PreviewImageUrl = modDevData.PreviewImagePath;

            AddNew(item);
        }


        private ModData AddNew(WorkshopItem item)
        {
            ModData data = new ModData();
            data.SteamId = item.SteamId;
            data.Name = item.Name;
            data.LocalFolder = item.InstalledLocalFolder;
            data.Order = modMap.Count + 1;
            data.PreviewImageUrl = item.PreviewImageURL;
            data.WorkshopItem = item;
            data.Author = item.OwnerName;

            AddNew(data);

            return data;
        }


        /// <summary>
        /// Both collections gain the mod, the file is saved on the next dirty check, and listeners
        /// rebuild.
        /// </summary>
        private void AddNew(ModData modData)
        {
            modMap[modData.SteamId] = modData;
            orderedList.Add(modData);
            MarkAsDirty();
            GameSignals.SUBSCRIBED_MODS_CHANGED.Dispatch();
        }


        private void OnSubscribed(WorkshopItemEventArgs itemArgs)
        {
            if (itemArgs.IsError)
            {
                Debug.LogError("Error on subscribe");
            }
            else
            {
                WorkshopItem item = itemArgs.Item;
                ProcessItem(item);
            }
        }


        private void OnInstalled(WorkshopItemEventArgs itemArgs)
        {
            if (itemArgs.IsError)
            {
                Debug.LogError("Error on install");
            }
            else
            {
                // Installation changes no stored field, so only listeners are told to refresh.
                GameSignals.SUBSCRIBED_MODS_CHANGED.Dispatch();
            }
        }


        private void OnUnsubscribed(WorkshopItemEventArgs itemArgs)
        {
            if (itemArgs.IsError)
            {
                Debug.LogError("Error on install");
            }
            else
            {
                // Unsubscribes for mods outside this list are ignored; a tracked mod is removed,
                // the rest renumbered, and the file written at once rather than on the dirty
                // timer.
                var modData = modMap.Find(itemArgs.Item.SteamId);
                if (modData == null)
                {
                    return;
                }

                orderedList.Remove(modData);
                FixOrder();
                modMap.Remove(itemArgs.Item.SteamId);
                Write();

                GameSignals.SUBSCRIBED_MODS_CHANGED.Dispatch();
            }
        }

        #endregion


        private IEnumerator CheckDirty()
        {
            while (Application.isPlaying)
            {
                // Checks every 5 seconds, so several changes within that span cost one write.
                yield return new WaitForSeconds(5);

                if (dirty)
                {
                    Write();
                    dirty = false;

                    Debug.Log("Subscribed mods written to " + subscribedModsPath);
                }
            }
        }


        public void Write()
        {
            var writerSettings = new XmlWriterSettings
            {
                Indent = true
            };

            // XmlWriter.Create overwrites the file; mods are written in modMap enumeration order,
            // not orderedList order, and Parse sorts them again with ModData.AscendingOrder on
            // load.
            using (XmlWriter writer = XmlWriter.Create(subscribedModsPath, writerSettings))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement(ROOT);
                // Stamping the current build number stops Parse from marking the list dirty on the
                // next load under the same build.
                writer.WriteAttributeString(BUILD_NUMBER_STRING, BUILD_NUMBER.Value);
                foreach (KeyValuePair<ulong, ModData> entry in modMap)
                {
                    WRITER.Write(writer, entry.Value);
                }
                writer.WriteEndElement();
                writer.WriteEndDocument();
                writer.Flush();
            }
        }


        public void MarkAsDirty()
        {
            dirty = true;
        }


        private void MarkAsDirty(ISignalParameters parameters)
        {
            MarkAsDirty();
        }


        private void MoveUpMod(ISignalParameters parameters)
        {
            var modData = parameters.GetParameter("ModData") as ModData;
            // The first mod cannot move up.
            if (modData.Order <= 1)
            {
                return;
            }

            // Swaps with the mod one place above: for Order 3, orderedList[1] holds Order 2, the
            // two exchange values to 2 and 3, and FixOrder re-sorts the list to match.
            int oldOrder = modData.Order;
            ModData lowerMod = orderedList[modData.Order - 2];
            lowerMod.Order = oldOrder;
            modData.Order = oldOrder - 1;
            FixOrder();
            MarkAsDirty();

            // The panel answers this signal by re-sorting its existing entries rather than
            // rebuilding them.
            GameSignals.SUBSCRIBED_MODS_ORDER_CHANGED.Dispatch();
        }


        private void MoveDownMod(ISignalParameters parameters)
        {
            var modData = parameters.GetParameter("ModData") as ModData;
            // The last mod cannot move down.
            if (modData.Order >= orderedList.Count)
            {
                return;
            }

            // Swaps with the next mod: for Order 2, orderedList[2] holds Order 3; they exchange
            // values and FixOrder re-sorts.
            int oldOrder = modData.Order;
            ModData higherMod = orderedList[modData.Order];
            higherMod.Order = oldOrder;
            modData.Order = oldOrder + 1;
            FixOrder();
            MarkAsDirty();

            GameSignals.SUBSCRIBED_MODS_ORDER_CHANGED.Dispatch();
        }


        /// <summary>
        /// Returns orderedList itself, in Order sequence, so callers see later changes.
        /// </summary>
        public IEnumerable<ModData> Mods
        {
            get { return orderedList; }
        }


        private void UnsubscribeMod(ISignalParameters parameters)
        {
            var modData = parameters.GetParameter("ModData") as ModData;
            Unsubscribe(modData);
        }


        private void Unsubscribe(ModData modData)
        {
            // Only Workshop mods are unsubscribed on Steam, with no callback; local state is
            // removed and written immediately either way.
            if (modData.WorkshopItem != null)
            {
                SteamWorkshopMain.Instance.Unsubscribe(modData.WorkshopItem, null);
            }

            orderedList.Remove(modData);
            modMap.Remove(modData.SteamId);
            FixOrder();
            MarkAsDirty();
            Write();

            GameSignals.SUBSCRIBED_MODS_CHANGED.Dispatch();
        }


        private void UpdateMod(ISignalParameters parameters)
        {
            var modData = parameters.GetParameter("ModData") as ModData;
            // Workshop mods are subscribed again through SteamWorkshopMain, and when that calls
            // back, SELECT_SUBSCRIBED_MOD resends the mod so the details panel refreshes; local
            // mods, lacking a WorkshopItem, are ignored.
            if (modData.WorkshopItem != null)
            {
                SteamWorkshopMain.Instance.Subscribe(modData.WorkshopItem,
                (WorkshopItemEventArgs args) => {
                    Signal signal = GameSignals.SELECT_SUBSCRIBED_MOD;
                    signal.ClearParameters();
                    signal.AddParameter("ModData", modData);
                    signal.Dispatch();
                });

                StartCoroutine(ShowDownloadProgress(modData));
            }
        }


        private IEnumerator ShowDownloadProgress(ModData data)
        {
            var popupText = uMyGUI_PopupManager.Instance.ShowPopup("text") as uMyGUI_PopupText;
            popupText.SetText(LocalizationCenter.GetTranslation("DownloadingItem"), data.Name);
            // The popup first shows the mod's name; each later 0.4-second poll shows the download
            // progress instead, so 0.734 becomes 73% after the int cast truncates.
            yield return new WaitForSeconds(0.4f);

            while (data != null && data.WorkshopItem.IsDownloading)
            {
                var progress = (int)(SteamWorkshopMain.Instance.GetDownloadProgress(data.WorkshopItem) * 100);
                popupText.SetText(LocalizationCenter.GetTranslation("DownloadingItem"), "<size=32>" + progress + "%</size>");
                yield return new WaitForSeconds(0.4f);
            }

            // The popup closes once IsDownloading is false, including when no download was running
            // at the first poll.
            uMyGUI_PopupManager.Instance.HidePopup("text");
        }

        #endregion
    }
}
