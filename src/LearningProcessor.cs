/*
 * Awards subject learning points to students once per hour. Execute walks every student and looks
 * up the schedule entry for the hour that just ended. ProcessLearning grants points only for a
 * class held in a classroom zone with a matching teacher, and adds a bonus based on motivation.
 */
using UnityEngine;

using Common.Query;

namespace Game
{
    internal class LearningProcessor
    {
        private readonly StudentManager studentManager;
        private readonly TeachersManager teachersManager;
    
        public LearningProcessor(StudentManager studentManager, TeachersManager teacherManager)
        {
            this.studentManager = studentManager;
            this.teachersManager = teacherManager;
        }
    
        public void Execute(int hour)
        {
            for (int i = 0; i < studentManager.StudentCount; i++)
            {
                Student student = studentManager.GetStudentAt(i);
                // hour - 1 selects the slot that just finished, so points are given for time
                // already spent in class.
                ScheduleEntry entry = student.Schedule.ResolveSchedule(hour - 1);
                if (entry == null)
                {
                    continue;
                }
            
                ProcessLearning(student, entry);
            }
        }
    
        private void ProcessLearning(Student student, ScheduleEntry entry)
        {
            if (entry.Subject.FreeTime || entry.Subject.MealTime)
            {
                return;
            }
        
            if (entry.ClassroomZoneId < 0)
            {
                // Student is visiting a different zone than the class
                return;
            }

            Teacher teacher = FindTeacherWithSchedule(entry);
            if (teacher == null)
            {
                // No teacher, no learning.
                return;
            }
 
            // The teacher's ability is added to the student's motivation, and the sum is clamped
            // to 0..100 so it can be compared with the roll.
            int motivationValue = student.Motivation.Value + teacher.TeachingAbility;
            motivationValue = Mathf.Clamp(motivationValue, 0, 100);

            // Unity's integer Random.Range excludes the maximum, so the roll is 0..100.
            int percent = Random.Range(0, 101);

            int bonus = 0;

            if (percent <= motivationValue)
            {
                // A roll at or under motivation earns roll / 20 + 1 extra points, from 1 to 6. For
                // example, motivation 60 and a roll of 45 give a bonus of 3 and 4 points in total,
                // while a roll of 75 gives only the base point.
                bonus = percent / 20 + 1;
            }

            int points = 1 + bonus;

            student.SubjectLearning.AddPoints(entry.SubjectId, points);
        }

        private Teacher FindTeacherWithSchedule(ScheduleEntry entry)
        {
            int teacherCount = teachersManager.CharacterCount;
            for (int i = 0; i < teacherCount; i++)
            {
                Teacher teacher = teachersManager.GetCharacterByIndex(i);
                // The teacher's entry is resolved at the student's start time, and the first
                // teacher teaching the same subject in the same zone is returned.
                ScheduleEntry teacherScheduleEntry = teacher.Schedule.ResolveSchedule(entry.TimeFrom);
                if (teacherScheduleEntry == null)
                {
                    continue;
                }
            
                if (entry.SubjectId.Equals(teacherScheduleEntry.SubjectId) && 
                    entry.ClassroomZoneId == teacherScheduleEntry.ClassroomZoneId)
                {
                    return teacher;
                }
            }
        
            return null;
        }
    
    }

}
