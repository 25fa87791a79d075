/*
 * Shows or hides the start-school-year button. It listens for the year actually starting and for
 * the started and not-started notices sent after a load. OnDestroy removes the same three
 * listeners so the signals stop calling a destroyed object.
 */
using Common;
using Common.Query;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    internal class SchoolMainHudHandler : AcademiaComponent
    {
        [SerializeField] private Button startSchoolYearButton = null;
    
        private void Awake()
        {
            Assertion.AssertNotNull(startSchoolYearButton);
        
            GameSignals.SCHOOL_YEAR_STARTED.AddListener(HideButton);
            GameSignals.NOTIFY_SCHOOL_YEAR_STARTED.AddListener(HideButton);
            GameSignals.NOTIFY_SCHOOL_YEAR_NOT_STARTED.AddListener(ShowButton);
        }

        private void OnDestroy()
        {
            GameSignals.SCHOOL_YEAR_STARTED.RemoveListener(HideButton);
            GameSignals.NOTIFY_SCHOOL_YEAR_STARTED.RemoveListener(HideButton);
            GameSignals.NOTIFY_SCHOOL_YEAR_NOT_STARTED.RemoveListener(ShowButton);
        }
        
        private void HideButton(ISignalParameters parameters)
        {
            // Deactivate and Activate toggle the whole button object, not just its interactable
            // state.
            startSchoolYearButton.gameObject.Deactivate();
        }
                
        private void ShowButton(ISignalParameters parameters)
        {
            startSchoolYearButton.gameObject.Activate();
        }
    
    }
}
