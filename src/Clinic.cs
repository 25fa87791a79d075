/*
 * Nurse staff handler for a clinic zone; Init asserts that the zone's type is the clinic type
 * before the base setup runs.
 */
using Common;
using UnityEngine;

namespace Game{
	public class Clinic : ZoneStaffHandler<Nurse>{
		public Clinic(){
		}

		public override void Init(Zone zone){
			Assertion.Assert(ZoneType.CLINIC.Id.EqualsString(zone.Type));
			base.Init(zone);
		}
	}
}
