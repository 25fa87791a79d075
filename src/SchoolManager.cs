/*
 * Owns the school's SchoolData and runs the money, enrolment and population rules. Awake sets the
 * starting funds, creates the LearningProcessor and subscribes handlers through
 * SignalIntegrityHandler. It also registers query resolvers, so other components can read funds,
 * flags and counts without a reference to this object. Spending can lead to an emergency-loan or
 * game-over scene transition, each hour feeds learning, and a year change promotes students and
 * tops up freshmen. Serialize and Deserialize move SchoolData through InstanceWriter and
 * InstanceLoader, and Deserialize then announces the loaded state.
 */
using System;
using System.Collections;
using Common;
using Common.Query;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    [RequireComponent(typeof(SignalIntegrityHandler))]
    class SchoolManager : AcademiaComponent
    {
        /// <summary>
        /// These values are read from named game variables; START_SCHOOL_GRANT names the grant that
        /// unlocks the first school year.
        /// </summary>
        private static readonly IntGameVariable STARTING_FUNDS = new IntGameVariable("StartingFunds");
        private static readonly IntGameVariable LOW_FUNDS_THRESHOLD = new IntGameVariable("LowFundsThreshold");
        private static readonly IntGameVariable DAYS_PER_YEAR = new IntGameVariable("DaysPerYear");
        private static readonly StringGameVariable START_SCHOOL_GRANT = new StringGameVariable("StartSchoolGrant");

        [SerializeField] private ClassroomManager classroomManager = null;
        [SerializeField] private StudentManager studentManager = null;
        [SerializeField] private TeachersManager teachersManager = null;

        private SignalIntegrityHandler signalIntegrity;

        private float dailyCashflow;
        /// <summary>
        /// Cached total headcount, recomputed one frame after population-changing signals and
        /// served by "GetSchoolPopulation".
        /// </summary>
        private int schoolPopulation;

        private SchoolData schoolData = new SchoolData();
        private LearningProcessor learningProcessor;

        private InstanceWriter writer = new InstanceWriter(typeof(SchoolData));
        private InstanceLoader loader = new InstanceLoader(typeof(SchoolData));

        private void Awake()
        {
            Assertion.AssertNotNull(classroomManager);
            Assertion.AssertNotNull(studentManager);
            Assertion.AssertNotNull(teachersManager);

            // Overrides SchoolData's built-in default; a later Deserialize loads the saved value
            // over it.
            schoolData.Funds = STARTING_FUNDS.Value;

            signalIntegrity = GetComponent<SignalIntegrityHandler>();
            learningProcessor = new LearningProcessor(studentManager, teachersManager);

            signalIntegrity.Add(GameSignals.PREPARE_NEW_STUDENTS, SpawnNewStudents);
            signalIntegrity.Add(GameSignals.USE_FUNDS, UseFunds);
            signalIntegrity.Add(GameSignals.ADD_FUNDS, AddFunds);
            signalIntegrity.Add(GameSignals.DAY_CHANGED, ResolveSchoolPopulation);
            signalIntegrity.Add(GameSignals.MOVE_STUDENTS_TO_NEXT_YEAR, MoveStudentsToNextYear);
            signalIntegrity.Add(GameSignals.STAFF_ADDED, ResolveSchoolPopulation);
            signalIntegrity.Add(GameSignals.DESERIALIZATION_DONE, ResolveSchoolPopulation);
            signalIntegrity.Add(GameSignals.SCHOOL_YEAR_STARTED, ResolveSchoolPopulation);

            signalIntegrity.Add(GameSignals.GRANT_COMPLETED, OnGrantCompleted);
            // The hour number is unboxed from the signal and handed to LearningProcessor, which
            // evaluates the previous hour.
            signalIntegrity.Add(GameSignals.HOUR_CHANGED, parameters => learningProcessor.Execute((int) parameters.GetParameter("Hour")));

            // The resolvers close over this instance's fields, so each query reads current values
            // at call time; OnDestroy removes them.
            QuerySystem.RegisterResolver("GetFunds",
                request => schoolData.Funds);

            QuerySystem.RegisterResolver("GetStudentManager",
                request => studentManager);

            QuerySystem.RegisterResolver("GetSchoolPopulation",
                request => schoolPopulation);

            QuerySystem.RegisterResolver("HasSchoolYearStarted",
                request => schoolData.SchoolStarted);

            QuerySystem.RegisterResolver("GetSchoolData",
                request => schoolData);
            
            QuerySystem.RegisterResolver("CanStartSchool",
                request => schoolData.SchoolCanStart);
            
            QuerySystem.RegisterResolver("IsSandboxMode", 
                request => schoolData.SandboxMode);
        }

        private void OnDestroy()
        {
            QuerySystem.RemoveResolver("GetFunds");
            QuerySystem.RemoveResolver("GetStudentManager");
            QuerySystem.RemoveResolver("GetSchoolPopulation");
            QuerySystem.RemoveResolver("HasSchoolYearStarted");
            QuerySystem.RemoveResolver("GetSchoolData");
            QuerySystem.RemoveResolver("CanStartSchool");
            QuerySystem.RemoveResolver("IsSandboxMode");
        }

        private void SpawnNewStudents(ISignalParameters parameters)
        {
            // The year only starts when the classroom setup is valid; otherwise the signal is
            // ignored and SchoolStarted stays false.
            if (classroomManager.IsValidForSchoolYear)
            {
                schoolData.SchoolStarted = true;
                classroomManager.RequestStudentsUntilFilled();
                GameSignals.SCHOOL_YEAR_STARTED.Dispatch();
            }
        }

        private void UseFunds(ISignalParameters parameters)
        {
            // Sandbox mode leaves funds untouched and raises no signals or notifications.
            if (schoolData.SandboxMode)
            {
                return;    
            }
            
            int value = (int) parameters.GetParameter("Value");
            schoolData.Funds -= value;

            GameSignals.FUNDS_CHANGED.Dispatch();

            // The warning is added on every spend while funds sit at or below the threshold, not
            // just when they first cross it.
            if (schoolData.Funds <= LOW_FUNDS_THRESHOLD.Value)
            {
                NotificationManager.AddNotification("FundsRunningLow");
            }

            // On the first overdraft, BankcruptCount goes from 0 to 1 and the emergency loan
            // screen is requested. Any later overdraft, with the count above zero, requests game
            // over. For example, funds of 1000 and a spend of 1500 leave -500, and the loan is
            // offered.
            if (schoolData.Funds < 0)
            {
                if (schoolData.BankcruptCount > 0)
                {
                    var signal = GameSignals.REQUEST_SCENE_TRANSITION;
                    // The same signal object is reused between dispatches, so old parameters are
                    // cleared before the transition action is attached.
                    signal.ClearParameters();
                    signal.AddParameter("TransitionAction", new Action(GameOverTransition));
                    signal.Dispatch();
                }
                else
                {
                    schoolData.BankcruptCount++;
                    
                    var signal = GameSignals.REQUEST_SCENE_TRANSITION;
                    signal.ClearParameters();
                    signal.AddParameter("TransitionAction", new Action(EmergencyLoanTransition));
                    signal.Dispatch();
                }
            }
        }
        
        private void GameOverTransition()
        {
            // Passed as the transition's action; it pauses, clears blocking UI and closes panels
            // before opening the game over screen.
            GameSignals.PAUSE.Dispatch();
            GameSignals.CLEAR_BLOCKING_UI.Dispatch();
            GameSignals.CLOSE_ALL_PANELS.Dispatch();
            GameSignals.OPEN_GAME_OVER_SCREEN.Dispatch();
        }

        private void EmergencyLoanTransition()
        {
            GameSignals.PAUSE.Dispatch();
            GameSignals.CLEAR_BLOCKING_UI.Dispatch();
            GameSignals.CLOSE_ALL_PANELS.Dispatch();
            GameSignals.OPEN_EMERGENCY_LOAN_SCREEN.Dispatch();
        }
        
        private void AddFunds(ISignalParameters parameters)
        {
            if (schoolData.SandboxMode)
            {
                return;    
            }
            
            // Unlike UseFunds, adding funds never checks thresholds or overdraft.
            int value = (int) parameters.GetParameter("Value");
            AddFunds(value);
        }
        
        private void AddFunds(int value)
        {
            schoolData.Funds += value;
            GameSignals.FUNDS_CHANGED.Dispatch();
        }

        private void MoveStudentsToNextYear(ISignalParameters parameters)
        {
            // Promotion runs before the freshmen top-up, which then queries the current freshmen
            // count.
            studentManager.MoveStudentsToNextYear();
            EnrollNewFreshman();
        }

        private void EnrollNewFreshman()
        {
            int maxFreshmen = classroomManager.GetSlotCount(StudentYearLevel.FRESHMEN);
            int freshmenCount = QuerySystem.Query<int>("GetFreshmenCount");

            // One ADD_STUDENT signal is sent per free freshman slot. For example, 30 slots with 24
            // freshmen send 6, and a zero or negative difference sends none.
            int toAdd = maxFreshmen - freshmenCount;
            for (int i = 0; i < toAdd; i++)
            {
                var signal = GameSignals.ADD_STUDENT;
                signal.ClearParameters();
                signal.AddParameter("YearLevel", StudentYearLevel.FRESHMEN);
                signal.Dispatch();
            }
        }

        /// <summary>
        /// Not all students will have been initialized at the time of signal dispatch,
        /// we must wait some time before finding out how many students there are.
        /// </summary>
        private void ResolveSchoolPopulation(ISignalParameters parameters)
        {
            StartCoroutine(ResolveSchoolPopulation());
        }

        private IEnumerator ResolveSchoolPopulation()
        {
            yield return null;

            // After the wait, the total sums students, teachers, arriving students and the four
            // staff counts queried from other systems.
            schoolPopulation = studentManager.StudentCount;
            schoolPopulation += teachersManager.CharacterCount;
            schoolPopulation += QuerySystem.Query<int>("GetArrivingStudentsCount");
            schoolPopulation += QuerySystem.Query<int>("GetWorkerCount");
            schoolPopulation += QuerySystem.Query<int>("GetCookCount");
            schoolPopulation += QuerySystem.Query<int>("GetJanitorCount");
            schoolPopulation += QuerySystem.Query<int>("GetNursesCount");
        }

        private void OnGrantCompleted(ISignalParameters parameters)
        {
            // Once the school can start, later grant completions are ignored.
            if (schoolData.SchoolCanStart)
            {
                return;
            }
            
            GrantInstance instance = parameters.GetParameter("GrantInstance") as GrantInstance;
            
            // Only the grant whose id equals the StartSchoolGrant variable sets SchoolCanStart and
            // posts the notification.
            if (instance.GrantId == START_SCHOOL_GRANT.Value)
            {
                schoolData.SchoolCanStart = true;
                NotificationManager.AddNotification("YouCanStartSchoolYear");
            }
        }
        
        public override void Serialize(System.Xml.XmlWriter writer)
        {
            this.writer.Write(writer, schoolData);
        }
    
        public override void Deserialize(Common.Xml.SimpleXmlNode node)
        {
            Common.Xml.SimpleXmlNode schoolDataNode = node.FindFirstNodeInChildren("SchoolData");
            Assertion.AssertNotNull(schoolDataNode);
        
            // Loads into the existing SchoolData, so the resolvers registered in Awake keep
            // pointing at the same object.
            loader.Load(schoolDataNode, schoolData);

            // The started flag decides which notice goes out, letting the HUD show or hide the
            // start button; FUNDS_CHANGED then refreshes the fund displays.
            if (schoolData.SchoolStarted)
            {
                GameSignals.NOTIFY_SCHOOL_YEAR_STARTED.Dispatch();
            }
            else
            {
                GameSignals.NOTIFY_SCHOOL_YEAR_NOT_STARTED.Dispatch();
            }

            GameSignals.FUNDS_CHANGED.Dispatch();
        }
    
    }
}
