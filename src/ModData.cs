/*
 * Describes one workshop mod. The [Persist] properties hold its id, name, description, folder,
 * load flag, order, preview URL and author, while the workshop item and preview texture carry no
 * such attribute. DownloadPreviewImage is a coroutine that fetches the preview URL with one
 * download at a time. On success it stores the texture and raises PreviewImageChanged; on failure
 * it logs the error.
 */
using System.Collections;
using System.Collections.Generic;

using Common.Json;
using LapinerTools.Steam.Data;

using UnityEngine;

namespace Game
{
	public class ModData
	{
		private ulong steamId;
		private string name;
		private string description;
		private string localFolder;
		private bool load;
		private int order;
		private string previewImageUrl;
		private string author;
		
		private Texture2D previewImageTexture;
		
		private WorkshopItem workshopItem;

		/// <summary>
		/// Non-null while a download is running; it blocks a second concurrent download and is
		/// reset after each finished attempt.
		/// </summary>
		private WWW imageDownload;
		
		public delegate void PreviewImageProcessor(Texture2D previewTexture);
		public event PreviewImageProcessor PreviewImageChanged;
		
		
		[Persist]
		public ulong SteamId
		{
			get { return steamId; }
			set { steamId = value;}
		}

		[Persist]
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		[Persist]
		public bool Load
		{
			get { return load; }
			set { load = value; }
		}

		public WorkshopItem WorkshopItem
		{
			get { return workshopItem; }
			set { workshopItem = value;}
		}
		
		[Persist]
		public string LocalFolder
		{
			get { return localFolder; }
			set { localFolder = value; }
		}

		[Persist]
		public int Order
		{
			get { return order; }
			set { order = value; }
		}

		[Persist]
		public string PreviewImageUrl
		{
			get { return previewImageUrl; }
			set { previewImageUrl = value; }
		}

		[Persist]
		public string Author
		{
			get { return author; }
			set { author = value; }
		}

		public Texture2D PreviewImageTexture
		{
			get { return previewImageTexture; }
		}

		[Persist]
		public string Description
		{
			get { return description; }
			set { description = value;}
		}
		
		public static int AscendingOrder(ModData a, ModData b)
		{
			// Sorts by ascending Order: for orders 2 and 5 it returns -3, so a comes before b.
			return a.Order - b.Order;
		}
		
		
		public IEnumerator DownloadPreviewImage()
		{
			if (imageDownload != null)
			{
				// Returns without downloading; the running download will still deliver the
				// texture.
				Debug.Log("A download for {0} was already started.".FormatWith(name));
				yield break;
			}
         
			imageDownload = new WWW(previewImageUrl);
         
			yield return imageDownload;

			if (imageDownload != null)
			{
				if (imageDownload.isDone && string.IsNullOrEmpty(imageDownload.error))
				{
					previewImageTexture = imageDownload.texture;
					// Handlers run only on success, and receive the newly downloaded texture.
					if (PreviewImageChanged != null)
					{
						PreviewImageChanged(previewImageTexture);
					}
				}
				else
				{
					Debug.LogError("SteamWorkshopItemNode: DownloadPreview: could not load preview image at '" +
					               previewImageUrl + "'\n" + imageDownload.error);
				}
			}
			imageDownload = null;
		}
	}
}
