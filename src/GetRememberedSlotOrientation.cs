/*
 * Reports the orientation index of the first listed object found in a remembered slot. objectNames
 * is a '|'-separated list that is split once and cached, so later changes to it are not seen.
 * Names are tried in order, so with Bed|Chair, Bed's entry wins when both are present, and the
 * step fails when none is found.
 */
using Common;

using UnityEngine;

using GoapBrain;

namespace Game {
    [Common.Group("Game.Character")]
    public class GetRememberedSlotOrientation : ComponentAction<Character> {

        public NamedString slotId { get; set; }
        public NamedString objectNames { get; set; }

        [EditorHint("Selection")]
        public NamedInt result { get; set; }

        private string[] objects;

        public override GoapResult Start(GoapAgent agent) {
            base.Start(agent);

            if (objects == null) {
                objects = objectNames.Value.Split(new[] { '|' });
            }

            CharacterSlot slot = CachedComponent.GetRememberedSlot(slotId.Value);
            Assertion.AssertNotNull(slot);

            for (int i = 0; i < objects.Length; ++i) {
                CharacterSlotEntry entry = slot.GetEntry(objects[i]);
                if (entry != null) {
                    result.Value = entry.Orientation.Index;
                    return GoapResult.SUCCESS;
                }
            }

            return GoapResult.FAILED;
        }
    }
}
