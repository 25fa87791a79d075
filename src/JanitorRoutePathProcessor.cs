/*
 * Watches a janitor's route as it is walked. Every few tiles it searches a square around the
 * current tile for dirt needing cleaning, pee and litter, and queues their positions without
 * repeats. While any position is queued, route traversal is suspended. Callers read, test and
 * remove the frontmost position as they deal with it.
 */
using System.Collections.Generic;
using Common;
using Common.Math;
using Common.Utils;
using UnityEngine;

namespace Game
{
    public class JanitorRoutePathProcessor : RoutePathProcessor
    {
        private static readonly IntGameVariable JANITOR_RANGE = new IntGameVariable("JanitorRange");

        private const string LITTER = "Litter";
        private const string PEE = "Pee";
        private const string DIRT = "Dirt";

        private int pathCountdown;
        private SimpleList<IntVector2> locations = new SimpleList<IntVector2>();
        /// <summary>
        /// Hash codes of the queued positions, used to keep a position from being queued twice.
        /// </summary>
        private HashSet<int> locationSet = new HashSet<int>(); 
        private Janitor janitor;
        private int minX;
        private int minY;
        private int maxX;
        private int maxY;
        private RTree.Rectangle queryRect = new RTree.Rectangle();
        private SimpleList<ObjectData> resultList = new SimpleList<ObjectData>();

        private void Awake()
        {
            janitor = GetComponent<Janitor>();
            Assertion.AssertNotNull(janitor);
        }

        /// <summary>
        /// Scans on the tile where the countdown is 0 and then skips Max(1, range - 1) tiles. With
        /// JanitorRange 3 that is a scan every third tile; with range 1 it is every second tile.
        /// </summary>
        public override void OnPathReached(Tile tile)
        {
            if (pathCountdown == 0)
            {
                CheckObjectsInRange(tile);
                pathCountdown = Mathf.Max(1, JANITOR_RANGE.Value - 1);
                return;
            }
            
            pathCountdown--;
        }

        public override bool SuspendRouteTraversal
        {
            get { return locations.Count > 0; }
        }

        private void CheckObjectsInRange(Tile tile)
        {
            IntVector2 tilePosition = tile.Position;
            // With range 3 and the janitor at (10, 4), the query covers x from 7 to 13 and y from
            // 1 to 7.
            minX = tilePosition.x - JANITOR_RANGE.Value;
            minY = tilePosition.y - JANITOR_RANGE.Value;
            maxX = tilePosition.x + JANITOR_RANGE.Value;
            maxY = tilePosition.y + JANITOR_RANGE.Value;
            
            queryRect.Set(minX, minY, maxX, maxY);
            resultList.Clear();
            ObjectsManager.GetObjectsInRectangle(queryRect, resultList);

            for (int i = 0; i < resultList.Count; i++)
            {
                ObjectData objectData = resultList[i];
                if (IsOfInterest(objectData) && !locationSet.Contains(objectData.MinPos.GetHashCode()))
                {
                    locations.Add(objectData.MinPos);
                    locationSet.Add(objectData.MinPos.GetHashCode());
                }
            }
        }

        /// <summary>
        /// Dirt counts when it is at DIRT_LEVEL1 or above and is unreserved or reserved by this
        /// janitor; pee and litter always count.
        /// </summary>
        private bool IsOfInterest(ObjectData objectData)
        {
            if (objectData.TileData.Id == DIRT)
            {
                DirtData dirtData = objectData.GetComponent<DirtData>();
                if (dirtData.DirtValue >= DirtData.DIRT_LEVEL1)
                {
                    if (!dirtData.HasCleaner || dirtData.Cleaner == janitor)
                    {
                        return true;
                    }
                }
            }

            if (objectData.TileData.Id == PEE || objectData.TileData.Id == LITTER) return true;
            return false;
        }

        /// <summary>
        /// Requires at least one queued location, so check FoundLocationToClean first.
        /// </summary>
        public IntVector2 FrontmostLocation
        {
            get { return locations[0]; }
        }

        public void RemoveFrontmostLocation()
        {
            locationSet.Remove(FrontmostLocation.GetHashCode());
            locations.RemoveAt(0);
        }

        public bool FoundLocationToClean()
        {
            return locations.Count > 0;
        }

        /// <summary>
        /// True only when the frontmost tile's Items layer holds an item with the Litter id.
        /// </summary>
        public bool FoundLitter()
        {
            if (locations.Count == 0) return false;
            Tile tile = TileUtils.ResolveTile(FrontmostLocation);
            TileItem tileItem = tile.GetItem("Items");
            if (tileItem != null)
            {
                return tileItem.Data.Id == LITTER;
            }

            return false;
        }
    }
}
