// Stands in for the Steam Workshop helper's SteamWorkshopMain: a workshop served from the local folder named by WORKSHOP_STANDIN_FOLDER.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Steamworks;
using LapinerTools.Steam.Data;
using UnityEngine;

namespace LapinerTools.Steam
{
    /// <summary>
    /// The workshop. Steam can't be had here, so the items are the subfolders of the folder that
    /// WORKSHOP_STANDIN_FOLDER names: a subfolder's name is the item's id, its files are the item's
    /// content, and its WorkshopItemInfo.xml (PublishedFileId, Name, Description, IconFileName,
    /// OwnerName) describes it. The ids subscribed to are kept one a line in subscribed.txt beside
    /// them; a subscribed item is installed where it lies. Every call answers at once.
    /// </summary>
    public class SteamWorkshopMain
    {
        /// <summary>The environment variable naming the workshop folder.</summary>
        public const string FOLDER_VARIABLE = "WORKSHOP_STANDIN_FOLDER";
        private const string INFO_FILE = "WorkshopItemInfo.xml";
        private const string SUBSCRIBED_FILE = "subscribed.txt";
        /// <summary>Items per page, as Steam returns them.</summary>
        private const int PAGE_SIZE = 50;

        private static SteamWorkshopMain instance;

        /// <summary>The one workshop.</summary>
        public static SteamWorkshopMain Instance
        {
            get { return instance ??= new SteamWorkshopMain(); }
        }

        /// <summary>Raised by every list query, before its own callback.</summary>
        public event Action<WorkshopItemListEventArgs> OnItemListLoaded;
        /// <summary>Raised when an item is subscribed to.</summary>
        public event Action<WorkshopItemEventArgs> OnSubscribed;
        /// <summary>Raised when a subscribed item's content is on disk.</summary>
        public event Action<WorkshopItemEventArgs> OnInstalled;
        /// <summary>Raised when an item is unsubscribed from.</summary>
        public event Action<WorkshopItemEventArgs> OnUnsubscribed;

        /// <summary>Order and source of the next list query.</summary>
        public WorkshopSortMode Sorting { get; set; }
            = new WorkshopSortMode(EUGCQuery.k_EUGCQuery_RankedByVote, EWorkshopSource.PUBLIC);

        /// <summary>Logs each action when set.</summary>
        public bool IsDebugLogEnabled { get; set; }

        /// <summary>
        /// Loads a page (from 1) of the items Sorting's source selects: all, subscribed, or those
        /// the user uploaded. With no votes here, items come in id order. Fails when the folder
        /// is not set.
        /// </summary>
        public void GetItemList(uint page, Action<WorkshopItemListEventArgs> onLoaded)
        {
            WorkshopItemListEventArgs args = new WorkshopItemListEventArgs();
            if (!SteamManager.Initialized)
            {
                Fail(args);
            }
            else
            {
                HashSet<ulong> subscribed = ReadSubscribed();
                string owner = SteamFriends.GetPersonaName();
                List<WorkshopItem> items = ItemIds().Select(id => ReadItem(id, subscribed)).Where(item =>
                    Sorting.SOURCE == EWorkshopSource.PUBLIC
                    || (Sorting.SOURCE == EWorkshopSource.SUBSCRIBED && item.IsSubscribed)
                    || (Sorting.SOURCE == EWorkshopSource.OWNED && item.OwnerName == owner)).ToList();
                args.ItemList = new WorkshopItemList { Page = page, PagesItems = (uint)((items.Count + PAGE_SIZE - 1) / PAGE_SIZE) };
                args.ItemList.Items.AddRange(items.Skip((int)(page - 1) * PAGE_SIZE).Take(PAGE_SIZE));
                Log("listed page " + page + " of " + Sorting.SOURCE + ": " + args.ItemList.Items.Count + " items");
            }
            OnItemListLoaded?.Invoke(args);
            onLoaded?.Invoke(args);
        }

        /// <summary>Subscribes to the item and installs it: OnSubscribed, the callback, then OnInstalled.</summary>
        public void Subscribe(WorkshopItem item, Action<WorkshopItemEventArgs> onSubscribed)
        {
            WorkshopItemEventArgs args = new WorkshopItemEventArgs { Item = item };
            if (!SteamManager.Initialized)
            {
                Fail(args);
                onSubscribed?.Invoke(args);
                return;
            }
            HashSet<ulong> subscribed = ReadSubscribed();
            subscribed.Add(item.SteamId);
            WriteSubscribed(subscribed);
            item.IsSubscribed = true;
            item.IsInstalled = true;
            item.IsDownloading = false;
            item.InstalledLocalFolder = ItemFolder(item.SteamId);
            Log("subscribed to " + item.SteamId);
            OnSubscribed?.Invoke(args);
            onSubscribed?.Invoke(args);
            OnInstalled?.Invoke(args);
        }

        /// <summary>Unsubscribes from the item: OnUnsubscribed, then the callback.</summary>
        public void Unsubscribe(WorkshopItem item, Action<WorkshopItemEventArgs> onUnsubscribed)
        {
            WorkshopItemEventArgs args = new WorkshopItemEventArgs { Item = item };
            if (!SteamManager.Initialized)
            {
                Fail(args);
                onUnsubscribed?.Invoke(args);
                return;
            }
            HashSet<ulong> subscribed = ReadSubscribed();
            subscribed.Remove(item.SteamId);
            WriteSubscribed(subscribed);
            item.IsSubscribed = false;
            item.IsInstalled = false;
            item.InstalledLocalFolder = null;
            Log("unsubscribed from " + item.SteamId);
            OnUnsubscribed?.Invoke(args);
            onUnsubscribed?.Invoke(args);
        }

        /// <summary>How much of the item is on disk, 0 to 1; content here is whole or absent.</summary>
        public float GetDownloadProgress(WorkshopItem item)
        {
            return item.IsInstalled ? 1f : 0f;
        }

        /// <summary>
        /// Publishes the content folder: a new item gets the next free id. As the real helper
        /// does, WorkshopItemInfo.xml with the id is written into the content folder first; the
        /// folder is then copied over the item's folder, with the icon if it lies outside.
        /// </summary>
        public void Upload(WorkshopItemUpdate item, Action<WorkshopItemUpdateEventArgs> onUploaded)
        {
            WorkshopItemUpdateEventArgs args = new WorkshopItemUpdateEventArgs { Item = item };
            if (!SteamManager.Initialized)
            {
                Fail(args);
                onUploaded?.Invoke(args);
                return;
            }
            ulong id = item.PublishedFileId.Value;
            if (id == 0)
            {
                id = ItemIds().DefaultIfEmpty(0UL).Max() + 1;
                item.PublishedFileId = new PublishedFileId_t(id);
            }
            string iconName = string.IsNullOrEmpty(item.IconPath) ? string.Empty : Path.GetFileName(item.IconPath);
            WriteInfo(Path.Combine(item.ContentPath, INFO_FILE), id, item.Name, item.Description, iconName);

            string target = ItemFolder(id);
            if (Directory.Exists(target))
            {
                Directory.Delete(target, true);
            }
            CopyFolder(item.ContentPath, target);
            string icon = Path.Combine(target, iconName);
            if (iconName.Length > 0 && File.Exists(item.IconPath) && !File.Exists(icon))
            {
                File.Copy(item.IconPath, icon);
            }
            Log("uploaded " + item.ContentPath + " as " + id);
            onUploaded?.Invoke(args);
        }

        private static string Root
        {
            get { return Environment.GetEnvironmentVariable(FOLDER_VARIABLE); }
        }

        private static string ItemFolder(ulong id)
        {
            return Path.Combine(Root, id.ToString());
        }

        /// <summary>The ids of the item folders, ascending; subfolders not named by a number are not items.</summary>
        private static IEnumerable<ulong> ItemIds()
        {
            if (!Directory.Exists(Root))
            {
                return Enumerable.Empty<ulong>();
            }
            return Directory.GetDirectories(Root)
                .Select(Path.GetFileName)
                .Where(name => ulong.TryParse(name, out _))
                .Select(ulong.Parse)
                .OrderBy(id => id)
                .ToList();
        }

        private static WorkshopItem ReadItem(ulong id, HashSet<ulong> subscribed)
        {
            string folder = ItemFolder(id);
            string infoPath = Path.Combine(folder, INFO_FILE);
            XmlElement info = null;
            if (File.Exists(infoPath))
            {
                XmlDocument document = new XmlDocument();
                document.Load(infoPath);
                info = document.DocumentElement;
            }
            string icon = info?["IconFileName"]?.InnerText;
            bool isSubscribed = subscribed.Contains(id);
            return new WorkshopItem
            {
                SteamId = id,
                Name = info?["Name"]?.InnerText ?? id.ToString(),
                Description = info?["Description"]?.InnerText ?? string.Empty,
                OwnerName = info?["OwnerName"]?.InnerText ?? string.Empty,
                PreviewImageURL = string.IsNullOrEmpty(icon) ? string.Empty : new Uri(Path.GetFullPath(Path.Combine(folder, icon))).AbsoluteUri,
                IsSubscribed = isSubscribed,
                IsInstalled = isSubscribed,
                InstalledLocalFolder = isSubscribed ? folder : null,
                SteamNative = new SteamUGCDetails_t { m_nPublishedFileId = new PublishedFileId_t(id) },
            };
        }

        private static void WriteInfo(string path, ulong id, string name, string description, string iconName)
        {
            XmlWriterSettings settings = new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true };
            using (XmlWriter writer = XmlWriter.Create(path, settings))
            {
                writer.WriteStartElement("WorkshopItemInfo");
                writer.WriteElementString("PublishedFileId", id.ToString());
                writer.WriteElementString("Name", name ?? string.Empty);
                writer.WriteElementString("Description", description ?? string.Empty);
                writer.WriteElementString("IconFileName", iconName);
                writer.WriteElementString("OwnerName", SteamFriends.GetPersonaName());
                writer.WriteEndElement();
            }
        }

        private static HashSet<ulong> ReadSubscribed()
        {
            string path = Path.Combine(Root, SUBSCRIBED_FILE);
            HashSet<ulong> ids = new HashSet<ulong>();
            if (File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    if (ulong.TryParse(line.Trim(), out ulong id))
                    {
                        ids.Add(id);
                    }
                }
            }
            return ids;
        }

        private static void WriteSubscribed(HashSet<ulong> ids)
        {
            Directory.CreateDirectory(Root);
            File.WriteAllLines(Path.Combine(Root, SUBSCRIBED_FILE), ids.OrderBy(id => id).Select(id => id.ToString()));
        }

        private static void CopyFolder(string source, string target)
        {
            Directory.CreateDirectory(target);
            foreach (string file in Directory.GetFiles(source))
            {
                File.Copy(file, Path.Combine(target, Path.GetFileName(file)));
            }
            foreach (string folder in Directory.GetDirectories(source))
            {
                CopyFolder(folder, Path.Combine(target, Path.GetFileName(folder)));
            }
        }

        private static void Fail(EventArgsBase args)
        {
            args.IsError = true;
            args.ErrorMessage = "Steam is not running: " + FOLDER_VARIABLE + " is not set";
        }

        private void Log(string message)
        {
            if (IsDebugLogEnabled)
            {
                Debug.Log("SteamWorkshopMain: " + message);
            }
        }
    }
}
