/*
 * A guard step in a plan that finishes at once. It fails when the tilePosition value is reserved
 * in GlobalReservationManager and succeeds otherwise.
 */
using Common;

using UnityEngine;

using GoapBrain;

namespace Game {

    [Common.Group("Game.Character")]
    public class FailIfGloballyReserved : GoapAtomAction {
        [EditorHint("Selection")]
        public NamedIntVector2 tilePosition { get; set; }

        public override GoapResult Start(GoapAgent agent) {
            base.Start(agent);

            if (GlobalReservationManager.IsPositionReserved(tilePosition.Value)) {
                return GoapResult.FAILED;
            }

            return GoapResult.SUCCESS;
        }
    }
}
