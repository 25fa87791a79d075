using System.Xml;
using Common;
using Common.Query;
using Common.Signal;
using Common.Time;
using Common.Xml;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The game clock on "DayTimerRoot", saved by PersistenceManager. Game minutes pass with the
    /// world timeline, whose scale this clock sets (0 while paused, else the play speed), so
    /// everything on that timeline follows pause and speed. It sends HOUR_CHANGED each game hour
    /// and DAY_CHANGED each morning, and counts the days of the school year: the year starts on
    /// START_SCHOOL_YEAR once the start-school grant allows it, and ends after DaysPerYear days
    /// with the exams.
    /// </summary>
    public class DayTimer : SignalHandlerAcademiaComponent
    {
        private static readonly IntGameVariable DAYS_PER_YEAR = new IntGameVariable("DaysPerYear");
        private static readonly InstanceWriter WRITER = new InstanceWriter(typeof(DayTimer));
        private static readonly InstanceLoader LOADER = new InstanceLoader(typeof(DayTimer));

        /// <summary>
        /// A day starts at 6:00, where the daylight of the shadows begins, an hour before
        /// students are expected.
        /// </summary>
        private const int MORNING_HOUR = 6;

        [SerializeField] private float secondsPerGameMinute = 0.5f;
        [SerializeField] private float forwardSpeed = 2f;
        [SerializeField] private float fasterForwardSpeed = 4f;

        private int day = 1;
        private int hour = MORNING_HOUR;
        private float minutes;
        private float speed = 1f;
        // The title screen comes first; a new game sends PLAY.
        private bool paused = true;
        private bool nextDayRequested;

        /// <summary>
        /// Day of the school year, from 1; it stays 1 until the year has started.
        /// </summary>
        [Persist(1)]
        public int Day
        {
            get { return day; }
            set { day = value; }
        }

        [Persist(MORNING_HOUR)]
        public int Hour
        {
            get { return hour; }
            set { hour = value; }
        }

        protected override void Awake()
        {
            base.Awake();

            AddSignalListener(GameSignals.PLAY, parameters => Play(1f));
            AddSignalListener(GameSignals.PLAY_FORWARD, parameters => Play(forwardSpeed));
            AddSignalListener(GameSignals.PLAY_FASTER_FORWARD, parameters => Play(fasterForwardSpeed));
            AddSignalListener(GameSignals.PAUSE, parameters => SetPaused(true));
            AddSignalListener(GameSignals.TOGGLE_PAUSE, parameters => SetPaused(!paused));
            // Turned over in the next Update, not inside the hour-change dispatch that led to it.
            AddSignalListener(GameSignals.TRANSITION_TO_NEXT_DAY, parameters => nextDayRequested = true);
            AddSignalListener(GameSignals.START_SCHOOL_YEAR, OnStartSchoolYear);
            AddSignalListener(GameSignals.EXAM_RESULTS_DONE, OnExamResultsDone);
            AddSignalListener(GameSignals.CLEAR_ALL, OnClearAll);

            QuerySystem.RegisterResolver("GetHour", request => hour);
            QuerySystem.RegisterResolver("GetDay", request => day);
            QuerySystem.RegisterResolver("GetSecondsPerGameMinute", request => secondsPerGameMinute);
            QuerySystem.RegisterResolver("IsPaused", request => paused);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            QuerySystem.RemoveResolver("GetHour");
            QuerySystem.RemoveResolver("GetDay");
            QuerySystem.RemoveResolver("GetSecondsPerGameMinute");
            QuerySystem.RemoveResolver("IsPaused");
        }

        private void Start()
        {
            SetPaused(paused);
        }

        private static TimeReference WorldTimeline
        {
            get { return TimeReferencePool.GetInstance().Get(TimeReferenceManager.WORLD); }
        }

        /// <summary>
        /// At most one game hour passes per frame; the rest is carried to the next frame.
        /// </summary>
        private void Update()
        {
            if (nextDayRequested)
            {
                nextDayRequested = false;
                StartNextDay();
                return;
            }

            minutes += WorldTimeline.DeltaTime / secondsPerGameMinute;
            if (minutes < 60f)
            {
                return;
            }

            minutes -= 60f;
            if (hour + 1 >= 24)
            {
                StartNextDay();
            }
            else
            {
                ++hour;
                DispatchHourChanged();
            }
        }

        private void Play(float newSpeed)
        {
            speed = newSpeed;
            SetPaused(false);
        }

        private void SetPaused(bool value)
        {
            paused = value;
            WorldTimeline.TimeScale = paused ? 0f : speed;
        }

        private void DispatchHourChanged()
        {
            Signal signal = GameSignals.HOUR_CHANGED;
            signal.ClearParameters();
            signal.AddParameter("Hour", hour);
            signal.Dispatch();
        }

        /// <summary>
        /// The school-year day advances only while the year runs; past DaysPerYear the year ends:
        /// play pauses, the exams are processed and the exam screen opens, and the next year
        /// counts from day 1.
        /// </summary>
        private void StartNextDay()
        {
            minutes = 0f;
            hour = MORNING_HOUR;
            if (QuerySystem.Query<bool>("HasSchoolYearStarted"))
            {
                ++day;
            }

            GameSignals.DAY_CHANGED.Dispatch();
            DispatchHourChanged();

            if (day > DAYS_PER_YEAR.Value)
            {
                day = 1;
                GameSignals.PAUSE.Dispatch();
                GameSignals.PROCESS_EXAMS.Dispatch();
                GameSignals.OPEN_EXAM_ANIMATION_SCREEN.Dispatch();
            }
        }

        /// <summary>
        /// The HUD button only asks; students come once the start-school grant has unlocked the
        /// year (SchoolManager's "CanStartSchool").
        /// </summary>
        private void OnStartSchoolYear(ISignalParameters parameters)
        {
            if (QuerySystem.Query<bool>("CanStartSchool"))
            {
                GameSignals.PREPARE_NEW_STUDENTS.Dispatch();
            }
        }

        /// <summary>
        /// The year-end screens are done: students move up a year and play resumes.
        /// </summary>
        private void OnExamResultsDone(ISignalParameters parameters)
        {
            GameSignals.MOVE_STUDENTS_TO_NEXT_YEAR.Dispatch();
            GameSignals.PLAY.Dispatch();
        }

        private void OnClearAll(ISignalParameters parameters)
        {
            day = 1;
            hour = MORNING_HOUR;
            minutes = 0f;
            nextDayRequested = false;
        }

        public override void Serialize(XmlWriter writer)
        {
            WRITER.WriteProperties(writer, this);
        }

        public override void Deserialize(SimpleXmlNode node)
        {
            LOADER.Load(node, this);
            minutes = 0f;
        }
    }
}
