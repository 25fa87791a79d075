/*
 * Checks the signal, query and game variable rules directly: listener removal during Dispatch, the
 * duplicate check, cleanup when a component is destroyed, resolvers answering from request
 * parameters, a typed query provider, and game variables matching the XML data file. Panels are
 * registered the way a scene does it, by activating a configured PanelRegistration. EngineStandIn
 * is reset before and after each test.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using Common;
using Common.Query;
using Common.Signal;
using Game;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The framework rules the jobs rest on, through first-commit game code: PanelRegistration
    /// dispatches REGISTER_PANEL to PanelsManager, which answers HasOpenedPanel; the data pools
    /// answer their queries; StaffType and YearLevel read their game variables.
    /// </summary>
    [Collection("EngineStandIn")]
    public class FrameworkTests : IDisposable
    {
        public FrameworkTests()
        {
            EngineStandIn.Reset();
        }

        public void Dispose()
        {
            EngineStandIn.Reset();
        }

        /// <summary>
        /// PanelsManager shares its object with a SignalIntegrityHandler; destroying this object is
        /// what drops its listener and resolver in the destroy test.
        /// </summary>
        private static GameObject NewPanelsManager()
        {
            GameObject go = new GameObject("PanelsManager");
            go.AddComponent<SignalIntegrityHandler>();
            go.AddComponent<PanelsManager>();
            return go;
        }

        /// <summary>
        /// Registers a panel root as a scene would: PanelRegistration dispatches in its Awake.
        /// </summary>
        private static GameObject RegisterPanel(string panelId)
        {
            GameObject panel = new GameObject(panelId + "Panel");
            GameObject registration = new GameObject(panelId + "Registration");
            registration.SetActive(false);
            PanelRegistration component = registration.AddComponent<PanelRegistration>();
            // Fields set while inactive; activation then dispatches REGISTER_PANEL for this panel
            // root.
            EngineStandIn.SetField(component, "panelId", panelId);
            EngineStandIn.SetField(component, "panelRoot", panel);
            registration.SetActive(true);
            return panel;
        }

        [Fact]
        public void SignalListenersGetParametersAndMayUnsubscribeDuringDispatch()
        {
            List<object> seen = new List<object>();
            Signal.SignalListener once = null;
            // Reads one present and one absent parameter, then unsubscribes itself inside the
            // dispatch; the absent key reads as null.
            once = parameters =>
            {
                seen.Add(parameters.GetParameter("PanelEntry"));
                seen.Add(parameters.GetParameter("NoSuchKey"));
                GameSignals.REGISTER_PANEL.RemoveListener(once);
            };
            // Added before the manager's listener, so removing it mid-Dispatch must not make the
            // manager's listener be skipped.
            GameSignals.REGISTER_PANEL.AddListener(once);
            NewPanelsManager();

            GameObject buildPanel = RegisterPanel("Build");
            GameObject objectsPanel = RegisterPanel("Objects");

            // Only the Build registration reached it; it removed itself before the Objects
            // dispatch.
            Assert.Equal(new object[] { PanelEntry.BUILD, null }, seen.ToArray());
            objectsPanel.SetActive(false);
            // With Objects hidden, the still-open Build panel answers true, so the manager's
            // listener ran on the dispatch where the other listener removed itself.
            Assert.True(QuerySystem.Query<bool>("HasOpenedPanel")); // the manager got Build too
            buildPanel.SetActive(false);
            Assert.False(QuerySystem.Query<bool>("HasOpenedPanel"));
        }

        [Fact]
        public void DestroyedComponentLosesItsListenersAndResolvers()
        {
            GameObject manager = NewPanelsManager();
            GameObject root = new GameObject("BuildPanel");
            Signal signal = GameSignals.REGISTER_PANEL;
            // Parameters persist on the static signal, so earlier ones are cleared first.
            signal.ClearParameters();
            signal.AddParameter("PanelEntry", PanelEntry.BUILD);
            signal.AddParameter("GameObject", root);
            signal.Dispatch();
            // Parameters stay after Dispatch; a second Build registration fails the manager's
            // duplicate check.
            Assert.Throws<AssertionException>(() => signal.Dispatch());

            // Destroyed at once, so no frame is needed before the next dispatch.
            UnityEngine.Object.DestroyImmediate(manager);

            // This dispatch no longer throws because nothing listens; HasOpenedPanel has no
            // resolver left, which QuerySystem reports with an AssertionException.
            signal.Dispatch();
            Assert.Throws<AssertionException>(() => QuerySystem.Query<bool>("HasOpenedPanel"));
        }

        [Fact]
        public void QueryIsAnsweredByItsResolverWithTheRequestParameters()
        {
            GameObject go = new GameObject("ZoneStaticDataPool");
            go.SetActive(false);
            ZoneStaticDataPool pool = go.AddComponent<ZoneStaticDataPool>();
            ZoneStaticData classroom = new ZoneStaticData { Id = "Classroom" };
            ZoneStaticData library = new ZoneStaticData { Id = "Library" };
            // dataList set before activation, so the pool answers with both entries.
            EngineStandIn.SetField(pool, "dataList", new List<ZoneStaticData> { classroom, library });
            go.SetActive(true);

            IQueryRequest request = QuerySystem.Start("GetZoneStaticData");
            request.AddParameter("ZoneType", "Library");
            Assert.Same(library, QuerySystem.Complete<ZoneStaticData>(request));

            request = QuerySystem.Start("GetZoneStaticData");
            request.AddParameter("ZoneType", "Gym");
            // An unknown ZoneType resolves to null rather than throwing.
            Assert.Null(QuerySystem.Complete<ZoneStaticData>(request));
        }

        [Fact]
        public void TypedQueryIsAnsweredByItsProvider()
        {
            GameObject provider = new GameObject("Provider");
            provider.AddComponent<QueryManagerTestProvider>();

            // QueryManager hands the TestRequest to the provider component, which answers with its
            // own GameObject.
            Assert.Same(provider, QueryManager.Query<TestRequest, GameObject>(new TestRequest(77, "Hello Query Manager")));
        }

        [Fact]
        public void GameVariablesAreReadFromTheDataFile()
        {
            Dictionary<string, string> file = new Dictionary<string, string>();
            // Reads each Entry's name and value attributes from the streaming assets file, so
            // expected values follow the file.
            foreach (XElement entry in XDocument.Load(Application.streamingAssetsPath + "/" + GameVariables.DATA_FILE).Root.Elements("Entry"))
            {
                file[(string)entry.Attribute("name")] = (string)entry.Attribute("value");
            }

            int daysPerYear = int.Parse(file["DaysPerYear"]);
            // Integer division of the yearly WorkerSalary by DaysPerYear, for example 12000 / 90 =
            // 133.
            Assert.Equal(int.Parse(file["WorkerSalary"]) / daysPerYear, StaffType.WORKER.DailySalary);
            // ALL[3] is the senior year, whose tuition comes from SeniorTuitionPerStudent.
            Assert.Equal(int.Parse(file["SeniorTuitionPerStudent"]), YearLevel.ALL[3].Tuition);
            Assert.Equal(bool.Parse(file["SteamEnabled"]), new BoolGameVariable("SteamEnabled").Value);
            Assert.Equal(file["DefaultSaveFile"], new StringGameVariable("DefaultSaveFile").Value);
            // Invariant culture, so a decimal point parses the same under any machine locale.
            Assert.Equal(float.Parse(file["TargetLearningPointsAllowance"], CultureInfo.InvariantCulture),
                new FloatGameVariable("TargetLearningPointsAllowance").Value);
            // A name missing from the file ends in an AssertionException.
            Assert.Throws<AssertionException>(() => new IntGameVariable("NoSuchVariable").Value);
        }
    }
}
