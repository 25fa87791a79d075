namespace Game
{
	/// <summary>
	/// Whether the nurse holds a patient's treatment task; it never reserves one.
	/// </summary>
	[Common.Group("Game.Nurse")]
	public class NurseHasTask : GoapBrain.ComponentConditionResolver<Nurse>
	{
		public NurseHasTask()
		{
		}

		protected override bool Resolve(GoapBrain.GoapAgent agent)
		{
			base.Resolve(agent);

			return CachedComponent.TaskDoer.HasTask;
		}
	}
}
