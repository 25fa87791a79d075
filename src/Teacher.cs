using System;
using System.Collections.Generic;
using System.Xml;
using Common;
using Common.Xml;
using GoapBrain;
using UnityEngine;

namespace Game {
    public class Teacher : AcademiaComponent, IRecyclable, IntIdentifiable {
        private static readonly IntGameVariable DAYS_PER_YEAR =
            new IntGameVariable("DaysPerYear");

        /// <summary>
        /// -1 marks a teacher with no id yet. ResetStates restores it.
        /// </summary>
        private int teacherId = -1;

        private Schedule schedule;
        private GoalSelector goalSelector;
        private Transform selfTransform;
        private Character character;
        private TaskDoer taskDoer;
        private int teachingAbility = 1;

        /// <summary>
        /// Holds the teacher salary per academic year.
        /// </summary>
        private int salary;

        private int degree;
        private TeacherAbilities abilities;
        private string teachingStyle;

        /// <summary>
        /// Each character has one swarm item component (empty)
        /// so the system can identify this character as movable
        /// in UI, and the inventory system manages this.
        /// </summary>
        private SwarmItem swarm;

        /// <summary>
        /// The delinquencies that occurred in this class.
        /// </summary>
        private HashSet<Delinquency> delinquencies =
            new HashSet<Delinquency>();

        private GoapAgent agent;

        private InstanceWriter teacherWriter =
            new InstanceWriter(typeof(Teacher));

        private InstanceLoader teacherLoader =
            new InstanceLoader(typeof(Teacher));

        private void Awake() {
            selfTransform = transform;
            schedule = GetComponent<Schedule>();
            goalSelector = GetComponent<GoalSelector>();
            character = GetComponent<Character>();
            abilities = GetComponent<TeacherAbilities>();
            swarm = GetComponent<SwarmItem>();
            agent = GetComponent<GoapAgent>();
            Assertion.AssertNotNull(agent);
            taskDoer = GetComponent<TaskDoer>();
            Assertion.AssertNotNull(taskDoer);
        }

        public override void ResetStates() {
            base.ResetStates();
            teacherId = -1;
            salary = 0;
            degree = 0;
        }

        public Schedule Schedule => schedule;

        public GoalSelector GoalSelector => goalSelector;

        public Transform SelfTransform => selfTransform;
        
        public string CharacterName => character.CharacterName;

        public Character Character => character;

        [Persist(1)]
        public int TeachingAbility {
            get => teachingAbility;
            set => teachingAbility = value;
        }

        [Persist]
        public int Salary {
            get => salary;
            set => salary = value;
        }

        /// <summary>
        /// The stored salary is already yearly.
        /// </summary>
        public int YearlySalary => Salary;

        /// <summary>
        /// Integer division truncates. For example, 1000 with 365 days per year gives 2.
        /// </summary>
        public int DailySalary => salary / DAYS_PER_YEAR.Value;

        [Persist(1)]
        public int Degree {
            get => degree;
            set => degree = value;
        }

        public string TeachingStyle {
            get => teachingStyle;
            set => teachingStyle = value;
        }

        public TeacherAbilities Abilities {
            get => abilities;
            set => abilities = value;
        }

        public TaskDoer TaskDoer => taskDoer;

        /// <summary>
        /// Teacher ID is used to reference a teacher in the TeacherManager list.
        /// </summary>
        [Persist(-1)]
        public int Id {
            get => teacherId;
            set => teacherId = value;
        }

        public void Replan() {
            goalSelector.Replan();
        }

        /// <summary>
        /// Called when the staff has been recycled by the swarm system.
        /// Reset states so the games starts fresh.
        /// </summary>
        public void Recycle() {
            agent.ClearGoals();
            agent.Stop();
            schedule.ForgetTime();
            swarm.Recycle();
        }

        /// <summary>
        /// Returns the first schedule entry with a classroom, or -1 when none has one.
        /// </summary>
        public int ClassroomZoneId {
            get {
                for (int i = 0; i < schedule.Count; ++i) {
                    ScheduleEntry current = schedule.GetAt(i);
                    if (current.ClassroomZoneId >= 0) {
                        return current.ClassroomZoneId;
                    }
                }
                return -1;
            }
        }

        public bool HasClassroom => ClassroomZoneId >= 0;

        /// <summary>
        /// Delinquencies outside the teacher's current classroom zone are ignored.
        /// </summary>
        public void NotifyDelinquency(Delinquency delinquency) {
            
            // First, check if the Teacher is currently in class
            // and if the delinquency happened in his class.
            ScheduleEntry entry = schedule.ResolveCurrentSchedule();
            Tile tileInWorld =
                TileUtils.ResolveTile(character.WorldPosition);
            if (tileInWorld.Zone != entry.Classroom.Zone) {
                return;
            }
            
            // Interrupt the teacher so he replans
            goalSelector.ClearAndReplan();
            // Add also the delinquency that just happened
            if (!delinquencies.Contains(delinquency)) {
                delinquencies.Add(delinquency);
                NotificationManager.AddNotification(
                    "YouHaveRowdyStudent", null,
                    new TransformFocusResolver(delinquency.transform)
                );
            }
        }

        public bool HasDelinquencyInClass => delinquencies.Count > 0;

        /// <summary>
        /// Sending the list of delinquencies that happened
        /// with this classrooom, to the principal.
        /// This will clear up the list.
        /// </summary>
        public void SendDelinquentsToPrincipal() {
            // Every stored delinquency is flagged, then the set is emptied, so
            // HasDelinquencyInClass becomes false.
            foreach (Delinquency delinquency in delinquencies) {
                delinquency.MarkSendToPrincipal();
            }

            delinquencies.Clear();
        }

        /// <summary>
        /// The other AcademiaComponents on this object are written inside the teacher element, so
        /// Deserialize can find them as children by type name.
        /// </summary>
        public override void Serialize(XmlWriter writer) {
            teacherWriter.Start(writer);
            teacherWriter.WriteProperties(writer, this);
            //Serialize its other components
            AcademiaComponent[] components =
                gameObject.GetComponents<AcademiaComponent>();
            foreach (AcademiaComponent component in components) {
                if (component != this) {
                    component.Serialize(writer);
                }
            }

            teacherWriter.End(writer);
        }

        /// <summary>
        /// Each component loads from the child node named after its type. Components with no
        /// matching node keep their current state.
        /// </summary>
        public override void Deserialize(SimpleXmlNode node) {
            teacherLoader.Load(node, this);
            AcademiaComponent[] components =
                gameObject.GetComponents<AcademiaComponent>();
            foreach (AcademiaComponent component in components) {
                SimpleXmlNode componentNode =
                    node.FindFirstNodeInChildren(component.GetType().Name);
                if (componentNode != null) {
                    component.Deserialize(componentNode);
                }
            }
        }
    }
}
