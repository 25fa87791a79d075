/*
 * A resolver whose answer is the fixed bool given at construction, stored in a NamedBool whose
 * name matches the property name.
 */
using Common;

namespace GoapBrain {

    [Group("GoapBrain.General")]
    class ConstantResolver : ConditionResolver {

        public ConstantResolver(bool value) {
            boolValue = new NamedBool();
            boolValue.Name = "boolValue";
            boolValue.Value = value;
        }
        
        public NamedBool boolValue {get; set;}

        protected override bool Resolve(GoapAgent agent) {
            return boolValue.Value;
        }
    }
}
