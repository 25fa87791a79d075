using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The game scene: the engine-side systems, the data loaders, the world and its managers, and the
    /// UI (title, new school, HUD, panels). Built in the order the components must wake.
    /// </summary>
    internal sealed partial class GameScene : SceneBuilder
    {
        private const string STREAMING_ROOT = "BaseGame";

        private GameObject systems;
        private Component pool;
        private GameObject ui;
        private Component modsManager;

        public void Build()
        {
            BuildSystems();
            BuildData();
            BuildWorld();
            BuildPrefabs();
            BuildManagers();
            // The objects whose components listen to the UI signals (SetActiveOnSignal) and hold the
            // screens' handlers; they stay active while the screens come and go.
            ui = Root("Ui");
            BuildFade();
            BuildTitle();
            BuildMods();
            BuildCustomLogo();
            BuildModals();
            BuildHud();
            BuildBuildPanels();
            BuildPanels();
            BuildInput();
            Wake();
        }

        /// <summary>
        /// What the rest asks for in Awake: timelines, the event system, the panels manager, the pool.
        /// </summary>
        private void BuildSystems()
        {
            systems = Root("Systems");
            Add(systems, "TimeReferenceManager");
            Add(systems, "ApplicationSettings");
            Add(systems, "LeanTweenCustomization");
            EventSystem eventSystem = Child(systems, "EventSystem").AddComponent<EventSystem>();
            Add(systems, "EventsSystemHandler", "eventSystem", eventSystem);
            Add(systems, "PanelsManager");
            pool = Add(Root("Pool"), "PrefabManager");
        }

        /// <summary>
        /// Shows (active) or hides the object whenever the named signal is dispatched.
        /// </summary>
        private void ToggleOn(string signal, GameObject target, bool active)
        {
            Add(ui, "SetActiveOnSignal", "signalToListen", signal,
                "entries", new[] { New("SetActiveOnSignal+Entry", "gameObject", target, "activeFlag", active) });
        }

        /// <summary>
        /// A button that dispatches the named signal, as the UI's signal buttons do.
        /// </summary>
        private static GameObject SignalButton(GameObject parent, string name, string label, string signal)
        {
            GameObject button = Button(parent, name, label);
            Add(button, "DispatchSignalOnPointerClick", "signalName", signal, "uiElement", button.GetComponent<Button>());
            return button;
        }

        /// <summary>
        /// The cover that fades the screen out and in around a scene transition.
        /// </summary>
        private void BuildFade()
        {
            GameObject canvas = Canvas("FadeCanvas");
            Add(canvas, "FadeTransitionHandler", "fadeCover", Picture(canvas, "FadeCover"), "inputLayerName", "Fade");
        }

        /// <summary>
        /// The title screen, opened by OPEN_TITLE_SCREEN and closed by CLOSE_TITLE_SCREEN.
        /// </summary>
        private void BuildTitle()
        {
            Component handler = Add(Child(ui, "TitleScreen"), "TitleScreenHandler");
            GameObject canvas = Hide(Canvas("TitleScreenCanvas"));
            Label(canvas, "Title", "School Sim");
            Button(canvas, "NewGame", "New game", handler, "StartGame");
            Button(canvas, "Sandbox", "Sandbox mode", handler, "StartSandboxMode");
            SignalButton(canvas, "Load", "Load game", "OpenLoadPanelHidebackButton");
            SignalButton(canvas, "Mods", "Mods", "OpenModsPanel");
            Button(canvas, "Quit", "Quit", handler, "DoQuit");
            ToggleOn("OpenTitleScreen", canvas, true);
            ToggleOn("CloseTitleScreen", canvas, false);
        }

        /// <summary>
        /// The subscribed mods and their installation when the title screen first opens.
        /// </summary>
        private void BuildMods()
        {
            GameObject mods = Child(ui, "Mods");
            modsManager = Add(mods, "SubscribedModsManager");
            GameObject canvas = Canvas("ModInstallationCanvas");
            Label(canvas, "Header", "Mod installation");
            Component log = Add(canvas, "LogManager", "label", Label(canvas, "Log"));
            GameObject continueButton = Button(canvas, "Continue", "Continue");
            Component installer = Add(mods, "ModsInstaller", "modsManager", modsManager, "uiRoot", canvas, "logManager", log,
                "continueButton", continueButton.GetComponent<Button>());
            OnClick(continueButton, installer, "DoContinue");
        }
    }
}
