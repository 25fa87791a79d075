/*
 * Folds new zone tiles into existing zones instead of creating separate ones. Painting gathers
 * candidate zones of a compatible type on, inside and one tile around the painted rectangle;
 * loading gathers those on the loaded zone's own tiles. The first candidate the set yields
 * survives: the others hand it their objects and are removed through ZoneManager, their tiles and
 * the new tiles are reassigned to it, and it is re-indexed in the tree the merger shares with
 * ZoneManager. The tile grid is cached on first use and cleared by Reset.
 */
using Common;
using Common.Math;
using Common.Utils;
using RTree;
using System.Collections.Generic;
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace Game
{
    class ZoneMerger
    {
        private TileGrid grid;
        private readonly ZoneManager zoneManager;
        private readonly RTree<Zone> zoneTree;
        private GetAutoYearLevel getAutoYearLevel = new GetAutoYearLevel();
		/// <summary>
		/// A set, so a zone seen from several tiles is counted once; which zone survives depends on
		/// the set's enumeration order.
		/// </summary>
		private HashSet<Zone> mergeCandidateZones = new HashSet<Zone>();
		/// <summary>
		/// Scratch values reused by each call.
		/// </summary>
		private IntVector2 adjacentMin = new IntVector2();
		private IntVector2 adjacentMax = new IntVector2();
		private Rectangle queryRectangle = new Rectangle();
		private Rectangle addObjectsRectangle = new Rectangle();
		private SimpleList<Zone> resultList = new SimpleList<Zone>();

		public ZoneMerger(ZoneManager zoneManager, RTree<Zone> zoneTree)
        {
            this.zoneManager = zoneManager;
            this.zoneTree = zoneTree;
        }

		/// <summary>
		/// Gathers three groups: zones on the rectangle's border tiles, zones wholly inside it, and
		/// zones on the ring one tile outside without its corners. For (2,2) to (4,3) the ring runs
		/// over (1,1) to (5,4) but skips (1,1), (1,4), (5,1) and (5,4), so zones touching only
		/// diagonally stay separate.
		/// </summary>
		public bool TryMergeZone(string zoneType, IntVector2 min, IntVector2 max, Gender toiletAutoGender)
        {
			mergeCandidateZones.Clear();
			
			// Called for its effect of filling the grid field that the collection helpers read
			// directly.
			TileGrid grid = ResolveGrid();
			CollectMergeCandidateZones(zoneType, min, max, true);
			CollectMergeCandidateZonesInsideRectangle(zoneType, min, max);

			adjacentMin.Set(min.x - 1, min.y - 1);
			adjacentMax.Set(max.x + 1, max.y + 1);
			CollectMergeCandidateZones(zoneType, adjacentMin, adjacentMax, false);
			
			if (mergeCandidateZones.Count == 0)
			{
				return false;
			}
			
			MergeZones(min, max);
			return true;
		}

		public bool TryMergeZone(Zone newZone)
        {
			mergeCandidateZones.Clear();
			
			TileGrid grid = ResolveGrid();
			CollectMergeCandidateZones(newZone);
			
			if (mergeCandidateZones.Count == 0)
			{
				return false;
			}
			
			MergeCandidateZones(newZone);
			return true;
		}

		/// <summary>
		/// The survivor leaves the tree first because its rectangle is about to grow, and goes back
		/// in at the end with the new one.
		/// </summary>
		private void MergeZones(IntVector2 min, IntVector2 max)
		{
			Assertion.Assert(mergeCandidateZones.Count > 0);

			Zone initialZone = mergeCandidateZones.First();
			mergeCandidateZones.Remove(initialZone);
			Assertion.Assert(zoneTree.Delete(initialZone.Rectangle, initialZone));

			foreach (Zone zone in mergeCandidateZones)
			{
				// Objects move before RemoveZone clears the absorbed zone's objects.
				initialZone.AddObjects(zone);
				zoneManager.RemoveZone(zone);
			}

			TileItemStaticData zoneData = TileUtils.ResolveStaticData(initialZone.Type);
			
			initialZone.Add(min, max);
			SetTileItems(min, max, zoneData, initialZone);

			// Only the painted block is searched for new objects; the absorbed zones' objects were
			// already moved over.
			addObjectsRectangle.Set(min.x, min.y, max.x, max.y);
			zoneManager.AddObjectsInRectangle(initialZone, addObjectsRectangle);
			
			// The absorbed zones still list their positions after removal, and RemoveZone cleared
			// those tiles, so they are added back under the survivor.
			foreach (Zone zone in mergeCandidateZones)
			{
				initialZone.Add(zone.Positions);
				SetTileItems(zone.Positions, zoneData, initialZone);
			}
			
			zoneTree.Add(initialZone.Rectangle, initialZone);
			initialZone.CheckRequirements();
			initialZone.NotifyMerged();
			// The merger is not a component, so the label coroutine runs on the manager.
			zoneManager.StartCoroutine(initialZone.RecalculateLabelBounds());
		}

		/// <summary>
		/// Load path: the loaded zone itself is never registered; its tiles join the survivor and
		/// objects are gathered over the whole merged zone.
		/// </summary>
		private void MergeCandidateZones(Zone newZone)
		{
			Assertion.Assert(mergeCandidateZones.Count > 0);

			Zone initialZone = mergeCandidateZones.First();
			mergeCandidateZones.Remove(initialZone);
			Assertion.Assert(zoneTree.Delete(initialZone.Rectangle, initialZone));

			TileItemStaticData zoneData = TileUtils.ResolveStaticData(initialZone.Type);

			foreach (Zone zone in mergeCandidateZones)
			{
				initialZone.AddObjects(zone);
				zoneManager.RemoveZone(zone);
				
				initialZone.Add(zone.Positions);
				SetTileItems(zone.Positions, zoneData, initialZone);
			}
			
			initialZone.Add(newZone.Positions);
			SetTileItems(newZone.Positions, zoneData, initialZone);

			zoneTree.Add(initialZone.Rectangle, initialZone);
			
			zoneManager.AddObjectsInZone(initialZone);
			initialZone.CheckRequirements();
			initialZone.NotifyMerged();
			zoneManager.StartCoroutine(initialZone.RecalculateLabelBounds());
		}

		private void SetTileItems(IntVector2 min, IntVector2 max, TileItemStaticData zoneData, Zone zone)
		{
			for (int i = min.x; i <= max.x; i++)
			{
				for (int j = min.y; j <= max.y; j++)
				{
					SetTileItem(i, j, zoneData, zone);
				}
			}
		}
		
		private void SetTileItems(IEnumerable<IntVector2> positions, TileItemStaticData zoneData, Zone zone)
		{
			foreach (IntVector2 position in positions)
			{
				SetTileItem(position.x, position.y, zoneData, zone);
			}
		}

		/// <summary>
		/// Tiles the zone already owns are skipped so they do not get a second item.
		/// </summary>
		private void SetTileItem(int x, int y, TileItemStaticData zoneData, Zone zone)
		{
			Tile tile = ResolveGrid().GetTile(x, y);
			if (tile.Zone == zone)
			{
				return;
			}
			
			TileItem item = new TileItem(zoneData, ObjectOrientation.DOWN, x, y, x, y);
			tile.Add(item);
			tile.Zone = zone;
		}
		
		/// <summary>
		/// When includeCorners is false, the end columns and end rows of each pass are skipped,
		/// which leaves out the four corner tiles.
		/// </summary>
		private void CollectMergeCandidateZones(string type, IntVector2 min, IntVector2 max, bool includeCorners)
		{
			for (int x = min.x; x <= max.x; x++)
			{
				if (!includeCorners && (x == min.x || x == max.x))
				{
					continue;
				}

				CollectMergeCandidateZone(type, grid.GetTile(x, max.y));
				CollectMergeCandidateZone(type, grid.GetTile(x, min.y));
			}
			
			for (int y = min.y; y <= max.y; y++)
			{
				if (!includeCorners && (y == min.y || y == max.y))
				{
					continue;
				}

				CollectMergeCandidateZone(type, grid.GetTile(min.x, y));
				CollectMergeCandidateZone(type, grid.GetTile(max.x, y));
			}
		}

		private void CollectMergeCandidateZone(string zoneType, Tile tile)
		{
			if (tile == null)
			{
				return;
			}

			if (tile.Zone != null && zoneManager.IsSameZone(tile.Zone, zoneType))
			{
				AddToMergeCandidates(tile.Zone);
			}
		}

		/// <summary>
		/// Only the loaded zone's own tiles are checked, so zones that merely border it are not
		/// merged.
		/// </summary>
		private void CollectMergeCandidateZones(Zone newZone)
		{
			foreach (IntVector2 position in newZone.Positions)
			{
				CollectMergeCandidateZone(newZone, grid.GetTile(position));
			}
		}
		
		private void CollectMergeCandidateZone(Zone newZone, Tile tile)
		{
			if (tile == null)
			{
				return;
			}
						
			if (tile.Zone != null && IsSameZone(tile.Zone, newZone))
			{
				AddToMergeCandidates(tile.Zone);
			}
		}
		
		/// <summary>
		/// Compares type only, without the gender or year level checks of ZoneManager.IsSameZone.
		/// </summary>
		public static bool IsSameZone(Zone a, Zone b)
		{
			return a.Type == b.Type;
		}

		private void CollectMergeCandidateZonesInsideRectangle(string type, IntVector2 min, IntVector2 max)
		{
			queryRectangle.Set(min.x, min.y, max.x, max.y);
			zoneManager.ResolveZonesContainedIn(queryRectangle, resultList);
			for (int i = 0; i < resultList.Count; i++)
			{
				if (zoneManager.IsSameZone(resultList[i], type))
				{
					AddToMergeCandidates(resultList[i]);
				}
			}
		}
		
		private void AddToMergeCandidates(Zone zone)
		{
			if (!mergeCandidateZones.Contains(zone))
			{
				mergeCandidateZones.Add(zone);
			}
		}

		private TileGrid ResolveGrid()
        {
			if (grid == null)
            {
				grid = TileUtils.ResolveTileGrid();
            }
			return grid;
        }
		
		public void Reset()
		{
			grid = null;
		}
	}
}
