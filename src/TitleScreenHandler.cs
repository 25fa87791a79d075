/*
 * Handles the title screen's buttons and the signals that close it. Both start buttons request a
 * scene transition and pass a callback. When run, the callback sets sandbox mode on the shared
 * school data, closes the title screen and opens the custom logo panel. The screen also closes
 * when deserialization finishes.
 */
using UnityEngine;
using Common.Signal;
using Common.Query;
using System;

namespace Game {
    public class TitleScreenHandler : SignalHandlerAcademiaComponent {

        protected override void Awake() {
            base.Awake();
            AddSignalListener(GameSignals.OPEN_TITLE_SCREEN, OnOpen);
            AddSignalListener(GameSignals.DESERIALIZATION_DONE, Close);
        }

        void Close(ISignalParameters parameters) {
            GameSignals.CLOSE_TITLE_SCREEN.Dispatch();
        }

        void OnOpen(ISignalParameters parameters) {

        }

        public void StartGame() {
            Signal signal = GameSignals.REQUEST_SCENE_TRANSITION;
            // Drops parameters left on this signal by an earlier dispatch before adding the
            // callback.
            signal.ClearParameters();
            // Stored under TransitionAction for the signal's receiver; the cast gives the method
            // group a concrete delegate type.
            signal.AddParameter("TransitionAction", (Action)StartGameTransitionAction);
            signal.Dispatch();
        }

        void StartGameTransitionAction() {
            SchoolData data = QuerySystem.Query<SchoolData>("GetSchoolData");
            Assertion.AssertNotNull(data);
            data.SandboxMode = false;
            OpenCustomLogo();
        }

        void OpenCustomLogo() {
            GameSignals.CLOSE_TITLE_SCREEN.Dispatch();
            GameSignals.OPEN_CUSTOM_LOGO_PANEL.Dispatch();
        }

        public void StartSandboxMode() {
            Signal signal = GameSignals.REQUEST_SCENE_TRANSITION;
            signal.ClearParameters();
            signal.AddParameter("TransitionAction", (Action)SandboxModeTransitionAction);
            signal.Dispatch();
        }

        void SandboxModeTransitionAction() {
            SchoolData data = QuerySystem.Query<SchoolData>("GetSchoolData");
            Assertion.AssertNotNull(data);
            data.SandboxMode = true;
            OpenCustomLogo();
        }

        public void DoQuit() {
            Application.Quit();
        }
    }
}
