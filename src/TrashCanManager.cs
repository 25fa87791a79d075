using UnityEngine;

namespace Game
{
	/// <summary>
	/// Maps trash can objects to TrashCan instances and saves them; each can makes its emptying task
	/// in the janitors' task manager.
	/// </summary>
	internal class TrashCanManager : ObjectDataToClassMapper<TrashCan>
	{
		[SerializeField]
		private TaskManager taskManager;

		protected override void Awake()
		{
			base.Awake();
			Assertion.AssertNotNull(taskManager);
		}

		protected override void InstanceAdded(TrashCan instance)
		{
			base.InstanceAdded(instance);
			instance.Init(taskManager);
		}
	}
}
