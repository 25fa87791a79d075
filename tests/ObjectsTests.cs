using System;
using System.Reflection;
using System.Text;
using System.Xml;
using Common;
using Common.Math;
using Common.Query;
using Common.Signal;
using Common.Xml;
using Game;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Zones and objects on an 8 x 6 Game.TileGrid: subjects answered from Curriculum.xml, the
    /// dumpster mapped and saved by its manager and its bags given to the janitors, fridge tasks
    /// posted by ObjectTaskProcessor, rooms labeled indoor or outside, and the character slots of
    /// placed objects.
    /// </summary>
    [Collection("EngineStandIn")]
    public class ObjectsTests : IDisposable
    {
        private const int COLUMNS = 8;
        private const int ROWS = 6;

        private readonly Game.TileGrid grid;

        public ObjectsTests()
        {
            grid = TestGrid.Create(COLUMNS, ROWS);
            // Any manager querying "GetTileGrid" gets this test's grid; the resolver is removed
            // again in Dispose.
            QuerySystem.RegisterResolver("GetTileGrid", request => grid);
            EngineStandIn.Frame(0.02f); // the grid's tiles
        }

        public void Dispose()
        {
            EngineStandIn.Reset();
            QuerySystem.RemoveResolver("GetTerrainGridSystem");
            QuerySystem.RemoveResolver("GetTileGrid");
        }

        /// <summary>
        /// Fields are set while the object is inactive and it is activated only after the component
        /// is added, so the component is complete before the object goes active; every scene object
        /// also gets a SignalIntegrityHandler.
        /// </summary>
        private static Component Scene(string name, string type, params object[] fields)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            go.AddComponent<SignalIntegrityHandler>();
            Component component = SceneBuilder.Add(go, type, fields);
            go.SetActive(true);
            return component;
        }

        /// <summary>
        /// An object facing down at (x, y) whose layout has the given cell flags, row by row.
        /// </summary>
        private static ObjectData NewObject(int id, string itemId, string layer, int x, int y, int width, params int[] flags)
        {
            // Height is flags.Length / width, so width 2 with flags (body, seat) gives a 2 x 1
            // layout, and width 1 with one flag a single cell.
            TileItemStaticData data = new TileItemStaticData { ItemId = itemId, TileLayer = layer };
            data.Layout.Width = width;
            data.Layout.Height = flags.Length / width;
            data.Layout.Values.AddRange(flags);
            return new ObjectData(id, data, new IntVector2(x, y), ObjectOrientation.DOWN, layer);
        }

        /// <summary>
        /// Parameters are cleared first so values from an earlier dispatch of the same shared
        /// signal do not carry over.
        /// </summary>
        private static void Send(Common.Signal.Signal signal, ObjectData objectData)
        {
            signal.ClearParameters();
            signal.AddParameter("ObjectData", objectData);
            signal.Dispatch();
        }

        /// <summary>
        /// Calls a public method by name, for components whose type is only resolved at runtime.
        /// </summary>
        private static object Call(object target, string method, params object[] arguments)
        {
            return target.GetType().GetMethod(method).Invoke(target, arguments);
        }

        [Fact]
        public void ScheduleEntryGetsItsSubjectFromCurriculumXml()
        {
            // The SubjectDataPool is given the CurriculumManager component, which reads the
            // curriculum from the "BaseGame" streaming root.
            Component curriculum = Scene("Curriculum", "CurriculumManager", "streamingRoot", "BaseGame");
            Scene("Subjects", "SubjectDataPool", "curriculum", curriculum);

            SubjectData recess = new ScheduleEntry { SubjectId = "Recess" }.Subject;
            Assert.Equal("Recess", recess.Id);
            Assert.True(recess.FreeTime);
            Assert.False(recess.MealTime);
            Assert.True(new ScheduleEntry { SubjectId = "Lunch" }.Subject.MealTime);
            Assert.True(new ScheduleEntry { SubjectId = "PE" }.Subject.Outdoor);
            Assert.False(new ScheduleEntry { SubjectId = "Math" }.Subject.FreeTime);
            // An id not in the curriculum gives a null subject rather than a default one.
            Assert.Null(new ScheduleEntry { SubjectId = "Chess" }.Subject);
        }

        [Fact]
        public void DumpsterManagerMapsTheDumpsterAndRestoresItsContentOnLoad()
        {
            // The manager maps objects named "TrashDumpster" and gets its own TaskManager.
            AcademiaComponent manager = (AcademiaComponent)Scene("TrashDumpsterManager", "TrashDumpsterManager",
                "objectName", "TrashDumpster", "taskManager", Scene("JanitorTasks", "TaskManager"));
            ObjectData dumpster = NewObject(7, "TrashDumpster", "Objects", 2, 2, 1, TileItemLayout.IMAGE);
            Send(GameSignals.OBJECT_ADDED, dumpster);
            ObjectData can = NewObject(8, "TrashCan", "Objects", 4, 2, 1, TileItemLayout.IMAGE);
            Send(GameSignals.OBJECT_ADDED, can);
            // The trash can is announced too but gets no TrashDumpster component, since only
            // objects matching the manager's object name are mapped.
            Assert.Null(can.GetComponent<TrashDumpster>());
            TrashDumpster mapped = dumpster.GetComponent<TrashDumpster>();
            mapped.AddContent(12);

            StringBuilder saved = new StringBuilder();
            // Serialize writes inside a wrapping element so Deserialize can be handed that element
            // found by name.
            using (XmlWriter writer = XmlWriter.Create(saved))
            {
                writer.WriteStartElement("TrashDumpsterManager");
                manager.Serialize(writer);
                writer.WriteEndElement();
            }

            // Removing the object also takes the TrashDumpster component off it.
            Send(GameSignals.OBJECT_REMOVED, dumpster);
            Assert.Null(dumpster.GetComponent<TrashDumpster>());
            manager.Deserialize(new SimpleXmlReader().Read(saved.ToString()).FindFirstNodeInChildren("TrashDumpsterManager"));
            // A new ObjectData with the same id and position stands in for the dumpster after
            // loading.
            ObjectData loaded = NewObject(7, "TrashDumpster", "Objects", 2, 2, 1, TileItemLayout.IMAGE);
            Send(GameSignals.OBJECT_ADDED, loaded);

            TrashDumpster restored = loaded.GetComponent<TrashDumpster>();
            // A different component instance still holds 12, so the content came back through the
            // saved data.
            Assert.NotSame(mapped, restored);
            Assert.Equal(12, restored.Content);
            // RemoveContent stops at zero: 12 minus 10 leaves 2, and removing 10 more from 2
            // leaves 0, not -8.
            restored.RemoveContent(10);
            Assert.Equal(2, restored.Content);
            restored.RemoveContent(10);
            Assert.Equal(0, restored.Content);
        }

        [Fact]
        public void TheTrashCollectionGivesAJanitorTaskPerBagInADumpsterOnce()
        {
            TaskManager tasks = (TaskManager)Scene("JanitorTasks", "TaskManager");
            Scene("TrashDumpsterManager", "TrashDumpsterManager", "objectName", "TrashDumpster", "taskManager", tasks);
            ObjectData dumpster = NewObject(7, "TrashDumpster", "Objects", 2, 2, 1, TileItemLayout.IMAGE);
            Send(GameSignals.OBJECT_ADDED, dumpster);
            // 25 units of content; the asserts below expect 3 bag tasks from them.
            dumpster.GetComponent<TrashDumpster>().AddContent(25);

            // The collection signal is dispatched twice; the total of 3 tasks shows the second
            // dispatch adds no tasks.
            for (int collection = 0; collection < 2; collection++)
            {
                GameSignals.START_TRASH_COLLECTION.ClearParameters();
                GameSignals.START_TRASH_COLLECTION.AddParameter("Tile", grid.GetTile(0, 0));
                GameSignals.START_TRASH_COLLECTION.Dispatch();
            }

            int bags = 0;
            // The callback returns false after each task and all 3 are counted, so the traversal
            // carries on through every task.
            tasks.TraverseTasks(task =>
            {
                Assert.Same(TaskType.DISPOSE_TRASH_TO_DUMPSTER, task.TaskType);
                Assert.Same(dumpster, task.ObjectData);
                bags++;
                return false;
            });
            Assert.Equal(3, bags);
        }

        [Fact]
        public void RefrigeratorManagerPostsOneFillTaskPerEmptyFridgeAtATime()
        {
            TaskManager tasks = (TaskManager)Scene("KitchenTasks", "TaskManager");
            Scene("RefrigeratorManager", "RefrigeratorManager", "objectName", "Refrigerator", "taskManager", tasks);
            // The fridge at x = 1 stays empty and the one at x = 3 is stocked below.
            ObjectData empty = Fridge(1, 1);
            ObjectData stocked = Fridge(2, 3);
            Type fridgeType = SceneBuilder.GameType("Refrigerator");
            // Refrigerator is resolved by name, so GetComponent is made generic through reflection
            // and AddContent is called through Call.
            MethodInfo getComponent = typeof(ObjectData).GetMethod("GetComponent").MakeGenericMethod(fridgeType);
            Call(getComponent.Invoke(stocked, null), "AddContent", 5);

            // Tasks are posted during frames, so a few frames run before counting.
            EngineStandIn.RunFrames(3, 0.02f);
            // Only the empty fridge gets a fill task.
            Task task = Assert.Single(FillTasks(tasks));
            Assert.Same(empty, task.ObjectData);

            task.MarkAsDone();
            EngineStandIn.Frame(0.02f);
            // After the task is marked done one more frame posts a new task, because the fridge is
            // still empty.
            Assert.Equal(2, FillTasks(tasks).Length); // the done one and a new one: still empty
        }

        private ObjectData Fridge(int id, int x)
        {
            // Each fridge is given a MultipleModeTileItemView with empty properties and modes, on
            // an object with a SwarmItem, before it is announced.
            GameObject view = new GameObject("FridgeView");
            view.SetActive(false);
            view.AddComponent<SwarmItem>();
            SceneBuilder.Add(view, "MultipleModeTileItemView", "spriteRenderer", view.AddComponent<SpriteRenderer>(),
                "properties", new object[0], "modes", new object[0]);
            view.SetActive(true);
            ObjectData fridge = NewObject(id, "Refrigerator", "Objects", x, 1, 1, TileItemLayout.IMAGE);
            fridge.View = view.GetComponent<TileItemView>();
            Send(GameSignals.OBJECT_ADDED, fridge);
            return fridge;
        }

        private static Task[] FillTasks(TaskManager tasks)
        {
            // Collects only FILL_REFRIGERATOR tasks and returns false so the whole list is
            // traversed.
            var found = new System.Collections.Generic.List<Task>();
            tasks.TraverseTasks(task =>
            {
                if (task.TaskType == TaskType.FILL_REFRIGERATOR)
                {
                    found.Add(task);
                }
                return false;
            });
            return found.ToArray();
        }

        [Fact]
        public void RoomLabelingTellsAWalledRoomIndoorUntilAWallIsRemoved()
        {
            GameObject rooms = new GameObject("RoomLabeling");
            rooms.SetActive(false);
            rooms.AddComponent<SignalIntegrityHandler>();
            // Both labeling managers sit on one object, added while it is inactive.
            SceneBuilder.Add(rooms, "TileConnectionLabelingManager");
            SceneBuilder.Add(rooms, "RoomLabelingManager");
            rooms.SetActive(true);
            // A ring of walls around (2, 2).
            for (int x = 1; x <= 3; x++)
            {
                for (int y = 1; y <= 3; y++)
                {
                    if (x != 2 || y != 2)
                    {
                        // Walls go straight onto the tiles without OBJECT_ADDED, and the ring
                        // leaves (2, 2) open in the middle.
                        Wall(x, y);
                    }
                }
            }
            EngineStandIn.Frame(0.02f);
            // Before DESERIALIZATION_DONE the label on (2, 2) is not yet in sync.
            Assert.False(IsSync(grid.GetTile(2, 2)));

            GameSignals.DESERIALIZATION_DONE.Dispatch();
            EngineStandIn.RunFrames(5, 0.02f); // one area per frame
            Assert.True(IsSync(grid.GetTile(2, 2)));
            Assert.True(IsIndoor(grid.GetTile(2, 2)));
            // (6, 4) lies outside the ring, so it is outside.
            Assert.False(IsIndoor(grid.GetTile(6, 4)));

            // The wall is taken off the tile first and only then announced as removed, with a
            // fresh ObjectData at (2, 1) because the wall was never announced as an object.
            grid.GetTile(2, 1).Remove("Structures", "Wall");
            Send(GameSignals.OBJECT_REMOVED, NewObject(9, "Wall", "Structures", 2, 1, 1, TileItemLayout.IMAGE));
            EngineStandIn.RunFrames(5, 0.02f); // one area per frame
            Assert.True(IsSync(grid.GetTile(2, 2)));
            // With a gap in the ring the centre tile is relabeled as outside.
            Assert.False(IsIndoor(grid.GetTile(2, 2)));
        }

        private void Wall(int x, int y)
        {
            TileItemStaticData data = new TileItemStaticData { ItemId = "Wall", TileLayer = "Structures" };
            grid.GetTile(x, y).Add(new TileItem(data, ObjectOrientation.DOWN, x, y, x, y, "Structures", false));
        }

        private static bool IsSync(Tile tile)
        {
            // Asks whether the timestamp stored on the tile's label is still current.
            IQueryRequest request = QuerySystem.Start("IsRoomLabelingSync");
            request.AddParameter("Timestamp", tile.RoomLabelTimestamp);
            return QuerySystem.Complete<bool>(request);
        }

        private static bool IsIndoor(Tile tile)
        {
            // Both the label and its timestamp are sent with the query.
            IQueryRequest request = QuerySystem.Start("IsIndoor");
            request.AddParameter("RoomLabel", tile.RoomLabel);
            request.AddParameter("Timestamp", tile.RoomLabelTimestamp);
            return QuerySystem.Complete<bool>(request);
        }

        [Fact]
        public void PlacedObjectsShareTheCharacterSlotOfATileUntilRemoved()
        {
            Scene("CharacterSlots", "CharacterSlotManager");
            int seat = TileItemLayout.CHARACTER_SLOT;
            int body = TileItemLayout.IMAGE | TileItemLayout.PHYSICAL_BLOCKER;
            // The table covers (3, 2) with its body and (4, 2) with a seat; the chair puts a seat
            // on (4, 2) as well.
            ObjectData table = NewObject(1, "Table", "Objects", 3, 2, 2, body, seat);
            ObjectData chair = NewObject(2, "Chair", "Objects", 4, 2, 1, seat);
            Send(GameSignals.OBJECT_ADDED, table);
            Send(GameSignals.OBJECT_ADDED, chair);

            // Only seat cells make slots, so the table's body tile has none.
            Assert.Null(SlotAt(3, 2));
            CharacterSlot slot = SlotAt(4, 2);
            Assert.Same(table, slot.GetObject("Table"));
            Assert.Same(chair, slot.GetObject("Chair"));
            // The slot at (4, 2) is the table's only slot, so GetRandomSlot has just one to pick.
            Assert.Same(slot, table.GetRandomSlot());

            Send(GameSignals.OBJECT_REMOVED, table);
            // The slot stays while the chair still uses it and goes only when the last object on
            // it is removed.
            Assert.Same(slot, SlotAt(4, 2));
            Assert.Null(slot.GetObject("Table"));
            Send(GameSignals.OBJECT_REMOVED, chair);
            Assert.Null(SlotAt(4, 2));
        }

        private static CharacterSlot SlotAt(int x, int y)
        {
            IQueryRequest request = QuerySystem.Start("GetCharacterSlotAtTilePosition");
            request.AddParameter("TilePosition", new IntVector2(x, y));
            return QuerySystem.Complete<CharacterSlot>(request);
        }
    }
}
