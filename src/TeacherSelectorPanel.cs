/*
 * A teacher-picking panel opened by a signal that carries a classroom and a reply signal. Opening
 * shows the classroom's current teacher and clears the new-teacher display. It then recycles old
 * entries and builds one pooled selector per teacher from the GetAllTeachers query. Choosing an
 * entry updates the new-teacher display. Select then sends the chosen teacher's id on the reply
 * signal and closes the panel.
 */
using System.Collections.Generic;

using Common;
using Common.Query;
using Common.Signal;
using Common.Utils;

using UnityEngine;
using UnityEngine.UI;

namespace Game {
  internal class TeacherSelectorPanel : AcademiaComponent {
    [SerializeField] private RectTransform gridRect;
    [SerializeField] private PrefabManager pool;
    [SerializeField] private ToggleGroup toggleGroup;
    [SerializeField] private CurrentTeacherDisplay currentTeacherDisplay;
    [SerializeField] private CurrentTeacherDisplay newTeacherDisplay;

    private SimpleList<TeacherSelector> selectors = new SimpleList<TeacherSelector>();

    /// <summary>
    /// The reply signal comes from the opening parameters. Select dispatches on it, so OnOpen must
    /// run before Select.
    /// </summary>
    private Signal signalOnSelect;

    private void Awake() {
      Assertion.AssertNotNull(gridRect);
      Assertion.AssertNotNull(pool);
      Assertion.AssertNotNull(currentTeacherDisplay);
      Assertion.AssertNotNull(newTeacherDisplay);

      GameSignals.OPEN_TEACHER_SELECTOR.AddListener(OnOpen);
      GameSignals.SELECT_HIRED_TEACHER.AddListener(OnSelectorSelected);
    }

    private void OnDestroy() {
      GameSignals.OPEN_TEACHER_SELECTOR.RemoveListener(OnOpen);
      GameSignals.SELECT_HIRED_TEACHER.RemoveListener(OnSelectorSelected);
    }

    private void OnOpen(ISignalParameters parameters) {
      Classroom classroom = (Classroom)parameters.GetParameter("Classroom");
      Teacher assignedForClassroom = TeachersManager.GetTeacherWithId(classroom.Teacher);
      currentTeacherDisplay.UpdateDisplay(assignedForClassroom);
      newTeacherDisplay.UpdateDisplay(null);

      signalOnSelect = parameters.GetParameter("SelectionSignal") as Signal;
      Assertion.AssertNotNull(signalOnSelect);

      // Old entries go back to the pool before new ones are requested, so reopening does not stack
      // duplicates in the grid.
      ClearSelectors();

      IEnumerable<Teacher> teachers = QuerySystem.Query<IEnumerable<Teacher>>("GetAllTeachers");
      foreach (Teacher t in teachers) {
        AddSelector(t);
      }
    }

    private void ClearSelectors() {
      for (int i = 0; i < selectors.Count; i++) {
        selectors[i].Recycle();
      }
      selectors.Clear();
    }

    private void AddSelector(Teacher teacher) {
      GameObject newSelectorObject = pool.Request("SelectTeacherSelector");
      TeacherSelector newSelector = newSelectorObject.GetComponent<TeacherSelector>();
      newSelector.Init(teacher, teacher.Id, toggleGroup);

      selectors.Add(newSelector);

      TeacherMedalsDisplay medalsDisplay = newSelectorObject.GetComponent<TeacherMedalsDisplay>();
      medalsDisplay.UpdateDisplay(teacher);

      // Pooled objects are parented under the grid and their scale is reset to one. SetParent
      // keeps world scale by default, which can change the local scale inside a scaled UI
      // hierarchy.
      newSelectorObject.transform.SetParent(gridRect);
      newSelectorObject.transform.localScale = VectorUtils.ONE;
    }

#region UI Callbacks
    public void Select() {
      // -1 marks no selection, and the first entry whose toggle is on wins. If none is on, Select
      // returns without dispatching or closing.
      int teacherId = -1;

      for (int i = 0; i < selectors.Count; i++) {
        if (selectors[i].IsOn) {
          teacherId = selectors[i].TeacherId;
          break;
        }
      }

      if (teacherId < 0) {
        return;
      }

      signalOnSelect.ClearParameters();
      signalOnSelect.AddParameter("TeacherId", teacherId);
      signalOnSelect.Dispatch();

      GameSignals.CLOSE_TEACHER_SELECTOR.Dispatch();
    }
#endregion

    private void OnSelectorSelected(ISignalParameters parameters) {
      Teacher selectedTeacher = (Teacher)parameters.GetParameter("TeacherData");
      newTeacherDisplay.UpdateDisplay(selectedTeacher);
    }
  }
}
