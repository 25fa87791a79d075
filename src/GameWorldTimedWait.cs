/*
 * Timed GOAP wait whose configured duration is counted in game minutes and scaled to real seconds.
 * The rate is queried on the first Start and cached in a static shared by all instances.
 */
using Common.Query;
using GoapBrain;

namespace Game
{
    [Common.Group("Game.Common")]
    public class GameWorldTimedWait : GoapTimedWait
    {
        private static float SECONDS_PER_GAME_MINUTE = -1f;

        public override GoapResult Start(GoapAgent agent)
        {
            if (SECONDS_PER_GAME_MINUTE <= 0f) {
                SECONDS_PER_GAME_MINUTE = QuerySystem.Query<float>("GetSecondsPerGameMinute");
            }

            return base.Start(agent);
        }

        protected override float WaitDuration {
            get {
                return base.WaitDuration * SECONDS_PER_GAME_MINUTE;
            }
        }
    }
}
