/*
 * Base for considerations that read a component of type T from the subject.
 */
using Common;
using UnityEngine;

namespace UtilityBrain {
    [Group("UtilityBrain.General")]
    public abstract class ComponentConsideration<T> : ConsiderationAdapter where T : Component {

        protected T Component { get => component; }


        private T component;


        protected ComponentConsideration() { }


        public override void ComputeUtilities(GameObject subject, Option option) {
            base.ComputeUtilities(subject, option);

            // The component is fetched on first use and cached, so later calls keep the first
            // subject's component even when given a different subject.
            if (component == null) {
                component = subject.GetComponent<T>();
                Assertion.AssertNotNull(component);
            }
        }


    }
}
