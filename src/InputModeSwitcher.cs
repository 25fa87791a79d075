/*
 * Keeps exactly one InputProcess active for the pointer, chosen from the mode string carried by
 * CHANGE_POINTER_BEHAVIOUR. Three fields change together: inputMode names the mode, process is the
 * running process, and paused records whether Update paused that process because the pointer is
 * over UI. Each signal replaces all three at once. Awake subscribes to the signal, Start falls
 * back to the Nothing process if no signal came first, and Update then drives whichever process is
 * current every frame. The factory switch hands each process the serialized selectors and views it
 * needs, and the hire and demolish helpers add the prices or signal payloads those modes use.
 */
using Common;
using Common.Math;
using Common.Query;
using Common.Signal;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game
{
    /// <summary>
    /// The pointer's mode in the world. On CHANGE_POINTER_BEHAVIOUR it makes the InputProcess of
    /// the InputMode (InputModes, BuildSelectorMapping.xml), ends the previous one with Pause,
    /// closes the build sub-panels unless the new process keeps them, and starts it. Each frame it
    /// runs Process, pausing a process that asks for it while the pointer is over UI. In the idle
    /// "Nothing" mode a left click on a tile opens the tile context for the tile's top item.
    /// </summary>
    internal class InputModeSwitcher : MonoBehaviour
    {
        /// <summary>
        /// Scene references that CreateProcess passes to the processes it builds; Awake asserts
        /// that each one is assigned.
        /// </summary>
        [SerializeField] private TileSelector tileSelector;
        [SerializeField] private ZoneSelector zoneSelector;
        [SerializeField] private ObjectTilesSelector objectTilesSelector;
        [SerializeField] private PointerInfoDisplay pointerInfo;
        [SerializeField] private RoutePositionView routePositionView;
        [SerializeField] private RouteLineView[] routeLineViews;
        /// <summary>
        /// Name of the scene object whose Camera turns the mouse position into world space, used
        /// both by the object processes and by tile clicks.
        /// </summary>
        [SerializeField] private string referenceCameraName;

        private Camera referenceCamera;
        private EventSystem eventSystem;
        private string inputMode;
        private InputProcess process;
        /// <summary>
        /// True while Update has paused the current process for the UI; OnChangePointerBehaviour
        /// checks it so the outgoing process is not paused a second time.
        /// </summary>
        private bool paused;

        private void Awake()
        {
            Assertion.AssertNotNull(tileSelector);
            Assertion.AssertNotNull(zoneSelector);
            Assertion.AssertNotNull(objectTilesSelector);
            Assertion.AssertNotNull(pointerInfo);
            Assertion.AssertNotNull(routePositionView);
            Assertion.AssertNotNull(routeLineViews);
            Assertion.AssertNotEmpty(referenceCameraName);

            referenceCamera = UnityUtils.GetRequiredComponent<Camera>(referenceCameraName);
            // The listener is added in Awake, which runs before Start, so a mode signal dispatched
            // early still sets the process; OnDestroy removes it so a destroyed switcher gets no
            // further signals.
            GameSignals.CHANGE_POINTER_BEHAVIOUR.AddListener(OnChangePointerBehaviour);
        }

        private void OnDestroy()
        {
            GameSignals.CHANGE_POINTER_BEHAVIOUR.RemoveListener(OnChangePointerBehaviour);
        }

        private void Start()
        {
            eventSystem = QuerySystem.Query<EventSystem>("GetEventSystem");
            Assertion.AssertNotNull(eventSystem);

            // If a signal was handled between Awake and Start, a process is already set; the idle
            // Nothing mode starts only when none arrived.
            if (process == null)
            {
                inputMode = InputModes.NOTHING;
                process = new NothingInputProcess();
                process.Start();
            }
        }

        private void Update()
        {
            // Pause and Resume run only when this value flips, so a process gets one Pause each
            // time the pointer enters the UI and one Resume when it leaves, not one call per
            // frame.
            bool suspend = process.SuspendIfOverUi && eventSystem.IsPointerOverGameObject();
            if (suspend != paused)
            {
                paused = suspend;
                if (paused)
                {
                    process.Pause();
                }
                else
                {
                    process.Resume();
                }
            }

            // While paused, neither tile clicks nor Process run in this frame.
            if (paused)
            {
                return;
            }

            // The tile context opens in zone edit mode as well as in Nothing, and this check comes
            // before Process, so both handle the same click.
            if ((inputMode == InputModes.NOTHING || inputMode == InputModes.ZONE_EDIT) && Input.GetMouseButtonDown(0))
            {
                OpenTileContext();
            }

            process.Process();
        }

        /// <summary>
        /// Only InputMode is required; TileItemId, SourceTileItem, Requestor and Price are
        /// optional.
        /// </summary>
        private void OnChangePointerBehaviour(ISignalParameters parameters)
        {
            string mode = parameters.GetParameter("InputMode") as string;
            // An InputMode that is not a string arrives here as null, which matches no case, so
            // the Nothing process starts.
            InputProcess next = CreateProcess(mode, parameters);
            next.TileItemId = parameters.GetParameter("TileItemId") as string;
            next.SourceTileItem = parameters.GetParameter("SourceTileItem") as TileItem;
            next.Requestor = parameters.GetParameter("Requestor") as GameObject;

            // The old process is paused only if Update has not already paused it, so it sees a
            // single Pause; it is not resumed afterwards.
            if (process != null && !paused)
            {
                process.Pause();
            }

            // Both panels close before the new process starts, so anything the new process opens
            // in Start stays open.
            if (next.CloseSubPanelsBeforeStart)
            {
                GameSignals.CLOSE_CLASSROOM_SUBPANEL.Dispatch();
                GameSignals.CLOSE_TOILET_SUBPANEL.Dispatch();
            }

            inputMode = mode;
            process = next;
            // The new process starts unpaused even when the pointer is over UI; the next Update
            // pauses it if its SuspendIfOverUi asks for that.
            paused = false;
            process.Start();
        }

        private InputProcess CreateProcess(string mode, ISignalParameters parameters)
        {
            switch (mode)
            {
                case InputModes.SINGLE:
                    return new SingleInputProcess(tileSelector);
                case InputModes.OBJECTS:
                    return new ObjectInputProcess(referenceCamera, objectTilesSelector, pointerInfo, true);
                case InputModes.MOVE:
                    return new MoveInputProcess(referenceCamera, objectTilesSelector, pointerInfo);
                case InputModes.LINEAR:
                    return new LinearInputProcess(tileSelector, zoneSelector, pointerInfo);
                case InputModes.RECTANGULAR:
                    return new RectangularInputProcess(tileSelector, zoneSelector, pointerInfo);
                case InputModes.ZONES:
                    return new ZoneCreationProcess(tileSelector, zoneSelector, pointerInfo);
                // Year levels count from 1 (freshmen) to 4 (seniors).
                case InputModes.FRESHMAN_ZONE:
                    return new ClassroomZoneInputProcess(tileSelector, zoneSelector, pointerInfo, 1);
                case InputModes.SOPHOMORE_ZONE:
                    return new ClassroomZoneInputProcess(tileSelector, zoneSelector, pointerInfo, 2);
                case InputModes.JUNIOR_ZONE:
                    return new ClassroomZoneInputProcess(tileSelector, zoneSelector, pointerInfo, 3);
                case InputModes.SENIOR_ZONE:
                    return new ClassroomZoneInputProcess(tileSelector, zoneSelector, pointerInfo, 4);
                case InputModes.TOILET_ANY:
                    return new ToiletZoneInputProcess(tileSelector, zoneSelector, pointerInfo, Gender.ANY);
                case InputModes.TOILET_FEMALE:
                    return new ToiletZoneInputProcess(tileSelector, zoneSelector, pointerInfo, Gender.FEMALE);
                case InputModes.TOILET_MALE:
                    return new ToiletZoneInputProcess(tileSelector, zoneSelector, pointerInfo, Gender.MALE);
                // The sub-panels stay open while their zone modes run; the next mode that closes
                // sub-panels closes them.
                case InputModes.CLASSROOM_SUB_PANEL:
                    return new ToggleSignalInputProcess(GameSignals.OPEN_CLASSROOM_SUBPANEL, null);
                case InputModes.TOILET_SUB_PANEL:
                    return new ToggleSignalInputProcess(GameSignals.OPEN_TOILET_SUBPANEL, null);
                case InputModes.ZONE_EDIT:
                    return new ToggleSignalInputProcess(GameSignals.TOGGLE_ZONE_EDIT_MODE_ON, GameSignals.TOGGLE_ZONE_EDIT_MODE_OFF);
                case InputModes.REMOVE_ALL_DIRT:
                    return new ToggleSignalInputProcess(GameSignals.REMOVE_ALL_DIRT, null);
                case InputModes.DEMOLISH:
                    return CreateDemolishProcess(BuildSelectorMapping.BUILD);
                case InputModes.DISMANTLE:
                    return CreateDemolishProcess(BuildSelectorMapping.OBJECTS);
                case InputModes.ERASE:
                    return CreateDemolishProcess(BuildSelectorMapping.LAYOUT);
                case InputModes.HIRE_TEACHER:
                    return CreateHireProcess(GameSignals.HIRE_TEACHER, parameters, StaffType.TEACHER);
                case InputModes.HIRE_WORKER:
                    return CreateHireProcess(GameSignals.HIRE_WORKER, parameters, StaffType.WORKER);
                case InputModes.HIRE_ANTIWORKER:
                    // The anti-worker is priced with the worker's yearly salary unless a Price is
                    // sent.
                    return CreateHireProcess(GameSignals.HIRE_ANTIWORKER, parameters, StaffType.WORKER);
                case InputModes.HIRE_COOK:
                    return CreateHireProcess(GameSignals.HIRE_COOK, parameters, StaffType.COOK);
                case InputModes.HIRE_JANITOR:
                    return CreateHireProcess(GameSignals.HIRE_JANITOR, parameters, StaffType.JANITOR);
                case InputModes.HIRE_NURSE:
                    return CreateHireProcess(GameSignals.HIRE_NURSE, parameters, StaffType.NURSE);
                case InputModes.HIRE_PRINCIPAL:
                    // The principal always costs the principal's yearly salary; a Price sent with
                    // the signal is ignored.
                    return new HirePrincipalInputProcess(tileSelector, GameSignals.HIRE_PRINCIPAL, pointerInfo, StaffType.PRINCIPAL.YearlySalary);
                case InputModes.ADD_STUDENT:
                    // Adding a student is free, so its price is 0.
                    return new SignalDispatcherInputProcess(tileSelector, GameSignals.ADD_STUDENT, pointerInfo, 0);
                case InputModes.OPEN_HIRE_TEACHER:
                    return new HireStaffPanelInputProcess(GameSignals.OPEN_HIRE_TEACHER_PANEL);
                case InputModes.JANITOR_ROUTING_SUBPANEL:
                    return new ToggleRoutingInputProcess(GameSignals.OPEN_JANITOR_ROUTING_SUBPANEL, null, RouteType.JANITOR);
                case InputModes.ADD_JANITOR_ROUTE:
                    return new AddRoutePositionProcess(tileSelector, routePositionView, RouteType.JANITOR);
                case InputModes.CLOSE_JANITOR_ROUTE:
                    return new CloseRouteProcess(tileSelector, routePositionView, RouteType.JANITOR);
                case InputModes.EDIT_JANITOR_ROUTE:
                    return new EditRouteProcess(tileSelector, routePositionView, routeLineViews, RouteType.JANITOR);
                case InputModes.DELETE_JANITOR_ROUTE:
                    return new DeleteRouteProcess(tileSelector, RouteType.JANITOR);
                // Unknown modes and a null mode fall back to the idle process.
                default:
                    return new NothingInputProcess();
            }
        }

        /// <summary>
        /// Hiring checks funds against the sent price (a teacher's own salary), else the staff
        /// type's yearly salary, which the hire handlers charge.
        /// </summary>
        private InputProcess CreateHireProcess(Signal hireSignal, ISignalParameters parameters, StaffType staffType)
        {
            // Price must arrive as a boxed int for this unboxing cast to succeed. For example,
            // Price 1500 gives 1500; with no Price, a janitor hire costs
            // StaffType.JANITOR.YearlySalary.
            int price = parameters.HasParameter("Price") ? (int)parameters.GetParameter("Price") : staffType.YearlySalary;
            return new SignalDispatcherInputProcess(tileSelector, hireSignal, pointerInfo, price);
        }

        /// <summary>
        /// Demolish, dismantle and erase mark the objects of one build-panel category inside the
        /// dragged rectangle.
        /// </summary>
        private InputProcess CreateDemolishProcess(string category)
        {
            // The callback receives the min and max corner tiles of the marked rectangle. Because
            // category is captured, demolish, dismantle and erase share one handler that differs
            // only in the category it sends.
            return new RectangularBoundsProcess(tileSelector, zoneSelector, GameSignals.DEMOLISH_DIMENION_CHANGED.Name, Color.red,
                (IntVector2 min, IntVector2 max) =>
                {
                    Signal signal = GameSignals.DEMOLISH_WITHIN_BOUNDS;
                    // The signal object is shared, so parameters left from an earlier dispatch are
                    // cleared before this dispatch's are added.
                    signal.ClearParameters();
                    signal.AddParameter("CATEGORY", category);
                    signal.AddParameter("MinTilePosition", min);
                    signal.AddParameter("MaxTilePosition", max);
                    signal.Dispatch();
                });
        }

        /// <summary>
        /// The item shown is the tile's top task, else its item on the first layer of
        /// TileLayers.ORDERED_LAYERS, else its zone (only its zone in zone edit mode); a tile with none
        /// of these opens nothing.
        /// </summary>
        private void OpenTileContext()
        {
            Vector3 position = referenceCamera.ScreenToWorldPoint(Input.mousePosition);
            // The depth is set to 0 so that only the x and y of the pointer decide which tile is
            // found.
            position.z = 0f;
            Tile tile = TileUtils.ResolveTile(position);
            if (tile == null)
            {
                return;
            }

            // While zones are edited a click picks the zone under the objects.
            bool zoneEdit = inputMode == InputModes.ZONE_EDIT;
            TileItem item = zoneEdit ? null : tile.GetTopTaskItem();
            // The loop stops at the first layer that holds an item, and it does not run at all in
            // zone edit mode.
            for (int i = 0; item == null && !zoneEdit && i < TileLayers.ORDERED_LAYERS.Length; ++i)
            {
                item = tile.GetItem(TileLayers.ORDERED_LAYERS[i]);
            }

            // Outside zone edit, this also covers a tile with no task and no layered item, so a
            // tile holding only a zone still opens that zone.
            if (item == null)
            {
                item = tile.GetItem(TileLayers.ZONES);
            }

            if (item == null)
            {
                return;
            }

            Signal signal = GameSignals.OPEN_TILE_CONTEXT;
            // The shared tile-context signal is cleared before use, so Tile and TileItem are the
            // only parameters it carries.
            signal.ClearParameters();
            signal.AddParameter("Tile", tile);
            signal.AddParameter("TileItem", item);
            signal.Dispatch();
        }
    }
}
