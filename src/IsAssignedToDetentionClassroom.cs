/*
 * Planner condition that is true only when the teacher's classroom zone id resolves to a class
 * zone whose Classroom component is flagged as a detention room; a negative id, a missing zone or
 * a missing component each yield false.
 */
using Common;
using GoapBrain;

namespace Game {
    
    [Group("Game.Teacher")]
    public class IsAssignedToDetentionClassroom :
            ComponentConditionResolver<Teacher> {
   
        protected override bool Resolve(GoapAgent agent) {
            base.Resolve(agent);
            int zoneId = CachedComponent.ClassroomZoneId;
            if (zoneId < 0) {
                return false;
            }
            Zone zone = ZoneManager.GetZoneWithId(ZoneType.CLASS.Id, zoneId);
            if (zone == null) {
                return false;
            }

            Classroom classroom = zone.GetComponent<Classroom>();
            if (classroom == null) {
                return false;
            }

            return classroom.IsDetentionRoom;
        }
    }
}
