using Common.Signal;

namespace Game
{
    /// <summary>
    /// Puts the tile selector on the hovered tile and, on a left press, dispatches a configured
    /// signal carrying that tile. Tiles with the "Structures" or "Objects" layers are invalid. The
    /// press is refused with a message when current funds are below the price. A positive price is
    /// shown in the pointer info while active; Pause hides it and Resume shows it again.
    /// </summary>
    internal class SignalDispatcherInputProcess : InputProcessAdapter
    {
        private readonly TileSelector tileSelector;
        private readonly Signal signalToDispatch;
        private readonly PointerInfoDisplay pointerInfo;
        private int price;

        public SignalDispatcherInputProcess(TileSelector tileSelector, Signal signalToDispatch, PointerInfoDisplay pointerInfo, int price)
        {
            this.tileSelector = tileSelector;
            this.signalToDispatch = signalToDispatch;
            this.pointerInfo = pointerInfo;
            this.price = price;
        }

        public override void Start()
        {
            base.Start();

            GameSignals.CLOSE_HIRE_TEACHER_PANEL.Dispatch();

            // A price of zero or less shows no cost and hides the pointer info.
            if (price <= 0)
            {
                pointerInfo.Hide();
                return;
            }

            pointerInfo.HideDimension();
            pointerInfo.SetCost(price);
            pointerInfo.Show();
        }

        public override void Process()
        {
            tileSelector.MoveToMousePosition();
            Tile tile = TileUtils.ResolveTile(tileSelector.CurrentPosition);

            // With no tile the selector keeps whatever mark it had from the last frame.
            if (tile == null)
                return;

            if (tile.Contains("Structures") || tile.Contains("Objects"))
            {
                tileSelector.MarkAsInvalid();
                return;
            }

            tileSelector.MarkAsValid();

            if (UnityEngine.Input.GetMouseButtonDown(0))
            {
                var currentFunds = Common.Query.QuerySystem.Query<int>("GetFunds");

                // A price of zero or less passes whenever funds are not negative.
                if (currentFunds < price)
                {
                    Signal signal = GameSignals.SHOW_FUNDS_TEXT;
                    signal.ClearParameters();
                    signal.AddParameter("Text", LocalizationCenter.GetTranslation("NotEnoughFunds"));
                    signal.AddParameter("Positive", false);
                    signal.Dispatch();
                    return;
                }

                // The signal's parameters are cleared first so only this tile is sent, not one
                // from an earlier click.
                signalToDispatch.ClearParameters();
                signalToDispatch.AddParameter("Tile", tile);
                signalToDispatch.Dispatch();
            }
        }

        public override void Pause()
        {
            tileSelector.Hide();
            pointerInfo.Hide();
        }

        public override void Resume()
        {
            tileSelector.Show();

            if (price > 0)
            {
                pointerInfo.Show();
            }
        }

        /// <summary>
        /// Settable after construction; Resume and the funds check read the current value.
        /// </summary>
        public int Price
        {
            get { return price; }
            set { price = value; }
        }

        protected TileSelector TileSelector => tileSelector;
    }
}
