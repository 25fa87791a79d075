/*
 * Assigns cooks to kitchen zones entirely through its generic base class.
 */
using Common.Signal;
using UnityEngine;
using Common;

namespace Game {
	internal class KitchenZoneManager : ZonesStaffAssignmentManager<Cook, Kitchen> {

		public KitchenZoneManager() : base() {
		}
	}
}
