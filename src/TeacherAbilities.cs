/*
 * Keeps a teacher's named ability scores in an inspector-editable list plus a dictionary keyed by
 * Id for lookup. The dictionary is rebuilt from the list in Awake and kept in step by Add, while
 * ResetStates empties both. Saving writes the component's own properties followed by one entry per
 * ability; loading updates abilities with matching Ids and adds new ones for the rest.
 */
using System.Collections.Generic;
using Common;
using Common.Xml;
using UnityEngine;

namespace Game {
    public class TeacherAbilities : AcademiaComponent {
        [SerializeField] private List<TeacherAbility> list =
            new List<TeacherAbility>();

        /// <summary>
        /// Filled from list in Awake; when Ids repeat, the later list entry wins in the map while
        /// the list keeps both.
        /// </summary>
        private Dictionary<string, TeacherAbility> abilitiesMap =
            new Dictionary<string, TeacherAbility>();

        private InstanceWriter teacherAbilitiesWriter =
            new InstanceWriter(typeof(TeacherAbilities));

        private InstanceWriter abilityWriter =
            new InstanceWriter(typeof(TeacherAbility));

        private InstanceLoader teacherAbilitiesLoader =
            new InstanceLoader(typeof(TeacherAbilities));

        private InstanceLoader abilityLoader =
            new InstanceLoader(typeof(TeacherAbility));

        private void Awake() {
            PopulateAbilitiesMap();
        }

        public override void ResetStates() {
            base.ResetStates();
            list.Clear();
            abilitiesMap.Clear();
        }

        private void PopulateAbilitiesMap() {
            for (int i = 0; i < list.Count; ++i) {
                abilitiesMap[list[i].Id] = list[i];
            }
        }

        public void Add(TeacherAbility ability) {
            list.Add(ability);
            abilitiesMap[ability.Id] = ability;
        }

        public TeacherAbility GetAbility(string name) {
            // Returns null when no ability has that Id, which Deserialize relies on to decide
            // whether to create one.
            return abilitiesMap.Find(name);
        }

        public override void Serialize(
                System.Xml.XmlWriter writer) {
            teacherAbilitiesWriter.Start(writer);
            teacherAbilitiesWriter.WriteProperties(writer, this);
            for (int i = 0; i < list.Count; ++i) {
                abilityWriter.Write(writer, list[i]);
            }

            teacherAbilitiesWriter.End(writer);
        }

        public override void Deserialize(SimpleXmlNode node) {
            // Only a TeacherAbilities element is accepted here; children with other tag names are
            // skipped below.
            Assertion.Assert(node.TagName.Equals("TeacherAbilities"));
            teacherAbilitiesLoader.Load(node, this);
            for (int i = 0; i < node.Children.Count; ++i) {
                SimpleXmlNode child = node.Children[i];
                if (!child.TagName.Equals("TeacherAbility")) {
                    continue;
                }
                TeacherAbility ability =
                    GetAbility(child.GetAttribute("Id"));
                if (ability == null) {
                    // A new ability goes through Add so it is in both the list and the map before
                    // its saved values are loaded into it.
                    ability = new TeacherAbility(
                        child.GetAttribute("Id")
                    );
                    Add(ability);
                }
                Assertion.AssertNotNull(ability);
                abilityLoader.Load(child, ability);
            }
        }
    }

    [System.Serializable]
    public class TeacherAbility {
        [SerializeField] private string id;
        [SerializeField] private int points;

        public TeacherAbility() {
        }

        public TeacherAbility(string id) {
            this.id = id;
        }

        [Persist]
        public string Id {
            get => id;
            set => id = value;
        }

        [Persist]
        public int Points {
            get => points;
            set => points = value;
        }

        /// <summary>
        /// The integer overload of UnityEngine.Random.Range excludes max, so Prepare(1, 5) gives a
        /// value from 1 to 4.
        /// </summary>
        public void Prepare(int min, int max) {
            points = UnityEngine.Random.Range(min, max);
        }
    }
}
