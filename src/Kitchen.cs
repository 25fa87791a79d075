/*
 * Records, for each kitchen zone, which cook has reserved a tile for cleaning, keyed by the tile
 * position's hash code. Dictionary.Add throws when the same key is reserved twice, so a tile must
 * be cleared before it is reserved again. Clearing asserts that the same cook made the
 * reservation.
 */
using System.Collections.Generic;
using Common;
using Common.Math;
using UnityEngine;

namespace Game {
	internal class Kitchen : ZoneStaffHandler<Cook> {

		private Dictionary<int, Cook> cleaningReservationMap = new Dictionary<int, Cook>();

		public Kitchen() {
		}

		public override void Init(Zone zone) {
			Assertion.Assert((ZoneType.KITCHEN.Id).EqualsString(zone.Type));
			base.Init(zone);
		}

		public void ReserveForCleaning(IntVector2 tilePosition, Cook cook) {
			Assertion.Assert(Zone.Contains(tilePosition));

			cleaningReservationMap.Add(tilePosition.GetHashCode(), cook);
		}
		public void ClearReservedCleaning(IntVector2 tilePosition, Cook cook) {
			int hashCode = tilePosition.GetHashCode();
			Cook reservedCook = cleaningReservationMap.Find(hashCode);
			Assertion.Assert(cook == reservedCook);

			cleaningReservationMap.Remove(tilePosition.GetHashCode());
		}

		public Cook GetCleaningReservee(IntVector2 tilePosition) {
			return cleaningReservationMap.Find(tilePosition.GetHashCode());
		}
	}
}
