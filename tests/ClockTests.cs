/*
 * Builds DayTimer, SchoolManager and a small zone scene out of plain GameObjects, drives them with
 * EngineStandIn frames and GameSignals dispatches, and checks the signals they send through one
 * shared list. Record subscribes a listener that turns each dispatch into a short string in sent,
 * and remembers the pair so Dispose can unsubscribe it. Dispose also removes the resolvers the
 * tests register and puts the world timeline's scale back to 1. The constructor creates the
 * timeline, answers HasSchoolYearStarted from the yearStarted field and starts the timer before
 * each test.
 */
using System;
using System.Collections.Generic;
using Common;
using Common.Query;
using Common.Signal;
using Common.Time;
using Game;
using TGS;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The clock (DayTimer on "DayTimerRoot") and the school year it counts, with frames stepped
    /// through the engine stand-in; one real second is one game minute here. Also the pointer
    /// modes: a zone dragged through InputModeSwitcher and ZoneCreationProcess into ZoneManager.
    /// </summary>
    [Collection("EngineStandIn")]
    public class ClockTests : IDisposable
    {
        /// <summary>
        /// Every recorded dispatch in order; tests compare it with exact sequences, so any extra
        /// signal fails them.
        /// </summary>
        private readonly List<string> sent = new List<string>();
        /// <summary>
        /// Signal and listener pairs added by Record, kept so Dispose removes exactly these
        /// listeners from the static signals.
        /// </summary>
        private readonly List<KeyValuePair<Signal, Signal.SignalListener>> listeners = new List<KeyValuePair<Signal, Signal.SignalListener>>();
        /// <summary>
        /// Answer of the HasSchoolYearStarted resolver registered in the constructor; the
        /// school-year test sets it to let days count.
        /// </summary>
        private bool yearStarted;
        /// <summary>
        /// Created in the constructor; the year test sets its Day directly.
        /// </summary>
        private readonly DayTimer timer;

        public ClockTests()
        {
            EngineStandIn.Reset();
            // The timeline must exist before the timer starts; the hour test reads its TimeScale,
            // 0 while paused and 2 at forward speed.
            TimeReferencePool.GetInstance().Add("WorldTimeline");
            // The resolver reads the field on every query, so changing yearStarted later takes
            // effect without registering again.
            QuerySystem.RegisterResolver("HasSchoolYearStarted", request => yearStarted);

            // The text carries the Hour parameter, for example "Hour 7" after the first game hour
            // following PLAY.
            Record(GameSignals.HOUR_CHANGED, parameters => "Hour " + parameters.GetParameter("Hour"));
            foreach (Signal signal in new[] { GameSignals.DAY_CHANGED, GameSignals.PROCESS_EXAMS, GameSignals.OPEN_EXAM_ANIMATION_SCREEN,
                GameSignals.MOVE_STUDENTS_TO_NEXT_YEAR, GameSignals.PREPARE_NEW_STUDENTS })
            {
                // The lambda captures the foreach variable, which C# gives a fresh copy per
                // iteration, so each listener writes its own signal's Name.
                Record(signal, parameters => signal.Name);
            }

            GameObject root = new GameObject("DayTimerRoot");
            // Inactive while the timer is added, so secondsPerGameMinute is already set when its
            // Awake runs on activation.
            root.SetActive(false);
            timer = root.AddComponent<DayTimer>();
            // One second per game minute: with 1-second frames at scale 1, 60 frames make one game
            // hour.
            EngineStandIn.SetField(timer, "secondsPerGameMinute", 1f);
            root.SetActive(true);
            EngineStandIn.Frame(1f); // Start
        }

        public void Dispose()
        {
            // Listeners are removed from the static signals before the reset, so none still writes
            // into this test's list during a later test.
            foreach (var entry in listeners)
            {
                entry.Key.RemoveListener(entry.Value);
            }
            EngineStandIn.Reset();
            QuerySystem.RemoveResolver("HasSchoolYearStarted");
            // Registered only by BuildZoneScene; removed here so the zone test's answers do not
            // outlive it.
            QuerySystem.RemoveResolver("GetTileItemStaticData");
            QuerySystem.RemoveResolver("GetZoneStaticData");
            // The hour test leaves the timeline at 2 after forward speed; it is reset so the next
            // test starts at normal speed.
            TimeReferencePool.GetInstance().Get("WorldTimeline").TimeScale = 1f;
        }

        /// <summary>
        /// Wraps text in a listener that appends to sent, subscribes it and records the pair for
        /// Dispose.
        /// </summary>
        private void Record(Signal signal, Func<ISignalParameters, string> text)
        {
            Signal.SignalListener listener = parameters => sent.Add(text(parameters));
            signal.AddListener(listener);
            listeners.Add(new KeyValuePair<Signal, Signal.SignalListener>(signal, listener));
        }

        /// <summary>
        /// Asked through QuerySystem on every read rather than cached.
        /// </summary>
        private static bool Paused => QuerySystem.Query<bool>("IsPaused");

        [Fact]
        public void AnHourOfGameTimeSendsHourChangedAndTheNextDaySendsDayChanged()
        {
            // Paused until PLAY: the world timeline stands still.
            EngineStandIn.RunFrames(120, 1f);
            // 120 one-second frames would be two game hours if time ran; no hour signal shows the
            // timeline held at scale 0.
            Assert.Empty(sent);
            Assert.True(Paused);
            Assert.Equal(0f, TimeReferencePool.GetInstance().Get("WorldTimeline").TimeScale);

            GameSignals.PLAY.Dispatch();
            // 59 frames give 59 game minutes, one short of the hour, so nothing is sent yet.
            EngineStandIn.RunFrames(59, 1f);
            Assert.Empty(sent);
            // The 60th frame completes 60 game minutes, and the first hour after PLAY is sent as
            // 7.
            EngineStandIn.Frame(1f);
            Assert.Equal(new[] { "Hour 7" }, sent);
            Assert.Equal(7, QuerySystem.Query<int>("GetHour"));

            // Forward speed doubles the world timeline: the next hour takes 30 frames.
            GameSignals.PLAY_FORWARD.Dispatch();
            // At scale 2 each 1-second frame is two game minutes: 30 frames × 2 = 60 minutes, one
            // hour.
            EngineStandIn.RunFrames(30, 1f);
            Assert.Equal("Hour 8", sent[sent.Count - 1]);

            // ScheduleManager's end of day: the day turns over on the next frame, at 6:00.
            sent.Clear();
            // The dispatch alone sends nothing; the turnover happens inside the timer's next
            // frame.
            GameSignals.TRANSITION_TO_NEXT_DAY.Dispatch();
            Assert.Empty(sent);
            // A tiny delta is enough, so the turnover does not wait on elapsed time.
            EngineStandIn.Frame(0.01f);
            Assert.Equal(new[] { "DayChanged", "Hour 6" }, sent);

            // Without an end-of-day transition the clock turns the day at midnight by itself.
            sent.Clear();
            // From 6:00 at forward speed, 18 hours take 18 × 30 frames and reach midnight. Hour 23
            // is sent, then DayChanged and Hour 6 as the day turns, so the last three entries are
            // checked.
            EngineStandIn.RunFrames(18 * 30, 1f);
            Assert.Equal("Hour 23", sent[sent.Count - 3]);
            Assert.Equal(new[] { "DayChanged", "Hour 6" }, sent.GetRange(sent.Count - 2, 2));

            // Two toggles return to the speed before the pause: the timeline comes back at 2, not
            // 1.
            GameSignals.TOGGLE_PAUSE.Dispatch();
            Assert.True(Paused);
            GameSignals.TOGGLE_PAUSE.Dispatch();
            Assert.Equal(2f, TimeReferencePool.GetInstance().Get("WorldTimeline").TimeScale);
        }

        [Fact]
        public void TheSchoolYearCountsItsDaysAndEndsAfterDaysPerYearWithTheExams()
        {
            // PLAY first so the timer's frames advance; the day count is read after each turnover
            // frame.
            GameSignals.PLAY.Dispatch();
            GameSignals.TRANSITION_TO_NEXT_DAY.Dispatch();
            EngineStandIn.Frame(0.01f);
            Assert.Equal(1, QuerySystem.Query<int>("GetDay")); // the year has not started

            // The resolver now answers true, so the next turnover counts the day: 1 becomes 2.
            yearStarted = true;
            GameSignals.TRANSITION_TO_NEXT_DAY.Dispatch();
            EngineStandIn.Frame(0.01f);
            Assert.Equal(2, QuerySystem.Query<int>("GetDay"));

            // DaysPerYear comes from the game variables, so the test follows the data file.
            int daysPerYear = new Common.IntGameVariable("DaysPerYear").Value;
            // With Day at one before the last, this turnover reaches DaysPerYear itself and still
            // processes no exams.
            timer.Day = daysPerYear - 1;
            GameSignals.TRANSITION_TO_NEXT_DAY.Dispatch();
            EngineStandIn.Frame(0.01f);
            Assert.DoesNotContain("ProcessExams", sent);

            sent.Clear();
            // The turnover past DaysPerYear ends the year: day and hour signals first, then
            // ProcessExams and OpenExamAnimationScreen; the game pauses and the day count restarts
            // at 1.
            GameSignals.TRANSITION_TO_NEXT_DAY.Dispatch();
            EngineStandIn.Frame(0.01f);
            Assert.Equal(new[] { "DayChanged", "Hour 6", "ProcessExams", "OpenExamAnimationScreen" }, sent);
            Assert.True(Paused);
            Assert.Equal(1, QuerySystem.Query<int>("GetDay"));

            // The year-end screen's last step moves the students up and play resumes.
            GameObject screen = new GameObject("YearEndScreen");
            // Called directly on a bare YearEndScreen object; it sends MoveStudentsToNextYear last
            // and lifts the pause.
            screen.AddComponent<YearEndScreenHandler>().TransitionToNextYear();
            Assert.Equal("MoveStudentsToNextYear", sent[sent.Count - 1]);
            Assert.False(Paused);
        }

        [Fact]
        public void TheHudStartSchoolYearSignalReachesTheSchoolOnceTheStartSchoolGrantIsCompleted()
        {
            // SchoolManager on "SchoolRoot" answers CanStartSchool and HasSchoolYearStarted; its
            // managers stay asleep, so there is no classroom ready for students.
            GameObject school = Inactive("SchoolRoot");
            GameObject managers = Inactive("Managers");
            // The three manager references are set before SchoolRoot is activated, so
            // SchoolManager's Awake finds them; the Managers object itself is never activated.
            Add<SchoolManager>(school, "classroomManager", managers.AddComponent<ClassroomManager>(),
                "studentManager", managers.AddComponent<StudentManager>(), "teachersManager", managers.AddComponent<TeachersManager>());
            school.SetActive(true);

            // The HUD button dispatches by name; the year is locked until the grant is done.
            GameSignals.GetSignal("StartSchoolYear").Dispatch();
            // Dispatched by its string name; before the grant the school sends no
            // PrepareNewStudents.
            Assert.Empty(sent);

            Signal completed = GameSignals.GRANT_COMPLETED;
            // Parameters persist on the shared signal, so old ones are cleared before the
            // GrantInstance is added.
            completed.ClearParameters();
            // Only GrantId is set; StartSchool is the grant whose completion unlocks the year.
            completed.AddParameter("GrantInstance", new GrantInstance { GrantId = "StartSchool" });
            completed.Dispatch();
            GameSignals.GetSignal("StartSchoolYear").Dispatch();
            Assert.Equal(new[] { "PrepareNewStudents" }, sent);
            // SchoolManager's intake ran: without a valid classroom the year does not start.
            Assert.False(QuerySystem.Query<bool>("HasSchoolYearStarted"));
        }

        /// <summary>
        /// Adds a component to an inactive object and sets its inspector fields (name, value
        /// pairs), so Awake runs with them when the object is activated.
        /// </summary>
        private static T Add<T>(GameObject go, params object[] fields) where T : Component
        {
            T component = go.AddComponent<T>();
            // Fields come as name, value pairs, so the loop steps by 2; an odd count would throw
            // IndexOutOfRangeException on the last name.
            for (int i = 0; i < fields.Length; i += 2)
            {
                EngineStandIn.SetField(component, (string)fields[i], fields[i + 1]);
            }
            return component;
        }

        /// <summary>
        /// Makes a named object, inactive so components can be configured before their Awake;
        /// SetParent with false keeps its local transform values.
        /// </summary>
        private static GameObject Inactive(string name, GameObject parent = null)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            if (parent != null)
            {
                go.transform.SetParent(parent.transform, false);
            }
            return go;
        }

        /// <summary>
        /// The template is self-active but inactive in the hierarchy under the inactive shelf, so
        /// its components stay asleep while the pool holds it; each template also gets a SwarmItem.
        /// </summary>
        private static GameObject Prefab(GameObject shelf, string name)
        {
            GameObject go = Inactive(name, shelf);
            go.SetActive(true); // stays inactive in the hierarchy under the shelf
            go.AddComponent<SwarmItem>();
            return go;
        }

        /// <summary>
        /// A 10 x 10 map of unit tiles under "WorldCamera", ZoneManager on "ZoneRoot" with the
        /// ClassroomManager, and the switcher with its selectors, as the game scene places them.
        /// </summary>
        private static Game.TileGrid BuildZoneScene()
        {
            // The camera at (5, 5, -10) faces the centre of the 10 x 10 grid; Drag turns tile
            // centres into screen points through it.
            GameObject cameraObject = new GameObject("WorldCamera");
            cameraObject.transform.position = new Vector3(5f, 5f, -10f);
            cameraObject.AddComponent<Camera>();

            GameObject gridObject = Inactive("TileGrid");
            gridObject.transform.position = new Vector3(5f, 5f, 0f);
            // Scale 10 over 10 rows and 10 columns gives one world unit per tile, with the grid
            // centred at (5, 5).
            gridObject.transform.localScale = new Vector3(10f, 10f, 1f);
            TerrainGridSystem tgs = Add<TerrainGridSystem>(gridObject, "_cellRowCount", 10, "_cellColumnCount", 10);
            Add<TerrainGridSystemHandler>(gridObject, "grid", tgs);
            Game.TileGrid grid = gridObject.AddComponent<Game.TileGrid>();
            // TileGridHandler gets the TileGrid and its own SignalIntegrityHandler before
            // activation.
            Add<TileGridHandler>(gridObject, "signalIntegrity", gridObject.AddComponent<SignalIntegrityHandler>(), "grid", grid);
            gridObject.SetActive(true);

            GameObject events = Inactive("EventSystem");
            // The event system is wired through EventsSystemHandler; later PointerOver calls
            // decide whether the pointer counts as over UI.
            Add<EventsSystemHandler>(events, "eventSystem", events.AddComponent<EventSystem>());
            events.SetActive(true);

            GameObject shelf = Inactive("Prefabs");
            GameObject highlighter = Prefab(shelf, "TileHighlighter");
            Add<TileHighlighter>(highlighter, "view", highlighter.AddComponent<SpriteRenderer>(),
                "characterSlotView", new GameObject("Slot").AddComponent<SpriteRenderer>());
            GameObject zoneView = Prefab(shelf, "ZoneView");
            GameObject warning = new GameObject("Warning");
            warning.transform.SetParent(zoneView.transform, false);
            SpriteRenderer warningSprite = warning.AddComponent<SpriteRenderer>();
            GameObject label = new GameObject("Label");
            label.transform.SetParent(zoneView.transform, false);
            label.AddComponent<RectTransform>();
            // ZoneView gets its warning sprite, a blink aimed at that same sprite, and the label
            // canvas and text on its Label child.
            Add<ZoneView>(zoneView, "warningSprite", warningSprite, "warningSpriteBlink", Add<AlphaBlink>(warning, "target", warningSprite),
                "zoneLabelCanvas", label.AddComponent<Canvas>(), "zoneLabelPro", label.AddComponent<TextMeshProUGUI>());
            GameObject zoneTile = Prefab(shelf, "ZoneTileView");
            Add<ZoneTileView>(zoneTile, "quad", zoneTile.AddComponent<TileQuad>());
            GameObject combinedMesh = Prefab(shelf, "ZoneCombinedMesh");
            combinedMesh.AddComponent<CombinedMesh>();
            GameObject poolObject = Inactive("Pool");
            // All four templates go to one pool, which ZoneManager and ZoneSelector below are
            // given too.
            PrefabManager pool = Add<PrefabManager>(poolObject, "prefabs", new[] { highlighter, zoneView, zoneTile, combinedMesh });
            poolObject.SetActive(true);

            GameObject classrooms = Inactive("ClassroomManager");
            // ClassZone is listed as a classroom zone type, so the dragged zone gets a Classroom.
            Add<ClassroomManager>(classrooms, "zoneTypes", new[] { "ClassZone" }, "subjectPool",
                Inactive("SubjectDataPool").AddComponent<SubjectDataPool>(), "studentSlotObjects", new[] { "StudentChair" });
            classrooms.SetActive(true);

            GameObject zoneRoot = Inactive("ZoneRoot");
            zoneRoot.AddComponent<SignalIntegrityHandler>();
            Add<ZoneManager>(zoneRoot, "pool", pool);
            zoneRoot.SetActive(true);

            GameObject input = Inactive("Input");
            GameObject tileSelectorObject = new GameObject("TileSelector");
            tileSelectorObject.transform.SetParent(input.transform, false);
            TileSelector tileSelector = Add<TileSelector>(tileSelectorObject, "signalIntegrity", tileSelectorObject.AddComponent<SignalIntegrityHandler>(),
                "referenceCameraName", "WorldCamera", "view", new GameObject("View").AddComponent<SpriteRenderer>());
            ZoneSelector zoneSelector = Add<ZoneSelector>(input, "pool", pool, "referenceCameraName", "WorldCamera");
            PointerInfoDisplay pointerInfo = Add<PointerInfoDisplay>(Inactive("PointerInfo", input), "costLabel",
                new GameObject("Cost").AddComponent<Text>(), "dimensionLabel", new GameObject("Dimension").AddComponent<Text>());
            // Modes this test does not use: their parts stay asleep.
            GameObject unused = Inactive("Unused");
            // Input is activated only after all fields are set, so the switcher's Awake sees every
            // selector and view it is given.
            Add<InputModeSwitcher>(input, "tileSelector", tileSelector, "zoneSelector", zoneSelector,
                "objectTilesSelector", unused.AddComponent<ObjectTilesSelector>(), "pointerInfo", pointerInfo,
                "routePositionView", unused.AddComponent<RoutePositionView>(), "routeLineViews", new[] { unused.AddComponent<RouteLineView>() },
                "referenceCameraName", "WorldCamera");
            input.SetActive(true);

            // The resolvers answer every request with these same records, whatever id is asked
            // for.
            TileItemStaticData classZone = new TileItemStaticData { ItemId = "ClassZone", TileLayer = "Zones" };
            QuerySystem.RegisterResolver("GetTileItemStaticData", request => classZone);
            // Minimum 2 x 2 tiles: a one-column drag is refused, while a 3 x 2 drag is accepted.
            ZoneStaticData classZoneData = new ZoneStaticData { Id = "ClassZone", Color = Color.green, MinWidth = 2, MinHeight = 2 };
            QuerySystem.RegisterResolver("GetZoneStaticData", request => classZoneData);

            // No UI object under the pointer, so clicks reach the grid.
            EngineStandIn.PointerOver(null);
            EngineStandIn.Frame(0.02f); // Start: the tiles are made and the switcher idles
            return grid;
        }

        /// <summary>
        /// A press, drag and release in four frames: move to the start tile, press, move to the end
        /// tile, release; start and end on one tile make a click.
        /// </summary>
        private static void Drag(Game.TileGrid grid, int fromX, int fromY, int toX, int toY)
        {
            Camera camera = GameObject.Find("WorldCamera").GetComponent<Camera>();
            // Tile centres are turned into screen points through the world camera before being set
            // as the mouse position.
            EngineStandIn.SetMousePosition(camera.WorldToScreenPoint(grid.GetTile(fromX, fromY).Cell.CenterWorldPosition));
            EngineStandIn.Frame(0.02f);
            EngineStandIn.SetMouseButton(0, true);
            EngineStandIn.Frame(0.02f);
            EngineStandIn.SetMousePosition(camera.WorldToScreenPoint(grid.GetTile(toX, toY).Cell.CenterWorldPosition));
            EngineStandIn.Frame(0.02f);
            EngineStandIn.SetMouseButton(0, false);
            EngineStandIn.Frame(0.02f);
        }

        [Fact]
        public void ARectangleDraggedInAClassroomZoneModeCreatesAClassroomZoneOfItsYear()
        {
            Game.TileGrid grid = BuildZoneScene();
            // CHANGE_AUTO_YEAR_LEVEL is expected just before CREATE_ZONE when the zone is made.
            Record(GameSignals.CHANGE_AUTO_YEAR_LEVEL, parameters => "YearLevel " + parameters.GetParameter("YearLevel"));
            Record(GameSignals.CREATE_ZONE, parameters => GameSignals.CREATE_ZONE.Name);

            // As the sophomore button of the classroom sub-panel sends it.
            Signal change = GameSignals.CHANGE_POINTER_BEHAVIOUR;
            change.ClearParameters();
            // The sophomore mode with the ClassZone item; the zone made below reports year level
            // 2.
            change.AddParameter("InputMode", InputModes.SOPHOMORE_ZONE);
            change.AddParameter("TileItemId", "ClassZone");
            change.Dispatch();

            // One column is narrower than the zone's minimum width: nothing is made.
            Drag(grid, 7, 1, 7, 4);
            Assert.Empty(sent);

            // Tiles (2, 3) to (4, 4) span 3 x 2, meeting the 2 x 2 minimum; the neighbour (5, 4)
            // stays without a zone.
            Drag(grid, 2, 3, 4, 4);
            Assert.Equal(new[] { "YearLevel 2", "CreateZone" }, sent);
            Zone zone = ZoneManager.GetZonesOfType(ZoneType.CLASS.Id)[0];
            // Exactly one class zone: the refused drag added none.
            Assert.Equal(1, ZoneManager.GetZonesOfType(ZoneType.CLASS.Id).Count);
            Assert.Same(zone, grid.GetTile(2, 3).Zone);
            Assert.Same(zone, grid.GetTile(4, 4).Zone);
            Assert.Null(grid.GetTile(5, 4).Zone);
            Assert.Null(grid.GetTile(7, 2).Zone);
            // The classroom is found through the query by its zone and carries year level 2.
            IQueryRequest request = QuerySystem.Start("GetClassroomWithZone");
            request.AddParameter("Zone", zone);
            Classroom classroom = QuerySystem.Complete<Classroom>(request);
            Assert.Equal(2, classroom.YearLevel);

            // Back to the idle mode, a click on the zone opens its tile context, but not through
            // a panel under the pointer.
            Record(GameSignals.OPEN_TILE_CONTEXT, parameters => "Context " + ((TileItem)parameters.GetParameter("TileItem")).Layer
                + " " + ((Tile)parameters.GetParameter("Tile")).Zone.Type);
            // Cleared first, so the TileItemId set earlier is not sent with NOTHING.
            change.ClearParameters();
            change.AddParameter("InputMode", InputModes.NOTHING);
            change.Dispatch();
            sent.Clear();
            // With a UI object under the pointer, the click on (3, 4) sends nothing.
            EngineStandIn.PointerOver(new GameObject("Panel"));
            Drag(grid, 3, 4, 3, 4);
            Assert.Empty(sent);
            EngineStandIn.PointerOver(null);
            // With no UI under the pointer, the same click opens the tile context for the Zones
            // layer of the class zone.
            Drag(grid, 3, 4, 3, 4);
            Assert.Equal(new[] { "Context Zones ClassZone" }, sent);
        }
    }
}
