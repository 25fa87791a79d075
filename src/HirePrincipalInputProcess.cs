/*
 * Places something by dispatching a signal on a clicked tile, as the base class does, but only
 * while there is no principal. Otherwise the selector just follows the mouse marked invalid and no
 * click is handled.
 */
namespace Game
{
    internal class HirePrincipalInputProcess : SignalDispatcherInputProcess
    {
        public HirePrincipalInputProcess(TileSelector tileSelector, Common.Signal.Signal signalToDispatch, PointerInfoDisplay pointerInfo, int price)
            : base(tileSelector, signalToDispatch, pointerInfo, price)
        {
        }

        public override void Process()
        {
            if (StaffType.PRINCIPAL.Count > 0)
            {
                TileSelector.MoveToMousePosition();
                TileSelector.MarkAsInvalid();
                return;
            }

            base.Process();
        }
    }
}
