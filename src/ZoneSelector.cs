/*
 * Previews a rectangular zone being dragged out on the tile grid, using one pooled highlighter per
 * covered tile. StartZone anchors a corner at the tile under the mouse, UpdateZone moves the
 * opposite corner as the mouse moves, and EndZone hides everything. Min and Max give the current
 * rectangle. Highlighters that leave the view go to a reuse list rather than back to the prefab
 * pool, while shownMap holds the visible ones by tile. With linear selection on, the drag is
 * locked to one row or column once its direction is known.
 */
using System;
using Common.Signal;
using Common.Math;
using Common.Query;
using Common.Utils;
using System.Collections.Generic;
using UnityEngine;
using Common;

namespace Game {
    internal class ZoneSelector : AcademiaComponent {

        const int UNDETERMINED = 0;
        const int HORIZONTAL = 1;
        const int VERTICAL = 2;

        [SerializeField] PrefabManager pool;
        [SerializeField] string referenceCameraName;

        /// <summary>
        /// When true, the drag is limited to a single row or column; see UpdateZone.
        /// </summary>
        [SerializeField()]
        bool linearSelection;

        Camera referenceCamera;
        TileGrid grid;

        /// <summary>
        /// The type id of the zone to create.
        /// </summary>
        string zoneTypeId;
        Color highlighterColor;
        /// <summary>
        /// The layer restriction for zoning.
        /// If not specified, any layer kind is allowed.
        /// </summary>
        string layer;
        string dimensionChangeSignalName;
        /// <summary>
        /// Dispatched each time the dragged corner moves to another tile; null when StartZone got
        /// no signal name.
        /// </summary>
        Signal dimensionChangeSignal;

        /// <summary>
        /// Hidden highlighters kept for reuse; Request pops from the end before asking the prefab
        /// pool.
        /// </summary>
        SimpleList<TileHighlighter> hiddenList = new SimpleList<TileHighlighter>();
        Dictionary<Tile, TileHighlighter> shownMap = new Dictionary<Tile, TileHighlighter>();
        IntVector2 start = new IntVector2();
        IntVector2 end = new IntVector2();
        IntVector2 previousEnd = new IntVector2();
        IntVector2 min = new IntVector2();
        IntVector2 max = new IntVector2();
        /// <summary>
        /// Scratch list of tiles to drop from shownMap after enumeration, since a Dictionary cannot
        /// be changed while it is being enumerated.
        /// </summary>
        SimpleList<Tile> hideList = new SimpleList<Tile>();
        int linearDirection;

        void Awake() {
            Assertion.AssertNotNull(pool);
            Assertion.AssertNotEmpty(referenceCameraName);

            referenceCamera = UnityUtils.GetRequiredComponent<Camera>(referenceCameraName);
        }

        void Start() {
            grid = QuerySystem.Query<TileGrid>("GetTileGrid");
        }

        public void StartZone(Color highlighterColor, string layer, string dimensionChangeSignalName, string zoneTypeId = null) {
            this.highlighterColor = highlighterColor;
            this.layer = layer;
            this.zoneTypeId = zoneTypeId;

            if (string.IsNullOrEmpty(dimensionChangeSignalName)) {
                this.dimensionChangeSignal = null;
            } else {
                this.dimensionChangeSignal = GameSignals.GetSignal(dimensionChangeSignalName);
            }

            // Hides any preview from an earlier drag first; if the mouse is off the grid nothing
            // more happens, and the old start and end stay.
            Clear();
            Vector3 mousePosition = referenceCamera.ScreenToWorldPoint(Input.mousePosition);
            mousePosition.z = 0f;

            Tile tile = grid.ResolveTileAtWorld(mousePosition);
            if (tile == null) {
                return;
            }

            if (linearSelection) {
                linearDirection = UNDETERMINED;
            }

            start.x = tile.Cell.x;
            start.y = tile.Cell.y;
            end.x = tile.Cell.x;
            end.y = tile.Cell.y;
            // Seeding previousEnd with the start tile means an update that stays on this tile
            // dispatches no dimension signal.
            previousEnd.Set(end);
            UpdateView();
        }

        public void UpdateZone() {
            Vector3 mousePosition = referenceCamera.ScreenToWorldPoint(Input.mousePosition);
            mousePosition.z = 0f;

            Tile tile = grid.ResolveTileAtWorld(mousePosition);
            if (tile == null) {
                return;
            }

            // Resolve orientation of dragging
            if (linearSelection && linearDirection == UNDETERMINED && !start.Equals(end)) {
                // The direction is read from the end stored by the previous call, so the first
                // move off the start tile is unconstrained. From start (2,5), a move to (3,6) sets
                // end freely; the next call then picks HORIZONTAL because x is checked first,
                // pinning end.y to 5.
                if (start.x != end.x) {
                    linearDirection = HORIZONTAL;
                } else if (start.y != end.y) {
                    linearDirection = VERTICAL;
                }
            }

            if (linearSelection && linearDirection != UNDETERMINED) {
                switch (linearDirection) {
                    case HORIZONTAL:
                        end.x = tile.Cell.x;
                        end.y = start.y;
                        break;
                    case VERTICAL:
                        end.x = start.x;
                        end.y = tile.Cell.y;
                        break;
                }
            } else {
                end.x = tile.Cell.x;
                end.y = tile.Cell.y;
            }

            // Signals only when the corner lands on a different tile, not on every call.
            if (!previousEnd.Equals(end) && dimensionChangeSignal != null) {
                dimensionChangeSignal.Dispatch();
            }

            previousEnd.Set(end);

            UpdateView();
        }

        public void EndZone() {
            Clear();
        }

        void Clear() {
            foreach (var entry in shownMap) {
                entry.Value.HideTile();
                hiddenList.Add(entry.Value);
            }
            shownMap.Clear();
        }

        public IntVector2 Min {
            get {
                return min;
            }
        }

        public IntVector2 Max {
            get {
                return max;
            }
        }

        public bool LinearSelection {
            get {
                return linearSelection;
            }

            set {
                linearSelection = value;
            }
        }

        void UpdateView() {
            UpdateMinMax();

            // Adds highlighters for every tile in the rectangle, skipping those already shown; for
            // example, start (1,1) and end (3,2) cover six tiles.
            for (int i = min.x; i <= max.x; ++i) {
                for (int j = min.y; j <= max.y; ++j) {
                    ShowTile(i, j);
                }
            }

            // Then hides tiles left outside a shrunken rectangle and keeps their highlighters for
            // the next request.
            foreach (var entry in shownMap) {
                // Unwanted
                if (!Contains(entry.Key)) {
                    entry.Value.HideTile();
                    hiddenList.Add(entry.Value);
                    hideList.Add(entry.Key);
                }
            }

            for (int i = 0; i < hideList.Count; ++i) {
                shownMap.Remove(hideList[i]);
            }
            hideList.Clear();
        }

        void UpdateMinMax() {
            min.x = Mathf.Min(start.x, end.x);
            min.y = Mathf.Min(start.y, end.y);
            max.x = Mathf.Max(start.x, end.x);
            max.y = Mathf.Max(start.y, end.y);
        }

        bool Contains(Tile tile) {
            if (tile.Cell.x < min.x) {
                return false;
            }
            if (tile.Cell.x > max.x) {
                return false;
            }
            if (tile.Cell.y < min.y) {
                return false;
            }
            if (tile.Cell.y > max.y) {
                return false;
            }
            return true;
        }

        void ShowTile(int x, int y) {
            Tile tile = grid.GetTile(x, y);
            TileHighlighter highlighter = null;
            if (shownMap.TryGetValue(tile, out highlighter)) {
                return;
            }
            highlighter = Request();
            highlighter.HideCharacterSlot();
            highlighter.SetPosition(tile.Cell.CenterWorldPosition);
            Color color = highlighterColor;
            // Every preview uses alpha 168/255, about 0.66, whatever alpha the given color had.
            color.a = 168f / 255f;
            highlighter.SetColor(color);
            // With no layer restriction every tile is valid; otherwise the tile has to pass both
            // the layer's build check and the zone type check.
            if (string.IsNullOrEmpty(layer)) {
                highlighter.MarkAsValid();
            } else if (TileLayers.CanBuild(layer, tile) && IsZoneAllowed(tile)) {
                highlighter.MarkAsValid();
            } else {
                highlighter.MarkAsInvalid();
            }
            highlighter.ShowTile();
            shownMap[tile] = highlighter;
        }

        bool IsZoneAllowed(Tile tile) {
            // A tile passes if no zone type was given, if it has no zone, or if its zone is
            // already of the requested type.
            if (string.IsNullOrEmpty(zoneTypeId)) {
                return true;
            }
            if (tile.Zone == null) {
                return true;
            }
            return tile.Zone.Type == zoneTypeId;
        }

        TileHighlighter Request() {
            if (hiddenList.Count > 0) {
                TileHighlighter highlighter = hiddenList[hiddenList.Count - 1];
                hiddenList.RemoveAt(hiddenList.Count - 1);
                return highlighter;
            }
            GameObject highlighterGameObject = pool.Request("TileHighlighter");
            return highlighterGameObject.GetComponent<TileHighlighter>();
        }

        /// <summary>
        /// False as soon as one shown tile is invalid; with nothing shown, such as after EndZone,
        /// it returns true.
        /// </summary>
        public bool IsValid() {
            foreach (var entry in shownMap) {
                if (!entry.Value.Valid) {
                    return false;
                }
            }
            return true;
        }
    }
}
