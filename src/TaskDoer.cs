/*
 * Gives a character one task at a time from the ITaskManager set through Init.
 * ReserveAvailableTask walks the manager's tasks and links the first eligible one through
 * AssignTask, which sets both the task's doer and currentTask; ReleaseTask, MarkCurrentTaskAsDone
 * and AddCurrentTaskToFailed undo that link. Tasks that failed are skipped until ClearFailedTasks
 * runs. Separately, the component tracks what the character carries and keeps the matching hands
 * animation playing, and it saves and loads through a writer and loader shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Common;
using Common.Query;
using Common.Xml;
using JalnoRix.AStar;
using UnityEngine;

namespace Game {
    /// <summary>
    /// A component that retrieves tasks and assigns it to the character.
    /// </summary>
    public class TaskDoer : AcademiaComponent, ICharacterObserver {
        /// <summary>
        /// Must be positive, as checked in Awake, because ComputeRealtimeWorkDuration divides by
        /// it.
        /// </summary>
        [SerializeField] private float effortRate = 1.0f;
        private Task currentTask;
        /// <summary>
        /// Inspector mirror of currentTask, kept in step by Assign and SetTaskToNull.
        /// </summary>
        [SerializeField] private Task debugCurrentTask;
        /// <summary>
        /// Tasks this doer gave up on; reservation skips them until ClearFailedTasks empties the
        /// set.
        /// </summary>
        private HashSet<Task> failedTasks = new HashSet<Task>();
        private float secondsPerGameMinute;
        [SerializeField] private string objectCarried;
        private CarryType carryType;
        private ITaskManager taskManager;
        private Character character;
        private Tile currentTile;
        /// <summary>
        /// Optional extra filter used by reservation and CanDoCurrentTask; null accepts every task.
        /// </summary>
        private Func<Task, bool> taskReservationCondition;

        private static readonly InstanceWriter WRITER =
            new InstanceWriter(typeof(TaskDoer));

        private static readonly InstanceLoader LOADER =
            new InstanceLoader(typeof(TaskDoer));

        protected virtual void Awake() {
            Assertion.Assert(effortRate > 0f);
            character = GetComponent<Character>();
            Assertion.AssertNotNull(character);
            // Registering as an observer is what delivers OnHandsAnimationStopped, which restarts
            // the carry animation.
            character.AddObserver(this);
        }

        private void Start() {
            secondsPerGameMinute =
                QuerySystem.Query<float>("GetSecondsPerGameMinute");
            Assertion.Assert(secondsPerGameMinute > 0);
        }

        public override void ResetStates() {
            base.ResetStates();
            // Releasing first frees the task, still linked to this doer, for other doers.
            if (HasTask) {
                ReleaseTask();
            }
            objectCarried = null;
            taskManager = null;
            carryType = null;
        }

        public void Init(ITaskManager taskManager) {
            this.taskManager = taskManager;
        }

        /// <summary>
        /// Converts game minutes of effort into real seconds: effort 30 at rate 1.5 is 20 game
        /// minutes, and at 2 seconds per game minute that gives 40 seconds.
        /// </summary>
        public float ComputeRealtimeWorkDuration(float effortRequired) {
            return effortRequired / effortRate * secondsPerGameMinute;
        }

        public void Assign(Task newTask) {
            Assertion.Assert(!HasTask, this);
            Assertion.Assert(newTask.Doer == this, this);

            currentTask = newTask;
            debugCurrentTask = newTask;
        }

        /// <summary>
        /// A done or invalid current task counts as no task, even before currentTask is cleared.
        /// </summary>
        public bool HasTask => currentTask != null
                               && !currentTask.IsDone
                               && currentTask.IsValid;

        public Task Task => currentTask;

        public bool Carrying => !string.IsNullOrEmpty(objectCarried);

        public Task CurrentTask => currentTask;

        [Persist]
        public string ObjectCarried {
            get => objectCarried;
            set => objectCarried = value;
        }

        [Persist]
        public CarryType CarryType {
            get => carryType;
            set {
                // A non-null type starts the carry animation at once; null is only stored, and
                // UnmarkAsCarrying stops the animation itself.
                carryType = value;
                if (carryType != null) {
                    PlayCarryAnimation();
                }
            }
        }

        private void PlayCarryAnimation() {
            carryType.SetCarryItemSprite(Character, ObjectCarried);
            Character.PlayHandsAnimation(carryType.AnimationClipName);
        }

        public void OnHandsAnimationStopped(Character character) {
            if (Carrying) {
                PlayCarryAnimation();
            }
        }

        public void MarkAsCarrying(string objectToCarry, string carryTypeId) {
            MarkAsCarrying(objectToCarry, CarryType.Convert(carryTypeId));
        }


        /// <summary>
        /// objectCarried has to be set before CarryType, because the CarryType setter draws the
        /// carried sprite from ObjectCarried.
        /// </summary>
        public void MarkAsCarrying(string objectToCarry, CarryType carryType) {
            objectCarried = objectToCarry;
            CarryType = carryType;
        }

        public void UnmarkAsCarrying() {
            objectCarried = null;
            CarryType = null;
            Character.StopHandsAnimation();
        }

        private void SetTaskToNull() {
            currentTask = null;
            debugCurrentTask = null;
        }

        public void ReleaseTask() {
            // Task.Release asserts the task's doer is this one, so this must only run while
            // currentTask is set and linked here.
            Task.Release(this);
            SetTaskToNull();
            Assertion.Assert(!HasTask);
        }

        public bool ReserveAvailableTask() {
            if (taskManager == null) {
                Debug.Log("TaskDoer: No taskManager assigned.");
                return false;
            }
            // Any held task is dropped first, so each call picks again and may end up with a
            // different task.
            if (HasTask) {
                ReleaseTask();
            }

            // The visitor returns true to stop the walk, so reservation ends at the first eligible
            // task in the heap's breadth-first order.
            taskManager.TraverseTasks(ReserveTaskTraversal);
            return HasTask;
        }

        private bool ReserveTaskTraversal(Task task) {
            if (HasTask) {
                return true;
            }

            // Skips tasks that are finished, held by another doer or invalid, then tasks in
            // failedTasks, then tasks the reservation condition rejects.
            if (task.IsDone || task.Assigned || !task.IsValid) {
                return false;
            }
            if (failedTasks.Contains(task)) {
                return false;
            }
            
            if (taskReservationCondition != null) {
                if (!taskReservationCondition(task)) {
                    return false;
                }
            }

            AssignTask(this, task);
            return true;
        }

        public void SetTaskReservationCondition(Func<Task, bool> taskReservationCondition) {
            this.taskReservationCondition = taskReservationCondition;
        }

        public bool CanDoCurrentTask() {
            Assertion.Assert(HasTask);
            if (taskReservationCondition != null) {
                return taskReservationCondition(CurrentTask);
            }
            return true;
        }

        protected virtual Reachability<Tile> GetReachability(Task task) {
            return character.Reachability;
        }

        public virtual void MarkCurrentTaskAsDone() {
            // Marking done before releasing lets the manager reorder the task toward removal;
            // ReleaseTask still works because it goes through currentTask rather than HasTask.
            currentTask.MarkAsDone();
            ReleaseTask();
        }

        public void AddCurrentTaskToFailed() {
            // Only a live task is recorded, and it is then released so other doers may take it.
            if (HasTask) {
                failedTasks.Add(currentTask);
                ReleaseTask();
            }
        }

        public bool HasFailedTasks() {
            return failedTasks.Count > 0;
        }

        public void ClearFailedTasks() {
            failedTasks.Clear();
        }


        public static void AssignTask(TaskDoer doer, Task task) {
            // The task's doer is set before Assign because Assign asserts that newTask.Doer is
            // this doer.
            Assertion.Assert(!task.Assigned);
            task.AssignDoer(doer);
            doer.Assign(task);
        }

        public Character Character => character;

        public bool HasPendingTasks {
            get {
                if (taskManager == null) {
                    return false;
                }
                return taskManager.HasPendingTask;
            }
        }

        public override void Serialize(XmlWriter writer) {
            WRITER.Write(writer, this);
        }

        public override void Deserialize(SimpleXmlNode node) {
            LOADER.Load(node, this);
        }
    }
}
