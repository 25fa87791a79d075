using GoapBrain;

using Game.World;

namespace Game {

    [Common.Group("Game.Character")]
    public class IsInValidTile : ComponentConditionResolver<Character> {

        #region Constructors

        public IsInValidTile() {

        }

        #endregion

        #region Methods

        protected override bool Resolve(GoapAgent agent) {
            base.Resolve(agent);

            Tile tile = TileUtils.ResolveTile(CachedComponent.WorldPosition);

            // A check has been run at earlier moment. We should not rerun them. Unless
            // we want to check for situation where character is cheating to another zone.
            if (tile == null) {
                return true;
            }

            return !BlockedByGender(tile);
        }

        private bool BlockedByGender(Tile tile) {

            // Tiles outside any zone carry no gender restriction.
            if (tile.Zone == null) {
                return false;
            }

            if (tile.Zone.Gender == Gender.ANY ||
                tile.Zone.Gender == Gender.NONE) {
                return false;
            }

            return tile.Zone.Gender != CachedComponent.Gender;
        }

        #endregion
    }    
}
