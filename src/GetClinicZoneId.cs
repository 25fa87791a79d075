/*
 * GOAP action that copies the nurse's handler zone id into the selected result variable and always
 * succeeds.
 */
using Common;
using UnityEngine;

namespace Game
{
	[Common.Group("Game.Nurse")]
	public class GetClinicZoneId : GoapBrain.ComponentAction<Nurse>
	{

		public GetClinicZoneId()
		{
		}

		[Common.EditorHint("Selection")]
		public NamedInt result{ get; set; }

		public override GoapBrain.GoapResult Start(GoapBrain.GoapAgent agent)
		{
			base.Start(agent);

			result.Value = CachedComponent.HandlerZoneId;

			return GoapBrain.GoapResult.SUCCESS;
		}
	}
}
