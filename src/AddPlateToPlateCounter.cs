/*
 * A one-step GOAP action that finds the slot the character remembers under slotId, takes the
 * PlateCounter object held in that slot and adds one plate to it. It asserts after each lookup and
 * then reports success at once.
 */
using Common;

using GoapBrain;

namespace Game {
    [Common.Group("Game.Character")]
    public class AddPlateToPlateCounter : ComponentAction<Character> {

        public NamedString slotId { get; set; }

        public override GoapResult Start(GoapAgent agent) {
            base.Start(agent);

            CharacterSlot slot = CachedComponent.GetRememberedSlot(slotId.Value);
            Assertion.AssertNotNull(slot);

            ObjectData objectData = slot.GetObject("PlateCounter");
            Assertion.AssertNotNull(objectData);

            PlateCounter plateCounter = objectData.GetComponent<PlateCounter>();
            Assertion.AssertNotNull(plateCounter);

            plateCounter.AddPlate();

            return GoapResult.SUCCESS;
        }
    }
}
