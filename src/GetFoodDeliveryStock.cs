/*
 * Raises the GET_FOOD_DELIVERY_STOCK signal when started and reports success at once, so the
 * action never returns RUNNING and keeps no state between runs.
 */
using GoapBrain;

namespace Game {
    [Common.Group("Game.Worker")]
    class GetFoodDeliveryStock : ComponentAction<Character> {

        /**============================================================================================================*/
        public GetFoodDeliveryStock() {
        }
        /**============================================================================================================*/
        public override GoapResult Start(GoapAgent agent) {
            base.Start(agent);
            GameSignals.GET_FOOD_DELIVERY_STOCK.Dispatch();
            return GoapResult.SUCCESS;
        }
    }
}
