/*
 * Wraps one packed region of an atlas texture and turns it into sprites. The constructor converts
 * the normalized UV rectangle into a pixel rectangle and builds one centered sprite up front.
 * Sprites with other pivots are built on request and cached per pivot, so repeated requests reuse
 * the same instance.
 */
using System.Collections.Generic;
using Common;
using UnityEngine;

namespace Game
{
	public class PackedTextureEntry
	{
		private readonly Texture2D atlas;

		private readonly Rect uvRect;

		private readonly Rect spriteRect;

		private readonly Sprite sprite;

		/// <summary>
		/// Sprites built by CreateSprite, keyed by the hash code of their pivot.
		/// </summary>
		private readonly Dictionary<int, Sprite> createdSprites = new Dictionary<int, Sprite>();

		public PackedTextureEntry( Texture2D atlas, Rect uvRect )
		{
			this.atlas = atlas;
			this.uvRect = uvRect;
			// Scales the 0–1 UV rectangle by the atlas size; for example (0.5, 0.25, 0.25, 0.5) on
			// a 1024×512 atlas gives x 512, y 128, width 256, height 256.
			this.spriteRect = new Rect( this.uvRect.x * ( float )this.atlas.width, this.uvRect.y * ( float )this.atlas.height, this.uvRect.width * ( float )this.atlas.width, this.uvRect.height * ( float )this.atlas.height );
			// The default sprite uses the same pixels-per-unit value as CreateSprite, so both
			// kinds of sprite come out the same size.
			this.sprite = Sprite.Create( this.atlas, this.spriteRect, StreamingTexturePool.CENTER_PIVOT, 768f );
		}

		public Texture2D Atlas
		{
			get
			{
				return this.atlas;
			}
		}

		public Rect UvRect
		{
			get
			{
				return this.uvRect;
			}
		}

		public Rect SpriteRect
		{
			get
			{
				return this.spriteRect;
			}
		}

		public Sprite Sprite
		{
			get
			{
				return this.sprite;
			}
		}

		public Sprite CreateSprite( Vector2 pivot )
		{
			int hashCode = pivot.GetHashCode();
			Sprite sprite = this.createdSprites.Find( hashCode );

			// A null result means no sprite exists yet for this pivot, so one is built once and
			// stored.
			if ( sprite == null )
			{
				sprite = Sprite.Create( this.atlas, this.spriteRect, pivot, 768f );
				this.createdSprites[ hashCode ] = sprite;
			}

			return sprite;
		}
	}
}
