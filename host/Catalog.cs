/*
 * Builds the game's static data objects by type name through SceneBuilder.New, drawing on two
 * literal tables. ZONES feeds both TileItems (one Zones-layer item per zone) and Zones (sizes and
 * required objects). OBJECTS feeds the multi-cell object items. Item turns flat key/value string
 * lists into Property objects plus a TileItemLayout, and Task wraps Item to add a BuildItem
 * property and set workerTask. Each public method builds fresh objects on every call.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The inspector lists of the game's data pools: the tile items (structures, their build tasks,
    /// objects, zones, vegetation, litter and dirt), the zones' sizes and required objects, the seal
    /// icons and the sicknesses. Prices and efforts come from TileItemTaskMapping.xml at load.
    /// </summary>
    internal static class Catalog
    {
        // TileItemLayout cell flags.
        private const int IMAGE = 1;
        private const int SLOT = 2;
        private const int STUDENT_BLOCKER = 4;
        private const int PHYSICAL_BLOCKER = 8;
        /// <summary>
        /// Flags are bits that combine by OR: BLOCKER is 1|4|8 = 13 and SEAT is 1|2 = 3.
        /// </summary>
        private const int BLOCKER = IMAGE | STUDENT_BLOCKER | PHYSICAL_BLOCKER;
        private const int SEAT = IMAGE | SLOT;

        /// <summary>
        /// The zone types: id, indoors, minimum width and height, required objects (name, count).
        /// </summary>
        private static readonly object[][] ZONES =
        {
            new object[] { "ClassZone", true, 3, 3, "StudentChair", 1 },
            new object[] { "ToiletZone", true, 2, 2, "Toilet", 1 },
            new object[] { "WorkersQuartersZone", false, 2, 2 },
            new object[] { "EnterExitZone", false, 2, 2 },
            new object[] { "CafeteriaZone", true, 3, 3, "CanteenTable", 1 },
            new object[] { "KitchenZone", true, 3, 3, "Refrigerator", 1, "FoodCounter", 1, "KitchenSink", 1, "PlateCounter", 1 },
            new object[] { "ClinicZone", true, 3, 3, "ClinicBed", 1, "MedicineCabinet", 1 },
            new object[] { "FacultyZone", true, 3, 3 },
            new object[] { "DeliveryZone", false, 2, 2 },
            new object[] { "JanitorsRoomZone", true, 2, 2 },
            new object[] { "GarbageZone", false, 2, 2, "TrashDumpster", 1 },
            new object[] { "LibraryZone", true, 3, 3, "Bookshelf", 1 },
            new object[] { "ComputerLabZone", true, 3, 3, "Computer", 1 },
            new object[] { "ClubZone", true, 3, 3 },
            new object[] { "CommonAreaZone", false, 3, 3 },
            new object[] { "OfficeZone", true, 2, 2, "OfficeDesk", 1 },
        };

        /// <summary>
        /// The objects placed from the build panel: id, width, height, cell flags row by row.
        /// </summary>
        private static readonly object[][] OBJECTS =
        {
            new object[] { "StudentChair", 1, 1, SEAT },
            new object[] { "TeacherTable", 2, 1, BLOCKER, BLOCKER },
            new object[] { "Toilet", 1, 1, SEAT },
            new object[] { "CanteenTable", 2, 1, SEAT, SEAT },
            new object[] { "Refrigerator", 1, 1, BLOCKER },
            new object[] { "FoodCounter", 1, 2, BLOCKER, SLOT },
            new object[] { "KitchenSink", 1, 1, BLOCKER },
            new object[] { "PlateCounter", 1, 2, BLOCKER, SLOT },
            new object[] { "FoodCrate", 1, 1, IMAGE },
            new object[] { "ClinicBed", 1, 1, SEAT },
            new object[] { "MedicineCabinet", 1, 1, BLOCKER },
            new object[] { "TrashCanSmall", 1, 2, BLOCKER, SLOT },
            new object[] { "TrashDumpster", 1, 2, BLOCKER, SLOT },
            new object[] { "Bookshelf", 1, 1, BLOCKER },
            new object[] { "Computer", 1, 1, SEAT },
            new object[] { "OfficeDesk", 1, 1, SEAT },
        };

        /// <summary>
        /// The tile items.
        /// </summary>
        public static object[] TileItems()
        {
            // The fixed structure, floor, door, tree, litter and dirt items come first. Each build
            // task follows the item it builds, and its properties name that item.
            List<object> items = new List<object>
            {
                Item("Wall", "Structures", "WallTileItemView", null, BLOCKER, "WallTexture", "Wall"),
                Task("WallTask", "Wall", "WallDimensionChanged"),
                Item("Floor", "Floor", "FloorTileItemView", null, IMAGE, "TileName", "Floor", "TileStartingIndex", "0", "TileCount", "4"),
                Task("FloorTask", "Floor", "FloorDimensionChanged"),
                Item("Door", "Doors", "DoorTileItemView", null, IMAGE, "DownSprite", "Door", "UpSprite", "Door", "LeftSprite", "Door",
                    "RightSprite", "Door"),
                Task("DoorTask", "Door", null, "DownSprite", "Door", "UpSprite", "Door", "LeftSprite", "Door", "RightSprite", "Door"),
                Item("Tree", "Trees", "SingleTileItemView", null, BLOCKER),
                Item("CoconutTree", "Trees", "SingleTileItemView", null, BLOCKER),
                Item("Bush", "Trees", "SingleTileItemView", null, IMAGE),
                Item("Litter", "Items", "LitterView", null, IMAGE, "DownSprite", "Litter", "UpSprite", "Litter", "LeftSprite", "Litter",
                    "RightSprite", "Litter"),
                Item("Dirt", "Dirt", "DirtTileItemView", null, IMAGE, "TileStartingIndex", "0", "TileCount", "4"),
            };
            // Each OBJECTS row is id, width, height, then width×height cell flags row by row. For
            // example, FoodCounter (1, 2, BLOCKER, SLOT) yields a two-cell layout of 13 then 2.
            foreach (object[] entry in OBJECTS)
            {
                string id = (string)entry[0];
                object[] cells = new object[entry.Length - 3];
                System.Array.Copy(entry, 3, cells, 0, cells.Length);
                // Refrigerator and FoodCounter share MultipleModeTileItemView, KitchenSink and
                // CanteenTable each get their own view, and every other object uses
                // AnimatedObjectTileItemView.
                string view = id == "Refrigerator" || id == "FoodCounter" ? "MultipleModeTileItemView"
                    : id == "KitchenSink" ? "KitchenSinkView" : id == "CanteenTable" ? "CanteenTableView" : "AnimatedObjectTileItemView";
                // All four facing sprites take the object's id as their sprite name.
                items.Add(Item(id, "Objects", view, null, (int)entry[1], (int)entry[2], cells,
                    "DownSprite", id, "UpSprite", id, "LeftSprite", id, "RightSprite", id));
            }
            foreach (object[] zone in ZONES)
            {
                // Zone items have no view prefab, sit on the Zones layer with a one-cell IMAGE
                // layout, and report dragging through ZoneDimensionChanged.
                items.Add(Item((string)zone[0], "Zones", null, "ZoneDimensionChanged", IMAGE));
            }
            // The build panel's buttons that place nothing, for their descriptions.
            foreach (string tool in new[] { "Demolish", "Dismantle", "Erase", "RemoveAllDirt", "ZoneEdit", "ClassroomSubPanel", "ToiletSubPanel",
                "HireTeacher", "HireWorker", "HireJanitor", "HireNurse", "HireCook", "HirePrincipal", "JanitorRoutes", "AddJanitorRoute",
                "EditJanitorRoute", "DeleteJanitorRoute" })
            {
                // Tool entries have an empty layer, no view, no drag signal and a single cell of
                // 0, so their layout flags nothing.
                items.Add(Item(tool, "", null, null, 0));
            }
            return items.ToArray();
        }

        /// <summary>
        /// The zone types' data.
        /// </summary>
        public static object[] Zones()
        {
            List<object> zones = new List<object>();
            foreach (object[] zone in ZONES)
            {
                List<object> requirements = new List<object>();
                // Requirements start at index 4 as name/count pairs: the KitchenZone row yields
                // four requirements with minCount 1, and a row of length 4 yields an empty array.
                for (int i = 4; i < zone.Length; i += 2)
                {
                    requirements.Add(SceneBuilder.New("ZoneObjectRequirement", "objectName", zone[i], "minCount", zone[i + 1]));
                }
                // Indexes 0 to 3 are the zone type, the indoors flag, the minimum width and the
                // minimum height.
                zones.Add(SceneBuilder.New("ZoneStaticData", "type", zone[0], "indoors", zone[1], "minWidth", zone[2],
                    "minHeight", zone[3], "objectRequirements", requirements.ToArray()));
            }
            return zones.ToArray();
        }

        /// <summary>
        /// The icons a school seal can show.
        /// </summary>
        public static object[] SealIcons()
        {
            List<object> icons = new List<object>();
            foreach (string id in new[] { "Book", "Star", "Tree", "Lamp", "Owl", "Globe" })
            {
                // The sprite id is the icon id prefixed with SealIcon, e.g. Owl uses SealIconOwl.
                icons.Add(SceneBuilder.New("SealIconData", "id", id, "spriteId", "SealIcon" + id));
            }
            return icons.ToArray();
        }

        /// <summary>
        /// The sicknesses.
        /// </summary>
        public static object[] Sicknesses()
        {
            return new[] { SceneBuilder.New("SicknessData", "id", "Fever", "healingDayCount", 2) };
        }

        /// <summary>
        /// A one-tile item with its properties (key, value pairs).
        /// </summary>
        private static object Item(string id, string layer, string view, string dragSignal, int cell, params string[] properties)
        {
            // The one-tile form is a 1×1 layout whose only cell holds the given flags.
            return Item(id, layer, view, dragSignal, 1, 1, new object[] { cell }, properties);
        }

        private static object Item(string id, string layer, string view, string dragSignal, int width, int height, object[] cells,
            params string[] properties)
        {
            // Properties alternate key and value; integer division drops an odd trailing string,
            // so 5 strings make 2 pairs.
            object[] pairs = new object[properties.Length / 2];
            for (int i = 0; i < pairs.Length; i++)
            {
                pairs[i] = SceneBuilder.New("Property", "key", properties[2 * i], "value", properties[2 * i + 1]);
            }
            return SceneBuilder.New("TileItemStaticData", "itemId", id, "tileLayer", layer, "viewPrefabName", view,
                "dragSignal", dragSignal, "properties", pairs,
                "layout", SceneBuilder.New("TileItemLayout", "width", width, "height", height, "values", cells));
        }

        /// <summary>
        /// A build order for a worker: shown on the tasks layer until a worker builds the item.
        /// </summary>
        private static object Task(string id, string buildItem, string dragSignal, params string[] properties)
        {
            // BuildItem comes ahead of the caller's pairs, e.g. DoorTask gets BuildItem=Door and
            // then its four sprite pairs.
            string[] all = new string[properties.Length + 2];
            all[0] = "BuildItem";
            all[1] = buildItem;
            properties.CopyTo(all, 2);
            // A task is always a single IMAGE tile on the Tasks layer, whatever the size of the
            // item it builds.
            object task = Item(id, "Tasks", "SingleTileItemView", dragSignal, IMAGE, all);
            SceneBuilder.Set(task, "workerTask", true);
            return task;
        }
    }
}
