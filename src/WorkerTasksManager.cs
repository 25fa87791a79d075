/*
 * Turns game signals into worker tasks and adds them to the inherited task list. Placed objects
 * that are worker tasks or dismantle markers become object tasks. Carry-food and move requests
 * become their own task types. Tasks for objects whose layout blocks movement get raised priority.
 * Finish signals only set a flag, and the done or invalid tasks are cleared on the next Update.
 */
using Common;
using Common.Math;
using Common.Query;
using Common.Signal;
using Common.Utils;

namespace Game
{
    class WorkerTasksManager : TaskManager
	{
        private bool workerTaskFinished = false;

        private readonly SimpleList<Task> tasksForRemoval = new SimpleList<Task>();

        protected override void Awake()
		{
			base.Awake();

            // These four listeners are removed again in OnDestroy.
            GameSignals.OBJECT_ADDED.AddListener(CheckAddTask);
            GameSignals.WORKER_TASK_FINISHED.AddListener(OnWorkerTaskFinished);
            GameSignals.ADD_CARRY_FOOD_DELIVERY_TASK.AddListener(AddCarryFoodDeliveryTask);
            GameSignals.ADD_MOVE_TASK.AddListener(AddMoveObjectTask);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

            GameSignals.OBJECT_ADDED.RemoveListener(CheckAddTask);
            GameSignals.WORKER_TASK_FINISHED.RemoveListener(OnWorkerTaskFinished);
            GameSignals.ADD_CARRY_FOOD_DELIVERY_TASK.RemoveListener(AddCarryFoodDeliveryTask);
            GameSignals.ADD_MOVE_TASK.RemoveListener(AddMoveObjectTask);
		}

        /// <summary>
        /// Dismantle markers over blocking objects rank higher. For example, a base object priority
        /// of P becomes P + 2.
        /// </summary>
        private void CheckAddTask(ISignalParameters parameters)
        {
            var objectData = parameters.GetParameter("ObjectData") as ObjectData;
            if (!IsObjectTask(objectData)) return;

            var newTask = new Task(objectData, TaskType.OBJECT);
            if (objectData.IsDismantleMarker() && HasPhysicalBlocker(objectData))
            {
                newTask.Priority = TaskType.OBJECT.Priority + 2;
            }
            Add(newTask);
        }

        private static bool IsObjectTask(ObjectData objectData)
        {
            if (objectData.TileData.WorkerTask) return true;

            if (objectData.IsDismantleMarker()) return true;

            return false;
        }

        /// <summary>
        /// Scans every layout cell and returns at the first BLOCK flag. A 2×3 layout checks at most
        /// 6 cells.
        /// </summary>
        private static bool HasPhysicalBlocker(ObjectData objectData)
        {
            var layout = objectData.TileData.Layout;
            for (int i = 0; i < layout.Width; i++)
            {
                for (int k = 0; k < layout.Height; k++)
                {
                    if (layout.ContainsFlag(i, k, TileItemFlags.BLOCK)) return true;
                }
            }

            return false;
        }

	    /// <summary>
	    /// The cleanup is deferred to here, so several finish signals in one frame lead to a single
	    /// ClearDoneOrInvalidTasks call.
	    /// </summary>
	    private void Update()
	    {
	        if (workerTaskFinished)
	        {
	            ClearDoneOrInvalidTasks();
	            workerTaskFinished = false;
	        }
        }

        private void OnWorkerTaskFinished(ISignalParameters parameters)
        {
            workerTaskFinished = true;
        }

        private void AddCarryFoodDeliveryTask(ISignalParameters parameters)
        {
            var targetTile = parameters.GetParameter("Tile") as Tile;
            var newTask = new Task(targetTile, TaskType.CARRY_FOOD_DELIVERY);

            Add(newTask);
        }

        /// <summary>
        /// The target tile comes from the signal's tile position. Blocking objects get the move
        /// priority plus 1.
        /// </summary>
        private void AddMoveObjectTask(ISignalParameters parameters)
        {
            var objectData = parameters.GetParameter("ObjectData") as ObjectData;
            var position = parameters.GetParameter("TilePosition") as IntVector2;
            var targetTile = TileUtils.ResolveTile(position);

            var newTask = new Task(objectData, targetTile, TaskType.MOVE_OBJECT);
            if (HasPhysicalBlocker(objectData))
            {
                newTask.Priority = TaskType.MOVE_OBJECT.Priority + 1;
            }

            Add(newTask);
        }
	}
}
