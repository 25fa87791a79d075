/*
 * Manages all Classroom components: it keeps their seats in step with placed and removed
 * furniture, assigns students to classrooms, and saves classrooms together with their seats. It
 * also registers query resolvers that find a classroom by zone or zone id, and providers for the
 * auto year level and the detention room count. A new classroom gets autoYearLevel; an added
 * classroom gets a default name and a scan of its tiles for seat objects. Loading builds
 * classrooms with their saved seats parked as loaded slots, which AddStudentSlot claims when the
 * same tiles are found again.
 */
using System;
using System.Xml;
using Common;
using Common.Exceptions;
using Common.Math;
using Common.Query;
using Common.Signal;
using Common.Xml;
using UnityEngine;

namespace Game
{
    [RequireComponent(typeof(SignalIntegrityHandler))]
    class ClassroomManager : ZoneComponentManager<Classroom>
    {
        [SerializeField] SubjectDataPool subjectPool;
        /// <summary>
        /// Item ids that count as seats; Awake asserts there is at least one.
        /// </summary>
        [SerializeField] string[] studentSlotObjects;

        SignalIntegrityHandler signalIntegrity;

        /// <summary>
        /// Year level given to new classrooms; ChangeAutoYearLevel keeps it within 1 to 4.
        /// </summary>
        int autoYearLevel = 1;

        IntVector2 tilePosition = new IntVector2();

        InstanceWriter classroomWriter = new InstanceWriter(typeof(Classroom));
        InstanceWriter studentSlotWriter = new InstanceWriter(typeof(StudentSlot));
        InstanceLoader classroomLoader = new InstanceLoader(typeof(Classroom));
        InstanceLoader slotLoader = new InstanceLoader(typeof(StudentSlot));

        protected override void Awake()
        {
            base.Awake();

            Assertion.AssertNotNull(subjectPool);
            Assertion.Assert(studentSlotObjects.Length > 0);

            signalIntegrity = GetComponent<SignalIntegrityHandler>();
            signalIntegrity.Add(GameSignals.OBJECT_ADDED, OnObjectAdded);
            signalIntegrity.Add(GameSignals.OBJECT_REMOVED, OnObjectRemoved);
            signalIntegrity.Add(GameSignals.CHANGE_AUTO_YEAR_LEVEL, ChangeAutoYearLevel);
            signalIntegrity.Add(GameSignals.ASSIGN_CLASS, AssignClass);

            // These resolvers back the static GetClassroomWithZone helpers below and are removed
            // in OnDestroy.
            QuerySystem.RegisterResolver("GetClassroomWithZone", delegate(IQueryRequest request)
            {
                Zone zone = request.GetParameter("Zone") as Zone;
                return FindWithZone(zone);
            });
            QuerySystem.RegisterResolver("GetClassroomWithZoneId", delegate(IQueryRequest request)
            {
                int zoneId = (int)request.GetParameter("ZoneId");
                return FindWithZoneId(zoneId);
            });
            
            QueryManager.RegisterProvider<GetAutoYearLevel, int>(delegate(GetAutoYearLevel request) { return autoYearLevel; });
            QueryManager.RegisterProvider<GetDetentionRoomCount, int>(delegate(GetDetentionRoomCount request) { return DetentionRoomCount; });
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            QuerySystem.RemoveResolver("GetClassroomWithZone");
            QuerySystem.RemoveResolver("GetClassroomWithZoneId");
            
            QueryManager.RemoveProvider<GetAutoYearLevel>();
            QueryManager.RemoveProvider<GetDetentionRoomCount>();
        }

        int DetentionRoomCount
        {
            get
            {
                int count = 0;
                foreach (Classroom classroom in Components)
                {
                    if (classroom.IsDetentionRoom)
                    {
                        count++;
                    }
                }

                return count;
            }
        }

        protected override void OnNewComponentCreated(Classroom classroom)
        {
            classroom.YearLevel = autoYearLevel;
        }

        /// <summary>
        /// An unnamed classroom is named from ComponentCount at that moment. The tile scan then
        /// creates its seats, claiming any loaded slots.
        /// </summary>
        protected override void OnComponentAdded(Classroom classroom)
        {
            if (string.IsNullOrEmpty(classroom.Name) && string.IsNullOrEmpty(classroom.Name))
            {
                classroom.Name = "Classroom " + ComponentCount;
            }

            ResolveStudentZones(classroom);
        }

        protected override void OnComponentRemoved(Classroom classroom)
        {
            // clear loaded student zones, in case that class is removed after loading
            // before any new world load
            classroom.ClearLoadedSlots();
            
            Signal signal = GameSignals.CLASSROOM_REMOVED;
            signal.ClearParameters();
            signal.AddParameter("Classroom", classroom);
            signal.Dispatch();
        }

        /// <summary>
        /// Only the item on each tile's "Objects" layer is checked, and each matching tile adds one
        /// seat at that tile's position.
        /// </summary>
        void ResolveStudentZones(Classroom classroom)
        {
            TileGrid tileGrid = QuerySystem.Query<TileGrid>("GetTileGrid");
            foreach (IntVector2 position in classroom.Zone.Positions)
            {
                Tile tile = tileGrid.GetTile(position);
                TileItem tileItem = tile.GetItem("Objects");
                if (tileItem != null && IsStudentSlotObject(tileItem.ObjectData))
                {
                    classroom.AddStudentSlot(tile.Position);
                }
            }
        }

        /// <summary>
        /// Returns false for null data, for items on the "Tasks" layer and for dismantle markers.
        /// Otherwise it is true only when the item id matches one of studentSlotObjects.
        /// </summary>
        bool IsStudentSlotObject(ObjectData objectData)
        {
            if (objectData == null)
            {
                return false;
            }

            // important to filter out the dismantle marker
            if (objectData.Layer.Equals("Tasks"))
            {
                return false;
            }

            if (objectData.IsDismantleMarker())
            {
                return false;
            }

            for (int i = 0; i < studentSlotObjects.Length; i++)
            {
                // using Id instead of AssetId because Id is at module level
                if (objectData.TileData.ItemId.Equals(studentSlotObjects[i]))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The object goes to the first classroom whose zone contains its minimum corner. Each
        /// layout cell flagged CHARACTER_SLOT then adds a seat.
        /// </summary>
        void OnObjectAdded(ISignalParameters parameters)
        {
            if (ComponentCount <= 0)
            {
                return;
            }

            ObjectData data = parameters.GetParameter("ObjectData") as ObjectData;
            if (!IsStudentSlotObject(data))
            {
                return;
            }
            
            Classroom classroom = null;
            foreach (Classroom room in Components)
            {
                if (room.Zone.Contains(data.MinPos))
                {
                    classroom = room;
                    break;
                }
            }

            if (classroom == null)
            {
                return;
            }
            
            TileItemLayout layout = data.RotatedLayout;
            IntVector2 min = data.MinPos;
            for (int col = 0; col < layout.Width; col++)
            {
                for (int row = 0; row < layout.Height; row++)
                {
                    int flagValue = layout.GetFlagValue(col, row);
                    // A character slot is a tile where a pupil sits. For example, a two-tile bench
                    // with the flag on both cells adds two seats.
                    if ((flagValue & TileItemLayout.CHARACTER_SLOT) == 0)
                    {
                        continue;
                    }

                    // The cell offset is added to the minimum corner; a 2-by-1 bench at (5,3) with
                    // both cells flagged adds seats at (5,3) and (6,3).
                    tilePosition.Set(min.x + col, min.y + row);
                    classroom.AddStudentSlot(tilePosition);
                }
            }
        }

        /// <summary>
        /// Each flagged cell is removed from whichever classroom contains that tile. A seat that
        /// was reserved sends CLEAR_STUDENT_SLOT with the student's id, so the student can be told.
        /// </summary>
        void OnObjectRemoved(ISignalParameters parameters)
        {
            ObjectData data = parameters.GetParameter("ObjectData") as ObjectData;
            // ignore the removal of the dismantle marker with no collider.
            if (data.Layer.Equals("Tasks") || data.IsDismantleMarker())
            {
                return;
            }
            
            if (!IsStudentSlotObject(data))
            {
                return;
            }
            
            TileItemLayout layout = data.RotatedLayout;
            IntVector2 min = data.MinPos;
            for (int col = 0; col < layout.Width; col++)
            {
                for (int row = 0; row < layout.Height; row++)
                {
                    int flagValue = layout.GetFlagValue(col, row);
                    if ((flagValue & TileItemLayout.CHARACTER_SLOT) == 0)
                    {
                        continue;
                    }

                    tilePosition.Set(min.x + col, min.y + row);
                    StudentSlot slot = RemoveStudentSlot(tilePosition);
                    if (slot != null && slot.Reserved)
                    {
                        Signal signal = GameSignals.CLEAR_STUDENT_SLOT;
                        signal.ClearParameters();
                        signal.AddParameter("StudentId", slot.ReserveeStudentId);
                        signal.Dispatch();
                    }
                }
            }
        }

        StudentSlot RemoveStudentSlot(IntVector2 position)
        {
            foreach (Classroom classroom in Components)
            {
                if (classroom.Zone.Contains(position))
                {
                    return classroom.RemoveStudentSlot(position);
                }
            }

            return null;
        }

        /// <summary>
        /// True as soon as any classroom has seats and a usable zone.
        /// </summary>
        public bool IsValidForSchoolYear
        {
            get
            {
                foreach (Classroom classroom in Components)
                {
                    if (classroom.Valid)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        void ChangeAutoYearLevel(ISignalParameters parameters)
        {
            autoYearLevel = (int) parameters.GetParameter("YearLevel");
            Assertion.Assert(1 <= autoYearLevel && autoYearLevel <= 4);
        }

        /// <summary>
        /// First tries to keep the student's current classroom: it must exist, be usable, match the
        /// year level and still hold a seat reserved by the student. Otherwise the classrooms are
        /// walked in order. Unusable ones are skipped, and ones of another year level drop the
        /// student's reservation. The first match that holds an existing reservation or a free seat
        /// is used. If none fits, the student stays unassigned.
        /// </summary>
        void AssignClass(ISignalParameters parameters)
        {
            Student student = parameters.GetParameter("Student") as Student;
            if (student.ClassroomZoneId >= 0)
            {
                // check if the student class and year level existed.
                Classroom prevClassroom = FindWithZoneId(student.ClassroomZoneId);
                if (prevClassroom == null 
                    || !prevClassroom.Zone.IsUsable
                    || prevClassroom.YearLevel != student.YearLevel)
                {
                    // student will be re-assigned to another classroom
                    student.ClearClassroomSlot();
                }
                else
                {
                    // may have reserved before but hasn't taken it.
                    StudentSlot slot = prevClassroom.GetSlotReservedBy(student.StudentId);
                    if (slot != null)
                    {
                        // This path returns without calling AssignDefaultSchedule, unlike the loop
                        // below.
                        student.AssignClass(prevClassroom, slot);
                        return;
                    }
                }
            }

            foreach (Classroom classroom in Components)
            {
                if (!classroom.Zone.IsUsable)
                {
                    continue;
                }

                if (classroom.YearLevel != student.YearLevel)
                {
                    ClearSlot(classroom, student);
                    continue;
                }

                StudentSlot reserved = classroom.GetSlotReservedBy(student.StudentId);
                if (reserved != null)
                {
                    student.AssignClass(classroom, reserved);
                    AssignDefaultSchedule(student);
                    return;
                }

                StudentSlot slot = classroom.GetEmptySlot();
                if (slot == null)
                {
                    continue;
                }

                slot.Reserve(student.StudentId);
                student.AssignClass(classroom, slot);
                AssignDefaultSchedule(student);
                return;
            }
        }

        void ClearSlot(Classroom classroom, Student student)
        {
            StudentSlot slot = classroom.GetSlotReservedBy(student.StudentId);
            if (slot != null)
            {
                slot.Clear();
            }
        }

        /// <summary>
        /// Replaces the schedule with eight one-hour blocks in the student's classroom, from 8 to
        /// 16; for example, Language runs from 8 to 9 and PE from 15 to 16.
        /// </summary>
        public static void AssignDefaultSchedule(Student student)
        {
            Schedule schedule = student.GetComponent<Schedule>();
            schedule.Clear();
            schedule.Add(student.Classroom, 8, 9, "Language");
            schedule.Add(student.Classroom, 9, 10, "Math");
            schedule.Add(student.Classroom, 10, 11, "Recess");
            schedule.Add(student.Classroom, 11, 12, "Science");
            schedule.Add(student.Classroom, 12, 13, "Lunch");
            schedule.Add(student.Classroom, 13, 14, "History");
            schedule.Add(student.Classroom, 14, 15, "Art");
            schedule.Add(student.Classroom, 15, 16, "PE");
            schedule.Sort();
        }

        /// <summary>
        /// Sends one enrol request for each usable room with at least one free seat, and leaves
        /// filling the seats to the listeners.
        /// </summary>
        public void RequestStudentsUntilFilled()
        {
            foreach (Classroom classroom in Components)
            {
                if (classroom.Valid && classroom.GetAvailableSlotCount() > 0)
                {
                    Signal signal = GameSignals.ENROLL_STUDENTS;
                    signal.ClearParameters();
                    signal.AddParameter("Classroom", classroom);
                    signal.Dispatch();
                }
            }
        }

        /// <summary>
        /// Counts every seat in classrooms of that level, reserved or not; the level must be 1 to
        /// 4.
        /// </summary>
        public int GetSlotCount(int yearLevel)
        {
            Assertion.Assert(1 <= yearLevel && yearLevel <= 4);
            int slotCount = 0;
            foreach (Classroom classroom in Components)
            {
                if (classroom.YearLevel == yearLevel)
                {
                    slotCount += classroom.SlotCount;
                }
            }

            return slotCount;
        }

        public override void Serialize(XmlWriter writer)
        {
            foreach (Classroom classroom in Components)
            {
                WriteClassroom(writer, classroom);
            }
        }

        /// <summary>
        /// Each classroom is written as one element, with its properties first and then one child
        /// per seat.
        /// </summary>
        void WriteClassroom(XmlWriter writer, Classroom classroom)
        {
            classroomWriter.Start(writer);
            {
                classroomWriter.WriteProperties(writer, classroom);
                foreach (StudentSlot slot in classroom.SlotMapEntries)
                {
                    studentSlotWriter.Write(writer, slot);
                }
            }

            classroomWriter.End(writer);
        }

        /// <summary>
        /// Earlier loaded components are cleared first, and only "Classroom" children are read.
        /// </summary>
        public override void Deserialize(SimpleXmlNode node)
        {
            ClearLoadedComponents();
            for (int i = 0; i < node.Children.Count; i++)
            {
                SimpleXmlNode child = node.Children[i];
                if (child.TagName.Equals("Classroom"))
                {
                    LoadClassroom(child);
                }
            }
        }

        /// <summary>
        /// Saved seats go to loadedSlots, not slotMap. They become live seats only when the zone
        /// scan adds a seat on the same tile.
        /// </summary>
        void LoadClassroom(SimpleXmlNode node)
        {
            Classroom classroom = new Classroom();
            classroomLoader.Load(node, classroom);
            for (int i = 0; i < node.Children.Count; i++)
            {
                SimpleXmlNode child = node.Children[i];
                if (child.TagName.Equals("StudentSlot"))
                {
                    StudentSlot slot = new StudentSlot();
                    slotLoader.Load(child, slot);
                    classroom.AddLoadedStudentSlot(slot);
                }
            }
            
            AddToLoadedComponents(classroom);
        }
        
        /// <summary>
        /// Answered by the resolver this manager registers in Awake.
        /// </summary>
        public static Classroom GetClassroomWithZone(Zone zone)
        {
            IQueryRequest request = QuerySystem.Start("GetClassroomWithZone");
            request.AddParameter("Zone", zone);
            return QuerySystem.Complete<Classroom>(request);
        }
        
        public static Classroom GetClassroomWithZoneId(int zoneId)
        {
            IQueryRequest request = QuerySystem.Start("GetClassroomWithZoneId");
            request.AddParameter("ZoneId", zoneId);
            return QuerySystem.Complete<Classroom>(request);
        }
    }
}
