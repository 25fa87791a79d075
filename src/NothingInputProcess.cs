/*
 * Idle pointer mode: Start hides the tile selector, and there is no per-frame work or closing of
 * sub-panels.
 */
namespace Game
{
    internal class NothingInputProcess : InputProcessAdapter
    {
        public NothingInputProcess()
        {
        }

        public override void Start()
        {
            GameSignals.HIDE_TILE_SELECTOR.Dispatch();
        }

        public override void Process()
        {
        }

        public override bool CloseSubPanelsBeforeStart => false;
    }
}
