/*
 * Keeps one pooled StructureShadow for each grid tile covered by a shadow-casting object. An
 * object qualifies when it is not a task and either sits on the "Structures" layer or has a tile
 * id listed in objectsWithShadows. Add and remove signals walk the same flagged cells of the
 * object's rotated layout. Shadows are keyed by the hash of the tile position and counted per
 * owner, so overlapping objects share one shadow until the last of them is removed. The grid is
 * resolved when deserialization finishes, or on first use in CreateShadow.
 */
using UnityEngine;
using System.Collections.Generic;
using Common.Signal;

namespace Game
{

    public class StructuresShadowManager : SignalHandlerAcademiaComponent
    {
        [SerializeField]
        private PrefabManager pool;

        [SerializeField]
        private string[] objectsWithShadows;

        private TileGrid grid;

        private Dictionary<int, StructureShadow> shadowMap = new Dictionary<int,StructureShadow>();

        /// <summary>
        /// The number of objects sharing each keyed shadow; the shadow is recycled only when this
        /// count reaches 0.
        /// </summary>
        private Dictionary<int, int> shadowCounts = new Dictionary<int, int>();

		protected override void Awake()
		{
            base.Awake();
            Assertion.AssertNotNull(pool);

            AddSignalListener(GameSignals.DESERIALIZATION_DONE, ResolveGrid);
            AddSignalListener(GameSignals.OBJECT_ADDED, OnObjectAdded);
            AddSignalListener(GameSignals.OBJECT_REMOVED, OnObjectRemoved);
		}

        private void ResolveGrid(ISignalParameters parameters)
        {
            grid = TileUtils.ResolveTileGrid();
        }

        private void OnObjectAdded(ISignalParameters parameters)
        {
            ObjectData objectData = parameters.GetParameter("ObjectData") as ObjectData;

            if(objectData.IsTask)
            {
                return;
            }

            // The object passes if it is on the Structures layer or its id is listed.
            if(objectData.Layer != "Structures" && CanObjectHaveShadow(objectData) == false)
            {
                return;
            }

            CreateShadow(objectData);
        }

        private bool CanObjectHaveShadow(ObjectData objectData)
        {
            // A linear scan of objectsWithShadows that matches the object's tile id exactly.
            for(int i = 0; i < objectsWithShadows.Length; ++i)
            {
                if(objectData.TileData.Id == objectsWithShadows[i])
                {
                    return true;
                }
            }

            return false;
        }

        private void CreateShadow(ObjectData objectData)
        {
            if (grid == null)
            {
                grid = TileUtils.ResolveTileGrid();
            }

            TileItemLayout layout = objectData.RotatedLayout;

            for (int x = 0; x < layout.Width; ++x)
            {
                for (int y = 0; y < layout.Height; ++y)
                {
                    // Only cells carrying flag 1 get shadows; a 2x3 layout with 4 such cells
                    // yields at most 4 shadows.
                    if (layout.ContainsFlag(x, y, 1) == false)
                    {
                        continue;
                    }

                    // Layout coordinates are offset by the object's MinPos to reach grid tiles.
                    Tile tile = grid.GetTile(objectData.MinPos.x + x, objectData.MinPos.y + y);

                    int key = tile.Position.GetHashCode();
                    if (shadowMap.ContainsKey(key))
                    {
                        // The tile already has a shadow; count the extra owner instead.
                        shadowCounts[key]++;
                        continue;
                    }

                    //create shadows on structure tiles
                    GameObject shadowGO = pool.Request("StructureShadow");
                    StructureShadow shadow = shadowGO.GetComponent<StructureShadow>();
                    shadow.Init(tile.Cell.CenterWorldPosition, grid.TileWorldWidth, grid.TileWorldHeight);
                    // The key is the tile position's hash; one shadow is kept per tile and
                    // shadowCounts tracks how many objects share it.
                    shadowMap[key] = shadow;
                    shadowCounts[key] = 1;

                }
            }
        }

        private void OnObjectRemoved(ISignalParameters parameters)
        {
            ObjectData objectData = parameters.GetParameter("ObjectData") as ObjectData;

            if (objectData.IsTask)
            {
                return;
            }

            // This is the same filter as on add, so removal visits exactly the tiles that were
            // counted.
            if (objectData.Layer != "Structures" && CanObjectHaveShadow(objectData) == false)
            {
                return;
            }

            TileItemLayout layout = objectData.RotatedLayout;

            for (int x = 0; x < layout.Width; ++x)
            {
                for (int y = 0; y < layout.Height; ++y)
                {
                    if (layout.ContainsFlag(x, y, 1) == false)
                    {
                        continue;
                    }

                    Tile tile = grid.GetTile(objectData.MinPos.x + x, objectData.MinPos.y + y);
                    int hashCode = tile.Position.GetHashCode();
                    // The count is decremented before the test. A count of 2 drops to 1 and the
                    // shadow stays. A count of 1 drops to 0, and the shadow is recycled and both
                    // map entries are removed.
                    if (--shadowCounts[hashCode] > 0)
                    {
                        continue;
                    }
                    shadowMap[hashCode].Recycle();
                    shadowMap.Remove(hashCode);
                    shadowCounts.Remove(hashCode);
                }
            }
        }

    }
}
