/*
 * Groups the clips for one orientation, matched by its Orientation string. Load must run before
 * FindClip, because it fills the id lookup that FindClip reads. When two clips share an id, the
 * later one wins.
 */
namespace Game
{
	using UnityEngine;
	using Common;
	using System.Collections.Generic;
	using System;

	[Serializable]
	public class ObjectAnimationData
	{
		[SerializeField]
		private string orientation;
		[SerializeField]
		private ObjectAnimationClipData[] clips;

		/// <summary>
		/// This lookup is not serialized and stays empty until Load runs.
		/// </summary>
		private Dictionary<string, ObjectAnimationClipData> clipMap = new Dictionary<string, ObjectAnimationClipData>();

		public ObjectAnimationData()
		{
			
		}

		public string Orientation
		{
			get {
				return orientation;
			}
			set {
				orientation = value;
			}
		}

		public ObjectAnimationClipData[] Clips
		{
			get {
				return clips;
			}
			set {
				clips = value;
			}
		}

		public void Load()
		{
			for (int i = 0; i < clips.Length; i++) {
				ObjectAnimationClipData clip = clips [i];
				clipMap [clip.Id] = clip;
			}
		}

		public ObjectAnimationClipData FindClip(string id)
		{
			return clipMap.Find (id);
		}
	}
}
