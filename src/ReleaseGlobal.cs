/*
 * GOAP action that releases a tile reservation by dispatching RELEASE_GLOBAL_POSITION with its
 * tile position, which GlobalReservationManager handles, and succeeds at once.
 */
using UnityEngine;
using Common;
using Common.Signal;
using NodeCanvas.Framework;
using GoapBrain;

namespace Game
{
    [Group("Game.Character")]
    public class ReleaseGlobal : ComponentAction<Character>
    {
        public NamedIntVector2 tilePosition { get; set; }

        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);

            Signal signal = GameSignals.RELEASE_GLOBAL_POSITION;

            // The signal is a shared instance, so earlier parameters are cleared before new ones
            // are added.
            signal.ClearParameters();
            signal.AddParameter("TilePosition", tilePosition.Value);
            signal.Dispatch();
            
            return GoapResult.SUCCESS;
        }
    }

}
