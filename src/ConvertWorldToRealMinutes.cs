/*
 * GOAP action that turns a span of game-world minutes into real seconds. The
 * seconds-per-game-minute rate is queried once and then shared through a static by every instance.
 */
using Common;
using Common.Query;
using GoapBrain;

namespace Game
{
    [Group("Game.Common")]
    public class ConvertWorldToRealMinutes : GoapAtomAction
    {
        /// <summary>
        /// A value of -1 marks the rate as not yet fetched. Any non-positive value is fetched again
        /// on the next Start.
        /// </summary>
        private static float SECONDS_PER_GAME_MINUTE = -1f;

        public NamedFloat gameWorldMinutes {
            get; 
            set;
        }

        [Common.EditorHint("Selection")]
        public NamedFloat result {
            get;
            set;
        }

        public override GoapResult Start(GoapAgent agent)
        {
            if (SECONDS_PER_GAME_MINUTE <= 0f) {
                SECONDS_PER_GAME_MINUTE = QuerySystem.Query<float>("GetSecondsPerGameMinute");
            }
              
            // 30 game minutes at 2 s each gives 60.
            result.Value = gameWorldMinutes.Value * SECONDS_PER_GAME_MINUTE;
          
            return GoapResult.SUCCESS;
        }
    }
}
