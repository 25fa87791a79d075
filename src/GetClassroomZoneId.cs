/*
 * Planner action that copies the teacher's classroom zone id into result and fails when that id is
 * negative, meaning no schedule entry names a classroom.
 */
using Common;
using GoapBrain;

namespace Game {
    [Group("Game.Teacher")]
    public class GetClassroomZoneId : ComponentAction<Teacher> {
        [EditorHint("Selection")]
        public NamedInt result { get; set; }

        public override GoapResult Start(GoapAgent agent) {
            base.Start(agent);
            result.Value = CachedComponent.ClassroomZoneId;
            if (result.Value < 0) {
                return GoapResult.FAILED;
            }
            return GoapResult.SUCCESS;
        }
    }
}
