using Common;
using Common.Math;
using Common.Query;
using Common.Signal;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Builds a tile item over a dragged zone of tiles. Start resolves the item's static data. For
    /// worker-task items it also resolves the "BuildItem" data, which then supplies the layer check
    /// and the zone's drag signal. When idle, the tile selector follows the mouse and is marked
    /// buildable or not, and a left press on a valid tile starts a zone. While dragging, the zone
    /// and the size and cost readout update each frame. A right press cancels, and a left release
    /// on a valid zone charges funds and adds one object per tile.
    /// </summary>
    internal class LinearInputProcess : InputProcessAdapter
    {
        private readonly TileSelector tileSelector;
        private readonly ZoneSelector zoneSelector;
        private TileGrid grid;
        private PointerInfoDisplay pointerInfo;
        /// <summary>
        /// Data of the item chosen by TileItemId. This item is the one added to every tile, even
        /// when buildItemData drives the checks.
        /// </summary>
        private TileItemStaticData tileItemData;
        /// <summary>
        /// Null unless the item is a worker task; when set, its layer and drag signal are used in
        /// place of tileItemData's.
        /// </summary>
        private TileItemStaticData buildItemData;
        private bool dragging;
        /// <summary>
        /// One position instance that CreateObjects overwrites and sends with each ADD_OBJECT
        /// dispatch.
        /// </summary>
        private readonly IntVector2 position = new IntVector2();

        public LinearInputProcess(TileSelector tileSelector, ZoneSelector zoneSelector, PointerInfoDisplay pointerInfo)
        {
            this.tileSelector = tileSelector;
            this.zoneSelector = zoneSelector;
            this.pointerInfo = pointerInfo;
        }

        public override void Start()
        {
            grid = QuerySystem.Query<TileGrid>("GetTileGrid");
            Assertion.AssertNotNull(grid);

            tileSelector.MoveToMousePosition();
            // Constrains the zone to a line; RectangularInputProcess turns this off after calling
            // this Start.
            zoneSelector.LinearSelection = true;

            tileItemData = TileUtils.ResolveStaticData(TileItemId);
            buildItemData = null;

            if (tileItemData.WorkerTask)
            {
                var buildItem = tileItemData.GetProperty("BuildItem");
                Assertion.AssertNotEmpty(buildItem);
                buildItemData = TileUtils.ResolveStaticData(buildItem);
            }
        }

        public override bool SuspendIfOverUi => !dragging;

        public override void Process()
        {
            if (dragging)
            {
                zoneSelector.UpdateZone();
                UpdatePointerInfo();


                // Right press is checked first, so a right press and left release in the same
                // frame cancel without building.
                if (Input.GetMouseButtonDown(1))
                {
                    dragging = false;
                    UpdateTileSelector();
                    tileSelector.Show();
                    zoneSelector.EndZone();
                    pointerInfo.Hide();
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    dragging = false;
                    UpdateTileSelector();
                    tileSelector.Show();

                    if (zoneSelector.IsValid())
                    {
                        CreateObjects();
                    }

                    zoneSelector.EndZone();
                    pointerInfo.Hide();
                }
            }
            else
            {
                UpdateTileSelector();

                if (Input.GetMouseButtonDown(0) && tileSelector.Valid)
                {
                    dragging = true;
                    tileSelector.Hide();

                    // Zone tint; if parsing failed, the default Color would stay in place.
                    var color = new Color();
                    ColorUtility.TryParseHtmlString("#4AFF62FF", out color);

                    if (buildItemData != null)
                    {
                        zoneSelector.StartZone(color, buildItemData.TileLayer, buildItemData.DragSignal);
                    }
                    else
                    {
                        zoneSelector.StartZone(color, tileItemData.TileLayer, tileItemData.DragSignal);
                    }

                    // Cleared here because UpdatePointerInfo fills in the size only on the next
                    // dragging frame.
                    pointerInfo.SetDimensionLabel(string.Empty);
                    pointerInfo.Show();
                }
            }
        }

        /// <summary>
        /// Sizes are inclusive tile counts. For example, with Min (2,3) and Max (5,3), the width is
        /// |5-2|+1 = 4 and the height is 1, so the label reads "4 x 1".
        /// </summary>
        private void UpdatePointerInfo()
        {
            var width = Mathf.Abs(zoneSelector.Max.x - zoneSelector.Min.x) + 1;
            var height = Mathf.Abs(zoneSelector.Max.y - zoneSelector.Min.y) + 1;

            pointerInfo.SetDimensionLabel("{0} x {1}".FormatWith(width, height));
            pointerInfo.SetCost(TotalCost);
        }

        protected ZoneSelector ZoneSelector => zoneSelector;

        /// <summary>
        /// Free items skip the funds check and go straight to placement. Priced items are checked
        /// against current funds first; if funds are short, a message is shown and nothing is
        /// placed. Otherwise USE_FUNDS is dispatched once for the whole zone. For example, a 4 x 1
        /// zone at price 10 costs 40 and is labelled "4x " followed by the item name.
        /// </summary>
        private void CreateObjects()
        {
            if (tileItemData.Price > 0)
            {
                var count = (zoneSelector.Max.x - zoneSelector.Min.x + 1) *
                            (zoneSelector.Max.y - zoneSelector.Min.y + 1);
                var totalCost = count * tileItemData.Price;

                var currentFunds = QuerySystem.Query<int>("GetFunds");

                if (currentFunds < totalCost)
                {
                    Signal showFunds = GameSignals.SHOW_FUNDS_TEXT;
                    showFunds.ClearParameters();
                    showFunds.AddParameter("Text", LocalizationCenter.GetTranslation("NotEnoughFunds"));
                    showFunds.AddParameter("Positive", false);
                    showFunds.Dispatch();
                    return;
                }

                Signal fundSignal = GameSignals.USE_FUNDS;
                fundSignal.ClearParameters();
                fundSignal.AddParameter("Value", TotalCost);
                fundSignal.AddParameter("Item", "{0}x ".FormatWith(count) + tileItemData.LocalizedName);
                fundSignal.Dispatch();
            }

            // Adds the item on every tile from Min to Max inclusive, each facing DOWN.
            for (int x = zoneSelector.Min.x; x <= zoneSelector.Max.x; x++)
            {
                for (int y = zoneSelector.Min.y; y <= zoneSelector.Max.y; y++)
                {
                    position.x = x;
                    position.y = y;

                    Signal signal = GameSignals.ADD_OBJECT;
                    signal.ClearParameters();
                    signal.AddParameter("TileItemStaticData", tileItemData);
                    signal.AddParameter("MinTilePosition", position);
                    signal.AddParameter("Orientation", ObjectOrientation.DOWN);
                    signal.Dispatch();
                }
            }
        }

        /// <summary>
        /// Zero when no data is resolved yet or the item is free; otherwise the tile count times
        /// the unit price, the same figure that CreateObjects charges.
        /// </summary>
        private int TotalCost
        {
            get
            {
                if (tileItemData == null || tileItemData.Price == 0)
                    return 0;

                var count = (zoneSelector.Max.x - zoneSelector.Min.x + 1) *
                            (zoneSelector.Max.y - zoneSelector.Min.y + 1);
                return count * tileItemData.Price;
            }
        }

        /// <summary>
        /// No tile under the pointer is invalid; otherwise validity depends on TileLayers.CanBuild
        /// for the build item's layer when there is one, else the item's own layer.
        /// </summary>
        private void UpdateTileSelector()
        {
            tileSelector.MoveToMousePosition();

            Tile tile = grid.GetTile(tileSelector.CurrentPosition);

            if (tile == null)
            {
                tileSelector.MarkAsInvalid();
                return;
            }

            string layerToCheck = buildItemData != null ? buildItemData.TileLayer : tileItemData.TileLayer;

            if (TileLayers.CanBuild(layerToCheck, tile))
            {
                tileSelector.MarkAsValid();
            }
            else
            {
                tileSelector.MarkAsInvalid();
            }
        }

        public override void Pause()
        {
            tileSelector.Hide();
        }

        /// <summary>
        /// During a drag the selector was hidden on purpose, so it is shown again only when idle.
        /// </summary>
        public override void Resume()
        {
            if (!dragging)
            {
                tileSelector.Show();
            }
        }
    }
}
