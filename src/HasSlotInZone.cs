/*
 * Finds a slot on the named objects of one zone, chosen by type and id, that this character may
 * use and can reach from its current tile. The first such slot is stored on the character under
 * the slot id. Resolve sets the current tile and the object-name array before picking the random
 * or the in-order search. The usability test is virtual so subclasses can change it.
 */
using System.Linq;

using Common;
using GoapBrain;
using Common.Math;
using Common.Utils;
using Random = UnityEngine.Random;

namespace Game
{
	/// <remarks>
	/// Given a zone as a type input to the condition, this class checks if
	/// there is a free slot in the zone with predefined name (also input to the condition) 
	/// where the slot can be reached by the character
	/// </remarks>
	[Group("Game.Zone")]
	public class HasSlotInZone : GoapBrain.ComponentConditionResolver<Game.Character>
	{
		/// <summary>
		/// Built from the pipe-separated object names, for example "Bed|Chair" gives two names. It
		/// is built only once, so later changes to objectNames are not seen.
		/// </summary>
		private string[] objects;

		/// <summary>
		/// Set on every Resolve and read by IsUsableSlot as the start point of the reachability
		/// check.
		/// </summary>
		protected Tile currentTile = null;


		public NamedString slotId { get; set; }

		public NamedString zoneType { get; set; }

		public NamedInt zoneId { get; set; }

		public NamedString objectNames { get; set; }

		public NamedBool resolveRandomly { get; set; }

		protected override bool Resolve(GoapAgent agent)
		{
			base.Resolve(agent);

			var zone = ZoneManager.GetZoneWithId(zoneType.Value, zoneId.Value);
			if (null == zone) return false;

			currentTile = TileUtils.ResolveTile(CachedComponent.WorldPosition);
			if (null == currentTile) return false;

			CacheObjectList();

            if (resolveRandomly.Value)
			{
                return ResolveSlotRandomly(zone);
            }
			else
			{
                return ResolveSlotDeterministically(zone);
            }
		}

        /// <summary>
        /// For each name, makes as many random picks as there are objects, each time a random
        /// object and then a random slot. Because picks repeat, a usable slot can be missed, and
        /// the call then falls through to the next name.
        /// </summary>
        private bool ResolveSlotRandomly(Zone zone)
		{
			for (int i = 0; i < objects.Length; i++)
			{
                var zoneObjects = zone.GetObjects(objects[i]);
                if (null == zoneObjects) continue;

				int count = zoneObjects.Count();
				for (int k = 0; k < count; k++)
                {
					var obj = zoneObjects.ElementAt(Random.Range(0, zoneObjects.Count()));

                    var slot = obj.GetRandomSlot();
                    if (!IsUsableSlot(slot)) continue;

                    CachedComponent.RememberSlot(slotId.Value, slot);

                    return true;
                }
			}

			return false;
		}

        /// <summary>
        /// Walks names, objects and slots in order and takes the first usable slot.
        /// </summary>
        private bool ResolveSlotDeterministically(Zone zone)
        {
            for (int i = 0; i < objects.Length; i++)
			{
                var zoneObjects = zone.GetObjects(objects[i]);
                if (null == zoneObjects) continue;

                foreach (var obj in zoneObjects)
				{
					var slots = obj.Slots;
					foreach (var slot in slots)
					{
						if (!IsUsableSlot(slot)) continue;

						CachedComponent.RememberSlot(slotId.Value, slot);

						return true;
					}
				}
			}

            return false;
        }

        /// <summary>
        /// A slot is rejected when it is null or when its tile's zone does not allow the
        /// character's gender. Otherwise it must be free or already held by this character, and
        /// reachable from currentTile.
        /// </summary>
        protected virtual bool IsUsableSlot(CharacterSlot slot)
        {
			var character = CachedComponent;

			if (slot == null)
			{
				return false;
			}
			
			var zone = slot.Tile.Zone;
			if(zone != null && !zone.IsAllowed(character.Gender))
			{
				return false;
			}
		
			return slot != null &&
				(!slot.Occupied || slot.IsOccupiedBy(character.gameObject)) &&
				TileUtils.CanReach(currentTile, slot, CachedComponent);
        }

		private void CacheObjectList()
		{
			if (null == objects)
			{
				objects = objectNames.Value.Split('|');
			}
		}
		
		/// <summary>
		/// Calls CacheObjectList itself so it also works when Resolve has not filled the array yet.
		/// </summary>
		protected bool ContainsOneOfTargetObjects(CharacterSlot slot)
		{
			CacheObjectList();
			
			for (int i = 0; i < objects.Length; i++)
			{
				if (slot.ContainsObject(objects[i]))
				{
					return true;
				}
			}
			
			return false;
		}
	}
}
