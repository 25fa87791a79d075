using System;
using Common;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// A sound clip with its id and volume, as listed in sound pools and libraries.
	/// </summary>
	[Serializable]
	public class SoundClipEntry : Identifiable
	{
		[SerializeField]
		private string id;
		[SerializeField]
		private AudioClip clip;
		[SerializeField]
		private float volume = 1.0f;

		public string Id
		{
			get { return id; }
			set { id = value; }
		}

		public AudioClip Clip
		{
			get { return clip; }
		}

		public float Volume
		{
			get { return volume; }
			set { volume = value; }
		}
	}
}
