/*
 * Tracks transfer students queued per year level and delivers them on a fixed day cycle. Each
 * year-level entry reports count changes to OnCountChanged, which recomputes the cached tuition
 * and transferee totals and the labels. Once the school year has started, each day change advances
 * polledDay. At hour 7, if the interval has elapsed, students and tuition are delivered and the
 * count restarts; at hour 17 a notice warns a day ahead. polledDay changes refresh the arrival
 * label, a query resolver exposes the arriving count, and entries and PolledDay are saved to and
 * loaded from XML.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using Common;
using Common.Math;
using Common.Query;
using Common.Signal;
using Common.Utils;
using Common.Xml;
using System.Xml;
using UniRx;

namespace Game
{
    public class TransfereeAdmissionsHandler : SignalHandlerAcademiaComponent
    {
        private static readonly IntGameVariable TRANSFEREES_ARRIVAL_DAY_INTERVAL = new IntGameVariable("TransfereesArrivalDayInterval");

        private static readonly InstanceWriter HANDLER_WRITER = new InstanceWriter(typeof(TransfereeAdmissionsHandler));
        private static readonly InstanceWriter ENTRY_WRITER = new InstanceWriter(typeof(TransfereeAdmissionEntry));
        
        private static readonly InstanceLoader HANDLER_LOADER = new InstanceLoader(typeof(TransfereeAdmissionsHandler));
        private static readonly InstanceLoader ENTRY_LOADER = new InstanceLoader(typeof(TransfereeAdmissionEntry));

        [SerializeField]
        private TransfereeAdmissionRowDisplay[] entryDisplays;

        [SerializeField]
        private Text totalSubsidyLabel;

        [SerializeField]
        private Text tuitionIncomeLabel;

        [SerializeField]
        private Text arrivalLabel;

        private SimpleList<TransfereeAdmissionEntry> entries = new SimpleList<TransfereeAdmissionEntry>();

        [SerializeField]
        private ReactiveProperty<int> polledDay = new ReactiveProperty<int>(0);
        [Persist(0)]
        public int PolledDay
        {
            get
            {
                return polledDay.Value;
            }

            set
            {
                // Only assignments through this property are capped at the interval; the day
                // handler increments the backing value directly and can push it past the interval.
                polledDay.Value = Mathf.Min(value, TRANSFEREES_ARRIVAL_DAY_INTERVAL.Value);
            }
        }

        /// <summary>
        /// Cached by OnCountChanged and read at arrival, by the hour-17 notice and by the query
        /// resolver.
        /// </summary>
        private int totalTuition;
        private int totalTransferees;

        protected override void Awake()
        {
            base.Awake();

            // Each year level needs one display. Entry i gets year level i+1, which Deserialize
            // relies on when it indexes entries by YearLevel minus one.
            Assertion.Assert(entryDisplays.Length == YearLevel.ALL.Length);

            for (int i = 0; i < YearLevel.ALL.Length; ++i)
            {
                TransfereeAdmissionEntry entry = new TransfereeAdmissionEntry();
                entry.YearLevel = i + 1;
                entry.StudentCount = 0;
                entry.SubscribeToStudentCount(OnCountChanged);

                entryDisplays[i].Init(entry);

                entries.Add(entry);
            }

            // A UniRx ReactiveProperty pushes its current value to a new subscriber, so the
            // arrival label is filled right away.
            polledDay.Subscribe(OnPolledDayChanged);

            AddSignalListener(GameSignals.DAY_CHANGED, OnDayChanged);
            AddSignalListener(GameSignals.HOUR_CHANGED, OnHourChanged);
            AddSignalListener(GameSignals.OPEN_TRANSFEREE_ADMISSIONS, OnOpen);
            AddSignalListener(GameSignals.CLEAR_ALL, ResetEntries);

            // Register query resolver
            QuerySystem.RegisterResolver("GetArrivingStudentsCount", delegate(IQueryRequest request)
            {
                // Reports arrivals only when the count sits exactly at the interval. With an
                // interval of 7, polledDay 7 returns totalTransferees, while 6 or 8 returns 0.
                if (polledDay.Value == TRANSFEREES_ARRIVAL_DAY_INTERVAL.Value)
                {
                    return totalTransferees;
                }

                return 0;
            });
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Unregister query resolver
            QuerySystem.RemoveResolver("GetArrivingStudentsCount");
        }
        private void OnDayChanged(ISignalParameters parameters)
        {
            if (!HasSchoolYearStarted())
            {
                return;
            }

            // If hour 7 has not reset it, this can climb past the interval; the >= check below and
            // the label clamp still handle that.
            ++polledDay.Value;
        }
        private void OnHourChanged(ISignalParameters parameters)
        {
            int hour = (int) parameters.GetParameter("Hour");

            switch (hour)
            {
                case 7:
                    // With an interval of 7, polledDay reaches 7 on the seventh counted day. At
                    // 7:00 students arrive and the count returns to 0, which in turn refreshes the
                    // label.
                    if (polledDay.Value >= TRANSFEREES_ARRIVAL_DAY_INTERVAL.Value)
                    {
                        NotifyTransfereesArrival();
                        AddTransfereeStudents();
                        polledDay.Value = 0;
                    }
                    break;
                case 17:
                    NotifyTransfereesComingTomorrow();
                    break;
            }
        }

        private void NotifyTransfereesArrival()
        {
            if (totalTransferees > 0)
            {
                NotificationManager.AddNotification("XTransfereesArrived", new object[] { totalTransferees }, null);
            }
        }
        private void NotifyTransfereesComingTomorrow()
        {
            // Fires at 17:00 only when exactly one day remains, for example with interval 7 and
            // polledDay 6.
            if (TRANSFEREES_ARRIVAL_DAY_INTERVAL.Value - polledDay.Value == 1)
            {
                if (totalTransferees > 0)
                {
                    NotificationManager.AddNotification("XTransfereesComingTomorrow", new object[] { totalTransferees }, null);
                }
            }
        }

        private void AddTransfereeStudents()
        {
            // Skip if there are no transferees
            if (totalTransferees <= 0)
            {
                return;
            }

            // Add students
            for (int i = 0; i < entries.Count; ++i)
            {
                TransfereeAdmissionEntry entry = entries[i];

                var signal = GameSignals.ADD_TRANSFEREE_STUDENTS;
                signal.ClearParameters();
                signal.AddParameter("YearLevel", entry.YearLevel);
                signal.AddParameter("Count", entry.StudentCount);
                signal.Dispatch();
            }

            // Add funds
            var fundsSignal = GameSignals.ADD_FUNDS;
            fundsSignal.ClearParameters();
            fundsSignal.AddParameter("Value", totalTuition);
            fundsSignal.AddParameter("Item", LocalizationCenter.GetTranslation("TuitionIncome"));
            fundsSignal.Dispatch();
            
            // Tuition is paid once for all year levels, then every count is reset so the next
            // cycle starts empty.
            ResetEntries();
        }
        private void ResetEntries()
        {
            for (int i = 0; i < entries.Count; ++i)
            {
                entries[i].ResetStudentCount();
            }
        }
        /// <summary>
        /// Signal-handler overload used for CLEAR_ALL; it leaves polledDay untouched.
        /// </summary>
        private void ResetEntries(ISignalParameters parameters)
        {
            for (int i = 0; i < entries.Count; ++i)
            {
                entries[i].ResetStudentCount();
            }
        }

        private void OnOpen(ISignalParameters parameters)
        {
            OnPolledDayChanged(polledDay.Value);
        }
        private void OnPolledDayChanged(int polledDayCount)
        {
            if (!HasSchoolYearStarted())
            {
                arrivalLabel.text = string.Empty;

                return;
            }
            
            int daysUntilArrival = TRANSFEREES_ARRIVAL_DAY_INTERVAL.Value - polledDayCount;

            // A negative value occurs when polledDay has run past the interval, and it is shown as
            // Today.
            if (daysUntilArrival < 0)
            {
                daysUntilArrival = 0;
            }

            if (daysUntilArrival == 0)
            {
                arrivalLabel.text = LocalizationCenter.GetTranslation("Today");
            }
            else if (daysUntilArrival == 1)
            {
                arrivalLabel.text = LocalizationCenter.GetTranslation("Tomorrow");
            }
            else
            {
                string days = LocalizationCenter.GetTranslation("Days").ToLower();
                arrivalLabel.text = "{0} {1}".FormatWith(daysUntilArrival, days);
            }
        }
        
        private void OnCountChanged(int count)
        {
            // Ignores the single count it receives and re-sums every entry. totalSubsidy is only
            // displayed, while the tuition and transferee totals are kept in fields.
            int totalSubsidy = 0;
            totalTuition = 0;
            totalTransferees = 0;

            for (int i = 0; i < entries.Count; ++i)
            {
                totalSubsidy += entries[i].TotalSubsidy;
                totalTuition += entries[i].TotalTuition;
                totalTransferees += entries[i].StudentCount;
            }
            
            string day = LocalizationCenter.GetTranslation("Day").ToLower();
            totalSubsidyLabel.text = "+{0} / {1}".FormatWith(totalSubsidy.AsCommaSeparated(), day);
            tuitionIncomeLabel.text = "+" + totalTuition.AsCommaSeparated();
        }

        private static bool HasSchoolYearStarted()
        {
            return QuerySystem.Query<bool>("HasSchoolYearStarted");
        }

        public override void Serialize(XmlWriter writer)
        {
            // Writes the handler properties first, then one element per entry in list order.
            HANDLER_WRITER.WriteProperties(writer, this);

            for (int i = 0; i < entries.Count; ++i)
            {
                ENTRY_WRITER.Write(writer, entries[i]);
            }
        }
        public override void Deserialize(SimpleXmlNode node)
        {
            HANDLER_LOADER.Load(node, this);

            for (int i = 0; i < node.Children.Count; ++i)
            {
                SimpleXmlNode child = node.Children[i];

                // Entries are matched by their YearLevel attribute, not by position, and loaded
                // into the objects created in Awake, so Awake must have run first. Children with
                // other tags are ignored.
                if (child.TagName == "TransfereeAdmissionEntry")
                {
                    int year = child.GetAttributeAsInt("YearLevel");

                    TransfereeAdmissionEntry entry = entries[year - 1];

                    ENTRY_LOADER.Load(child, entry);
                }
            }
        }
    }
}
