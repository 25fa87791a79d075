/*
 * Planner action that writes the Id of the Health component's current clinic zone into the result
 * variable, and fails when no clinic zone is set.
 */
using GoapBrain;
using Common;

namespace Game
{
	[Group("Game.Health")]
	public class GetHealthClinicZoneId : ComponentAction<Health>
	{
		[EditorHint("Selection")]
		public NamedInt result { get; set; }

		public override GoapResult Start(GoapAgent agent)
		{
			base.Start(agent);

			if(CachedComponent.CurrentClinicZone == null) return GoapResult.FAILED;

			result.Value = CachedComponent.CurrentClinicZone.Id;
			return GoapResult.SUCCESS;
		}
	}
}
