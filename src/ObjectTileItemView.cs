using UnityEngine;

namespace Game
{
	/// <summary>
	/// View of a placed object: one sprite for the object's orientation, centred on the cells
	/// of its image.
	/// </summary>
	public abstract class ObjectTileItemView : TileItemView
	{
		[SerializeField]
		private SpriteRenderer spriteRenderer;

		private readonly TileItemLayout rotatedLayout = new TileItemLayout();

		protected ObjectTileItemView()
		{
		}

		public override void Awake()
		{
			base.Awake();
			Assertion.AssertNotNull(spriteRenderer);
		}

		/// <summary>
		/// The sprite is the item's property for the orientation (e.g. "DownSprite"), or the
		/// opposite orientation's sprite when the item has none for it.
		/// </summary>
		public override void Init(TileItem tileItem, string tileLayer)
		{
			base.Init(tileItem, tileLayer);
			ObjectOrientation.ResolveRotatedLayout(tileItem.Orientation, tileItem.Data, rotatedLayout);
			transform.position = TileUtils.ResolveImageCenter(TileUtils.ResolveTile(tileItem.MinPosition), rotatedLayout);

			string spriteId = tileItem.Data.GetProperty(tileItem.Orientation.SpriteParameterName);
			if (string.IsNullOrEmpty(spriteId))
			{
				spriteId = tileItem.GetOppositeOrientationSprite();
			}
			SetSprite(spriteId);

			if (!string.IsNullOrEmpty(tileItem.Data.SortingLayerName.Trim()))
			{
				spriteRenderer.sortingLayerName = tileLayer;
			}
		}

		public void SetSprite(string spriteId)
		{
			SetSprite(StreamingTexturePool.RequestSprite(spriteId));
		}

		public void SetSprite(Sprite sprite)
		{
			spriteRenderer.sprite = sprite;
		}
	}
}
