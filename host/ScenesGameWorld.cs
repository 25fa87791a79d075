/*
 * Builds the game scene's objects in stages: data pools and loaders, then the camera, tile grid,
 * ground and clock, then the task, object, character, school and money managers, then pointer
 * input and hotkeys. Each piece is a root or child game object that gets a component named by a
 * type string, plus name–value pairs passed to Add. A component returned by one call is often
 * passed into a later call, so the order inside each method follows those dependencies. BuildData
 * must run before BuildManagers, which reads the subjectPool that BuildData stores. The world's
 * layout is derived from MAP_SIZE, with the camera and grid centred at half of it.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using Common.Signal;
using TGS;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The game scene's data loaders, world and managers, named as the code finds them (PersistenceManager
    /// looks the persisting managers up by object name).
    /// </summary>
    internal sealed partial class GameScene
    {
        /// <summary>
        /// Columns and rows of the map; a tile is one world unit, the map's corner at the origin.
        /// </summary>
        public const int MAP_SIZE = 64;

        /// <summary>
        /// Set in BuildData and passed to both the texture pool and the packed texture manager as
        /// their path mapping.
        /// </summary>
        private Component tileSpriteMapping;
        /// <summary>
        /// Assigned in BuildManagers; the first three of these are handed to SchoolManager there.
        /// </summary>
        private Component classroomManager;
        private Component studentManager;
        private Component teachersManager;
        private Component cleanlinessEvaluator;
        private Component cashflowManager;
        /// <summary>
        /// The Camera component on the WorldCamera root, whose name the selectors also pass as
        /// referenceCameraName.
        /// </summary>
        private Camera worldCamera;

        /// <summary>
        /// The data pools and the loaders of StreamingAssets/BaseGame/Data, which others ask in Awake.
        /// </summary>
        private void BuildData()
        {
            // Later calls take components returned here (tileSpriteMapping, items, curriculum), so
            // each provider is added before the calls that use it.
            GameObject data = Root("Data");
            tileSpriteMapping = Add(data, "TileSpriteMapping", "streamingRoot", STREAMING_ROOT);
            Add(data, "StreamingTexturePool", "pathMapping", tileSpriteMapping);
            // One material is shared by both MaterialPool components; only their queryId tells the
            // two pools apart.
            Material source = new Material(Shader.Find("Sprites/Default"));
            Add(data, "MaterialPool", "sourceMaterial", source, "queryId", "RequestMaterial");
            Add(data, "MaterialPool", "sourceMaterial", source, "queryId", "RequestCharacterMaterial");
            Add(data, "TiledTexturePool", "tiledTextureFiles", TiledTextures());
            Add(data, "TileObjectPool", "pool", pool);
            Add(data, "PackedTextureManager", "pathMap", tileSpriteMapping);
            // The returned pool becomes the dataPool of the task mapping on the next line.
            Component items = Add(data, "TileItemStaticDataPool", "dataList", Catalog.TileItems());
            Add(data, "TileItemTaskMapping", "dataPool", items, "streamingRoot", STREAMING_ROOT);
            Add(data, "ZoneStaticDataPool", "dataList", Catalog.Zones());
            Add(data, "SealIconsPool", "dataList", Catalog.SealIcons());
            Add(data, "SicknessDataSet", "dataList", Catalog.Sicknesses());
            Add(data, "BuildSelectorMapping", "streamingRoot", STREAMING_ROOT);
            // The curriculum is added first because the subject pool takes it as its curriculum.
            Component curriculum = Add(data, "CurriculumManager", "streamingRoot", STREAMING_ROOT);
            subjectPool = Add(data, "SubjectDataPool", "curriculum", curriculum);
            Add(data, "SpecialCharacters", "streamingRoot", STREAMING_ROOT);
            // The sprite-set XML is built by SpriteSets and wrapped in a one-element TextAsset
            // array.
            Add(data, "CharacterSpritesManager", "spriteSetFiles", new object[] { new TextAsset(SpriteSets()) });
            schoolNames = Add(data, "SchoolNamesManager", "namesXml", new TextAsset(SCHOOL_NAMES));
            // NamesPool gets a root of its own rather than a place under Data.
            Add(Root("NamesPool"), "NamesPool", "streamingRoot", STREAMING_ROOT);
        }

        /// <summary>
        /// Read by the ClassroomManager setup in BuildManagers, so it stays null if that method
        /// runs before BuildData.
        /// </summary>
        private Component subjectPool;
        private Component schoolNames;

        private const string SCHOOL_NAMES = "<SchoolNames><Entry name=\"Maple Grove High\"/><Entry name=\"Riverside Academy\"/>"
            + "<Entry name=\"Hillcrest High\"/><Entry name=\"Lakeview Academy\"/><Entry name=\"Oak Ridge High\"/></SchoolNames>";

        /// <summary>
        /// The character sheets cut into cells (the sprite sets' sources).
        /// </summary>
        private static TextAsset[] TiledTextures()
        {
            // Each id makes one sheet whose textureId appends "Sheet"; for example, "Bodies"
            // becomes "BodiesSheet".
            string[] ids = { "Bodies", "FaceHair", "SpecialBodies" };
            TextAsset[] assets = new TextAsset[ids.Length];
            for (int i = 0; i < ids.Length; i++)
            {
                // Every sheet defines the same four cells in row 0 (Down at x 0, Up at 1, Right at
                // 2, BlinkDown at 3). These are the names that the sprite sets' down, up, right
                // and blinkDown attributes refer to.
                assets[i] = new TextAsset("<TiledTexture id=\"" + ids[i] + "\" textureId=\"" + ids[i] + "Sheet\" length=\"64\">"
                    + "<Entry name=\"Down\" x=\"0\" y=\"0\"/><Entry name=\"Up\" x=\"1\" y=\"0\"/><Entry name=\"Right\" x=\"2\" y=\"0\"/>"
                    + "<Entry name=\"BlinkDown\" x=\"3\" y=\"0\"/></TiledTexture>");
            }
            return assets;
        }

        /// <summary>
        /// The characters' sprite sets: a head, face and body for every character type and gender, from the
        /// cells of the character sheets.
        /// </summary>
        private static string SpriteSets()
        {
            System.Text.StringBuilder xml = new System.Text.StringBuilder("<CharacterSpriteSets>");
            // 10 types × 3 parts × 3 genders gives 90 SpriteSet entries.
            string[] types = { "Student", "Teacher", "Worker", "Construction", "AntiWorker", "Janitor", "Nurse", "Cook", "Principal", "Generic" };
            string[] parts = { "Head", "Face", "Body" };
            foreach (string type in types)
            {
                foreach (string part in parts)
                {
                    foreach (string gender in new[] { "Male", "Female", "None" })
                    {
                        // The id concatenates type, part and gender, so "Student", "Head" and
                        // "Male" give "StudentHeadMale". Body parts take their cells from the
                        // Bodies sheet, while heads and faces take theirs from FaceHair.
                        xml.AppendFormat("<SpriteSet id=\"{0}{1}{2}\" part=\"{1}\" type=\"{0}\" gender=\"{2}\" source=\"{3}\" down=\"Down\" "
                            + "up=\"Up\" right=\"Right\" blinkDown=\"BlinkDown\"/>", type, part, gender, part == "Body" ? "Bodies" : "FaceHair");
                    }
                }
            }
            return xml.Append("</CharacterSpriteSets>").ToString();
        }

        /// <summary>
        /// The camera, the tile grid and the ground, then the clock.
        /// </summary>
        private void BuildWorld()
        {
            GameObject camera = Root("WorldCamera");
            // With MAP_SIZE 64 the camera sits at (32, 32, -10), over the map's centre and behind
            // the z = 0 plane.
            camera.transform.position = new Vector3(MAP_SIZE / 2f, MAP_SIZE / 2f, -10f);
            worldCamera = camera.AddComponent<Camera>();
            camera.AddComponent<ProCamera2D>();
            camera.AddComponent<ProCamera2DPanAndZoom>();
            Add(camera, "WorldCamera");
            // The WASD camera control gets its own InputProcessor, added on the same camera
            // object.
            Add(camera, "CameraWASD", "inputProcessor", Add<InputProcessor>(camera));

            GameObject grid = Root("TileGrid");
            // Centred at (32, 32) and scaled to 64 × 64, the grid spans 0 to 64 on both axes,
            // which keeps the map's corner at the origin.
            grid.transform.position = new Vector3(MAP_SIZE / 2f, MAP_SIZE / 2f, 0f);
            grid.transform.localScale = new Vector3(MAP_SIZE, MAP_SIZE, 1f);
            // Setting 64 rows and 64 columns over the 64-unit grid gives one cell per world unit.
            TerrainGridSystem tgs = Add<TerrainGridSystem>(grid, "_cellRowCount", MAP_SIZE, "_cellColumnCount", MAP_SIZE);
            Add(grid, "TerrainGridSystemHandler", "grid", tgs);
            Component tileGrid = Add(grid, "Game.TileGrid");
            // The handler takes the Game.TileGrid component added on the line above, along with a
            // fresh SignalIntegrityHandler.
            Add(grid, "TileGridHandler", "signalIntegrity", Add<SignalIntegrityHandler>(grid), "grid", tileGrid);

            GameObject ground = Root("GroundRoot");
            Component trees = Add(ground, "TreesGenerator");
            // The ground mesh handler takes the trees generator as its propsGenerator, so the
            // generator is added first.
            Add(ground, "GridMeshHandler", "pool", pool, "propsGenerator", trees);

            Add(Root("DayTimerRoot"), "DayTimer");
            GameObject spawn = Root("CharacterSpawnPoint");
            // The spawn point is at x 32, y 0.5, the middle of row 0 at the map's bottom edge.
            spawn.transform.position = new Vector3(MAP_SIZE / 2f, 0.5f, 0f);
            Add(spawn, "CharacterSpawnPoint");
        }

        /// <summary>
        /// The managers of objects, zones, characters, school and money, each on the object named as
        /// PersistenceManager finds it, then the persistence itself.
        /// </summary>
        private void BuildManagers()
        {
            Component workerTasks = Add(Root("WorkerTasksManager"), "WorkerTasksManager");
            // Three objects carry the same TaskManager type and differ only by root name. Each
            // returned component is wired to its own managers: cook tasks to food and kitchen
            // objects, janitor tasks to litter and trash, nurse tasks to nurses.
            Component cookTasks = Add(Root("CookTasksManager"), "TaskManager");
            Component janitorTasks = Add(Root("JanitorTasksManager"), "TaskManager");
            Component nurseTasks = Add(Root("NurseTasksManager"), "TaskManager");

            // Before the managers whose objects ask for their slots when added (FoodCounter).
            Add(Root("CharacterSlotManager"), "CharacterSlotManager");
            Component dirt = Add(Root("DirtManager"), "DirtManager");
            // The subjectPool comes from BuildData. The zone and slot-object names are passed as
            // one-element arrays.
            classroomManager = Add(Root("ClassroomManager"), "ClassroomManager", "zoneTypes", new object[] { "ClassZone" },
                "subjectPool", subjectPool, "studentSlotObjects", new object[] { "StudentChair" });
            Add(Root("FoodManager"), "FoodManager", "taskManager", cookTasks);
            Mapper("RefrigeratorManager", "RefrigeratorManager", "Refrigerator", cookTasks);
            // Passing null makes Mapper skip Set, so the canteen table manager gets no task
            // manager.
            Mapper("CanteenTableManager", "TableManager", "CanteenTable", null);
            Mapper("KitchenSinkManager", "KitchenSinkManager", "KitchenSink", cookTasks);
            Mapper("PlateCounterManager", "PlateCounterManager", "PlateCounter", cookTasks);
            Mapper("LitterManager", "LitterManager", "Litter", janitorTasks);
            Mapper("TrashCanManager", "TrashCanManager", "TrashCanSmall", janitorTasks);
            Mapper("TrashDumpsterManager", "TrashDumpsterManager", "TrashDumpster", janitorTasks);
            Add(Root("ObjectsRoot"), "ObjectsManager", "pool", pool);
            Add(Root("ZoneRoot"), "ZoneManager", "pool", pool);
            Add(Root("ObjectCountManager"), "ObjectCountManager");
            Add(Root("GlobalReservationManager"), "GlobalReservationManager");
            Add(Root("TileConnectionLabelingManager"), "TileConnectionLabelingManager", "pool", pool);
            GameObject rooms = Root("RoomLabelingManager");
            Add(rooms, "TileConnectionLabelingManager", "pool", pool);
            Add(rooms, "RoomLabelingManager");
            Add(Root("StructuresShadowManager"), "StructuresShadowManager", "pool", pool, "objectsWithShadows", new object[] { "Wall" });

            Add(Root("HandsManager"), "HandsManager", "pool", pool);
            studentManager = Add(Root("StudentManager"), "StudentManager", "pool", pool);
            Add(Root("StudentCountManager"), "StudentCountManager");
            Add(Root("GraduatesManager"), "GraduatesManager");
            teachersManager = Add(Root("TeachersManager"), "TeachersManager", "pool", pool);
            Add(Root("WorkersRoot"), "WorkersManager", "tasksManager", workerTasks, "pool", pool);
            Add(Root("CooksManager"), "CooksManager", "tasksManager", cookTasks, "pool", pool);
            // Added before the janitors manager, which takes it as its routeManager.
            Component routes = Add(Root("RouteAssignmentManager"), "RouteAssignmentManager");
            Add(Root("JanitorsManager"), "JanitorsManager", "tasksManager", janitorTasks, "dirtManager", dirt, "pool", pool,
                "routeManager", routes);
            Add(Root("NursesManager"), "NursesManager", "tasksManager", nurseTasks, "pool", pool);
            Add(Root("PrincipalManager"), "PrincipalManager", "pool", pool);
            Add(Root("OfficeManager"), "OfficeManager");
            // The clinic and kitchen zone managers share one pattern: a zone type, the signal
            // names for hiring and removing staff, and a parameter name for the staff member.
            Add(Root("ClinicZoneManager"), "ClinicZoneManager", "zoneType", "ClinicZone", "addStaffSignalName", "NurseHired",
                "removeStaffSignalName", "NurseRemoved", "staffInstanceParameterName", "Nurse");
            Add(Root("KitchenZoneManager"), "KitchenZoneManager", "zoneType", "KitchenZone", "addStaffSignalName", "CookHired",
                "removeStaffSignalName", "CookRemoved", "staffInstanceParameterName", "Cook");
            // The unique teachers pool is built inline with an empty characters array and passed
            // as uniquePool.
            Add(Root("TeachersPool"), "TeachersPool", "uniquePool", Add(Root("UniqueTeachersPool"), "UniqueTeachersPool",
                "characters", new object[0]));
            // SchoolManager needs the three fields assigned earlier in this method, so it comes
            // after them.
            Add(Root("SchoolRoot"), "SchoolManager", "classroomManager", classroomManager, "studentManager", studentManager,
                "teachersManager", teachersManager);
            cleanlinessEvaluator = Add(Root("CleanlinessEvaluator"), "CleanlinessEvaluator");
            cashflowManager = Add(Root("CashflowManager"), "CashflowManager");
            Add(Root("RoutesRoot"), "RouteManager", "viewPool", pool);
            // 64 / 2 − 4 puts the food truck's stop at x 28; the trash truck stops at x 43.
            Truck("FoodDelivery", "FoodDelivery", MAP_SIZE / 2f - 4f);
            Truck("TrashPickup", "TrashPickup", 43f);
        }

        /// <summary>
        /// A truck driving in from the map's edge to its stop by the road and out again; the stop is the tile at
        /// column stopX of the first row, at the end of the default map's delivery zone or garbage zone.
        /// </summary>
        private void Truck(string name, string type, float stopX)
        {
            // A truck named "FoodDelivery" gets a sibling root "FoodDeliveryRoad" that holds the
            // Start, Leave and Stop markers.
            GameObject truck = Root(name);
            GameObject road = Root(name + "Road");
            GameObject start = Child(road, "Start");
            // At x −2 the start is two units left of the map; at y 0.5 all three markers share row
            // 0's centre line.
            start.transform.position = new Vector3(-2f, 0.5f, 0f);
            GameObject leave = Child(road, "Leave");
            // With MAP_SIZE 64 the exit is at x 66, two units past the right edge.
            leave.transform.position = new Vector3(MAP_SIZE + 2f, 0.5f, 0f);
            GameObject target = Child(road, "Stop");
            target.transform.position = new Vector3(stopX, 0.5f, 0f);
            Add(truck, type, "startingPosition", start.transform, "leavePosition", leave.transform, "deliveryTarget", target.transform);
        }

        /// <summary>
        /// A manager keeping one game object per placed object of the name.
        /// </summary>
        private void Mapper(string name, string type, string objectName, Component taskManager)
        {
            // The taskManager is set only when one is given, so a null argument leaves the field
            // as the component has it.
            Component mapper = Add(Root(name), type, "objectName", objectName);
            if (taskManager != null)
            {
                Set(mapper, "taskManager", taskManager);
            }
        }

        /// <summary>
        /// The pointer in the world (the input-mode switcher and its selectors) and the hotkeys.
        /// </summary>
        private void BuildInput()
        {
            GameObject input = Root("Input");
            GameObject tile = Child(input, "TileSelector");
            // The TileSelector gets a SignalIntegrityHandler and a SpriteRenderer on a View child,
            // both created inline.
            Component tileSelector = Add(tile, "TileSelector", "signalIntegrity", Add<SignalIntegrityHandler>(tile),
                "referenceCameraName", "WorldCamera", "view", Child(tile, "View").AddComponent<SpriteRenderer>());
            Component zoneSelector = Add(Child(input, "ZoneSelector"), "ZoneSelector", "pool", pool, "referenceCameraName", "WorldCamera");
            GameObject objectTiles = Child(input, "ObjectTilesSelector");
            GameObject objectView = Child(objectTiles, "View");
            Component objectSelector = Add(objectTiles, "ObjectTilesSelector", "pool", pool, "rootView", objectView,
                "spriteView", objectView.AddComponent<SpriteRenderer>());
            GameObject routePosition = Child(input, "RoutePosition");
            routePosition.AddComponent<SwarmItem>();
            // SwarmItem is added first. The sprite renderer is reused if one is already on the
            // object; otherwise a new one is added, so the view and the streamed sprite share one
            // renderer.
            Component routePositionView = Add(routePosition, "RoutePositionView", "streamedSprite", Add(routePosition, "StreamedSprite", "spriteId", "RoutePosition"),
                "spriteRenderer", routePosition.GetComponent<SpriteRenderer>() ?? routePosition.AddComponent<SpriteRenderer>(),
                "numberLabel", Child(routePosition, "Number").AddComponent<TMPro.TextMeshProUGUI>());
            Component routeLine = Add(Child(input, "RouteLine"), "RouteLineView");
            // Added after every selector and view exists, since it takes them all, including a
            // one-element routeLineViews array.
            Add(input, "InputModeSwitcher", "tileSelector", tileSelector, "zoneSelector", zoneSelector, "objectTilesSelector", objectSelector,
                "pointerInfo", pointerInfo, "routePositionView", routePositionView, "routeLineViews", new object[] { routeLine },
                "referenceCameraName", "WorldCamera");

            // Each hotkey handler runs on its own input processor.
            GameObject hotkeys = Root("Hotkeys");
            GameObject timer = Child(hotkeys, "Timer");
            Add(timer, "TimerHotkeyManager", "inputProcessor", Add<InputProcessor>(timer));
            GameObject hudKeys = Child(hotkeys, "Hud");
            // Expects panelGroups to hold "Build", "Objects" and "Layout" entries when this runs.
            Add(hudKeys, "MainHudHotkeyManager", "inputProcessor", Add<InputProcessor>(hudKeys), "buildToggleGroup", panelGroups["Build"],
                "objectToggleGroup", panelGroups["Objects"], "layoutToggleGroup", panelGroups["Layout"]);
            Add(Child(hotkeys, "Settings"), "SettingsOpenerByKey");

            // PersistenceManager finds the persisting managers by object name, so renaming one of
            // their roots in BuildManagers breaks that lookup.
            Add(Root("PersistenceManager"), "PersistenceManager");
        }
    }
}
