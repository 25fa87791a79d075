/*
 * Builds, on a shelf object, the prefabs that the game's code asks for by name, and hands the
 * finished list to the pool as one array. BuildPrefabs creates the shelf first, runs the view,
 * row, character and staff-thumbnail builders, then makes the two build-selector prefabs, and last
 * writes the list into the pool's "prefabs" field. Every prefab goes through Prefab, which marks
 * it with a SwarmItem and appends it to that list; UI prefabs also get a RectTransform. The game's
 * components and nested data (orientation entries, animation clips, needs and their effect bands)
 * are named by type, with their fields passed as name and value pairs.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The prefabs the game's PrefabManager hands out by name: the tile item and zone views, the
    /// selectors' highlighters, the UI rows and the characters. Each lies on an inactive shelf, so it
    /// never wakes; a requested copy does.
    /// </summary>
    internal sealed partial class GameScene
    {
        /// <summary>
        /// Parent of every prefab; Prefab creates each one under it, so it must be set (by
        /// BuildPrefabs) before any prefab is built.
        /// </summary>
        private GameObject shelf;
        /// <summary>
        /// Collects the prefabs in build order; BuildPrefabs copies it into the pool once, so a
        /// prefab added after that copy never reaches the pool.
        /// </summary>
        private readonly List<GameObject> prefabs = new List<GameObject>();
        /// <summary>
        /// The BuildSelector components of the two build-panel prefabs, kept as BuildSelectorPrefab
        /// returns them.
        /// </summary>
        private Component buildSelector;
        private Component negativeBuildSelector;

        /// <summary>
        /// A prefab handed out by the pool, which marks its copies (SwarmItem) for recycling.
        /// </summary>
        private GameObject Prefab(string name)
        {
            // The copy lives under the shelf, so it takes the shelf's inactive state.
            GameObject go = Child(shelf, name);
            // Every prefab made here carries a SwarmItem; a prefab built another way needs the
            // same two steps by hand, as the teacher selector does.
            go.AddComponent<SwarmItem>();
            prefabs.Add(go);
            return go;
        }

        /// <summary>
        /// A subview's place for each of the four orientations (at the object's centre).
        /// </summary>
        private static object[] Orientations()
        {
            // A new array on each call, so no two subviews share entries; with no localPosition
            // given, each entry keeps the subview at the object's centre.
            return new object[] { New("ObjectSubview+OrientationEntry", "orientation", "Down"), New("ObjectSubview+OrientationEntry", "orientation", "Left"),
                New("ObjectSubview+OrientationEntry", "orientation", "Up"), New("ObjectSubview+OrientationEntry", "orientation", "Right") };
        }

        private GameObject UiPrefab(string name)
        {
            GameObject go = Prefab(name);
            // Adding a RectTransform turns the object's Transform into a RectTransform, as UI
            // layout needs.
            go.AddComponent<RectTransform>();
            return go;
        }

        /// <summary>
        /// Builds the prefabs and hands them to the pool.
        /// </summary>
        private void BuildPrefabs()
        {
            // Must come first: every Prefab call below creates its object under this shelf.
            shelf = Shelf("Prefabs");
            BuildViewPrefabs();
            BuildRowPrefabs();
            BuildCharacterPrefabs();
            BuildStaffThumbnailPrefab();
            // The same builder runs twice, giving two prefabs of identical shape that differ only
            // by name.
            buildSelector = BuildSelectorPrefab("BuildSelector");
            negativeBuildSelector = BuildSelectorPrefab("NegativeBuildSelector");
            // ToArray copies the list, so this must run after every builder above; the pool sees
            // exactly the prefabs built so far.
            Set(pool, "prefabs", prefabs.ToArray());
        }

        /// <summary>
        /// The views of tile items, zones and routes, and the tile highlighter.
        /// </summary>
        private void BuildViewPrefabs()
        {
            // Each view prefab gets its view component by type name, with a SpriteRenderer or
            // TileQuad added to the same object and passed in as that component's field.
            GameObject single = Prefab("SingleTileItemView");
            Add(single, "SingleTileItemView", "spriteRenderer", single.AddComponent<SpriteRenderer>());
            GameObject objectView = Prefab("AnimatedObjectTileItemView");
            Add(objectView, "AnimatedObjectTileItemView", "spriteRenderer", objectView.AddComponent<SpriteRenderer>(), "animations", new object[0]);
            // Refrigerators and food counters show whether they are full or empty.
            GameObject modes = Prefab("MultipleModeTileItemView");
            // Both modes start with no sprites; "Empty" is the mode shown until another is chosen.
            Add(modes, "MultipleModeTileItemView", "spriteRenderer", modes.AddComponent<SpriteRenderer>(), "defaultMode", "Empty",
                "modes", new object[] { New("MultipleModeTileItemView+Mode", "id", "Full", "orientationSprites", new object[0]),
                    New("MultipleModeTileItemView+Mode", "id", "Empty", "orientationSprites", new object[0]) });
            // Litter shows its level, 1 to 4.
            GameObject litter = Prefab("LitterView");
            Add(litter, "MultipleModeTileItemView", "spriteRenderer", litter.AddComponent<SpriteRenderer>(), "defaultMode", "Level1",
                "modes", new object[] { New("MultipleModeTileItemView+Mode", "id", "Level1", "orientationSprites", new object[0]),
                    New("MultipleModeTileItemView+Mode", "id", "Level2", "orientationSprites", new object[0]),
                    New("MultipleModeTileItemView+Mode", "id", "Level3", "orientationSprites", new object[0]),
                    New("MultipleModeTileItemView+Mode", "id", "Level4", "orientationSprites", new object[0]) });
            // The kitchen sink: four piles each of dirty and clean plates, and the washing.
            GameObject sink = Prefab("KitchenSinkView");
            Add(sink, "AnimatedObjectTileItemView", "spriteRenderer", sink.AddComponent<SpriteRenderer>(), "animations", new object[0]);
            // Eight piles: indexes 0 to 3 are dirty, 4 to 7 clean.
            object[] piles = new object[8];
            for (int i = 0; i < piles.Length; i++)
            {
                // i % 4 restarts the number for the clean half: i = 5 gives "Clean1", i = 2 gives
                // "Dirty2".
                GameObject pile = Child(sink, (i < 4 ? "Dirty" : "Clean") + (i % 4));
                pile.AddComponent<SpriteRenderer>();
                // Each pile is both a child object with its own SpriteRenderer and a Subview entry
                // naming that child, with a StreamedSprite showing "Plate" and the four centred
                // orientations.
                piles[i] = New("ObjectSubview+Subview", "name", pile.name, "viewTransform", pile.transform,
                    "streamedSprite", Add(pile, "StreamedSprite", "spriteId", "Plate"), "orientations", Orientations());
            }
            // The eight entries go into one ObjectSubview on the sink itself.
            Add(sink, "ObjectSubview", "subviews", piles);
            Add(sink, "ParticleEffectSubviewCollection", "effects",
                new object[] { Add(Child(sink, "Wash"), "ParticleEffectSubview", "effectName", "KitchenSinkWash", "orientations", Orientations()) });
            // The canteen table: a place for a plate at each of its two seats.
            GameObject table = Prefab("CanteenTableView");
            Add(table, "AnimatedObjectTileItemView", "spriteRenderer", table.AddComponent<SpriteRenderer>(), "animations", new object[0]);
            object[] places = new object[2];
            for (int i = 0; i < places.Length; i++)
            {
                GameObject place = Child(table, "Place" + i);
                place.AddComponent<SpriteRenderer>();
                // Centres the two seats on the table: i = 0 gives -0.5, i = 1 gives 0.5.
                float offset = i - 0.5f;
                // The offset is rotated with the table: facing Down, Place0 sits at x = -0.5 and
                // Place1 at x = 0.5; facing Left they sit at y = 0.5 and -0.5; facing Up at x =
                // 0.5 and -0.5; facing Right at y = -0.5 and 0.5.
                places[i] = New("ObjectSubview+Subview", "name", place.name, "viewTransform", place.transform,
                    "streamedSprite", Add(place, "StreamedSprite", "spriteId", "Plate"), "orientations", new object[]
                    {
                        New("ObjectSubview+OrientationEntry", "orientation", "Down", "localPosition", new Vector3(offset, 0f, 0f)),
                        New("ObjectSubview+OrientationEntry", "orientation", "Left", "localPosition", new Vector3(0f, -offset, 0f)),
                        New("ObjectSubview+OrientationEntry", "orientation", "Up", "localPosition", new Vector3(-offset, 0f, 0f)),
                        New("ObjectSubview+OrientationEntry", "orientation", "Right", "localPosition", new Vector3(0f, offset, 0f)),
                    });
            }
            Add(table, "ObjectSubview", "subviews", places);
            GameObject floor = Prefab("FloorTileItemView");
            // Floor and wall views draw through a TileQuad on the prefab itself rather than a
            // SpriteRenderer.
            Add(floor, "FloorTileItemView", "tileQuad", Add(floor, "TileQuad"));
            GameObject wall = Prefab("WallTileItemView");
            Add(wall, "WallTileItemView", "tileQuad", Add(wall, "TileQuad"));
            GameObject door = Prefab("DoorTileItemView");
            Add(door, "DoorTileItemView", "spriteRenderer", door.AddComponent<SpriteRenderer>(), "animations", DoorAnimations());
            GameObject dirt = Prefab("DirtTileItemView");
            // Three quads, one per dirt level, each on its own child; the Level1 quad fills the
            // view's plain tileQuad field.
            Add(dirt, "DirtTileItemView", "tileQuad", Add(Child(dirt, "Level1"), "TileQuad"),
                "tileQuadLevel2", Add(Child(dirt, "Level2"), "TileQuad"), "tileQuadLevel3", Add(Child(dirt, "Level3"), "TileQuad"));
            // A material on the "Sprites/Default" shader and a 64 by 64 ARGB32 texture with no
            // mipmap chain.
            Add(Prefab("DismantleTileItemView"), "DismantleTileItemView", "material", new Material(Shader.Find("Sprites/Default")),
                "texture", new Texture2D(64, 64, TextureFormat.ARGB32, false));
            Add(Prefab("DismantleTile"), "TileQuad");
            Add(Prefab("GroundTileQuad"), "TileQuad");

            // The zone view: a warning sprite that blinks, and a label drawn on its own canvas
            // with a TextMeshPro text.
            GameObject zone = Prefab("ZoneView");
            GameObject warning = Child(zone, "Warning");
            SpriteRenderer warningSprite = warning.AddComponent<SpriteRenderer>();
            GameObject label = UiChild(zone, "Label");
            // The AlphaBlink targets the same SpriteRenderer that the view holds as its warning
            // sprite, so the blink acts on the sprite the view shows.
            Add(zone, "ZoneView", "warningSprite", warningSprite, "warningSpriteBlink", Add(warning, "AlphaBlink", "target", warningSprite),
                "zoneLabelCanvas", label.AddComponent<Canvas>(), "zoneLabelPro", UiChild(label, "Text").AddComponent<TextMeshProUGUI>());
            GameObject zoneTile = Prefab("ZoneTileView");
            Add(zoneTile, "ZoneTileView", "quad", Add(zoneTile, "TileQuad"));
            Add(Prefab("ZoneCombinedMesh"), "CombinedMesh");

            // The highlighter draws the tile itself and, on a "Slot" child, a separate sprite for
            // a character's slot.
            GameObject highlighter = Prefab("TileHighlighter");
            Add(highlighter, "TileHighlighter", "view", highlighter.AddComponent<SpriteRenderer>(),
                "characterSlotView", Child(highlighter, "Slot").AddComponent<SpriteRenderer>());
            GameObject shadow = Prefab("StructureShadow");
            Add(shadow, "StructureShadow", "mesh", Add(shadow, "TileShadowMesh"));
            GameObject connection = Prefab("TileConnectionView");
            Add(connection, "TileConnectionView", "spriteRenderer", connection.AddComponent<SpriteRenderer>(),
                "text", Child(connection, "Text").AddComponent<TextMesh>());
            GameObject route = Prefab("RouteView");
            Add(route, "RouteView", "viewTransform", Child(route, "View").transform);
            Add(Prefab("RouteLineView"), "RouteLineView");
            GameObject routePosition = Prefab("RoutePositionView");
            // Takes a SpriteRenderer already on the object, if any, else adds one.
            Add(routePosition, "RoutePositionView", "streamedSprite", Add(routePosition, "StreamedSprite", "spriteId", "RoutePosition"),
                "spriteRenderer", routePosition.GetComponent<SpriteRenderer>() ?? routePosition.AddComponent<SpriteRenderer>(),
                "numberLabel", Child(routePosition, "Number").AddComponent<TextMeshProUGUI>());
            Add(Prefab("SoundEffectPlayer"), "SoundEffectPlayer");
        }

        /// <summary>
        /// The door's opening and closing, one frame each way, in every orientation.
        /// </summary>
        private static object[] DoorAnimations()
        {
            // The four orientations in the same order as Orientations; the array is sized from
            // this list, so one more name gives one more entry.
            string[] orientations = { "Down", "Left", "Up", "Right" };
            object[] animations = new object[orientations.Length];
            for (int i = 0; i < orientations.Length; i++)
            {
                // Each orientation gets two clips of one sprite each, lasting 0.25: "Open" shows
                // "DoorOpen" and "Close" shows "Door".
                animations[i] = New("ObjectAnimationData", "orientation", orientations[i], "clips", new object[]
                {
                    New("ObjectAnimationClipData", "id", "Open", "spriteIds", new object[] { "DoorOpen" }, "duration", 0.25f),
                    New("ObjectAnimationClipData", "id", "Close", "spriteIds", new object[] { "Door" }, "duration", 0.25f),
                });
            }
            return animations;
        }

        /// <summary>
        /// The rows that the UI's lists request.
        /// </summary>
        private void BuildRowPrefabs()
        {
            // Each row below is a UI prefab whose row component gets its labels, pictures and
            // toggles as fields, then has its buttons and toggles wired to the row's own methods
            // by name.
            GameObject notification = UiPrefab("NotificationEntryDisplay");
            GameObject focus = Button(notification, "Focus", "");
            Component entry = Add(notification, "NotificationEntryDisplay", "notificationText", Label(notification, "Text"),
                "focusButton", focus.GetComponent<Button>());
            // The Focus button is made first so its Button can be handed to the entry; only after
            // the entry exists can its click be wired.
            OnClick(focus, entry, "Focus");
            // Here the button is made and wired to the entry's Dismiss in one call.
            Button(notification, "Dismiss", "x", entry, "Dismiss");

            GameObject fund = UiPrefab("FundDisplayEntry");
            Add(fund, "FundDisplayEntry", "fundsLabel", UiChild(fund, "Text").AddComponent<TextMeshProUGUI>(),
                "timedRecycle", Add(fund, "TimedRecycle"));

            GameObject save = UiPrefab("PersistenceItemRow");
            // The whole row is the toggle, so a click anywhere on it sets the row's Toggle
            // property through its set_Toggle setter.
            Toggle saveToggle = save.AddComponent<Toggle>();
            Component row = Add(save, "PersistenceItemRow", "nameLabel", Label(save, "Name"), "dateLabel", Label(save, "Date"),
                "toggle", saveToggle);
            OnToggle(save, row, "set_Toggle");

            GameObject bullet = UiPrefab("BulletPointEntry");
            GameObject bulletButton = Button(bullet, "Action", "");
            GameObject bulletSelect;
            // bulletSelect is assigned inside the argument list so its Toggle can be wired after
            // the entry exists.
            Component bulletEntry = Add(bullet, "BulletPointEntry", "label", Label(bullet, "Text"), "highlightBackground", Picture(bullet, "Highlight"),
                "toggle", (bulletSelect = Switch(bullet, "Select", "")).GetComponent<Toggle>(), "button", bulletButton.GetComponent<Button>(),
                "buttonBackground", bulletButton.GetComponent<Image>(), "buttonLabel", LabelOf(bulletButton),
                "strikethrough", Picture(bullet, "Strikethrough"));
            OnClick(bulletButton, bulletEntry, "DoButtonAction");
            OnToggle(bulletSelect, bulletEntry, "set_Toggle");

            GameObject cashflow = UiPrefab("CashflowRowDisplay");
            GameObject expand;
            Component cashflowRow = Add(cashflow, "CashflowRowDisplay", "rowLabel", Label(cashflow, "Name"), "incomeLabel", Label(cashflow, "Income"),
                "expenseLabel", Label(cashflow, "Expense"), "toggle", (expand = Switch(cashflow, "Expand", "")).GetComponent<Toggle>());
            // The rows start expanded; the toggle shows or hides the row's child rows.
            expand.GetComponent<Toggle>().isOn = true;
            // Wired after isOn is set, so the start value is in place before the row hears
            // changes.
            OnToggle(expand, cashflowRow, "set_ToggleValue");

            GameObject mod = UiPrefab("ModEntry");
            GameObject modSelect = Switch(mod, "Select", "");
            GameObject modLoad = Switch(mod, "Load", "Load");
            // The Select and Load toggles each drive their own setter; Up and Down call the
            // entry's MoveUp and MoveDown.
            Component modEntry = Add(mod, "ModEntry", "nameLabel", Label(mod, "Name"), "selectorToggle", modSelect.GetComponent<Toggle>(),
                "loadToggle", modLoad.GetComponent<Toggle>());
            OnToggle(modSelect, modEntry, "set_SelectToggleValue");
            OnToggle(modLoad, modEntry, "set_LoadToggleValue");
            Button(mod, "Up", "Up", modEntry, "MoveUp");
            Button(mod, "Down", "Down", modEntry, "MoveDown");
            GameObject modDev = UiPrefab("ModDevelopmentEntryView");
            // The mod's name is the toggle's label, so a click on the name selects it.
            GameObject modDevSelect = Switch(modDev, "Select", "");
            // The name label lies under the Select toggle rather than the row.
            OnToggle(modDevSelect, Add(modDev, "ModDevelopmentEntryView", "selectionToggle", modDevSelect.GetComponent<Toggle>(),
                "nameLabel", Label(modDevSelect, "Name")), "set_SelectToggleValue");

            GameObject motivation = UiPrefab("MotivationEffectEntry");
            Add(motivation, "MotivationEffectEntry", "label", Label(motivation, "Text"));
            Add(motivation, "GridRow");
            GameObject header = UiPrefab("TodoHeaderItem");
            Add(header, "TodoHeaderItem", "label", Label(header, "Text"), "infoLabel", Label(header, "Info"));

            // Built as a toggle straight on the shelf, not through UiPrefab, so the SwarmItem and
            // the list entry are added by hand below.
            GameObject teacher = Switch(shelf, "SelectTeacherSelector", "");
            teacher.AddComponent<SwarmItem>();
            prefabs.Add(teacher);
            Component teacherSelector = Add(teacher, "TeacherSelector", "toggle", teacher.GetComponent<Toggle>(),
                "teacherNameLabel", Label(teacher, "Name"), "faceImage", UiChild(teacher, "Face").AddComponent<RawImage>(),
                "headImage", UiChild(teacher, "Head").AddComponent<RawImage>(), "bodyImage", UiChild(teacher, "Body").AddComponent<RawImage>(),
                "assignedIndicator", UiChild(teacher, "Assigned"));
            // A second component on the same object shows the teacher's degree medals.
            Add(teacher, "TeacherMedalsDisplay", "degreeMedals", Medals(teacher));
            OnToggle(teacher, teacherSelector, "ToggleValue");

            GameObject requirement = UiPrefab("ZoneRequirementDisplayEntry");
            Add(requirement, "ZoneRequirementDisplayEntry", "label", Label(requirement, "Text"));
        }

        /// <summary>
        /// A button of the build panel: a toggle that starts its input mode while on.
        /// </summary>
        private Component BuildSelectorPrefab(string name)
        {
            // The toggle, its image and label, and two signal handlers all sit on one object.
            GameObject go = UiPrefab(name);
            Toggle toggle = go.AddComponent<Toggle>();
            // Two SetToggleOnSignal components on the same toggle: one sets it on, the other off,
            // handed to the selector as its on and off handlers.
            Component on = Add(go, "SetToggleOnSignal", "toggle", toggle, "isOn", true);
            Component off = Add(go, "SetToggleOnSignal", "toggle", toggle, "isOn", false);
            Component selector = Add(go, "BuildSelector", "toggle", toggle, "selectorImage", Picture(go, "Image"),
                "nameLabel", Label(go, "Label"), "toggleOnHandler", on, "toggleOffHandler", off);
            OnToggle(go, selector, "set_ToggleValue");
            return selector;
        }

        /// <summary>
        /// The characters: a body and a face on quads, a shadow, a carried item, the planner with the type's
        /// goals and actions, a schedule, and the type's own components. Staff carry their staff type for the
        /// fire buttons.
        /// </summary>
        private void BuildCharacterPrefabs()
        {
            // Students start from the shared Character body, then gain needs, motivation, a
            // thought bubble, health and school components.
            GameObject student = Character("Student", "Student", "Generic");
            Add(student, "TaskDoer");
            Add(student, "CharacterNeeds", "needs", Needs());
            Add(student, "Motivation", "configSets", MotivationConfigs());
            GameObject thought = Child(student, "Thought");
            Component bubble = Add(student, "ThoughtBubbleHandler", "rootView", thought, "thoughtIcon", thought.AddComponent<SpriteRenderer>());
            Add(student, "NeedThoughtHandler", "thoughtBubble", bubble);
            // Health watches Hygiene and keeps its value instead of resetting to its default.
            Add(student, "Health", "needToObserve", "Hygiene", "useResettingValue", false, "configSets", HealthConfigs());
            Add(student, "Discipline");
            Add(student, "Delinquency");
            Add(student, "SubjectLearning");
            GameObject pointer = Child(student, "Pointer");
            // The pointer child measures touches against the world camera.
            Add(pointer, "BoundedTouchRoutines", "referenceCamera", worldCamera);
            Component element = Add(pointer, "InputLayerElement");
            Component listener = Add(pointer, "StudentPointerListener", "inputLayerElement", element,
                "inputLayerRegistration", Add(pointer, "InputLayerElementRegistration", "element", element));
            // The listener is needed to make the Student component, so the reverse link to the
            // student is set on the next line, once it exists.
            Component studentComponent = Add(student, "Student", "pointerListener", listener);
            Set(listener, "student", studentComponent);
            Add(student, "StudentExamResult");
            LoadAi(student, "Student");

            // Staff start from Character as well, plus a Staff component carrying their staff
            // type.
            GameObject teacher = Staff("Teacher", "Teacher");
            Add(teacher, "TaskDoer");
            Add(teacher, "TeacherAbilities");
            Add(teacher, "Teacher");
            LoadAi(teacher, "Teacher");

            // Both prefabs get staff type "Worker", the Worker component and the Worker AI; only
            // the prefab name differs.
            foreach (string name in new[] { "Worker", "AntiWorker" })
            {
                GameObject worker = Staff(name, "Worker");
                Add(worker, "Worker");
                LoadAi(worker, "Worker");
            }

            GameObject janitor = Staff("Janitor", "Janitor");
            Add(janitor, "TaskDoer");
            Add(janitor, "RouteAgent");
            // Center finds the "Center" child that Character made, so the Janitor and Nurse
            // components get that transform.
            Add(janitor, "Janitor", "centerTransform", Center(janitor));
            Add(janitor, "JanitorRoutePathProcessor");
            LoadAi(janitor, "Janitor");

            GameObject nurse = Staff("Nurse", "Nurse");
            Add(nurse, "TaskDoer");
            Add(nurse, "Nurse", "centerTransform", Center(nurse));
            LoadAi(nurse, "Nurse");

            GameObject cook = Staff("Cook", "Cook");
            Add(cook, "TaskDoer");
            Add(cook, "Cook");
            LoadAi(cook, "Cook");

            GameObject principal = Staff("Principal", "Principal");
            Add(principal, "Principal");
            LoadAi(principal, "Principal");

            GameObject hands = Prefab("Hands");
            // CreateInstance with true also allows a non-public constructor; the same object
            // serves as both the mount and its animation source.
            Add(hands, "AnimationOptionsDataPoolMount", "dataPool", System.Activator.CreateInstance(GameType("AnimationOptionsDataPool"), true),
                "handsAnimation", hands.AddComponent<Animation>(), "animationSource", hands);
        }

        /// <summary>
        /// A character's body, view and planner.
        /// </summary>
        private GameObject Character(string name, string type, string faceType)
        {
            // Four children: Center is the character's centre point, Body holds the face-head and
            // body quads, Shadow holds the shadow quad, and CarriedItem shows the carried item's
            // sprite.
            GameObject go = Prefab(name);
            GameObject center = Child(go, "Center");
            GameObject body = Child(go, "Body");
            GameObject shadow = Child(go, "Shadow");
            GameObject carried = Child(go, "CarriedItem");
            // The shadow component sits on the Shadow child and is then passed to the
            // CharacterView.
            Component tileShadow = Add(shadow, "CharacterShadow", "shadowRoot", shadow.transform, "shadowTransform", Child(shadow, "Quad").transform);
            Add(go, "CharacterView", "type", type, "gender", "Male", "faceType", faceType, "faceHeadQuad", Add(Child(body, "FaceHead"), "TileQuad"),
                "bodyQuad", Add(Child(body, "Body"), "TileQuad"), "tileShadow", tileShadow, "combinedMesh", Add(go, "CombinedMesh"),
                "sortingLayerName", "Characters");
            // GoapAgent must be added before GoalSelector, which looks it up on the same object.
            Add(go, "GoapDomain");
            Add(go, "GoapAgent");
            Add(go, "Character", "centerTransform", center.transform, "bodyTransform", body.transform, "shadow", shadow,
                "carriedItem", carried.AddComponent<SpriteRenderer>());
            Add(go, "Schedule");
            Add(go, "GoalSelector", "goapAgent", Get(go, "GoapAgent"));
            // What the pointer hits to hover and select the character (CharacterSelectionHandler).
            go.AddComponent<CircleCollider2D>();
            // Puts the character's collider on the "World" layer.
            go.layer = LayerMask.NameToLayer("World");
            return go;
        }

        private GameObject Staff(string name, string staffType)
        {
            // Every staff member uses the "Generic" face type, and the staff type doubles as the
            // CharacterView type.
            GameObject go = Character(name, staffType, "Generic");
            Add(go, "Staff", "staffTypeId", staffType);
            return go;
        }

        /// <summary>
        /// Searches only direct children; returns null if none is named "Center", which does not
        /// happen for a prefab made by Character.
        /// </summary>
        private static Transform Center(GameObject character)
        {
            foreach (Transform child in character.transform)
            {
                if (child.gameObject.name == "Center")
                {
                    return child;
                }
            }
            return null;
        }

        /// <summary>
        /// The character type's goals and actions (AiData: StreamingAssets/BaseGame/AI/&lt;type&gt;.xml).
        /// </summary>
        private static void LoadAi(GameObject character, string type)
        {
            // Runs when each character prefab is built, with the type name chosen by the caller,
            // so the two worker prefabs share the "Worker" goals and actions.
            AiData.ApplyTo(character, type);
        }

        /// <summary>
        /// A student's needs: each falls from full at its rate and is low, then in danger, below its levels.
        /// </summary>
        private static object[] Needs()
        {
            // The names and rates pair by index, and the loop runs over names, so both arrays must
            // keep the same length.
            string[] names = { "Food", "Bladder", "Fun", "Energy", "Hygiene" };
            float[] rates = { 0.14f, 0.15f, 0.1f, 0.06f, 0.05f };
            object[] needs = new object[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                // Priority is the position in the list: Food is 0, Bladder 1, and Hygiene 4.
                needs[i] = New("Need", "name", names[i], "priority", i, "decreaseRate", rates[i]);
            }
            return needs;
        }

        /// <summary>
        /// How each need moves a student's motivation: down when in danger, up when well met.
        /// </summary>
        private static object[] MotivationConfigs()
        {
            // Unlike Needs, these five sets carry only effect bands, one set per need.
            string[] names = { "Food", "Bladder", "Fun", "Energy", "Hygiene" };
            object[] sets = new object[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                // Two bands per need: a value from 0 to 20 lowers motivation by 10, and one from
                // 80 to 100 raises it by 5; between 20 and 80 neither band holds.
                sets[i] = New("NeedMotivationEffectConfigSet", "need", names[i], "configList", new object[]
                {
                    New("NeedMotivationEffectConfig", "minValue", 0f, "maxValue", 20f, "description", "Low" + names[i], "effect", -10),
                    New("NeedMotivationEffectConfig", "minValue", 80f, "maxValue", 100f, "description", "High" + names[i], "effect", 5),
                });
            }
            return sets;
        }

        /// <summary>
        /// How the bodily needs wear a student's health: down while low, more while in danger. Health keeps
        /// what the AI takes into it (UpdateHealthInternalValue on the way home) rather than resetting to its
        /// default, so a student whose needs go unmet day after day falls into poor health; it recomputes as
        /// Hygiene, which falls all day, changes.
        /// </summary>
        private static object[] HealthConfigs()
        {
            // Only three of the five needs count toward health; Bladder and Fun do not.
            string[] names = { "Food", "Energy", "Hygiene" };
            object[] sets = new object[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                // The two bands meet at 20: a value from 0 to 20 takes 40 off, one from 20 to 40
                // takes 20 off, and above 40 health is left alone.
                sets[i] = New("NeedConditionEffectConfigSet", "need", names[i], "configList", new object[]
                {
                    New("NeedConditionEffectConfig", "minValue", 0f, "maxValue", 20f, "description", "Danger" + names[i], "effect", -40),
                    New("NeedConditionEffectConfig", "minValue", 20f, "maxValue", 40f, "description", "Low" + names[i], "effect", -20),
                });
            }
            return sets;
        }
    }
}
