/*
 * Names the tile layers and decides whether an item of a given layer may be built on a tile, based
 * on the items and pending tasks the tile already holds.
 */
using UnityEngine;

namespace Game
{
	public static class TileLayers
	{
        /// <summary>
        /// Lists six of the named layers, from MountedObjects to Trees; it can refer to constants
        /// declared below because they are compile-time constants.
        /// </summary>
        public static readonly string[] ORDERED_LAYERS = new string[] { MOUNTED_OBJECTS,
                                                                  OBJECTS,
                                                                  DOOR,
                                                                  STRUCTURES,
                                                                  FLOOR,
                                                                  TREES};
		public const string GROUND = "Ground";
		public const string ROAD   = "Road";
		public const string FLOOR  = "Floor";
		public const string ZONES    = "Zones";
		public const string DIRT     = "Dirt";
		public const string TREES    = "Trees";
		public const string TASKS    = "Tasks";
		public const string STRUCTURES = "Structures";
		public const string OUTLINE    = "Outline";
		public const string DOOR = "Doors";
		public const string OBJECTS = "Objects";
        public const string ITEMS = "Items";
		public const string MOUNTED_OBJECTS = "MountedObjects";
        public const string COVER = "Cover";

		public static bool CanBuild(string layerToBuild, Tile tile)
		{
			// Roads block every layer, including the ones accepted unconditionally below.
			if(tile.Contains(ROAD))
			{
				return false;
			}

            if(layerToBuild == OUTLINE)
            {
                return true;
            }
			if(layerToBuild == FLOOR)
			{
				return true;
			}
            if(layerToBuild == ZONES)
            {
                return true;
            }

			// Structures are blocked only by built or pending objects; every other layer is
			// blocked by an existing item or task on its own layer.
			if(layerToBuild == STRUCTURES)
			{
				if(tile.Contains(OBJECTS) || tile.ContainsTask(OBJECTS))
				{
					return false;
				}
			}else
			{
				if(tile.Contains(layerToBuild) || tile.ContainsTask(layerToBuild))
				{
					return false;
				}
			}



			if(layerToBuild == TREES)
			{
				if(tile.Contains(FLOOR) || tile.ContainsTask(FLOOR))
				{
					return false;
				}
			}

			// Mounted objects need an existing structure. For any other layer, an existing
			// structure allows only floor or structures. A pending structure task allows floor, or
			// structures when that task's data is a worker task. A delivery zone allows only floor
			// or outline. Example: building Objects on a tile with a built structure returns
			// false.
			if(layerToBuild == MOUNTED_OBJECTS)
			{
				if(!tile.Contains(STRUCTURES))
				{
					return false;
				}
			}else
			{
				if(tile.Contains(STRUCTURES))
				{
					return layerToBuild == FLOOR || layerToBuild == STRUCTURES;
				}

				if(tile.ContainsTask(STRUCTURES))
				{
					if(layerToBuild == FLOOR)
					{
						return true;
					}
					return layerToBuild == STRUCTURES && tile.GetTaskItem(STRUCTURES).Data.WorkerTask;
				}

                if (tile.GetItem(ZONES)?.Data.ItemId.Equals(ZoneType.DELIVERY.Id) == true)
                {
                    return layerToBuild == FLOOR || layerToBuild == OUTLINE;
                }
			}


			return true;
		}
	}
}
