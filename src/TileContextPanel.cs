/*
 * Context menu that opens at the pointer when OPEN_TILE_CONTEXT carries a tile item. It hides
 * every action button, shows those suited to the item's layer through a layer-to-handler map, and
 * sets a localized label. The item and, for zones, the zone are kept in fields so the public
 * button handlers can dispatch their game signal and then CLOSE_TILE_CONTEXT. That signal's
 * handler resets the opened flag and closes the panel. CLEAR_ALL is routed through the same close
 * signal.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Common.Utils;
using Common.Signal;
using Common;

namespace Game
{
    internal class TileContextPanel : AcademiaComponent
    {
        [SerializeField]
        private CameraPointerInput pointerInput = null;

        [SerializeField]
        private RectTransform rootRect = null;

        [SerializeField]
        private Text itemLabel = null;

        [SerializeField]
        private GuiPanelHandler panelHandler = null;

        [SerializeField]
        private Button dismantleButton = null;

        [SerializeField]
        private Button moveButton = null;

        [SerializeField]
        private Button cancelButton = null;

        [SerializeField]
        private Button editClassroomButton = null;

        [SerializeField]
        private Button editToiletButton = null;

        [SerializeField]
        private Button removeZoneButton = null;

        private Transform selfTransform = null;
        private RectTransform selfRectTransform = null;

        private bool opened = false;
        private TileItem tileItem = null;
        /// <summary>
        /// Holds all six action buttons so each open can hide them before the layer handler shows
        /// the relevant ones.
        /// </summary>
        private SimpleList<Button> buttons = new SimpleList<Button>();
        /// <summary>
        /// Captured when a zone item opens the panel and cleared after any zone action dispatches
        /// its signal.
        /// </summary>
        private Zone selectedZone = null;
        
#region Lifecycle
        private void Awake()
        {
            Assertion.AssertNotNull(pointerInput);
            Assertion.AssertNotNull(rootRect);
            Assertion.AssertNotNull(itemLabel);
            Assertion.AssertNotNull(moveButton);
            Assertion.AssertNotNull(editClassroomButton);
            Assertion.AssertNotNull(editToiletButton);
            Assertion.AssertNotNull(removeZoneButton);

            buttons.Add(dismantleButton);
            buttons.Add(moveButton);
            buttons.Add(cancelButton);
            buttons.Add(editClassroomButton);
            buttons.Add(editToiletButton);
            buttons.Add(removeZoneButton);

            // Objects, MountedObjects, Floor, Structures and Trees share one handler; Tasks and
            // Zones have their own.
            buttonProcessorMap["Tasks"] = ProcessTasksButtons;
            buttonProcessorMap["Objects"] = ProcessObjectsButtons;
            buttonProcessorMap["MountedObjects"] = ProcessObjectsButtons;
            buttonProcessorMap["Floor"] = ProcessObjectsButtons;
            buttonProcessorMap["Structures"] = ProcessObjectsButtons;
            buttonProcessorMap["Trees"] = ProcessObjectsButtons;
            buttonProcessorMap["Zones"] = ProcessZonesButtons;
            
            selfTransform = this.transform;
            selfRectTransform = GetComponent<RectTransform>();
            // Each listener added here is removed in OnDestroy.
            GameSignals.OPEN_TILE_CONTEXT.AddListener(OnOpen);
            GameSignals.CLOSE_TILE_CONTEXT.AddListener(OnClose);
            GameSignals.CLEAR_ALL.AddListener(Close);
        }
        
        private void OnDestroy()
        {
            GameSignals.OPEN_TILE_CONTEXT.RemoveListener(OnOpen);
            GameSignals.CLOSE_TILE_CONTEXT.RemoveListener(OnClose);
            GameSignals.CLEAR_ALL.RemoveListener(Close);
        }
#endregion
        
#region GUI Handling
        private void OnOpen(ISignalParameters parameters)
        {
            // While the panel is open, further open requests are ignored until CLOSE_TILE_CONTEXT
            // arrives.
            if(opened)
            {
                return;
            }
            
            Tile tile = parameters.GetParameter("Tile") as Tile;
            TileItem tileItem = parameters.GetParameter("TileItem") as TileItem;
            // The item is stored before the Dirt check below.
            this.tileItem = tileItem;

            // Items on the Dirt layer open nothing and leave opened false.
            if(tileItem.Layer == "Dirt")
            {
                return;
            }
            
            opened = true;
            ProcessButtons(tileItem);
            ProcessLabel(tileItem);

            // The panel is placed at the pointer's world position, then opened.
            selfTransform.position = pointerInput.PointerWorldPosition;
            panelHandler.Open();
            
            GuiUtils.FiddleChildPositions(selfRectTransform);
        }

        private readonly Dictionary<string, Action<TileItem>> buttonProcessorMap = new Dictionary<string, Action<TileItem>>();

        private void ProcessButtons(TileItem item)
        {
            // deactivate all
            for(int i = 0; i < buttons.Count; i++)
            {
                Deactivate(buttons[i]);
            }
            // The null-conditional call skips any layer the map does not resolve, which leaves
            // every button hidden.
            buttonProcessorMap.Find(item.Layer)?.Invoke(item);
        }

        private static void Activate(Button button)
        {
            // Visibility is toggled on the button's parent object, so each button sits in its own
            // container.
            button.transform.parent.gameObject.Activate();
        }

        private static void Deactivate(Button button)
        {
            button.transform.parent.gameObject.Deactivate();
        }

        private void ProcessTasksButtons(TileItem item)
        {
            Activate(cancelButton);
        }
        
        private void ProcessObjectsButtons(TileItem item)
        {
            // Task items on object layers offer only cancel; finished objects offer only
            // dismantle.
            if(item.IsTask)
            {
                ProcessTasksButtons(item);
            }
            else
            {
                Activate(dismantleButton);
            }
        }

        private void ProcessZonesButtons(TileItem item)
        {
            this.selectedZone = item.Tile.Zone;
            // A missing or inactive zone shows no buttons.
            if(selectedZone == null || !selectedZone.IsActive)
            {
                return;
            }

            // Editing a classroom or toilet requires its zone requirements to be complete, while
            // removal is offered for any active zone.
            if(selectedZone.Type == ZoneType.CLASS.Id && selectedZone.RequirementsCompleted)
            {
                Activate(editClassroomButton);
            }

            if(selectedZone.Type == ZoneType.TOILET.Id && selectedZone.RequirementsCompleted)
            {
                Activate(editToiletButton);
            }
            
            Activate(removeZoneButton);
        }

        private void ProcessLabel(TileItem item)
        {
            // Dismantle markers read as "Dismantle" plus the item name, other tasks as "Build"
            // plus their BuildItem property, and non-task items as just their translated id.
            if(item.IsTask)
            {
                if(item.ObjectData.IsDismantleMarker())
                {
                    itemLabel.text = string.Format("{0} {1}", LocalizationCenter.GetTranslation("Dismantle"), LocalizationCenter.GetTranslation(tileItem.Data.ItemId));
                }
                else
                {
                    string buildItem = item.Data.GetProperty("BuildItem");
                    Assertion.AssertNotEmpty(buildItem);
                    itemLabel.text = string.Format("{0} {1}", LocalizationCenter.GetTranslation("Build"), LocalizationCenter.GetTranslation(buildItem));
                }
            }
            else
            {
                itemLabel.text = LocalizationCenter.GetTranslation(tileItem.Data.ItemId);
            }
        }
        
        private void OnClose(ISignalParameters parameters)
        {
            opened = false;
            panelHandler.Close();
        }
#endregion

#region Signals
        private void Close(ISignalParameters parameters)
        {
            // CLEAR_ALL goes through the close signal so that OnClose resets the state.
            GameSignals.CLOSE_TILE_CONTEXT.Dispatch();
        }
#endregion

#region Buttons
        public void Dismantle()
        {
            Assertion.AssertNotNull(tileItem);

            Signal signal = GameSignals.CREATE_DISMANTLE_TASK_OBJECT;

            // Signal objects are shared, so old parameters are cleared before this dispatch adds
            // its own.
            signal.ClearParameters();
            signal.AddParameter("TileItem", tileItem);
            signal.Dispatch();
            
            GameSignals.CLOSE_TILE_CONTEXT.Dispatch();
        }
        
        public void Move()
        {
            Assertion.AssertNotNull(tileItem);

            Signal signal = GameSignals.CHANGE_POINTER_BEHAVIOUR;
            signal.ClearParameters();
            signal.AddParameter("InputMode", "Move");
            // The move mode receives the item's id with "Task" appended, along with the source
            // item itself.
            signal.AddParameter("TileItemId", tileItem.Data.Id + "Task");
            signal.AddParameter("SourceTileItem", tileItem);
            
            signal.Dispatch();
            
            GameSignals.CLOSE_TILE_CONTEXT.Dispatch();
        }

        public void CancelTask()
        {
            Signal signal = GameSignals.REMOVE_OBJECT;
            signal.ClearParameters();
            Assertion.AssertNotNull(tileItem.ObjectData);
            signal.AddParameter("ObjectData", tileItem.ObjectData);
            signal.Dispatch();
            
            GameSignals.CLOSE_TILE_CONTEXT.Dispatch();
        }
        
        public void OpenClassroomDetails()
        {
            Assertion.AssertNotNull(selectedZone);
            Signal signal = GameSignals.OPEN_CLASSROOM_DETAILS;
            signal.ClearParameters();
            signal.AddParameter("Zone", selectedZone);
            signal.Dispatch();
            // The zone is cleared after dispatching, so a later action needs a fresh open.
            selectedZone = null;
            GameSignals.CLOSE_TILE_CONTEXT.Dispatch();
        }
        
        public void OpenToiletDetails()
        {
            Assertion.AssertNotNull(selectedZone);
            Signal signal = GameSignals.OPEN_TOILET_DETAILS;
            signal.ClearParameters();
            signal.AddParameter("Zone", selectedZone);
            signal.Dispatch();
            selectedZone = null;
            GameSignals.CLOSE_TILE_CONTEXT.Dispatch();
        }
        
        public void RemoveZone()
        {
            Assertion.AssertNotNull(selectedZone);
            Signal signal = GameSignals.REMOVE_ZONE;
            signal.ClearParameters();
            signal.AddParameter("Zone", selectedZone);
            signal.Dispatch();
            selectedZone = null;
            GameSignals.CLOSE_TILE_CONTEXT.Dispatch();
        }
#endregion
    }
}
