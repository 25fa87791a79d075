/*
 * Zone creation for toilets of one gender. Overriding BeforeCreateZone dispatches
 * CHANGE_TOILET_AUTO_GENDER with the gender given at construction. Starting this mode does not
 * close sub-panels.
 */
namespace Game
{
    internal class ToiletZoneInputProcess : ZoneCreationProcess
    {
        private readonly Gender gender;

        public ToiletZoneInputProcess(TileSelector tileSelector, ZoneSelector zoneSelector, PointerInfoDisplay pointerInfo, Gender gender)
            : base(tileSelector, zoneSelector, pointerInfo)
        {
            this.gender = gender;
        }

        public override bool CloseSubPanelsBeforeStart => false;

        protected override void BeforeCreateZone()
        {
            Common.Signal.Signal signal = GameSignals.CHANGE_TOILET_AUTO_GENDER;
            signal.ClearParameters();
            signal.AddParameter("Gender", gender);
            signal.Dispatch();
        }
    }
}
