/*
 * Holds one class zone's student seats along with its name, year level, teacher id and detention
 * flag. Live seats are kept in slotMap, keyed by tile. Seats read from a save wait in loadedSlots
 * until a seat is added on the same tile, so a reservation survives a reload. Setting Name,
 * Teacher or YearLevel notifies the zone. AssignTeacher moves a teacher here, rewriting the
 * schedules of both the previous and the new teacher and clearing the new teacher's old classroom.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Common;
using Common.Exceptions;
using Common.Math;
using Common.Query;
using Common.Signal;
using UnityEngine;

namespace Game
{
    public class Classroom : ZoneComponentAdapter
    {
        string name;
        /// <summary>
        /// -1 means no teacher; HasTeacher tests for zero or more.
        /// </summary>
        int teacher = -1;
        /// <summary>
        /// One-based. ClassroomDetailsPanel maps it to a cursor index of level minus 1.
        /// </summary>
        int yearLevel = 1;
        IntVec2Dictionary<StudentSlot> slotMap = new IntVec2Dictionary<StudentSlot>();

        /// <summary>
        /// Saved seats waiting to be claimed by AddStudentSlot on the same tile.
        /// </summary>
        readonly IntVec2Dictionary<StudentSlot> loadedSlots = new IntVec2Dictionary<StudentSlot>();
        bool isDetentionRoom;

        IntVector2 firstOccupyPos = new IntVector2();

        public void ClearStudentsSlots()
        {
            slotMap.Clear();
        }

        /// <summary>
        /// Asserts that the tile has no seat yet; a tile holds at most one seat.
        /// </summary>
        public void AddStudentSlot(IntVector2 position)
        {
            Assertion.Assert(!slotMap.Contains(position));
            slotMap.Add(position, ResolveStudentSlot(position));
        }

        /// <summary>
        /// Asserts that a seat exists at the tile before removing it.
        /// </summary>
        public StudentSlot RemoveStudentSlot(IntVector2 position)
        {
            StudentSlot slot = slotMap.Get(position);
            Assertion.AssertNotNull(slot);
            slotMap.Remove(position);
            return slot;
        }

        /// <summary>
        /// A loaded seat is taken out of loadedSlots as it is used, so a second add on the same
        /// tile gets a fresh slot.
        /// </summary>
        StudentSlot ResolveStudentSlot(IntVector2 position)
        {
            StudentSlot loadedSlot = null;
            if (loadedSlots.TryGet(position, out loadedSlot))
            {
                loadedSlots.Remove(position);
                loadedSlot.Position = position; // just to make sure.
                return loadedSlot;
            }
            else
            {
                return new StudentSlot(position);
            }
        }

        public void ClearLoadedSlots()
        {
            loadedSlots.Clear();
        }

        public void AddLoadedStudentSlot(StudentSlot slot)
        {
            loadedSlots.Add(slot.Position, slot);
        }

        public StudentSlot GetStudentSlot(IntVector2 position)
        {
            StudentSlot slot = null;
            if (slotMap.TryGet(position, out slot))
            {
                return slot;
            }

            return null;
        }

        /// <summary>
        /// A classroom counts only when it has at least one seat and its zone is usable.
        /// </summary>
        public bool Valid
        {
            get { return slotMap.Count > 0 && Zone.IsUsable; }
        }

        /// <summary>
        /// Returns the first unreserved seat in slotMap's iteration order, or null when all seats
        /// are taken.
        /// </summary>
        public StudentSlot GetEmptySlot()
        {
            foreach (StudentSlot slot in slotMap.Items)
            {
                if (!slot.Reserved)
                {
                    return slot;
                }
            }

            return null;
        }

        public int GetAvailableSlotCount()
        {
            int count = 0;
            foreach (StudentSlot slot in slotMap.Items)
            {
                if (!slot.Reserved)
                {
                    count++;
                }
            }

            return count;
        }

        public int SlotCount
        {
            get { return slotMap.Count; }
        }

        public IEnumerable<StudentSlot> SlotMapEntries
        {
            get { return slotMap.Items; }
        }

        [Persist("")]
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                NotifyZoneChanged();
            }
        }

        [Persist(-1)]
        public int Teacher
        {
            get { return teacher; }
            set
            {
                teacher = value;
                NotifyZoneChanged();
            }
        }

        [Persist(1)]
        public int YearLevel 
        { 
            get { return yearLevel; }
            set
            {
                yearLevel = value;
                NotifyZoneChanged();
            }
        }

        void NotifyZoneChanged()
        {
            if (Zone != null)
            {
                Zone.NotifyChanged();
            }
        }

        public StudentSlot GetSlotReservedBy(int studentId)
        {
            foreach (StudentSlot slot in slotMap.Items)
            {
                if (slot.ReserveeStudentId == studentId)
                {
                    return slot;
                }
            }

            return null;
        }

        public string YearLevelDescription
        {
            get { return Game.YearLevel.Convert(yearLevel).LocalizedDescription; }
        }

        /// <summary>
        /// Writes the field directly, so unlike the Teacher setter it sends no zone notification.
        /// </summary>
        public void ClearTeacher()
        {
            teacher = -1;
        }

        public bool HasTeacher
        {
            get { return teacher >= 0; }
        }

        [Persist(false)]
        public bool IsDetentionRoom
        {
            get { return isDetentionRoom; }
            set { isDetentionRoom = value; }
        }

        /// <summary>
        /// The previous teacher's schedule entries are set to null and replanned first. The new id
        /// is then stored, the new teacher is taken off any other classroom, and last the new
        /// teacher's schedule is pointed here and replanned.
        /// </summary>
        public void AssignTeacher(int newTeacherId)
        {
            if (Teacher >= 0)
            {
                Teacher prevTeacher = TeachersManager.GetTeacherWithId(Teacher);
                prevTeacher.Schedule.SetAllEntriesAt(null);
                prevTeacher.GoalSelector.ClearAndReplan();
            }
            
            Teacher = newTeacherId;
            Teacher newTeacher = TeachersManager.GetTeacherWithId(newTeacherId);
            RemoveTeacherFromPreviousClassroom(newTeacher, this);
            newTeacher.Schedule.SetAllEntriesAt(this);
            newTeacher.GoalSelector.ClearAndReplan();
        }

        /// <summary>
        /// Does nothing if the teacher has no classroom zone id (negative), if it already equals
        /// this classroom's zone, or if no classroom is found for it.
        /// </summary>
        static void RemoveTeacherFromPreviousClassroom(Teacher teacher, Classroom newClassroom)
        {
            int prevClassZoneId = teacher.ClassroomZoneId;
            if (prevClassZoneId < 0)
            {
                // the teacher is not teaching currently.
                return;
            }

            if (prevClassZoneId == newClassroom.ZoneId)
            {
                // the teacher is already in!
                return;
            }

            Zone prevClass = ZoneManager.GetZoneWithId(ZoneType.CLASS.Id, prevClassZoneId);
            Classroom previousClassroom = ClassroomManager.GetClassroomWithZone(prevClass);
            if (previousClassroom == null)
            {
                return;
            }

            previousClassroom.ClearTeacher();
        }
    }
}
