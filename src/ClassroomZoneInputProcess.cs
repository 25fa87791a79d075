/*
 * Zone creation process that tells the game which year level to assign before a zone is created.
 * It does this by dispatching CHANGE_AUTO_YEAR_LEVEL with the year level given at construction.
 */
using Common.Math;
using Common.Signal;
using UnityEngine;

namespace Game
{
    internal class ClassroomZoneInputProcess : ZoneCreationProcess
    {
	    /// <summary>
	    /// Fixed for the lifetime of this process; sent unchanged before every zone this process
	    /// creates.
	    /// </summary>
	    private readonly int yearLevel;

	    public ClassroomZoneInputProcess(TileSelector tileSelector, ZoneSelector zoneSelector, PointerInfoDisplay pointerInfo, int yearLevel) : base(tileSelector, zoneSelector, pointerInfo)
	    {
		    this.yearLevel = yearLevel;
	    }

	    public override bool CloseSubPanelsBeforeStart
	    {
		    get { return false; }
	    }

	    protected override void BeforeCreateZone()
	    {
		    Signal signal = GameSignals.CHANGE_AUTO_YEAR_LEVEL;
		    signal.ClearParameters();
		    signal.AddParameter("YearLevel", this.yearLevel);
		    signal.Dispatch();
	    }
    }
}
