/*
 * Moves the character toward a tile accepted by a goal identifier, pathing from the character's
 * current tile and reporting RUNNING. The '|'-separated object list and the identifier are built
 * on the first Start and reused afterwards. The step fails when the character is off the grid.
 * Subclasses change only the goal test by overriding ResolveGoalIdentifier.
 */
using Common;

using GoapBrain;

using JalnoRix.AStar;

using UnityEngine;

namespace Game {
    [Common.Group("Game.Character")]
    class MoveToNearestObject : PathMoverAction {
        public NamedString targetObjects { get; set; }
        public NamedString layer { get; set; }

        private string[] targetObjectList;
        private GoalIdentifier<Tile> goalIdentifier;

        public override GoapResult Start(GoapAgent agent) {
            base.Start(agent);

            if (!Initialized) {
                Init(CachedComponent.Reachability);
            }

            if (targetObjectList == null) {
                targetObjectList = targetObjects.Value.Split(new[] { '|' });
                Assertion.Assert(targetObjectList.Length > 0);

                goalIdentifier = ResolveGoalIdentifier(targetObjectList, layer.Value);
            }
                        
            Tile current = TileUtils.ResolveTile(CachedComponent.WorldPosition);
            if (current == null) {
                return GoapResult.FAILED;
            }

            SetPathWithIdentifier(current, goalIdentifier);
            Begin();

            return GoapResult.RUNNING;
        }

        /// <summary>
        /// Called once, from the first Start, with the split object list and the layer name.
        /// </summary>
        protected virtual GoalIdentifier<Tile> ResolveGoalIdentifier(string[] objectsList, string layer) {
            return new ObjectGoalIdentifier(objectsList, layer);
        }
    }
}
