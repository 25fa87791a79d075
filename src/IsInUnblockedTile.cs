using GoapBrain;

using Game.World;

namespace Game {

    /// <summary>
    /// Checks if current tile is unblocked.
    /// </summary>
    [Common.Group("Game.Character")]
    class IsInUnblockedTile : ComponentConditionResolver<Character> {

        #region Constructors

        public IsInUnblockedTile() {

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

            return !tile.HasPhysicalBlocker;
        }

        #endregion
    }    
}
