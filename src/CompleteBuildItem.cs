/*
 * Completes the worker's current build or dismantle task in one step. It first broadcasts removal
 * of the task's object data. It then dispatches either a dismantle signal for that data or an add
 * signal that places the resolved tile item at the data's minimum position and orientation.
 * Finally it marks the task done.
 */
using GoapBrain;

namespace Game {
    [Common.Group("Game.Worker")]
    class CompleteBuildItem : ComponentAction<Worker> {

        /**============================================================================================================*/
        public CompleteBuildItem() {
        }
        /**============================================================================================================*/
        public override GoapResult Start(GoapAgent agent) {
            base.Start(agent);
            // An invalid task fails the action before any signal is sent.
            if(!CachedComponent.CurrentTask.IsValid) {
                return GoapResult.FAILED;
            }
            var removeSignal = GameSignals.REMOVE_OBJECT;
            // The signal comes from a static field, so parameters left by an earlier dispatch are
            // cleared before new ones are added.
            removeSignal.ClearParameters();
            removeSignal.AddParameter("ObjectData", CachedComponent.CurrentTask.ObjectData);
            removeSignal.Dispatch();

            var parameters = CachedComponent.CurrentTask.ObjectData.Parameters;
            // Only a TaskType parameter equal to "Dismantle" takes the dismantle branch; null
            // parameters go to the add branch.
            if(parameters != null && parameters.Get("TaskType").Equals("Dismantle")) {
                var desmantleSignal = GameSignals.DISMANTLE_OBJECT;
                desmantleSignal.ClearParameters();
                desmantleSignal.AddParameter("DismantleData", CachedComponent.CurrentTask.ObjectData);
                desmantleSignal.Dispatch();
            }
            else {
                var addSignal = GameSignals.ADD_OBJECT;
                addSignal.ClearParameters();
                var staticData = TileUtils.ResolveStaticData(CachedComponent.CurrentTask.BuildItem);
                addSignal.AddParameter("TileItemStaticData", staticData);
                addSignal.AddParameter("MinTilePosition", CachedComponent.CurrentTask.ObjectData.MinPos);
                addSignal.AddParameter("Orientation", CachedComponent.CurrentTask.ObjectData.Orientation);
                addSignal.Dispatch();
            }

            CachedComponent.MarkCurrentTaskAsDone();
            return GoapResult.SUCCESS;
        }
    }
}
