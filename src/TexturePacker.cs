/*
 * Gathers named textures, packs them into a single atlas, and maps each name to a
 * PackedTextureEntry for its region. Add queues a name and a texture in two parallel lists. Pack
 * builds the atlas, creates the entries and empties both queues.
 */
using System;
using System.Collections.Generic;
using Common;
using Common.Utils;
using UnityEngine;

namespace Game
{
	public class TexturePacker
	{
		private Texture2D atlas;

		private SimpleList<string> names = new SimpleList<string>();

		private List<Texture2D> textures = new List<Texture2D>();

		private Dictionary<string, PackedTextureEntry> entriesMap = new Dictionary<string, PackedTextureEntry>();

		public void Add( string key, Texture2D texture )
		{
			this.names.Add( key );
			this.textures.Add( texture );
		}

		public void Pack()
		{
			this.atlas = new Texture2D( 2, 2, TextureFormat.ARGB32, false );
			// Padding is 1 pixel and the maximum atlas size is 8192; the last argument makes the
			// atlas no longer readable from the CPU. The returned UV rectangles follow the order
			// of the input array, which is why rects[i] belongs to names[i].
			Rect[] rects = this.atlas.PackTextures( this.textures.ToArray(), 1, 8192, true );
			this.entriesMap.Clear();
			Assertion.Assert( this.names.Count == this.textures.Count );

			for ( int i = 0; i < this.names.Count; i++ )
			{
				this.entriesMap[ this.names[ i ] ] = new PackedTextureEntry( this.atlas, rects[ i ] );
			}

			// The queues are cleared after packing, so a later Pack call uses only textures added
			// since and builds a new atlas.
			this.textures.Clear();
			this.names.Clear();
		}

		public PackedTextureEntry GetEntry( string key )
		{
			return this.entriesMap.Find( key );
		}

		public Texture2D Atlas
		{
			get
			{
				return this.atlas;
			}
		}
	}
}
