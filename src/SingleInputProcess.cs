using Common.Signal;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Places one tile item where the left button is pressed. A tile is invalid if it already holds
    /// the item's own layer, "Structures" or "Objects". A valid press adds the item facing DOWN at
    /// the selector's tile and then, for a priced item, dispatches USE_FUNDS with that price. The
    /// item data is resolved from TileItemId in Start, which Process depends on.
    /// </summary>
    internal class SingleInputProcess : InputProcessAdapter
    {
        private TileSelector tileSelector;
        private TileItemStaticData tileStaticData;

        public SingleInputProcess(TileSelector tileSelector)
        {
            this.tileSelector = tileSelector;
        }

        public override void Start()
        {
            tileStaticData = TileUtils.ResolveStaticData(TileItemId);

            tileSelector.MoveToMousePosition();
            tileSelector.Show();
        }

        public override void Process()
        {
            tileSelector.MoveToMousePosition();

            Tile tile = TileUtils.ResolveTile(tileSelector.CurrentPosition);

            // With no tile the selector keeps its last valid or invalid mark.
            if (tile == null)
                return;

            if (tile.Contains(tileStaticData.TileLayer) ||
                tile.Contains("Structures") || tile.Contains("Objects"))
            {
                tileSelector.MarkAsInvalid();
                return;
            }

            tileSelector.MarkAsValid();

            if (Input.GetMouseButtonDown(0))
            {
                Signal signal = GameSignals.ADD_OBJECT;
                signal.ClearParameters();
                signal.AddParameter("TileItemStaticData", tileStaticData);
                signal.AddParameter("MinTilePosition", tileSelector.CurrentPosition);
                signal.AddParameter("Orientation", ObjectOrientation.DOWN);
                signal.Dispatch();

                if (tileStaticData.Price > 0)
                {
                    Signal signalUseFunds = GameSignals.USE_FUNDS;
                    signalUseFunds.ClearParameters();
                    signalUseFunds.AddParameter("Value", tileStaticData.Price);
                    signalUseFunds.AddParameter("Item", tileStaticData.LocalizedName);
                    signalUseFunds.Dispatch();
                }
            }
        }

        public override void Pause()
        {
            tileSelector.Hide();
        }

        public override void Resume()
        {
            tileSelector.Show();
        }
    }
}
