/*
 * A serializable seal icon entry with a fixed id and a sprite id. The sprite is requested from the
 * streaming texture pool on first access and then cached.
 */
using System;
using UnityEngine;

namespace Game
{
	[Serializable]
	public class SealIconData : Common.Identifiable
	{
		[SerializeField] private string id;
		[SerializeField] private string spriteId;
		
		private Sprite sprite;
      
      
		public string Id
		{
			get { return id; }
			set { /* id cannot be set. */ }
		}
      
      
		public string SpriteId
		{
			get { return spriteId; }
		}
      
      
		public Sprite Sprite
		{
			get
			{
				// On the first access the sprite id must be non-empty and the pool must return a
				// sprite; later calls reuse the cached one.
				if (sprite == null)
				{
					Assertion.AssertNotEmpty(spriteId);
					
					sprite = StreamingTexturePool.RequestSprite(spriteId);
					Assertion.AssertNotNull(sprite);
				}
            
				return sprite;
			}
		}
	}
}
