/*
 * Orders tasks for the task heap. Done or invalid tasks count as lesser so they gather at the root
 * for removal, then the higher Priority wins, then the earlier Timestamp; for example priority 10
 * beats 5, and two priority-5 tasks go oldest first.
 */
using System;
using JalnoRix.Utils;

namespace Game {
    internal class TaskComparator : BinaryHeapComparator<Task> {
        public bool IsSameInstance(Task a, Task b) {
            return a == b;
        }

        public bool LesserThan(Task a, Task b) {
            bool aIsDoneOrInvalid = a.IsDone || !a.IsValid;
            bool bIsDoneOrInvalid = b.IsDone || !b.IsValid;
            if (aIsDoneOrInvalid && !bIsDoneOrInvalid) {
                return true;
            }
            if (!aIsDoneOrInvalid && bIsDoneOrInvalid) {
                return false;
            }
            
            if (a.Priority == b.Priority) {
                // if tasks have equal priorities, then the one with the
                // highest wait time has the priority
                return DateTime.Compare(a.Timestamp, b.Timestamp) < 0;
            }
            
            return a.Priority > b.Priority;
        }
    }
}
