using Common;

using GoapBrain;

namespace Game {
    [Common.Group("Game.Character")]
    class TakeFoodFromCounter : ComponentAction<Character> {

        public NamedString slotId { get; set; }

        /// <summary>
        /// Takes a portion (and its plate) from the food counter at the remembered slot; fails while
        /// the counter is empty.
        /// </summary>
        public override GoapResult Start(GoapAgent agent) {
            base.Start(agent);

            CharacterSlot slot = CachedComponent.GetRememberedSlot(slotId.Value);
            Assertion.AssertNotNull(slot);

            ObjectData objectData = slot.GetObject("FoodCounter");
            Assertion.AssertNotNull(objectData);

            FoodCounter foodCounter = objectData.GetComponent<FoodCounter>();
            Assertion.AssertNotNull(foodCounter);

            if (foodCounter.IsEmpty) {
                return GoapResult.FAILED;
            }
            foodCounter.TakeFood();

            return GoapResult.SUCCESS;
        }
    }
}
