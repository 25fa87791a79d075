/*
 * Condition for a nurse that makes sure her character remembers a medicine cabinet slot under
 * slotId. A remembered slot that still holds a cabinet and can be reached from the character's
 * tile is kept as is. Otherwise a random cabinet in the nurse's zone supplies a random slot, which
 * is remembered, and the condition holds.
 */
using System.Linq;
using UnityEngine;

namespace Game
{
	[Common.Group("Game.Nurse")]
	public class HasMedicineCabinetSlot : GoapBrain.ComponentConditionResolver<Nurse>
	{
		Character character;

		const string MEDICINE_CABINET = "MedicineCabinet";

		public HasMedicineCabinetSlot()
		{
		}

		public Common.NamedString slotId{ get; set; }

		protected override bool Resolve(GoapBrain.GoapAgent agent)
		{
			base.Resolve(agent);

			// The Character is looked up once and reused on later calls.
			if(character == null){
				character = agent.GetComponent<Character>();
			}
			var nurse = CachedComponent;
			var tile = TileUtils.ResolveTile(character.WorldPosition);
			// A character whose position maps to no tile fails the condition.
			if(tile == null){
				return false;
			}

			var slot = character.GetRememberedSlot(slotId.Value);
			if(slot != null && slot.ContainsObject(MEDICINE_CABINET) && TileUtils.CanReach(tile, slot, character)){
				return true;
			}

			// Without a zone there are no cabinets to pick from.
			if(!nurse.HasZoneHandler){
				return false;
			}

			var objects = nurse.ZoneHandler.Zone.GetObjects(MEDICINE_CABINET);
			if(objects == null || !objects.Any()){
				return false;
			}

			// An empty set returns false above, so Range always yields an index ElementAt
			// can use.
			int index = Random.Range(0, objects.Count());
			ObjectData objectData = objects.ElementAt(index);
			CharacterSlot characterSlot = objectData.GetRandomSlot();
			// The new slot replaces any remembered slot under slotId; its reachability is not
			// checked here.
			character.RememberSlot(slotId.Value, characterSlot);

			return true;
		}
	}
}
