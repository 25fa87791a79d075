/*
 * Planner condition that holds when TileUtils resolves a tile for the character's world position,
 * and is false when it yields none.
 */
using GoapBrain;
using Game.World;

namespace Game {

    [Common.Group("Game.Character")]
    public class IsInsideMap : ComponentConditionResolver<Character> {

        #region Constructors

        public IsInsideMap() {

        }

        #endregion

        #region Methods

        protected override bool Resolve(GoapAgent agent) {
            base.Resolve(agent);

            Tile tile = TileUtils.ResolveTile(CachedComponent.WorldPosition);

            return tile != null;
        }

        #endregion
    }    
}
