/*
 * Holds one placed object's state: its id, static tile data, minimum tile position, orientation,
 * layer and optional string parameters. It also holds runtime attachments such as its view,
 * character slots and typed components. Its geometry comes from the layout rotated for its
 * orientation. MaxPos comes from the rotated size, Rectangle spans MinPos to MaxPos, and
 * ImageRectangle bounds only the layout cells carrying flag 1. The full constructor builds all of
 * these at once, while the parameterless one leaves them null so the getters build them on first
 * use. The cached layout and rectangles are not rebuilt when MinPos, Orientation or TileData are
 * set later.
 */
using System.Collections.Generic;
using Common;
using Common.Math;
using Common.Signal;
using UnityEngine;
using System;
using System.Linq;
using RTree;

namespace Game
{
	public class ObjectData
	{
		public ObjectData()
		{
		}
		
		public ObjectData(int id, TileItemStaticData tileData, IntVector2 minPos, ObjectOrientation orientation, string layer)
		{
			this.objectId = id;
			this.tileData = tileData;
			this.tileDataId = tileData.Id;
			this.minPos.Set(minPos);
			this.orientation = orientation;
			this.layer = layer;
			// Every derived value reads RotatedLayout, which needs orientation and tileData, so
			// they are assigned above first.
			ResolveMaxPos();
			CreateRectangle();
			CreateImageRectangle();
		}

		private void CreateRectangle()
		{
			// Both corners are inclusive tile positions. With MinPos (3,4) and a rotated layout 2
			// wide and 3 high, MaxPos is (4,6) and the rectangle runs from (3,4) to (4,6).
			rectangle = new Rectangle(minPos.x, minPos.y, MaxPos.x, MaxPos.y);
		}

		private void CreateImageRectangle()
		{
			// The bounds start at the opposite extremes and close in on each flagged cell. If no
			// cell carries flag 1, these extreme values go into the rectangle unchanged.
			int minX = int.MaxValue;
			int minY = int.MaxValue;
			int maxX = int.MinValue;
			int maxY = int.MinValue;

			TileItemLayout layout = RotatedLayout;
			
			for (int x=0; x != layout.Width; ++x)
			{
				for (int y = 0; y != layout.Height; ++y)
				{
					if (layout.ContainsFlag(x, y, 1))
					{
						// In a 3x2 layout whose only flag-1 cells are at x=1, minX and maxX both
						// end as minPos.x+1.
						int tilePosX = minPos.x + x;
						minX = Mathf.Min(minX, tilePosX);
						maxX = Mathf.Max(maxX, tilePosX);

						int tilePosY = minPos.y + y;
						minY = Mathf.Min(minY, tilePosY);
						maxY = Mathf.Max(maxY, tilePosY);
					}
				}
			}
			
			imageRectangle = new Rectangle(minX, minY, maxX, maxY);
		}
		
		private void ResolveMaxPos()
		{
			TileItemLayout layout = RotatedLayout;
			// The -1 makes the maximum inclusive, so a width of 3 starting at x=5 covers columns 5
			// to 7.
			maxPos = new IntVector2(minPos.x+layout.Width-1, minPos.y+layout.Height-1);
		}

		//=============================================================================
		//                               PERSISTING PROPERIES
		// These are saved to the database when state is stored.
		//=============================================================================

		[Persist]
		public int ObjectId
		{
			get { return objectId; }
			set { objectId = value; }
		}

		[Persist]
		public string TileDataId
		{
			get { return tileDataId; }
			set { tileDataId = value;}
		}

		[Persist]
		public IntVector2 MinPos
		{
			get { return minPos; }
			set { minPos.Set(value); }
		}

		[Persist]
		public ObjectOrientation Orientation
		{
			get { return orientation; }
			set { orientation = value; }
		}

		public TileItemStaticData TileData
		{
			get { return tileData; }
			// Setting TileData also refreshes tileDataId, so the value must be non-null because
			// its Id is read at once.
			set { tileData = value; tileDataId = tileData.Id; }
		}

		[Persist]
		public ObjectDataParameters Parameters
		{
			get { return parameters; }
			set { parameters = value; }
		}

		public TileItemView View
		{
			get { return view; }
			set { view = value; }
		}

		[Persist]
		public string Layer
		{
			get { return layer; }
			set { layer = value; }
		}

		[Persist]
		public string OverrideViewName
		{
			get { return overrideViewName; }
			set { overrideViewName = value; }
		}

		public TileItemLayout RotatedLayout
		{
			get
			{
				// The layout is built once from the current orientation and tileData on first
				// access.
				if (rotatedLayout == null)
				{
					rotatedLayout = new TileItemLayout();
					ObjectOrientation.ResolveRotatedLayout(orientation, tileData, rotatedLayout);
				}
				return rotatedLayout;
			}
		}

		[Persist(true)]
		public bool Active
		{
			set { active = value;}
			get { return active; }
		}

		public TileItemStaticData BuildItemData
		{
			get
			{
				// Only worker-task items have a build item, named by their "BuildItem" property.
				// For other items the result stays null.
				if (buildItemData == null && tileData.WorkerTask)
				{
					string cid = tileData.GetProperty("BuildItem");
					Assertion.AssertNotEmpty(cid);
					buildItemData = TileUtils.ResolveStaticData(cid);
				}
				return buildItemData;
			}
		}

		//=============================================================================
		//                                 PUBLIC METHODS
		//=============================================================================

		public string GetParameter(string key)
		{
			// Returns null when no parameters were ever assigned.
			if (parameters == null)
				return null;
			return parameters.Get(key);
		}

		//=============================================================================
		//                               CHARACTER SLOT METHODS
		//=============================================================================

		public void AddCharacterSlot(CharacterSlot slot)
		{
			if (slots == null)
				slots = new HashSet<CharacterSlot>();
			// Because the slots are kept in a set, adding the same slot twice keeps one entry.
			slots.Add(slot);
		}

		public void ClearSlots()
		{
			if (slots != null)
				slots.Clear();
		}

		public IEnumerable<CharacterSlot> Slots
		{
			// This is null until AddCharacterSlot has been called at least once.
			get { return slots;}
		}

		public Rectangle Rectangle
		{
			get
			{
				if (rectangle == null)
				{
					CreateRectangle();
					Assertion.AssertNotNull(rectangle);
				}
				return rectangle;
			}
		}

		public IntVector2 MaxPos
		{
			get
			{
				if (maxPos == null)
				{
					ResolveMaxPos();
					Assertion.AssertNotNull(maxPos);
				}
				return maxPos;
			}
		}

		//=============================================================================
		//                               CHARACTER SLOT METHODS
		//=============================================================================

		public CharacterSlot GetRandomSlot()
		{
			if (slots == null || slots.Count == 0)
				return null;
			// The upper bound of Range is exclusive for ints, so index runs from 0 to Count-1.
			// ElementAt then walks the set in its enumeration order.
			int index = UnityEngine.Random.Range(0, slots.Count);
			return slots.ElementAt(index);
		}

		//=============================================================================
		//                                COMPONENT METHODS
		//=============================================================================
		
		public void AddComponent<T>(T component) where T : IObjectDataClass
		{
			if (componentMap == null)
				componentMap = new Dictionary<Type, IObjectDataClass>();
			Type type = typeof(T);
			// Components are keyed by the static type argument T, so one instance per T is
			// allowed. Adding and fetching must use the same T.
			Assertion.Assert(!componentMap.ContainsKey(type));
			componentMap[type] = component;
		}

		public T RemoveComponent<T>() where T : IObjectDataClass
		{
			Type type = typeof(T);
			// Expects AddComponent to have created componentMap before this call.
			T component = (T) componentMap.Find(type);
			componentMap.Remove(type);
			return component;
		}

		public T GetComponent<T>() where T : IObjectDataClass
		{
			if (componentMap == null)
				return default(T);
			Type type = typeof(T);
			return (T) componentMap.Find(type);
		}

		//=============================================================================
		//                             PUBLIC MODIFIER METHODS
		//=============================================================================
		
		public bool IsDismantleMarker()
		{
			// An object counts as a dismantle marker when its parameters contain "TaskType" equal
			// to "Dismantle".
			return parameters != null && "Dismantle" == parameters.Get("TaskType");
		}

		public bool IsTask
		{
			// An object is a task either because its item is a worker task or because it is a
			// dismantle marker.
			get { return (tileData.WorkerTask || IsDismantleMarker()); }
		}

		public Rectangle ImageRectangle
		{
			get
			{
				if (imageRectangle == null)
				{
					CreateImageRectangle();
					Assertion.AssertNotNull(imageRectangle);
				}
				return imageRectangle;
			}
		}

		//=============================================================================
		//                                 OBJECT METHODS
		//=============================================================================
		
		public override string ToString()
		{
			return TileDataId + " at " + minPos;
		}

		//=============================================================================
		//                                 PRIVATE DATA
		//=============================================================================

		private TileItemStaticData tileData;
		private TileItemStaticData buildItemData;
		private int objectId;
		private string tileDataId;
		private IntVector2 minPos = new IntVector2();
		private IntVector2 maxPos;
		/// <summary>
		/// Objects built with the parameterless constructor face DOWN unless Orientation is set.
		/// </summary>
		private ObjectOrientation orientation = ObjectOrientation.DOWN;
		private string layer;
		private string overrideViewName;
		private ObjectDataParameters parameters;
		private TileItemView view;
		private bool active = true;
		private HashSet<CharacterSlot> slots;
		private Rectangle rectangle;
		private Rectangle imageRectangle;
		private Dictionary<Type, IObjectDataClass> componentMap;
		private TileItemLayout rotatedLayout;
	}
}
