/*
 * Atomic action that draws a float between min and max, stores it in result and succeeds at once.
 */
using Common;
using UnityEngine;

namespace GoapBrain {

    [Group("GoapBrain.General")]
    public class RandomRangeFloat : GoapAtomAction {

        public RandomRangeFloat() {}
        
        public NamedFloat min {get; set;}
        public NamedFloat max {get; set;}

        [EditorHint("Selection")]
        public NamedFloat result {get; set;}

        public override GoapResult Start(GoapAgent agent) {
            base.Start(agent);
            // Unity's float Random.Range includes both ends, so min 2 and max 5 give a value from
            // 2 to 5 inclusive.
            result.Value = Random.Range(min.Value, max.Value);
            return GoapResult.SUCCESS;
        }
    }
}
