using UnityEngine;
using GoapBrain;
using Common;
using Common.Query;

namespace Game
{
	/// <summary>
	/// Targets the character's current clinic zone instead of a zoneId set from outside.
	/// </summary>
	[Group("Game.Health")]
	public class HasObjectSlotInClinic : HasSlotInZone
	{
		private Health health = null;

		protected override bool Resolve(GoapAgent agent)
		{
			CacheComponent(agent);

			if(health == null)
			{
				health = agent.GetComponent<Health>();
			}

			// A character with no clinic zone cannot have a slot.
			if(health.CurrentClinicZone == null)
			{
				return false;
			}

			// If the patient is already inside a slot, use that slot
			Tile tile = TileUtils.ResolveTile(CachedComponent.SelfTransform.position);
			// IsUsableSlot checks reachability from the tile that base.Resolve would set.
			currentTile = tile;
			if(tile != null)
			{
				IQueryRequest request = QuerySystem.Start("GetCharacterSlotAtTilePosition");
				request.AddParameter("TilePosition", tile.Position);

				CharacterSlot slot = QuerySystem.Complete<CharacterSlot>(request);
				if(slot != null && ContainsOneOfTargetObjects(slot) && IsUsableSlot(slot))
				{
					CachedComponent.RememberSlot(slotId.Value, slot);
					return true;
				}
			}

			// Narrows the base zone search to the clinic.
			zoneId.Value = health.CurrentClinicZone.Id;
			return base.Resolve(agent);
		}
	}
}
