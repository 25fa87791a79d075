/*
 * Keeps a UI label showing the total student count. The label starts at 0 and refreshes on every
 * student added or removed signal, querying GetStudentCount and formatting the result with comma
 * separators.
 */
using Common;
using Common.Query;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class StudentCountDisplay : SignalHandlerAcademiaComponent
    {
        [SerializeField] private Text countLabel = null;

        protected override void Awake()
        {
            base.Awake();

            countLabel.text = "0";
            AddSignalListener(GameSignals.STUDENT_ADDED, UpdateDisplay);
            AddSignalListener(GameSignals.STUDENT_REMOVED, UpdateDisplay);
        }

        private void UpdateDisplay(ISignalParameters parameters)
        {
            int count = QuerySystem.Query<int>("GetStudentCount");
            countLabel.text = TextUtils.AsCommaSeparated(count);
        }
    }
}
