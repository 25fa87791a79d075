/*
 * Atomic action that adds no behaviour beyond GoapAtomAction's own.
 */
using Common;
using UnityEngine;

namespace GoapBrain {

    [Group("GoapBrain.General")]
    public class NothingAction : GoapAtomAction {
        public NothingAction() {}
    }
}
