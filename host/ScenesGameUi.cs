/*
 * Builds the game scene's screens at runtime: each UI object is created under a canvas and given
 * components by type name, with their fields set from name/value pairs. Screen makes a hidden
 * canvas that one signal shows and another hides; BuildPanel and SubPanel extend it with a grid
 * page and a toggle group, recorded in panelGroups by category. BuildHud stores the HUD canvas in
 * hud, and PanelSwitch and the staff lists attach to that field, so BuildHud has to run before
 * them. Handlers go under children of ui, while widgets go on the canvases.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The game scene's screens: the new-school screen, the HUD, the build panels, the hiring and
    /// inspection panels, the modals and the menus. Each screen is a canvas shown and hidden by the
    /// signals named in the game (SetActiveOnSignal); its handler sits under "Ui", which stays active.
    /// </summary>
    internal sealed partial class GameScene
    {
        /// <summary>
        /// Assigned only in BuildHud; PanelSwitch and the staff count read it, so it is null for
        /// any call made before BuildHud.
        /// </summary>
        private GameObject hud;

        /// <summary>
        /// A hidden screen shown by one signal and hidden by the other.
        /// </summary>
        private GameObject Screen(string name, string openSignal, string closeSignal)
        {
            // The canvas starts hidden, so a screen stays out of view until its open signal fires.
            GameObject canvas = Hide(Canvas(name));
            // For example, Screen("MessageModal", "ShowModalMessage", "CloseModalMessage") shows
            // the canvas on ShowModalMessage and hides it on CloseModalMessage.
            ToggleOn(openSignal, canvas, true);
            ToggleOn(closeSignal, canvas, false);
            return canvas;
        }

        /// <summary>
        /// Registers the screen with the panels manager under its PanelEntry id, so Escape opens no settings over it.
        /// </summary>
        private void Register(GameObject panel, string panelId)
        {
            // The registration is added to ui rather than to the panel, so each call adds another
            // PanelRegistration component to the same object, one per registered screen.
            Add(ui, "PanelRegistration", "panelId", panelId, "panelRoot", panel);
        }

        /// <summary>
        /// A school seal: its shapes, the school's name and motto, and its icons.
        /// </summary>
        private static Component Seal(GameObject parent, string name)
        {
            GameObject seal = UiChild(parent, name);
            // The name and motto get a TextMeshProUGUI directly instead of a Label, and are passed
            // to SealDisplay as schoolName and schoolMotto.
            TextMeshProUGUI schoolName = UiChild(seal, "SchoolName").AddComponent<TextMeshProUGUI>();
            TextMeshProUGUI motto = UiChild(seal, "Motto").AddComponent<TextMeshProUGUI>();
            // The icons are handed over as a four-item array in Icon1 to Icon4 order.
            return Add(seal, "SealDisplay", "shieldComplementary", Picture(seal, "ShieldComplementary"),
                "shieldBase", Picture(seal, "ShieldBase"), "interiorComplementary", Picture(seal, "InteriorComplementary"),
                "highlightBase", Picture(seal, "HighlightBase"), "highlightComplementary", Picture(seal, "HighlightComplementary"),
                "bannerOutline", Picture(seal, "BannerOutline"), "banner", Picture(seal, "Banner"),
                "schoolName", schoolName, "schoolMotto", motto,
                "icons", new object[] { Picture(seal, "Icon1"), Picture(seal, "Icon2"), Picture(seal, "Icon3"), Picture(seal, "Icon4") });
        }

        /// <summary>
        /// The new-school screen: the seal editor, the school's name and motto.
        /// </summary>
        private void BuildCustomLogo()
        {
            // The holder under ui carries the logic components, and the canvas carries only what
            // is drawn.
            GameObject holder = Child(ui, "CustomLogo");
            GameObject canvas = Screen("CustomLogoCanvas", "OpenCustomLogoPanel", "CloseCustomLogoPanel");
            Label(canvas, "Header", "Customize your school");
            Component seal = Seal(canvas, "Seal");
            // The editor and the handler below share the same SealDisplay, so an edit and a
            // randomize both show on one seal.
            Component editor = Add(holder, "CustomLogoDisplay", "sealDisplay", seal, "namesManager", schoolNames);
            InputField name = Field(canvas, "Name");
            // Edits to the name field are forwarded to the editor's SetName; the motto field is
            // wired the same way to SetMotto.
            OnEdit(name, editor, "SetName");
            InputField motto = Field(canvas, "Motto");
            OnEdit(motto, editor, "SetMotto");
            // The handler receives the same editor, seal and fields, so its three buttons act on
            // what the player has entered.
            Component handler = Add(holder, "CustomLogoHandler", "sealEditor", editor, "sealDisplay", seal, "nameField", name,
                "mottoField", motto);
            // Each of these buttons calls a method on the handler rather than sending a signal.
            Button(canvas, "Randomize", "Randomize", handler, "DoRandomize");
            Button(canvas, "Play", "Play", handler, "DoPlay");
            Button(canvas, "Back", "Back", handler, "DoBack");
        }

        /// <summary>
        /// The message box and the yes/no box.
        /// </summary>
        private void BuildModals()
        {
            GameObject message = Screen("MessageModal", "ShowModalMessage", "CloseModalMessage");
            // Only the header and body labels are handed to the handler; Ok just sends the close
            // signal.
            Add(Child(ui, "MessageModal"), "MessageModalHandler", "header", Label(message, "Header"), "body", Label(message, "Body"));
            SignalButton(message, "Ok", "Ok", "CloseModalMessage");

            GameObject confirmation = Screen("ConfirmationModal", "OpenConfirmationModal", "CloseConfirmationModal");
            Component handler = Add(Child(ui, "ConfirmationModal"), "ConfirmationModalHandler",
                "header", Label(confirmation, "Header"), "body", Label(confirmation, "Body"));
            // Yes goes through the handler's Confirm, while No sends CloseConfirmationModal
            // directly and never reaches the handler.
            Button(confirmation, "Yes", "Yes", handler, "Confirm");
            SignalButton(confirmation, "No", "No", "CloseConfirmationModal");
        }

        /// <summary>
        /// The HUD of a game: school, funds, date and counts, the school-year button, time controls, the
        /// panel toggles and the notifications. It shows while neither the title nor the new-school
        /// screen does.
        /// </summary>
        private void BuildHud()
        {
            // Built without Screen because four signals drive it: it shows when the title screen
            // or the new-school screen closes, and hides when either opens.
            hud = Hide(Canvas("Hud"));
            ToggleOn("CloseTitleScreen", hud, true);
            ToggleOn("OpenTitleScreen", hud, false);
            ToggleOn("OpenCustomLogoPanel", hud, false);
            ToggleOn("CloseCustomLogoPanel", hud, true);
            // The HUD's handlers all sit on this object under ui.
            GameObject handlers = Child(ui, "Hud");

            Add(handlers, "SealDisplayHandler", "seal", Seal(hud, "SchoolSeal"));
            GameObject funds = UiChild(hud, "Funds");
            Label(funds, "Caption", "Funds:");
            // The funds display also gets the shared pool and a Changes rect as the parent for its
            // change entries.
            Add(handlers, "FundsHudDisplay", "fundsLabel", Label(funds, "Value"), "entriesRect", UiChild(funds, "Changes").transform, "pool", pool);
            GameObject cashflow = UiChild(hud, "Cashflow");
            Label(cashflow, "Caption", "Cash flow per day:");
            // The cash-flow value is wrapped in a ColoredLabel before it reaches the display.
            Add(handlers, "CashflowHudDisplay", "cashflowLabel", Add(cashflow, "ColoredLabel", "label", Label(cashflow, "Value")));
            GameObject students = UiChild(hud, "Students");
            Label(students, "Caption", "Students:");
            Add(handlers, "StudentCountDisplay", "countLabel", Label(students, "Value"));
            GameObject teachers = UiChild(hud, "Teachers");
            Label(teachers, "Caption", "Teachers:");
            Add(handlers, "TeacherCountDisplay", "countLabel", Label(teachers, "Value"));

            GameObject startYear = SignalButton(hud, "StartSchoolYear", "Start school year", "StartSchoolYear");
            // The handler receives the Button component itself rather than its GameObject.
            Add(handlers, "SchoolMainHudHandler", "startSchoolYearButton", startYear.GetComponent<Button>());
            SignalButton(hud, "Pause", "Pause", "Pause");
            SignalButton(hud, "Play", "Play", "Play");
            // The button captions differ from the signals they send: Fast sends PlayForward and
            // Faster sends PlayFasterForward.
            SignalButton(hud, "Fast", "Fast", "PlayForward");
            SignalButton(hud, "Faster", "Faster", "PlayFasterForward");

            // One group is shared by the five panel toggles, and BuildPanelHandler holds it as
            // well.
            ToggleGroup panels = SwitchOffGroup(hud);
            Add(handlers, "BuildPanelHandler", "toggleGroup", panels);
            PanelSwitch(panels, "BuildToggle", "Build", "OpenBuildPanel", "CloseBuildPanel", "UnselectBuildPanel");
            // Build and Layout send the same unselect signal, UnselectBuildPanel.
            PanelSwitch(panels, "LayoutToggle", "Layout", "OpenLayoutPanel", "CloseLayoutPanel", "UnselectBuildPanel");
            PanelSwitch(panels, "ObjectsToggle", "Objects", "OpenObjectsPanel", "CloseObjectsPanel", "UnselectObjectsPanel");
            PanelSwitch(panels, "ZonesToggle", "Zones", "OpenZonesPanel", "CloseZonesPanel", "UnselectZonesPanel");
            PanelSwitch(panels, "StaffToggle", "Staff", "OpenHireStaffPanel", "CloseHireStaffPanel", "UnselectHireStaffPanel");
            // The Grants button sends OpenTodoPanel.
            SignalButton(hud, "Grants", "Grants", "OpenTodoPanel");
            SignalButton(hud, "CashflowPanel", "Cash flow", "OpenCashflowPanel");
            SignalButton(hud, "Settings", "Settings", "OpenSettingsPanel");
            SignalButton(hud, "Help", "Help", "OpenHelpPanel");

            // Notifications are parented under the HUD's Notifications object and use the shared
            // pool.
            Add(handlers, "NotificationManager", "pool", pool, "entriesParent", UiChild(hud, "Notifications").transform);
        }

        /// <summary>
        /// A toggle of the HUD that opens a panel when switched on, and closes it and unselects its buttons
        /// (ending their input mode) when switched off.
        /// </summary>
        private void PanelSwitch(ToggleGroup group, string name, string label, string openSignal, string closeSignal, string unselectSignal)
        {
            // The toggle is placed on hud, so this only works after BuildHud has assigned it.
            GameObject toggle = Switch(hud, name, label, group);
            // Switching on sends the open signal; switching off sends the unselect signal and then
            // the close signal, in that array order.
            OnToggle(toggle, Add(toggle, "MultipleToggleSignalDispatcher", "signalsOnTrue", new object[] { openSignal },
                "signalsOnFalse", new object[] { unselectSignal, closeSignal }), "set_ToggleValue");
        }

        /// <summary>
        /// The build panels, each a page of buttons from BuildSelectorMapping.xml; the classroom and toilet
        /// zone buttons in sub-panels of the zones panel.
        /// </summary>
        private void BuildBuildPanels()
        {
            // The category passed to BuildPanel and the registered panel id can differ: Layout
            // uses category "Layout" but id "Blueprint".
            Register(BuildPanel("BuildPanel", "Build", "OpenBuildPanel", "CloseBuildPanel", "UnselectBuildPanel"), "Build");
            Register(BuildPanel("LayoutPanel", "Layout", "OpenLayoutPanel", "CloseLayoutPanel", "UnselectBuildPanel"), "Blueprint");
            Register(BuildPanel("ObjectsPanel", "Objects", "OpenObjectsPanel", "CloseObjectsPanel", "UnselectObjectsPanel"), "Objects");
            Register(BuildPanel("ZonesPanel", "Zones", "OpenZonesPanel", "CloseZonesPanel", "UnselectZonesPanel"), "Zones");
            Register(BuildPanel("StaffPanel", "HireStaff", "OpenHireStaffPanel", "CloseHireStaffPanel", "UnselectHireStaffPanel"), "Staff");
            // Sub-panels are not registered with the panels manager.
            SubPanel("ClassroomSubPanel", "ClassroomZones", "OpenClassroomSubPanel", "CloseClassroomSubPanel");
            SubPanel("ToiletSubPanel", "ToiletZones", "OpenToiletSubPanel", "CloseToiletSubPanel");
            // Built with BuildPanel, not SubPanel, because SubPanel fixes the zones unselect and
            // parent-close signals, while this one ties to the hire-staff panel.
            Add(BuildPanel("JanitorRoutingSubpanel", "JanitorRouting", "OpenJanitorRoutingSubpanel", "CloseJanitorRoutingSubpanel",
                "UnselectHireStaffPanel"), "BuildSubPanelHandler", "openSignalName", "OpenJanitorRoutingSubpanel",
                "closeSignalName", "CloseJanitorRoutingSubpanel", "parentCloseSignalName", "CloseHireStaffPanel");

            // The pointer info canvas is created hidden and gets no show or hide signals here; its
            // display is kept in pointerInfo.
            GameObject pointer = Hide(Canvas("PointerInfo"));
            pointerInfo = Add(pointer, "PointerInfoDisplay", "costLabel", Label(pointer, "Cost"), "dimensionLabel", Label(pointer, "Dimension"));

            // The item description canvas is also hidden, and its handler receives it as rootView.
            GameObject description = Hide(Canvas("ItemDescription"));
            GameObject subInfo = UiChild(description, "SubInfo");
            Add(Child(ui, "ItemDescription"), "ItemDescriptionHandler", "rootView", description, "itemName", Label(description, "Name"),
                "itemPrice", Label(description, "Price"), "subInfoRow", subInfo, "subInfoLabel", Label(subInfo, "Label"),
                "subInfoPrice", Label(subInfo, "Price"), "itemDescription", Label(description, "Description"));
        }

        private Component pointerInfo;

        /// <summary>
        /// Maps each category to the toggle group of its page; BuildPanel fills it, one entry per
        /// category.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<string, ToggleGroup> panelGroups =
            new System.Collections.Generic.Dictionary<string, ToggleGroup>();

        /// <summary>
        /// Makes a signal-driven screen with a page of selector buttons, and puts a
        /// BuildSelectorGroup handler under a ui child with the panel's name.
        /// </summary>
        private GameObject BuildPanel(string name, string category, string openSignal, string closeSignal, string unselectSignal)
        {
            GameObject panel = Screen(name, openSignal, closeSignal);
            GameObject page = UiChild(panel, "Page");
            ToggleGroup group = SwitchOffGroup(page);
            // Because the dictionary is indexed by assignment, a repeated category replaces the
            // earlier group instead of throwing.
            panelGroups[category] = group;
            // The grid's m_ConstraintCount is set to 20, and the handler gets both the normal and
            // the negative selector prefabs.
            Add(Child(ui, name), "BuildSelectorGroup", "buildSelectorPrefab", buildSelector, "negativeBuildSelectorPrefab", negativeBuildSelector,
                "rootView", page.transform, "gridLayoutGroup", Add<GridLayoutGroup>(page, "m_ConstraintCount", 20), "toggleGroup", group,
                "category", category, "unselectSignalName", unselectSignal);
            return panel;
        }

        /// <summary>
        /// A zones sub-panel: a BuildPanel that unselects with the zones panel.
        /// </summary>
        private void SubPanel(string name, string category, string openSignal, string closeSignal)
        {
            GameObject panel = BuildPanel(name, category, openSignal, closeSignal, "UnselectZonesPanel");
            // Here the sub-panel handler sits on the panel itself, and its parent close signal is
            // CloseZonesPanel.
            Add(panel, "BuildSubPanelHandler", "openSignalName", openSignal, "closeSignalName", closeSignal,
                "parentCloseSignalName", "CloseZonesPanel");
        }
    }
}
