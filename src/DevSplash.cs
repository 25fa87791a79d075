/*
 * Shows a splash screen for a configured number of seconds, then asks for a scene transition.
 * Start pushes the configured input layer and starts the wait. The transition request carries
 * TransitionAction, which pops that same layer, opens the title screen and unloads the splash
 * scene.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game
{

	public class DevSplash : MonoBehaviour
	{
		[SerializeField] private string inputLayerName;
		[SerializeField] private float duration = 3.0f;

		private void Awake()
		{
			Assertion.AssertNotEmpty(inputLayerName);
			Assertion.Assert(duration > 0.0f);
		}

		private void Start()
		{
			InputLayerUtils.PushInputLayer(inputLayerName);
			StartCoroutine(ShowThenTransition());
		}

		private IEnumerator ShowThenTransition()
		{
			yield return new WaitForSeconds(duration);

			Common.Signal.Signal signal = GameSignals.REQUEST_SCENE_TRANSITION;
			// The shared signal object is cleared first so no parameters from an earlier dispatch
			// ride along.
			signal.ClearParameters();
			signal.AddParameter("TransitionAction", (System.Action) TransitionAction);
			signal.Dispatch();
		}

		private void TransitionAction()
		{
			InputLayerUtils.PopInputLayer(inputLayerName);
			GameSignals.OPEN_TITLE_SCREEN.Dispatch();
			SceneManager.UnloadSceneAsync("DevSplash");
		}

	}

}
