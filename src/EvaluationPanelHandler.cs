/*
 * Drives the evaluation panel. It grades passing rate, cleanliness and an overall score, and
 * writes each grade and its colour to a label. The passing-rate grade comes from
 * NOTIFY_PASSING_RATE, and the cleanliness grade comes from the cleanliness evaluator's callbacks.
 * Both feed UpdateOverallGrade, which turns them into points and grades the result. The handler
 * also registers two query resolvers, "ResolveEvaluationGrade" and "GetGradeColor", so
 * ExamResultsHandler can grade without a reference to it. Only passingRateGrade is saved and
 * reloaded.
 */
using Common;
using Common.Query;
using Common.Signal;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    internal class EvaluationPanelHandler : SignalHandlerAcademiaComponent
    {

        //
        //  MONO
        //

        //  PRIVATE MEMBERS

        [SerializeField] private EvaluationTablePool tablePool = default;
        [SerializeField] private EvaluationColorPool colorPool = default;
        [SerializeField] private OverallEvaluationTable overallTable = default;
        [SerializeField] private CleanlinessEvaluator cleanlinessEvaluator = default;
        [SerializeField] private Text schoolNameLabel = default;
        [SerializeField] private Text passingRateLabel = default;
        [SerializeField] private Text cleanlinessLabel = default;
        [SerializeField] private Text finalGradeLabel = default;
        [SerializeField] private Button closeButton = default;

        //	PROTECTED

        protected override void Awake()
        {
            base.Awake();

            Assertion.AssertNotNull(tablePool);
            Assertion.AssertNotNull(colorPool);
            Assertion.AssertNotNull(cleanlinessEvaluator);
            Assertion.AssertNotNull(schoolNameLabel);
            Assertion.AssertNotNull(passingRateLabel);
            Assertion.AssertNotNull(cleanlinessLabel);
            Assertion.AssertNotNull(finalGradeLabel);
            Assertion.AssertNotNull(closeButton);
            
            // UpdateOverallGrade shares UpdateCleanliness's float signature. It ignores the value
            // and reads the cleanlinessGrade that UpdateCleanliness stores.
            cleanlinessEvaluator.AddListener(UpdateCleanliness);
            cleanlinessEvaluator.AddListener(UpdateOverallGrade);

            AddSignalListener(GameSignals.OPEN_EVALUATION_PANEL, OnOpen);
            AddSignalListener(GameSignals.OPEN_EVALUATION_PANEL_HIDE_CLOSE_BUTTON, OnOpenHideCloseButton);
            AddSignalListener(GameSignals.NOTIFY_PASSING_RATE, OnPassingRateComputed);
            AddSignalListener(GameSignals.DESERIALIZATION_DONE, OnDeserializationDone);
            AddSignalListener(GameSignals.DAY_CHANGED, OnDayChanged);
            // Both resolvers exist only while this component is alive and are removed in
            // OnDestroy. The grade and colour queries in ExamResultsHandler depend on this Awake
            // having run.
            QuerySystem.RegisterResolver("ResolveEvaluationGrade", (request) =>
            {
                var criteria = request.GetParameter("Criteria") as string;
                // The cast unboxes, so "Rate" must be passed as a float. A boxed int or double
                // throws InvalidCastException.
                var rate = (float)request.GetParameter("Rate");
                return ResolveGrade(criteria, rate);
            });
            QuerySystem.RegisterResolver("GetGradeColor", (request) =>
            {
                var grade = request.GetParameter("Grade") as string;
                return colorPool.FindColor(grade);
            });
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            QuerySystem.RemoveResolver("ResolveEvaluationGrade");
            QuerySystem.RemoveResolver("GetGradeColor");
        }

        //  PRIVATE

        private void OnOpen(ISignalParameters parameters)
        {
            UpdateDisplay();

            // The button is re-shown here because an earlier OnOpenHideCloseButton may have hidden
            // it.
            closeButton.gameObject.Activate();
            var school = QuerySystem.Query<SchoolData>("GetSchoolData");
            Assertion.AssertNotNull(school);
            schoolNameLabel.text = school.Name;
        }

        private void OnOpenHideCloseButton(ISignalParameters parameters)
        {
            // This reuses the normal open path, which runs OnOpen. The button is deactivated after
            // the dispatch so it stays hidden even though OnOpen activates it.
            GameSignals.OPEN_EVALUATION_PANEL.Dispatch();
            closeButton.gameObject.Deactivate();
        }

        /// <summary>
        /// Only cleanliness is recomputed on open. The passing-rate and overall labels keep
        /// whatever the latest signals wrote.
        /// </summary>
        private void UpdateDisplay()
        {
            UpdateCleanliness(cleanlinessEvaluator.SchoolAverageDirt);
        }

        /// <summary>
        /// The passing-rate grade starts as "F" until the first exam results arrive.
        /// cleanlinessGrade stays null until UpdateCleanliness first runs.
        /// </summary>
        private string passingRateGrade = "F";
        private string cleanlinessGrade = default;
        /// <summary>
        /// This flag allows at most one low-hygiene notification per day. OnDayChanged clears it.
        /// </summary>
        private bool lowHygieneNotification = default;

        private void UpdateCleanliness(float averageDirt)
        {
            cleanlinessGrade = UpdateGrade("Cleanliness", averageDirt, cleanlinessLabel);
            if (lowHygieneNotification == false)
            {
                // The notification fires only for grades C, D or F, and only after the school year
                // has started.
                if ((cleanlinessGrade == "C" ||
                     cleanlinessGrade == "D" ||
                     cleanlinessGrade == "F") &&
                    QuerySystem.Query<bool>("HasSchoolYearStarted"))
                {
                    NotificationManager.AddNotification("LowHygieneNotification");
                    lowHygieneNotification = true;
                }
            }
        }

        private void OnPassingRateComputed(ISignalParameters parameters)
        {
            // "Value" must be a boxed float percentage from 0 to 100. ExamResultsHandler sends,
            // for example, 75.0 for 30 passes out of 40 students.
            var rate = (float)parameters.GetParameter("Value");
            passingRateGrade = UpdateGrade("PassingRate", rate, passingRateLabel);
            UpdateOverallGrade(0);
        }

        /// <summary>
        /// After a load, the labels are redrawn from the restored passingRateGrade without
        /// reprocessing exams.
        /// </summary>
        private void OnDeserializationDone(ISignalParameters parameters)
        {
            UpdateGradeLabel(passingRateGrade, passingRateLabel);
            UpdateOverallGrade(0);
        }

        private void OnDayChanged(ISignalParameters parameters)
        {
            lowHygieneNotification = false;
        }

        private string UpdateGrade(string criteria, float rate, Text label)
        {
            var grade = ResolveGrade(criteria, rate);
            UpdateGradeLabel(grade, label);
            return grade;
        }

        private string ResolveGrade(string criteria, float rate)
        {
            var evaluationTable = tablePool.Find(criteria);
            Assertion.AssertNotNull(evaluationTable);
            // The cast truncates toward zero before clamping. For example, 74.9 becomes 74, -3.2
            // becomes -3 and then 0, and 130 becomes 100.
            var roundedValue = Mathf.Clamp((int)rate, 0, 100);
            var entry = evaluationTable.FindEntryInRangeOf(roundedValue);
            // A value that no range covers fails this assertion, and entry is then null.
            Assertion.AssertNotNull(entry, "Can't find table entry for '{0}'.".FormatWith(rate));
            return entry.Evaluation;
        }

        private void UpdateGradeLabel(string grade, Text label)
        {
            label.text = grade;
            label.color = colorPool.FindColor(grade);
        }

        /// <summary>
        /// Each criterion's grade is converted to points and scaled against two "A" grades. For
        /// example, if A gave 4 points, B 3 and C 2, then B plus C is 5 of 8, which is 62.5. That
        /// rate is truncated to 62 and looked up in the "Overall" table.
        /// </summary>
        private void UpdateOverallGrade(float value)
        {
            var totalPoints = overallTable.ResolvePoints(passingRateGrade);
            totalPoints += overallTable.ResolvePoints(cleanlinessGrade);
            var maximumPoints = overallTable.ResolvePoints("A");
            const int CRITERIA_COUNT = 2;
            var maximumTotalPoints = maximumPoints * CRITERIA_COUNT;
            var finalRate = ((float)totalPoints / (float)maximumTotalPoints) * 100.0f;
            UpdateGrade("Overall", finalRate, finalGradeLabel);
        }

        //  Serialization

        [Persist("F")]
        public string PassingRateGrade
        {
            // This property is what the reflection-based writer and loader save and restore. The
            // attribute carries "F", the same value the field starts with.
            get { return passingRateGrade; }
            set { passingRateGrade = value; }
        }

        override public void Serialize(XmlWriter writer)
        {
            EVALUATION_HANDLER_WRITER.WriteProperties(writer, this);
        }

        override public void Deserialize(Common.Xml.SimpleXmlNode node)
        {
            EVALUATION_HANDLER_LOADER.Load(node, this);
        }

        /// <summary>
        /// The writer and loader are built once per type and shared by every instance.
        /// </summary>
        private static readonly InstanceWriter EVALUATION_HANDLER_WRITER =
            new InstanceWriter(typeof(EvaluationPanelHandler));
        private static readonly InstanceLoader EVALUATION_HANDLER_LOADER =
            new InstanceLoader(typeof(EvaluationPanelHandler));
    }
}
