namespace Game
{
	/// <summary>
	/// This class defines input mode constants, and provides methods to check the input mode, etc.
	/// </summary>
	internal static class InputModes
	{
		/// <summary>
		/// When pointer has no behaviour
		/// </summary>
		public const string NOTHING = "Nothing";
		/// <summary>
		/// When placing tile items individually or first click of rectangular building
		/// </summary>
		public const string SINGLE = "Single";
		/// <summary>
		/// First click of zones area selection
		/// </summary>
		public const string ZONES = "Zones";
		/// <summary>
		/// When selecting a single object.
		/// </summary>
		public const string OBJECTS = "Objects";
		/// <summary>
		/// When any logic in walls.
		/// </summary>
		public const string LINEAR = "Linear";
		/// <summary>
		/// First click of rectangular buildings.
		/// </summary>
		public const string RECTANGULAR = "Rectangular";
		/// <summary>
		/// When hiring teachers
		/// </summary>
		public const string HIRE_TEACHER = "HireTeacher";
		/// <summary>
		/// When you place a student in classroom or on teacher
		/// </summary>
		public const string ADD_STUDENT = "AddStudent";
		/// <summary>
		/// When hiring workers
		/// </summary>
		public const string HIRE_WORKER = "HireWorker";
		/// <summary>
		/// When hiring cooks
		/// </summary>
		public const string HIRE_COOK = "HireCook";
		/// <summary>
		/// When hiring janitor
		/// </summary>
		public const string HIRE_JANITOR = "HireJanitor";
		/// <summary>
		/// When hiring nurse
		/// </summary>
		public const string HIRE_NURSE = "HireNurse";
		/// <summary>
		/// When you hire a principal
		/// </summary>
		public const string HIRE_PRINCIPAL = "HirePrincipal";
		/// <summary>
		/// When you hire an antiworker
		/// </summary>
		public const string HIRE_ANTIWORKER = "HireAntiWorker";
		/// <summary>
		/// When opening the teacher hiring tab
		/// </summary>
		public const string OPEN_HIRE_TEACHER = "OpenHireTeacher";		
		/// <summary>
		/// When you remove all dirt on the building
		/// </summary>
		public const string REMOVE_ALL_DIRT = "RemoveAllDirt";
		/// <summary>
		/// When you demolish an item
		/// </summary>
		public const string DEMOLISH = "Demolish";
		/// <summary>
		/// No summary is given for Dismantle and Erase; they are plain mode names used as strings.
		/// </summary>
		public const string DISMANTLE = "Dismantle";
		public const string ERASE = "Erase";
		/// <summary>
		/// When you grab an item to move it
		/// </summary>
		public const string MOVE = "Move";
		/// <summary>
		/// You press on a zone, and have to give instructions.
		/// </summary>
		public const string ZONE_EDIT = "ZoneEdit";
		/// <summary>
		/// When you open the class selection panel.
		/// </summary>
		public const string CLASSROOM_SUB_PANEL = "ClassroomSubPanel";
		/// <summary>
		/// When you select freshman zoning
		/// </summary>
		public const string FRESHMAN_ZONE = "FreshmanZone";
		/// <summary>
		/// When you select sophomore zoning
		/// </summary>
		public const string SOPHOMORE_ZONE = "SophomoreZone";
		/// <summary>
		/// When you select junior zoning
		/// </summary>
		public const string JUNIOR_ZONE = "JuniorZone";
		/// <summary>
		/// When you select senior zoning
		/// </summary>
		public const string SENIOR_ZONE = "SeniorZone";
		/// <summary>
		/// When you open the toilet selection panel
		/// </summary>
		public const string TOILET_SUB_PANEL = "ToiletSubPanel";
		/// <summary>
		/// The three toilet modes count as zone modes in ZONE_INPUT_MODES below.
		/// </summary>
		public const string TOILET_ANY = "ToiletAny";
		public const string TOILET_FEMALE = "ToiletFemale";
		public const string TOILET_MALE = "ToiletMale";
		public const string JANITOR_ROUTING_SUBPANEL = "JanitorRoutingSubpanel";
		public const string ADD_JANITOR_ROUTE = "AddJanitorRoute";
		public const string CLOSE_JANITOR_ROUTE = "CloseJanitorRoute";
		public const string EDIT_JANITOR_ROUTE = "EditJanitorRoute";
		public const string DELETE_JANITOR_ROUTE = "DeleteJanitorRoute";

		/// <summary>
		/// Lists the modes that IsZoneInputMode treats as zone painting, which makes the item panel
		/// show zone requirements instead of a price description.
		/// </summary>
		private static readonly string[] ZONE_INPUT_MODES = new string[]
		{
			ZONES,
			FRESHMAN_ZONE,
			SOPHOMORE_ZONE,
			JUNIOR_ZONE,
			SENIOR_ZONE,
			TOILET_ANY,
			TOILET_FEMALE,
			TOILET_MALE
		};

		/// <summary>
		/// This method returns true if an input mode is 1 of the 8 zone mode or not.
		/// </summary>
		/// <param name="inputMode">Please see InputModesConstants</param>
		public static bool IsZoneInputMode(string inputMode)
		{
			for (int i = 0; i < ZONE_INPUT_MODES.Length; ++i)
			{
				// Ordinal string comparison; a null input mode returns false.
				if (inputMode == ZONE_INPUT_MODES[i])
				{
					return true;
				}
			}
			return false;
		}
	}
}
