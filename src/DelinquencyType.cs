/*
 * Defines a fixed set of delinquency kinds, each with an integer id and a localization key. The
 * private constructor makes the five static instances the only ones.
 */
using UnityEngine;

namespace Game {
	public class DelinquencyType {

		#region instances
		public static readonly DelinquencyType NONE = new DelinquencyType(0, "None");
		public static readonly DelinquencyType ROWDY = new DelinquencyType(1, "Rowdy");
		public static readonly DelinquencyType BULLY = new DelinquencyType(2, "Bully");
		public static readonly DelinquencyType TRUANT = new DelinquencyType(3, "Truant");
		public static readonly DelinquencyType VANDAL = new DelinquencyType(4, "Vandal");
		/// <summary>
		/// Each instance sits at the index equal to its id, which Convert relies on.
		/// </summary>
		public static readonly DelinquencyType[] ALL = new DelinquencyType[] {
			NONE, ROWDY, BULLY, TRUANT, VANDAL
		};
		#endregion

		#region data
		private readonly int id;
		private readonly string descriptionId;
		#endregion

		private DelinquencyType(int id, string descriptionId) {
			this.id = id;
			this.descriptionId = descriptionId;
		}

		/// <summary>
		/// Maps an id back to its instance by indexing ALL; an id outside 0 to 4 throws
		/// IndexOutOfRangeException.
		/// </summary>
		public static DelinquencyType Convert(int id) {
			return ALL[id];
		}

		/* PROPERTIES */
		public string Description {
			// Translated on every read rather than cached.
			get {
				return LocalizationCenter.GetTranslation(descriptionId);
			}
		}

		public int Id {
			get {
				return id;
			}
		}
	}
}
