/*
 * Holds one placed instance of a static tile item definition: its orientation, layer, anchor and
 * position. It also links to its view, its object data and its owning tile, which are set after
 * construction. For worker-task definitions, the constructor looks up the item to build through
 * the static-data query. That definition must therefore carry a non-empty BuildItem property that
 * resolves when the item is created.
 */
using Common.Math;
using UnityEngine;
using Common;

namespace Game
{
	public class TileItem
	{
        private readonly TileItemStaticData itemData;
        private readonly ObjectOrientation orientation;
        private readonly string layer;
        private TileItemView view;
        private ObjectData objectData;

        private TileItemStaticData buildItemData;
        private int flags;

        private readonly bool isTask;

        private Tile tile;

        /// <summary>
        /// Uses the definition's own tile layer and marks the item as not a task.
        /// </summary>
        public TileItem(TileItemStaticData itemData, ObjectOrientation orientation, int minX, int minY, int posX, int posY) :
            this(itemData, orientation, minX, minY, posX, posY, itemData.TileLayer, false)
        {
        }

        /// <summary>
        /// Both are filled once by the constructor through Set.
        /// </summary>
        private readonly IntVector2 minPos = new IntVector2();
        private readonly IntVector2 position = new IntVector2();

        public TileItem(TileItemStaticData itemData, ObjectOrientation orientation, int minX, int minY, int posX, int posY, string layer, bool isTask)
        {
            this.itemData = itemData;
            this.orientation = orientation;
            this.minPos.Set(minX, minY);
            this.position.Set(posX, posY);
            this.layer = layer;
            this.isTask = isTask;
            // For worker-task data, the BuildItem property names another definition, which is
            // resolved now and kept for BuildItemData; for other items that field stays null.
            if (itemData.WorkerTask)
            {
                string buildItemDataId = this.itemData.GetProperty("BuildItem");
                Assertion.AssertNotEmpty(buildItemDataId);
                buildItemData = TileUtils.ResolveStaticData(buildItemDataId);
            }
        }

        /// <summary>
        /// The assertion allows a call only while flags is still zero, so a second non-zero
        /// assignment trips it.
        /// </summary>
        public void SetFlags(int flags)
        {
            Assertion.Assert(this.flags == 0);
            this.flags = flags;
        }

		public TileItemStaticData Data
		{
			get { return itemData; }
		}

		public TileItemView View
		{
			get { return view; }
			set { view = value; }
		}

		public IntVector2 MinPosition
		{
			get { return minPos; }
		}

		public IntVector2 Position
		{
			get { return position; }
		}

		public ObjectOrientation Orientation
		{
			get { return orientation; }
		}

		public string Layer
		{
			get { return layer; }
		}

		public ObjectData ObjectData
		{
			get { return objectData; }
			set { objectData = value; }
		}

        public TileItemStaticData BuildItemData
        {
            get { return buildItemData; }
        }

        public int Flags
        {
            get { return flags; }
        }

        public bool IsTask
        {
            get { return isTask; }
        }

        public Tile Tile
        {
            get { return tile; }
            set { tile = value; }
        }

        /// <summary>
        /// Returns the sprite property for the reverse facing. Any orientation other than DOWN, UP
        /// or LEFT is treated as RIGHT and yields the LEFT sprite. The result is null when the
        /// definition lacks that property.
        /// </summary>
        public string GetOppositeOrientationSprite()
        {
            if(orientation == ObjectOrientation.DOWN)
            {
                return itemData.GetProperty(ObjectOrientation.UP.SpriteParameterName);
            }else if(orientation == ObjectOrientation.UP)
            {
                return itemData.GetProperty(ObjectOrientation.DOWN.SpriteParameterName);
            }else if(orientation == ObjectOrientation.LEFT)
            {
                return itemData.GetProperty(ObjectOrientation.RIGHT.SpriteParameterName);
            }else
            {
                return itemData.GetProperty(ObjectOrientation.LEFT.SpriteParameterName);
            }
        }
	}
}
