/*
 * GOAP action that stores one of two fixed offsets, chosen at random, in its result variable and
 * always succeeds.
 */
using UnityEngine;

namespace Game{

	[Common.Group("Game.Nurse")]
	public class GetNurseRandomTileOffset : GoapBrain.GoapAtomAction{
		static readonly Vector3[] ENTRIES = new Vector3[]{
			new Vector3(0.3f, 0.25f, 0f),
			new Vector3(-0.3f, 0.25f, 0f)
		};

		public GetNurseRandomTileOffset(){
		}

		[Common.EditorHint("Selection")]
		public Common.NamedVector3 result{ get; set; }

		public override GoapBrain.GoapResult Start(GoapBrain.GoapAgent agent){
			base.Start(agent);

			// Integer Random.Range excludes the upper bound, so the index is 0 or 1.
			result.Value = ENTRIES[Random.Range(0, ENTRIES.Length)];

			return GoapBrain.GoapResult.SUCCESS;
		}
	}
}
