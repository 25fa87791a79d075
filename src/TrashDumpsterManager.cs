using System.Collections.Generic;
using Common;
using Common.Signal;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Maps dumpster objects to TrashDumpster instances and saves them; the trash truck's collection
	/// gives the janitors a DISPOSE_TRASH_TO_DUMPSTER task for each small trash can's worth, or part
	/// of one, a dumpster holds, to carry it to the truck.
	/// </summary>
	internal class TrashDumpsterManager : ObjectDataToClassMapper<TrashDumpster>
	{
		private static readonly IntGameVariable TRASH_CAN_SMALL_CAPACITY = new IntGameVariable("TrashCanSmallCapacity");

		[SerializeField]
		private TaskManager taskManager;

		private readonly List<Task> tasks = new List<Task>();

		protected override void Awake()
		{
			base.Awake();
			Assertion.AssertNotNull(taskManager);
			AddSignalListener(GameSignals.START_TRASH_COLLECTION, OnStartTrashCollection);
		}

		/// <summary>
		/// The tasks of an earlier collection not yet done count against what a dumpster holds, so
		/// no task is left without a bag's worth to take.
		/// </summary>
		private void OnStartTrashCollection(ISignalParameters parameters)
		{
			Tile truckTile = parameters.GetParameter("Tile") as Tile;
			tasks.RemoveAll(task => task.IsDone || !task.IsValid);
			foreach (TrashDumpster dumpster in Instances)
			{
				int bags = Mathf.CeilToInt(dumpster.Content / (float)TRASH_CAN_SMALL_CAPACITY.Value)
					- tasks.FindAll(task => task.ObjectData == dumpster.ObjectData).Count;
				for (int i = 0; i < bags; i++)
				{
					Task task = new Task(dumpster.ObjectData, truckTile, TaskType.DISPOSE_TRASH_TO_DUMPSTER);
					tasks.Add(task);
					taskManager.Add(task);
				}
			}
		}
	}
}
