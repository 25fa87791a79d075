/*
 * Holds the editable data for a mod under development. This covers the folder name and full path,
 * name, version, description, preview image path, a temporary Steam id and the Steam published
 * file id, all serialized by Unity through [SerializeField].
 */
using System;
using UnityEngine;

namespace Game
{
	[Serializable]
	public class ModDevelopmentData
	{
		[SerializeField] private string folderName;
		[SerializeField] private string name;
		[SerializeField] private string version;
		[SerializeField] private string description;
		[SerializeField] private string previewImagePath;
		[SerializeField] private string fullFolderPath;
		[SerializeField] private ulong temporarySteamId;
		[SerializeField] private Steamworks.PublishedFileId_t publishedFileId;

		/// <summary>
		/// Private and not marked [SerializeField], so Unity does not serialize it; after
		/// deserialization it stays null until the property sets it.
		/// </summary>
		private Texture2D previewImageTexture;
      

		public string Name
		{
			get { return name; }
			set { name = value; }
		}


		public string Version
		{
			get { return version; }
			set { version = value; }
		}

		public string Description
		{
			get { return description; }
			set { description = value; }
		}
      
		public string PreviewImagePath
		{
			get { return previewImagePath; }
			set { previewImagePath = value; }
		}
      
		public string FolderName
		{
			get { return folderName; }
			set { folderName = value; }
		}
      
		public string FullFolderPath
		{
			get { return fullFolderPath; }
			set { fullFolderPath = value; }
		}
      
		public Texture2D PreviewImageTexture
		{
			get { return previewImageTexture; }
			set { previewImageTexture = value; }
		}

		public Steamworks.PublishedFileId_t PublishedFileId
		{
			get { return publishedFileId; }
			set { publishedFileId = value; }
		}

		public ulong TemporarySteamId
		{
			get { return temporarySteamId; }
			set { temporarySteamId = value; }
		}
	}
}
