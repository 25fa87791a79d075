/*
 * Paths the character to a random slot on one of the named objects in a zone chosen by type and
 * id. When the move finishes, the character is turned to the orientation stored in that slot's
 * entry for the chosen object. ResolveSlot fills the slot and object-name fields that OnFinish
 * later reads.
 */
using Common;
using GoapBrain;
using Common.Math;

namespace Game
{
	[Group("Game.Zone")]
	public class MoveToSlotInSpecificZone : PathMoverAction
	{
		/// <summary>
		/// Split once from the pipe-separated names and reused on later Starts.
		/// </summary>
		private string[] objects;

		/// <summary>
		/// Kept so that OnFinish can look up the slot entry under the same name that produced the
		/// slot.
		/// </summary>
		private string resolvedObject;
		private CharacterSlot slot;

		public NamedString zoneType { get; set; }

		public NamedInt zoneId { get; set; }

		public NamedString objectNames { get; set; }


		public override GoapResult Start(GoapAgent agent)
		{
			base.Start(agent);
			if (!Initialized)
			{
				Init(CachedComponent.Reachability);
			}

			if (null == objects)
			{
				objects = objectNames.Value.Split('|');
			}

			var currentTile = TileUtils.ResolveTile(CachedComponent.WorldPosition);
			if (null == currentTile) return GoapResult.FAILED;

			var zone = ZoneManager.GetZoneWithId(zoneType.Value, zoneId.Value);
			if (null == zone) return GoapResult.FAILED;

			ResolveSlot(zone);
			if (null == slot) return GoapResult.FAILED;

			SetPath(currentTile, slot.Tile);
			Begin();

			return GoapResult.RUNNING;
		}

		/// <summary>
		/// Takes the first name whose random object provides a random slot. The slot field is null
		/// when no name succeeds.
		/// </summary>
		private void ResolveSlot(Zone zone)
		{
			// Reset so a failed search reports null and does not keep the slot from a previous
			// Start.
			slot = null;
			for (int i = 0; i < objects.Length; i++)
			{
				var obj = zone.GetRandomObject(objects[i]);
				if (null == obj) continue;

				slot = obj.GetRandomSlot();
				if (null == slot) continue;

				resolvedObject = objects[i];
				break;
			}
		}

		/// <summary>
		/// Runs after the path mover finishes. It relies on the slot and object name stored by the
		/// last successful Start.
		/// </summary>
		protected override void OnFinish()
		{
			base.OnFinish();

			var entry = slot.GetEntry(resolvedObject);
			if (null != entry)
			{
				CachedComponent.Orientation = entry.Orientation;
			}
		}
	}
}
