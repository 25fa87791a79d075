/*
 * Plays a full-screen fade for scene-transition requests with a small state machine: Idle, then
 * FadeOut, then FadeIn, then back to Idle. Each state's work starts a tween, and the tween's
 * completion sends FINISHED to move on. Play stores the request's optional callbacks in shared
 * fields. The FadeIn state reads them later, so only the request that started a fade supplies
 * them. Update must tick the machine every frame.
 */
using Common;
using Common.Fsm;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    class FadeTransitionHandler : MonoBehaviour
    {
        [SerializeField]
        private Image fadeCover;

        [SerializeField]
        private string inputLayerName;

        private Fsm fsm;

        private System.Action transitionAction;

        private System.Action finishAction;

        private const string IDLE = "Idle";

        private const string PLAY = "Play";

        private const string FINISHED = "Finished";

        public FadeTransitionHandler()
        {
        }

        private void Awake()
        {
            Assertion.AssertNotNull(fadeCover);
            Assertion.AssertNotEmpty(inputLayerName);

            // The cover starts hidden. The FadeOut state turns it on, and the end of FadeIn turns
            // it off again.
            fadeCover.gameObject.Deactivate();

            PrepareFsm();

            GameSignals.REQUEST_SCENE_TRANSITION.AddListener(Play);
        }

        private void OnDestroy()
        {
            GameSignals.REQUEST_SCENE_TRANSITION.RemoveListener(Play);
        }

        private void PrepareFsm()
        {
            fsm = new Fsm("FadeTransitionHandler");

            var idleState = fsm.AddState(IDLE);
            var fadeOutState = fsm.AddState("FadeOut");
            var fadeInState = fsm.AddState("FadeIn");

            fadeOutState.AddAction(
                new FsmDelegateAction(fadeOutState, (FsmState owner) => {
                    // The input layer is pushed for the duration of each tween and popped in its
                    // completion callback, so every push is paired with one pop.
                    InputLayerUtils.PushInputLayer(inputLayerName);

                    fadeCover.gameObject.Activate();
                    // The cover reaches full opacity over 1 second.
                    LeanTween.alpha(fadeCover.rectTransform, 1f, 1f).setEase(LeanTweenType.easeOutQuad).setOnComplete(
                        () => {
                            InputLayerUtils.PopInputLayer(inputLayerName);
                            owner.SendEvent(FINISHED);
                        });
                })
            );

            fadeInState.AddAction(
                new FsmDelegateAction(fadeInState, (FsmState owner) => {
                    if (transitionAction != null) {
                        // Runs while the cover is fully opaque, after the fade-out finished, so
                        // any scene change it makes is hidden.
                        transitionAction();
                    }

                    InputLayerUtils.PushInputLayer(inputLayerName);

                    // The fade back to transparent takes 2 seconds, twice as long as the fade-out.
                    LeanTween.alpha(fadeCover.rectTransform, 0f, 2f).setEase(LeanTweenType.easeOutQuad).setOnComplete(
                        () => {
                            InputLayerUtils.PopInputLayer(inputLayerName);
                            fadeCover.gameObject.Deactivate();

                            if (finishAction != null) {
                                finishAction();
                            }

                            // Returning to Idle is what lets the next request through the check in
                            // Play.
                            owner.SendEvent(FINISHED);
                        });
                })
            );

            // Only Idle reacts to PLAY. The other states have no transition for it.
            idleState.AddTransition(PLAY, fadeOutState);

            fadeOutState.AddTransition(FINISHED, fadeInState);
            fadeInState.AddTransition(FINISHED, idleState);

            fsm.Start(IDLE);
        }

        private void Update()
        {
            fsm.Update();
        }

        private void Play(ISignalParameters parameters)
        {
            // A request arriving mid-fade is ignored and keeps the running transition's callbacks.
            if (fsm.GetCurrentState().GetName() != IDLE) {
                return;
            }

            // Both callbacks are cleared first, so one request's actions never carry over into a
            // later request that omits them.
            this.transitionAction = null;
            if (parameters.HasParameter("TransitionAction")) {
                // A parameter of any other type becomes null through the cast and is skipped.
                this.transitionAction = parameters.GetParameter("TransitionAction") as System.Action;
            }

            this.finishAction = null;
            if (parameters.HasParameter("FinishAction")) {
                this.finishAction = parameters.GetParameter("FinishAction") as System.Action;
            }

            fsm.SendEvent(PLAY);
        }
    }
}
