using Common;

namespace Game
{
	/// <summary>
	/// Per-object data of a trash can: the litter janitors put in it, up to a small trash can's
	/// capacity; while it holds any, a DISPOSE_TRASH_BIN task has a janitor empty it into the
	/// dumpster.
	/// </summary>
	internal class TrashCan : ObjectDataClassAdapter
	{
		private static readonly IntGameVariable TRASH_CAN_SMALL_CAPACITY = new IntGameVariable("TrashCanSmallCapacity");

		private TaskManager taskManager;
		private Task task;
		private int content;

		/// <summary>
		/// A loaded can that holds litter gets its task again.
		/// </summary>
		public void Init(TaskManager taskManager)
		{
			this.taskManager = taskManager;
			UpdateTask();
		}

		[Persist]
		public int Content
		{
			get { return content; }
			set { content = value; }
		}

		public int Room
		{
			get { return TRASH_CAN_SMALL_CAPACITY.Value - content; }
		}

		public void AddContent(int amount)
		{
			content += amount;
			UpdateTask();
		}

		/// <summary>
		/// Empties the can and gives what it held.
		/// </summary>
		public int TakeContent()
		{
			int taken = content;
			content = 0;
			return taken;
		}

		private void UpdateTask()
		{
			if (content > 0 && (task == null || task.IsDone))
			{
				task = new Task(ObjectData, ObjectData.GetRandomSlot(), TaskType.DISPOSE_TRASH_BIN);
				taskManager.Add(task);
			}
		}
	}
}
