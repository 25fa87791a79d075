/*
 * Time-control hotkeys. Awake registers a per-update callback with the assigned InputProcessor,
 * and that callback checks the number keys. Keys 1, 2 and 3 dispatch the PLAY, PLAY_FORWARD and
 * PLAY_FASTER_FORWARD signals, logging each press.
 */
using UnityEngine;
using Common.Time;
using Common;

namespace Game
{
    public class TimerHotkeyManager : MonoBehaviour
    {
        [SerializeField]
        private InputProcessor inputProcessor;

        private TimeReference timeReference;

        private Vector3 position;

        public TimerHotkeyManager()
        {

        }

        private void Awake()
        {
            timeReference = TimeReferencePool.GetInstance().Get("UiTimeline");

            // Key checks run only when the InputProcessor invokes this callback, not in a Unity
            // Update of this component.
            inputProcessor.SetInputProcess(ExecuteUpdate);
        }

        private void ExecuteUpdate()
        {
            float deltaTime = timeReference.DeltaTime;

            // The else-if chain handles one key per call, so pressing 1 and 2 in the same frame
            // dispatches only PLAY.
            if (Input.GetKeyDown(KeyCode.Alpha1) ){
                Debug.Log("alpha 1");
                GameSignals.PLAY.Dispatch();
            } else if( Input.GetKeyDown(KeyCode.Alpha2)) {
                Debug.Log("alpha 2");
                GameSignals.PLAY_FORWARD.Dispatch();
            } else if( Input.GetKeyDown(KeyCode.Alpha3)) {
                Debug.Log("alpha 3");
                GameSignals.PLAY_FASTER_FORWARD.Dispatch();
            }
        }
    }
}
