/*
 * Builds over a dragged rectangle, not a line. Base Start sets linear selection on, so it is
 * turned off only after that call.
 */
namespace Game
{
    internal class RectangularInputProcess : LinearInputProcess
    {
        public RectangularInputProcess(TileSelector tileSelector, ZoneSelector zoneSelector, PointerInfoDisplay pointerInfo)
            : base(tileSelector, zoneSelector, pointerInfo)
        {
        }

        public override void Start()
        {
            base.Start();
            ZoneSelector.LinearSelection = false;
        }
    }
}
