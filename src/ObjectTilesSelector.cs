/*
 * Places a multi-tile object's footprint under the pointer. Init loads up to four orientation
 * sprites for the item and selects the first orientation that has one. Every orientation change
 * rebuilds a grid of pooled highlighters centered on the root view's origin. Move snaps the
 * footprint to the grid around the cursor, positions the root and the sprite, and marks each
 * highlighter valid or invalid. Rotate steps to the next usable orientation, and IsValid, MinTile,
 * MinTilePosition and Orientation expose the current placement to callers. Init depends on grid,
 * which Start fetches through the query system, so Init must run after Start.
 */
using System;
using Common;
using Common.Signal;
using Common.Math;
using Common.Utils;
using UnityEngine;
using Common.Query;

namespace Game
{
    internal class ObjectTilesSelector : AcademiaComponent
    {
        [SerializeField]
        private PrefabManager pool = null;

        [SerializeField]
        private GameObject rootView = null;

        [SerializeField]
        private SpriteRenderer spriteView = null;

        private TileGrid grid = null;
        private TileItemStaticData tileData = null;
        /// <summary>
        /// Set only when the item is a worker task. Validity is then checked against the item that
        /// the task builds, not against the task item itself.
        /// </summary>
        private TileItemStaticData buildItemData = null;
        /// <summary>
        /// Half the world distance between the centers of the footprint's first and last tiles.
        /// Move subtracts it from the cursor to find the min tile, and negating it gives the first
        /// highlighter's local position.
        /// </summary>
        private Vector3 minTileOffset = Vector3.zero;
        private ObjectOrientation orientation;
        private Transform selfTransform;
        private Transform rootViewTransform;
        private Transform spriteTransform;
        private SimpleList<TileHighlighter> highlighters = new SimpleList<TileHighlighter>();
        private Tile minTile = null;
        /// <summary>
        /// Indexed by orientation Index, with null for any orientation that has no sprite path.
        /// </summary>
        private Sprite[] sprites = new Sprite[4];
        /// <summary>
        /// Reused across orientation changes; ResolveRotatedLayout refills it each time.
        /// </summary>
        private TileItemLayout rotatedLayout = new TileItemLayout();
        private Vector3 spriteOffset = new Vector3();
        /// <summary>
        /// minTilePos and maxTilePos are reused on every Move and reset through Set.
        /// </summary>
        private IntVector2 minTilePos = new IntVector2();
        private IntVector2 maxTilePos = new IntVector2();
        private Vector3 center = new Vector3();
        private void Awake()
        {
            Assertion.AssertNotNull(pool);

            selfTransform = transform;
            rootViewTransform = rootView.transform;
            spriteTransform = spriteView.transform;
        }

        private void Start()
        {
            grid = QuerySystem.Query<TileGrid>("GetTileGrid");
        }

        public void Init(TileItemStaticData tileData)
        {
            this.tileData = tileData;
            
            if(this.tileData.WorkerTask)
            {
                string buildItemId = this.tileData.GetProperty("BuildItem");
                // Resolving the build item here lets UpdateHighlighterValidity test the tile layer
                // of the built object.
                buildItemData = TileUtils.ResolveStaticData(buildItemId);
            }
            else
            {
                // Cleared so that a build item from an earlier Init does not carry over to a
                // non-task item.
                buildItemData = null;
            }

            // Sprites must be loaded first, because choosing an orientation reads the sprites
            // array.
            PrepareSprites();
            ChangeToAvailableOrientation();
        }
        
        private void ChangeToAvailableOrientation()
        {
            // Takes the first entry of ALL that has its own sprite. The mirrored-LEFT fallback is
            // not considered here, and PrepareSprites asserts that at least one sprite exists.
            for(int i = 0; i < ObjectOrientation.ALL.Length; i++)
            {
                ObjectOrientation orientation = ObjectOrientation.ALL[i];
                if(sprites[orientation.Index] != null)
                {
                    ChangeOrientation(orientation);
                    return;
                }
            }
        }
        private void PrepareTileOffset()
        {
            // Example: a 3x2 layout on 1x1 tiles gives an offset of (1, 0.5), so highlighters sit
            // at x = -1, 0, 1 and y = -0.5, 0.5 around the root.
            minTileOffset.x = (rotatedLayout.Width - 1) * grid.TileWorldWidth * 0.5f;
            minTileOffset.y = (rotatedLayout.Height - 1) * grid.TileWorldHeight * 0.5f;
        }
        
        private void PrepareHighlighterTiles()
        {
            // Highlighters from the previous orientation go back to the pool before the new
            // layout's set is built.
            ClearHighlighters();

            Vector3 point = new Vector3();
            float tileWidth = grid.TileWorldWidth;
            float tileHeight = grid.TileWorldHeight;

            for(int x = 0; x < rotatedLayout.Width; x++)
            {
                for(int y = 0; y < rotatedLayout.Height; y++)
                {
                    int flag = rotatedLayout.GetFlagValue(x, y);
                    // Local positions start at the negated offset and advance one tile per cell,
                    // which keeps the grid centered on rootView.
                    point.x = -minTileOffset.x + x * tileWidth;
                    point.y = -minTileOffset.y + y * tileHeight;

                    GameObject go = pool.Request("TileHighlighter");
                    // Parenting to the root view makes the whole footprint follow
                    // rootViewTransform when Move repositions it.
                    go.transform.parent = rootViewTransform;
                    go.transform.localPosition = point;
                    
                    TileHighlighter highlighter = go.GetComponent<TileHighlighter>();

                    highlighter.Init(flag);
                    highlighter.SetLayoutPosition(x, y);
                    
                    // Only cells whose flag has the CHARACTER_SLOT bit set show the slot marker;
                    // all other cells hide it explicitly, because pooled objects can be reused.
                    if((flag & TileItemLayout.CHARACTER_SLOT) > 0)
                    {
                        highlighter.ShowCharacterSlot();
                    }
                    else 
                    {
                        highlighter.HideCharacterSlot();
                    }

                    highlighter.ShowTile();
                    highlighters.Add(highlighter);
                }
            }
        }

        private void ClearHighlighters()
        {
            for(int i = 0; i < highlighters.Count; i++)
            {
                highlighters[i].Recycle();
            }
            highlighters.Clear();
        }

        private void PrepareSprites()
        {
            bool spritePresent = false;
            for(int i = 0; i < ObjectOrientation.ALL.Length; i++)
            {
                ObjectOrientation orientation = ObjectOrientation.ALL[i];
                string spritePath = tileData.GetProperty(orientation.SpriteParameterName);
                if(!string.IsNullOrEmpty(spritePath))
                {
                    // An orientation whose property is empty or missing stores null, so every Init
                    // overwrites all four slots.
                    sprites[orientation.Index] = StreamingTexturePool.RequestSprite(spritePath);
                    spritePresent = true;
                }
                else
                {
                    sprites[orientation.Index] = null;
                }
            }
            
            Assertion.Assert(spritePresent);
        }
        
        private void ChangeOrientation(ObjectOrientation orientation)
        {
            this.orientation = orientation;
            Sprite sprite = sprites[this.orientation.Index];

            // A missing RIGHT sprite falls back to the LEFT sprite, flipped horizontally by a
            // negative x scale; every other case resets the scale to 1.
            if((sprite == null) && (orientation == ObjectOrientation.RIGHT) && (sprites[ObjectOrientation.LEFT.Index] != null))
            {
                sprite = sprites[ObjectOrientation.LEFT.Index];
                spriteTransform.localScale = new Vector3(-1, 1, 1);
            }
            else
            {
                spriteTransform.localScale = new Vector3(1, 1, 1);
            }

            Assertion.AssertNotNull(sprite);

            spriteView.sprite = sprite;
            // The offset is multiplied by tile world size. For example, (0.5, 1) on 2x1 tiles
            // becomes (1, 1).
            spriteOffset = tileData.ResolveOffset(orientation);
            spriteOffset.x *= grid.TileWorldWidth;
            spriteOffset.y *= grid.TileWorldHeight;

            // The layout must be resolved before the tile offset and the highlighters, because
            // both read its Width and Height.
            ObjectOrientation.ResolveRotatedLayout(this.orientation, tileData, rotatedLayout);
            PrepareTileOffset();
            PrepareHighlighterTiles();
        }

        public void Move(Vector3 mousePosition)
        {
            // Dropping z keeps the footprint on the grid plane whatever depth the caller passes.
            mousePosition.z = 0.0f;
            // Example: with offset (1, 0.5), a cursor at (5, 5) looks up the tile at (4, 4.5), so
            // the footprint ends up centered on the cursor.
            Vector3 cursorPoint = mousePosition - minTileOffset;
            
            Tile newMinTile = grid.ResolveTileAtWorld(cursorPoint);

            // Off the grid, the method returns without change, so the previous placement stays
            // shown.
            if(newMinTile == null)
            {
                return;
            }

            // The far corner of the footprint is the min cell plus layout size minus one in each
            // axis.
            maxTilePos.Set(newMinTile.Cell.x + rotatedLayout.Width - 1, newMinTile.Cell.y + rotatedLayout.Height - 1);

            Tile maxTile = grid.GetTile(maxTilePos);
            
            // A footprint that would overhang the grid edge is rejected the same way, and the last
            // valid position is kept.
            if(maxTile == null)
            {
                return;
            }

            minTile = newMinTile;
            minTilePos.Set(minTile.Cell.x, minTile.Cell.y);

            center = minTile.Cell.CenterWorldPosition;
            // The root moves to the midpoint of the two corner tile centers. For example, centers
            // (0, 0) and (2, 1) give (1, 0.5).
            center.x = center.x + (maxTile.Cell.CenterWorldPosition.x - minTile.Cell.CenterWorldPosition.x) / 2;
            center.y = center.y + (maxTile.Cell.CenterWorldPosition.y - minTile.Cell.CenterWorldPosition.y) / 2;
            rootViewTransform.position = center;
            // The image is placed first, then the highlighters are re-marked for the new min tile.
            UpdateImagePosition(minTile);
            UpdateHighlighterValidity();
        }

        private void UpdateImagePosition(Tile minTile)
        {
            spriteTransform.position = TileUtils.ResolveImageCenter(minTile, rotatedLayout) + spriteOffset;
        }

        private void UpdateHighlighterValidity()
        {
            // The first highlighter's tile serves as the zone reference for all the others.
            Tile leftTile = null;
            for(int i = 0; i < highlighters.Count; i++)
            {
                Tile currentTile = UpdateHighlighterValidity(highlighters[i], minTile);

                if(leftTile == null)
                {
                    leftTile = currentTile;
                }
                else if(leftTile.Zone != currentTile.Zone)
                {
                    // If any tile lies in a different zone from the first, every highlighter is
                    // marked invalid, so the footprint must stay within a single zone.
                    MarkAllHighlighterAsInvalid();
                    break;
                }
            }
        }
        
        private void MarkAllHighlighterAsInvalid()
        {
            for(int i = 0; i < highlighters.Count; i++)
            {
                highlighters[i].MarkAsInvalid();
            }
        }

        private Tile UpdateHighlighterValidity(TileHighlighter highlighter, Tile minTile)
        {
            // Each highlighter's layout position is an offset from the min tile's cell.
            int x = minTile.Cell.x + highlighter.LayoutPosition.x;
            int y = minTile.Cell.y + highlighter.LayoutPosition.y;

            Tile tile = grid.GetTile(x, y);
            TileItemStaticData tileItemData = buildItemData;
            if(buildItemData == null)
            {
                tileItemData = tileData;
            }
            
            Assertion.AssertNotNull(tileItemData);
            // Every highlighter starts out valid; only cells that hold an occupying item can turn
            // invalid.
            highlighter.MarkAsValid();
            
            if(TileItemLayout.ContainsOccupyItem(highlighter.TileFlag))
            {
                // The tile layer of the built item, or of the item itself when it is not a task,
                // decides whether this grid tile accepts it.
                if(TileLayers.CanBuild(tileItemData.TileLayer, tile))
                {
                    highlighter.MarkAsValid();
                }
                else
                {
                    highlighter.MarkAsInvalid();
                }
            }
            return tile;
        }

        public void Show()
        {
            rootView.Activate();
        }
        
        public void Hide()
        {
            rootView.Deactivate();
        }

        public bool IsValid
        {
            get
            {
                // Only cells that hold an occupying item count, so an empty highlighter list
                // yields true.
                for(int i = 0; i < highlighters.Count; i++)
                {
                    TileHighlighter highlighter = highlighters[i];
                    int tileFlag = rotatedLayout.GetValue(highlighter.LayoutPosition);
                    
                    if(!TileItemLayout.ContainsOccupyItem(tileFlag))
                    {
                        continue;
                    }
                    if(!highlighters[i].Valid)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public Tile MinTile => minTile;
        public ObjectOrientation Orientation => orientation;
        public IntVector2 MinTilePosition => minTilePos;

        public void Rotate()
        {
            int index = orientation.Index;
            bool spriteFound = false;
            do
            {
                // The modulus matches the four slots of sprites. Because PrepareSprites asserts
                // that at least one sprite exists, the loop always finds an index.
                index = (index + 1) % 4;
                spriteFound = sprites[index] != null;
                // RIGHT counts as available when only LEFT has a sprite, because ChangeOrientation
                // mirrors LEFT for it.
                if(index == ObjectOrientation.RIGHT.Index && !spriteFound && sprites[ObjectOrientation.LEFT.Index] != null)
                {
                    spriteFound = true;
                }
            } while(!spriteFound);
            
            // ALL is indexed by the same value as sprites, so an orientation's position in ALL has
            // to equal its Index.
            ChangeOrientation(ObjectOrientation.ALL[index]);
        }
    }
}
