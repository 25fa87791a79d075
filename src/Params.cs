/*
 * Collects string constants in one internal static class, so code in this assembly can name a key
 * through a field instead of repeating a literal. Each field is a const, so its value is fixed at
 * compile time and copied into every place that uses it. Renaming a field changes no value, but
 * editing a value changes every use at once. The values are pairwise distinct, even when case is
 * ignored, so no two fields share a string under either an ordinal or a case-insensitive
 * comparison.
 */
namespace Game
{
    /// <summary>
    /// Static and internal, so it can never be instantiated and only code in the same assembly can
    /// read these fields; as compile-time constants they can also appear in switch case labels and
    /// attribute arguments.
    /// </summary>
    internal static class Params
    {
        /// <summary>
        /// Most values follow one pattern: the field name's words, written in upper case with
        /// underscores, appear in PascalCase in the value. For example, TILE_ITEM_ID becomes
        /// "TileItemId" and MIN_TILE_POSITION becomes "MinTilePosition".
        /// </summary>
        public const string INPUT_MODE = "InputMode";
        public const string TILE = "Tile";
        public const string TILE_ITEM = "TileItem";
        public const string TILE_ITEM_ID = "TileItemId";
        public const string TILE_ITEM_STATIC_DATA = "TileItemStaticData";
        /// <summary>
        /// MIN_TILE and MIN_TILE_POSITION, like TILE and TILE_POSITION, hold different strings, so
        /// a value read under one name is never found under the other.
        /// </summary>
        public const string MIN_TILE = "MinTile";
        public const string SOURCE_TILE_ITEM = "SourceTileItem";
        public const string CELL = "Cell";
        public const string NAME = "Name";
        public const string BUILD_ITEM = "BuildItem";
        public const string POSITION = "Position";
        public const string PATH = "Path";
        public const string START = "Start";
        public const string DESTINATION = "Destination";
        public const string REACHABILITY = "Reachability";
        public const string GOAL_IDENTIFIER = "GoalIdentifier";
        public const string ZONE_TYPE = "ZoneType";
        public const string MIN_TILE_POSITION = "MinTilePosition";
        public const string MAX_TILE_POSITION = "MaxTilePosition";
        public const string ZONE = "Zone";
        public const string ZONE_ID = "ZoneId";
        public const string ZONE_CONDITION = "ZoneCondition";
        public const string ZONE_VIEW = "ZoneView";
        public const string X = "X";
        public const string Y = "Y";
        public const string WIDTH = "Width";
        public const string HEIGHT = "Height";
        public const string DOWN_SPRITE = "DownSprite";
        public const string UP_SPRITE = "UpSprite";
        public const string LEFT_SPRITE = "LeftSprite";
        public const string RIGHT_SPRITE = "RightSprite";
        public const string TILE_NAME = "TileName";
        public const string TILE_COUNT = "TileCount";
        public const string TILE_STARTING_INDEX = "TileStartingIndex";
        /// <summary>
        /// ID and CATEGORY keep their values entirely in capitals, unlike the PascalCase values
        /// elsewhere such as "TileItemId". A case-sensitive comparison must match "ID" and
        /// "CATEGORY" exactly as written.
        /// </summary>
        public const string ID = "ID";
        public const string CATEGORY = "CATEGORY";
        public const string ORIENTATION = "Orientation";
        public const string HOUR = "Hour";
        public const string STUDENT = "Student";
        public const string STUDENT_ID = "StudentId";
        public const string COUNT = "Count";
        public const string TRANSITION_ACTION = "TransitionAction";
        public const string FINISH_ACTION = "FinishAction";
        public const string OBJECT_ID = "ObjectId";
        /// <summary>
        /// OBJECT_ID and OBJECT_ID_LIST differ only by the List suffix, so a single id and a list
        /// of ids are kept under separate keys.
        /// </summary>
        public const string OBJECT_ID_LIST = "ObjectIdList";
        public const string OBJECT_DATA = "ObjectData";
        public const string OBJECT_NAMES = "ObjectNames";
        public const string SLOT_LIST = "SlotList";
        public const string TILE_POSITION = "TilePosition";
        public const string PART = "Part";
        public const string TYPE = "Type";
        public const string GENDER = "Gender";
        public const string PIVOT = "Pivot";
        public const string CLASSROOM = "Classroom";
        public const string GAME_OBJECT = "GameObject";
        public const string TEXTURE = "Texture";
        public const string INDEX = "Index";
        public const string OBJECT_PARAMETERS = "ObjectParameters";
        public const string TASK_TYPE = "TaskType";
        public const string DISMANTLE_DATA = "DismantleData";
        public const string VALUE = "Value";
        public const string ITEM = "Item";
        public const string SELECTION_SIGNAL = "SelectionSignal";
        public const string TEACHER = "Teacher";
        /// <summary>
        /// TEACHER, TEACHER_ID and TEACHER_DATA are three distinct strings, and so are COOK and
        /// COOK_ID. An object, its id and its data therefore never share one key.
        /// </summary>
        public const string TEACHER_ID = "TeacherId";
        public const string TEACHER_DATA = "TeacherData";
        public const string COOK = "Cook";
        public const string COOK_ID = "CookId";
        public const string STUDENT_EXAM_RESULT = "StudentExamResult";
        public const string CHARACTER = "Character";
        public const string RESULT_LIST = "ResultList";
        public const string CHARACTER_SLOT_CONDITION = "CharacterSlotCondition";
        public const string TILED_TEXTURE_ID = "TiledTextureId";
        public const string RECTANGLE = "Rectangle";
        public const string NURSE = "Nurse";
        public const string TABS = "Tabs";
        public const string CLIP_ID = "ClipId";
        public const string SCHEDULE_ENTRY = "ScheduleEntry";
        public const string YEAR_LEVEL = "YearLevel";
        public const string TEXT_ID = "TextId";
        public const string PARAMETERS = "Parameters";
        public const string FOCUS_RESOLVER = "FocusResolver";
        public const string NOTIFICATION_ENTRY = "NotificationEntry";
        public const string HEADER_TEXT = "HeaderText";
        public const string BODY_TEXT = "BodyText";
        public const string ACTION = "Action";
        public const string GRANT_INSTANCE = "GrantInstance";
        public const string GRANT_ID = "GrantId";
        public const string LABEL = "Label";
        public const string SECTION = "Section";
        public const string MANAGED_CHARACTER = "ManagedCharacter";
        public const string CHARACTER_OBJECT = "CharacterObject";
        public const string CRITERIA = "Criteria";
        public const string RATE = "Rate";
        public const string GRADE = "Grade";
        /// <summary>
        /// CASH_FLOW_ENTRY_PARENT keeps all four words in its value, "CashFlowEntryParent", with a
        /// capital F between Cash and Flow.
        /// </summary>
        public const string CASH_FLOW_ENTRY_PARENT = "CashFlowEntryParent";
        public const string PRICE = "Price";
        public const string REQUESTOR = "Requestor";
        public const string PANEL_ENTRY = "PanelEntry";
        public const string CONDITION = "Condition";
        public const string XML_PATH = "XmlPath";
        public const string BASE_FOLDER = "BaseFolder";
        public const string MOD_DATA = "ModData";
        public const string ROOM_LABEL = "RoomLabel";
        public const string TIMESTAMP = "Timestamp";
        public const string TEXT = "Text";
        public const string POSITIVE = "Positive";
        /// <summary>
        /// MOD_DATA and MOD_DEV_DATA differ by the Dev word, so the two values stay apart.
        /// </summary>
        public const string MOD_DEV_DATA = "ModDevData";
        public const string WORKSHOP_ITEM_UPDATE = "WorkshopItemUpdate";
        public const string ROUTE_TYPE = "RouteType";
        public const string ROUTE = "Route";
        public const string OFFICE_OCCUPANT = "OfficeOccupant";
    }
} // namespace Game
