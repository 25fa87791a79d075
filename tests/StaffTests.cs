using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Common;
using Common.Query;
using Common.Signal;
using Game;
using GoapBrain;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Staff hired and fired through the game's managers (TeachersManager, WorkersManager,
    /// CooksManager, PrincipalManager) on an 8 x 6 Game.TileGrid: each hire is announced with
    /// MANAGED_CHARACTER_ADDED and its daily wage enters CashflowManager's staff wages; firing
    /// takes both back; HirePrincipalInputProcess refuses a second principal.
    /// </summary>
    [Collection("EngineStandIn")]
    public class StaffTests : IDisposable
    {
        private const int COLUMNS = 8;
        private const int ROWS = 6;
        /// <summary>
        /// The teacher candidate's yearly salary: 36500 over 365 days gives a daily wage of 100,
        /// the same figure the worker and cook cases expect.
        /// </summary>
        private const int TEACHER_SALARY = 36500;
        /// <summary>
        /// SpriteSets builds a face set plus body and head sets for Construction, Cook and
        /// Principal for each entry.
        /// </summary>
        private static readonly string[] GENDERS = { "Male", "Female" };
        /// <summary>
        /// Every resolver the constructor registers, plus GetTerrainGridSystem; Dispose removes
        /// each name.
        /// </summary>
        private static readonly string[] STAND_IN_QUERIES = { "GetTerrainGridSystem", "GetTileGrid",
            "GetTileAtCoordinates", "RequestStreamingTexture", "GetRandomNameByGender" };

        private readonly Game.TileGrid grid;
        private readonly CashflowManager cashflow;
        /// <summary>
        /// Characters in the order MANAGED_CHARACTER_ADDED announced them; the firing test depends
        /// on this order through added[0] and added[2].
        /// </summary>
        private readonly List<GameObject> added = new List<GameObject>();
        private readonly List<GameObject> removed = new List<GameObject>();
        /// <summary>
        /// The Value of each USE_FUNDS dispatch, so one teacher hire leaves exactly [36500].
        /// </summary>
        private readonly List<int> charged = new List<int>();
        private int principalHires;

        public StaffTests()
        {
            grid = TestGrid.Create(COLUMNS, ROWS);
            // What TileGridHandler answers; no art files here, so every texture is blank; the
            // names data file is not in the build, so names come from the gender.
            QuerySystem.RegisterResolver("GetTileGrid", request => grid);
            QuerySystem.RegisterResolver("GetTileAtCoordinates",
                request => grid.GetTile((int)request.GetParameter("X"), (int)request.GetParameter("Y")));
            QuerySystem.RegisterResolver("RequestStreamingTexture", request => new Texture2D(256, 256, TextureFormat.ARGB32, false));
            QuerySystem.RegisterResolver("GetRandomNameByGender", request => request.GetParameter("Gender") + " Staff");
            EngineStandIn.Frame(0.02f); // the grid's tiles

            // The trailing arguments pair each field name with its value for the new component.
            Scene("Rendering", "MaterialPool", "sourceMaterial", new Material(Shader.Find("Character")),
                "queryId", "RequestCharacterMaterial");
            // The four entry names are the ones SpriteSets refers to in down, up, right and
            // blinkDown, and textureId matches the sets' source attribute.
            Scene("TiledTextures", "TiledTexturePool", "tiledTextureFiles", new[] { new TextAsset(
                "<TiledTexture id=\"Characters\" textureId=\"Characters\" length=\"64\">"
                + "<Entry name=\"Down\" x=\"0\" y=\"0\"/><Entry name=\"Up\" x=\"1\" y=\"0\"/>"
                + "<Entry name=\"Right\" x=\"2\" y=\"0\"/><Entry name=\"Blink\" x=\"3\" y=\"0\"/></TiledTexture>") });
            Scene("Sprites", "CharacterSpritesManager", "spriteSetFiles", new[] { new TextAsset(SpriteSets()) });
            // Hired characters take their hands from this pool; the hiring test asserts Hands is
            // not null.
            Scene("Hands", "HandsManager", "pool", Pool(Template("Hands", "AnimationOptionsDataPoolMount")));

            // One pool serves all four managers, and each prefab carries its own staffTypeId.
            PrefabManager staffPool = Pool(Prefab("Teacher", "Teacher", "TaskDoer", "GoalSelector", "TeacherAbilities"),
                Prefab("Worker", "Worker", "GoalSelector"), Prefab("Cook", "Cook", "TaskDoer"),
                Prefab("Principal", "Principal", "TaskDoer"));
            Scene("TeachersManager", "TeachersManager", "pool", staffPool);
            // Scene returns the component, so a nested call can build WorkerTasksManager and pass
            // it in as the tasksManager value.
            Scene("WorkersRoot", "WorkersManager", "pool", staffPool,
                "tasksManager", Scene("WorkerTasks", "WorkerTasksManager"));
            Scene("CooksManager", "CooksManager", "pool", staffPool,
                "tasksManager", Scene("KitchenTasks", "TaskManager"));
            Scene("PrincipalManager", "PrincipalManager", "pool", staffPool);
            cashflow = (CashflowManager)Scene("Cashflow", "CashflowManager");

            // Subscribed only after the scene is built, so the lists hold only what each test's
            // own dispatches cause.
            GameSignals.MANAGED_CHARACTER_ADDED.AddListener(OnAdded);
            GameSignals.MANAGED_CHARACTER_REMOVED.AddListener(OnRemoved);
            GameSignals.USE_FUNDS.AddListener(OnFundsUsed);
            GameSignals.HIRE_PRINCIPAL.AddListener(OnHirePrincipal);
        }

        public void Dispose()
        {
            GameSignals.MANAGED_CHARACTER_ADDED.RemoveListener(OnAdded);
            GameSignals.MANAGED_CHARACTER_REMOVED.RemoveListener(OnRemoved);
            GameSignals.USE_FUNDS.RemoveListener(OnFundsUsed);
            GameSignals.HIRE_PRINCIPAL.RemoveListener(OnHirePrincipal);
            EngineStandIn.Reset();
            foreach (string query in STAND_IN_QUERIES)
            {
                QuerySystem.RemoveResolver(query);
            }
        }

        private void OnAdded(ISignalParameters parameters)
        {
            added.Add((GameObject)parameters.GetParameter("ManagedCharacter"));
        }

        private void OnRemoved(ISignalParameters parameters)
        {
            removed.Add((GameObject)parameters.GetParameter("ManagedCharacter"));
        }

        private void OnFundsUsed(ISignalParameters parameters)
        {
            charged.Add((int)parameters.GetParameter("Value"));
        }

        private void OnHirePrincipal(ISignalParameters parameters)
        {
            principalHires++;
        }

        /// <summary>
        /// A scene object with a SignalIntegrityHandler and the named game component, woken after
        /// its inspector values are set.
        /// </summary>
        private static Component Scene(string name, string type, params object[] fields)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            go.AddComponent<SignalIntegrityHandler>();
            Component component = SceneBuilder.Add(go, type, fields);
            go.SetActive(true);
            // Returned as Component so a caller can pass it on as another component's field value.
            return component;
        }

        private static PrefabManager Pool(params GameObject[] prefabs)
        {
            PrefabManager pool = new GameObject("Pool").AddComponent<PrefabManager>();
            EngineStandIn.SetField(pool, "prefabs", prefabs);
            return pool;
        }

        private static GameObject Template(string name, params string[] types)
        {
            GameObject template = new GameObject(name);
            template.SetActive(false);
            template.AddComponent<SwarmItem>();
            foreach (string type in types)
            {
                SceneBuilder.Add(template, type);
            }
            return template;
        }

        private static T Part<T>(GameObject parent, string name) where T : Component
        {
            GameObject part = SceneBuilder.Child(parent, name);
            // The mesh components are added before the component itself, on a new child named
            // after the part.
            part.AddComponent<MeshFilter>();
            part.AddComponent<MeshRenderer>();
            return part.AddComponent<T>();
        }

        /// <summary>
        /// A staff prefab as the scene has it: agent, schedule, view rig, character, staff type and
        /// the role's components.
        /// </summary>
        private static GameObject Prefab(string staffType, params string[] roleTypes)
        {
            GameObject prefab = Template(staffType);
            GoapAgent agent = prefab.AddComponent<GoapAgent>();
            prefab.AddComponent<Schedule>();
            SceneBuilder.Add<CharacterView>(prefab, "faceHeadQuad", Part<TileQuad>(prefab, "FaceHead"),
                "bodyQuad", Part<TileQuad>(prefab, "Body"), "combinedMesh", Part<CombinedMesh>(prefab, "Mesh"),
                "sortingLayerName", "Characters");
            SceneBuilder.Add<Character>(prefab, "centerTransform", SceneBuilder.Child(prefab, "Center").transform,
                "bodyTransform", SceneBuilder.Child(prefab, "BodyRoot").transform,
                "shadow", SceneBuilder.Child(prefab, "Shadow"),
                "carriedItem", SceneBuilder.Child(prefab, "CarriedItem").AddComponent<SpriteRenderer>());
            // staffTypeId is the plain staffType string, which the hiring test reads back through
            // StaffType.Id.
            SceneBuilder.Add<Staff>(prefab, "staffTypeId", staffType);
            foreach (string type in roleTypes)
            {
                SceneBuilder.Add(prefab, type);
            }
            // Only the Teacher and Worker prefabs list GoalSelector among their role types; in
            // those, goapAgent is wired to this prefab's GoapAgent.
            SceneBuilder.Set(prefab.GetComponent<GoalSelector>(), "goapAgent", agent);
            return prefab;
        }

        /// <summary>
        /// Head, generic face and body of every hired type and gender (the worker's head has no
        /// gender), plus the sets the candidate teacher names, all in one blank texture.
        /// </summary>
        private static string SpriteSets()
        {
            StringBuilder xml = new StringBuilder("<CharacterSpriteSets>");
            Action<string, string, string, string> set = (id, part, type, gender) => xml.AppendFormat(
                "<SpriteSet id=\"{0}\" part=\"{1}\" type=\"{2}\" gender=\"{3}\" source=\"Characters\" "
                + "down=\"Down\" up=\"Up\" right=\"Right\" blinkDown=\"Blink\"/>", id, part, type, gender);
            // Each gender yields 7 sets (one face and three type pairs of body and head), so the
            // loop makes 14 and the three extra lines bring the total to 17.
            foreach (string gender in GENDERS)
            {
                set(gender + "Face", "Face", "Generic", gender);
                // For Male and Cook this writes CookMaleBody and CookMaleHead.
                foreach (string type in new[] { "Construction", "Cook", "Principal" })
                {
                    set(type + gender + "Body", "Body", type, gender);
                    set(type + gender + "Head", "Head", type, gender);
                }
            }
            set("WorkerHead", "Head", "Construction", "None");
            set("TeacherHead", "Head", "Teacher", "Female");
            set("TeacherBody", "Body", "Teacher", "Female");
            return xml.Append("</CharacterSpriteSets>").ToString();
        }

        private void Hire(string type)
        {
            if (type == "Teacher")
            {
                // A teacher hire needs a candidate, so SET_TEACHER_FOR_HIRE is dispatched with its
                // data before HIRE_TEACHER.
                Signal candidate = GameSignals.SET_TEACHER_FOR_HIRE;
                candidate.ClearParameters();
                candidate.AddParameter("TeacherData", SceneBuilder.New("TeacherData", "name", "Ada Reyes",
                    "gender", Gender.FEMALE, "headId", "TeacherHead", "faceId", "FemaleFace", "bodyId", "TeacherBody",
                    "degree", TeacherDegree.BACHELORS, "yearlySalary", TEACHER_SALARY));
                candidate.Dispatch();
            }
            // The hire signal field is found by name, so Principal maps to HIRE_PRINCIPAL. With no
            // matching field, GetField returns null and GetValue throws NullReferenceException.
            Signal hire = (Signal)typeof(GameSignals).GetField("HIRE_" + type.ToUpperInvariant()).GetValue(null);
            hire.ClearParameters();
            // Every hire targets tile (3,2), and the test checks the character is placed at that
            // cell's bottom centre.
            hire.AddParameter("Tile", grid.GetTile(3, 2));
            hire.Dispatch();
        }

        private int Wage(string type)
        {
            // Reads the expense stored under StaffWages for this staff type, which is the sum of
            // that type's daily wages.
            return cashflow.RootEntry.GetChild("StaffWages").GetChild(type).Expense;
        }

        /// <summary>
        /// Daily wages: the yearly salary over the 365 days of GameVariables.xml (teacher: the
        /// candidate's salary).
        /// </summary>
        [Theory]
        [InlineData("Teacher", TEACHER_SALARY, 100)]
        [InlineData("Worker", 36500, 100)]
        [InlineData("Cook", 36500, 100)]
        [InlineData("Principal", 73000, 200)]
        public void HiringAddsTheCharacterAndItsWageEntersTheCashflow(string type, int salary, int dailyWage)
        {
            Hire(type);

            GameObject hired = Assert.Single(added);
            Assert.True(hired.activeSelf);
            Assert.Equal(type, hired.GetComponent<Staff>().StaffType.Id);
            // The StaffType count tracks live characters of that type, so one hire gives 1.
            Assert.Equal(1, StaffType.ConvertFromId(type).Count);
            Assert.Equal(grid.GetTile(3, 2).Cell.BottomCenterWorldPosition, hired.transform.position);

            Character character = hired.GetComponent<Character>();
            Assert.False(string.IsNullOrEmpty(character.CharacterName));
            Assert.NotEqual(Gender.NONE, character.Gender);
            Assert.NotNull(character.Hands);
            Assert.NotNull(hired.GetComponent<CharacterView>().BodySet); // shown
            // The first character hired in a test gets id 0.
            Assert.Equal(0, hired.GetComponent<IntIdentifiable>().Id);

            // A hire charges the full yearly salary once: a principal gives [73000], and 73000 /
            // 365 gives the daily wage of 200.
            Assert.Equal(new[] { salary }, charged);
            Assert.Equal(dailyWage, Wage(type));
        }

        [Theory]
        [InlineData("Teacher")]
        [InlineData("Worker")]
        [InlineData("Cook")]
        [InlineData("Principal")]
        public void FiringRemovesTheCharacterAndItsWage(string type)
        {
            Hire(type);
            Hire(type);
            // Both hires are expected to add to the StaffType count and the wage entry, so the
            // principal entry stands at 400 before the firing.
            Assert.Equal(2, StaffType.ConvertFromId(type).Count);
            GameObject fired = added[0];

            // As FireStaffHandler does: the fire signal looked up by name.
            Signal fire = GameSignals.GetSignal("Fire" + type);
            fire.ClearParameters();
            fire.AddParameter("CharacterObject", fired);
            fire.Dispatch();

            Assert.Equal(new[] { fired }, removed);
            Assert.Equal(1, StaffType.ConvertFromId(type).Count);
            Assert.False(fired.activeSelf); // back in the pool
            // After one of two is fired, a single wage remains: 200 for a principal and 100 for
            // the others.
            Assert.Equal(type == "Principal" ? 200 : 100, Wage(type));

            // The pooled object is hired again under a new id.
            Hire(type);
            // The third entry in added is the fired object taken back from the pool. It gets id 2,
            // because ids 0 and 1 went to the first two hires.
            Assert.Same(fired, added[2]);
            Assert.Equal(2, fired.GetComponent<IntIdentifiable>().Id);
        }

        /// <summary>
        /// With a principal hired, the principal hiring input marks every tile invalid and sends
        /// no HIRE_PRINCIPAL, even on a click.
        /// </summary>
        [Fact]
        public void ASecondPrincipalIsRefusedWhileOneIsHired()
        {
            // Named MainCamera to match the selector's referenceCameraName.
            new GameObject("MainCamera").AddComponent<Camera>();
            GameObject selectorObject = new GameObject("TileSelector");
            selectorObject.SetActive(false);
            // The selector object is inactive while its fields are set, then activated so it wakes
            // with them in place.
            Component selector = SceneBuilder.Add(selectorObject, "TileSelector", "referenceCameraName", "MainCamera",
                "signalIntegrity", selectorObject.AddComponent<SignalIntegrityHandler>(),
                "view", new GameObject("Marker").AddComponent<SpriteRenderer>());
            selectorObject.SetActive(true);
            // The process is built by reflection from its type name, with the selector and the
            // HIRE_PRINCIPAL signal as arguments.
            object process = Activator.CreateInstance(SceneBuilder.GameType("HirePrincipalInputProcess"),
                selector, GameSignals.HIRE_PRINCIPAL, null, 1000);
            MethodInfo processMethod = process.GetType().GetMethod("Process");

            // This hire's HIRE_PRINCIPAL is the only one the listener should count.
            Hire("Principal");
            Assert.Equal(1, StaffType.PRINCIPAL.Count);

            // The selector is marked valid first, so the false read afterwards can only come from
            // Process.
            selector.GetType().GetMethod("MarkAsValid").Invoke(selector, null);
            // Mouse button 0 is held down, so Process sees a click on both calls.
            EngineStandIn.SetMouseButton(0, true);
            processMethod.Invoke(process, null);
            processMethod.Invoke(process, null);

            Assert.False((bool)selector.GetType().GetProperty("Valid").GetValue(selector));
            // Still 1: neither Process call dispatched HIRE_PRINCIPAL.
            Assert.Equal(1, principalHires);
            Assert.Equal(1, StaffType.PRINCIPAL.Count);
        }
    }
}
