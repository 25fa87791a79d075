using System;

namespace Game {

    /// <summary>
    /// Represents a type of game task manager.
    /// </summary>
    public interface ITaskManager {

        /// <summary>
        /// Visits tasks by the specified visitor.
        /// </summary>
        /// <param name="visitor">predicate which is invoked for each task</param>
        void TraverseTasks(Func<Task, bool> visitor);


        /// <summary>
        /// Returns whether there is any pending task or not.
        /// </summary>
        /// <value>true if there is any pending task left, false otherwise</value>
        bool HasPendingTask { get; }
    }
}
