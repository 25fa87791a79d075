/*
 * Owns the hired teachers: creates them, removes them when fired, saves and loads them as XML, and
 * answers teacher queries. Hiring needs two signals in order. The set-for-hire signal stores a
 * TeacherData. The hire signal then spawns a pooled teacher on the given tile, fills its
 * character, view, schedule and teacher data, charges funds, announces the hire, may auto-assign a
 * classroom and clears the stored data. Signal handlers are attached through the
 * SignalIntegrityHandler, and query resolvers live from Awake to OnDestroy.
 */
using System.Collections.Generic;
using System.Xml;

using Common;
using Common.Query;
using Common.Signal;
using Common.Xml;

using UnityEngine;

namespace Game {
  [RequireComponent(typeof(SignalIntegrityHandler))]
  internal class TeachersManager : CharacterTypeManager<Teacher> {
    [SerializeField] private PrefabManager pool;
    private SignalIntegrityHandler signalIntegrity;
    /// <summary>
    /// Pending hire data set by the set-for-hire signal. Hire reads it and then sets it back to
    /// null, so each hire needs a fresh set-for-hire first.
    /// </summary>
    private TeacherData currentTeacherData;

    /// <summary>
    /// Serves as the pool key, the view type, the XML tag for saved teachers, the translation key
    /// for the funds entry and the hired-signal parameter name.
    /// </summary>
    private const string TEACHER_PREFAB = "Teacher";

    protected override void Awake() {
      base.Awake();

      Assertion.AssertNotNull(pool);

      signalIntegrity = GetComponent<SignalIntegrityHandler>();
      signalIntegrity.Add(GameSignals.HIRE_TEACHER, Hire);
      signalIntegrity.Add(GameSignals.FIRE_TEACHER, Fire);
      signalIntegrity.Add(GameSignals.HOUR_CHANGED, OnHourChanged);
      signalIntegrity.Add(GameSignals.CLASSROOM_REMOVED, OnClassroomRemoved);
      signalIntegrity.Add(GameSignals.SET_TEACHER_FOR_HIRE, OnSetTeacherForHire);

      // Resolvers are keyed by string. The static helpers at the bottom of this class use the same
      // keys, and OnDestroy removes each one.
      QuerySystem.RegisterResolver("GetAllTeachers", request => Characters);
      QuerySystem.RegisterResolver("GetTeacherCount", request => CharacterCount);
      QuerySystem.RegisterResolver("GetTeacherWithId", request => {
        int teacherId = (int)request.GetParameter("TeacherId");
        return FindCharacterWithId(teacherId);
      });

      QuerySystem.RegisterResolver("FindTeacherWithSchedule", request => {
        ScheduleEntry scheduleEntry = request.GetParameter("ScheduleEntry") as ScheduleEntry;
        return FindTeacherWithSchedule(scheduleEntry);
      });

      QuerySystem.RegisterResolver("ComputeTeachersDailyWage", request => ComputeDailyWage());
    }

    protected override void OnDestroy() {
      base.OnDestroy();

      QuerySystem.RemoveResolver("GetAllTeachers");
      QuerySystem.RemoveResolver("GetTeacherCount");
      QuerySystem.RemoveResolver("GetTeacherWithId");
      QuerySystem.RemoveResolver("FindTeacherWithSchedule");
      QuerySystem.RemoveResolver("ComputeTeachersDailyWage");
    }

    private void OnSetTeacherForHire(ISignalParameters parameters) {
      TeacherData teacherData = (TeacherData)parameters.GetParameter("TeacherData");
      currentTeacherData = teacherData;
    }

    private void Hire(ISignalParameters parameters) {
      Tile tile = parameters.GetParameter("Tile") as Tile;

      GameObject teacherObject = pool.Request(TEACHER_PREFAB);
      teacherObject.transform.position = tile.Cell.BottomCenterWorldPosition;

      ResetCommonComponents(teacherObject);

      Character character = teacherObject.GetComponent<Character>();
      character.CharacterName = currentTeacherData.Name;
      character.MoveSpeed = UnityEngine.Random.Range(0.35f, 0.45f);
      character.Gender = currentTeacherData.Gender;

      HandsManager.AddHands(character);

      CharacterView characterView = teacherObject.GetComponent<CharacterView>();
      characterView.Type = TEACHER_PREFAB;
      characterView.Gender = character.Gender.Id;

      // Unique data sets face and body through SetAsUnique. Otherwise face, body and head sets are
      // assigned separately, and the face uses the generic type with the character's gender.
      if (currentTeacherData.IsUnique) {
        characterView.SetAsUnique(currentTeacherData.FaceId, currentTeacherData.BodyId);
      } else {
        characterView.Unique = false;
        characterView.FaceSetId = currentTeacherData.FaceId;
        characterView.BodySetId = currentTeacherData.BodyId;
        characterView.HeadSetId = currentTeacherData.HeadId;
        characterView.FaceType = "Generic";
        characterView.FaceGender = characterView.Gender;
      }

      Schedule schedule = teacherObject.GetComponent<Schedule>();
      SetDefaultSchedule(schedule);

      Teacher teacher = teacherObject.GetComponent<Teacher>();
      // The degree is stored as its integer, 1 to 3 for the defined TeacherDegree values, and
      // TeacherMedalsDisplay uses it as the medal count.
      teacher.Salary = currentTeacherData.YearlySalary;
      teacher.Degree = currentTeacherData.Degree.IntValue;
      teacher.TeachingStyle = currentTeacherData.TeachingStyle;
      foreach (TeacherAbility ability in currentTeacherData.Abilities) {
        teacher.Abilities.Add(ability);
      }

      // Added to the managed list before the signals below, so listeners that query teachers
      // already see the new one.
      Add(teacher);

      Signal fundsUse = GameSignals.USE_FUNDS;
      fundsUse.ClearParameters();
      fundsUse.AddParameter("Value", teacher.YearlySalary);
      fundsUse.AddParameter("Item", LocalizationCenter.GetTranslation(TEACHER_PREFAB));
      fundsUse.Dispatch();

      Signal teacherHired = GameSignals.TEACHER_HIRED;
      teacherHired.ClearParameters();
      teacherHired.AddParameter(TEACHER_PREFAB, teacher);
      teacherHired.Dispatch();

      // Auto-assignment runs after the hired signal, and only when the tile lies in a class zone
      // whose classroom has no teacher.
      CheckAutoAssignTeacher(tile, teacher);

      currentTeacherData = null;

      // Change input mode back
      Signal changeInputMode = GameSignals.CHANGE_POINTER_BEHAVIOUR;
      changeInputMode.ClearParameters();
      changeInputMode.AddParameter("InputMode", "OpenHireTeacher");
      changeInputMode.Dispatch();
    }

    private void CheckAutoAssignTeacher(Tile tile, Teacher teacher) {
      // A tile outside any zone, or in a zone of another type, leaves the teacher unassigned.
      if (tile.Zone == null || (tile.Zone.Type != ZoneType.CLASS.Id)) {
        return;
      }

      Classroom newClassroom = tile.Zone.GetComponent<Classroom>();

      Assertion.AssertNotNull(newClassroom);

      if (newClassroom.HasTeacher) {
        return;
      }

      newClassroom.AssignTeacher(teacher.Id);
    }

    private void SetDefaultSchedule(Schedule schedule) {
      // Nine one-hour blocks covering hours 7 to 16, each added with a null first argument. Sort
      // is called once after all are added.
      schedule.Add(null,   7,  8, "Recess");
      schedule.Add(null,   8,  9, "Language");
      schedule.Add(null,  9, 10,  "Math");
      schedule.Add(null, 10, 11, "Recess");
      schedule.Add(null, 11, 12, "Science");
      schedule.Add(null, 12, 13, "Lunch");
      schedule.Add(null, 13, 14, "History");
      schedule.Add(null, 14, 15, "Art");
      schedule.Add(null, 15, 16, "PE");
      schedule.Sort();
    }

    private Teacher FindTeacherWithSchedule(ScheduleEntry entry) {
      // Returns the first teacher whose entry at the given entry's start time has the same subject
      // and classroom zone, or null if none match. Teachers with no entry at that time are
      // skipped.
      for (int i = 0; i < CharacterCount; i++) {
        Teacher currentTeacher = GetCharacterByIndex(i);
        ScheduleEntry currentSchedule = currentTeacher.Schedule.ResolveSchedule(entry.TimeFrom);
        if (currentSchedule == null) {
          continue;
        }

        if (entry.SubjectId.Equals(currentSchedule.SubjectId)
        && entry.ClassroomZoneId == currentSchedule.ClassroomZoneId) {
          return currentTeacher;
        }
      }

      return null;
    }

    private void Fire(ISignalParameters parameters) {
      GameObject teacherObject = parameters.GetParameter("CharacterObject") as GameObject;

      Teacher teacher = teacherObject.GetComponent<Teacher>();
      Assertion.AssertNotNull(teacher);

      Remove(teacher);
    }

    protected override void Remove(Teacher teacher) {
      base.Remove(teacher);

      // base.Remove runs first. A classroom zone id of 0 or more is then looked up among class
      // zones and that classroom's teacher is cleared. A negative id skips this.
      int classroomId = teacher.ClassroomZoneId;

      // Unassign the teacher from their classroom
      if (classroomId >= 0) {
        Zone classroomZone = ZoneManager.GetZoneWithId(ZoneType.CLASS.Id, classroomId);
        Classroom classroom = classroomZone.GetComponent<Classroom>();

        Assertion.AssertNotNull(classroom);

        classroom.ClearTeacher();
      }
    }

    private int ComputeDailyWage() {
      int sum = 0;
      for (int i = 0; i < CharacterCount; i++) {
        Teacher t = GetCharacterByIndex(i);
        // Integer division drops each teacher's remainder before summing. For example, with 360
        // days, salaries of 1000 and 500 give 2 + 1 = 3 per day.
        sum += t.YearlySalary / DAYS_PER_YEAR.Value;
      }
      return sum;
    }

    public override void Serialize(XmlWriter writer) {
      // Each managed teacher writes itself. Deserialize loads only children tagged Teacher and
      // skips the rest.
      for (int i = 0; i < CharacterCount; i++) {
        GetCharacterByIndex(i).Serialize(writer);
      }
    }

    public override void Deserialize(SimpleXmlNode node) {
      for (int i = 0; i < node.Children.Count; i++) {
        SimpleXmlNode teacherNode = node.Children[i];
        if (teacherNode.TagName.Equals(TEACHER_PREFAB)) {
          LoadTeacher(teacherNode);
        }
      }
    }

    private void LoadTeacher(SimpleXmlNode node) {
      GameObject teacherObject = pool.Request(TEACHER_PREFAB);
      Teacher teacher = teacherObject.GetComponent<Teacher>();

      HandsManager.AddHands(teacher.GetComponent<Character>());

      teacher.Deserialize(node);

      // When the loaded character has Gender.NONE, the gender is rebuilt from the CharacterView's
      // gender id.
      if (teacher.Character.Gender == Gender.NONE) {
        CharacterView characterView = teacherObject.GetComponent<CharacterView>();
        teacher.Character.Gender = Gender.Convert(characterView.Gender);
      }

      Add(teacher);
    }

    private void OnHourChanged(ISignalParameters parameters) {
      int currentHour = (int)parameters.GetParameter("Hour");
      for (int i = 0; i < CharacterCount; ++i) {
        Teacher teacher = GetCharacterByIndex(i);
        // Each teacher records the new hour first, then replans.
        teacher.Schedule.RememberTime(currentHour);
        teacher.GoalSelector.Replan();
      }
    }

    private void OnClassroomRemoved(ISignalParameters parameters) {
      Classroom removedClassroom = parameters.GetParameter("Classroom") as Classroom;

      for (int i = 0; i < CharacterCount; ++i) {
        // Every teacher's schedule is given the removed classroom's zone id, whether or not that
        // teacher was assigned to it.
        GetCharacterByIndex(i).Schedule.InvalidateClassroom(removedClassroom.ZoneId);
      }
    }

    /// <summary>
    /// These static helpers wrap the resolvers registered in Awake, so callers reach the manager
    /// through the query system without holding a reference.
    /// </summary>
    public static Teacher GetTeacherWithId(int teacherId) {
      IQueryRequest request = QuerySystem.Start("GetTeacherWithId");
      request.AddParameter("TeacherId", teacherId);
      return QuerySystem.Complete<Teacher>(request);
    }

    public static int GetTeacherCount() {
      IQueryRequest request = QuerySystem.Start("GetTeacherCount");
      return QuerySystem.Complete<int>(request);
    }

    public static Teacher FindTeacher(ScheduleEntry scheduleEntry) {
      // A null entry returns null without starting a query.
      if (scheduleEntry == null) {
        return null;
      }

      IQueryRequest request = QuerySystem.Start("FindTeacherWithSchedule");
      request.AddParameter("ScheduleEntry", scheduleEntry);
      return QuerySystem.Complete<Teacher>(request);
    }

    /// <summary>
    /// Days per year comes from a named game variable. ComputeDailyWage reads its Value on every
    /// call rather than caching it.
    /// </summary>
    private static readonly IntGameVariable DAYS_PER_YEAR = new IntGameVariable("DaysPerYear");
  }
}
