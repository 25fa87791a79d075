/*
 * Binds nurses to clinic zones through the generic staff assignment manager and adds no behaviour
 * of its own.
 */
namespace Game{
	class ClinicZoneManager : ZonesStaffAssignmentManager<Nurse, Clinic>{
		public ClinicZoneManager(){
		}
	}
}
