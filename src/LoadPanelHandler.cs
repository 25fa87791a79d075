/*
 * Load panel: on top of the file list it adds a back button and a fade-and-load sequence run by a
 * small state machine. The machine cycles Idle, FadeOut, Load, FadeIn, Done and back to Idle; PLAY
 * starts it from Idle and each later step advances on FINISHED. DoLoad closes the panel and sends
 * PLAY. The Load state then dispatches CLEAR_ALL and PROCESS_LOAD with the selected name, while
 * the fade cover blocks raycasts and an input layer is held for the whole sequence. Update must
 * tick the machine every frame for the timed fades to advance.
 */
using System;

using Common;
using Common.Fsm;
using Common.Fsm.Action;
using Common.Signal;
using Common.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Game {
    internal class LoadPanelHandler : FilesPanelHandler {
        [SerializeField]
        private Image fadeCover;
        [SerializeField]
        private string loadingInputLayerName;
        [SerializeField]
        private Button backButton;

        private Fsm fsm = new Fsm("LoadFSM");

        private const string IDLE = "Idle";
        private const string PLAY = "Play";
        private const string FINISHED = "Finished";

        private FsmState load;

        private static readonly Color TRANSPARENT_BLACK = ColorUtils.NewColor(0, 0, 0, 0);

        private const float ITEM_ROW_HEIGHT = 36f;

        private const string MODAL_DELETE_TITLE = "Delete";
        private const string MODAL_DELETE_MESSAGE = "DeleteConfirm";

        /// <summary>
        /// base.Awake runs first so the selection listener and pool check are in place. PrepareFsm
        /// reads fadeCover's color, so that assertion has to come before it.
        /// </summary>
        protected override void Awake() {
            base.Awake();
            Assertion.AssertNotNull(fadeCover);
            Assertion.AssertNotEmpty(loadingInputLayerName);
            Assertion.AssertNotNull(backButton);
            PrepareFsm();
            GameSignals.OPEN_LOAD_PANEL.AddListener(OnOpenLoadPanel);
            GameSignals.OPEN_LOAD_PANEL_HIDE_BACK_BUTTON.AddListener(OpenHideBackButton);
            GameSignals.PROCESS_SAVE.AddListener(OnProcessSave);
        }

        protected override void OnDestroy() {
            base.OnDestroy();
            GameSignals.OPEN_LOAD_PANEL.RemoveListener(OnOpenLoadPanel);
            GameSignals.OPEN_LOAD_PANEL_HIDE_BACK_BUTTON.RemoveListener(OpenHideBackButton);
            GameSignals.PROCESS_SAVE.RemoveListener(OnProcessSave);
        }

        private void PrepareFsm() {
            FsmState idle = fsm.AddState(IDLE);
            FsmState fadeOut = fsm.AddState("FadeOut");
            this.load = fsm.AddState("Load");
            FsmState fadeIn = fsm.AddState("FadeIn");
            FsmState done = fsm.AddState("Done");

            // Idle restores a fully transparent cover that lets clicks pass through.
            idle.AddAction(new FsmDelegateAction(idle, delegate(FsmState owner) {
                this.fadeCover.raycastTarget = false;
                this.fadeCover.color = TRANSPARENT_BLACK;
            }));
            // The input layer pushed here stays on until Done pops it, with one pop-and-push pair
            // inside Load, so each cycle leaves the layer stack as it found it.
            fadeOut.AddAction(new FsmDelegateAction(fadeOut, delegate(FsmState owner) {
                InputLayerUtils.PushInputLayer(this.loadingInputLayerName);
                this.fadeCover.raycastTarget = true;
            }));
            SetImageColorByDuration setFadeInTime = new SetImageColorByDuration(fadeOut, "UiTimeline");
            // Both fades keep the cover's RGB as it is before the machine starts and vary only
            // alpha: 0 to 1 with duration 1 on the UiTimeline here, then 1 to 0 in fadeIn. Init
            // receives FINISHED, the event whose transition leads on to the next state.
            Color originalColor = fadeCover.color;
            Color beginColor = originalColor;
            beginColor.a = 0f;
            Color endColor = originalColor;
            endColor.a = 1f;
            setFadeInTime.Init(this.fadeCover, beginColor, endColor, 1f, FINISHED);
            fadeOut.AddAction(setFadeInTime);
            // The loading layer is popped while CLEAR_ALL and PROCESS_LOAD dispatch, then pushed
            // again so it is held through fadeIn. FINISHED is sent right away, moving straight on
            // to fadeIn.
            load.AddAction(new FsmDelegateAction(this.load, delegate(FsmState owner) {
                InputLayerUtils.PopInputLayer(this.loadingInputLayerName);
                BeginLoadSequence();
                InputLayerUtils.PushInputLayer(this.loadingInputLayerName);
                owner.SendEvent(FINISHED);
            }));
            SetImageColorByDuration setFadeOutColor = new SetImageColorByDuration(fadeIn, "UiTimeline");
            Color fadeOutOriginalColor = fadeCover.color;
            Color fadeOutBeginColor = fadeOutOriginalColor;
            fadeOutBeginColor.a = 1f;
            Color fadeOutEndColor = fadeOutOriginalColor;
            fadeOutEndColor.a = 0f;
            setFadeOutColor.Init(this.fadeCover, fadeOutBeginColor, fadeOutEndColor, 1f, FINISHED);
            fadeIn.AddAction(setFadeOutColor);
            // Done pops the layer pushed in Load, frees raycasts and returns to Idle, which resets
            // the cover's color.
            done.AddAction(new FsmDelegateAction(done, delegate(FsmState owner) {
                InputLayerUtils.PopInputLayer(this.loadingInputLayerName);
                this.fadeCover.raycastTarget = false;
                owner.SendEvent(FINISHED);
            }));

            idle.AddTransition(PLAY, fadeOut);
            fadeOut.AddTransition(FINISHED, load);
            load.AddTransition(FINISHED, fadeIn);
            fadeIn.AddTransition(FINISHED, done);
            done.AddTransition(FINISHED, idle);
            fsm.Start(IDLE);
        }

        private void Update() {
            fsm.Update();
        }

        /// <summary>
        /// After a save the files on disk have changed, so the list is rescanned; OnOpenLoadPanel
        /// then resets the filter, back button and selection.
        /// </summary>
        private void OnProcessSave(ISignalParameters parameters) {
            RepopulateItems();
            OnOpenLoadPanel(parameters);
        }

        /// <summary>
        /// Resets the panel for a fresh visit: empty filter, visible back button, no selection, and
        /// rows rebuilt from disk.
        /// </summary>
        private void OnOpenLoadPanel(ISignalParameters parameters) {
            FilterText.text = string.Empty;
            this.backButton.gameObject.Activate();
            ClearSelectedFile();
            RepopulateItems();
        }

        /// <summary>
        /// Order matters: OPEN_LOAD_PANEL reaches OnOpenLoadPanel, which activates the back button,
        /// so the deactivation has to come after the dispatch.
        /// </summary>
        private void OpenHideBackButton(ISignalParameters parameters) {
            GameSignals.OPEN_LOAD_PANEL.Dispatch();
            this.backButton.gameObject.Deactivate();
        }

        /// <summary>
        /// Loads only a selected name that is still in the manager's map from the last scan;
        /// otherwise nothing happens.
        /// </summary>
        public void DoLoad() {
            if (string.IsNullOrEmpty(this.SelectedFile)) {
                return;
            }
            if (SaveFiles.Contains(this.SelectedFile)) {
                GameSignals.CLOSE_LOAD_PANEL.Dispatch();
                fsm.SendEvent(PLAY);
            }
        }

        public void DoBack() {
            GameSignals.CLOSE_LOAD_PANEL.Dispatch();
            GameSignals.OPEN_SETTINGS_PANEL.Dispatch();
        }

        /// <summary>
        /// CLEAR_ALL goes out before PROCESS_LOAD. The shared signal's parameters are cleared
        /// before Name, the display name without .xml, is added.
        /// </summary>
        private void BeginLoadSequence() {
            GameSignals.CLEAR_ALL.Dispatch();
            Signal signal = GameSignals.PROCESS_LOAD;
            signal.ClearParameters();
            signal.AddParameter("Name", SelectedFile);
            signal.Dispatch();
        }
    }
}
