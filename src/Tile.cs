/*
 * Represents one grid cell as a pathfinding node that holds placed items and region labels. Items
 * are stored by layer in two maps: regular items, whose flags feed the blocker queries, and task
 * items, which are kept apart and never add flags. TileGrid sets the A* handle after adding the
 * tile to its search graph. The labeling code writes the connection and room labels, each with a
 * timestamp that may only stay the same or grow.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Common.Math;
using TGS;
using Common;
using JalnoRix.AStar;

namespace Game
{
	public class Tile
	{
		private readonly TileGrid grid;
		private readonly Cell cell;
		private NodeHandle<Tile> handle;
		private readonly IntVector2 position;
		/// <summary>
		/// Holds at most one regular item per layer name; Add asserts that the layer is free.
		/// </summary>
		private Dictionary<string, TileItem> itemMap = new Dictionary<string, TileItem>();
		private Dictionary<string, TileItem> taskItemMap = new Dictionary<string, TileItem>();
		/// <summary>
		/// Bitwise OR of the Flags of every item in itemMap. Add ORs each new item in, and Remove
		/// rebuilds the value from the items that are left.
		/// </summary>
		private int itemFlags = 0;

		private Zone zone;
		private int connectionLabel = 0;
		private int connectionLabelTimestamp = 0;
		private int roomLabel = 0;
		private int roomLabelTimestamp = 0;

		public Tile(TileGrid grid, Cell cell)
		{
			this.grid = grid;
			this.cell = cell;
			this.position = new IntVector2(cell.x, cell.y);
		}

		public void Add(TileItem tileItem)
		{
			// The back-reference is set before the item is filed, for both regular and task items.
			tileItem.Tile = this;
			if (tileItem.IsTask)
			{
				// A worker task is keyed by the layer of the item it will build, not by its own
				// Layer. RemoveTask and GetTopTaskItem then find it under that build layer.
				if (tileItem.Data.WorkerTask)
				{
					Assertion.Assert(!taskItemMap.ContainsKey(tileItem.BuildItemData.TileLayer));
					taskItemMap[tileItem.BuildItemData.TileLayer] = tileItem;
				}
				else
				{
					Assertion.Assert(!taskItemMap.ContainsKey(tileItem.Layer));
					taskItemMap[tileItem.Layer] = tileItem;
				}
			}
			else
			{
				Assertion.Assert(!itemMap.ContainsKey(tileItem.Layer), tileItem.Data.ItemId + ": " + position);
				itemMap[tileItem.Layer] = tileItem;
				// Task items skip this step, so they never affect HasPhysicalBlocker or the other
				// flag queries.
				itemFlags |= tileItem.Flags;
			}
		}

		public void Remove(string tileLayer, string tileItemId)
		{
			// The "Tasks" layer is refused here; task items must go through RemoveTask.
			Assertion.Assert(!"Tasks".EqualsString(tileLayer), "No task item should be used here");
			TileItem tileItem = itemMap.Find(tileLayer);
			if (tileItem == null)
			{
				// A missing item is only logged, and itemMap and itemFlags stay unchanged.
				Debug.LogError("Item was not found: " + tileItemId);
				return;
			}
			Assertion.Assert(tileItem.Data.ItemId == tileItemId, "Item in layer is not the same {0} != {1}".FormatWith(tileItem.Data.ItemId, tileItemId));
			itemMap.Remove(tileLayer);
			Assertion.Assert(!Contains(tileLayer));
			// An OR cannot be undone bit by bit, because another item may set the same bit. If two
			// items both carry PHYSICAL_BLOCKER, removing one must keep the bit, so the mask is
			// rebuilt from scratch.
			itemFlags = 0;
			foreach (var entry in itemMap)
			{
				itemFlags |= entry.Value.Flags;
			}
		}

		/// <summary>
		/// Leaves itemFlags alone, because task items never contributed to it.
		/// </summary>
		public void RemoveTask(string buildItemLayer, string tileItemId)
		{
			Assertion.Assert(!"Tasks".EqualsString(buildItemLayer));
			var tileItem = taskItemMap.Find(buildItemLayer);
			Assertion.AssertNotNull(tileItem);
			Assertion.Assert(tileItem.Data.ItemId.Equals(tileItemId));
			taskItemMap.Remove(buildItemLayer);
		}

		internal NodeHandle<Tile> Handle
		{
			get
			{
				return handle;
			}
			set
			{
				handle = value;
			}
		}

		public bool Contains(string layerName)
		{
			Assertion.Assert(!"Tasks".Equals(layerName));
			return itemMap.ContainsKey(layerName);
		}

		public bool ContainsTask(string layerName)
		{
			Assertion.Assert(!"Tasks".Equals(layerName));
			return taskItemMap.ContainsKey(layerName);
		}

		public TileItem GetItem(string layerName)
		{
			Assertion.Assert(!"Tasks".Equals(layerName));
			TileItem tileItem = null;
			itemMap.TryGetValue(layerName, out tileItem);
			return tileItem;
		}

		public TileItem GetTaskItem(string layerName)
		{
			Assertion.Assert(!"Tasks".Equals(layerName));
			return taskItemMap.Find(layerName);
		}

		public bool HasTaskItems
		{
			get
			{
				return taskItemMap.Count > 0;
			}
		}

		/// <summary>
		/// Returns the first task found in TileLayers.ORDERED_LAYERS order. A task keyed by a layer
		/// that is not in that array is never returned, so the result can be null even when
		/// HasTaskItems is true.
		/// </summary>
		public TileItem GetTopTaskItem()
		{
			if (!HasTaskItems)
			{
				return null;
			}
			for (int i = 0; i < TileLayers.ORDERED_LAYERS.Length; i++)
			{
				var taskItem = GetTaskItem(TileLayers.ORDERED_LAYERS[i]);
				if (taskItem != null)
				{
					return taskItem;
				}
			}
			return null;
		}

		public bool HasCharacterSlot
		{
			get
			{
				return (itemFlags & TileItemLayout.CHARACTER_SLOT) > 0;
			}
		}

		public bool HasPhysicalBlocker
		{
			get
			{
				return (itemFlags & TileItemLayout.PHYSICAL_BLOCKER) > 0;
			}
		}

		public bool HasStudentBlocker
		{
			get
			{
				return (itemFlags & TileItemLayout.STUDENT_BLOCKER) > 0;
			}
		}

		/// <summary>
		/// True if any bit of tileFlag is present, not only when all of them are.
		/// </summary>
		public bool HasTileFlag(int tileFlag)
		{
			return (itemFlags & tileFlag) > 0;
		}

		public Cell Cell
		{
			get
			{
				return cell;
			}
		}

		public TileGrid Grid
		{
			get
			{
				return grid;
			}
		}

		public IntVector2 Position
		{
			get
			{
				return position;
			}
		}

		public Zone Zone
		{
			get
			{
				return zone;
			}
			set
			{
				zone = value;
			}
		}

		public int ConnectionLabel
		{
			get
			{
				return connectionLabel;
			}
		}

		public int ConnectionLabelTimestamp
		{
			get
			{
				return connectionLabelTimestamp;
			}
		}

		public int RoomLabel
		{
			get
			{
				return roomLabel;
			}
		}

		public int RoomLabelTimestamp
		{
			get
			{
				return roomLabelTimestamp;
			}
		}

		/// <summary>
		/// The label is written before the check. The assertion requires timestamps never to go
		/// backwards for this tile.
		/// </summary>
		public void MarkConnectionLabel(int label, int timestamp)
		{
			this.connectionLabel = label;
			Assertion.Assert(timestamp >= connectionLabelTimestamp);
			connectionLabelTimestamp = timestamp;
		}

		/// <summary>
		/// Follows the same rule as MarkConnectionLabel, but for room labels and their own
		/// timestamp.
		/// </summary>
		public void MarkRoomLabel(int label, int timestamp)
		{
			this.roomLabel = label;
			Assertion.Assert(timestamp >= roomLabelTimestamp);
			roomLabelTimestamp = timestamp;
		}

		public bool Contains(Vector3 worldPosition)
		{
			return cell.Contains(worldPosition);
		}
	}
}
