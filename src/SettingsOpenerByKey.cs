/*
 * Opens the settings panel when Escape is pressed and no panel is open. ProcessInput runs through
 * the required InputProcessor and fetches the PanelsManager by query on first use. It dispatches
 * OPEN_SETTINGS_PANEL one frame after the key press.
 */
using Common;
using Common.Query;
using Common.Signal;

using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    [RequireComponent(typeof(InputProcessor))]
    public class SettingsOpenerByKey : AcademiaComponent
    {
        private PanelsManager panelsManager;
        private int frameCount;

        private void Awake()
        {
            InputProcessor processor = GetComponent<InputProcessor>();
            Assertion.AssertNotNull(processor);
            processor.SetInputProcess(ProcessInput);
        }
    
        private void ProcessInput()
        {
            if (panelsManager == null)
            {
                panelsManager = QuerySystem.Query<PanelsManager>("GetPanelsManager");
            }
        
            if (panelsManager.HasOpenedPanel())
            {
                // While any panel is open the counter is held at 2, so an Escape in either of the
                // next two calls after the panels close is ignored.
                frameCount = 2;
                return;
            }
        
            if (frameCount > 0)
            {
                frameCount--;
                return;
            }
        
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                StartCoroutine(Dispatch());
            }
        }

        private System.Collections.IEnumerator Dispatch()
        {
            yield return null;
            GameSignals.OPEN_SETTINGS_PANEL.Dispatch();
        }
    
    }
}
