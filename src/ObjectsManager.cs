/*
 * Keeps the set of placed objects and tasks on the tile grid, driven by signal handlers registered
 * in Awake. Each object is indexed three ways: by id in objectsMap, by its first occupied tile in
 * objectsVec2Map (one container per tile, holding objects and tasks by layer), and by rectangle in
 * an R-tree that serves rectangle and nearest queries. Adding first removes conflicting objects,
 * then creates one TileItem for each occupied cell of the rotated layout, gives them one pooled
 * view and dispatches OBJECT_ADDED. Removing undoes the tile entries, recycles the view, updates
 * the three indexes, dispatches OBJECT_REMOVED and cascades to mounted objects. The grid is
 * fetched in Start, and loading rebuilds objects through the same AddObject path.
 */
using System;
using System.Collections.Generic;
using Common;
using Common.Math;
using Common.Query;
using Common.Signal;
using Common.Utils;
using Common.Xml;
using RTree;
using UnityEngine;

namespace Game
{
    [RequireComponent(typeof(SignalIntegrityHandler))]
    class ObjectsManager : AcademiaComponent
    {
        [SerializeField]
        PrefabManager pool;

        private SignalIntegrityHandler signalIntegrity;
        private TileGrid grid;
        private const float QUERY_RECT_OFFSET = 0f;

        /// <summary>
        /// Keyed by ObjectId. It is the list that Serialize, ClearAll and RemoveAllDirt walk.
        /// </summary>
        private Dictionary<int, ObjectData> objectsMap = new Dictionary<int, ObjectData>();
        /// <summary>
        /// Keyed by an object's first occupied tile, not by its MinPos. That is why every lookup
        /// first calls ResolveFirstOccupyTile.
        /// </summary>
        private IntVec2Dictionary<ObjectDataContainer> objectsVec2Map = new IntVec2Dictionary<ObjectDataContainer>();

        private RTree<ObjectData> objectsTree = new RTree<ObjectData>(20, 10);
        private readonly IdGenerator idGenerator = new IdGenerator();
        /// <summary>
        /// Scratch instances are reused so the handlers do not allocate on each call. Each one
        /// holds meaningful data only inside the method that fills it.
        /// </summary>
        private TileItemLayout replaceObjectRotatedLayout = new TileItemLayout();
        private IntVector2 addFirstOccupyPos = new IntVector2();
        /// <summary>
        /// Collects every TileItem created by the current AddObject call, so SetToObjectItems can
        /// attach the shared view and data to all of them.
        /// </summary>
        private SimpleList<TileItem> objectItems = new SimpleList<TileItem>();

        //Temp obj to prevent new allocations on every call 
        private RTree.Point point = new RTree.Point(0, 0, 0);

        /// <summary>
        /// A snapshot of objects to remove. RemoveObject changes objectsMap, and changing a
        /// Dictionary while enumerating it with foreach throws InvalidOperationException.
        /// </summary>
        private SimpleList<ObjectData> removeList = new SimpleList<ObjectData>();

        private IntVector2 dismantleFirstOccupy = new IntVector2();
        private RTree.Rectangle queryRect = new RTree.Rectangle();
        /// <summary>
        /// Only DemolishWithinBounds uses this field. The rectangle and nearest handlers fill a
        /// list supplied by the caller.
        /// </summary>
        private SimpleList<ObjectData> resultList = new SimpleList<ObjectData>();
        private ObjectCategoryManager categoryManager = new ObjectCategoryManager();
        private IntVector2 removeFirstOccupyPos = new IntVector2();
        private TileItemLayout rotatedLayout = new TileItemLayout();
        private IntVector2 createDismantleFirstOccupyPos = new IntVector2();
        private IntVector2 hasExistingDismantleFirstOccupyPos = new IntVector2();

        private InstanceWriter objectWriter = new InstanceWriter(typeof(ObjectData));
        private InstanceLoader objectLoader = new InstanceLoader(typeof(ObjectData));

        private void Awake()
        {
            // SignalIntegrityHandler is guaranteed by RequireComponent. Each game signal below is
            // routed to one handler in this class.
            signalIntegrity = GetComponent<SignalIntegrityHandler>();
            signalIntegrity.Add(GameSignals.ADD_OBJECT, AddObject);
            signalIntegrity.Add(GameSignals.REMOVE_OBJECT, RemoveObject);
            signalIntegrity.Add(GameSignals.DISMANTLE_OBJECT, DismantleObject);
            signalIntegrity.Add(GameSignals.CREATE_DISMANTLE_TASK_OBJECT, CreateDismantleTaskObject);
            signalIntegrity.Add(GameSignals.REMOVE_ALL_DIRT, RemoveAllDirt);
            signalIntegrity.Add(GameSignals.GET_OBJECTS_IN_RECTANGLE, GetObjectsInRectangle);
            signalIntegrity.Add(GameSignals.CLEAR_ALL, ClearAll);
            signalIntegrity.Add(GameSignals.DEMOLISH_WITHIN_BOUNDS, DemolishWithinBounds);
            signalIntegrity.Add(GameSignals.RESOLVE_NEAREST_OBJECT, ResolveNearestObject);
        }
        
        private void Start()
        {
            // The grid is fetched in Start rather than Awake, so every tile-touching handler needs
            // Start to have run first.
            grid = QuerySystem.Query<TileGrid>("GetTileGrid");
        }

        private void AddObject(ISignalParameters parameters)
        {
            TileItemStaticData tileItemData = parameters.GetParameter("TileItemStaticData") as TileItemStaticData;
            IntVector2 tilePos = parameters.GetParameter("MinTilePosition") as IntVector2;
            ObjectOrientation orientation = parameters.GetParameter("Orientation") as ObjectOrientation;

            // Each CheckReplace call returns at once unless its layer matches, so at most one call
            // in each branch does work. Worker tasks match on their BuildItem's layer, and other
            // objects match on their own layer.
            if (tileItemData.WorkerTask)
            {
                CheckReplaceTaskObject(tileItemData, orientation, tilePos, "Structures");
                CheckReplaceTaskObject(tileItemData, orientation, tilePos, "Floor");
            }
            else
            {
                CheckReplaceObject(tileItemData, orientation, tilePos, "Structures");
                CheckReplaceObject(tileItemData, orientation, tilePos, "Floor");
                CheckReplaceObject(tileItemData, orientation, tilePos, "Outline");
            }

            // Built after the replacements so the removals cannot touch it. The id is fresh and
            // the layer comes from the static data.
            ObjectData newObject = new ObjectData(idGenerator.Generate(), tileItemData, tilePos, orientation, tileItemData.TileLayer);

            // Parameters are assigned before IsDismantleMarker is checked, in the same order
            // CreateDismantleTaskObject uses when it adds its TaskType.
            if (parameters.HasParameter("ObjectParameters"))
            {
                ObjectDataParameters objectParameters = parameters.GetParameter("ObjectParameters") as ObjectDataParameters;
                newObject.Parameters = objectParameters;
            }

            if (newObject.IsDismantleMarker())
            {
                // Only the tile at tilePos is checked for a worker task.
                CheckRemoveWorkerTasks(newObject, tilePos);
            }

            AddObject(newObject);
        }

        // If a build task of the same layer exist then it will be replaced by new one.
        // And worker task (hoe, axe, etc) would be replaced by another worker task.
        private void CheckReplaceTaskObject(TileItemStaticData tileData, ObjectOrientation orientation, IntVector2 tilePosition, string layer)
        {
            // The cell walk uses the task's own rotated layout, while the layer filter uses its
            // BuildItem's TileLayer.
            Assertion.Assert(tileData.WorkerTask);
            
            string buildItemId = tileData.GetProperty("BuildItem");
            Assertion.AssertNotEmpty(buildItemId);

            TileItemStaticData buildItemData = TileUtils.ResolveStaticData(buildItemId);
            if(buildItemData.TileLayer != layer)
            {
                return;
            }

            ObjectOrientation.ResolveRotatedLayout(orientation, tileData, replaceObjectRotatedLayout);

            for (int x = 0; x < replaceObjectRotatedLayout.Width; x++)
            {
                for (int y = 0; y < replaceObjectRotatedLayout.Height; y++)
                {
                    // Cells without the occupy flag are empty parts of the footprint and are
                    // skipped.
                    int flagValue = replaceObjectRotatedLayout.GetFlagValue(x, y);
                    if(!TileItemLayout.ContainsOccupyItem(flagValue))
                    {
                        continue;
                    }

                    Tile tile = grid.GetTile(tilePosition.x + x, tilePosition.y + y);
                    TileItem existingTask = tile.GetTaskItem(layer);
                    if (existingTask == null)
                    {
                        continue;
                    }

                    RemoveObject(existingTask.ObjectData);

                    // Only worker tasks with a positive price are refunded. For example, a price
                    // of 50 dispatches ADD_FUNDS with Value 50 and an Item text made by formatting
                    // the "CancelledItem" translation with the task's localized name.
                    if (existingTask.Data.WorkerTask && existingTask.Data.Price > 0)
                    {
                        Common.Signal.Signal signal = GameSignals.ADD_FUNDS;
                        signal.ClearParameters();
                        signal.AddParameter("Value", existingTask.Data.Price);

                        string localizedText = LocalizationCenter.GetTranslation("CancelledItem");
                        signal.AddParameter("Item", string.Format(localizedText, existingTask.Data.LocalizedName));
                        signal.Dispatch();
                    }
                }
            }
        }

        private void CheckReplaceObject(TileItemStaticData tileData, ObjectOrientation orientation, IntVector2 tilePosition, string layer)
        {
            // Only objects on this exact layer displace what already sits on the same layer of
            // each occupied cell. Tasks on those cells are not touched here.
            if (tileData.TileLayer != layer)
            {
                return;
            }

            ObjectOrientation.ResolveRotatedLayout(orientation, tileData, replaceObjectRotatedLayout);

            for (int x = 0; x < replaceObjectRotatedLayout.Width; x++)
            {
                for (int y = 0; y < replaceObjectRotatedLayout.Height; y++)
                {
                    int flagValue = replaceObjectRotatedLayout.GetFlagValue(x, y);
                    if(!TileItemLayout.ContainsOccupyItem(flagValue))
                    {
                        continue;
                    }

                    Tile tile = grid.GetTile(tilePosition.x + x, tilePosition.y + y);

                    if(!tile.Contains(layer))
                    {
                        continue;
                    }

                    TileItem existingItem = tile.GetItem(layer);
                    RemoveObject(existingItem.ObjectData);
                }
            }
        }

        private void CheckRemoveWorkerTasks(ObjectData dismantleObject, IntVector2 tilePosition)
        {
            // Unlike the cell walks elsewhere, this checks only the single given tile. A task
            // there that is not a worker task is left in place.
            Assertion.Assert(dismantleObject.IsDismantleMarker());

            Tile tile = grid.GetTile(tilePosition);

            TileItem workerTask = tile.GetTaskItem(dismantleObject.Layer);
            if(workerTask == null)
            {
                return;
            }

            if(workerTask.Data.WorkerTask)
            {
                RemoveObject(workerTask.ObjectData);
            }
        }

        // A minPos of all created objects are top-left corner
        // And tilePositions inside ObjectData are also top-left corners
        // Positions of pivot point is calculated automatically.
        // Top left corner is taken, because it is easy to multiply by orientation
        private void AddObject(ObjectData objectData)
        {
            // Reset because it gathers only the items created by this call.
            objectItems.Clear();

            IntVector2 minOccupyPos = objectData.MinPos;
            TileItemLayout rotatedLayout = objectData.RotatedLayout;

            // The first occupied tile anchors the object: its TileItem is created here, it keys
            // objectsVec2Map, and removal looks it up again the same way.
            TileUtils.ResolveFirstOccupyTile(minOccupyPos, addFirstOccupyPos, rotatedLayout);

            TileItem tileItem = new TileItem(objectData.TileData, objectData.Orientation, minOccupyPos.x, minOccupyPos.y, addFirstOccupyPos.x, addFirstOccupyPos.y, objectData.Layer, objectData.IsTask);
            // The anchor item gets the flags of the first occupied cell in
            // GetFirstOccupyTileFlag's x-then-y scan.
            tileItem.SetFlags(GetFirstOccupyTileFlag(rotatedLayout));

            Tile firstOccupyTile = grid.GetTile(addFirstOccupyPos);
            firstOccupyTile.Add(tileItem);
            objectItems.Add(tileItem);

            bool firstOccupyType = false;
            bool isTask = objectData.IsTask;
            for (int x = 0; x < rotatedLayout.Width; x++)
            {
                for (int y = 0; y < rotatedLayout.Height; y++)
                {
                    int flagValue = rotatedLayout.GetFlagValue(x, y);
                    if(!TileItemLayout.ContainsOccupyItem(flagValue))
                    {
                        continue;
                    }

                    Tile occupyTile = grid.GetTile(minOccupyPos.x + x, minOccupyPos.y + y);
                    // Tasks never clear vegetation or loose items, and only real objects do. A
                    // loose item is dropped only from cells whose flag is a physical blocker.
                    if(!isTask)
                    {
                        CheckRemoveVegetation(occupyTile, objectData);

                        //Check if current tile contains single item that should be removed
                        if(TileItemLayout.HasPhysicalBlocker(flagValue))
                        {
                            CheckRemoveItem(occupyTile);
                        }
                    }
                    
                    // The first occupied cell in this x-then-y scan is the anchor, whose TileItem
                    // was already added above, so it is skipped. Vegetation and item clearing
                    // above still run for that cell.
                    if (!firstOccupyType)
                    {
                        firstOccupyType = true;
                        // Do not add first occupy element twice
                        continue;
                    }

                    TileItem occupyTileItem = new TileItem(
                        objectData.TileData, 
                        objectData.Orientation, 
                        minOccupyPos.x,
                        minOccupyPos.y, 
                        occupyTile.Cell.x, 
                        occupyTile.Cell.y, 
                        objectData.Layer,
                        objectData.IsTask);

                    occupyTileItem.SetFlags(flagValue);
                    occupyTile.Add(occupyTileItem);
                    objectItems.Add(occupyTileItem);
                }
            }
            
            // An OverrideViewName (for example "DismantleTileItemView" on dismantle markers) takes
            // priority over the static data's prefab.
            string viewPrefab = string.IsNullOrEmpty(objectData.OverrideViewName) ? 
                objectData.TileData.ViewPrefabName :
                objectData.OverrideViewName;
            
            // The view comes from the pool and is returned with Recycle in RemoveObject.
            GameObject tileItemView = pool.Request(viewPrefab);
            tileItemView.name = string.Format("{0} - ({1}, {2})", objectData.TileData.Id, minOccupyPos.x, minOccupyPos.y); //For debug purposes
            TileItemView view = tileItemView.GetComponent<TileItemView>();
            view.Init(tileItem, objectData.Layer);
            objectData.View = view;
            // Every TileItem of this object, the anchor included, shares the one view and the same
            // ObjectData.
            SetToObjectItems(view, objectData);
            
            // The indexer overwrites an existing entry with the same id instead of throwing.
            objectsMap[objectData.ObjectId] = objectData;

            ObjectDataContainer container = ResolveContainer(addFirstOccupyPos);
            container.Add(objectData);

            // Inserted under ImageRectangle. The rectangle and nearest queries search this tree.
            objectsTree.Add(objectData.ImageRectangle, objectData);

            // Dispatched last, so listeners find the object already on the tiles, in the maps and
            // in the tree.
            Common.Signal.Signal signal = GameSignals.OBJECT_ADDED;
            signal.ClearParameters();
            signal.AddParameter("TileItem", tileItem);
            signal.AddParameter("ObjectData", objectData);
            signal.Dispatch();
        }

        private void CheckRemoveVegetation(Tile tile, ObjectData objectData)
        {
            // Objects on the Items, Dirt and Outline layers leave trees alone. Any other layer
            // removes a tree item that has ObjectData on each occupied cell.
            if(objectData.Layer == "Items" ||
                objectData.Layer == "Dirt" ||
                objectData.Layer == "Outline")
            {
                return;
            }

            TileItem vegetationItem = tile.GetItem("Trees");
            if(vegetationItem == null)
            {
                return;
            }

            if(vegetationItem.ObjectData != null)
            {
                RemoveObject(vegetationItem.ObjectData);
            }
        }

        private void CheckRemoveItem(Tile tile)
        {
            // Removes the loose item on the "Items" layer of this tile, if any.
            TileItem item = tile.GetItem("Items");
            if(item == null)
            {
                return;
            }
            RemoveObject(item.ObjectData);
        }

        private static int GetFirstOccupyTileFlag(TileItemLayout rotatedLayout)
        {
            // Scans with x outer and y inner, so y changes fastest. In a 2x2 layout where only
            // (0,1) and (1,0) are occupied, it returns the flag of (0,1). If no cell is occupied
            // it asserts and returns 0.
            for (int x = 0; x < rotatedLayout.Width; x++)
            {
                for (int y = 0; y < rotatedLayout.Height; y++)
                {
                    int flagValue = rotatedLayout.GetFlagValue(x, y);
                    if (TileItemLayout.ContainsOccupyItem(flagValue))
                    {
                        return flagValue;
                    }
                }
            }

            Assertion.Assert(false, "Can't identify first occupy tile.");
            return 0;
        }

        private ObjectDataContainer ResolveContainer(IntVector2 position)
        {
            // Creates the container the first time a tile is used, so callers always get a
            // non-null container.
            ObjectDataContainer container = null;
            objectsVec2Map.TryGet(position, out container);

            if (container != null)
            {
                return container;
            }

            container = new ObjectDataContainer();
            objectsVec2Map.Add(position, container);
            return container;
        }

        private void SetToObjectItems(TileItemView view, ObjectData objectData)
        {
            for (int i = 0; i < objectItems.Count; i++)
            {
                objectItems[i].View = view;
                objectItems[i].ObjectData = objectData;
            }
        }

        private void RemoveObject(ISignalParameters parameters)
        {
            ObjectData objectData = parameters.GetParameter("ObjectData") as ObjectData;
            RemoveObject(objectData);
        }

        private void GetObjectsInRectangle(ISignalParameters parameters)
        {
            // This handler does not clear the list, unlike ResolveNearestObject, so clearing is up
            // to the caller.
            RTree.Rectangle rectangle = parameters.GetParameter("Rectangle") as RTree.Rectangle;
            SimpleList<ObjectData> resultList = parameters.GetParameter("ResultList") as SimpleList<ObjectData>;
            objectsTree.Contains(rectangle, resultList);
        }

        private void ResolveNearestObject(ISignalParameters parameters)
        {
            string objectName = parameters.GetParameter("TileItemId") as string;
            IntVector2 tilePosition = parameters.GetParameter("TilePosition") as IntVector2;
            SimpleList<ObjectData> resultList = parameters.GetParameter("ResultList") as SimpleList<ObjectData>;

            // Only x and y are set. Z stays at the 0 it was built with.
            point.x = tilePosition.x;
            point.y = tilePosition.y;

            resultList.Clear();
            // The filter always requires an active object whose ItemId equals the requested id.
            // The caller's Condition is combined only when the parameter was given.
            if (parameters.HasParameter("Condition"))
            {
                var condition = parameters.GetParameter("Condition") as Func<ObjectData, bool>;
                objectsTree.Nearest(point, 200, resultList, (ObjectData objectData) =>
                {
                    return objectData.Active &&
                    objectData.TileData.ItemId == objectName &&
                    condition(objectData);
                });
            }
            else
            {
                objectsTree.Nearest(point, 200, resultList, (ObjectData objectData) =>
                {
                    return objectData.Active &&
                    objectData.TileData.ItemId == objectName;
                });
            }
        }

        public static void ResolveNearestObject(string objectName, IntVector2 position, SimpleList<ObjectData> resultList, Func<ObjectData, bool> condition = null)
        {
            Common.Signal.Signal signal = GameSignals.RESOLVE_NEAREST_OBJECT;
            signal.ClearParameters();
            signal.AddParameter("TileItemId", objectName);
            signal.AddParameter("TilePosition", position);
            signal.AddParameter("ResultList", resultList);

            // Condition is added only when non-null, because the handler picks its filter with
            // HasParameter.
            if (condition != null)
            {
                signal.AddParameter("Condition", condition);
            }

            signal.Dispatch();
        }

        public static void GetObjectsInRectangle(RTree.Rectangle rectangle, SimpleList<ObjectData> resultList)
        {
            Common.Signal.Signal signal = GameSignals.GET_OBJECTS_IN_RECTANGLE;
            signal.ClearParameters();
            signal.AddParameter("Rectangle", rectangle);
            signal.AddParameter("ResultList", resultList);
            signal.Dispatch();
        }

        private void RemoveAllDirt(ISignalParameters parameters)
        {
            // Snapshot first, then remove, so objectsMap is not changed during foreach.
            removeList.Clear();
            foreach (var item in objectsMap)
            {
                if("Dirt".EqualsString(item.Value.TileData.ItemId))
                {
                    removeList.Add(item.Value);
                }
            }

            for(int i = 0; i < removeList.Count; i++)
            {
                RemoveObject(removeList[i]);
            }
            removeList.Clear();
        }

        private void ClearAll(ISignalParameters parameters)
        {
            removeList.Clear();
            foreach (var item in objectsMap)
            {
                removeList.Add(item.Value);
            }

            for(int i = 0; i < removeList.Count; i++)
            {
                // Mounted objects may already have been removed along with their structure.
                if(objectsMap.ContainsKey(removeList[i].ObjectId))
                {
                    RemoveObject(removeList[i]);
                }
            }

            removeList.Clear();
        }

        private void DismantleObject(ISignalParameters parameters)
        {
            ObjectData dismantleObjectData = parameters.GetParameter("DismantleData") as ObjectData;

            TileItemLayout rotatedLayout = dismantleObjectData.RotatedLayout;
            // The stored object is found through the marker's anchor tile. It is taken from the
            // container under the static data's TileLayer, not the marker's Layer, and must exist.
            TileUtils.ResolveFirstOccupyTile(dismantleObjectData.MinPos, dismantleFirstOccupy, rotatedLayout);
            ObjectDataContainer objectContainer = objectsVec2Map.Get(dismantleFirstOccupy);

            ObjectData removableObject = objectContainer.Get(dismantleObjectData.TileData.TileLayer);
            Assertion.AssertNotNull(removableObject);
            RemoveObject(removableObject);
        }

        private void DemolishWithinBounds(ISignalParameters parameters)
        {
            string category = parameters.GetParameter("CATEGORY") as string;
            // The category maps to a set of ItemIds, and only objects whose ItemId is in that set
            // are marked.
            HashSet<string> objects = categoryManager.GetObjects(category);
            Assertion.AssertNotNull(objects);

            IntVector2 minPosition = parameters.GetParameter("MinTilePosition") as IntVector2;
            IntVector2 maxPosition = parameters.GetParameter("MaxTilePosition") as IntVector2;

            // Query bounds come straight from the min and max tile positions. The field list is
            // cleared before use because this handler owns it.
            queryRect.Set(minPosition.x, minPosition.y, maxPosition.x, maxPosition.y);
            resultList.Clear();
            objectsTree.Contains(queryRect, resultList);

            for (int i = 0; i < resultList.Count; i++)
            {
                ObjectData resultObject = resultList[i];
                // Tasks are never marked. Objects already carrying a dismantle task are skipped
                // inside CreateDismantleTaskObject.
                if(resultObject.IsTask)
                {
                    continue;
                }

                if (objects.Contains(resultObject.TileData.ItemId))
                {
                    CreateDismantleTaskObject(resultObject);
                }
            }
        }

        private void RemoveObject(ObjectData objectData)
        {
            TileItemLayout occupy = objectData.RotatedLayout;
            IntVector2 minPos = objectData.MinPos;

            TileItemStaticData buildItemData = null;
            // A worker task is registered on tiles under its BuildItem's layer rather than its
            // own, so that layer is needed to remove it.
            if (objectData.TileData.WorkerTask)
            {
                string buildItem = objectData.TileData.GetProperty("BuildItem");
                Assertion.AssertNotEmpty(buildItem);
                buildItemData = TileUtils.ResolveStaticData(buildItem);
            }

            for (int x = 0; x < occupy.Width; x++)
            {
                for (int y = 0; y < occupy.Height; y++)
                {
                    int flagValue = occupy.GetFlagValue(x, y);

                    if(!TileItemLayout.ContainsOccupyItem(flagValue))
                    {
                        continue;
                    }

                    Tile tile = grid.GetTile(minPos.x + x, minPos.y + y);

                    // Tasks and regular items live in separate slots on a tile, so each kind is
                    // removed through its own call and the other slot is left as it was.
                    if (objectData.IsTask)
                    {
                        if(objectData.TileData.WorkerTask)
                        {
                            tile.RemoveTask(buildItemData.TileLayer, objectData.TileData.Id);
                        }
                        else
                        {
                            tile.RemoveTask(objectData.Layer, objectData.TileData.Id);
                        }
                    }
                    else
                    {
                        tile.Remove(objectData.Layer, objectData.TileData.Id);
                    }
                }
            }

            // The shared view goes back to the pool once for the whole object, not once per cell.
            objectData.View.Recycle();

            TileUtils.ResolveFirstOccupyTile(minPos, removeFirstOccupyPos, occupy);
            objectsMap.Remove(objectData.ObjectId);

            // The container is found through the same first occupied tile that AddObject used to
            // register the object.
            ObjectDataContainer substance = objectsVec2Map.Get(removeFirstOccupyPos);

            if (objectData.IsTask)
            {
                if(objectData.TileData.WorkerTask)
                {
                    substance.RemoveTask(objectData.BuildItemData.TileLayer);
                }
                else
                {
                    substance.RemoveTask(objectData.Layer);
                }
            }
            else
            {
                substance.Remove(objectData.Layer);
            }

            // Inactive objects fail ResolveNearestObject's filter, even while a caller still holds
            // a reference to them.
            objectData.Active = false;
            objectsTree.Delete(objectData.Rectangle, objectData);

            Common.Signal.Signal signal = GameSignals.OBJECT_REMOVED;
            signal.ClearParameters();
            signal.AddParameter("ObjectData", objectData);
            signal.Dispatch();
            // The cascade runs after OBJECT_REMOVED, so listeners see the structure's removal
            // before that of the objects mounted on it.
            CheckObjectRemoval(objectData);
        }

        private void CheckObjectRemoval(ObjectData removedObject)
        {
            // Only structures carry mounted objects. The item and task on "MountedObjects" at the
            // structure's MinPos tile are both removed, each through a recursive RemoveObject.
            if(removedObject.Layer != "Structures")
            {
                return;
            }

            Tile removedTile = grid.GetTile(removedObject.MinPos);

            TileItem mountedObject = removedTile.GetItem("MountedObjects");
            if(mountedObject != null)
            {
                RemoveObject(mountedObject.ObjectData);
            }

            TileItem mountedTask = removedTile.GetTaskItem("MountedObjects");
            if(mountedTask != null)
            {
                RemoveObject(mountedTask.ObjectData);
            }
        }

        private void CreateDismantleTaskObject(ISignalParameters parameters)
        {
            TileItem item = parameters.GetParameter("TileItem") as TileItem;
            CreateDismantleTaskObject(item);
        }

        private void CreateDismantleTaskObject(TileItem item)
        {
            // Rebuilds the item's rotated layout to find its anchor tile, then takes the stored
            // ObjectData from that tile's container by the item's layer.
            ObjectOrientation.ResolveRotatedLayout(item.Orientation, item.Data, rotatedLayout);
            TileUtils.ResolveFirstOccupyTile(item.MinPosition, createDismantleFirstOccupyPos, rotatedLayout);

            ObjectDataContainer container = objectsVec2Map.Get(createDismantleFirstOccupyPos);
            ObjectData objectData = container.Get(item.Layer);
            Assertion.AssertNotNull(objectData);

            CreateDismantleTaskObject(objectData);
        }

        private void CreateDismantleTaskObject(ObjectData objectData)
        {
            // Marking an object twice does nothing, because an existing Dismantle task on its
            // layer at the anchor tile is detected here.
            if (HasExistingDismantleTask(objectData))
            {
                return;
            }

            // The marker copies the target's static data, position, orientation and layer under a
            // new id. Its TaskType "Dismantle" is what HasExistingDismantleTask later checks for.
            ObjectData newObjectData = new ObjectData(idGenerator.Generate(), objectData.TileData, objectData.MinPos, objectData.Orientation, objectData.Layer);
            newObjectData.Parameters = new ObjectDataParameters();
            newObjectData.Parameters.Add("TaskType", "Dismantle");

            Assertion.Assert(newObjectData.IsDismantleMarker());

            newObjectData.OverrideViewName = "DismantleTileItemView";
            // A worker task on the target's MinPos tile is cleared before the marker is added.
            CheckRemoveWorkerTasks(newObjectData, objectData.MinPos);

            AddObject(newObjectData);
        }

        private bool HasExistingDismantleTask(ObjectData objectData)
        {
            IntVector2 minPosition = objectData.MinPos;
            TileItemLayout rotatedLayout = objectData.RotatedLayout;
            TileUtils.ResolveFirstOccupyTile(minPosition, hasExistingDismantleFirstOccupyPos, rotatedLayout);

            Tile tile = grid.GetTile(hasExistingDismantleFirstOccupyPos);
            TileItem taskItem = tile.GetTaskItem(objectData.Layer);
            if (taskItem == null)
            {
                return false;
            }

            // A task on the layer with any other TaskType does not count as an existing dismantle
            // task.
            return taskItem.ObjectData.GetParameter("TaskType") == "Dismantle";
        }

        public static void AddObject(string itemId, IntVector2 minTilePos, ObjectOrientation orientation)
        {
            Common.Signal.Signal signal = GameSignals.ADD_OBJECT;
            signal.ClearParameters();

            // The static data is resolved from the item id here, so the ADD_OBJECT handler
            // receives a ready TileItemStaticData.
            TileItemStaticData tileData = TileUtils.ResolveStaticData(itemId);
            signal.AddParameter("TileItemStaticData", tileData);
            signal.AddParameter("MinTilePosition", minTilePos);
            signal.AddParameter("Orientation", orientation);
            signal.Dispatch();
        }

        public override void Serialize(System.Xml.XmlWriter writer)
        {
            // One record per entry in objectsMap, so tasks and markers are saved along with
            // regular objects.
            foreach(var entry in objectsMap)
            {
                objectWriter.Write(writer, entry.Value);
            }
        }

        public override void Deserialize(SimpleXmlNode node)
        {
            for(int i = 0; i < node.Children.Count; i++)
            {
                SimpleXmlNode childNode = node.Children[i];
                // Only children whose tag equals the ObjectData type name are loaded, and other
                // children are ignored.
                if(childNode.TagName.Equals(typeof(ObjectData).Name))
                {
                    LoadObject(childNode);
                }
            }
        }

        private void LoadObject(SimpleXmlNode node)
        {
            ObjectData newData = new ObjectData();
            objectLoader.Load(node, newData);
            // The loaded id is recorded with idGenerator, which also issues the ids for objects
            // created later.
            idGenerator.SaveGenerated(newData.ObjectId);

            newData.TileData = TileUtils.ResolveStaticData(newData.TileDataId);
            Assertion.AssertNotNull(newData.TileData);

            // A missing layer, or one that differs from the static data's current TileLayer, is
            // replaced with the static data's layer before the object is added.
            if(string.IsNullOrEmpty(newData.Layer) || newData.Layer != newData.TileData.TileLayer)
            {
                newData.Layer = newData.TileData.TileLayer;
            }
            AddObject(newData);
        }
    }
}
