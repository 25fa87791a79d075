using Common;
using Common.Query;
using Common.Signal;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Zone painting for the "Zones" mode and, through its subclasses, classrooms and toilets:
    /// drag a rectangle and release it to request a zone of the item's type with CREATE_ZONE.
    /// The rectangle must be valid for the zone and at least its minimum width and height. A
    /// priced zone costs its price per tile, checked and paid as LinearInputProcess does.
    /// </summary>
    internal class ZoneCreationProcess : InputProcessAdapter
    {
        private readonly TileSelector tileSelector;
        private readonly ZoneSelector zoneSelector;
        private readonly PointerInfoDisplay pointerInfo;
        private TileGrid grid;
        private TileItemStaticData zoneItemData;
        private ZoneStaticData zoneData;
        private bool dragging;

        public ZoneCreationProcess(TileSelector tileSelector, ZoneSelector zoneSelector, PointerInfoDisplay pointerInfo)
        {
            this.tileSelector = tileSelector;
            this.zoneSelector = zoneSelector;
            this.pointerInfo = pointerInfo;
        }

        /// <summary>
        /// The zone type is the item id of the mode's tile item; its static data gives the drag
        /// colour and the minimum size.
        /// </summary>
        public override void Start()
        {
            grid = QuerySystem.Query<TileGrid>("GetTileGrid");
            Assertion.AssertNotNull(grid);

            tileSelector.MoveToMousePosition();
            zoneSelector.LinearSelection = false;

            zoneItemData = TileUtils.ResolveStaticData(TileItemId);
            IQueryRequest request = QuerySystem.Start("GetZoneStaticData");
            request.AddParameter("ZoneType", zoneItemData.ItemId);
            zoneData = QuerySystem.Complete<ZoneStaticData>(request);
            Assertion.AssertNotNull(zoneData, zoneItemData.ItemId);
        }

        public override bool SuspendIfOverUi => !dragging;

        public override void Process()
        {
            if (!dragging)
            {
                UpdateTileSelector();

                if (Input.GetMouseButtonDown(0) && tileSelector.Valid)
                {
                    dragging = true;
                    tileSelector.Hide();
                    zoneSelector.StartZone(zoneData.Color, zoneItemData.TileLayer, zoneItemData.DragSignal, zoneItemData.ItemId);
                    pointerInfo.SetDimensionLabel(string.Empty);
                    pointerInfo.Show();
                }
                return;
            }

            zoneSelector.UpdateZone();
            pointerInfo.SetDimensionLabel("{0} x {1}".FormatWith(Width, Height));
            pointerInfo.SetCost(Cost);

            // A right click cancels the drag; releasing the left button ends it.
            bool cancelled = Input.GetMouseButtonDown(1);
            if (cancelled || Input.GetMouseButtonUp(0))
            {
                dragging = false;
                UpdateTileSelector();
                tileSelector.Show();

                if (!cancelled && zoneSelector.IsValid() && Width >= zoneData.MinWidth && Height >= zoneData.MinHeight)
                {
                    CreateZone();
                }

                zoneSelector.EndZone();
                pointerInfo.Hide();
            }
        }

        /// <summary>
        /// Runs just before CREATE_ZONE, once the zone is paid for.
        /// </summary>
        protected virtual void BeforeCreateZone()
        {
        }

        private int Width => zoneSelector.Max.x - zoneSelector.Min.x + 1;

        private int Height => zoneSelector.Max.y - zoneSelector.Min.y + 1;

        private int Cost => Width * Height * zoneItemData.Price;

        private void CreateZone()
        {
            int cost = Cost;
            if (cost > 0)
            {
                if (QuerySystem.Query<int>("GetFunds") < cost)
                {
                    Signal showFunds = GameSignals.SHOW_FUNDS_TEXT;
                    showFunds.ClearParameters();
                    showFunds.AddParameter("Text", LocalizationCenter.GetTranslation("NotEnoughFunds"));
                    showFunds.AddParameter("Positive", false);
                    showFunds.Dispatch();
                    return;
                }

                Signal useFunds = GameSignals.USE_FUNDS;
                useFunds.ClearParameters();
                useFunds.AddParameter("Value", cost);
                useFunds.AddParameter("Item", zoneItemData.LocalizedName);
                useFunds.Dispatch();
            }

            BeforeCreateZone();

            Signal signal = GameSignals.CREATE_ZONE;
            signal.ClearParameters();
            signal.AddParameter("ZoneType", zoneItemData.ItemId);
            signal.AddParameter("MinTilePosition", zoneSelector.Min);
            signal.AddParameter("MaxTilePosition", zoneSelector.Max);
            signal.Dispatch();
        }

        private void UpdateTileSelector()
        {
            tileSelector.MoveToMousePosition();

            Tile tile = grid.GetTile(tileSelector.CurrentPosition);
            if (tile != null && TileLayers.CanBuild(zoneItemData.TileLayer, tile))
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

        public override void Resume()
        {
            if (!dragging)
            {
                tileSelector.Show();
            }
        }
    }
}
