/*
 * Declares the game's Signal objects as shared static fields, plus a lazily built dictionary that
 * lets code holding only a name string reach a subset of them. Most code can use the fields
 * directly. The string path (Dispatch, GetSignal, HasSignal) reads the StringToSignalMapping
 * property. On first use, that property fills the dictionary by calling
 * PopulateStringToSignalMapping, which passes each listed signal through AddStringMapping. Only
 * signals listed there can be found by name; the rest exist as fields alone. The dictionary is the
 * one piece of mutable shared state, and an empty dictionary is what marks it as not yet built.
 */
using Common.Signal;
using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// A static class, so every signal is a single process-wide instance. The C# static
	/// initialisation rules create all readonly fields before any static member is first used, so
	/// each Signal exists before the lookup dictionary can be filled.
	/// </summary>
	public static class GameSignals
	{
		/// <summary>
		/// All twelve signals from here through TOGGLE_TRANSFEREE_PANEL are registered in
		/// PopulateStringToSignalMapping, so each can also be reached by its Name through
		/// Dispatch(string) and GetSignal.
		/// </summary>
		public static readonly Signal CLOSE_ALL_PANELS = new Signal("CloseAllPanels");
		public static readonly Signal OPEN_BUILD_PANEL = new Signal("OpenBuildPanel");
		public static readonly Signal CLOSE_BUILD_PANEL = new Signal("CloseBuildPanel");
		public static readonly Signal UNSELECT_BUILD_PANEL = new Signal("UnselectBuildPanel");
		public static readonly Signal TOGGLE_BUILD_PANEL = new Signal("ToggleBuildPanel");
		public static readonly Signal OPEN_LAYOUT_PANEL = new Signal("OpenLayoutPanel");
		public static readonly Signal CLOSE_LAYOUT_PANEL = new Signal("CloseLayoutPanel");
		public static readonly Signal TOGGLE_LAYOUT_PANEL = new Signal("ToggleLayoutPanel");
		public static readonly Signal TOGGLE_OBJECTS_PANEL = new Signal("ToggleObjectsPanel");
		public static readonly Signal TOGGLE_ZONE_PANEL = new Signal("ToggleZonePanel");
		public static readonly Signal TOGGLE_STAFF_PANEL = new Signal("ToggleStaffPanel");
		public static readonly Signal TOGGLE_TRANSFEREE_PANEL = new Signal("ToggleTransfereePanel");

		/// <summary>
		/// All three are registered for lookup by name.
		/// </summary>
		public static readonly Signal OPEN_ZONES_PANEL = new Signal("OpenZonesPanel");
		public static readonly Signal CLOSE_ZONES_PANEL = new Signal("CloseZonesPanel");
		public static readonly Signal UNSELECT_ZONES_PANEL = new Signal("UnselectZonesPanel");

		/// <summary>
		/// The first three are registered for lookup by name. REFRESH_OBJECTS_PANEL and
		/// CHANGE_POINTER_BEHAVIOUR are not, so HasSignal returns false for their Names and
		/// GetSignal would hit its assertion.
		/// </summary>
		public static readonly Signal OPEN_OBJECTS_PANEL = new Signal("OpenObjectsPanel");
		public static readonly Signal CLOSE_OBJECTS_PANEL = new Signal("CloseObjectsPanel");
		public static readonly Signal UNSELECT_OBJECTS_PANEL = new Signal("UnselectObjectsPanel");
		public static readonly Signal REFRESH_OBJECTS_PANEL = new Signal("RefreshObjectsPanel");
		public static readonly Signal CHANGE_POINTER_BEHAVIOUR = new Signal("ChangePointerBehaviour");

		/// <summary>
		/// None of these three is registered, so the string-based lookups cannot find them. Code
		/// has to reference the fields directly.
		/// </summary>
		public static readonly Signal HIDE_TILE_SELECTOR = new Signal("HideTileSelector");
		public static readonly Signal SHOW_TILE_SELECTOR = new Signal("ShowTileSelector");
		public static readonly Signal GET_TILE_SELECTOR = new Signal("GetTileSelector");

		/// <summary>
		/// Not registered for lookup by name; only the field references reach these two.
		/// </summary>
		public static readonly Signal WORKER_TASK_FINISHED = new Signal("WorkerTaskFinished");
		public static readonly Signal JANITOR_TASK_FINISHED = new Signal("JanitorTaskFinished");

		/// <summary>
		/// Neither path-resolution signal is in the name mapping.
		/// </summary>
		public static readonly Signal RESOLVE_PATH = new Signal("ResolvePath");
		public static readonly Signal RESOLVE_PATH_WITH_GOAL_IDENTIFIER = new Signal("ResolvePathWithGoalIdentifier");

		/// <summary>
		/// None of the zone and classroom signals in this group is registered by name.
		/// </summary>
		public static readonly Signal CREATE_ZONE = new Signal("CreateZone");
		public static readonly Signal ZONE_CREATED = new Signal("ZoneCreated");
		public static readonly Signal REMOVE_ZONE = new Signal("RemoveZone");
		public static readonly Signal ZONE_REMOVED = new Signal("ZoneRemoved");
		public static readonly Signal CLASSROOM_REMOVED = new Signal("ClassroomRemoved");

		/// <summary>
		/// None of the signals in this group is registered by name.
		/// </summary>
		public static readonly Signal ADD_OBJECT = new Signal("AddObject");
		public static readonly Signal OBJECT_ADDED = new Signal("ObjectAdded");
		/// <summary>
		/// A plain const string, not a Signal, so it never enters the name mapping. Because it is a
		/// compile-time constant, its value is copied into any calling assembly when that assembly
		/// is compiled, so changing it requires rebuilding those callers.
		/// </summary>
		public const string PARAMETER_OBJECT_DATA = "ObjectData";
		public static readonly Signal REMOVE_OBJECT = new Signal("RemoveObject");
		public static readonly Signal DISMANTLE_OBJECT = new Signal("DismantleObject");
		public static readonly Signal OBJECT_REMOVED = new Signal("ObjectRemoved");
		public static readonly Signal ADD_DIRT = new Signal("AddDirt");
		public static readonly Signal CLEAN_DIRT = new Signal("CleanDirt");
		public static readonly Signal CLEAN_LITTER = new Signal("CleanLitter");
		public static readonly Signal ADD_CARRY_LITTER_TASK = new Signal("AddCarryLitterTask");
		public static readonly Signal START_TRASH_COLLECTION = new Signal("StartTrashCollection");

		/// <summary>
		/// Of this group, only START_SCHOOL_YEAR is registered in the name mapping. The rest are
		/// reachable through their fields alone.
		/// </summary>
		public static readonly Signal HOUR_CHANGED = new Signal("HourChanged");
		public static readonly Signal DAY_CHANGED = new Signal("DayChanged");
		public static readonly Signal START_SCHOOL_YEAR = new Signal("StartSchoolYear");
		public static readonly Signal PREPARE_NEW_STUDENTS = new Signal("PrepareNewStudents");
		public static readonly Signal SCHOOL_YEAR_STARTED = new Signal("SchoolYearStarted");
		public static readonly Signal NOTIFY_SCHOOL_YEAR_NOT_STARTED = new Signal("NotifySchoolYearNotStarted");
		public static readonly Signal NOTIFY_SCHOOL_YEAR_STARTED = new Signal("NotifySchoolYearStarted");
		public static readonly Signal ASSIGN_CLASS = new Signal("AssignClass");
		public static readonly Signal ENROLL_STUDENTS = new Signal("EnrollStudents");

		/// <summary>
		/// All five time-control signals are registered for lookup by name.
		/// </summary>
		public static readonly Signal TOGGLE_PAUSE = new Signal("TogglePause");
		public static readonly Signal PAUSE = new Signal("Pause");
		public static readonly Signal PLAY = new Signal("Play");
		public static readonly Signal PLAY_FORWARD = new Signal("PlayForward");
		public static readonly Signal PLAY_FASTER_FORWARD = new Signal("PlayFasterForward");

		/// <summary>
		/// Not registered in the name mapping.
		/// </summary>
		public static readonly Signal REQUEST_SCENE_TRANSITION = new Signal("RequestSceneTransition");

		/// <summary>
		/// Not registered in the name mapping.
		/// </summary>
		public static readonly Signal RESOLVE_CHARACTER_SLOTS_AT_ZONE = new Signal("ResolveCharacterSlotsAtZone");

		/// <summary>
		/// FIRE_TEACHER, OPEN_HIRE_TEACHER_PANEL, CLOSE_HIRE_TEACHER_PANEL and
		/// TOGGLE_OFF_HIRE_TEACHER are registered by name. HIRE_TEACHER, TEACHER_HIRED,
		/// SET_TEACHER_FOR_HIRE and the two SELECT signals are not.
		/// </summary>
		public static readonly Signal HIRE_TEACHER = new Signal("HireTeacher");
		public static readonly Signal FIRE_TEACHER = new Signal("FireTeacher");
		public static readonly Signal TEACHER_HIRED = new Signal("TeacherHired");
		public static readonly Signal SET_TEACHER_FOR_HIRE = new Signal("SetTeacherForHire");
		public static readonly Signal OPEN_HIRE_TEACHER_PANEL = new Signal("OpenHireTeacherPanel");
		public static readonly Signal CLOSE_HIRE_TEACHER_PANEL = new Signal("CloseHireTeacherPanel");
		public static readonly Signal SELECT_AVAILABLE_TEACHER = new Signal("SelectAvailableTeacher");
		public static readonly Signal SELECT_HIRED_TEACHER = new Signal("SelectHiredTeacher");
		public static readonly Signal TOGGLE_OFF_HIRE_TEACHER = new Signal("ToggleOffHireTeacher");

		/// <summary>
		/// FIRE_WORKER and TOGGLE_ON_HIRE_WORKER are registered by name; HIRE_WORKER is not.
		/// </summary>
		public static readonly Signal HIRE_WORKER = new Signal("HireWorker");
		public static readonly Signal FIRE_WORKER = new Signal("FireWorker");
		public static readonly Signal TOGGLE_ON_HIRE_WORKER = new Signal("ToggleOnHireWorker");

		/// <summary>
		/// FIRE_JANITOR and TOGGLE_ON_HIRE_JANITOR are registered by name; HIRE_JANITOR is not.
		/// </summary>
		public static readonly Signal HIRE_JANITOR = new Signal("HireJanitor");
		public static readonly Signal FIRE_JANITOR = new Signal("FireJanitor");
		public static readonly Signal TOGGLE_ON_HIRE_JANITOR = new Signal("ToggleOnHireJanitor");

		/// <summary>
		/// Not registered in the name mapping.
		/// </summary>
		public static readonly Signal HIRE_ANTIWORKER = new Signal("HireAntiWorker");

		/// <summary>
		/// Every nurse signal here except HIRE_NURSE is registered by name.
		/// </summary>
		public static readonly Signal HIRE_NURSE = new Signal("HireNurse");
		public static readonly Signal FIRE_NURSE = new Signal("FireNurse");
		public static readonly Signal NURSE_HIRED = new Signal("NurseHired");
		public static readonly Signal NURSE_REMOVED = new Signal("NurseRemoved");
		public static readonly Signal TOGGLE_ON_HIRE_NURSE = new Signal("ToggleOnHireNurse");

		/// <summary>
		/// Every cook signal here except HIRE_COOK is registered by name, matching the nurse group
		/// above.
		/// </summary>
		public static readonly Signal HIRE_COOK = new Signal("HireCook");
		public static readonly Signal FIRE_COOK = new Signal("FireCook");
		public static readonly Signal COOK_HIRED = new Signal("CookHired");
		public static readonly Signal COOK_REMOVED = new Signal("CookRemoved");
		public static readonly Signal TOGGLE_ON_HIRE_COOK = new Signal("ToggleOnHireCook");

		/// <summary>
		/// All five signals in this group, including ADD_TO_WALLS_COMBINER, are registered by name.
		/// </summary>
		public static readonly Signal OPEN_HIRE_STAFF_PANEL = new Signal("OpenHireStaffPanel");
		public static readonly Signal CLOSE_HIRE_STAFF_PANEL = new Signal("CloseHireStaffPanel");
		public static readonly Signal UNSELECT_HIRE_STAFF_PANEL = new Signal("UnselectHireStaffPanel");
		public static readonly Signal TOGGLE_ON_HIRE_STAFF_PANEL = new Signal("ToggleOnHireStaffPanel");
		public static readonly Signal ADD_TO_WALLS_COMBINER = new Signal("AddToWallsCombiner");

		/// <summary>
		/// Both tile-context signals are registered by name.
		/// </summary>
		public static readonly Signal OPEN_TILE_CONTEXT = new Signal("OpenTileContext");
		public static readonly Signal CLOSE_TILE_CONTEXT = new Signal("CloseTileContext");

		/// <summary>
		/// Neither language signal is registered in the name mapping.
		/// </summary>
		public static readonly Signal CHANGE_LANGUAGE = new Signal("ChangeLanguage");
		public static readonly Signal LANGUAGE_CHANGED = new Signal("LanguageChanged");

		/// <summary>
		/// Neither signal is registered in the name mapping.
		/// </summary>
		public static readonly Signal CREATE_DISMANTLE_TASK_OBJECT = new Signal("CreateDismantleTaskObject");
		public static readonly Signal CLEAR_STUDENT_SLOT = new Signal("ClearStudentSlot");

		/// <summary>
		/// OPEN_TEST_PANEL and CLOSE_TEST_PANEL are registered by name. ADD_STUDENT and
		/// ADD_TRANSFEREE_STUDENTS are not.
		/// </summary>
		public static readonly Signal OPEN_TEST_PANEL = new Signal("OpenTestPanel");
		public static readonly Signal CLOSE_TEST_PANEL = new Signal("CloseTestPanel");
		public static readonly Signal ADD_STUDENT = new Signal("AddStudent");
		public static readonly Signal ADD_TRANSFEREE_STUDENTS = new Signal("AddTransfereeStudents");

		/// <summary>
		/// USE_FUNDS and ADD_FUNDS are registered by name; FUNDS_CHANGED is not.
		/// </summary>
		public static readonly Signal FUNDS_CHANGED = new Signal("FundsChanged");
		public static readonly Signal USE_FUNDS = new Signal("UseFunds");
		public static readonly Signal ADD_FUNDS = new Signal("AddFunds");

		/// <summary>
		/// Registered by name, as are the toilet-details pair and the teacher-selector open/close
		/// pair below.
		/// </summary>
		public static readonly Signal OPEN_CLASSROOM_DETAILS = new Signal("OpenClassroomDetails");
		public static readonly Signal CLOSE_CLASSROOM_DETAILS = new Signal("CloseClassroomDetails");

		public static readonly Signal OPEN_TOILET_DETAILS = new Signal("OpenToiletDetails");
		public static readonly Signal CLOSE_TOILET_DETAILS = new Signal("CloseToiletDetails");

		public static readonly Signal OPEN_TEACHER_SELECTOR = new Signal("OpenTeacherSelector");
		public static readonly Signal CLOSE_TEACHER_SELECTOR = new Signal("CloseTeacherSelector");
		/// <summary>
		/// Unlike the open/close pair above it, this signal is not registered by name.
		/// </summary>
		public static readonly Signal TEACHER_FOR_CLASSROOM_SELECTED = new Signal("TeacherForClassroomSelected");

		/// <summary>
		/// All three reports signals are registered by name.
		/// </summary>
		public static readonly Signal OPEN_REPORTS_PANEL = new Signal("OpenReportsPanel");
		public static readonly Signal CLOSE_REPORTS_PANEL = new Signal("CloseReportsPanel");
		public static readonly Signal SET_REPORTS_PANEL_TOGGLE_OFF = new Signal("SetReportsPanelToggleOff");

		/// <summary>
		/// Both student-profile signals are registered by name.
		/// </summary>
		public static readonly Signal OPEN_STUDENT_PROFILE = new Signal("OpenStudentProfile");
		public static readonly Signal CLOSE_STUDENT_PROFILE = new Signal("CloseStudentProfile");

		/// <summary>
		/// Both input-layer signals are registered by name.
		/// </summary>
		public static readonly Signal ADD_CHARACTER_INPUT_LAYER_ELEMENT = new Signal("AddCharacterInputLayerElement");
		public static readonly Signal REMOVE_CHARACTER_INPUT_LAYER_ELEMENT = new Signal("RemoveCharacterInputLayerElement");

		/// <summary>
		/// All of these are registered by name except PROCESS_EXAMS.
		/// </summary>
		public static readonly Signal OPEN_EXAM_RESULTS = new Signal("OpenExamResults");
		public static readonly Signal CLOSE_EXAM_RESULTS = new Signal("CloseExamResults");
		public static readonly Signal TOGGLE_EXAM_RESULTS_ON = new Signal("ToggleExamResultsOn");
		public static readonly Signal TOGGLE_EXAM_RESULTS_OFF = new Signal("ToggleExamResultsOff");
		public static readonly Signal PROCESS_EXAMS = new Signal("ProcessExams");
		public static readonly Signal EXAM_RESULTS_DONE = new Signal("ExamResultsDone");

		/// <summary>
		/// Both HUD signals are registered by name.
		/// </summary>
		public static readonly Signal SHOW_HUD = new Signal("ShowHud");
		public static readonly Signal HIDE_HUD = new Signal("HideHud");

		/// <summary>
		/// UPDATE_STUDENTS_EXAM_RESULT_GRID and SELECT_STUDENT_EXAM_RESULT are not registered by
		/// name. The four open/close signals in this group are.
		/// </summary>
		public static readonly Signal UPDATE_STUDENTS_EXAM_RESULT_GRID = new Signal("UpdateStudentsExamResultGrid");
		public static readonly Signal OPEN_STUDENT_RESULTS_GRID = new Signal("OpenStudentResultsGrid");
		public static readonly Signal CLOSE_STUDENT_RESULTS_GRID = new Signal("CloseStudentResultsGrid");
		public static readonly Signal SELECT_STUDENT_EXAM_RESULT = new Signal("SelectStudentExamResult");
		public static readonly Signal OPEN_STUDENT_EXAM_RESULTS_DETAILS = new Signal("OpenStudentExamResultsDetails");
		public static readonly Signal CLOSE_STUDENT_EXAM_RESULTS_DETAILS = new Signal("CloseStudentExamResultsDetails");

		/// <summary>
		/// None of the five signals in this group is registered by name.
		/// </summary>
		public static readonly Signal MOVE_STUDENTS_TO_NEXT_YEAR = new Signal("MoveStudentsToNextYear");
		public static readonly Signal ADD_GRADUATE = new Signal("AddGraduate");
		public static readonly Signal ADD_HANDS = new Signal("AddHands");
		public static readonly Signal START_JPE = new Signal("StartJpe");
		public static readonly Signal PROCESSED_NODE = new Signal("ProcessedNode");

		/// <summary>
		/// None of this group is registered by name.
		/// </summary>
		public static readonly Signal COLLECT_NEAREST_SLOTS = new Signal("CollectNearestSlots");
		public static readonly Signal REMOVE_ALL_DIRT = new Signal("RemoveAllDirt");
		public static readonly Signal GET_FOOD_DELIVERY_STOCK = new Signal("GetFoodDeliveryStock");
		public static readonly Signal ADD_CARRY_FOOD_DELIVERY_TASK = new Signal("AddCarryFoodDeliveryTask");
		public static readonly Signal FOOD_DELIVERED = new Signal("FoodDelivered");
		public static readonly Signal GET_OBJECTS_IN_RECTANGLE = new Signal("GetObjectsInRectangle");

		/// <summary>
		/// The three panel signals are registered by name; CASHFLOW_CHANGED is not.
		/// </summary>
		public static readonly Signal OPEN_CASHFLOW_PANEL = new Signal("OpenCashflowPanel");
		public static readonly Signal CLOSE_CASHFLOW_PANEL = new Signal("CloseCashflowPanel");
		public static readonly Signal TOGGLE_OFF_CASHFLOW_PANEL = new Signal("ToggleOffCashflowPanel");
		public static readonly Signal CASHFLOW_CHANGED = new Signal("CashflowChanged");

		/// <summary>
		/// Not registered in the name mapping.
		/// </summary>
		public static readonly Signal STAFF_ADDED = new Signal("StaffAdded");

		/// <summary>
		/// Not registered in the name mapping.
		/// </summary>
		public static readonly Signal DESERIALIZATION_DONE = new Signal("DeserializationDone");

		/// <summary>
		/// All four zone edit-mode and requirements-context signals are registered by name.
		/// </summary>
		public static readonly Signal TOGGLE_ZONE_EDIT_MODE_ON = new Signal("ToggleZoneEditModeOn");
		public static readonly Signal TOGGLE_ZONE_EDIT_MODE_OFF = new Signal("ToggleZoneEditModeOff");
		public static readonly Signal OPEN_ZONE_REQUIREMENTS_CONTEXT = new Signal("OpenZoneRequirementsContext");
		public static readonly Signal CLOSE_ZONE_REQUIREMENTS_CONTEXT = new Signal("CloseZoneRequirementsContext");

		/// <summary>
		/// All four evaluation-panel signals are registered by name.
		/// </summary>
		public static readonly Signal OPEN_EVALUATION_PANEL = new Signal("OpenEvaluationPanel");
		public static readonly Signal OPEN_EVALUATION_PANEL_HIDE_CLOSE_BUTTON = new Signal("OpenEvaluationPanelHideCloseButton");
		public static readonly Signal CLOSE_EVALUATION_PANEL = new Signal("CloseEvaluationPanel");
		public static readonly Signal TOGGLE_OFF_EVALUATION_PANEL = new Signal("ToggleOffEvaluationPanel");

		/// <summary>
		/// Only OPEN_SAVE_PANEL and CLOSE_SAVE_PANEL are registered by name. The slot-selection,
		/// save, overwrite, delete and auto-save signals are not.
		/// </summary>
		public static readonly Signal OPEN_SAVE_PANEL = new Signal("OpenSavePanel");
		public static readonly Signal CLOSE_SAVE_PANEL = new Signal("CloseSavePanel");
		public static readonly Signal SELECT_SAVE_SLOT = new Signal("SelectSaveSlot");
		public static readonly Signal PROCESS_SAVE = new Signal("ProcessSave");
		public static readonly Signal OVERWRITE_SAVE = new Signal("OverwriteSave");
		public static readonly Signal DELETE_SAVE = new Signal("DeleteSave");
		public static readonly Signal PROCESS_DELETE_SAVE = new Signal("ProcessDeleteSave");
		public static readonly Signal AUTO_SAVE = new Signal("AutoSave");

		/// <summary>
		/// The first three load-panel signals are registered by name; DELETE_LOAD and PROCESS_LOAD
		/// are not.
		/// </summary>
		public static readonly Signal OPEN_LOAD_PANEL = new Signal("OpenLoadPanel");
		public static readonly Signal OPEN_LOAD_PANEL_HIDE_BACK_BUTTON = new Signal("OpenLoadPanelHidebackButton");
		public static readonly Signal CLOSE_LOAD_PANEL = new Signal("CloseLoadPanel");
		public static readonly Signal DELETE_LOAD = new Signal("DeleteLoad");
		public static readonly Signal PROCESS_LOAD = new Signal("ProcessLoad");

		/// <summary>
		/// None of the three new-game signals is registered by name.
		/// </summary>
		public static readonly Signal LOAD_NEW_GAME = new Signal("LoadNewGame");
		public static readonly Signal NEW_GAME_LOADED = new Signal("NewGameLoaded");
		public static readonly Signal GAME_SETUP_FINISHED = new Signal("GameSetupFinished");

		/// <summary>
		/// All three admissions signals are registered by name.
		/// </summary>
		public static readonly Signal OPEN_TRANSFEREE_ADMISSIONS = new Signal("OpenTransfereeAdmission");
		public static readonly Signal CLOSE_TRANSFEREE_ADMISSIONS = new Signal("CloseTransfereeAdmission");
		public static readonly Signal TOGGLE_OFF_TRANSFEREE_ADMISSIONS = new Signal("ToggleOffTransfereeAdmissions");

		/// <summary>
		/// Both settings-panel signals are registered by name.
		/// </summary>
		public static readonly Signal OPEN_SETTINGS_PANEL = new Signal("OpenSettingsPanel");
		public static readonly Signal CLOSE_SETTINGS_PANEL = new Signal("CloseSettingsPanel");

		/// <summary>
		/// Not registered in the name mapping.
		/// </summary>
		public static readonly Signal TRANSITION_TO_NEXT_DAY = new Signal("TransitionToNextDay");

		/// <summary>
		/// None of these four is registered by name.
		/// </summary>
		public static readonly Signal CLEAR_ALL = new Signal("ClearAll");
		public static readonly Signal ADD_NOTIFICATION = new Signal("AddNotification");
		public static readonly Signal DISMISS_NOTIFICATION = new Signal("DismissNotification");
		public static readonly Signal SET_CAMERA_FOCUS = new Signal("SetCameraFocus");

		/// <summary>
		/// All four to-do panel signals are registered by name.
		/// </summary>
		public static readonly Signal OPEN_TODO_PANEL = new Signal("OpenTodoPanel");
		public static readonly Signal CLOSE_TODO_PANEL = new Signal("CloseTodoPanel");
		public static readonly Signal TOGGLE_ON_TODO_PANEL = new Signal("ToggleOnTodoPanel");
		public static readonly Signal TOGGLE_OFF_TODO_PANEL = new Signal("ToggleOffTodoPanel");

		/// <summary>
		/// Registered by name, as is the modal-message pair below.
		/// </summary>
		public static readonly Signal OPEN_CONFIRMATION_MODAL = new Signal("OpenConfirmationModal");
		public static readonly Signal CLOSE_CONFIRMATION_MODAL = new Signal("CloseConfirmationModal");

		public static readonly Signal SHOW_MODAL_MESSAGE = new Signal("ShowModalMessage");
		public static readonly Signal CLOSE_MODAL_MESSAGE = new Signal("CloseModalMessage");

		/// <summary>
		/// The first three are registered by name. The student added/removed/count/year-level
		/// signals and CHANGE_OVERALL_STUDENT_INFO_YEAR_LEVEL are not.
		/// </summary>
		public static readonly Signal OPEN_OVERALL_STUDENT_INFO = new Signal("OpenOverallStudentInfo");
		public static readonly Signal CLOSE_OVERALL_STUDENT_INFO = new Signal("CloseOverallStudentInfo");
		public static readonly Signal TOGGLE_OFF_OVERALL_STUDENT_INFO = new Signal("ToggleOffOverallStudentInfo");
		public static readonly Signal STUDENT_ADDED = new Signal("StudentAdded");
		public static readonly Signal STUDENT_REMOVED = new Signal("StudentRemoved");
		public static readonly Signal STUDENT_COUNT_CHANGED = new Signal("StudentCountChanged");
		public static readonly Signal STUDENT_YEAR_LEVEL_CHANGED = new Signal("StudentYearLevelChanged");
		public static readonly Signal CHANGE_OVERALL_STUDENT_INFO_YEAR_LEVEL = new Signal("ChangeOverallStudentInfoYearLevel");

		/// <summary>
		/// Not registered in the name mapping.
		/// </summary>
		public static readonly Signal DEMOLISH_WITHIN_BOUNDS = new Signal("DemolishWithinBounds");

		/// <summary>
		/// None of the grant signals is registered by name.
		/// </summary>
		public static readonly Signal APPLY_GRANT = new Signal("ApplyGrant");
		public static readonly Signal CANCEL_GRANT = new Signal("CancelGrant");
		public static readonly Signal SHOW_GRANT_DETAILS = new Signal("ShowGrantDetails");
		public static readonly Signal APPLY_FIRST_GRANT = new Signal("ApplyFirstGrant");

		/// <summary>
		/// None of these three is registered by name.
		/// </summary>
		public static readonly Signal MANAGED_CHARACTER_ADDED = new Signal("ManagedCharacterAdded");
		public static readonly Signal MANAGED_CHARACTER_REMOVED = new Signal("ManagedCharacterRemoved");
		public static readonly Signal REMOVE_TODO_SECTION = new Signal("RemoveTodoSection");

		/// <summary>
		/// All five staff-population signals are registered by name.
		/// </summary>
		public static readonly Signal OPEN_STAFF_POPULATION = new Signal("OpenStaffPopulation");
		public static readonly Signal CLOSE_STAFF_POPULATION = new Signal("CloseStaffPopulation");
		public static readonly Signal TOGGLE_OFF_STAFF_POPULATION = new Signal("ToggleOffStaffPopulation");
		public static readonly Signal TOGGLE_ON_TEACHER_POPULATION = new Signal("ToggleOnTeacherPopulation");
		public static readonly Signal TOGGLE_ON_WORKER_POPULATION = new Signal("ToggleOnWorkerPopulation");

		/// <summary>
		/// Registered by name, as are the custom-logo pair below.
		/// </summary>
		public static readonly Signal OPEN_TITLE_SCREEN = new Signal("OpenTitleScreen");
		public static readonly Signal CLOSE_TITLE_SCREEN = new Signal("CloseTitleScreen");

		public static readonly Signal OPEN_CUSTOM_LOGO_PANEL = new Signal("OpenCustomLogoPanel");
		public static readonly Signal CLOSE_CUSTOM_LOGO_PANEL = new Signal("CloseCustomLogoPanel");

		/// <summary>
		/// Neither ground signal is registered by name.
		/// </summary>
		public static readonly Signal GENERATE_NEW_GROUND = new Signal("GenerateNewGround");
		public static readonly Signal LOAD_GROUND = new Signal("GenerateGround");

		/// <summary>
		/// Not registered in the name mapping.
		/// </summary>
		public static readonly Signal UPDATE_SEAL = new Signal("UpdateSeal");

		/// <summary>
		/// Registered by name, as are the staff-context pair below.
		/// </summary>
		public static readonly Signal OPEN_GAME_OVER_SCREEN = new Signal("OpenGameOverScreen");
		public static readonly Signal CLOSE_GAME_OVER_SCREEN = new Signal("CloseGameOverScreen");

		public static readonly Signal OPEN_STAFF_CONTEXT = new Signal("OpenStaffContext");
		public static readonly Signal CLOSE_STAFF_CONTEXT = new Signal("CloseStaffContext");

		/// <summary>
		/// Not registered in the name mapping, nor is GRANT_COMPLETED below.
		/// </summary>
		public static readonly Signal NOTIFY_PASSING_RATE = new Signal("NotifyPassingRate");

		public static readonly Signal GRANT_COMPLETED = new Signal("GrantCompleted");

		/// <summary>
		/// Neither teacher-generation signal is registered by name.
		/// </summary>
		public static readonly Signal GENERATE_TEACHERS_FOR_HIRE = new Signal("GenerateTeachersForHire");
		public static readonly Signal GENERATE_NEW_TEACHERS_FOR_HIRE = new Signal("GenerateNewTeachersForHire");

		/// <summary>
		/// Neither pointer signal is registered by name.
		/// </summary>
		public static readonly Signal CHANGE_POINTER = new Signal("ChangePointer");
		public static readonly Signal CHANGE_POINTER_TO_NORMAL = new Signal("ChangePointerToNormal");

		/// <summary>
		/// All eight signals from here through PLAY_SCHOOL_BELL are registered by name.
		/// </summary>
		public static readonly Signal SET_SOUNDS_VOLUME = new Signal("SetSoundsVolume");
		public static readonly Signal SET_BGM_VOLUME = new Signal("SetBgmVolume");
		public static readonly Signal SET_MASTER_VOLUME = new Signal("SetMasterVolume");
		public static readonly Signal SET_SCHOOL_BELL_VOLUME = new Signal("SetSchoolBellVolume");
		public static readonly Signal UI_CLICKED = new Signal("UiClicked");
		public static readonly Signal UI_CLICKED_NEGATIVE = new Signal("UiClickedNegative");
		public static readonly Signal UI_HOVERED = new Signal("UiHovered");
		public static readonly Signal PLAY_SCHOOL_BELL = new Signal("PlaySchoolBell");

		/// <summary>
		/// All five placement and dimension signals are registered by name.
		/// </summary>
		public static readonly Signal OBJECT_PLACED = new Signal("ObjectPlaced");
		public static readonly Signal ZONE_DIMENSION_CHANGED = new Signal("ZoneDimensionChanged");
		public static readonly Signal DEMOLISH_DIMENION_CHANGED = new Signal("DemolishDimensionChanged");
		public static readonly Signal FLOOR_DIMENSION_CHANGED = new Signal("FloorDimensionChanged");
		public static readonly Signal WALL_DIMENSION_CHANGED = new Signal("WallDimensionChanged");

		/// <summary>
		/// Registered by name, as are the year-end results pair below.
		/// </summary>
		public static readonly Signal OPEN_EXAM_ANIMATION_SCREEN = new Signal("OpenExamAnimationScreen");
		public static readonly Signal CLOSE_EXAM_ANIMATION_SCREEN = new Signal("CloseExamAnimationScreen");

		public static readonly Signal OPEN_YEAR_END_RESULTS_SCREEN = new Signal("OpenYearEndResultsScreen");
		public static readonly Signal CLOSE_YEAR_END_RESULTS_SCREEN = new Signal("CloseYearEndResultsScreen");

		/// <summary>
		/// Not registered in the name mapping.
		/// </summary>
		public static readonly Signal ADD_MOVE_TASK = new Signal("AddMoveTask");

		/// <summary>
		/// Neither cashflow-entry signal is registered by name.
		/// </summary>
		public static readonly Signal ACTIVATE_CHILD_CASHFLOW_ENTRIES = new Signal("ActivateChildCashflowEntries");
		public static readonly Signal DEACTIVATE_CHILD_CASHFLOW_ENTRIES = new Signal("DeactivateChildCashflowEntries");

		/// <summary>
		/// Neither global-position signal is registered by name.
		/// </summary>
		public static readonly Signal RESERVE_GLOBAL_POSITION = new Signal("ReserveGlobalPosition");
		public static readonly Signal RELEASE_GLOBAL_POSITION = new Signal("ReleaseGlobalPosition");

		/// <summary>
		/// Registered by name, as are the help-panel pair below.
		/// </summary>
		public static readonly Signal CLEAR_BLOCKING_UI = new Signal("ClearBlockingUi");

		public static readonly Signal OPEN_HELP_PANEL = new Signal("OpenHelpPanel");
		public static readonly Signal CLOSE_HELP_PANEL = new Signal("CloseHelpPanel");

		/// <summary>
		/// Not registered in the name mapping.
		/// </summary>
		public static readonly Signal RESOLVE_NEAREST_OBJECT = new Signal("GetNearestObject");

		/// <summary>
		/// The two subpanel signals are registered by name; CHANGE_AUTO_YEAR_LEVEL is not.
		/// </summary>
		public static readonly Signal OPEN_CLASSROOM_SUBPANEL = new Signal("OpenClassroomSubPanel");
		public static readonly Signal CLOSE_CLASSROOM_SUBPANEL = new Signal("CloseClassroomSubPanel");
		public static readonly Signal CHANGE_AUTO_YEAR_LEVEL = new Signal("ChangeAutoYearLeave");

		/// <summary>
		/// The two subpanel signals are registered by name; CHANGE_TOILET_AUTO_GENDER is not.
		/// </summary>
		public static readonly Signal OPEN_TOILET_SUBPANEL = new Signal("OpenToiletSubPanel");
		public static readonly Signal CLOSE_TOILET_SUBPANEL = new Signal("CloseToiletSubPanel");
		public static readonly Signal CHANGE_TOILET_AUTO_GENDER = new Signal("ChangeToiletAutoGender");

		/// <summary>
		/// Both emergency-loan signals are registered by name.
		/// </summary>
		public static readonly Signal OPEN_EMERGENCY_LOAN_SCREEN = new Signal("OpenEmergencyLoanScreen");
		public static readonly Signal CLOSE_EMERGENCY_LOAN_SCREEN = new Signal("CloseEmergencyLoanScreen");

		/// <summary>
		/// Not registered in the name mapping.
		/// </summary>
		public static readonly Signal REGISTER_PANEL = new Signal("RegisterPanel");

		/// <summary>
		/// All eight mods-screen open/close signals are registered by name.
		/// </summary>
		public static readonly Signal OPEN_MODS_PANEL = new Signal("OpenModsPanel");
		public static readonly Signal CLOSE_MODS_PANEL = new Signal("CloseModsPanel");
		public static readonly Signal OPEN_SUBSCRIBED_MODS = new Signal("OpenSubscribedMods");
		public static readonly Signal CLOSE_SUBSCRIBED_MODS = new Signal("CloseSubscribedMods");
		public static readonly Signal OPEN_MODS_BROWSER = new Signal("OpenModsBrowser");
		public static readonly Signal CLOSE_MODS_BROWSER = new Signal("CloseModsBrowser");
		public static readonly Signal OPEN_MODS_DEVELOP = new Signal("OpenModsDevelop");
		public static readonly Signal CLOSE_MODS_DEVELOP = new Signal("CloseModsDevelop");

		/// <summary>
		/// None of the three subscription-state signals is registered by name.
		/// </summary>
		public static readonly Signal SUBSCRIBED_MODS_CHANGED = new Signal("SubscribedModsChanged");
		public static readonly Signal SUBSCRIBED_MODS_ORDER_CHANGED = new Signal("SubscribedModsOrderChanged");
		public static readonly Signal MARK_SUBSCRIBED_MODS_AS_DIRTY = new Signal("MarkSubscribedModsAsDirty");

		/// <summary>
		/// None of these is registered by name, nor is SPRITES_PACKED below.
		/// </summary>
		public static readonly Signal PARSE_TILE_SPRITE_MAPPING = new Signal("ParseTileSpriteMapping");
		public static readonly Signal MODS_INSTALLED = new Signal("ModsInstalled");
		public static readonly Signal TILED_TEXTURE_POOL_LOADED = new Signal("TiledTexturePoolLoaded");

		public static readonly Signal SPRITES_PACKED = new Signal("SpritesPacked");

		/// <summary>
		/// None of the mod ordering or selection signals is registered by name.
		/// </summary>
		public static readonly Signal MOVE_UP_MOD = new Signal("MoveUpMod");
		public static readonly Signal MOVE_DOWN_MOD = new Signal("MoveDownMod");
		public static readonly Signal SELECT_SUBSCRIBED_MOD = new Signal("SelectSubscribedMod");

		/// <summary>
		/// Neither signal is registered by name.
		/// </summary>
		public static readonly Signal OUTDOOR_LABELS_CHANGED = new Signal("OutdoorLabelsChanged");
		public static readonly Signal SHOW_FUNDS_TEXT = new Signal("ShowFundsText");

		/// <summary>
		/// None of the mod-development and workshop signals in this group or the next is registered
		/// by name.
		/// </summary>
		public static readonly Signal SELECT_MOD_DEV_ENTRY = new Signal("SelectModDevEntry");
		public static readonly Signal UPLOAD_WORKSHOP_ITEM = new Signal("UploadWorkshopItem");
		public static readonly Signal WORKSHOP_ITEM_UPLOADED = new Signal("WorkshopItemUploaded");

		public static readonly Signal SUBSCRIBE_MOD_IN_DEVELOPMENT = new Signal("SubscribeModInDevelopment");
		public static readonly Signal UNSUBSCRIBE_MOD = new Signal("UnsubscribeMod");
		public static readonly Signal UPDATE_MOD = new Signal("UpdateMod");

		/// <summary>
		/// All four routing-panel signals are registered by name.
		/// </summary>
		public static readonly Signal OPEN_ROUTING_PANEL = new Signal("OpenRoutingPanel");
		public static readonly Signal CLOSE_ROUTING_PANEL = new Signal("CloseRoutingPanel");
		public static readonly Signal TOGGLE_OFF_ROUTING = new Signal("ToggleOffRouting");
		public static readonly Signal TOGGLE_ROUTING_SELECTION = new Signal("ToggleRoutingSelection");

		/// <summary>
		/// The subpanel pair and OPEN_NEW_ROUTE are registered by name. ADD_ROUTE_POSITION,
		/// CLOSE_ROUTE and CANCEL_OPEN_ROUTE are not.
		/// </summary>
		public static readonly Signal OPEN_JANITOR_ROUTING_SUBPANEL = new Signal("OpenJanitorRoutingSubpanel");
		public static readonly Signal CLOSE_JANITOR_ROUTING_SUBPANEL = new Signal("CloseJanitorRoutingSubpanel");
		public static readonly Signal OPEN_NEW_ROUTE = new Signal("OpenNewRoute");
		public static readonly Signal ADD_ROUTE_POSITION = new Signal("AddRoutePosition");
		public static readonly Signal CLOSE_ROUTE = new Signal("CloseRoute");
		public static readonly Signal CANCEL_OPEN_ROUTE = new Signal("CancelOpenRoute");

		/// <summary>
		/// Only TOGGLE_ON_ADD_JANITOR_ROUTE is registered by name; ROUTE_ADDED and ROUTE_REMOVED
		/// are not.
		/// </summary>
		public static readonly Signal ROUTE_ADDED = new Signal("RouteAdded");
		public static readonly Signal ROUTE_REMOVED = new Signal("RouteRemoved");
		public static readonly Signal TOGGLE_ON_ADD_JANITOR_ROUTE = new Signal("ToggleOnAddJanitorRoute");

		/// <summary>
		/// Neither route visibility signal is registered by name.
		/// </summary>
		public static readonly Signal SHOW_ROUTES = new Signal("ShowRoutes");
		public static readonly Signal HIDE_ROUTES = new Signal("HideRoutes");

		/// <summary>
		/// OPEN_ROUTE_POSITION_ADDED and DISABLE_CLOSE_ROUTE are registered by name. The two
		/// open-line drawing signals are not.
		/// </summary>
		public static readonly Signal REDRAW_OPEN_LINE_ROUTE = new Signal("RedrawOpenLineRoute");
		public static readonly Signal HIDE_OPEN_LINE_ROUTE = new Signal("HideOpenLineRoute");
		public static readonly Signal OPEN_ROUTE_POSITION_ADDED = new Signal("OpenRoutePositionAdded");
		public static readonly Signal DISABLE_CLOSE_ROUTE = new Signal("DisableCloseRoute");

		/// <summary>
		/// Not registered in the name mapping.
		/// </summary>
		public static readonly Signal ZONE_REQUIREMENTS_CHECKED = new Signal("ZoneRequirementsChecked");

		/// <summary>
		/// Principal and office channels. Only FIRE_PRINCIPAL is name-registered, as the other fire channels are.
		/// </summary>
		public static readonly Signal HIRE_PRINCIPAL = new Signal("HirePrincipal");
		public static readonly Signal FIRE_PRINCIPAL = new Signal("FirePrincipal");
		/// <summary>
		/// None of the office and scolding signals is registered by name.
		/// </summary>
		public static readonly Signal ASSIGN_OFFICE_OCCUPANT_ID = new Signal("AssignOfficeOccupantId");
		public static readonly Signal RESERVE_OFFICE_OCCUPANT_ID = new Signal("ReserveOfficeOccupantId");
		public static readonly Signal REQUEST_OFFICE = new Signal("RequestOffice");
		public static readonly Signal NOTIFY_PRINCIPAL_TO_SCOLD_STUDENT = new Signal("NotifyPrincipalToScoldStudent");

		/// <summary>
		/// Not registered in the name mapping.
		/// </summary>
		public static readonly Signal DETENTION_ROOM_COUNT_CHANGED = new Signal("DetentionRoomCountChanged");

		/// <summary>
		/// Maps each registered signal's Name to the shared Signal instance. The default string
		/// comparer is used, so lookups are ordinal and case-sensitive and must match Name exactly.
		/// It starts empty and is written only by AddStringMapping. Read it through
		/// StringToSignalMapping so that it gets filled first.
		/// </summary>
		private static Dictionary<string, Signal> STRING_TO_SIGNAL_MAPPING = new Dictionary<string, Signal>();

		/// <summary>
		/// The single list deciding which signals can be found by name. Declaring a field above is
		/// not enough; a signal must be added here before Dispatch(string), GetSignal or HasSignal
		/// can see it. The Count check in StringToSignalMapping keeps this from running twice,
		/// which would otherwise trip the duplicate assertion on the very first entry.
		/// </summary>
		private static void PopulateStringToSignalMapping()
		{
			AddStringMapping(CLOSE_ALL_PANELS);
			AddStringMapping(OPEN_BUILD_PANEL);
			AddStringMapping(CLOSE_BUILD_PANEL);
			AddStringMapping(UNSELECT_BUILD_PANEL);
			AddStringMapping(TOGGLE_BUILD_PANEL);
			AddStringMapping(OPEN_LAYOUT_PANEL);
			AddStringMapping(CLOSE_LAYOUT_PANEL);
			AddStringMapping(TOGGLE_LAYOUT_PANEL);

			AddStringMapping(OPEN_ZONES_PANEL);
			AddStringMapping(CLOSE_ZONES_PANEL);
			AddStringMapping(UNSELECT_ZONES_PANEL);

			AddStringMapping(OPEN_OBJECTS_PANEL);
			AddStringMapping(CLOSE_OBJECTS_PANEL);
			AddStringMapping(UNSELECT_OBJECTS_PANEL);

			AddStringMapping(START_SCHOOL_YEAR);
			AddStringMapping(TOGGLE_PAUSE);
			AddStringMapping(PAUSE);
			AddStringMapping(PLAY);
			AddStringMapping(PLAY_FORWARD);
			AddStringMapping(PLAY_FASTER_FORWARD);

			AddStringMapping(OPEN_HIRE_STAFF_PANEL);
			AddStringMapping(CLOSE_HIRE_STAFF_PANEL);
			AddStringMapping(UNSELECT_HIRE_STAFF_PANEL);
			AddStringMapping(TOGGLE_ON_HIRE_STAFF_PANEL);
			AddStringMapping(ADD_TO_WALLS_COMBINER);

			AddStringMapping(OPEN_TILE_CONTEXT);
			AddStringMapping(CLOSE_TILE_CONTEXT);

			AddStringMapping(OPEN_TEST_PANEL);
			AddStringMapping(CLOSE_TEST_PANEL);

			AddStringMapping(OPEN_CLASSROOM_DETAILS);
			AddStringMapping(CLOSE_CLASSROOM_DETAILS);

			AddStringMapping(OPEN_TOILET_DETAILS);
			AddStringMapping(CLOSE_TOILET_DETAILS);

			AddStringMapping(OPEN_TEACHER_SELECTOR);
			AddStringMapping(CLOSE_TEACHER_SELECTOR);

			AddStringMapping(OPEN_REPORTS_PANEL);
			AddStringMapping(CLOSE_REPORTS_PANEL);
			AddStringMapping(SET_REPORTS_PANEL_TOGGLE_OFF);

			AddStringMapping(OPEN_STUDENT_PROFILE);
			AddStringMapping(CLOSE_STUDENT_PROFILE);

			AddStringMapping(ADD_CHARACTER_INPUT_LAYER_ELEMENT);
			AddStringMapping(REMOVE_CHARACTER_INPUT_LAYER_ELEMENT);

			AddStringMapping(OPEN_EXAM_RESULTS);
			AddStringMapping(CLOSE_EXAM_RESULTS);
			AddStringMapping(TOGGLE_EXAM_RESULTS_ON);
			AddStringMapping(TOGGLE_EXAM_RESULTS_OFF);
			AddStringMapping(EXAM_RESULTS_DONE);

			AddStringMapping(SHOW_HUD);
			AddStringMapping(HIDE_HUD);

			AddStringMapping(OPEN_STUDENT_RESULTS_GRID);
			AddStringMapping(CLOSE_STUDENT_RESULTS_GRID);
			AddStringMapping(OPEN_STUDENT_EXAM_RESULTS_DETAILS);
			AddStringMapping(CLOSE_STUDENT_EXAM_RESULTS_DETAILS);
			AddStringMapping(OPEN_CASHFLOW_PANEL);
			AddStringMapping(CLOSE_CASHFLOW_PANEL);
			AddStringMapping(TOGGLE_OFF_CASHFLOW_PANEL);
			AddStringMapping(TOGGLE_ZONE_EDIT_MODE_ON);
			AddStringMapping(TOGGLE_ZONE_EDIT_MODE_OFF);

			AddStringMapping(FIRE_COOK);
			AddStringMapping(COOK_HIRED);
			AddStringMapping(COOK_REMOVED);
			AddStringMapping(TOGGLE_ON_HIRE_COOK);
			AddStringMapping(FIRE_NURSE);
			AddStringMapping(NURSE_HIRED);
			AddStringMapping(NURSE_REMOVED);
			AddStringMapping(TOGGLE_ON_HIRE_NURSE);
			AddStringMapping(FIRE_TEACHER);
			AddStringMapping(OPEN_HIRE_TEACHER_PANEL);
			AddStringMapping(CLOSE_HIRE_TEACHER_PANEL);
			AddStringMapping(TOGGLE_OFF_HIRE_TEACHER);

			AddStringMapping(OPEN_ZONE_REQUIREMENTS_CONTEXT);
			AddStringMapping(CLOSE_ZONE_REQUIREMENTS_CONTEXT);
			AddStringMapping(OPEN_EVALUATION_PANEL);
			AddStringMapping(OPEN_EVALUATION_PANEL_HIDE_CLOSE_BUTTON);
			AddStringMapping(CLOSE_EVALUATION_PANEL);
			AddStringMapping(TOGGLE_OFF_EVALUATION_PANEL);
			AddStringMapping(OPEN_SAVE_PANEL);
			AddStringMapping(CLOSE_SAVE_PANEL);
			AddStringMapping(OPEN_LOAD_PANEL);
			AddStringMapping(OPEN_LOAD_PANEL_HIDE_BACK_BUTTON);
			AddStringMapping(CLOSE_LOAD_PANEL);
			AddStringMapping(OPEN_TRANSFEREE_ADMISSIONS);
			AddStringMapping(CLOSE_TRANSFEREE_ADMISSIONS);
			AddStringMapping(TOGGLE_OFF_TRANSFEREE_ADMISSIONS);
			AddStringMapping(OPEN_SETTINGS_PANEL);
			AddStringMapping(CLOSE_SETTINGS_PANEL);
			AddStringMapping(OPEN_TODO_PANEL);
			AddStringMapping(CLOSE_TODO_PANEL);
			AddStringMapping(TOGGLE_ON_TODO_PANEL);
			AddStringMapping(TOGGLE_OFF_TODO_PANEL);
			AddStringMapping(OPEN_CONFIRMATION_MODAL);
			AddStringMapping(CLOSE_CONFIRMATION_MODAL);
			AddStringMapping(SHOW_MODAL_MESSAGE);
			AddStringMapping(CLOSE_MODAL_MESSAGE);
			AddStringMapping(OPEN_OVERALL_STUDENT_INFO);
			AddStringMapping(CLOSE_OVERALL_STUDENT_INFO);
			AddStringMapping(TOGGLE_OFF_OVERALL_STUDENT_INFO);
			AddStringMapping(OPEN_STAFF_POPULATION);
			AddStringMapping(CLOSE_STAFF_POPULATION);
			AddStringMapping(TOGGLE_OFF_STAFF_POPULATION);
			AddStringMapping(TOGGLE_ON_TEACHER_POPULATION);
			AddStringMapping(TOGGLE_ON_WORKER_POPULATION);
			AddStringMapping(FIRE_WORKER);
			AddStringMapping(TOGGLE_ON_HIRE_WORKER);
			AddStringMapping(FIRE_JANITOR);
			AddStringMapping(FIRE_PRINCIPAL);
			AddStringMapping(TOGGLE_ON_HIRE_JANITOR);
			AddStringMapping(OPEN_TITLE_SCREEN);
			AddStringMapping(CLOSE_TITLE_SCREEN);
			AddStringMapping(OPEN_CUSTOM_LOGO_PANEL);
			AddStringMapping(CLOSE_CUSTOM_LOGO_PANEL);
			AddStringMapping(OPEN_GAME_OVER_SCREEN);
			AddStringMapping(CLOSE_GAME_OVER_SCREEN);
			AddStringMapping(OPEN_STAFF_CONTEXT);
			AddStringMapping(CLOSE_STAFF_CONTEXT);
			AddStringMapping(SET_SOUNDS_VOLUME);
			AddStringMapping(SET_BGM_VOLUME);
			AddStringMapping(SET_MASTER_VOLUME);
			AddStringMapping(SET_SCHOOL_BELL_VOLUME);

			AddStringMapping(USE_FUNDS);
			AddStringMapping(ADD_FUNDS);

			AddStringMapping(UI_CLICKED);
			AddStringMapping(UI_CLICKED_NEGATIVE);
			AddStringMapping(UI_HOVERED);
			AddStringMapping(PLAY_SCHOOL_BELL);

			AddStringMapping(OBJECT_PLACED);
			AddStringMapping(ZONE_DIMENSION_CHANGED);
			AddStringMapping(DEMOLISH_DIMENION_CHANGED);
			AddStringMapping(FLOOR_DIMENSION_CHANGED);
			AddStringMapping(WALL_DIMENSION_CHANGED);

			AddStringMapping(OPEN_EXAM_ANIMATION_SCREEN);
			AddStringMapping(CLOSE_EXAM_ANIMATION_SCREEN);

			AddStringMapping(OPEN_YEAR_END_RESULTS_SCREEN);
			AddStringMapping(CLOSE_YEAR_END_RESULTS_SCREEN);

			AddStringMapping(TOGGLE_OBJECTS_PANEL);
			AddStringMapping(TOGGLE_ZONE_PANEL);
			AddStringMapping(TOGGLE_STAFF_PANEL);
			AddStringMapping(TOGGLE_TRANSFEREE_PANEL);
			AddStringMapping(CLEAR_BLOCKING_UI);
			AddStringMapping(OPEN_HELP_PANEL);
			AddStringMapping(CLOSE_HELP_PANEL);

			AddStringMapping(OPEN_CLASSROOM_SUBPANEL);
			AddStringMapping(CLOSE_CLASSROOM_SUBPANEL);

			AddStringMapping(OPEN_TOILET_SUBPANEL);
			AddStringMapping(CLOSE_TOILET_SUBPANEL);

			AddStringMapping(OPEN_EMERGENCY_LOAN_SCREEN);
			AddStringMapping(CLOSE_EMERGENCY_LOAN_SCREEN);

			AddStringMapping(OPEN_MODS_PANEL);
			AddStringMapping(CLOSE_MODS_PANEL);
			AddStringMapping(OPEN_SUBSCRIBED_MODS);
			AddStringMapping(CLOSE_SUBSCRIBED_MODS);
			AddStringMapping(OPEN_MODS_BROWSER);
			AddStringMapping(CLOSE_MODS_BROWSER);
			AddStringMapping(OPEN_MODS_DEVELOP);
			AddStringMapping(CLOSE_MODS_DEVELOP);

			AddStringMapping(OPEN_ROUTING_PANEL);
			AddStringMapping(CLOSE_ROUTING_PANEL);
			AddStringMapping(TOGGLE_OFF_ROUTING);
			AddStringMapping(TOGGLE_ROUTING_SELECTION);
			AddStringMapping(OPEN_JANITOR_ROUTING_SUBPANEL);
			AddStringMapping(CLOSE_JANITOR_ROUTING_SUBPANEL);
			AddStringMapping(TOGGLE_ON_ADD_JANITOR_ROUTE);
			AddStringMapping(OPEN_NEW_ROUTE);
			AddStringMapping(OPEN_ROUTE_POSITION_ADDED);
			AddStringMapping(DISABLE_CLOSE_ROUTE);
		}

		/// <summary>
		/// Keys by signal.Name rather than the field name, so a lookup must use the name the Signal
		/// reports. The indexer assignment overwrites an existing key instead of throwing as
		/// Dictionary.Add would, so the assertion is the only duplicate check here.
		/// </summary>
		private static void AddStringMapping(Signal signal)
		{
			Assertion.Assert(!STRING_TO_SIGNAL_MAPPING.ContainsKey(signal.Name));
			STRING_TO_SIGNAL_MAPPING[signal.Name] = signal;
		}

		/// <summary>
		/// Builds the mapping lazily. An empty dictionary is the only flag meaning "not yet
		/// populated". For example, the first HasSignal call sees Count 0, runs
		/// PopulateStringToSignalMapping, then checks the key. Every later call finds a nonzero
		/// Count and returns the filled dictionary directly.
		/// </summary>
		private static Dictionary<string, Signal> StringToSignalMapping
		{
			get
			{
				if (STRING_TO_SIGNAL_MAPPING.Count == 0)
				{
					PopulateStringToSignalMapping();
				}
				return STRING_TO_SIGNAL_MAPPING;
			}
		}

		/// <summary>
		/// Looks up a registered signal by exact Name and fires it through its own parameterless
		/// Dispatch. For example, passing PAUSE's Name finds and dispatches PAUSE. Passing
		/// HIRE_TEACHER's Name hits the assertion, because that signal is not registered. If the
		/// assertion lets execution continue, the dictionary indexer throws KeyNotFoundException.
		/// </summary>
		public static void Dispatch(string signalName)
		{
			Assertion.Assert(StringToSignalMapping.ContainsKey(signalName), "String mapping of signal can't be found: " + signalName);
			StringToSignalMapping[signalName].Dispatch();
		}

		/// <summary>
		/// Lets callers test a name before calling Dispatch(string) or GetSignal, so an
		/// unregistered name returns false instead of reaching their assertions. Calling it also
		/// triggers the lazy population.
		/// </summary>
		public static bool HasSignal(string signalName)
		{
			return StringToSignalMapping.ContainsKey(signalName);
		}

		/// <summary>
		/// Returns the same instance the matching static field holds, so the result is
		/// reference-equal to that field, for example GameSignals.PAUSE. A missing name behaves as
		/// in Dispatch(string): the assertion fires, and then the indexer throws
		/// KeyNotFoundException if execution continues.
		/// </summary>
		public static Signal GetSignal(string signalName)
		{
			Assertion.Assert(StringToSignalMapping.ContainsKey(signalName), "String mapping of signal can't be found: " + signalName);
			return StringToSignalMapping[signalName];
		}
	}
}
