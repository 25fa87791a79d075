/*
 * Writes the grid position of the tile under the character's world position into result. When that
 * position resolves to no tile, the step fails and leaves result unchanged.
 */
using Common;

using GoapBrain;

namespace Game {
    [Common.Group("Game.Character")]
    public class GetCurrentTilePosition : ComponentAction<Character> {
        [EditorHint("Selection")]
        public NamedIntVector2 result { get; set; }

        public override GoapResult Start(GoapAgent agent) {
            base.Start(agent);

            Tile tile = TileUtils.ResolveTile(CachedComponent.WorldPosition);
            if (tile == null) {
                return GoapResult.FAILED;
            }

            result.Value = tile.Position;
            return GoapResult.SUCCESS;
        }
    }
}
