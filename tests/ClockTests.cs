using System;
using System.Collections.Generic;
using Common.Query;
using Common.Signal;
using Common.Time;
using Game;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The clock (DayTimer on "DayTimerRoot") and the school year it counts, with frames stepped
    /// through the engine stand-in; one real second is one game minute here.
    /// </summary>
    [Collection("EngineStandIn")]
    public class ClockTests : IDisposable
    {
        private readonly List<string> sent = new List<string>();
        private readonly List<KeyValuePair<Signal, Signal.SignalListener>> listeners = new List<KeyValuePair<Signal, Signal.SignalListener>>();
        private bool yearStarted;
        private bool canStartSchool;
        private readonly DayTimer timer;

        public ClockTests()
        {
            EngineStandIn.Reset();
            TimeReferencePool.GetInstance().Add("WorldTimeline");
            QuerySystem.RegisterResolver("HasSchoolYearStarted", request => yearStarted);
            QuerySystem.RegisterResolver("CanStartSchool", request => canStartSchool);

            Record(GameSignals.HOUR_CHANGED, parameters => "Hour " + parameters.GetParameter("Hour"));
            foreach (Signal signal in new[] { GameSignals.DAY_CHANGED, GameSignals.PROCESS_EXAMS, GameSignals.OPEN_EXAM_ANIMATION_SCREEN,
                GameSignals.MOVE_STUDENTS_TO_NEXT_YEAR, GameSignals.PREPARE_NEW_STUDENTS })
            {
                Record(signal, parameters => signal.Name);
            }

            GameObject root = new GameObject("DayTimerRoot");
            root.SetActive(false);
            timer = root.AddComponent<DayTimer>();
            EngineStandIn.SetField(timer, "secondsPerGameMinute", 1f);
            root.SetActive(true);
            EngineStandIn.Frame(1f); // Start
        }

        public void Dispose()
        {
            foreach (var entry in listeners)
            {
                entry.Key.RemoveListener(entry.Value);
            }
            EngineStandIn.Reset();
            QuerySystem.RemoveResolver("HasSchoolYearStarted");
            QuerySystem.RemoveResolver("CanStartSchool");
            TimeReferencePool.GetInstance().Get("WorldTimeline").TimeScale = 1f;
        }

        private void Record(Signal signal, Func<ISignalParameters, string> text)
        {
            Signal.SignalListener listener = parameters => sent.Add(text(parameters));
            signal.AddListener(listener);
            listeners.Add(new KeyValuePair<Signal, Signal.SignalListener>(signal, listener));
        }

        private static bool Paused => QuerySystem.Query<bool>("IsPaused");

        [Fact]
        public void AnHourOfGameTimeSendsHourChangedAndTheNextDaySendsDayChanged()
        {
            // Paused until PLAY: the world timeline stands still.
            EngineStandIn.RunFrames(120, 1f);
            Assert.Empty(sent);
            Assert.True(Paused);
            Assert.Equal(0f, TimeReferencePool.GetInstance().Get("WorldTimeline").TimeScale);

            GameSignals.PLAY.Dispatch();
            EngineStandIn.RunFrames(59, 1f);
            Assert.Empty(sent);
            EngineStandIn.Frame(1f);
            Assert.Equal(new[] { "Hour 7" }, sent);
            Assert.Equal(7, QuerySystem.Query<int>("GetHour"));

            // Forward speed doubles the world timeline: the next hour takes 30 frames.
            GameSignals.PLAY_FORWARD.Dispatch();
            EngineStandIn.RunFrames(30, 1f);
            Assert.Equal("Hour 8", sent[sent.Count - 1]);

            // ScheduleManager's end of day: the day turns over on the next frame, at 6:00.
            sent.Clear();
            GameSignals.TRANSITION_TO_NEXT_DAY.Dispatch();
            Assert.Empty(sent);
            EngineStandIn.Frame(0.01f);
            Assert.Equal(new[] { "DayChanged", "Hour 6" }, sent);

            // Without an end-of-day transition the clock turns the day at midnight by itself.
            sent.Clear();
            EngineStandIn.RunFrames(18 * 30, 1f);
            Assert.Equal("Hour 23", sent[sent.Count - 3]);
            Assert.Equal(new[] { "DayChanged", "Hour 6" }, sent.GetRange(sent.Count - 2, 2));

            GameSignals.TOGGLE_PAUSE.Dispatch();
            Assert.True(Paused);
            GameSignals.TOGGLE_PAUSE.Dispatch();
            Assert.Equal(2f, TimeReferencePool.GetInstance().Get("WorldTimeline").TimeScale);
        }

        [Fact]
        public void TheSchoolYearCountsItsDaysAndEndsAfterDaysPerYearWithTheExams()
        {
            GameSignals.PLAY.Dispatch();
            GameSignals.TRANSITION_TO_NEXT_DAY.Dispatch();
            EngineStandIn.Frame(0.01f);
            Assert.Equal(1, QuerySystem.Query<int>("GetDay")); // the year has not started

            yearStarted = true;
            GameSignals.TRANSITION_TO_NEXT_DAY.Dispatch();
            EngineStandIn.Frame(0.01f);
            Assert.Equal(2, QuerySystem.Query<int>("GetDay"));

            int daysPerYear = new Common.IntGameVariable("DaysPerYear").Value;
            timer.Day = daysPerYear - 1;
            GameSignals.TRANSITION_TO_NEXT_DAY.Dispatch();
            EngineStandIn.Frame(0.01f);
            Assert.DoesNotContain("ProcessExams", sent);

            sent.Clear();
            GameSignals.TRANSITION_TO_NEXT_DAY.Dispatch();
            EngineStandIn.Frame(0.01f);
            Assert.Equal(new[] { "DayChanged", "Hour 6", "ProcessExams", "OpenExamAnimationScreen" }, sent);
            Assert.True(Paused);
            Assert.Equal(1, QuerySystem.Query<int>("GetDay"));

            // The year-end screen's last step moves the students up and play resumes.
            GameObject screen = new GameObject("YearEndScreen");
            screen.AddComponent<YearEndScreenHandler>().TransitionToNextYear();
            Assert.Equal("MoveStudentsToNextYear", sent[sent.Count - 1]);
            Assert.False(Paused);
        }

        [Fact]
        public void TheHudStartSchoolYearSignalPreparesStudentsOnceTheStartSchoolGrantAllows()
        {
            // The HUD button dispatches by name.
            GameSignals.GetSignal("StartSchoolYear").Dispatch();
            Assert.Empty(sent);

            canStartSchool = true;
            GameSignals.GetSignal("StartSchoolYear").Dispatch();
            Assert.Equal(new[] { "PrepareNewStudents" }, sent);
        }
    }
}
