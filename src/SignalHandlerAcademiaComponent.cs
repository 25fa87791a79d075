/*
 * Base class that registers signal listeners through the SignalIntegrityHandler required on the
 * same GameObject. Awake fetches that handler. A subclass that overrides Awake must call the base
 * version before using AddSignalListener, because the handler stays null until then.
 */
using UnityEngine;
using Common.Signal;

namespace Game
{
    [RequireComponent(typeof(SignalIntegrityHandler))]
    public abstract class SignalHandlerAcademiaComponent : AcademiaComponent
    {
        private SignalIntegrityHandler signalIntegrity;

        protected SignalHandlerAcademiaComponent()
        {

        }

        protected virtual void Awake()
        {
            signalIntegrity = GetComponent<SignalIntegrityHandler>();
            Assertion.AssertNotNull(signalIntegrity);
        }

        protected virtual void OnDestroy()
        {
        }

        protected void AddSignalListener(Signal signal, Signal.SignalListener listener)
        {
            Assertion.AssertNotNull(signalIntegrity, "You might have forgotten to call base.Awake().");
            // Listeners are handed to the integrity handler rather than added to the signal
            // directly.
            signalIntegrity.Add(signal, listener);
        }
    }
}
