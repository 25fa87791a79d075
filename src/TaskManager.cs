/*
 * Holds tasks in a binary heap ordered by TaskComparator and lets doers walk them. Each added task
 * gets a back-reference to this manager, so priority changes and completion re-sift it in the
 * heap. Every five seconds an integrity check frees tasks whose doers dropped them and pops done
 * or invalid tasks off the root; the CLEAR_ALL signal empties everything.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Common.Signal;
using JalnoRix.Utils;
using UnityEngine;

namespace Game {
    [RequireComponent(typeof(Common.Signal.SignalIntegrityHandler))]
    public class TaskManager : SignalHandlerAcademiaComponent, ITaskManager {
        private static readonly BinaryHeapComparator<Task>
            TASK_COMPARATOR = new TaskComparator();

        private BinaryHeap<Task> taskHeap =
            new BinaryHeap<Task>(TASK_COMPARATOR);

        [SerializeField] private List<Task> debugTaskList = new List<Task>();

        protected override void Awake() {
            base.Awake();
            InvokeRepeating(nameof(DoIntegrityCheck), 5.0f, 5.0f);
            AddSignalListener(GameSignals.CLEAR_ALL, Clear);
        }

        private void Clear(ISignalParameters parameters) {
            taskHeap.Clear();
            debugTaskList.Clear();
        }


        public void Add(Task task) {
            taskHeap.Add(task);
            // The TaskManager setter asserts it was null, so a task can belong to only one
            // manager.
            task.TaskManager = this;
        }

        private void DoIntegrityCheck() {
            FixTasks();
            ClearDoneOrInvalidTasks();
        }


        protected void ClearDoneOrInvalidTasks() {
            if (taskHeap.IsEmpty()) {
                return;
            }
            Task task = taskHeap.RootValue;
            // Stops at the first live root; done or invalid tasks deeper in the heap stay until
            // they reach the root.
            while (!taskHeap.IsEmpty() && (task.IsDone || !task.IsValid)) {
                taskHeap.RemoveRoot();
                task = taskHeap.RootValue;
            }
        }

        /// <summary>
        /// Fix broken tasks.<br/>
        /// <br/>
        /// When a Task is set as Assigned, but its Doer doesn't have a task,
        /// set it to unassigned so that else can use it.
        /// </summary>
        private void FixTasks() {
            // A task that still names a doer which no longer holds a live task is released so
            // another doer can reserve it.
            taskHeap.BreadthFirstTraversal((Task task) => {
                if (task.Doer != null && !task.IsDone && task.IsValid
                    && !task.Doer.HasTask
                ) {
                    Debug.Log("Fix unclaimed task");
                    task.Release(task.Doer);
                }
                // don't stop iteration
                return false;
            });
            // Hands FixWhere the done-or-invalid test, since IsValid can turn false without any
            // Reorder call, ahead of ClearDoneOrInvalidTasks working from the root.
            taskHeap.FixWhere((Task task) => task.IsDone || !task.IsValid);
        }

        public void TraverseTasks(Func<Task, bool> visitor) {
            taskHeap.BreadthFirstTraversal(visitor);
        }

        public void Reorder(Task task) {
            taskHeap.Fix(task);
        }

        public bool HasPendingTask {
            get {
                bool result = false;
                // Stops at the first task that is unassigned, valid and unfinished.
                taskHeap.BreadthFirstTraversal((Task task) => {
                    if (task.Doer == null && task.IsValid && !task.IsDone) {
                        result = true;
                        return true;
                    }
                    return false;
                });
                return result;
            }
        }
    }
}
