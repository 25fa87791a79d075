/*
 * Same movement as MoveToNearestObject, but the goal test is CleanGoalIdentifier, which adds the
 * reservation and Pee checks.
 */
using Common;

using GoapBrain;

using JalnoRix.AStar;

using UnityEngine;

namespace Game {
    [Common.Group("Game.Character")]
    class MoveToNearestCleanObject : MoveToNearestObject {
        protected override GoalIdentifier<Tile> ResolveGoalIdentifier(string[] objectsList, string layer) {
            return new CleanGoalIdentifier(objectsList, layer);
        }
    }
}
