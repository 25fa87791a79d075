using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	/// <summary>
	/// UI portrait of a character: its face, head and body sprites facing down, cut out of the
	/// tiled textures the character view uses.
	/// </summary>
	public class CharacterUiPortrait : MonoBehaviour
	{
		[SerializeField]
		private RawImage faceImage;
		[SerializeField]
		private RawImage headImage;
		[SerializeField]
		private RawImage bodyImage;

		private void Awake()
		{
			Assertion.AssertNotNull(faceImage);
			Assertion.AssertNotNull(headImage);
			Assertion.AssertNotNull(bodyImage);
		}

		/// <summary>
		/// Unique characters have face and head drawn in the body sprite, so those layers are
		/// hidden.
		/// </summary>
		public void UpdateDisplay(CharacterView view)
		{
			if (view.Unique)
			{
				faceImage.gameObject.Deactivate();
				headImage.gameObject.Deactivate();
			}
			else
			{
				TiledTexture faceTexture = TiledTexturePool.GetTiledTexture(view.FaceSet.Source);
				Show(faceImage, faceTexture, view.FaceSet.DownSpriteId);
				Show(headImage, faceTexture, view.HeadSet.DownSpriteId);
			}

			Show(bodyImage, TiledTexturePool.GetTiledTexture(view.BodySet.Source), view.BodySet.DownSpriteId);
		}

		/// <summary>
		/// The square cut uses the width of the sprite's UV rectangle.
		/// </summary>
		private static void Show(RawImage image, TiledTexture tiledTexture, string spriteId)
		{
			Vector2[] uvs = tiledTexture.GetUvs(spriteId);
			float size = uvs[1].x - uvs[0].x;
			image.texture = tiledTexture.Texture;
			image.uvRect = new Rect(uvs[0].x, uvs[0].y, size, size);
			image.gameObject.Activate();
		}
	}
}
