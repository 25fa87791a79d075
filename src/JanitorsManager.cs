/*
 * Manages the janitor characters. A hire signal takes a janitor from the prefab pool, places it on
 * the given tile, sets up its looks, schedule, route agent and Janitor component, adds it and
 * charges the yearly salary; a fire signal removes it. Hour changes go to every janitor's
 * schedule, and day changes reset each janitor's daily random-clean flag. The janitor count and
 * list are queries registered in Awake and removed in OnDestroy. Saving and loading go janitor by
 * janitor.
 */
using Common;
using Common.Query;
using Common.Signal;
using Common.Xml;
using System.Xml;
using UnityEngine;

namespace Game
{
    internal class JanitorsManager : CharacterTypeManager<Janitor>
    {
        [SerializeField]
        private TaskManager tasksManager;

        [SerializeField]
        private DirtManager dirtManager;

        [SerializeField]
        private PrefabManager pool;

        [SerializeField]
        private RouteAssignmentManager routeManager;

        private const string JANITOR_PREFAB = "Janitor";

        private IdGenerator idGenerator = new IdGenerator();

        protected override void Awake()
        {
            base.Awake();

            // All four references must be set in the inspector; Hire and Load pass them on to each
            // janitor.
            Assertion.AssertNotNull(tasksManager);
            Assertion.AssertNotNull(dirtManager);
            Assertion.AssertNotNull(pool);
            Assertion.AssertNotNull(routeManager);

            AddSignalListener(GameSignals.HIRE_JANITOR, Hire);
            AddSignalListener(GameSignals.FIRE_JANITOR, Fire);
            AddSignalListener(GameSignals.HOUR_CHANGED, OnHourChanged);
            AddSignalListener(GameSignals.DAY_CHANGED, OnDayChanged);

            QuerySystem.RegisterResolver("GetJanitorCount", (IQueryRequest request) => {
                return CharacterCount;
            });

            QuerySystem.RegisterResolver("GetAllJanitors", (IQueryRequest request) => {
                return Characters;
            });
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            QuerySystem.RemoveResolver("GetJanitorCount");
            QuerySystem.RemoveResolver("GetAllJanitors");
        }

        private void Hire(ISignalParameters parameters)
        {
            Tile tile = parameters.GetParameter("Tile") as Tile;

            GameObject janitorObject = pool.Request(JANITOR_PREFAB);
            janitorObject.transform.position = tile.Cell.BottomCenterWorldPosition;
            ResetCommonComponents(janitorObject);

            var character = janitorObject.GetComponent<Character>();
            // Move speed varies per hire between 0.45 and 0.55.
            character.MoveSpeed = UnityEngine.Random.Range(0.45f, 0.55f);
            character.Gender = Gender.ResolveRandomGender();

            character.CharacterName = NamesPool.GetRandomNameByGender(character.Gender.Id);
            
            HandsManager.AddHands(character);

            var characterView = janitorObject.GetComponent<CharacterView>();
            characterView.Type = JANITOR_PREFAB;
            characterView.FaceType = "Generic";
            characterView.Gender = character.Gender.Id;
            // Face and head use the body's gender id so the whole view shows one gender.
            characterView.FaceGender = characterView.Gender;
            characterView.HeadGender = characterView.Gender;

            var schedule = janitorObject.GetComponent<Schedule>();
            SetDefaultSchedule(schedule);
            
            var routeAgent = janitorObject.GetComponent<RouteAgent>();
            routeAgent.Init(routeManager);

            var janitor = janitorObject.GetComponent<Janitor>();
            // The janitor gets its task and dirt managers before it is added to the managed list.
            janitor.Init(tasksManager, dirtManager);
            
            Add(janitor);

            // Charges the janitor's yearly salary at hire time, labelled with the translated
            // prefab name, then announces the new staff member.
            Signal signal = GameSignals.USE_FUNDS;
            signal.ClearParameters();
            signal.AddParameter("Value", StaffType.JANITOR.YearlySalary);
            signal.AddParameter("Item", LocalizationCenter.GetTranslation(JANITOR_PREFAB));
            signal.Dispatch();

            GameSignals.STAFF_ADDED.Dispatch();
        }

        /// <summary>
        /// Default day: work 7 to 13, lunch 13 to 14, work 14 to 17, sorted after adding.
        /// </summary>
        private void SetDefaultSchedule(Schedule schedule)
        {
            schedule.Add(null, 7, 13, "Work");
            schedule.Add(null, 13, 14, "Lunch");
            schedule.Add(null, 14, 17, "Work");
            schedule.Sort();
        }

        private void Fire(ISignalParameters parameters)
        {
            GameObject characterObject = parameters.GetParameter("CharacterObject") as GameObject;
            Janitor janitor = characterObject.GetComponent<Janitor>();
            Assertion.AssertNotNull(janitor);
            Remove(janitor);
        }

        private void OnHourChanged(ISignalParameters parameters)
        {
            // The hour parameter must be a boxed int, or the unboxing cast fails.
            int hour = (int)parameters.GetParameter("Hour");

            for (int i = 0; i < CharacterCount; i++)
            {
                Janitor janitor = GetCharacterByIndex(i);
                janitor.Schedule.RememberTime(hour);
            }
        }

        private void OnDayChanged(ISignalParameters parameters)
        {
            for (int i = 0; i < CharacterCount; i++)
            {
                Janitor janitor = GetCharacterByIndex(i);
                // Clears the per-day flag on every janitor.
                janitor.CleanedRandomTile = false;
            }
        }

        /// <summary>
        /// Each janitor writes its own element; Deserialize reads back only children tagged
        /// Janitor.
        /// </summary>
        public override void Serialize(XmlWriter writer)
        {
            for (int i = 0; i < CharacterCount; i++)
            {
                GetCharacterByIndex(i).Serialize(writer);
            }
        }

        public override void Deserialize(SimpleXmlNode node)
        {
            for (int i = 0; i < node.Children.Count; i++)
            {
                SimpleXmlNode child = node.Children[i];
                if (child.TagName.Equals(JANITOR_PREFAB))
                {
                    Load(child);
                }
            }
        }

        /// <summary>
        /// Wires the managers, route agent and hands before Deserialize, then applies the saved
        /// state, without the random looks and default schedule that Hire sets.
        /// </summary>
        private void Load(SimpleXmlNode node)
        {
            GameObject janitorObject = pool.Request(JANITOR_PREFAB);
            Janitor janitor = janitorObject.GetComponent<Janitor>();
            janitor.Init(tasksManager, dirtManager);
            
            var routeAgent = janitorObject.GetComponent<RouteAgent>();
            routeAgent.Init(routeManager);
            
            HandsManager.AddHands(janitor.Character);
            
            janitor.Deserialize(node);

            // A save with no gender falls back to the gender id stored on the character view.
            if (janitor.Character.Gender == Gender.NONE)
            {
                var characterView = janitorObject.GetComponent<CharacterView>();
                janitor.Character.Gender = Gender.Convert(characterView.Gender);
            }

            Add(janitor);
        }
    }
}
