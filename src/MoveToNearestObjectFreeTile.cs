/*
 * Moves the character toward a tile accepted by an ObjectFreeGoalIdentifier built from a
 * comma-separated layer list, so A,B becomes two layers. The identifier is built on the first
 * Start and cached. Each Start then paths from the current tile and reports RUNNING, or fails when
 * the character is off the grid.
 */
using Common;

using GoapBrain;

using JalnoRix.AStar;


namespace Game {
    [Common.Group("Game.Character")]
    class MoveToNearestObjectFreeTile : PathMoverAction {
        public NamedString layers { get; set; }

        private GoalIdentifier<Tile> goalIdentifier;

        public override GoapResult Start(GoapAgent agent) {
            base.Start(agent);

            if (!Initialized) {
                Init(CachedComponent.Reachability);
            }

            if (goalIdentifier == null) {
                goalIdentifier = ResolveGoalIdentifier(layers.Value);
            }

            Tile current = TileUtils.ResolveTile(CachedComponent.WorldPosition);
            if (current == null) {
                return GoapResult.FAILED;
            }

            SetPathWithIdentifier(current, goalIdentifier);
            Begin();

            return GoapResult.RUNNING;
        }

        protected virtual GoalIdentifier<Tile> ResolveGoalIdentifier(string layers) {
            string[] layerSplit = layers.Split(new[] { ',' });
            Assertion.Assert(layerSplit != null && layerSplit.Length > 0);

            return new ObjectFreeGoalIdentifier(layerSplit);
        }
    }
}
