using Common.Signal;
using TMPro;
using LapinerTools.Steam.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The game scene's panels: hiring, tile and classroom details, teachers, menus and files, grants,
    /// money, evaluation and the year's end, transferees, staff and students, help and mods.
    /// </summary>
    internal sealed partial class GameScene
    {
        /// <summary>
        /// Each builder creates its own screens and handlers. BuildSound is not called here;
        /// BuildMenus calls it after the audio sliders are wired.
        /// </summary>
        private void BuildPanels()
        {
            BuildHireTeacher();
            BuildTileContext();
            BuildClassroomPanels();
            BuildMenus();
            BuildGrants();
            BuildMoney();
            BuildYearEnd();
            BuildPeople();
            BuildStaffLists();
            BuildStudentProfile();
            BuildHelpAndMods();
        }

        /// <summary>
        /// A value bar (slider) with its fill.
        /// </summary>
        private static Component Bar(GameObject parent, string name)
        {
            // The fill image is a child of the bar, and both go into ColoredValueBar.
            GameObject bar = UiChild(parent, name);
            Slider slider = bar.AddComponent<Slider>();
            // Slider's default range is 0 to 1, and Slider clamps its value to the range. Raising
            // the maximum lets values up to 100 show as a partly filled bar instead of a full one.
            slider.maxValue = 100f;
            return Add(bar, "ColoredValueBar", "slider", slider, "fillImage", Picture(bar, "Fill"));
        }

        /// <summary>
        /// A teacher's portrait with name and degree medals.
        /// </summary>
        private static Component Thumbnail(GameObject parent, string name, ToggleGroup group)
        {
            // A null group gives a plain display that cannot be selected, as in the details view.
            // A group makes the thumbnail a toggle in that group.
            GameObject thumbnail = group == null ? UiChild(parent, name) : Switch(parent, name, "", group);
            Component display = Add(thumbnail, "TeacherThumbnailDisplay", "degreeMedals", Medals(thumbnail),
                "nameLabel", Label(thumbnail, "Name"), "faceImage", UiChild(thumbnail, "Face").AddComponent<RawImage>(),
                "headImage", UiChild(thumbnail, "Head").AddComponent<RawImage>(), "bodyImage", UiChild(thumbnail, "Body").AddComponent<RawImage>());
            // Only a toggle has a value-changed event, so ToggleValue is wired only when a group
            // was given.
            if (group != null)
            {
                OnToggle(thumbnail, display, "ToggleValue");
            }
            return display;
        }

        /// <summary>
        /// The three medal slots in fixed order, Medal1 to Medal3, passed as degreeMedals to both
        /// thumbnail and medal displays.
        /// </summary>
        private static object[] Medals(GameObject parent)
        {
            return new object[] { UiChild(parent, "Medal1"), UiChild(parent, "Medal2"), UiChild(parent, "Medal3") };
        }

        /// <summary>
        /// The hiring of teachers: sixteen candidates, the chosen one's details, hire and find more.
        /// </summary>
        private void BuildHireTeacher()
        {
            GameObject canvas = Screen("HireTeacherPanel", "OpenHireTeacherPanel", "CloseHireTeacherPanel");
            ToggleOn("CloseHireStaffPanel", canvas, false);
            GameObject candidates = UiChild(canvas, "Candidates");
            ToggleGroup group = Add<ToggleGroup>(candidates);
            // Sixteen selectable candidates share one toggle group, so choosing one clears the
            // others. They are named Candidate1 to Candidate16.
            object[] thumbnails = new object[16];
            for (int i = 0; i < thumbnails.Length; i++)
            {
                thumbnails[i] = Thumbnail(candidates, "Candidate" + (i + 1), group);
            }
            GameObject info = UiChild(canvas, "Details");
            // Six subject rows, Subject1 to Subject6. Each has a 0–100 bar and a value label.
            object[] subjects = new object[6];
            for (int i = 0; i < subjects.Length; i++)
            {
                GameObject row = UiChild(info, "Subject" + (i + 1));
                subjects[i] = Add(row, "TeacherSubjectInfoDisplay", "subjectLabel", Label(row, "Subject"), "valueBar", Bar(row, "Bar"),
                    "valueLabel", Label(row, "Value"));
            }
            // The details thumbnail gets a null group, so it stays out of the candidates' toggle
            // group.
            Component details = Add(info, "TeacherInfoDisplay", "thumbnailDisplay", Thumbnail(info, "Teacher", null),
                "degreeLabel", Label(info, "Degree"), "signingBonusLabel", Label(info, "SigningBonus"), "salaryLabel", Label(info, "Salary"),
                "subjectInfo", subjects);
            // Hire and FindMore are made without a target because the handler does not exist yet.
            // They are wired by OnClick once it does.
            GameObject hire = Button(canvas, "Hire", "Hire");
            // The Find more text is left empty here. The handler is given the button's label and
            // writes it.
            GameObject findMore = Button(canvas, "FindMore", "");
            GameObject holder = Child(ui, "HireTeacher");
            // The array always has sixteen entries, so thumbnails[0] is the first candidate's
            // toggle.
            Component handler = Add(holder, "HireTeacherPanelHandler", "signalIntegrity", Add<SignalIntegrityHandler>(holder),
                "infoDisplay", details, "teacherSelectors", thumbnails,
                "firstTeacherSelector", ((Component)thumbnails[0])?.GetComponent<Toggle>(),
                "findMoreButtonLabel", UiChild(findMore, "Text").AddComponent<TextMeshProUGUI>());
            // Member names are passed as strings, so the compiler does not catch a renamed handler
            // method or property. Every such name here has to follow renames by hand.
            OnClick(hire, handler, "DoHire");
            OnClick(findMore, handler, "FindMore");
            SignalButton(canvas, "Close", "Close", "CloseHireTeacherPanel");
        }

        /// <summary>
        /// What a click on a tile opens: the item's actions.
        /// </summary>
        private void BuildTileContext()
        {
            GameObject canvas = Hide(Canvas("TileContext"));
            GameObject holder = UiChild(ui, "TileContext");
            Component handler = Add(holder, "TileContextPanel", "pointerInput", Add(holder, "CameraPointerInput", "referenceCamera", worldCamera),
                "rootRect", canvas.transform, "itemLabel", Label(canvas, "Item"), "panelHandler", Add(holder, "GuiPanelHandler", "panelRoot", canvas));
            // These three arrays run in parallel: index i pairs an action method, a button text
            // and a handler field. The loop counts by actions.Length, so an entry added to actions
            // but not to the other two throws IndexOutOfRangeException.
            string[] actions = { "Dismantle", "Move", "CancelTask", "OpenClassroomDetails", "OpenToiletDetails", "RemoveZone" };
            string[] labels = { "Dismantle", "Move", "Cancel", "Edit classroom", "Edit toilet", "Remove zone" };
            string[] fields = { "dismantleButton", "moveButton", "cancelButton", "editClassroomButton", "editToiletButton", "removeZoneButton" };
            for (int i = 0; i < actions.Length; i++)
            {
                // The holder's name is the label with spaces removed, plus "Holder". For example,
                // "Edit classroom" gives "EditclassroomHolder" and "Remove zone" gives
                // "RemovezoneHolder".
                Set(handler, fields[i], Button(UiChild(canvas, labels[i].Replace(" ", "") + "Holder"), actions[i], labels[i], handler, actions[i])
                    .GetComponent<Button>());
            }
            SignalButton(canvas, "Close", "Close", "CloseTileContext");
        }

        /// <summary>
        /// The classroom's details (name, year, detention, teacher), the choice of its teacher, the toilet's
        /// gender, and the requirements of an unfinished zone.
        /// </summary>
        private void BuildClassroomPanels()
        {
            GameObject classroom = Screen("ClassroomDetails", "OpenClassroomDetails", "CloseClassroomDetails");
            InputField name = Field(classroom, "Name");
            GameObject detention = Switch(classroom, "Detention", "Detention room");
            // The name field and detention toggle are built first because the panel takes them as
            // fields. Their edit and toggle events are wired to the panel's property setters after
            // it exists.
            Component details = Add(Child(ui, "ClassroomDetails"), "ClassroomDetailsPanel", "nameField", name,
                "yearLevel", Label(classroom, "YearLevel"), "detentionToggle", detention.GetComponent<Toggle>(),
                "currentTeacherDisplay", CurrentTeacher(classroom, "Teacher"));
            // set_ClassroomName is the setter of a ClassroomName property, so each edit writes the
            // text straight into it.
            OnEdit(name, details, "set_ClassroomName");
            OnToggle(detention, details, "set_IsDetentionRoom");
            Button(classroom, "PreviousYear", "<", details, "PreviousYearLevel");
            Button(classroom, "NextYear", ">", details, "NextYearLevel");
            Button(classroom, "ChooseTeacher", "Choose teacher", details, "OpenTeacherSelection");
            SignalButton(classroom, "Close", "Close", "CloseClassroomDetails");

            // The selector shows two teacher displays side by side: the classroom's current
            // teacher and the one picked in the grid.
            GameObject selector = Screen("TeacherSelector", "OpenTeacherSelector", "CloseTeacherSelector");
            GameObject grid = UiChild(selector, "Teachers");
            Component panel = Add(Child(ui, "TeacherSelector"), "TeacherSelectorPanel", "gridRect", grid.transform, "pool", pool,
                "toggleGroup", SwitchOffGroup(grid), "currentTeacherDisplay", CurrentTeacher(selector, "Current"),
                "newTeacherDisplay", CurrentTeacher(selector, "New"));
            Button(selector, "Select", "Select", panel, "Select");
            SignalButton(selector, "Close", "Close", "CloseTeacherSelector");

            GameObject toilet = Screen("ToiletDetails", "OpenToiletDetails", "CloseToiletDetails");
            Component toiletPanel = Add(Child(ui, "ToiletDetails"), "ToiletDetailsPanel", "genderLabel", Label(toilet, "Gender"));
            Button(toilet, "PreviousGender", "<", toiletPanel, "SelectPreviousGender");
            Button(toilet, "NextGender", ">", toiletPanel, "SelectNextGender");
            SignalButton(toilet, "Close", "Close", "CloseToiletDetails");

            GameObject requirements = Screen("ZoneRequirements", "OpenZoneRequirementsContext", "CloseZoneRequirementsContext");
            // The camera is given by name here, not by the worldCamera reference used by the tile
            // context. The name "WorldCamera" has to match the camera object's name.
            Add(Child(ui, "ZoneRequirements"), "ZoneRequirementsContextHandler", "layoutRect", UiChild(requirements, "List").transform,
                "referenceCameraName", "WorldCamera", "pool", pool);
        }

        /// <summary>
        /// The images sit under one Images root, so the display can switch between the portrait and
        /// the placeholder image as a whole.
        /// </summary>
        private static Component CurrentTeacher(GameObject parent, string name)
        {
            GameObject display = UiChild(parent, name);
            GameObject images = UiChild(display, "Images");
            GameObject medals = UiChild(display, "Medals");
            return Add(display, "CurrentTeacherDisplay", "nameLabel", Label(display, "Name"), "salaryLabel", Label(display, "Salary"),
                "faceImage", UiChild(images, "Face").AddComponent<RawImage>(), "headImage", UiChild(images, "Head").AddComponent<RawImage>(),
                "bodyImage", UiChild(images, "Body").AddComponent<RawImage>(), "imageRoot", images,
                "placeholderImage", Picture(display, "Placeholder"),
                "medalsDisplay", Add(medals, "TeacherMedalsDisplay", "degreeMedals", Medals(medals)));
        }

        /// <summary>
        /// The settings, save and load panels.
        /// </summary>
        private void BuildMenus()
        {
            GameObject settings = Screen("SettingsPanel", "OpenSettingsPanel", "CloseSettingsPanel");
            Register(settings, "Settings");
            // The languages with texts under StreamingAssets/Localization, the same list for the panel and the switcher.
            object[] languages = { New("LanguageData", "code", "English", "name", "English"), New("LanguageData", "code", "French", "name", "Français") };
            // The main-menu button is made before the handler because the handler takes its
            // Button. The click is wired afterwards.
            GameObject mainMenu = Button(settings, "MainMenu", "Main menu");
            Component handler = Add(Child(ui, "Settings"), "SettingsPanelHandler", "mainMenuButton", mainMenu.GetComponent<Button>(),
                "languageLabel", Label(settings, "Language", "English"), "buildNumberLabel", Label(settings, "Build"),
                "languages", languages);
            OnClick(mainMenu, handler, "DoMainMenu");
            Button(settings, "Save", "Save", handler, "DoSave");
            Button(settings, "Load", "Load", handler, "DoLoad");
            Button(settings, "Quit", "Quit", handler, "DoQuit");
            SignalButton(settings, "Close", "Close", "CloseSettingsPanel");
            GameObject audio = UiChild(settings, "Audio");
            // The order matters: indexes 0 to 3 are handed to the music, sounds, master and school
            // bell fields below.
            Slider[] volumes = { Volume(audio, "Music", "SetBgmVolume"), Volume(audio, "Sounds", "SetSoundsVolume"),
                Volume(audio, "Master", "SetMasterVolume"), Volume(audio, "SchoolBell", "SetSchoolBellVolume") };
            Component audioSettings = Add(Child(ui, "AudioSettings"), "AudioSettingsHandler", "musicVolumeSlider", volumes[0],
                "soundsVolumeSlider", volumes[1], "masterVolumeSlider", volumes[2], "schoolBellSlider", volumes[3]);
            foreach (Slider volume in volumes)
            {
                // The setter name comes from each slider's object name. "Music" gives
                // set_MusicVolume and "SchoolBell" gives set_SchoolBellVolume. Renaming a slider
                // object therefore retargets its setter.
                InspectorCall.Wire(volume.gameObject, audioSettings, "set_" + volume.name + "Volume");
            }
            BuildSound();
            Button(settings, "PreviousLanguage", "<", handler, "DoPreviousLanguage");
            Button(settings, "NextLanguage", ">", handler, "DoNextLanguage");
            // This is the same languages array instance the settings handler holds, so both index
            // one list.
            Add(Child(ui, "Language"), "LanguageSwitcher", "languages", languages);
            Set(Child(ui, "Texts").AddComponent<LocalizedTexts>(), "prefabs", shelf);
            Add(Child(ui, "WorkshopUploader"), "WorkshopItemUploader");

            GameObject save = Screen("SavePanel", "OpenSavePanel", "CloseSavePanel");
            Register(save, "Save");
            Component saver = Files(save, "SavePanelHandler");
            Button(save, "Save", "Save", saver, "DoSave");
            Button(save, "Back", "Back", saver, "DoBack");

            GameObject load = Screen("LoadPanel", "OpenLoadPanel", "CloseLoadPanel");
            Register(load, "Load");
            ToggleOn("OpenLoadPanelHidebackButton", load, true);
            // The back button is made before the loader because the loader takes it as backButton.
            // Its click is wired after.
            GameObject back = Button(load, "Back", "Back");
            Component loader = Files(load, "LoadPanelHandler");
            // The fade cover sits on a canvas of its own and starts inactive so it hides nothing.
            // The loader is handed it as fadeCover.
            Image cover = Picture(Canvas("LoadFade"), "Cover");
            cover.gameObject.SetActive(false);
            Set(loader, "fadeCover", cover, "loadingInputLayerName", "Loading",
                "backButton", back.GetComponent<Button>());
            Button(load, "Load", "Load", loader, "DoLoad");
            OnClick(back, loader, "DoBack");
        }

        /// <summary>
        /// The music (one theme, from the title screen on) and the sound effects of clicks, hovers and the
        /// school bell, played by the pool's SoundEffectPlayers; the clips are blank (no sound files here).
        /// </summary>
        private void BuildSound()
        {
            GameObject bgm = Child(ui, "Bgm");
            GameObject music = Child(bgm, "Music");
            // One music entry. The OpenTitleScreen signal plays the clip with id Theme, so the
            // entry id and the mapping's soundClipId must match.
            Add(bgm, "BgmHandler", "bgmHandlers", new object[] { Add(music, "MusicHandler", "entries", new object[] { Clip("Theme", 60f) },
                "mappingEntries", new object[] { New("SignalMappedSoundEntry", "signalName", "OpenTitleScreen", "soundClipId", "Theme") },
                "musicSource", music.AddComponent<AudioSource>()) });
            GameObject sounds = Child(ui, "Sounds");
            // Each mapping sends a signal to the clip whose id equals its soundClipId: UiClicked
            // to Click, UiHovered to Hover, PlaySchoolBell to SchoolBell. A mismatched id leaves
            // that signal without a clip.
            Add(sounds, "SoundEffectHandler", "soundPool", Add(sounds, "SoundClipPool", "dataList",
                new object[] { Clip("Click", 0.1f), Clip("Hover", 0.1f), Clip("SchoolBell", 2f) }),
                "mappingEntries", new object[] { New("SignalMappedSoundEntry", "signalName", "UiClicked", "soundClipId", "Click"),
                    New("SignalMappedSoundEntry", "signalName", "UiHovered", "soundClipId", "Hover"),
                    New("SignalMappedSoundEntry", "signalName", "PlaySchoolBell", "soundClipId", "SchoolBell") },
                "objectPool", pool);
        }

        private static object Clip(string id, float seconds)
        {
            // The clip is mono at 44,100 Hz and not streamed, so it holds seconds × 44,100
            // samples. 0.1 s gives 4,410, 2 s gives 88,200, and 60 s gives 2,646,000. The cast
            // truncates, and seconds must give at least one sample for AudioClip.Create to accept
            // the length.
            return New("SoundClipEntry", "id", id, "clip", AudioClip.Create(id, (int)(seconds * 44100), 1, 44100, false));
        }

        /// <summary>
        /// A volume slider (0 to 1) that sends its value by the named signal when moved.
        /// </summary>
        private static Slider Volume(GameObject parent, string name, string signal)
        {
            GameObject volume = UiChild(parent, name);
            Slider slider = volume.AddComponent<Slider>();
            // The maximum is set before the value, so the value of 1 is not clamped against an
            // older, smaller range. The slider starts at full volume.
            slider.maxValue = 1f;
            slider.value = 1f;
            // Moving the slider writes its value into the dispatcher's Value property, and the
            // dispatcher sends the named signal.
            InspectorCall.Wire(volume, Add(volume, "SliderSignalDispatcher", "signalName", signal), "set_Value");
            return slider;
        }

        /// <summary>
        /// The list of save files under a text box holding the chosen name.
        /// </summary>
        private Component Files(GameObject panel, string type)
        {
            // One text box serves as both the file name and the list filter. Every edit calls
            // FilterFiles, so typing a name narrows the list.
            InputField name = Field(panel, "FileName");
            GameObject list = UiChild(panel, "Files");
            // The handler's holder reuses the panel's name, for example "SavePanel" or
            // "LoadPanel". Each panel needs a distinct name.
            Component handler = Add(Child(ui, panel.name), type, "pool", pool, "filterText", name, "itemRoot", list.transform,
                "scrollRect", list.AddComponent<ScrollRect>(), "toggleGroup", Add<ToggleGroup>(list),
                "scrollbar", UiChild(panel, "Scrollbar").AddComponent<Scrollbar>());
            OnEdit(name, handler, "FilterFiles");
            return handler;
        }

        /// <summary>
        /// The grants (GrantsData.json), their details and the to-do list of the applied one.
        /// </summary>
        private void BuildGrants()
        {
            GameObject canvas = Screen("GrantsPanel", "OpenTodoPanel", "CloseTodoPanel");
            Register(canvas, "Grants");
            GameObject holder = Root("GrantsHandler");
            // The three lists share one layout. Only Available passes availableList true.
            Add(holder, "GrantsHandler", "grantsData", Assets.Load("GrantsData", "Grants.xml"),
                "availableDisplay", GrantList(canvas, "Available", true), "lockedDisplay", GrantList(canvas, "Locked", false),
                "completedDisplay", GrantList(canvas, "Completed", false));
            GameObject details = UiChild(canvas, "Details");
            Add(Child(ui, "GrantDetails"), "GrantDetailsPanel", "pool", pool, "root", details, "grantNameLabel", Label(details, "Name"),
                "grantDescriptionLabel", Label(details, "Description"), "advanceLabel", Label(details, "Advance"),
                "completionLabel", Label(details, "Completion"), "cancellationLabel", Label(details, "Cancellation"),
                "listRoot", UiChild(details, "Requirements").transform);
            SignalButton(canvas, "Close", "Close", "CloseTodoPanel");
            // The to-do list of the applied grant is drawn on the HUD, not in this panel, so it
            // stays visible while the panel is closed.
            Add(Child(ui, "Todo"), "TodoHandler", "pool", pool, "contentRoot", UiChild(hud, "ToDo").transform);
        }

        private Component GrantList(GameObject canvas, string name, bool available)
        {
            GameObject list = UiChild(canvas, name);
            return Add(list, "GrantsListDisplay", "pool", pool, "toggleGroup", Add<ToggleGroup>(list),
                "listRoot", UiChild(list, "Entries").transform, "availableList", available);
        }

        /// <summary>
        /// The cash flow panel.
        /// </summary>
        private void BuildMoney()
        {
            GameObject canvas = Screen("CashflowPanel", "OpenCashflowPanel", "CloseCashflowPanel");
            Register(canvas, "Cashflow");
            GameObject total = UiChild(canvas, "Total");
            // The total is a ColoredLabel around the value label. The rows go under Rows, and the
            // separator marks where the total begins.
            Add(Child(ui, "CashflowPanel"), "CashflowPanelDisplay", "cashflowManager", cashflowManager, "pool", pool, "rootView", canvas,
                "rowsParent", UiChild(canvas, "Rows").transform, "totalSeparator", UiChild(canvas, "Separator").transform,
                "totalCashflowLabel", Add(total, "ColoredLabel", "label", Label(total, "Value")));
            SignalButton(canvas, "Close", "Close", "CloseCashflowPanel");
        }

        /// <summary>
        /// The evaluation panel (on EvaluationPanelRoot, saved), the exams, the year's results, game over,
        /// and the transferees.
        /// </summary>
        private void BuildYearEnd()
        {
            GameObject evaluation = Screen("EvaluationPanel", "OpenEvaluationPanel", "CloseEvaluationPanel");
            Register(evaluation, "Evaluation");
            ToggleOn("OpenEvaluationPanelHideCloseButton", evaluation, true);
            // The close button is kept so the evaluation handler can be given its Button.
            GameObject close = SignalButton(evaluation, "Close", "Close", "CloseEvaluationPanel");
            // The tables and colours come from the named XML assets. The handler lives on
            // EvaluationPanelRoot.
            Add(Root("EvaluationPanelRoot"), "EvaluationPanelHandler", "tablePool", Assets.Load("EvaluationTablePool", "EvaluationTables.xml"),
                "colorPool", Assets.Load("EvaluationColorPool", "EvaluationColors.xml"),
                "overallTable", Assets.Load("OverallEvaluationTable", "OverallEvaluation.xml"), "cleanlinessEvaluator", cleanlinessEvaluator,
                "schoolNameLabel", Label(evaluation, "School"), "passingRateLabel", Label(evaluation, "PassingRate"),
                "cleanlinessLabel", Label(evaluation, "Cleanliness"), "finalGradeLabel", Label(evaluation, "Grade"),
                "closeButton", close.GetComponent<Button>());

            GameObject exams = Screen("ExamAnimationScreen", "OpenExamAnimationScreen", "CloseExamAnimationScreen");
            Button(exams, "Continue", "Continue", Add(Child(ui, "ExamAnimation"), "ExamAnimationScreenHandler"), "TransitionToExamResults");

            GameObject results = Screen("YearEndResults", "OpenYearEndResultsScreen", "CloseExamResults");
            // One result row per year level, Year1 to Year4. A Total row of the same shape goes to
            // the handler separately.
            object[] levels = new object[4];
            for (int i = 0; i < levels.Length; i++)
            {
                levels[i] = YearLevelResult(results, "Year" + (i + 1));
            }
            GameObject holder = Child(ui, "YearEnd");
            Add(holder, "ExamResultsHandler", "yearLevelResultDisplays", levels, "totalDisplay", YearLevelResult(results, "Total"),
                "gradeLabel", Label(results, "Grade"));
            // ExamResultsHandler and YearEndScreenHandler share one holder. Next year calls the
            // latter.
            Button(results, "NextYear", "Next year", Add(holder, "YearEndScreenHandler"), "TransitionToNextYear");

            GameObject gameOver = Screen("GameOverScreen", "OpenGameOverScreen", "CloseGameOverScreen");
            Label(gameOver, "Header", "Game over");
            Button(gameOver, "MainMenu", "Main menu", Add(Child(ui, "GameOver"), "GameOverHandler"), "OpenMainMenu");

            GameObject transferees = Screen("TransfereePanel", "OpenTransfereeAdmission", "CloseTransfereeAdmission");
            Register(transferees, "TransfereeAdmissions");
            // Four transferee rows, one per year level. Each row's + and − call IncrementCount and
            // DecrementCount on that row's own display.
            object[] rows = new object[4];
            for (int i = 0; i < rows.Length; i++)
            {
                GameObject row = UiChild(transferees, "Year" + (i + 1));
                rows[i] = Add(row, "TransfereeAdmissionRowDisplay", "studentCountLabel", Label(row, "Count"), "subsidyLabel", Label(row, "Subsidy"));
                Button(row, "More", "+", (Component)rows[i], "IncrementCount");
                Button(row, "Less", "-", (Component)rows[i], "DecrementCount");
            }
            Add(Root("TransfereeAdmissionsRoot"), "TransfereeAdmissionsHandler", "entryDisplays", rows,
                "totalSubsidyLabel", Label(transferees, "TotalSubsidy"), "tuitionIncomeLabel", Label(transferees, "TuitionIncome"),
                "arrivalLabel", Label(transferees, "Arrival"));
            SignalButton(transferees, "Close", "Close", "CloseTransfereeAdmission");
            // These HUD buttons open the transferee and evaluation screens by the same signals
            // their Screen calls listen for.
            SignalButton(hud, "Transferees", "Transferees", "OpenTransfereeAdmission");
            SignalButton(hud, "Evaluation", "Evaluation", "OpenEvaluationPanel");
        }

        private static object YearLevelResult(GameObject parent, string name)
        {
            GameObject row = UiChild(parent, name);
            GameObject percentage = UiChild(row, "Percentage");
            // This uses New, not Add: the row display is a plain object inside the results
            // handler's array, not a component on the row.
            return New("YearLevelResultDisplay", "passLabel", Label(row, "Pass"), "failLabel", Label(row, "Fail"),
                "passPercentageLabel", Add(percentage, "RatioColoredText", "text", Label(percentage, "Value")));
        }

        /// <summary>
        /// The staff member's context (fire) and the staff and student selection in the world.
        /// </summary>
        private void BuildPeople()
        {
            GameObject context = Hide(Canvas("StaffContext"));
            GameObject holder = UiChild(ui, "StaffContext");
            // The context panel takes the world camera for pointer input and a GuiPanelHandler
            // over its own canvas, as the tile context does.
            Component panel = Add(holder, "StaffContextPanel", "pointerInput", Add(holder, "CameraPointerInput", "referenceCamera", worldCamera),
                "panelHandler", Add(holder, "GuiPanelHandler", "panelRoot", context), "headerLabel", Label(context, "Name"));
            Button(context, "Fire", "Fire", panel, "FireStaff");
            SignalButton(context, "Close", "Close", "CloseStaffContext");

            GameObject selected = Hide(Canvas("SelectedCharacter"));
            GameObject selection = Child(ui, "CharacterSelection");
            // This is the second handler that finds the camera by the name "WorldCamera".
            Add(selection, "CharacterSelectionHandler", "referenceCameraName", "WorldCamera", "selectionIndicator", Child(selection, "Indicator"),
                "selectedCharacterDisplay", Add(selected, "SelectedCharacterDisplay", "contentFitterNameLabel", Label(selected, "NameFitter"),
                    "nameLabel", UiChild(selected, "Name").AddComponent<TextMeshProUGUI>(), "contentFitterStatusLabel", Label(selected, "StatusFitter"),
                    "statusLabel", UiChild(selected, "Status").AddComponent<TextMeshProUGUI>()),
                "inputProcessor", Add<InputProcessor>(selection));
        }

        /// <summary>
        /// The help panel and the mods panels.
        /// </summary>
        private void BuildHelpAndMods()
        {
            GameObject help = Screen("HelpPanel", "OpenHelpPanel", "CloseHelpPanel");
            Register(help, "Help");
            // A single row prefab. The help handler makes one copy per entry under Rows.
            GameObject row = UiPrefab("HotkeyRowDisplay");
            Add(row, "HotkeyRowDisplay", "keyLabel", Label(row, "Key"), "functionLabel", Label(row, "Function"));
            Add(Child(ui, "Help"), "HelpPanelHandler", "contentParent", UiChild(help, "Rows").transform, "rowPrefab", row, "entries", HelpEntries());
            SignalButton(help, "Close", "Close", "CloseHelpPanel");

            GameObject mods = Screen("ModsPanel", "OpenModsPanel", "CloseModsPanel");
            Add(Child(ui, "ModsPanel"), "ModsPanelHandler");
            GameObject entries = UiChild(mods, "Mods");
            GameObject modDetails = UiChild(mods, "Details");
            // The update button is made before the handler because the handler takes its Button.
            // UpdateMod is wired after.
            GameObject update = Button(modDetails, "Update", "Update");
            Component subscribed = Add(Child(ui, "SubscribedMods"), "SubscribedModsPanelHandler", "modsManager", modsManager, "pool", pool,
                "toggleGroup", Add<ToggleGroup>(entries), "entriesRoot", entries.transform, "modDetailsRoot", modDetails,
                "modImage", UiChild(modDetails, "Image").AddComponent<RawImage>(), "modName", Label(modDetails, "Name"),
                "modAuthor", Label(modDetails, "Author"), "modDescription", Label(modDetails, "Description"),
                "downloadingLabel", Label(modDetails, "Downloading"), "updateButton", update.GetComponent<Button>());
            OnClick(update, subscribed, "UpdateMod");
            Button(modDetails, "Unsubscribe", "Unsubscribe", subscribed, "Unsubscribe");
            Button(mods, "Install", "Install", subscribed, "DoInstall");
            SignalButton(mods, "Close", "Close", "CloseModsPanel");
            SignalButton(mods, "Browse", "Browse the workshop", "OpenModsBrowser");
            SignalButton(mods, "Develop", "Develop", "OpenModsDevelop");

            GameObject browser = Screen("ModsBrowser", "OpenModsBrowser", "CloseModsBrowser");
            Add(Child(ui, "ModsBrowser"), "ModsBrowserPanel", "steamWorkshopBrowse", Add<SteamWorkshopUIBrowse>(UiChild(browser, "Items")));
            SignalButton(browser, "Close", "Close", "CloseModsBrowser");

            GameObject develop = Screen("ModsDevelop", "OpenModsDevelop", "CloseModsDevelop");
            InputField folder = Field(develop, "Folder");
            GameObject devList = UiChild(develop, "Mods");
            GameObject devDetails = UiChild(develop, "Details");
            GameObject subscribe = Button(devDetails, "Subscribe", "Subscribe");
            GameObject upload = Button(devDetails, "Upload", "Upload");
            GameObject updateItem = Button(devDetails, "UpdateItem", "Update");
            InputField modName = Field(devDetails, "ModName");
            InputField modDescription = Field(devDetails, "ModDescription");
            // The fields and buttons are made before the developer handler because it takes them
            // all. The edit and click events are wired once it exists.
            Component developer = Add(Child(ui, "ModsDevelop"), "ModDevelopmentHandler", "pool", pool, "modsDevFolderField", folder,
                "modListRoot", devList.transform, "toggleGroup", Add<ToggleGroup>(devList), "detailsRoot", devDetails,
                "previewImage", UiChild(devDetails, "Preview").AddComponent<RawImage>(), "nameField", modName,
                "descriptionField", modDescription, "subscribeButton", subscribe.GetComponent<Button>(),
                "uploadButton", upload.GetComponent<Button>(), "updateButton", updateItem.GetComponent<Button>());
            OnEdit(modName, developer, "set_ModName");
            OnEdit(modDescription, developer, "set_ModDescription");
            OnClick(subscribe, developer, "Subscribe");
            OnClick(upload, developer, "Upload");
            OnClick(updateItem, developer, "Upload");
            Button(develop, "LoadMods", "Load", developer, "DoLoad");
            Button(devDetails, "SaveMod", "Save", developer, "Save");
            Button(devDetails, "ReloadMod", "Reload", developer, "Reload");
            SignalButton(develop, "Close", "Close", "CloseModsDevelop");
        }

        private static object[] HelpEntries()
        {
            // keys and functions run in parallel. Entry i pairs key i with function i, for example
            // Esc with Settings. The loop counts by keys.Length, so both arrays must keep the same
            // length.
            string[] keys = { "1", "2", "3", "Esc", "Q", "W A S D", "R", "Right mouse" };
            string[] functions = { "NormalSpeed", "Fast", "Faster", "Settings", "RemoveMode", "MoveCamera", "RotateObject", "Cancel" };
            object[] entries = new object[keys.Length];
            for (int i = 0; i < keys.Length; i++)
            {
                entries[i] = New("HelpHotkeyEntry", "key", keys[i], "function", functions[i]);
            }
            return entries;
        }
    }
}
