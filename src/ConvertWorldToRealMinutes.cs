using Common;
using Common.Query;
using GoapBrain;

namespace Game
{
    [Group("Game.Common")]
    public class ConvertWorldToRealMinutes : GoapAtomAction
    {
        private static float MILLIS_PER_MINUTE = -1f;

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
            // The factor is fetched once and shared by every instance; a non-positive value means
            // it has not been resolved yet.
            if (MILLIS_PER_MINUTE <= 0f) {
                MILLIS_PER_MINUTE = QuerySystem.Query<float>("GetSecondsPerGameMinute");
            }
              
            // Despite the field name, the query returns seconds per game minute, so 30 game
            // minutes at 2 s each gives 60.
            result.Value = gameWorldMinutes.Value * MILLIS_PER_MINUTE;
          
            return GoapResult.SUCCESS;
        }
    }
}
