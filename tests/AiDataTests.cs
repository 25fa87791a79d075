using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Common;
using Common.Query;
using Common.Time;
using Game;
using GoapBrain;
using Host;
using TGS;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A student whose GoapDomain and GoalSelector hold the student AI of
    /// StreamingAssets/BaseGame/AI/Student.xml, on an 8 x 3 Game.TileGrid with a canteen table.
    /// </summary>
    [Collection("EngineStandIn")]
    public class AiDataTests : IDisposable
    {
        /// <summary>
        /// Dispose removes exactly these names, so a resolver added in the constructor must also be
        /// listed here, or it stays registered for the next test.
        /// </summary>
        private static readonly string[] QUERIES = { "GetTerrainGridSystem", "GetTileGrid", "GetTileAtWorld",
            "GetTileAtCoordinates", "GetCharacterSlotAtTilePosition", "GetZonesOfType", "GetZoneWithId", "GetNearestZone",
            "GetSecondsPerGameMinute", "GetHour" };

        private readonly Game.TileGrid grid;

        public AiDataTests()
        {
            EngineStandIn.Reset();
            TimeReferencePool.GetInstance().Add("WorldTimeline");
            GameObject tgsObject = new GameObject("TerrainGridSystem");
            // The scale matches the 8 columns and 3 rows written to the component just below.
            tgsObject.transform.localScale = new Vector3(8, 3, 1);
            TerrainGridSystem tgs = tgsObject.AddComponent<TerrainGridSystem>();
            EngineStandIn.SetField(tgs, "_cellColumnCount", 8);
            EngineStandIn.SetField(tgs, "_cellRowCount", 3);
            // The lambdas read tgs and grid only when a request comes in, so grid can be assigned
            // after this registration.
            QuerySystem.RegisterResolver("GetTerrainGridSystem", request => tgs);
            grid = new GameObject("TileGrid").AddComponent<Game.TileGrid>();
            // What TileGridHandler, CharacterSlotManager, ZoneManager (no zones) and DayTimer answer.
            QuerySystem.RegisterResolver("GetTileGrid", request => grid);
            // The casts unbox the parameters, so Position must be a boxed Vector3 and X and Y
            // boxed ints, or the resolver throws InvalidCastException.
            QuerySystem.RegisterResolver("GetTileAtWorld", request => grid.ResolveTileAtWorld((Vector3)request.GetParameter("Position")));
            QuerySystem.RegisterResolver("GetTileAtCoordinates",
                request => grid.GetTile((int)request.GetParameter("X"), (int)request.GetParameter("Y")));
            // A null answer stands for no character slot and no zones.
            QuerySystem.RegisterResolver("GetCharacterSlotAtTilePosition", request => null);
            QuerySystem.RegisterResolver("GetZonesOfType", request => null);
            QuerySystem.RegisterResolver("GetZoneWithId", request => null);
            QuerySystem.RegisterResolver("GetNearestZone", request => null);
            // These fixed answers give half a second per game minute and a clock that always reads
            // hour 12.
            QuerySystem.RegisterResolver("GetSecondsPerGameMinute", request => 0.5f);
            QuerySystem.RegisterResolver("GetHour", request => 12);
            EngineStandIn.Frame(0.02f); // the grid's tiles
        }

        public void Dispose()
        {
            // Every resolver is removed before the reset, so no lambda holding this test's grid
            // outlives it.
            foreach (string query in QUERIES)
            {
                QuerySystem.RemoveResolver(query);
            }
            EngineStandIn.Reset();
        }

        /// <summary>
        /// A selected character's action shows its text (Actions/ plus the action's name), so every action of the
        /// AI data has one, and every language has every key English has.
        /// </summary>
        [Fact]
        public void EveryLanguageHasEveryTextAndEachActionOfTheAiDataHasOne()
        {
            string folder = Path.Combine(Application.streamingAssetsPath, "Localization");
            HashSet<string> english = Keys(Path.Combine(folder, "English.txt"));
            foreach (string file in Directory.GetFiles(Path.Combine(Application.streamingAssetsPath, "BaseGame", "AI")))
            {
                // The pattern matches an Action tag whose first attribute is name, and group 1
                // captures its value: <Action name="Eat" gives the key Actions/Eat. Every file in
                // the AI folder is searched, whatever its extension.
                foreach (Match action in Regex.Matches(File.ReadAllText(file), "<Action name=\"([^\"]+)\""))
                {
                    Assert.Contains("Actions/" + action.Groups[1].Value, english);
                }
            }
            foreach (string file in Directory.GetFiles(folder, "*.txt"))
            {
                // English.txt is one of these files, so it is also compared with itself.
                Assert.Equal(english, Keys(file));
            }
        }

        private static HashSet<string> Keys(string file)
        {
            HashSet<string> keys = new HashSet<string>();
            foreach (string line in File.ReadAllLines(file))
            {
                if (line.Contains('='))
                {
                    // The key is the text before the first '=', kept exactly as written;
                    // "Actions/Eat=Eat" gives "Actions/Eat". Lines without '=' are skipped, and a
                    // repeated key counts once.
                    keys.Add(line.Substring(0, line.IndexOf('=')));
                }
            }
            return keys;
        }

        /// <summary>
        /// The goal of the student's EatNow option plans the file's Eat action, whose atom actions
        /// walk the student to the table and raise its food need.
        /// </summary>
        [Fact]
        public void AHungryStudentWalksToTheTableAndEats()
        {
            Tile table = grid.GetTile(6, 1);
            // The table item covers the single tile (6, 1), the same tile the final assertion
            // expects the student to stand on.
            table.Add(new TileItem(new TileItemStaticData { ItemId = "CanteenTable", TileLayer = "Objects" },
                ObjectOrientation.DOWN, 6, 1, 6, 1));

            GameObject student = new GameObject("Student");
            // The object stays inactive while its components are added and configured, so Awake
            // and OnEnable wait until SetActive(true) further down, when every field is already
            // set.
            student.SetActive(false);
            // The student starts on tile (1, 1), five columns away from the table.
            student.transform.position = grid.GetTile(1, 1).Cell.BottomCenterWorldPosition;
            GoapAgent agent = student.AddComponent<GoapAgent>();
            student.AddComponent<GoapDomain>();
            SceneBuilder.Add<GoalSelector>(student, "goapAgent", agent);
            SceneBuilder.Add<CharacterNeeds>(student, "needs", new List<Need> { new Need { Name = "Food" } });
            Character character = SceneBuilder.Add<Character>(student, "centerTransform", SceneBuilder.Child(student, "Center").transform,
                "bodyTransform", SceneBuilder.Child(student, "Body").transform, "shadow", SceneBuilder.Child(student, "Shadow"),
                "carriedItem", SceneBuilder.Child(student, "CarriedItem").AddComponent<SpriteRenderer>());
            character.MoveSpeed = 2f;
            // The rest of a student, whose states the domain's condition resolvers read.
            SceneBuilder.Add<CharacterView>(student, "faceHeadQuad", SceneBuilder.Child(student, "Face").AddComponent<TileQuad>(),
                "bodyQuad", SceneBuilder.Child(student, "BodyQuad").AddComponent<TileQuad>(),
                "combinedMesh", SceneBuilder.Child(student, "Mesh").AddComponent<CombinedMesh>(), "sortingLayerName", "Characters",
                "gender", "Male", "type", "Student");
            SceneBuilder.Add<ThoughtBubbleHandler>(student, "rootView", SceneBuilder.Child(student, "Thought"),
                "thoughtIcon", SceneBuilder.Child(student, "Icon").AddComponent<SpriteRenderer>());
            foreach (string type in new[] { "Motivation", "Health", "Discipline", "SubjectLearning", "StudentExamResult", "TaskDoer",
                "SwarmItem", "Schedule" })
            {
                SceneBuilder.Add(student, type);
            }
            GameObject pointer = SceneBuilder.Child(student, "Pointer");
            // The pointer child stays inactive, so its listener gets no Awake or OnEnable during
            // the test.
            pointer.SetActive(false);
            SceneBuilder.Add(student, "Student", "pointerListener", SceneBuilder.Add(pointer, "StudentPointerListener"));
            AiData.ApplyTo(student, "Student");

            // The option's goal is given here, and the selector's callbacks replaced: without a
            // classroom, finding one would rank first.
            GoalSelectorData eatNow = student.GetComponent<GoalSelector>().DataList.Find(goal => goal.Id == "EatNow");
            // The goal is added before activation, so the agent already has it when its Awake and
            // OnEnable run.
            agent.AddGoal(eatNow.ConditionName, eatNow.ConditionValue);
            student.SetActive(true);
            bool done = false;
            int failures = 0;
            agent.SetActionOnSuccess(() => done = true);
            agent.SetActionOnFail(() => failures++);
            Need food = student.GetComponent<CharacterNeeds>().GetNeed("Food");
            // Food starts at 10, and the last assertion needs it above 50, so the Eat action has
            // to raise the need.
            food.Value = 10f;

            List<string> actions = new List<string>();
            // At 0.05 s a frame, the loop allows at most 50 seconds of play, and it stops early
            // once the success callback sets done.
            for (int i = 0; i < 1000 && !done; i++)
            {
                EngineStandIn.Frame(0.05f);
                // Each action name is recorded once, in the order it first appears, so the
                // assertion below proves that Eat was the only action the agent ran.
                if (agent.CurrentAction != null && !actions.Contains(agent.CurrentAction.Name))
                {
                    actions.Add(agent.CurrentAction.Name);
                }
            }

            Assert.True(done);
            Assert.Equal(0, failures);
            Assert.Equal(new[] { "Eat" }, actions);
            Assert.Same(table, grid.ResolveTileAtWorld(character.WorldPosition));
            Assert.True(food.Value > 50f, "food " + food.Value);
        }

        /// <summary>
        /// A Var with shared="ClassStay" binds the Study action's atoms through the domain's
        /// ClassStay: ConvertWorldToRealMinutes writes the class stay's game minutes in seconds and
        /// StayInClass waits that long.
        /// </summary>
        [Fact]
        public void TheStudyActionStaysTheGameMinutesConvertedToSeconds()
        {
            GameObject student = new GameObject("Student");
            student.SetActive(false);
            GoapDomain domain = student.AddComponent<GoapDomain>();
            SceneBuilder.Add<GoalSelector>(student, "goapAgent", student.AddComponent<GoapAgent>());
            AiData.ApplyTo(student, "Student");
            domain.Prepare();

            ConditionActionsSet learned = domain.ConditionActionsMap.Find("Learned");
            GoapAction study = null;
            // The loop keeps the last true-side action named Study; if there is none, study stays
            // null and the casts below throw.
            for (int i = 0; i < learned.GetActionCount(true); i++)
            {
                study = learned.GetAction(true, i).Name == "Study" ? learned.GetAction(true, i) : study;
            }
            ConvertWorldToRealMinutes convert = (ConvertWorldToRealMinutes)study.GetAtomActionAt(0);
            StayInClass stay = (StayInClass)study.GetAtomActionAt(1);
            // Only the conversion is started; it reads the seconds per game minute from the
            // constructor's resolver.
            convert.Start(student.GetComponent<GoapAgent>());

            Assert.Equal(40f, convert.gameWorldMinutes.Value);
            Assert.True(stay.duration.Value > 0f);
            // The test checks only that both atoms share the converted value and that it is
            // positive, not the exact number of seconds.
            Assert.Equal(convert.result.Value, stay.duration.Value);
        }
    }
}
