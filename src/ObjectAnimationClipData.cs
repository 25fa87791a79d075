/*
 * Holds one serialized animation clip: an id, an ordered list of sprite ids, a total duration and
 * a looping flag. Sprites are resolved on the first GetSpriteAt call and then cached. Each one
 * comes from the packed texture entry if one exists, and otherwise from StreamingTexturePool.
 */
namespace Game
{
	using UnityEngine;
	using System;
	using Common;

	[Serializable]
	public class ObjectAnimationClipData
	{
		[SerializeField]
		private string id;
		[SerializeField]
		private string[] spriteIds;
		[SerializeField]
		private float duration;
		[SerializeField]
		private bool looping;

		/// <summary>
		/// This field is not serialized. It stays null until the first GetSpriteAt call fills it
		/// with one sprite per id.
		/// </summary>
		private Sprite[] sprites;

		public ObjectAnimationClipData()
		{

		}

		public string Id
		{
			get {
				return id;
			}
			set {
				id = value;
			}
		}

		public string[] SpriteIds
		{
			get {
				return spriteIds;
			}
		}

		public int SpriteCount
		{
			get {
				return spriteIds.Length;
			}
		}

		public float Duration
		{
			get {
				return duration;
			}
			set {
				duration = value;
			}
		}

		public Sprite GetSpriteAt (int index) {
			if (sprites == null) {
				ResolveSprites ();
			}
			// index must be in the range 0 to SpriteCount - 1.
			return sprites [index];
		}

		private void ResolveSprites ()
		{
			sprites = new Sprite[spriteIds.Length];
			for (int i = 0; i < spriteIds.Length; i++) {
				string spriteId = spriteIds [i];
				PackedTextureEntry entry = PackedTextureManager.GetPackedTextureEntry (spriteId);
				if (entry == null) {
					Sprite sprite = StreamingTexturePool.RequestSprite (spriteId);
					Assertion.AssertNotNull (sprite);
					sprites [i] = sprite;
				} else {
					sprites [i] = entry.Sprite;
				}
			}
		}

		public float TimePerFrame
		{
			get {
				Assertion.Assert (this.spriteIds.Length > 0);
				// The total duration is split evenly across frames. A duration of 1.2 with 4
				// sprites gives 0.3 per frame. The assertion rules out dividing by zero sprites.
				return this.duration / this.spriteIds.Length;
			}
		}

		public bool Looping
		{
			get {
				return looping;
			}
		}
	}
}
