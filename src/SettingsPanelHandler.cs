/*
 * Runs the settings panel. Opening pauses the game if it was running, and closing resumes it only
 * in that case. The Do methods close the panel before handing off to save, load, the title screen
 * or quitting, or they cycle the language list.
 */
using System;

using Common;
using Common.Query;
using Common.Signal;

using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    internal class SettingsPanelHandler : SignalHandlerAcademiaComponent
    {
        private static readonly StringGameVariable BUILD_NUMBER = new StringGameVariable("BuildNumber");

        [SerializeField] private LanguageData[] languages = null;
        [SerializeField] private Button mainMenuButton = null;

        /// <summary>
        /// languageLabel is written only by UpdateLanguage, so the label stays untouched until a
        /// cycle method runs.
        /// </summary>
        private int languageIndex;

        [SerializeField] private Text languageLabel = null;
        [SerializeField] private Text buildNumberLabel = null;

        private bool pausedWhenOpened;
        private GameObject titleScreenObject;

        protected override void Awake()
        {
            base.Awake();
        
            Assertion.AssertNotNull(mainMenuButton);
        
            AddSignalListener(GameSignals.OPEN_SETTINGS_PANEL, OnOpen);
            AddSignalListener(GameSignals.CLOSE_SETTINGS_PANEL, OnClose);
        }

        private void OnOpen(ISignalParameters parameters)
        {
            // Remembers whether the game was already paused, so OnClose does not resume a game
            // that was paused before opening.
            pausedWhenOpened = QuerySystem.Query<bool>("IsPaused");
            if (!pausedWhenOpened)
            {
                GameSignals.PAUSE.Dispatch();
            }

            if (titleScreenObject == null)
            {
                // Looked up by name once and cached; if the object is not found, Find runs again
                // on each open.
                titleScreenObject = GameObject.Find("TitleScreenCanvas");
            }

            buildNumberLabel.text = "Build " + BUILD_NUMBER.Value;
            // The main menu button stays enabled unless the title screen canvas exists and is
            // active in the hierarchy.
            mainMenuButton.interactable = titleScreenObject == null || !titleScreenObject.activeInHierarchy;
        }

        private void OnClose(ISignalParameters parameters)
        {
            if (!pausedWhenOpened)
            {
                GameSignals.PLAY.Dispatch();
            }
        }

        public void DoOpenBugForm()
        {
            // Opens the bug report page in the default browser.
            Application.OpenURL("http://bugs.schoolsim.example/");
        }
    
        public void DoSave()
        {
            // Closing first lets OnClose resume play if this panel paused it, before the save
            // panel opens.
            GameSignals.CLOSE_SETTINGS_PANEL.Dispatch();
            GameSignals.OPEN_SAVE_PANEL.Dispatch();
        }

        public void DoLoad()
        {
            GameSignals.CLOSE_SETTINGS_PANEL.Dispatch();
            GameSignals.OPEN_LOAD_PANEL.Dispatch();
        }

        public void DoMainMenu()
        {
            // The UI is cleared here, and the switch to the title screen runs later as the scene
            // transition's action.
            GameSignals.CLOSE_SETTINGS_PANEL.Dispatch();
            GameSignals.CLEAR_BLOCKING_UI.Dispatch();
            GameSignals.CLOSE_ALL_PANELS.Dispatch();

            var signal = GameSignals.REQUEST_SCENE_TRANSITION;
            signal.ClearParameters();
            signal.AddParameter("TransitionAction", new Action(TransitionToTitleScreen));
            signal.Dispatch();
        }

        private void TransitionToTitleScreen()
        {
            GameSignals.CLEAR_ALL.Dispatch();
            GameSignals.PAUSE.Dispatch();
            GameSignals.OPEN_TITLE_SCREEN.Dispatch();
        }

        public void DoQuit()
        {
            Application.Quit();
        }

        public void DoPreviousLanguage()
        {
            // Wraps around: with three languages, index 0 steps back to 2 and index 2 steps
            // forward to 0.
            languageIndex--;
            if (languageIndex < 0)
            {
                languageIndex = languages.Length - 1;
            }

            UpdateLanguage();
        }

        public void DoNextLanguage()
        {
            languageIndex++;
            if (languageIndex >= languages.Length)
            {
                languageIndex = 0;
            }

            UpdateLanguage();
        }

        private void UpdateLanguage()
        {
            languageLabel.text = languages[languageIndex].Name;

            var signal = GameSignals.CHANGE_LANGUAGE;
            signal.ClearParameters();
            // Listeners receive the array index, not the language code.
            signal.AddParameter("Index", languageIndex);
            signal.Dispatch();
        }
    }
}
