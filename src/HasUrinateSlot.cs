using Game.Query;

namespace Game {

    /// <summary>
    /// Offers a zone slot for urinating only when the base zone-slot check passes and, for non-male
    /// characters, the slot holds a toilet cubicle.
    /// </summary>
    class HasUrinateSlot : HasSlotInZone {

        #region Constructors

        public HasUrinateSlot() {

        }

        #endregion

        #region Methods

        protected override bool Resolve(GoapBrain.GoapAgent agent) {
            return base.Resolve(agent);
        }

        protected override bool IsUsableSlot(CharacterSlot slot) {

            // The base check runs first so the cubicle lookup only happens on slots that are
            // already usable.
            bool result = base.IsUsableSlot(slot);

            if (!result) {
                return result;
            }

            // Always show for male gender.
            if (CachedComponent.Gender == Gender.MALE) {
                return result;
            }

            // Necessary condition for female is that they must be inside
            // a toilet cubicle.
            return slot.ContainsObject("ToiletCubicle");
        }

        #endregion
    }
}
