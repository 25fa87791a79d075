namespace Game {
	/// <summary>
	/// How a character carries an item: the hands clip it plays and the item shown in its hands.
	/// Saved by its Id through Convert.
	/// </summary>
	public class CarryType {

		#region instances
		public static readonly CarryType LIGHT = new CarryType("Light", "CarryLight");
		public static readonly CarryType[] ALL = new CarryType[] {
			LIGHT
		};
		#endregion

		#region data
		private readonly string id;
		private readonly string animationClipName;
		#endregion

		private CarryType(string id, string animationClipName) {
			this.id = id;
			this.animationClipName = animationClipName;
		}

		/// <summary>
		/// An unknown id throws.
		/// </summary>
		public static CarryType Convert(string id) {
			for(int i = 0; i < ALL.Length; ++i) {
				if(ALL[i].id == id) {
					return ALL[i];
				}
			}
			throw new System.ArgumentException("Unknown CarryType: " + id);
		}

		/// <summary>
		/// Shows the carried item, by its tile item id, in the character's hands.
		/// </summary>
		public void SetCarryItemSprite(Character character, string objectToCarry) {
			character.CarriedItemSprite = StreamingTexturePool.RequestSprite(objectToCarry);
		}

		/* PROPERTIES */
		public string Id {
			get {
				return id;
			}
		}

		public string AnimationClipName {
			get {
				return animationClipName;
			}
		}
	}
}
