/*
 * Makes a SpriteRenderer pulse its alpha forever with a three-state machine built in Awake. The
 * states fade down to minAlpha, fade up to maxAlpha, then hold for waitDuration before fading down
 * again. Each fade tween's completion callback sends FINISHED to its own state, and the
 * transitions route that event to the next state. The wait state raises FINISHED itself on the
 * WorldTimeline clock. Update must tick the machine every frame, or the wait never ends.
 */
using Common.Fsm;
using Common.Fsm.Action;
using Common.Utils;
using UnityEngine;

namespace Game {
	public class AlphaBlink : MonoBehaviour {

		#region inspector
		[SerializeField]
		private SpriteRenderer target;
		[SerializeField]
		private float minAlpha = 0.25f;
		[SerializeField]
		private float maxAlpha = 1;
		[SerializeField]
		private float fadeOutDuration = 0.5f;
		[SerializeField]
		private float fadeInDuration = 0.3f;
		[SerializeField]
		private float waitDuration = 0.25f;
		#endregion

		#region states
		private Fsm fsm;
		private const string FADE_OUT = "FadeOut";
		private const string FINISHED = "Finished";
		#endregion

		#region gameobject
		private void Awake() {
			// Both fade durations must be positive; waitDuration is not checked here.
			Assertion.Assert(fadeInDuration > 0);
			Assertion.Assert(fadeOutDuration > 0);
			PrepareFsm();
		}


		#endregion

		private void PrepareFsm() {
			fsm = new Fsm(name + ".AlphaBlink");
			FsmState fadeOutState = fsm.AddState(FADE_OUT);
			FsmState fadeInState = fsm.AddState("FadeIn");
			FsmState waitState = fsm.AddState("Wait");

			#region fadeOut
			// The tween starts when the state is entered, and its completion is what advances the
			// machine to the fade-in state.
			fadeOutState.AddAction(new FsmDelegateAction(fadeOutState, delegate (FsmState owner) {
				LeanTween.
					alpha(target.gameObject, minAlpha, fadeOutDuration).
					setOnComplete(delegate {
						owner.SendEvent(FINISHED);
					});
			}));
			#endregion

			#region fadeIn
			fadeInState.AddAction(new FsmDelegateAction(fadeInState, delegate (FsmState owner) {
				LeanTween.
					alpha(target.gameObject, maxAlpha, fadeInDuration).
					setOnComplete(delegate {
						owner.SendEvent(FINISHED);
					});
			}));
			#endregion

			#region wait
			// The wait is initialised once with the inspector value, so a later change to
			// waitDuration does not affect this machine.
			Common.Fsm.Action.TimedWaitAction wait = new TimedWaitAction(waitState, "WorldTimeline", FINISHED);
			wait.Init(waitDuration);
			waitState.AddAction(wait);
			#endregion

			#region transitions
			fadeOutState.AddTransition(FINISHED, fadeInState);
			fadeInState.AddTransition(FINISHED, waitState);
			waitState.AddTransition(FINISHED, fadeOutState);
			#endregion
			fsm.Start(FADE_OUT);
		}

		/// <summary>
		/// Restarts the cycle at the fade-out state, whatever state the machine is in.
		/// </summary>
		public void Play() {
			fsm.Start(FADE_OUT);
		}

		private void Update() {
			fsm.Update();
		}
	}
}
