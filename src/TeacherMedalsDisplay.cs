/*
 * Shows one medal per degree level for a teacher. It hides all medals first, so a lower degree
 * leaves no medals lit from a previous teacher.
 */
using Common;

using UnityEngine;

namespace Game {
  public class TeacherMedalsDisplay : AcademiaComponent {
    [SerializeField] private GameObject[] degreeMedals;

    private void Awake() {
      Assertion.Assert(degreeMedals.Length == 3);
    }

    public void UpdateDisplay(Teacher teacher) {
      Hide();

      Assertion.Assert(teacher.Degree > 0);
      // Degree 2 lights medals 0 and 1. Awake checks that there are exactly three.
      for (int i = 0; i < teacher.Degree; i++) {
        degreeMedals[i].Activate();
      }
    }

    public void Hide() {
      for (int i = 0; i < degreeMedals.Length; i++) {
        degreeMedals[i].Deactivate();
      }
    }
  }
}
