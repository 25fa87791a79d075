/*
 * Collects query identifiers as string constants in one internal static class, so code in this
 * assembly can name a query through a field instead of a literal. Each field is a const whose
 * value is fixed at compile time and copied into every use, so editing a value changes every
 * caller at once, while renaming a field changes none. Every value is distinct, so no two fields
 * name the same query, and each field name begins with a verb that groups the queries.
 */
namespace Game
{
    /// <summary>
    /// Static and internal, so it can never be instantiated and only this assembly can read these
    /// fields. Because the values are constants, they can also serve as switch case labels.
    /// </summary>
    internal static class QueryIds
    {
        /// <summary>
        /// The tile queries differ only in their suffix, for example GET_TILE_AT_CELL,
        /// GET_TILE_AT_WORLD and GET_TILE_AT_COORDINATES. Each suffix is a separate string, so each
        /// is a separate query.
        /// </summary>
        public const string GET_TERRAIN_GRID_SYSTEM = "GetTerrainGridSystem";
        public const string GET_TILE_ITEM_STATIC_DATA = "GetTileItemStaticData";
        public const string GET_TILE_SPRITE_STREAMING_PATH = "GetTileStreamingPath";
        public const string GET_TILE_AT_CELL = "GetTileAtCell";
        public const string GET_TILE_AT_WORLD = "GetTileAtWorld";
        public const string GET_TILE_AT_COORDINATES = "GetTileAtCoordinates";
        public const string GET_TILE_GRID = "GetTileGrid";
        public const string GET_TILE_OBJECT_POOL = "GetTileObjectPool";
        /// <summary>
        /// Fields that begin with REQUEST_ are kept apart from the GET_ fields, for example
        /// REQUEST_TILE_OBJECT next to GET_TILE_OBJECT_POOL. REQUEST_MATERIAL and
        /// REQUEST_CHARACTER_MATERIAL are likewise distinct.
        /// </summary>
        public const string REQUEST_TILE_OBJECT = "RequestTileObject";
        public const string GET_EVENT_SYSTEM = "GetEventSystem";
        public const string REQUEST_STREAMING_TEXTURE = "RequestStreamingTexture";
        public const string GET_ZONE_STATIC_DATA = "GetZoneStaticData";
        /// <summary>
        /// The zone queries are told apart by suffix: FIRST, OF_TYPE, WITH_ID and AT_TILE_POSITION.
        /// Further zone queries, GET_NEAREST_ZONE, GET_MULTIPLE_NEAREST_ZONES and GET_ALL_ZONES,
        /// come later in the class.
        /// </summary>
        public const string GET_FIRST_ZONE = "GetFirstZone";
        public const string GET_ZONES_OF_TYPE = "GetZonesOfType";
        public const string GET_ZONE_WITH_ID = "GetZoneWithId";
        public const string GET_ZONE_AT_TILE_POSITION = "GetZoneAtTilePosition";
        public const string GET_SUBJECT_DATA = "GetSubjectData";
        public const string GET_RANDOM_UNBLOCKED_TILE = "GetRandomUnblockedTile";
        /// <summary>
        /// GET_MINUTES, GET_HOUR and GET_DAY are three separate strings, with IS_PAUSED and
        /// GET_SECONDS_PER_GAME_MINUTE placed just after them.
        /// </summary>
        public const string GET_MINUTES = "GetMinutes";
        public const string GET_HOUR = "GetHour";
        public const string GET_DAY = "GetDay";
        /// <summary>
        /// Fields that begin with IS_, HAS_, CAN_ or ARE_ are named as yes-or-no questions.
        /// IS_PAUSED is the first of these in the class.
        /// </summary>
        public const string IS_PAUSED = "IsPaused";
        public const string GET_CHARACTER_SPAWN_POSITION = "GetCharacterSpawnPosition";
        public const string GET_SECONDS_PER_GAME_MINUTE = "GetSecondsPerGameMinute";
        public const string GET_CHARACTER_SLOT_AT_TILE_POSITION = "GetCharacterSlotAtTilePosition";
        public const string GET_NEW_CHARACTER_SPRITE_SET = "GetNewCharacterSpriteSet";
        public const string GET_CHARACTER_SPRITE_SET = "GetCharacterSpriteSet";
        /// <summary>
        /// GET_CLASSROOM_WITH_ZONE and GET_CLASSROOM_WITH_ZONE_ID differ by the _ID suffix in both
        /// the name and the value, so they are two queries.
        /// </summary>
        public const string GET_CLASSROOM_WITH_ZONE = "GetClassroomWithZone";
        public const string GET_CLASSROOM_WITH_ZONE_ID = "GetClassroomWithZoneId";
        public const string REQUEST_MATERIAL = "RequestMaterial";
        public const string REQUEST_CHARACTER_MATERIAL = "RequestCharacterMaterial";
        public const string GET_TILED_TEXTURE = "GetTiledTexture";
        public const string GET_FUNDS = "GetFunds";
        public const string GET_DAILY_CASHFLOW = "DailyCashflow";
        public const string GET_MONTHLY_WORKER_COST = "GetMonthlyWorkerCost";
        public const string GET_MONTHLY_JANITOR_COST = "GetMonthlyJanitorCost";
        /// <summary>
        /// Staff and student queries come in parallel GET_ALL_ and count forms, such as
        /// GET_ALL_STUDENTS and GET_STUDENT_COUNT, or GET_ALL_TEACHERS and GET_TEACHER_COUNT.
        /// Counts for workers, cooks, janitors, nurses and principals appear further down.
        /// </summary>
        public const string GET_ALL_STUDENTS = "GetAllStudents";
        public const string GET_STUDENT_COUNT = "GetStudentCount";
        public const string GET_ALL_TEACHERS = "GetAllTeachers";
        public const string GET_TEACHER_COUNT = "GetTeacherCount";
        public const string GET_TEACHER_WITH_ID = "GetTeacherWithId";
        public const string GET_AVAILABLE_TEACHERS = "GetAvailableTeachers";
        public const string GET_ALL_COOKS = "GetAllCooks";
        public const string GET_COOK_WITH_ID = "GetCookWithId";
        public const string GET_STUDENT_MANAGER = "GetStudentManager";
        /// <summary>
        /// GET_BUILD_SELECTOR, GET_BUILD_SELECTORS and GET_BUILD_SELECTORS_BY_CATEGORY differ only
        /// by a plural S or a suffix. A small slip in the field name therefore selects a different
        /// query.
        /// </summary>
        public const string GET_BUILD_SELECTOR = "GetBuildSelector";
        public const string GET_BUILD_SELECTORS = "GetBuildSelectors";
        public const string GET_BUILD_SELECTORS_BY_CATEGORY = "GetBuildSelectorsByCategory";
        public const string GET_TAB_SELECTORS = "GetTabSelectors";
        public const string GET_TAB_SELECTOR_COUNT = "GetTabSelectorCount";
        public const string GET_RANDOM_NAME_BY_GENDER = "GetRandomNameByGender";
        public const string IS_NAME_USED = "IsNamedUsed";
        public const string GET_SCHOOL_POPULATION = "GetSchoolPopulation";
        public const string GET_WORKER_COUNT = "GetWorkerCount";
        public const string GET_COOK_COUNT = "GetCookCount";
        public const string GET_JANITOR_COUNT = "GetJanitorCount";
        public const string GET_NURSES_COUNT = "GetNursesCount";
        public const string IS_ZONE_EDIT_MODE = "IsZoneEditMode";
        public const string GET_SICKNESS = "GetSickness";
        public const string GET_NEAREST_ZONE = "GetNearestZone";
        public const string GET_MULTIPLE_NEAREST_ZONES = "GetMultipleNearestZones";
        public const string GET_NURSES_TASK_MANAGER = "GetNursesTaskManager";
        public const string GET_ANIMATION_OPTIONS_DATA = "GetAnimationOptionsData";
        public const string FIND_TEACHER_WITH_SCHEDULE = "FindTeacherWithSchedule";
        public const string GET_RANDOM_SPECIAL_TEACHER = "GetRandomSpecialTeacher";
        public const string HAS_SCHOOL_YEAR_STARTED = "HasSchoolYearStarted";
        public const string ADD_TODO_SECTION = "AddTodoSection";
        public const string GET_SCHOOL_DATA = "GetSchoolData";
        public const string GET_SEAL_ICON = "GetSealIcon";
        public const string GET_SEAL_ICON_COUNT = "GetSealIconCount";
        public const string IS_STAFF_CONTEXT_OPENED = "IsStaffContextOpened";
        public const string GET_SOUND_EFFECTS_VOLUME = "GetSoundEffectsVolume";
        public const string GET_ARRIVING_STUDENTS_COUNT = "GetArrivingStudentsCount";
        public const string GET_ALL_ZONES = "GetAllZones";
        public const string CAN_START_SCHOOL = "CanStartSchool";
        public const string IS_SANDBOX_MODE = "IsSandboxMode";
        public const string GET_OBJECT_COUNT = "GetObjectCount";
        /// <summary>
        /// The four year-level count queries, for freshmen, sophomores, juniors and seniors, are
        /// separate values in that order.
        /// </summary>
        public const string GET_FRESHMEN_COUNT = "GetFreshmenCount";
        public const string GET_SOPHOMORE_COUNT = "GetSophomoreCount";
        public const string GET_JUNIOR_COUNT = "GetJuniorCount";
        public const string GET_SENIOR_COUNT = "GetSeniorCount";
        /// <summary>
        /// COMPUTE_, FIND_, RESOLVE_ and ADD_ are the other leading verbs, each used by only a few
        /// fields, such as COMPUTE_TEACHERS_DAILY_WAGE here.
        /// </summary>
        public const string COMPUTE_TEACHERS_DAILY_WAGE = "ComputeTeachersDailyWage";
        public const string GET_FOOD_DELIVERY_STOCK_COUNT = "GetFoodDeliveryStockCount";
        public const string GET_LAST_SAVE_FILENAME = "GetLastSaveFilename";
        public const string RESOLVE_EVALUATION_GRADE = "ResolveEvaluationGrade";
        public const string GET_GRADE_COLOR = "GetGradeColor";
        public const string GET_GRANT_INSTANCE = "GetGrantInstance";
        public const string IS_GLOBAL_POSITION_RESERVED = "IsGlobalPositionReserved";
        public const string GET_PACKED_TEXTURE_ENTRY = "GetPackedTextureEntry";
        public const string IS_STUDENT_PROFILE_OPENED = "IsStudentProfileOpened";
        public const string HAS_OPENED_PANEL = "HasOpenedPanel";
        public const string GET_PANELS_MANAGER = "GetPanelsManager";
        public const string GET_STEAM_WORKSHOP_UI_BROWSE = "GetSteamWorkshopUIBrowse";
        public const string ARE_SPRITES_PACKED = "AreSpritesPacked";
        public const string IS_INDOOR = "IsIndoor";
        public const string IS_ROOM_LABELING_SYNC = "IsRoomLabelingSync";
        public const string HAS_SUBSCRIBED_MOD = "HasSubsribedMod";
        /// <summary>
        /// GET_OPEN_ROUTE and GET_ROUTE_MANAGER are the two route queries, listed next to the
        /// RouteType and Route keys.
        /// </summary>
        public const string GET_OPEN_ROUTE = "GetOpenRoute";
        public const string GET_ROUTE_MANAGER = "GetRouteManager";
        public const string GET_ALL_JANITORS = "GetAllJanitors";
        public const string GET_PRINCIPAL_COUNT = "GetPrincipalCount";
    }
} // namespace Game
