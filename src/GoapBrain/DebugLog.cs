/*
 * Atomic action that writes its text to the Unity console when it starts and succeeds at once.
 */
using Common;
using UnityEngine;

namespace GoapBrain {

    [Group("GoapBrain.General")]
    public class DebugLog : GoapAtomAction {

        /// <summary>
        /// This constructor leaves text null, and Start reads text.Value, so text must be assigned
        /// before the action runs.
        /// </summary>
        public DebugLog() {}

        public DebugLog(string text) : this() {
            this.text = new NamedString();
            this.text.Name = "text";
            this.text.Value = text;
        }

        public NamedString text {get; set;}

        public override GoapResult Start(GoapAgent agent) {
            Debug.Log(text.Value);
            return GoapResult.SUCCESS;
        }
    }
}
