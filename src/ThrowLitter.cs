/*
 * GOAP action in which a character who fails a discipline roll drops litter on their tile and has
 * misbehaviour recorded on their Delinquency. Every path returns success, so the plan continues
 * whether or not any littering happened.
 */
using Common;
using UnityEngine;

namespace Game {
	[Group("Game.Discipline")]
	class ThrowLitter : GoapBrain.ComponentAction<Character> {
		private static readonly IntGameVariable LITTERING_MISBEHAVIOUR_DAMAGE = new IntGameVariable("LitteringMisbehaviourDamage");
		private bool resolved;
		private Discipline discipline;
		private Delinquency delinquency;

		public override GoapBrain.GoapResult Start(GoapBrain.GoapAgent agent) {
			base.Start(agent);
			// The Discipline and Delinquency lookups are done once per action instance and cached,
			// including a null result.
			if(!resolved) {
				discipline = agent.GetComponent<Discipline>();
				delinquency = agent.GetComponent<Delinquency>();
				resolved = true;
			}

			if(discipline == null) {
				return GoapBrain.GoapResult.SUCCESS;
			}

			// Litter is only thrown when the roll fails.
			if(!discipline.DisciplineCheck) {
				AddLitter();
				if(delinquency != null) {
					delinquency.AddMisbehaviour(LITTERING_MISBEHAVIOUR_DAMAGE.Value);
				}
				return GoapBrain.GoapResult.SUCCESS;
			}

			return GoapBrain.GoapResult.SUCCESS;
		}

		private void AddLitter() {
			TileGrid grid = TileUtils.ResolveTileGrid();
			Tile tile = grid.ResolveTileAtWorld(CachedComponent.WorldPosition);

			if(!Litter.CanBeLittered(tile)) {
				return;
			}

			TileItem item = tile.GetItem("Items");

			// CanBeLittered has already ruled out any other item, so an existing item here is
			// incremented and a new litter object is only added to an empty Items slot.
			if(item != null) {
				if(item.Data.Id.EqualsString("Litter")) {
					item.ObjectData.GetComponent<Litter>().Increment();
				}
			} else {
				ObjectsManager.AddObject("Litter", tile.Position, ObjectOrientation.DOWN);
			}
		}
	}
}
