/*
 * Hire and Fire run on the HIRE_PRINCIPAL and FIRE_PRINCIPAL signals: Hire takes a pooled prefab,
 * sets it up and passes it to Add, and Fire passes the principal to Remove. HOUR_CHANGED is
 * forwarded to every principal's schedule, and the GET_PRINCIPAL_COUNT query returns
 * CharacterCount. Saving writes one element per principal. Loading rebuilds a principal for each
 * child tagged "Principal" through the same Add, so loaded principals also request an office.
 */
using System.Xml;
using Common.Query;
using Common.Signal;
using Common.Xml;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Hires, fires, loads and saves the principal. HirePrincipalInputProcess lets a hire through
    /// only while GetPrincipalCount is 0. Every added principal asks for an office with
    /// REQUEST_OFFICE, carrying its object under "OfficeOccupant".
    /// </summary>
    internal class PrincipalManager : CharacterTypeManager<Principal>
    {
        [SerializeField]
        private PrefabManager pool;

        private const string PRINCIPAL_PREFAB = "Principal";

        protected override void Awake()
        {
            base.Awake();

            Assertion.AssertNotNull(pool);

            AddSignalListener(GameSignals.HIRE_PRINCIPAL, Hire);
            AddSignalListener(GameSignals.FIRE_PRINCIPAL, Fire);
            AddSignalListener(GameSignals.HOUR_CHANGED, OnHourChanged);

            // The resolver is removed again in OnDestroy, so the query stops reaching this manager
            // once it is destroyed.
            QuerySystem.RegisterResolver(QueryIds.GET_PRINCIPAL_COUNT, request => CharacterCount);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            QuerySystem.RemoveResolver(QueryIds.GET_PRINCIPAL_COUNT);
        }

        /// <summary>
        /// Looks and name come before Add, because Add announces the principal. The yearly salary
        /// is charged once, at hire.
        /// </summary>
        private void Hire(ISignalParameters parameters)
        {
            Tile tile = parameters.GetParameter("Tile") as Tile;

            GameObject principalObject = pool.Request(PRINCIPAL_PREFAB);
            // The principal appears at the bottom center of the cell of the tile sent with the
            // hire signal.
            principalObject.transform.position = tile.Cell.BottomCenterWorldPosition;
            ResetCommonComponents(principalObject);

            Character character = principalObject.GetComponent<Character>();
            // The walk speed is drawn uniformly between 0.45 and 0.55.
            character.MoveSpeed = Random.Range(0.45f, 0.55f);
            character.Gender = Gender.ResolveRandomGender();
            // The name pool is keyed by the gender id chosen on the line before, so the gender
            // must be set first.
            character.CharacterName = NamesPool.GetRandomNameByGender(character.Gender.Id);

            HandsManager.AddHands(character);

            CharacterView view = principalObject.GetComponent<CharacterView>();
            // The view type reuses the prefab key. The face, head and body all take the
            // character's gender id, so they match.
            view.Type = PRINCIPAL_PREFAB;
            view.FaceType = "Generic";
            view.Gender = character.Gender.Id;
            view.FaceGender = view.Gender;
            view.HeadGender = view.Gender;

            SetDefaultSchedule(principalObject.GetComponent<Schedule>());

            Add(principalObject.GetComponent<Principal>());

            // USE_FUNDS is a shared signal, so parameters left from an earlier dispatch are
            // cleared before the salary ("Value") and the translated item name ("Item") are added.
            Signal signal = GameSignals.USE_FUNDS;
            signal.ClearParameters();
            signal.AddParameter("Value", StaffType.PRINCIPAL.YearlySalary);
            signal.AddParameter("Item", LocalizationCenter.GetTranslation(PRINCIPAL_PREFAB));
            signal.Dispatch();

            GameSignals.STAFF_ADDED.Dispatch();
        }

        /// <summary>
        /// Work 7 to 13 and 14 to 16 with lunch 13 to 14.
        /// </summary>
        private void SetDefaultSchedule(Schedule schedule)
        {
            schedule.Add(null, 7, 13, "Work");
            schedule.Add(null, 13, 14, "Lunch");
            schedule.Add(null, 14, 16, "Work");
            schedule.Sort();
        }

        protected override void Add(Principal principal)
        {
            // The base manager registers the principal before the office request is sent.
            base.Add(principal);

            Signal signal = GameSignals.REQUEST_OFFICE;
            signal.ClearParameters();
            signal.AddParameter(Params.OFFICE_OCCUPANT, principal.gameObject);
            signal.Dispatch();
        }

        private void Fire(ISignalParameters parameters)
        {
            // Fire expects the GameObject under "CharacterObject"; the assertion catches an object
            // without a Principal.
            GameObject characterObject = parameters.GetParameter("CharacterObject") as GameObject;
            Principal principal = characterObject.GetComponent<Principal>();
            Assertion.AssertNotNull(principal);
            Remove(principal);
        }

        private void OnHourChanged(ISignalParameters parameters)
        {
            // The hour arrives boxed and is cast to int. Every current principal's schedule then
            // remembers it, and Recycle makes the schedule forget it again.
            int hour = (int)parameters.GetParameter("Hour");
            for (int i = 0; i < CharacterCount; ++i)
            {
                GetCharacterByIndex(i).Schedule.RememberTime(hour);
            }
        }

        /// <summary>
        /// Only principal elements are written here, with no wrapper. Each principal nests its
        /// sibling components inside its own element.
        /// </summary>
        public override void Serialize(XmlWriter writer)
        {
            for (int i = 0; i < CharacterCount; ++i)
            {
                GetCharacterByIndex(i).Serialize(writer);
            }
        }

        public override void Deserialize(SimpleXmlNode node)
        {
            for (int i = 0; i < node.Children.Count; ++i)
            {
                // Children whose tag is not the prefab key "Principal" are ignored, so a save can
                // hold other elements beside the principals.
                if (node.Children[i].TagName.Equals(PRINCIPAL_PREFAB))
                {
                    Load(node.Children[i]);
                }
            }
        }

        /// <summary>
        /// Saves without a gender take it from the stored view gender.
        /// </summary>
        private void Load(SimpleXmlNode node)
        {
            GameObject principalObject = pool.Request(PRINCIPAL_PREFAB);
            Principal principal = principalObject.GetComponent<Principal>();
            // Hands are attached before the saved state is applied, the same way Hire attaches
            // them.
            HandsManager.AddHands(principal.Character);

            principal.Deserialize(node);
            if (principal.Character.Gender == Gender.NONE)
            {
                CharacterView view = principalObject.GetComponent<CharacterView>();
                principal.Character.Gender = Gender.Convert(view.Gender);
            }

            // The principal is added only after deserializing, so the office request carries the
            // fully loaded object.
            Add(principal);
        }
    }
}
