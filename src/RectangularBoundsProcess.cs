/*
 * Lets the player drag a free rectangle of tiles and hands its corners to a callback. Any tile
 * that exists is a valid start, with no layer check. A left press starts the zone with the given
 * colour and dimension signal name. A right press cancels, and a left release on a valid zone
 * invokes dragFinishedAction with Min and Max. The tile selector is hidden during the drag and
 * shown again when it ends.
 */
using Common.Math;
using Common.Query;
using UnityEngine;

namespace Game
{
    internal class RectangularBoundsProcess : InputProcessAdapter
    {
        private readonly TileSelector tileSelector;
        private readonly ZoneSelector zoneSelector;
        private TileGrid grid;
        /// <summary>
        /// Receives the zone's Min and Max corners once per completed valid drag.
        /// </summary>
        private System.Action<IntVector2, IntVector2> dragFinishedAction;
        private string dimensionChangedSignalName;
        private bool dragging;
        private Color tileSelectorColor;

        public RectangularBoundsProcess(TileSelector tileSelector, ZoneSelector zoneSelector, string dimensionChangedSignalName, Color tileSelectorColor, System.Action<IntVector2, IntVector2> dragFinishedAction)
        {
            this.tileSelector = tileSelector;
            this.zoneSelector = zoneSelector;
            this.dimensionChangedSignalName = dimensionChangedSignalName;
            this.tileSelectorColor = tileSelectorColor;
            this.dragFinishedAction = dragFinishedAction;
        }

        public override void Start()
        {
            grid = QuerySystem.Query<TileGrid>("GetTileGrid");
            Assertion.AssertNotNull(grid);

            tileSelector.MoveToMousePosition();
            // Turned off so the zone can grow in both directions.
            zoneSelector.LinearSelection = false;
        }

        /// <summary>
        /// False during a drag, so the drag is not reported as suspendable when the pointer passes
        /// over UI.
        /// </summary>
        public override bool SuspendIfOverUi => !dragging;

        public override void Process()
        {
            if (dragging)
            {
                zoneSelector.UpdateZone();

                // A right press takes precedence over a left release in the same frame, so the
                // drag is dropped without calling back.
                if (Input.GetMouseButtonDown(1))
                {
                    dragging = false;
                    UpdateTileSelector();
                    tileSelector.Show();
                    zoneSelector.EndZone();
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    dragging = false;
                    UpdateTileSelector();
                    tileSelector.Show();

                    if (zoneSelector.IsValid())
                    {
                        dragFinishedAction.Invoke(zoneSelector.Min, zoneSelector.Max);
                    }

                    zoneSelector.EndZone();
                }
            }
            else
            {
                UpdateTileSelector();

                if (Input.GetMouseButtonDown(0) && tileSelector.Valid)
                {
                    dragging = true;
                    tileSelector.Hide();

                    // No tile layer is passed, and the drag reports its size under the supplied
                    // signal name.
                    zoneSelector.StartZone(tileSelectorColor, null, dimensionChangedSignalName);
                }
            }
        }

        private void UpdateTileSelector()
        {
            tileSelector.MoveToMousePosition();

            Tile tile = grid.GetTile(tileSelector.CurrentPosition);

            if (tile == null)
            {
                tileSelector.MarkAsInvalid();
                return;
            }

            tileSelector.MarkAsValid();
        }

        public override void Pause()
        {
            tileSelector.Hide();
        }

        public override void Resume()
        {
            if (!dragging)
            {
                tileSelector.Show();
            }
        }
    }
}
