/*
 * Owns the roster of live students keyed by id. It creates them from the prefab pool with
 * randomized traits, registers them and returns them to the pool, sending STUDENT_ADDED and
 * STUDENT_REMOVED as it does. Signals drive most of this: enrollment fills a classroom's free
 * slots, and added or transferee students ask for a class through ASSIGN_CLASS. Hour and day
 * changes update every student, and CLEAR_ALL empties the roster. MoveStudentsToNextYear promotes
 * those who passed, hands graduates on and removes them, replaces promoted freshmen with new
 * first-years, and pays tuition after a short real-time delay.
 */
using Common;
using Common.Asset;
using Common.Query;
using Common.Signal;
using Common.Utils;
using Common.Xml;
using GoapBrain;
using System.Collections;
using System.Xml;
using UnityEngine;

namespace Game
{
    [RequireComponent(typeof(SignalIntegrityHandler))]
    class StudentManager : AcademiaComponent
    {
        [SerializeField] private PrefabManager pool = null;

        /// <summary>
        /// Tuning values read from game variables by name: the floor for a new student's maximum
        /// discipline, and the two chances used by PrepareDelinquency.
        /// </summary>
        private static readonly IntGameVariable MINIMUM_STARTING_DISCIPLINE = new IntGameVariable("MinimumStartingDiscipline");
        private static readonly FloatGameVariable DELINQUENCY_TRAIT_PROBABILITY = new FloatGameVariable("DelinquencyTraitProbability");
        private static readonly FloatGameVariable DELINQUENCY_ACTIVE_PROBABILITY = new FloatGameVariable("DelinquencyActiveProbability");
        private static readonly IntGameVariable DAYS_PER_YEAR = new IntGameVariable("DaysPerYear");

        /// <summary>
        /// Serves as the pool key, the view type and face type, the signal parameter name and the
        /// save tag for a student element, so changing it changes all of these.
        /// </summary>
        private const string STUDENT_PREFAB = "Student";

        private Vector3 characterSpawnPosition;

        /// <summary>
        /// Keyed by StudentId and also indexed by position; the hour, day, save, clear and
        /// year-change loops all walk it in GetAt order.
        /// </summary>
        private ListDictionary<int, Student> students = new ListDictionary<int, Student>();
        /// <summary>
        /// Loads mark each saved id as used, and CLEAR_ALL resets the generator.
        /// </summary>
        private IdGenerator idGenerator = new IdGenerator();

        /// <summary>
        /// Filled during MoveStudentsToNextYear and emptied by ManageGraduates, so graduates are
        /// removed only after the promotion loop has finished walking the roster.
        /// </summary>
        private readonly SimpleList<Student> newGraduates = new SimpleList<Student>();
        /// <summary>
        /// Snapshot for ClearAllStudents, because RemoveStudent changes the roster that is being
        /// walked.
        /// </summary>
        private SimpleList<Student> removalList = new SimpleList<Student>();

        private SignalIntegrityHandler signalIntegrity;

        /// <summary>
        /// The spawn position is read once here, so its resolver must already be registered when
        /// this component wakes.
        /// </summary>
        private void Awake()
        {
            Assertion.AssertNotNull(pool);

            characterSpawnPosition = QuerySystem.Query<Vector3>("GetCharacterSpawnPosition");

            signalIntegrity = GetComponent<SignalIntegrityHandler>();
            signalIntegrity.Add(GameSignals.ENROLL_STUDENTS, EnrollStudents);
            signalIntegrity.Add(GameSignals.HOUR_CHANGED, OnHourChanged);
            signalIntegrity.Add(GameSignals.DAY_CHANGED, OnDayChanged);
            signalIntegrity.Add(GameSignals.CLEAR_STUDENT_SLOT, ClearStudentSlot);
            signalIntegrity.Add(GameSignals.ADD_STUDENT, AddNewStudent);
            signalIntegrity.Add(GameSignals.ADD_TRANSFEREE_STUDENTS, AddTransfereeStudents);
            signalIntegrity.Add(GameSignals.CLEAR_ALL, ClearAllStudents);

            QuerySystem.RegisterResolver("GetStudentCount", (request) => { return students.Count; });
            QuerySystem.RegisterResolver("GetAllStudents", (request) => { return students; });
        }

        private void OnDestroy()
        {
            QuerySystem.RemoveResolver("GetCharacterSpawnPosition");
            QuerySystem.RemoveResolver("GetStudentCount");
            QuerySystem.RemoveResolver("GetAllStudents");
        }

        /// <summary>
        /// Creates one new student per available slot, each at the classroom's year level.
        /// </summary>
        private void EnrollStudents(ISignalParameters parameters)
        {
            Classroom classroom = parameters.GetParameter("Classroom") as Classroom;

            int emptySlotCount = classroom.GetAvailableSlotCount();

            for (int i = 0; i < emptySlotCount; ++i)
            {
                CreateNewStudent(classroom);
            }
        }

        /// <summary>
        /// The overload below has already registered the student and dispatched STUDENT_ADDED
        /// before any slot is reserved here. The default schedule is assigned again once the class
        /// is set.
        /// </summary>
        private void CreateNewStudent(Classroom classroom)
        {
            Student student = CreateNewStudent(characterSpawnPosition, classroom.YearLevel);

            StudentSlot slot = classroom.GetEmptySlot();
            Assertion.AssertNotNull(slot);
            slot.Reserve(student.StudentId);

            student.AssignClass(classroom, slot);
            ClassroomManager.AssignDefaultSchedule(student);
        }

        private Student CreateNewStudent(Vector3 position, int yearLevel)
        {
            // Pooled objects can carry state from earlier use, so the shared components are reset
            // before the new identity is written.
            GameObject characterGo = pool.Request(STUDENT_PREFAB);
            characterGo.transform.position = position;
            characterGo.transform.SetParent(null);

            ResetCommonComponents(characterGo);

            Student student = characterGo.GetComponent<Student>();
            Assertion.AssertNotNull(student);
            student.Init(idGenerator.Generate());
            // Overrides the level left on the object, which is 0 after ResetStates.
            student.YearLevel = yearLevel;

            student.Character.Gender = Gender.ResolveRandomGender();
            student.Character.CharacterName = NamesPool.GetRandomNameByGender(student.Character.Gender.Id);
            student.Character.MoveSpeed = UnityEngine.Random.Range(0.35f, 0.45f);

            CharacterView view = characterGo.GetComponent<CharacterView>();
            view.Type = STUDENT_PREFAB;
            view.FaceType = STUDENT_PREFAB;
            view.FaceGender = "None";
            view.Gender = student.Character.Gender.Id;

            CharacterNeeds needs = student.GetComponent<CharacterNeeds>();
            Need bladderNeed = needs.GetNeed("Bladder");
            bladderNeed.DecreaseRate = UnityEngine.Random.Range(0.05f, 0.2f);

            SubjectLearning subjectLearning = student.GetComponent<SubjectLearning>();
            AddDefaultSubjects(subjectLearning);

            ClassroomManager.AssignDefaultSchedule(student);

            Discipline discipline = student.GetComponent<Discipline>();
            // The int overload of Random.Range excludes its upper bound, so the maximum falls
            // between MinimumStartingDiscipline and 100 inclusive. The student starts at that
            // maximum.
            discipline.MaxValue = UnityEngine.Random.Range(MINIMUM_STARTING_DISCIPLINE.Value, 101);
            discipline.Value = discipline.MaxValue;

            PrepareDelinquency(student);

            AddHands(student);

            // Runs last, so STUDENT_ADDED listeners see a fully configured student, including the
            // year level that the per-year counts read.
            AddStudent(student);

            return student;
        }

        /// <summary>
        /// Two chained rolls. With a trait probability of 0.3 and an active probability of 0.5,
        /// about 30% of students get the rowdy trait and about 15% start with it active.
        /// </summary>
        private void PrepareDelinquency(Student student)
        {
            Delinquency delinquency = student.GetComponent<Delinquency>();
            if (Comparison.TolerantLesserThanOrEquals(Random.value, DELINQUENCY_TRAIT_PROBABILITY.Value))
            {
                delinquency.DelinquencyTypeInt = DelinquencyType.ROWDY.Id;

                if (Comparison.TolerantLesserThanOrEquals(Random.value, DELINQUENCY_ACTIVE_PROBABILITY.Value))
                {
                    delinquency.Activate();
                    Assertion.Assert(delinquency.Active);
                }
            }
        }

        /// <summary>
        /// Clears per-character state a pooled object may carry over: speed multiplier, shadow,
        /// body, needs and sleep, carrying mark and thought bubble.
        /// </summary>
        private void ResetCommonComponents(GameObject characterGo)
        {
            Character character = characterGo.GetComponent<Character>();
            character.MoveSpeedMultiplier = 1.0f;
            character.ShowShadow();
            character.ResetBody();

            CharacterNeeds needs = characterGo.GetComponent<CharacterNeeds>();
            needs.ResetAll();
            needs.Sleeping = false;
            needs.SleepPolledTime = 0.0f;

            TaskDoer taskDoer = characterGo.GetComponent<TaskDoer>();
            taskDoer.UnmarkAsCarrying();

            ThoughtBubbleHandler thoughtHandler = characterGo.GetComponent<ThoughtBubbleHandler>();
            thoughtHandler.Hide();
        }

        /// <summary>
        /// Both creation and loading send this, with the Character as its parameter.
        /// </summary>
        private void AddHands(Student student)
        {
            Signal signal = GameSignals.ADD_HANDS;
            signal.ClearParameters();
            signal.AddParameter("Character", student.Character);
            signal.Dispatch();
        }

        /// <summary>
        /// Six fixed subjects; LoadStudent adds them only when the save held none.
        /// </summary>
        private static void AddDefaultSubjects(SubjectLearning subjectLearning)
        {
            subjectLearning.AddSubject("Language");
            subjectLearning.AddSubject("Math");
            subjectLearning.AddSubject("Science");
            subjectLearning.AddSubject("History");
            subjectLearning.AddSubject("Art");
            subjectLearning.AddSubject("PE");
        }

        /// <summary>
        /// The roster is updated first, so count queries made by STUDENT_ADDED listeners include
        /// this student. The replan and view load also happen before the signal.
        /// </summary>
        private void AddStudent(Student student)
        {
            students.Add(student.StudentId, student);

            GoalSelector goalSelector = student.GetComponent<GoalSelector>();
            goalSelector.ClearAndReplan();

            CharacterView view = student.GetComponent<CharacterView>();
            view.Load();

            Signal signal = GameSignals.STUDENT_ADDED;
            signal.ClearParameters();
            signal.AddParameter(STUDENT_PREFAB, student);
            signal.Dispatch();
        }

        /// <summary>
        /// The signal goes out before ResetStates, so listeners still read the student's year level
        /// and graduation. The per-year count uses these to decide which count to drop.
        /// </summary>
        private void RemoveStudent(Student student)
        {
            students.Remove(student.StudentId);

            Signal signal = GameSignals.STUDENT_REMOVED;
            signal.ClearParameters();
            signal.AddParameter(STUDENT_PREFAB, student);
            signal.Dispatch();

            ResetStates(student);

            student.Recycle();
        }

        private void ResetStates(Student student)
        {
            AcademiaComponent[] components = student.GetComponents<AcademiaComponent>();
            for (int i = 0; i < components.Length; ++i)
            {
                components[i].ResetStates();
            }
        }

        /// <summary>
        /// The optional Tile and YearLevel parameters override the spawn point and the default year
        /// 1. The student gets no class here; it asks for one through ASSIGN_CLASS.
        /// </summary>
        private void AddNewStudent(ISignalParameters parameters)
        {
            Vector3 spawnPosition = characterSpawnPosition;
            if (parameters.HasParameter("Tile"))
            {
                Tile tile = parameters.GetParameter("Tile") as Tile;
                spawnPosition = tile.Cell.BottomCenterWorldPosition;
            }

            int yearLevel = 1;
            if (parameters.HasParameter("YearLevel"))
            {
                yearLevel = (int)parameters.GetParameter("YearLevel");
            }

            Student student = CreateNewStudent(spawnPosition, yearLevel);

            Signal signal = GameSignals.ASSIGN_CLASS;
            signal.ClearParameters();
            signal.AddParameter(STUDENT_PREFAB, student);
            signal.Dispatch();
        }

        /// <summary>
        /// Every student records the hour and replans; at hour 8 the number of sick absentees is
        /// then reported.
        /// </summary>
        private void OnHourChanged(ISignalParameters parameters)
        {
            int hour = (int)parameters.GetParameter("Hour");

            for (int i = 0; i < students.Count; ++i)
            {
                Student student = students.GetAt(i);

                student.Schedule.RememberTime(hour);
                student.Replan();
            }

            if(hour == 8)
            {
                NotifySickStudents();
            }
        }

        /// <summary>
        /// Counts students who are sick and not marked in school; no notification is sent when the
        /// count is zero.
        /// </summary>
        private void NotifySickStudents()
        {
            int sickStudents = 0;

            for (int i = 0; i < students.Count; ++i)
            {
                Student student = students.GetAt(i);

                if(student.Health.IsSick && !student.Schedule.IsInSchool)
                {
                    ++sickStudents;
                }
            }

            if(sickStudents > 0)
            {
                NotificationManager.AddNotification("XStudentsAbsentDueToSickness", new object[] { sickStudents }, null);
            }
        }

        private IEnumerator ReplanAll(int hour)
        {
            for (int i = 0; i < students.Count; ++i)
            {
                Student student = students.GetAt(i);

                student.Schedule.RememberTime(hour);
                student.Replan();

                yield return null;
            }
        }

        /// <summary>
        /// Each new day moves every student back to the spawn point, clears the in-school mark and
        /// drops anything it was carrying.
        /// </summary>
        private void OnDayChanged(ISignalParameters parameters)
        {
            for (int i = 0; i < students.Count; ++i)
            {
                Student student = students.GetAt(i);

                student.Character.SelfTransform.position = characterSpawnPosition;
                student.Schedule.UnmarkAsInSchool();
                student.TaskDoer.UnmarkAsCarrying();
            }
        }

        private void ClearStudentSlot(ISignalParameters parameters)
        {
            // Expects the non-negative id of a student in the roster.
            int studentId = (int)parameters.GetParameter("StudentId");
            Assertion.Assert(studentId >= 0);

            Student student = students.GetWithKey(studentId);
            student.ClearClassroomSlot();
        }

        public int StudentCount
        {
            get { return students.Count; }
        }

        public Student GetStudentAt(int index)
        {
            return students.GetAt(index);
        }

        public void MoveStudentsToNextYear()
        {
            newGraduates.Clear();

            int newStudentCount = 0;

            for (int i = 0; i < students.Count; ++i)
            {
                Student student = students.GetAt(i);

                Health healthComponent = student.GetComponent<Health>();
                Assertion.AssertNotNull(healthComponent);
                // Sickness ends at the year change for everyone, whether they pass or not, and with it
                // a plan made to get well.
                healthComponent.RecoverFromSickness();
                student.Replan();

                StudentExamResult examResult = student.ExamResult;

                if (examResult.PassedSchoolYear)
                {
                    // Promoted freshmen are counted so that the same number of new first-years can
                    // be created after graduates leave.
                    if (student.YearLevel == StudentYearLevel.FRESHMEN)
                    {
                        ++newStudentCount;
                    }

                    // Promote, then release the old class because its year no longer matches, then
                    // reset learning for the new year. A year-4 student becomes 5 here and is
                    // Graduated.
                    student.MoveYearLevel();
                    student.ClearClassroomSlot();
                    student.SubjectLearning.ResetLearning();

                    if (student.Graduated)
                    {
                        newGraduates.Add(student);
                    }

                    // Sent for graduates too, so the per-year counts drop year 4 before
                    // ManageGraduates removes them.
                    Signal signal = GameSignals.STUDENT_YEAR_LEVEL_CHANGED;
                    signal.ClearParameters();
                    signal.AddParameter(STUDENT_PREFAB, student);
                    signal.Dispatch();
                }
            }

            // Graduates leave only now, because RemoveStudent changes the roster that the loop
            // above indexes.
            ManageGraduates();

            for (int i = 0; i < newStudentCount; ++i)
            {
                CreateNewStudent(characterSpawnPosition, 1);
            }

            // Tuition is paid later on a coroutine, after the new first-years exist.
            StartCoroutine(ProcessTuitionFunds());
        }

        /// <summary>
        /// Waits three unscaled seconds, then sums count times tuition over every year level. For
        /// example, 40 students at 100 and 30 at 120 give 7600, which is dispatched as funds with a
        /// translated label.
        /// </summary>
        private IEnumerator ProcessTuitionFunds()
        {
            yield return new WaitForSecondsRealtime(3.0f);

            int totalTuition = 0;
            for(int i = 0; i < YearLevel.ALL.Length; ++i)
            {
                totalTuition += YearLevel.ALL[i].StudentCount * YearLevel.ALL[i].Tuition;
            }

            Signal signal = GameSignals.ADD_FUNDS;
            signal.ClearParameters();
            signal.AddParameter("Value", totalTuition);
            signal.AddParameter("Item", LocalizationCenter.GetTranslation("TuitionIncome"));
            signal.Dispatch();
        }

        /// <summary>
        /// Each transferee is created at the requested year, given learning points scaled to the
        /// current day, and then asks for a class.
        /// </summary>
        private void AddTransfereeStudents(ISignalParameters parameters)
        {
            int yearLevel = (int)parameters.GetParameter("YearLevel");
            int count = (int)parameters.GetParameter("Count");
            int currentDay = QuerySystem.Query<int>("GetDay");

            for (int i = 0; i < count; ++i)
            {
                Student student = CreateNewStudent(characterSpawnPosition, yearLevel);
                SetTransfereeLearningPoints(student, currentDay);

                Signal signal = GameSignals.ASSIGN_CLASS;
                signal.ClearParameters();
                signal.AddParameter(STUDENT_PREFAB, student);
                signal.Dispatch();
            }
        }

        /// <summary>
        /// Goes through RemoveStudent so each student gets the removed signal and is reset and
        /// recycled; the roster is then cleared and ids restart.
        /// </summary>
        private void ClearAllStudents(ISignalParameters parameters)
        {
            removalList.Clear();
            for (int i = 0; i < students.Count; ++i)
            {
                Student student = students.GetAt(i);
                removalList.Add(student);
            }

            for (int i = 0; i < removalList.Count; ++i)
            {
                RemoveStudent(removalList[i]);
            }

            students.Clear();
            idGenerator.Reset();
        }

        private static void SetTransfereeLearningPoints(Student student, int currentDay)
        {
            // The range grows with the day. With 10 points per day on day 11, the maximum is 10 *
            // 0.2 * 10 * 1.1 = 22 and the minimum is 11. On day 1 both are 0. Each subject gets
            // its own roll.
            float maxLearningPoints = LearnInClass.LearningPointsPerDay * 0.2f * (currentDay - 1) * 1.1f;
            float minLearningPoints = maxLearningPoints * 0.5f;

            SubjectLearning subjectLearning = student.SubjectLearning;
            foreach(SubjectLearningData each in subjectLearning.Subjects)
            {
                each.Points = UnityEngine.Random.Range(minLearningPoints, maxLearningPoints);
            }
        }

        /// <summary>
        /// ADD_GRADUATE is sent before removal, so its handlers still see the student with its data
        /// intact.
        /// </summary>
        private void ManageGraduates()
        {
            Signal signal = GameSignals.ADD_GRADUATE;
            for (int i = 0; i < newGraduates.Count; ++i)
            {
                signal.ClearParameters();
                signal.AddParameter(STUDENT_PREFAB, newGraduates[i]);
                signal.Dispatch();

                RemoveStudent(newGraduates[i]);
            }

            newGraduates.Clear();
        }

        /// <summary>
        /// Writes each student as its own element without a wrapper; Deserialize expects those
        /// elements as direct children.
        /// </summary>
        public override void Serialize(XmlWriter writer)
        {
            for (int i = 0; i < students.Count; ++i)
            {
                students.GetAt(i).Serialize(writer);
            }
        }

        public override void Deserialize(SimpleXmlNode node)
        {
            // Only children tagged Student are loaded; any other child is ignored.
            for (int i = 0; i < node.Children.Count; ++i)
            {
                SimpleXmlNode child = node.Children[i];
                if (child.TagName.Equals(STUDENT_PREFAB))
                {
                    LoadStudent(child);
                }
            }
        }

        private void LoadStudent(SimpleXmlNode node)
        {
            GameObject characterGo = pool.Request(STUDENT_PREFAB);
            characterGo.transform.position = characterSpawnPosition;
            characterGo.transform.SetParent(null);

            Student student = characterGo.GetComponent<Student>();

            AddHands(student);

            // Fills the persisted properties and component data on the pooled object. The checks
            // after it cover saves that lack a gender or subjects.
            student.Deserialize(node);

            // Falls back to the gender stored on the view when the character's own gender comes
            // back as NONE.
            if (student.Character.Gender == Gender.NONE)
            {
                CharacterView view = characterGo.GetComponent<CharacterView>();
                student.Character.Gender = Gender.Convert(view.Gender);
            }

            SubjectLearning subjectLearning = student.GetComponent<SubjectLearning>();
            if(subjectLearning.Count == 0)
            {
                AddDefaultSubjects(subjectLearning);
            }

            // Marks the loaded id as taken so that generated ids skip it.
            idGenerator.SaveGenerated(student.StudentId);

            AddStudent(student);
        }

        /// <summary>
        /// Static shortcut that runs the same GetStudentCount query that Awake registers.
        /// </summary>
        public static int GetStudentCount()
        {
            IQueryRequest request = QuerySystem.Start("GetStudentCount");
            return QuerySystem.Complete<int>(request);
        }
    }
}
