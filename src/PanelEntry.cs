/*
 * Defines a fixed set of panel identifiers as shared instances and turns a string id back into its
 * instance. The lookup table maps each id to its one instance, so Convert returns the same object
 * for the same id.
 */
using System.Collections.Generic;

namespace Game {
	public class PanelEntry {
		public static readonly PanelEntry BUILD = new PanelEntry("Build");
		public static readonly PanelEntry OBJECTS = new PanelEntry("Objects");
		public static readonly PanelEntry BLUEPRINT = new PanelEntry("Blueprint");
		public static readonly PanelEntry ZONES = new PanelEntry("Zones");
		public static readonly PanelEntry STAFF = new PanelEntry("Staff");
		public static readonly PanelEntry ROUTING = new PanelEntry("Routing");
		public static readonly PanelEntry TRANSFEREE_ADMISSIONS = new PanelEntry("TransfereeAdmissions");
		public static readonly PanelEntry STAFF_POPULATION = new PanelEntry("StaffPopulation");
		public static readonly PanelEntry OVERALL_STUDENT_INFO = new PanelEntry("OverallStudentInfo");
		public static readonly PanelEntry CASHFLOW = new PanelEntry("Cashflow");
		public static readonly PanelEntry EVALUATION = new PanelEntry("Evaluation");
		public static readonly PanelEntry TODO = new PanelEntry("ToDo");
		public static readonly PanelEntry GRANTS = new PanelEntry("Grants");
		public static readonly PanelEntry HELP = new PanelEntry("Help");
		public static readonly PanelEntry SETTINGS = new PanelEntry("Settings");
		public static readonly PanelEntry SAVE = new PanelEntry("Save");
		public static readonly PanelEntry LOAD = new PanelEntry("Load");

		/// <summary>
		/// Static initializers run in textual order, so this table must stay below the instances;
		/// placed above, each entry would read Id from a null field and type initialization would
		/// fail. A new instance needs a matching entry here, and a repeated id throws while the
		/// table is built.
		/// </summary>
		private static readonly Dictionary<string, PanelEntry> ALL = new Dictionary<string, PanelEntry>() {
			{ BUILD.Id, BUILD },
			{ OBJECTS.Id, OBJECTS },
			{ BLUEPRINT.Id, BLUEPRINT },
			{ ZONES.Id, ZONES },
			{ STAFF.Id, STAFF },
			{ ROUTING.Id, ROUTING },
			{ TRANSFEREE_ADMISSIONS.Id, TRANSFEREE_ADMISSIONS },
			{ STAFF_POPULATION.Id, STAFF_POPULATION },
			{ OVERALL_STUDENT_INFO.Id, OVERALL_STUDENT_INFO },
			{ CASHFLOW.Id, CASHFLOW },
			{ EVALUATION.Id, EVALUATION },
			{ TODO.Id, TODO },
			{ GRANTS.Id, GRANTS },
			{ HELP.Id, HELP },
			{ SETTINGS.Id, SETTINGS },
			{ SAVE.Id, SAVE },
			{ LOAD.Id, LOAD }
		};

		private readonly string id;

		/// <summary>
		/// Private, so the fields above are the only instances.
		/// </summary>
		private PanelEntry(string id) {
			this.id = id;
		}

		public string Id => this.id;

		/// <summary>
		/// The lookup is case-sensitive: "Build" returns BUILD, "build" throws
		/// KeyNotFoundException, and null throws ArgumentNullException.
		/// </summary>
		public static PanelEntry Convert(string panelId) {
			return ALL[panelId];
		}
	}
}
