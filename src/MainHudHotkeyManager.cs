/*
 * Maps the Q hotkey to the removal tool that fits whichever build panel is open. The input
 * processor calls ExecuteUpdate in place of a regular Update. On each call while Q is held, the
 * build, object and layout toggle groups are checked in that order, and a CHANGE_POINTER_BEHAVIOUR
 * signal is sent for the first active one, so only one mode is chosen even when several groups are
 * visible.
 */
using UnityEngine;
using UnityEngine.UI;
using Common.Time;
using Common.Signal;

namespace Game
{
    public class MainHudHotkeyManager : MonoBehaviour
    {
        [SerializeField]
        private InputProcessor inputProcessor;

        [SerializeField]
        private ToggleGroup buildToggleGroup;
        [SerializeField]
        private ToggleGroup objectToggleGroup;
        [SerializeField]
        private ToggleGroup layoutToggleGroup;

        private TimeReference timeReference;

        private UnityEngine.Vector3 position;

        private void Awake()
        {
            this.timeReference = TimeReferencePool.GetInstance().Get("UiTimeline");
            this.inputProcessor.SetInputProcess(ExecuteUpdate);
        }

        /// <summary>
        /// Clears the shared signal's parameters before adding new ones, so no keys left from an
        /// earlier dispatch travel with this one.
        /// </summary>
        private void ChangeInputMode(string inputMode, string tileItemId)
        {
            Signal signal = GameSignals.CHANGE_POINTER_BEHAVIOUR;
            signal.ClearParameters();
            signal.AddParameter("InputMode", inputMode);
            signal.AddParameter("TileItemId", tileItemId);
            signal.Dispatch();
        }

        private void ExecuteUpdate()
        {
            float deltaTime = this.timeReference.DeltaTime;

            // GetKey is true on every frame the key is held, so the mode signal repeats each frame
            // rather than once per press.
            if (!Input.GetKey(KeyCode.Q))
            {
                return;
            }

            Debug.Log(this.buildToggleGroup.isActiveAndEnabled);
            Debug.Log(this.objectToggleGroup.isActiveAndEnabled);
            Debug.Log(this.layoutToggleGroup.isActiveAndEnabled);

            if (this.buildToggleGroup.isActiveAndEnabled)
            {
                this.ChangeInputMode("Demolish", "Demolish");
            }
            else if (this.objectToggleGroup.isActiveAndEnabled)
            {
                this.ChangeInputMode("Dismantle", "Dismantle");
            }
            else if (this.layoutToggleGroup.isActiveAndEnabled)
            {
                this.ChangeInputMode("Erase", "Erase");
            }
            
        }
    }
}
