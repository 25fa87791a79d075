// Stands in for the Steam Workshop helper's data classes (items, lists, uploads, sort mode, event arguments).
using System.Collections.Generic;
using Steamworks;

namespace LapinerTools.Steam.Data
{
    /// <summary>A workshop item as a list shows it.</summary>
    public class WorkshopItem
    {
        /// <summary>The item's published id.</summary>
        public ulong SteamId { get; set; }
        /// <summary>The title.</summary>
        public string Name { get; set; }
        /// <summary>The description.</summary>
        public string Description { get; set; }
        /// <summary>The uploader's name.</summary>
        public string OwnerName { get; set; }
        /// <summary>Where the preview image can be fetched (a file:// URL here).</summary>
        public string PreviewImageURL { get; set; }
        /// <summary>The folder holding the installed content; null unless installed.</summary>
        public string InstalledLocalFolder { get; set; }
        /// <summary>Whether the user is subscribed.</summary>
        public bool IsSubscribed { get; set; }
        /// <summary>Whether the content is on disk.</summary>
        public bool IsInstalled { get; set; }
        /// <summary>Whether the content is still arriving.</summary>
        public bool IsDownloading { get; set; }
        /// <summary>The details as Steam reports them.</summary>
        public SteamUGCDetails_t SteamNative { get; set; }
    }

    /// <summary>One page of a workshop query.</summary>
    public class WorkshopItemList
    {
        /// <summary>The page's number, from 1.</summary>
        public uint Page { get; set; }
        /// <summary>How many pages the query's items fill.</summary>
        public uint PagesItems { get; set; }
        /// <summary>The items of the page.</summary>
        public List<WorkshopItem> Items { get; } = new List<WorkshopItem>();
    }

    /// <summary>What to publish: a new item, or a new version of an existing one.</summary>
    public class WorkshopItemUpdate
    {
        /// <summary>A new item; publishing gives it an id.</summary>
        public WorkshopItemUpdate()
        {
        }

        /// <summary>A new version of the item with that id.</summary>
        public WorkshopItemUpdate(PublishedFileId_t existingPublishedFileId)
        {
            PublishedFileId = existingPublishedFileId;
        }

        /// <summary>The item's id; 0 until a new item is published.</summary>
        public PublishedFileId_t PublishedFileId { get; set; }
        /// <summary>The title.</summary>
        public string Name { get; set; }
        /// <summary>The description.</summary>
        public string Description { get; set; }
        /// <summary>The folder whose files are published.</summary>
        public string ContentPath { get; set; }
        /// <summary>The preview image file.</summary>
        public string IconPath { get; set; }
        /// <summary>The note for this version.</summary>
        public string ChangeNote { get; set; }
    }

    /// <summary>How a workshop query orders and which items it takes.</summary>
    public class WorkshopSortMode
    {
        /// <summary>The order.</summary>
        public readonly EUGCQuery MODE;
        /// <summary>Which items: all, subscribed or the user's own.</summary>
        public readonly EWorkshopSource SOURCE;

        /// <summary>Order and source.</summary>
        public WorkshopSortMode(EUGCQuery mode, EWorkshopSource source)
        {
            MODE = mode;
            SOURCE = source;
        }
    }

    /// <summary>The result of a list query.</summary>
    public class WorkshopItemListEventArgs : EventArgsBase
    {
        /// <summary>The page loaded; null on error.</summary>
        public WorkshopItemList ItemList { get; set; }
    }

    /// <summary>The result of an action on one item.</summary>
    public class WorkshopItemEventArgs : EventArgsBase
    {
        /// <summary>The item acted on.</summary>
        public WorkshopItem Item { get; set; }
    }

    /// <summary>The result of a publish.</summary>
    public class WorkshopItemUpdateEventArgs : EventArgsBase
    {
        /// <summary>What was published, with its id set.</summary>
        public WorkshopItemUpdate Item { get; set; }
    }
}
