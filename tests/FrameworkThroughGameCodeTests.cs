using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Common.Fsm;
using Common.Fsm.Action;
using Common.Math;
using Common.Signal;
using Common.Time;
using Common.Xml;
using Game;
using LapinerTools.Steam;
using LapinerTools.Steam.Data;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The framework through game code: [Persist] properties of game classes written by
    /// InstanceWriter come back through InstanceLoader; an Fsm runs a TimedWaitAction to its finish
    /// event; SimpleXmlReader reads the game's save and SubscribedMods.xml files; the subscribed mods follow
    /// the workshop's pages; a destroyed MusicHandler leaves its signal.
    /// </summary>
    [Collection("EngineStandIn")]
    public class FrameworkThroughGameCodeTests : IDisposable
    {
        /// <summary>
        /// The event name the TimedWaitAction sends and the Wait state's transition listens for;
        /// both must use the same string or the state machine never leaves Wait.
        /// </summary>
        private const string FINISHED = "Finished";

        public FrameworkThroughGameCodeTests()
        {
            EngineStandIn.Reset();
            // TimedWaitAction and CountdownTimer find this reference by name, so it must be
            // registered before any test builds one.
            TimeReferencePool.GetInstance().Add("WorldTimeline");
        }

        public void Dispose()
        {
            // APausedTimelineHoldsTheWait sets the scale to 0, so it is put back to 1 before the
            // next test.
            TimeReferencePool.GetInstance().Get("WorldTimeline").TimeScale = 1f;
            EngineStandIn.Reset();
        }

        /// <summary>
        /// A class persisting the encodings no compiling game class covers alone.
        /// </summary>
        private class Persisted
        {
            /// <summary>
            /// Each property uses an encoding the game classes under test don't cover alone: an
            /// integer vector, an integer box, a type-safe enum, a parameter set and an engine
            /// vector.
            /// </summary>
            [Persist] public IntVector2 Position { get; set; }
            [Persist] public IntAabb2 Bounds { get; set; }
            [Persist] public Gender Gender { get; set; }
            [Persist] public ObjectDataParameters Parameters { get; set; }
            [Persist] public Vector3 WorldPosition { get; set; }
        }

        /// <summary>
        /// Disposing the XmlWriter at the end of the using block flushes it, so the returned string
        /// holds the whole document.
        /// </summary>
        private static string Write(Action<XmlWriter> write)
        {
            StringBuilder text = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(text))
            {
                write(writer);
            }
            return text.ToString();
        }

        private static SchoolData NewSchool()
        {
            SchoolData school = new SchoolData();
            school.Funds = 123456;
            school.Name = "Hillside High";
            // The ampersand and angle brackets check that attribute escaping survives the round
            // trip.
            school.Motto = "Learn, grow & <thrive>";
            school.SchoolStarted = true;
            school.SandboxMode = true;
            school.BankcruptCount = 1;
            school.PrimaryColor = new Color(0.1f, 0.2f, 0.3f, 1f);
            school.SecondaryHighlightColor = new Color(1f, 0.5f, 0.25f, 0.75f);
            // The repeated 1 and the unsorted order check that the array comes back element for
            // element, not as a set.
            school.Icons = new[] { 3, 1, 4, 1 };
            return school;
        }

        [Fact]
        public void PersistedPropertiesOfAGameClassComeBackEqual()
        {
            SchoolData school = NewSchool();
            string xml = Write(writer => new InstanceWriter(typeof(SchoolData)).Write(writer, school));

            // The element is found by searching for its tag, so the test doesn't depend on where
            // the writer places it in the document.
            SimpleXmlNode node = new SimpleXmlReader().Read(xml).FindFirstNodeInChildren("SchoolData");
            SchoolData loaded = new SchoolData();
            new InstanceLoader(typeof(SchoolData)).Load(node, loaded);

            Assert.Equal(school.Funds, loaded.Funds);
            Assert.Equal(school.Name, loaded.Name);
            Assert.Equal(school.Motto, loaded.Motto);
            Assert.True(loaded.SchoolStarted && loaded.SandboxMode);
            Assert.Equal(1, loaded.BankcruptCount);
            Assert.Equal(school.PrimaryColor, loaded.PrimaryColor);
            Assert.Equal(school.SecondaryHighlightColor, loaded.SecondaryHighlightColor);
            Assert.Equal(school.Icons, loaded.Icons);
        }

        [Fact]
        public void AMissingAttributeTakesThePersistDefaultElseKeepsTheValue()
        {
            // Only Name is present, so every other persisted property takes the missing-attribute
            // path.
            SimpleXmlNode node = new SimpleXmlReader().Read("<SchoolData Name=\"Old save\"/>").Children[0];
            SchoolData school = new SchoolData();
            school.Funds = 7;
            school.SandboxMode = true;
            school.Motto = "kept";

            new InstanceLoader(typeof(SchoolData)).Load(node, school);

            Assert.Equal("Old save", school.Name);
            // Funds and SandboxMode were set before loading but come back as 500000 and false,
            // while Motto keeps "kept". By the test's name, the first two take their Persist
            // default and Motto has none.
            Assert.Equal(500000, school.Funds);
            Assert.False(school.SandboxMode);
            Assert.Equal("kept", school.Motto);
        }

        [Fact]
        public void PositionsBoxesTypeSafeEnumsAndSerializablesComeBackEqual()
        {
            Persisted original = new Persisted();
            original.Position = new IntVector2(-3, 12);
            original.Bounds = new IntAabb2();
            // The box is emptied first, so the two AddToContain calls alone set its extent. Min
            // and Max are compared because the boxes themselves are separate objects.
            original.Bounds.Empty();
            original.Bounds.AddToContain(2, 5);
            original.Bounds.AddToContain(6, 9);
            original.Gender = Gender.FEMALE;
            original.Parameters = new ObjectDataParameters();
            original.Parameters.Add("TaskType", "Dismantle");
            original.WorldPosition = new Vector3(1.5f, -2.25f, -9f);
            string xml = Write(writer => new InstanceWriter(typeof(Persisted)).Write(writer, original));

            Persisted loaded = new Persisted();
            new InstanceLoader(typeof(Persisted)).Load(new SimpleXmlReader().Read(xml).Children[0], loaded);

            Assert.Equal(original.Position, loaded.Position);
            Assert.Equal(original.Bounds.Min, loaded.Bounds.Min);
            Assert.Equal(original.Bounds.Max, loaded.Bounds.Max);
            // Same, not Equal: loading must return the existing FEMALE instance rather than a new
            // object.
            Assert.Same(Gender.FEMALE, loaded.Gender);
            Assert.Equal("Dismantle", loaded.Parameters.Get("TaskType"));
            Assert.Equal(original.WorldPosition, loaded.WorldPosition);
        }

        [Fact]
        public void AnFsmRunsATimedWaitToItsFinishEventAndReEntryRestartsIt()
        {
            Fsm fsm = new Fsm("Test");
            FsmState wait = fsm.AddState("Wait");
            FsmState done = fsm.AddState("Done");
            TimedWaitAction timedWait = new TimedWaitAction(wait, "WorldTimeline", FINISHED);
            timedWait.Init(1f);
            wait.AddAction(timedWait);
            wait.AddTransition(FINISHED, done);
            wait.AddTransition("Restart", wait);
            fsm.Start("Wait");

            // Three frames of 0.25 reach 0.75 of the 1-second wait, so the state machine stays in
            // Wait.
            for (int i = 0; i < 3; ++i)
            {
                EngineStandIn.Frame(0.25f);
                fsm.Update();
            }
            // Restart re-enters Wait. After three more frames the total is 1.5 seconds, but only
            // 0.75 since re-entry, so staying in Wait shows that re-entry restarted the timer.
            fsm.SendEvent("Restart");
            for (int i = 0; i < 3; ++i)
            {
                EngineStandIn.Frame(0.25f);
                fsm.Update();
            }
            Assert.Same(wait, fsm.GetCurrentState());

            // The fourth frame after the restart reaches 1.0, the action sends Finished, and the
            // state machine moves to Done.
            EngineStandIn.Frame(0.25f);
            fsm.Update();
            Assert.Same(done, fsm.GetCurrentState());
        }

        [Fact]
        public void APausedTimelineHoldsTheWait()
        {
            TimeReferencePool.GetInstance().Get("WorldTimeline").TimeScale = 0f;
            CountdownTimer timer = new CountdownTimer(1f, "WorldTimeline");
            CountdownTimer engineTimer = new CountdownTimer(1f);

            // Eight frames of 0.25 give 2 seconds of engine time. The timer on the paused timeline
            // gets none of it, while the timer with no timeline elapses.
            for (int i = 0; i < 8; ++i)
            {
                EngineStandIn.Frame(0.25f);
                timer.Update();
                engineTimer.Update();
            }

            Assert.False(timer.HasElapsed());
            Assert.True(engineTimer.HasElapsed());
        }

        [Fact]
        public void SendEventOnEnterSwitchesAtOnceAndUnknownEventsAreIgnored()
        {
            List<string> log = new List<string>();
            Fsm fsm = new Fsm("Test");
            FsmState first = fsm.AddState("First");
            FsmState second = fsm.AddState("Second");
            // The first action sends Go on enter, so leaving First runs its exit delegate at once.
            // Because the second action's delegate is never called, the switch happens before
            // First's remaining actions enter.
            first.AddAction(new FsmDelegateAction(first, owner => owner.SendEvent("Go"), null, owner => log.Add("first exit")));
            first.AddAction(new FsmDelegateAction(first, owner => log.Add("first second action")));
            second.AddAction(new FsmDelegateAction(second, owner => log.Add("second enter")));
            first.AddTransition("Go", second);

            // No state is current until Start.
            Assert.Null(fsm.GetCurrentState());
            fsm.Start("First");
            // Second has no transition for this event, so sending it changes nothing.
            fsm.SendEvent("NoSuchEvent");

            Assert.Same(second, fsm.GetCurrentState());
            Assert.Equal(new[] { "first exit", "second enter" }, log);
        }

        [Fact]
        public void TheReaderFindsNestedNodesAndAttributesInASave()
        {
            // The shape PersistenceManager.Save writes, with a section as SchoolManager and
            // ZoneManager write theirs.
            string save = Write(writer =>
            {
                writer.WriteStartDocument();
                writer.WriteStartElement("AcademiaSave");
                writer.WriteAttributeString("Build", "50");
                // This comment holds SchoolData markup. The asserts below show that it produces no
                // node: root has only two children, and the SchoolData found carries the written
                // name.
                writer.WriteComment("<SchoolData Name=\"commented out\"/>");
                writer.WriteStartElement("SchoolManager");
                new InstanceWriter(typeof(SchoolData)).Write(writer, NewSchool());
                writer.WriteEndElement();
                writer.WriteStartElement("ZoneManager");
                writer.WriteStartElement("Positions");
                InstanceWriter.WriteIntVector2(writer, "Entry", new IntVector2(4, 7));
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
            });

            SimpleXmlNode document = new SimpleXmlReader().Read(save);
            SimpleXmlNode root = document.FindFirstNodeInChildren("AcademiaSave");
            // The search starts at the document, not at root, so FindFirstNodeInChildren must
            // reach the SchoolData nested under AcademiaSave/SchoolManager.
            SimpleXmlNode school = document.FindFirstNodeInChildren("SchoolData");
            SimpleXmlNode entry = root.FindFirstNodeInChildren("Entry");

            Assert.Equal(50, root.GetAttributeAsInt("Build"));
            Assert.Equal(new[] { "SchoolManager", "ZoneManager" }, root.Children.Select(child => child.TagName));
            Assert.Equal("Hillside High", school.GetAttribute("Name"));
            Assert.Equal(123456, school.GetAttributeAsInt("Funds"));
            Assert.True(school.GetAttributeAsBool("SandboxMode"));
            Assert.False(school.HasAttribute("Nothing"));
            // A missing attribute gives null from GetAttribute, and HasAttribute tells it apart.
            Assert.Null(school.GetAttribute("Nothing"));
            Assert.Equal(new IntVector2(4, 7), InstanceLoader.LoadIntVector2(entry));
            Assert.Null(document.FindFirstNodeInChildren("Nothing"));
        }

        /// <summary>
        /// Each call builds a new manager on its own object, and the tests destroy it themselves.
        /// </summary>
        private static SubscribedModsManager NewModsManager()
        {
            GameObject go = new GameObject("SubscribedModsManager");
            go.AddComponent<SignalIntegrityHandler>();
            return go.AddComponent<SubscribedModsManager>();
        }

        [Fact]
        public void SubscribedModsWrittenByTheGameAreReadBackByANewManager()
        {
            // A new folder per run keeps SubscribedMods.xml from other runs out of the read.
            string folder = Path.Combine(Path.GetTempPath(), "fw2-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable(Application.PersistentDataPathVariable, folder);
            try
            {
                SubscribedModsManager manager = NewModsManager();
                ModDevelopmentData mod = new ModDevelopmentData();
                mod.Name = "Bigger Canteen";
                mod.Description = "More tables";
                mod.FullFolderPath = "/mods/canteen";
                // This value is above long.MaxValue, so it only comes back equal if the whole
                // unsigned 64-bit id is written and read.
                mod.TemporarySteamId = 18446744073709551557UL;
                Signal subscribe = GameSignals.SUBSCRIBE_MOD_IN_DEVELOPMENT;
                // The signal is a shared static object, so parameters left by earlier dispatches
                // are cleared before this one's is added.
                subscribe.ClearParameters();
                subscribe.AddParameter("ModDevData", mod);
                subscribe.Dispatch();
                manager.Write();
                // The first manager is destroyed before the second is made, so the second can only
                // get the mod from the file that Write produced.
                UnityEngine.Object.DestroyImmediate(manager.gameObject);

                ModData loaded = NewModsManager().Mods.Single();

                Assert.Equal(18446744073709551557UL, loaded.SteamId);
                // The loaded name gains " (Local)". Order 1 is the single mod's position.
                Assert.Equal("Bigger Canteen (Local)", loaded.Name);
                Assert.Equal("More tables", loaded.Description);
                Assert.Equal("/mods/canteen", loaded.LocalFolder);
                Assert.Equal(1, loaded.Order);
            }
            finally
            {
                Environment.SetEnvironmentVariable(Application.PersistentDataPathVariable, null);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ModsSubscribedOnBothPagesOfTheWorkshopStayWhenThePagesAreListedInTurn()
        {
            // 51 items fill two pages of 50; the first and the last are subscribed.
            string folder = Path.Combine(Path.GetTempPath(), "fw2-" + Guid.NewGuid().ToString("N"));
            string workshop = Path.Combine(folder, "Workshop");
            // Folders 1 to 51 are the workshop items, and subscribed.txt marks only 1 and 51, one
            // on each page.
            for (int id = 1; id <= 51; id++)
            {
                Directory.CreateDirectory(Path.Combine(workshop, id.ToString()));
            }
            File.WriteAllText(Path.Combine(workshop, "subscribed.txt"), "1\n51\n");
            Environment.SetEnvironmentVariable(Application.PersistentDataPathVariable, folder);
            Environment.SetEnvironmentVariable(SteamWorkshopMain.FOLDER_VARIABLE, workshop);
            try
            {
                SubscribedModsManager manager = NewModsManager();
                // The sort mode is set before any page is requested.
                SteamWorkshopMain.Instance.Sorting = new WorkshopSortMode(Steamworks.EUGCQuery.k_EUGCQuery_RankedByVote, EWorkshopSource.PUBLIC);
                SteamWorkshopMain.Instance.GetItemList(1, null);
                SteamWorkshopMain.Instance.GetItemList(2, null);
                // Ids are sorted before comparing, so the test doesn't depend on the order the
                // manager keeps.
                ulong[] kept = manager.Mods.Select(mod => mod.SteamId).OrderBy(id => id).ToArray();
                UnityEngine.Object.DestroyImmediate(manager.gameObject);

                Assert.Equal(new ulong[] { 1, 51 }, kept);
            }
            finally
            {
                Environment.SetEnvironmentVariable(SteamWorkshopMain.FOLDER_VARIABLE, null);
                Environment.SetEnvironmentVariable(Application.PersistentDataPathVariable, null);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ADestroyedMusicHandlerNoLongerAnswersItsSignal()
        {
            GameObject go = new GameObject("Music");
            // The object is inactive while its fields are set, so Unity defers the handler's Awake
            // and OnEnable until activation, when entries, mappings and the audio source are in
            // place.
            go.SetActive(false);
            MusicHandler music = go.AddComponent<MusicHandler>();
            SoundClipEntry theme = new SoundClipEntry();
            EngineStandIn.SetField(theme, "id", "Theme");
            EngineStandIn.SetField(theme, "clip", AudioClip.Create("Theme", 44100, 1, 44100, false));
            SignalMappedSoundEntry mapping = new SignalMappedSoundEntry();
            EngineStandIn.SetField(mapping, "signalName", "AddToWallsCombiner");
            EngineStandIn.SetField(mapping, "soundClipId", "Theme");
            EngineStandIn.SetField(music, "entries", new[] { theme });
            EngineStandIn.SetField(music, "mappingEntries", new[] { mapping });
            EngineStandIn.SetField(music, "musicSource", go.AddComponent<AudioSource>());
            go.SetActive(true);
            // Destroyed right after activation, so any listener registered on enable should be
            // gone before the signal is dispatched.
            UnityEngine.Object.DestroyImmediate(go);

            // A handler still listening starts a fade on its destroyed object, which never ends, and fails the next
            // change of music as one asked for mid-fade.
            GameSignals.ADD_TO_WALLS_COMBINER.Dispatch();
            // Thirty frames of 0.1 give 3 seconds for any fade started by the first dispatch to
            // run.
            EngineStandIn.RunFrames(30, 0.1f);
            Exception failure = Record.Exception(() => GameSignals.ADD_TO_WALLS_COMBINER.Dispatch());

            Assert.Null(failure);
        }

        [Fact]
        public void PrefabManagerHandsBackRecycledInstancesBeforeMakingNewOnes()
        {
            GameObject prefab = new GameObject("Row");
            // The prefab is inactive, so the test can see whether Request activates what it hands
            // back.
            prefab.SetActive(false);
            PrefabManager pool = new GameObject("Pool").AddComponent<PrefabManager>();
            EngineStandIn.SetField(pool, "prefabs", new[] { prefab });

            GameObject first = pool.Request("Row");
            GameObject second = pool.Request("Row");
            // Recycle returns the instance to the pool and deactivates it; the state is recorded
            // now because the next Request reactivates it.
            first.GetComponent<SwarmItem>().Recycle();
            bool recycledHidden = !first.activeSelf;
            GameObject third = pool.Request("Row");

            Assert.NotSame(first, second);
            Assert.True(recycledHidden);
            Assert.Same(first, third);
            Assert.True(third.activeSelf && second.activeSelf);
            // The recycled instance carries the prefab's bare name, without an added suffix.
            Assert.Equal("Row", third.name);
        }

        [Fact]
        public void AnInputProcessorRunsOnlyWhileItsLayerIsOnTop()
        {
            int runs = 0;
            new GameObject("Hotkeys").AddComponent<InputProcessor>().SetInputProcess(() => runs++);

            // Three frames, the middle one with Modal on top, so the processor runs on the first
            // and third only, giving 2.
            EngineStandIn.Frame(0.1f);
            InputLayerUtils.PushInputLayer("Modal");
            EngineStandIn.Frame(0.1f);
            InputLayerUtils.PopInputLayer("Modal");
            EngineStandIn.Frame(0.1f);

            Assert.Equal(2, runs);
        }

        [Fact]
        public void LocalizationGivesTheTextOfAnIdOrTheIdItself()
        {
            Assert.Equal("Not enough funds", LocalizationCenter.GetTranslation("NotEnoughFunds"));
            // An unknown id comes back as itself from GetTranslation, while GetRawTranslation
            // gives null, which tells a real translation from the fallback.
            Assert.Equal("Grants/Unknown", LocalizationCenter.GetTranslation("Grants/Unknown"));
            Assert.Null(LocalizationCenter.GetRawTranslation("Grants/Unknown"));
        }
    }
}
