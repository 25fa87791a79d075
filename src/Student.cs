/*
 * Ties a student character's sibling components together and holds its id, year level and
 * classroom assignment. The classroom, its zone id and the reserved slot form one assignment:
 * AssignClass sets it and ClearClassroomSlot undoes it as a unit. HasClass only holds while that
 * zone is usable and the room's year matches the student's. Replan asks the goal selector for a
 * fresh plan unless the agent is in an action that cannot be cancelled. Serialize writes the
 * persisted properties and then every other AcademiaComponent on the object inside one element,
 * and Deserialize reads them back by matching child nodes to component type names.
 */
using Common.Math;
using Common.Query;
using Common.Utils;
using Common.Xml;
using GoapBrain;
using System.Xml;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Only Character is enforced by the attribute; Awake asserts that every other component it
    /// caches is present on the prefab.
    /// </summary>
    [RequireComponent(typeof(Character))]
    public class Student : AcademiaComponent
    {
        /// <summary>
        /// Set by Init from the manager's id generator; ResetStates puts it back to -1 when the
        /// student is recycled.
        /// </summary>
        [SerializeField] private int studentId = 0;
        /// <summary>
        /// Years 1 to 4 are in school; MoveYearLevel can push it to 5, which Graduated reads as
        /// having left.
        /// </summary>
        [SerializeField] private int yearLevel = 1;
        /// <summary>
        /// -1 means no classroom; HasClass and ClearClassroomSlot test it alongside the classroom
        /// reference.
        /// </summary>
        private int classroomZoneId = -1;
        [SerializeField] private StudentPointerListener pointerListener = null;

        private Character character;
        private CharacterView view;
        private CharacterNeeds needs;
        private Classroom classroom;
        private StudentSlot slot;
        private GoalSelector goalSelector;
        private Schedule schedule;
        private Motivation motivation;
        private Health health;
        private Discipline discipline;
        private SubjectLearning subjectLearning;
        private StudentExamResult examResult;
        private TaskDoer taskDoer;
        private GoapAgent agent;
        private SwarmItem swarm;

        /// <summary>
        /// These handle only this type's own [Persist] properties; Serialize and Deserialize call
        /// the other components separately.
        /// </summary>
        private readonly InstanceWriter studentWriter = new InstanceWriter(typeof(Student));
        private readonly InstanceLoader studentLoader = new InstanceLoader(typeof(Student));

        /// <summary>
        /// Fails fast if the prefab lacks any component that the accessors below return directly.
        /// GoalSelector and Schedule are fetched lazily instead.
        /// </summary>
        private void Awake()
        {
            Assertion.AssertNotNull(pointerListener);

            character = GetComponent<Character>();
            Assertion.AssertNotNull(character);

            view = GetComponent<CharacterView>();
            Assertion.AssertNotNull(view);

            needs = GetComponent<CharacterNeeds>();
            Assertion.AssertNotNull(needs);

            motivation = GetComponent<Motivation>();
            Assertion.AssertNotNull(motivation);

            health = GetComponent<Health>();
            Assertion.AssertNotNull(health);

            discipline = GetComponent<Discipline>();
            Assertion.AssertNotNull(discipline);

            subjectLearning = GetComponent<SubjectLearning>();
            Assertion.AssertNotNull(subjectLearning);

            examResult = GetComponent<StudentExamResult>();
            Assertion.AssertNotNull(examResult);

            taskDoer = GetComponent<TaskDoer>();
            Assertion.AssertNotNull(taskDoer);

            swarm = GetComponent<SwarmItem>();
            Assertion.AssertNotNull(swarm);

            agent = GetComponent<GoapAgent>();
            Assertion.AssertNotNull(agent);
        }

        /// <summary>
        /// Runs when the object is returned to the pool. It only drops the slot reference;
        /// releasing the slot itself is ClearClassroomSlot's job.
        /// </summary>
        public override void ResetStates()
        {
            base.ResetStates();

            studentId = -1;
            yearLevel = 0;
            classroomZoneId = -1;
            slot = null;
        }

        /// <summary>
        /// Re-fetches the selector and agent if they are unset. An agent with no current action, or
        /// one whose action allows cancelling, gets its goals cleared and replanned. A
        /// non-cancellable action is left to finish, and the call then does nothing.
        /// </summary>
        public void Replan()
        {
            if (goalSelector == null)
            {
                goalSelector = GetComponent<GoalSelector>();
                Assertion.AssertNotNull(goalSelector);
            }

            if (agent == null)
            {
                agent = GetComponent<GoapAgent>();
                Assertion.AssertNotNull(agent);
            }

            if (agent.CurrentAction == null || agent.CurrentAction.Cancellable)
            {
                goalSelector.ClearAndReplan();
            }
        }

        /// <summary>
        /// Registers the pointer listener's input layer element; Recycle dispatches its removal, so
        /// each Init pairs with one Recycle.
        /// </summary>
        public void Init(int studentId)
        {
            this.studentId = studentId;

            pointerListener.AddInputLayerElement();
        }

        public bool HasClass
        {
            // All four must hold. After promotion the year no longer matches the old room, so this
            // turns false even before the slot is cleared.
            get { return ClassroomZoneId >= 0 && classroom != null && classroom.Zone.IsUsable && classroom.YearLevel == YearLevel; }
        }

        public bool HasSlot
        {
            get { return slot != null; }
        }

        /// <summary>
        /// False when no classroom is linked; otherwise true when the room still has an empty slot.
        /// </summary>
        public bool ClassroomHasAvailableSlot
        {
            get
            {
                if (classroom == null)
                {
                    return false;
                }
                return (classroom.GetEmptySlot() != null);
            }
        }

        /// <summary>
        /// Precondition: a classroom is linked and has an empty slot. The slot is reserved under
        /// this student's id, so Init must have set the id already. The local variable shadows the
        /// field, and AssignSlot stores it.
        /// </summary>
        public void ReserveClassroomSlot()
        {
            StudentSlot slot = classroom.GetEmptySlot();
            Assertion.Assert(slot != null);

            slot.Reserve(studentId);
            AssignSlot(slot);
        }

        public Character Character
        {
            // Fetched lazily, so it returns the component even if Awake has not cached it yet.
            get
            {
                if (character == null)
                {
                    character = GetComponent<Character>();
                }
                return character;
            }
        }

        [Persist]
        public int StudentId
        {
            get { return studentId; }
            set { studentId = value; }
        }

        /// <summary>
        /// Asserts that the room's zone is usable, then stores the room, copies its zone id and
        /// keeps the slot. The caller is expected to have reserved the slot already.
        /// </summary>
        public void AssignClass(Classroom classroom, StudentSlot slot)
        {
            Assertion.Assert(classroom.Zone.IsUsable);

            this.classroom = classroom;
            ClassroomZoneId = this.classroom.ZoneId;
            AssignSlot(slot);
        }

        public void AssignSlot(StudentSlot slot)
        {
            this.slot = slot;
        }

        /// <summary>
        /// Releases the slot before forgetting the classroom. The two conditions also cover a zone
        /// id left set without a classroom reference, or the reverse; both are reset to no
        /// classroom.
        /// </summary>
        public void ClearClassroomSlot()
        {
            if (slot != null)
            {
                slot.Clear();
                slot = null;
            }

            if (classroom != null || ClassroomZoneId >= 0)
            {
                classroom = null;
                ClassroomZoneId = -1;

                Assertion.Assert(HasSlot == false);
            }
        }

        public IntVector2 StudentSlotPosition
        {
            // Null means no slot is held, so callers must check the result before using it.
            get
            {
                if (HasSlot == false)
                {
                    return null;
                }
                return slot.Position;
            }
        }

        [Persist]
        public int ClassroomZoneId
        {
            get { return classroomZoneId; }
            set { classroomZoneId = value; }
        }

        public Schedule Schedule
        {
            // Fetched lazily on first use; Recycle reaches it through this property.
            get
            {
                if (schedule == null)
                {
                    schedule = GetComponent<Schedule>();
                }
                return schedule;
            }
        }

        /// <summary>
        /// Order: the input element is removed, the GOAP agent loses its goals and stops, and the
        /// schedule forgets its remembered time. Only then is the swarm item recycled, so nothing
        /// keeps driving the object after that.
        /// </summary>
        public void Recycle()
        {
            pointerListener.RemoveInputLayerElement();

            agent.ClearGoals();
            agent.Stop();
            Schedule.ForgetTime();

            swarm.Recycle();
        }

        public Classroom Classroom
        {
            get { return classroom; }
        }

        public CharacterView View
        {
            get { return view; }
        }

        internal Motivation Motivation
        {
            get { return motivation; }
        }

        internal Health Health
        {
            get { return health; }
        }

        internal CharacterNeeds Needs
        {
            get { return needs; }
        }

        internal SubjectLearning SubjectLearning
        {
            get { return subjectLearning; }
        }

        [Persist(1)]
        public int YearLevel
        {
            get { return yearLevel; }
            set { yearLevel = value; }
        }

        internal StudentExamResult ExamResult
        {
            get { return examResult; }
        }

        /// <summary>
        /// Only increments the level, so a year-4 student becomes 5 and from then on reads as
        /// Graduated.
        /// </summary>
        public void MoveYearLevel()
        {
            ++YearLevel;
        }

        public bool Graduated
        {
            get { return yearLevel > 4; }
        }

        internal Discipline Discipline
        {
            get { return discipline; }
        }

        public TaskDoer TaskDoer
        {
            get { return taskDoer; }
        }

        /// <summary>
        /// The element opened by Start wraps the Student properties and then each other
        /// AcademiaComponent's output, so component data nests inside the student's element.
        /// Without the check against this, the student would recurse into its own Serialize without
        /// end.
        /// </summary>
        public override void Serialize(XmlWriter writer)
        {
            studentWriter.Start(writer);
            {
                studentWriter.WriteProperties(writer, this);

                AcademiaComponent[] components = gameObject.GetComponents<AcademiaComponent>();
                for (int i = 0; i < components.Length; i++)
                {
                    if(components[i] != this)
                    {
                        components[i].Serialize(writer);
                    }                    
                }
            }
            studentWriter.End(writer);
        }

        /// <summary>
        /// Loads this object's properties from node. For each AcademiaComponent it then looks for a
        /// child node named after the component's runtime type. Components without such a child
        /// keep their current state.
        /// </summary>
        public override void Deserialize(SimpleXmlNode node)
        {
            studentLoader.Load(node, this);

            AcademiaComponent[] components = gameObject.GetComponents<AcademiaComponent>();
            for (int i = 0; i < components.Length; i++)
            {
                AcademiaComponent component = components[i];
                SimpleXmlNode componentNode = node.FindFirstNodeInChildren(component.GetType().Name);
                if (componentNode != null)
                {
                    component.Deserialize(componentNode);
                }
            }
        }
    }
}
