/*
 * Tab that shows or hides a student grid. When shown, it reselects the student whose details are
 * open, so the grid highlight matches the panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    internal class StudentExamResultsTab : AcademiaComponent
    {
        [SerializeField] private Toggle toggle = default;
        [SerializeField] private CharacterGrid grid = default;
        [SerializeField] private StudentExamResultsDetailsHandler detailsHandler = default;

        private void Awake()
        {
            Assertion.AssertNotNull(toggle);
            Assertion.AssertNotNull(grid);
            // The grid's initial visibility follows the toggle's starting state.
            grid.gameObject.SetActive(toggle.isOn);
        }

        public bool Toggle
        {
            set
            {
                grid.gameObject.SetActive(value);
                if (value)
                {
                    // The selection is cleared before reselecting. If the details panel has no
                    // selection yet, the grid is left with nothing selected.
                    grid.ClearSelection();
                    if (detailsHandler.SelectedStudentResult != null)
                    {
                        grid.Select(detailsHandler.SelectedStudentResult.Student.Character);
                    }
                }
            }
        }
    }
}
