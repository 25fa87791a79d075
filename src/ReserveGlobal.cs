/*
 * GOAP action that reserves its tile position for the acting character through
 * RESERVE_GLOBAL_POSITION and reports success at once; GlobalReservationManager asserts that the
 * tile was free.
 */
using UnityEngine;
using Common;
using Common.Signal;
using NodeCanvas.Framework;
using GoapBrain;

namespace Game
{
    [Group("Game.Character")]
    public class ReserveGlobal : ComponentAction<Character>
    {
        public NamedIntVector2 tilePosition { get; set; }

        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);

            Signal signal = GameSignals.RESERVE_GLOBAL_POSITION;

            signal.ClearParameters();
            signal.AddParameter("TilePosition", tilePosition.Value);
            // The acting Character is recorded as the holder, and it is checked later against the
            // tile it stands on.
            signal.AddParameter("Character", CachedComponent);
            signal.Dispatch();

            return GoapResult.SUCCESS;
        }
    }

}
