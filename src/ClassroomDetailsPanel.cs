/*
 * Shows and edits one classroom's details. The OPEN_CLASSROOM_DETAILS signal carries a zone; the
 * panel looks up its classroom and fills in the name, detention toggle, year level and teacher.
 * The setters and the year buttons write straight back to the Classroom. Teacher choice goes out
 * as OPEN_TEACHER_SELECTOR, with TEACHER_FOR_CLASSROOM_SELECTED as the reply signal, which
 * OnTeacherSelected handles.
 */
using Common;
using Common.Signal;
using Common.Query;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    class ClassroomDetailsPanel : AcademiaComponent
    {
        [SerializeField] InputField nameField;
        [SerializeField] Text yearLevel;
        [SerializeField] Toggle detentionToggle;
        [SerializeField] CurrentTeacherDisplay currentTeacherDisplay;
        /// <summary>
        /// One position per entry of YearLevel.ALL; the index is always the year level minus 1.
        /// </summary>
        IndexCursor yearLevelCursor = new IndexCursor(YearLevel.ALL.Length);

        Classroom classroom;

        void Awake()
        {
            Assertion.AssertNotNull(nameField);
            Assertion.AssertNotNull(yearLevel);
            Assertion.AssertNotNull(detentionToggle);
            Assertion.AssertNotNull(currentTeacherDisplay);

            GameSignals.OPEN_CLASSROOM_DETAILS.AddListener(OnOpen);
            GameSignals.TEACHER_FOR_CLASSROOM_SELECTED.AddListener(OnTeacherSelected);
        }

        void OnDestroy()
        {
            GameSignals.OPEN_CLASSROOM_DETAILS.RemoveListener(OnOpen);
            GameSignals.TEACHER_FOR_CLASSROOM_SELECTED.RemoveListener(OnTeacherSelected);
        }

        void OnOpen(ISignalParameters parameters)
        {
            // ensure it's always resolved even if the panel is already opened, because the content may change
            Zone zone = parameters.GetParameter("Zone") as Zone;
            classroom = ClassroomManager.GetClassroomWithZone(zone);
            Assertion.AssertNotNull(classroom);

            nameField.text = classroom.Name;
            detentionToggle.isOn = classroom.IsDetentionRoom;
            // For example, year level 3 puts the cursor at index 2.
            yearLevelCursor.CurrentIndex = classroom.YearLevel - 1;
            UpdateYearLevelText();

            // The display is updated in both branches; passing null replaces whatever teacher was
            // shown before.
            Teacher teacher = TeachersManager.GetTeacherWithId(classroom.Teacher);
            if (teacher != null)
            {
                currentTeacherDisplay.UpdateDisplay(teacher);
            }
            else
            {
                currentTeacherDisplay.UpdateDisplay(null);
            }
        }

        void UpdateYearLevelText()
        {
            yearLevel.text = classroom.YearLevelDescription;
        }

        void OnTeacherSelected(ISignalParameters parameters)
        {
            Assertion.AssertNotNull(classroom);

            // AssignTeacher updates the classroom and both teachers' schedules before the display
            // is refreshed.
            int teacherId = (int)parameters.GetParameter("TeacherId");
            classroom.AssignTeacher(teacherId);
            
            Teacher teacher = TeachersManager.GetTeacherWithId(teacherId);
            currentTeacherDisplay.UpdateDisplay(teacher);
        }

        public void OpenTeacherSelection()
        {
            Signal signal = GameSignals.OPEN_TEACHER_SELECTOR;
            signal.ClearParameters();
            signal.AddParameter("Classroom", classroom);
            // The selector is told which signal to send back, so its choice returns to
            // OnTeacherSelected.
            signal.AddParameter("SelectionSignal", GameSignals.TEACHER_FOR_CLASSROOM_SELECTED);
            signal.Dispatch();
        }

        public string ClassroomName
        {
            set { classroom.Name = value; }
        }

        public bool IsDetentionRoom
        {
            set
            {
                classroom.IsDetentionRoom = value;
                // Sent after the flag changes, so listeners see the new value when they count
                // detention rooms.
                GameSignals.DETENTION_ROOM_COUNT_CHANGED.Dispatch();
            }
        }

        /// <summary>
        /// Moves the cursor, converts its index back to a one-based level, then refreshes the label
        /// from the classroom.
        /// </summary>
        public void NextYearLevel()
        {
            yearLevelCursor.MoveNext();
            classroom.YearLevel = yearLevelCursor.CurrentIndex + 1;
            UpdateYearLevelText();
        }

        public void PreviousYearLevel()
        {
            yearLevelCursor.MovePrevious();
            classroom.YearLevel = yearLevelCursor.CurrentIndex + 1;
            UpdateYearLevelText();
        }
    }
}
