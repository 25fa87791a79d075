/*
 * Resolves the position of a slot the character remembers. The step fails, logging an error, when
 * the slot id resolves to no slot. It also fails when the slot is occupied by something other than
 * this agent's GameObject. A free slot or one this agent holds yields its position.
 */
using Common;

using GoapBrain;

using UnityEngine;

namespace Game {
    [Common.Group("Game.Character")]
    class GetRememberedSlotPosition : ComponentAction<Character> {
        public NamedString slotId { get; set; }

        [EditorHint("Selection")]
        public NamedIntVector2 result { get; set; }

        public override GoapResult Start(GoapAgent agent) {
            base.Start(agent);

            Assertion.AssertNotEmpty(slotId.Value);

            CharacterSlot slot = CachedComponent.GetRememberedSlot(slotId.Value);
            if (slot == null) {
                if (agent.IsDebug) {
                    Debug.Log("Failed because no slot");
                }

                Debug.LogError("Check resolver for {0} slot. It might be mismatched.".FormatWith(slotId.Value));

                return GoapResult.FAILED;
            }

            if (slot.Occupied && !slot.IsOccupiedBy(agent.gameObject)){
                if (agent.IsDebug) {
                    Debug.Log("Failed because reserved slot");
                }
                
                return GoapResult.FAILED;
            }

            result.Value = slot.Position;
            return GoapResult.SUCCESS;
        }
    }
}
