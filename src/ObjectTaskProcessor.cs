using System;
using System.Collections;
using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// Keeps the object instances of one kind and, once per frame, posts a task of one type for
	/// every instance the predicate asks a task for, unless its last task is still open.
	/// </summary>
	internal class ObjectTaskProcessor<T> where T : IObjectDataClass
	{
		private readonly TaskManager taskManager;
		private readonly TaskType taskType;
		private readonly Func<T, bool> shouldCreateTask;

		private readonly List<T> instances = new List<T>();
		private readonly Dictionary<T, Task> taskMap = new Dictionary<T, Task>();

		public ObjectTaskProcessor(TaskManager taskManager, TaskType taskType, Func<T, bool> shouldCreateTask)
		{
			this.taskManager = taskManager;
			this.taskType = taskType;
			this.shouldCreateTask = shouldCreateTask;
		}

		public void Add(T instance)
		{
			instances.Add(instance);
		}

		/// <summary>
		/// The instance's open task is left to the TaskManager, which drops it once the object is
		/// inactive.
		/// </summary>
		public void Remove(T instance)
		{
			instances.Remove(instance);
			taskMap.Remove(instance);
		}

		/// <summary>
		/// Never ends; run it as a micro coroutine.
		/// </summary>
		public IEnumerator Process()
		{
			while (true)
			{
				for (int i = 0; i < instances.Count; ++i)
				{
					T instance = instances[i];
					if (HasOpenTask(instance) || !shouldCreateTask(instance))
					{
						continue;
					}

					Task task = new Task(instance.ObjectData, taskType);
					taskManager.Add(task);
					taskMap[instance] = task;
				}

				yield return null;
			}
		}

		private bool HasOpenTask(T instance)
		{
			Task task;
			return taskMap.TryGetValue(instance, out task) && !task.IsDone && task.IsValid;
		}
	}
}
