// Stands in for the engine's Behaviour: a component that can be enabled and disabled.
namespace UnityEngine
{
    /// <summary>A component with an enabled flag.</summary>
    public class Behaviour : Component
    {
        private bool enabledValue = true;

        /// <summary>Whether the behaviour runs; switching it on an active object sends OnEnable/OnDisable.</summary>
        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value)
                {
                    return;
                }
                enabledValue = value;
                if (this is MonoBehaviour behaviour && gameObjectValue != null && gameObjectValue.activeInHierarchy)
                {
                    World.SetEnabled(behaviour, value);
                }
            }
        }

        /// <summary>True when enabled and the object is active in the hierarchy.</summary>
        public bool isActiveAndEnabled
        {
            get { return enabledValue && gameObjectValue != null && gameObjectValue.activeInHierarchy; }
        }
    }
}
