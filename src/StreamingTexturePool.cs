/*
 * Loads image files into point-filtered textures on demand and caches them by file path. The
 * textures are served through a "RequestStreamingTexture" query resolver, which is registered for
 * as long as the component lives. The static helpers send that query and wrap the result in a
 * sprite, so they only get a texture while an instance is alive.
 */
using System.Collections.Generic;
using System.IO;
using Common.Query;
using Common;
using UnityEngine;

namespace Game {
	class StreamingTexturePool : MonoBehaviour {
		public static readonly Vector2 CENTER_PIVOT = new Vector2(0.5f,0.5f);
		
		[SerializeField]
		private TileSpriteMapping pathMapping;
		
		private Dictionary<string,Texture2D> map = new Dictionary<string, Texture2D>();
		
		private void Awake() {
			Assertion.AssertNotNull(pathMapping);
			QuerySystem.RegisterResolver("RequestStreamingTexture", request => {
				var id = request.GetParameter("ID") as string;
				return Request(id);
			});
		}

		private void OnDestroy() {
			QuerySystem.RemoveResolver("RequestStreamingTexture");
		}

		private Texture2D Request(string id) {
			// An unmapped id gives a null texture, for which RequestSprite returns a null sprite.
			var path = pathMapping.GetStreamingPath(id);
			if(string.IsNullOrEmpty(path)) {
				return null;
			}
			Texture2D texture = null;
			// Two ids that map to the same path share one cached texture.
			if(map.TryGetValue(path, out texture)) {
				return texture;
			}
			var rawData = File.ReadAllBytes(path);
			// LoadImage replaces the 2x2 size with the image's own dimensions.
			texture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
			texture.LoadImage(rawData);
			texture.wrapMode = TextureWrapMode.Clamp;
			texture.mipMapBias = 0;
			texture.anisoLevel = 0;
			// Point filtering, clamped wrapping and no anisotropic filtering keep pixel edges
			// sharp.
			texture.filterMode = FilterMode.Point;
			map[path] = texture;
			return texture;
		}
		
		public static Sprite RequestSprite(string id) {
			return RequestSprite(id, CENTER_PIVOT);
		}
		
		public static Texture2D RequestTexture(string id) {
			var request = QuerySystem.Start("RequestStreamingTexture");
			request.AddParameter("ID", id);
			return QuerySystem.Complete<Texture2D>(request);
		}
		
		public static Sprite RequestSprite(string id, Vector2 pivot) {
			var texture = RequestTexture(id);
			if(texture == null) {
				return null;
			}
			// At 768 pixels per unit, a 768-pixel-wide image spans one world unit.
			var sprite = Sprite.Create(texture,new Rect(0,0,texture.width,texture.height), pivot, 64*12);
			return sprite;
		}
	}
}
