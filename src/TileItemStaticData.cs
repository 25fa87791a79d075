/*
 * Serializable definition of a kind of tile item. It holds an identifier, a layer, a view prefab,
 * costs, effort, per-orientation offsets, a cell layout and a free-form list of key/value
 * properties. Every TileItem built from a definition keeps a reference to it, and
 * TileItemTaskMapping overwrites price, effort and utility costs after loading. Worker-task
 * definitions point to a second definition through their BuildItem property, which both
 * LocalizedName and TileItem resolve through the static-data query.
 */
using Common;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
	[System.Serializable]
	public class TileItemStaticData : Identifiable
	{
		[SerializeField]
		private string itemId;

		[SerializeField]
		private string tileLayer;

		[SerializeField]
		private string viewPrefabName;

		[SerializeField]
		private bool workerTask;

		/// <summary>
		/// Defaults: sorting layer Default, fully opaque, and one unit of effort per tile.
		/// </summary>
		[SerializeField]
		private string sortingLayerName = "Default";

		[SerializeField]
		private int price;

		[SerializeField]
		private float alpha = 1f;

		[SerializeField]
		private float effortPerTile = 1;
		
		[SerializeField]
		private string dragSignal;

		[SerializeField]
		private string description;

		[SerializeField]
		private int waterCost;

		[SerializeField]
		private int electricityCost;

		[SerializeField]
		private float zOffset;

		[SerializeField]
		private bool setZDepth;

		[SerializeField]
		private List<Property> properties = new List<Property>();

		[SerializeField]
		private TileItemLayout layout = new TileItemLayout();

		[SerializeField]
		private Vector2 offsetUp = new Vector2();

		[SerializeField]
		private Vector2 offsetLeft = new Vector2();

		[SerializeField]
		private Vector2 offsetDown = new Vector2();

		[SerializeField]
		private Vector2 offsetRight = new Vector2();

		public TileItemStaticData()
		{
		}
			
		/// <summary>
		/// Id is an alias of ItemId over the same field.
		/// </summary>
		public string Id
		{
			get { return ItemId; }
			set { itemId = value; }
		}

		public string ItemId
		{
			get { return itemId; }
			set { itemId = value; }
		}

		public string TileLayer
		{
			get { return tileLayer; }
			set { tileLayer = value; }
		}

		public bool WorkerTask
		{
			get { return workerTask; }
			set { workerTask = value; }
		}

		/// <summary>
		/// The getter asserts a positive value and reports the item id, so a zero or negative
		/// effort from data is caught on read, not on write.
		/// </summary>
		public float EffortPerTile
		{
			get
			{
                Assertion.Assert(effortPerTile > 0f, ItemId);
				return effortPerTile;
			}
			set { effortPerTile = value; }
		}

		public string ViewPrefabName
		{
			get { return viewPrefabName; }

			set { viewPrefabName = value; }
		}

		public string SortingLayerName
		{
			get { return sortingLayerName; }

			set { sortingLayerName = value; }
		}

		public float Alpha
		{
			get { return alpha; }
			set { alpha = value; }
		}

		/// <summary>
		/// Does not check for an existing key; GetProperty returns the first match, so a duplicate
		/// added later is shadowed.
		/// </summary>
		public void AddProperty(string key, string value)
		{
			properties.Add(new Property(key, value));
		}

		public void RemoveProperty(Property property)
		{
			properties.Remove(property);
		}

		/// <summary>
		/// Scans linearly in list order and returns null when no key matches; a stored property
		/// whose Key is null would throw here.
		/// </summary>
		public string GetProperty(string key)
		{
			for(int i = 0; i < properties.Count; i++)
			{
				var pair = properties[i];
				if(pair.Key.Equals(key))
				{
					return pair.Value;
				}
			}

			return null;
		}

		/// <summary>
		/// int.Parse throws when the property is missing (null) or is not numeric text.
		/// </summary>
		public int GetPropertyAsInt(string key)
		{
			string value = GetProperty(key);
			return int.Parse(value);
		}

		public int PropertyCount
		{
			get { return properties.Count; }
		}

		public TileItemLayout Layout
		{
			get { return layout; }
		}

		[PropertyGroup("Offset")]
		public Vector2 OffsetUp
		{
			get { return offsetUp; }

			set { offsetUp = value; }
		}

		[PropertyGroup("Offset")]
		public Vector2 OffsetLeft
		{
			get { return offsetLeft; }

			set { offsetLeft = value; }
		}

		[PropertyGroup("Offset")]
		public Vector2 OffsetDown
		{
			get { return offsetDown; }

			set { offsetDown = value; }
		}

		[PropertyGroup("Offset")]
		public Vector2 OffsetRight
		{
			get { return offsetRight; }

			set { offsetRight = value; }
		}

		public int Price
		{
			get { return price; }
		}

		public void SetPrice(int price)
		{
			this.price = price;
		}
			
		public Property GetPropertyAt(int index)
		{
			return properties[index];
		}

		/// <summary>
		/// Picks the offset stored for the given orientation; an unrecognized orientation fails the
		/// assertion and, if execution continues, yields (0,0).
		/// </summary>
		public Vector2 ResolveOffset(ObjectOrientation orientation)
		{
			if(orientation == ObjectOrientation.DOWN)
			{
				return offsetDown;
			}else if(orientation == ObjectOrientation.UP)
			{
				return offsetUp;
			}else if(orientation == ObjectOrientation.LEFT)
			{
				return offsetLeft;
			}else if(orientation == ObjectOrientation.RIGHT)
			{
				return offsetRight;
			}
			Assertion.Assert(false, "Can't identify orientation");
			return default(Vector2);
		}

		/// <summary>
		/// Gets the name to display to the player.
		/// For worker tasks, the name of the item to build is used.
		/// </summary>
		/// <value>The name.</value>
		public string LocalizedName
		{
			get
			{
				// Worker tasks show the translation of their BuildItem definition's id, resolved
				// again on every read. The result therefore depends on BuildItem naming a
				// definition the pool can find.
				if(WorkerTask)
				{
					string buildItemDataId = GetProperty("BuildItem");
					TileItemStaticData buildItemData = TileUtils.ResolveStaticData(buildItemDataId);
					return LocalizationCenter.GetTranslation(buildItemData.ItemId);
				}
				return LocalizationCenter.GetTranslation(ItemId);
			}
		}

		[PropertyGroup("Offset")]
		public float ZOffset
		{
			get { return zOffset; }
			set { zOffset = value; }
		}

		public string DragSignal
		{
			get { return dragSignal; }
			set { dragSignal = value; }
		}

		public string Description
		{
			get { return description; }
			set { description = value; }
		}

		public string LocalizedDescription
		{
			get
			{
				// Descriptions are looked up under the ObjectDescription/ prefix, and a null or
				// empty result is normalized to string.Empty.
				string description = LocalizationCenter.GetRawTranslation("ObjectDescription/" + this.description);
				if(string.IsNullOrEmpty(description))
				{
					return string.Empty;
				}
				return description;
			}
		}

		public int WaterCost
		{
			get { return waterCost; }
		}

		/// <summary>
		/// Costs and price have method setters only; TileItemTaskMapping calls them while loading.
		/// </summary>
		public void SetWaterCost(int cost)
		{
			waterCost = cost;
		}

		public int ElectricityCost
		{
			get { return electricityCost; }
		}

		public bool SetZDepth
		{
			get { return setZDepth; }
			set { setZDepth = value; }
		}

		public void SetElectricityCost(int cost)
		{
			electricityCost = cost;
		}


	}
}
