/*
 * Switches an object's sprite between named modes, each of which maps orientation names to sprite
 * ids. ResetStates applies the serialized default mode when one is set. SetMode uses the first
 * mode whose id matches. It looks for a sprite id by trying the item's own orientation, then LEFT
 * for a RIGHT item, then the item's opposite-orientation sprite. It asserts that one was found
 * before setting it.
 */
namespace Game
{
	using UnityEngine;
	using System;
	using Common;

	internal class MultipleModeTileItemView : ObjectTileItemView
	{
		[SerializeField]
		private string defaultMode;
		[SerializeField]
		private Mode[] modes;

		public MultipleModeTileItemView() : base()
		{

		}

		public override void ResetStates ()
		{
			base.ResetStates ();
			if (!string.IsNullOrEmpty (defaultMode)) {
				this.SetMode (defaultMode);
			}
		}

		public void SetMode (string modeName)
		{
			// An unknown mode name matches nothing, and the sprite is left unchanged.
			for (int i = 0; i < modes.Length; i++) {
				Mode mode = modes [i];
				if (modeName.EqualsString(mode.Id)) {
					// try orientation
					string spriteId = mode.GetSpriteId (TileItem.Orientation);
					// right object may not have mode sprite
					// try using left one
					if (string.IsNullOrEmpty (spriteId) &&
						TileItem.Orientation == ObjectOrientation.RIGHT) {
						spriteId = mode.GetSpriteId (ObjectOrientation.LEFT);
					}
					// use opposite orientation sprite
					if(string.IsNullOrEmpty(spriteId)) {
						spriteId = TileItem.GetOppositeOrientationSprite ();
					}
					// The orientation's sprite parameter name is passed to the assertion to show
					// which orientation had no sprite.
					Assertion.AssertNotEmpty (spriteId, this.TileItem.Orientation.SpriteParameterName);
					this.SetSprite (spriteId);
					break;
				}
			}
		}

		/// <summary>
		/// A Mode is one named entry whose orientation-to-sprite list is filled through Unity
		/// serialization.
		/// </summary>
		[Serializable]
		private class Mode
		{
			[SerializeField]
			private string id;
			[SerializeField]
			private OrientationSpriteEntry[] orientationSprites;

			public Mode()
			{
			}

			public string Id
			{
				get {
					return id;
				}
			}

			/// <summary>
			/// Returns the sprite of the first entry whose orientation string equals the
			/// orientation's SpriteParameterName, or null when none does. SetMode treats null and
			/// empty the same way.
			/// </summary>
			public string GetSpriteId(ObjectOrientation orientation)
			{
				for (int i = 0; i < orientationSprites.Length; i++) {
					OrientationSpriteEntry entry = orientationSprites [i];
					if (orientation.SpriteParameterName.EqualsString (entry.Orientation)) {
						return entry.SpriteId;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Pairs an orientation name, compared against SpriteParameterName, with a sprite id.
		/// </summary>
		[Serializable]
		private class OrientationSpriteEntry
		{
			[SerializeField]
			private string orientation;
			[SerializeField]
			private string spriteId;

			public OrientationSpriteEntry()
			{
			}

			public string Orientation
			{
				get {
					return orientation;
				}
			}

			public string SpriteId
			{
				get {
					return spriteId;
				}
			}
		}
	}
}
