// Stands in for Steamworks.NET: the few types the game names, with no Steam client behind them.
using System;

namespace Steamworks
{
    /// <summary>A workshop item's id.</summary>
    [Serializable]
    public struct PublishedFileId_t
    {
        /// <summary>The id; 0 means none.</summary>
        public ulong m_PublishedFileId;

        /// <summary>The id value.</summary>
        public PublishedFileId_t(ulong value)
        {
            m_PublishedFileId = value;
        }

        /// <summary>The id value.</summary>
        public ulong Value
        {
            get { return m_PublishedFileId; }
        }
    }

    /// <summary>The order of a workshop query.</summary>
    public enum EUGCQuery
    {
        /// <summary>Most voted first.</summary>
        k_EUGCQuery_RankedByVote = 0,
    }

    /// <summary>A workshop item's details as Steam reports them.</summary>
    public struct SteamUGCDetails_t
    {
        /// <summary>The item's id.</summary>
        public PublishedFileId_t m_nPublishedFileId;
    }

    /// <summary>The user's friends and profile.</summary>
    public static class SteamFriends
    {
        /// <summary>The user's name: with no Steam client, the account name of this machine.</summary>
        public static string GetPersonaName()
        {
            return Environment.UserName;
        }
    }
}
