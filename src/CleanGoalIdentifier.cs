/*
 * Narrows the object goal test for cleaning. A tile qualifies only when the base object test
 * passes, a second UnreservedObjectGoalIdentifier test with the same list and layer also passes,
 * and the tile's Items layer holds nothing with id Pee.
 */
using Game;

namespace Game {
    class CleanGoalIdentifier : ObjectGoalIdentifier {
        private UnreservedObjectGoalIdentifier unreservedIdentifier;

        public CleanGoalIdentifier(string[] objectsList, string layer) : base(objectsList, layer) {
            unreservedIdentifier = new UnreservedObjectGoalIdentifier(objectsList, layer);
        }

        public override bool IsGoal(Tile tile) {
            if (!base.IsGoal(tile)) {
                return false;
            }

            if (!unreservedIdentifier.IsGoal(tile)) {
                return false;
            }

            TileItem item = tile.GetItem("Items");
            if (item == null) {
                return true;
            }

            return item == null || item.Data.Id != "Pee";
        }
    }
}
