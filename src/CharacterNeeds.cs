/*
 * Holds a character's list of needs, indexes them by name, and advances them once per elapsed game
 * minute. Awake registers the component with the manager, builds the name map and resets every
 * need; Start reads the game-minute length and the world timeline. ExecuteUpdate returns early
 * until Start has set the timeline. The manager calls ExecuteUpdate every frame, and it turns
 * accumulated timeline time into whole-minute need updates. Serialize writes this component's
 * persisted properties followed by one Need element per need, and Deserialize matches each Need
 * child back to an existing need by its Name attribute.
 */
namespace Game {
    using System.Xml;
    using Common.Xml;
    using System.Collections.Generic;
    using Common;
    using Common.Time;
    using Common.Query;
    using UnityEngine;

    /// <summary>
    /// Manages all the needs of this <see cref="Character"/>.
    /// </summary>
    public class CharacterNeeds : AcademiaComponent {
        public const string FOOD = "Food";
        public const string BLADDER = "Bladder";
        public const string FUN = "Fun";
        public const string ENERGY = "Energy";
        public const string HYGIENE = "Hygiene";

        #region Serialized Data
        /// <summary>
        /// Configured needs, updated in list order each game minute; GetNeedAt indexes into this
        /// same list.
        /// </summary>
        [SerializeField]
        private List<Need> needs = new List<Need> ();
        #endregion

        #region Serialized Data To Save
        [SerializeField]
        private bool sleeping;
        [SerializeField]
        private float sleepPolledTime;
        [SerializeField]
        private float sleepDuration;
        [SerializeField]
        private int lastDrinkHour;

        #endregion Serialized Data To Save

        private float secondsPerGameMinute;
        private TimeReference timeReference;
        /// <summary>
        /// Timeline seconds carried over that have not yet added up to a full game minute.
        /// </summary>
        private float polledTime;

        /// <summary>
        /// Built from needs in Awake; when two needs share a name, the later one in the list
        /// replaces the earlier one here.
        /// </summary>
        private Dictionary<string, Need> needsMap = new Dictionary<string, Need> ();

        private InstanceWriter characterNeedsWriter = new InstanceWriter (typeof (CharacterNeeds));
        private InstanceWriter needWriter = new InstanceWriter (typeof (Need));
        private InstanceLoader characterNeedLoader = new InstanceLoader (typeof (CharacterNeeds));
        private InstanceLoader needLoader = new InstanceLoader (typeof (Need));

        #region State Serialized Data
        private bool eating;
        private float eatingPolledTime;
        #endregion State Serialized Data
        // Use this for initialization
        private void Awake () {
            // Register to the manager.
            CharacterNeedsManager.Instance.Add (this);

            // The map must exist before anything calls GetNeed, and that includes Deserialize and
            // the condition resolvers.
            PopulateNeedsMap ();
            ResetAll ();
        }

        private void PopulateNeedsMap () {
            for (int needCtr = 0; needCtr < needs.Count; needCtr++) {
                needsMap[needs[needCtr].Name] = needs[needCtr];
            }

            eating = false;
            eatingPolledTime = 0f;
            sleeping = false;
            sleepDuration = 0f;
            lastDrinkHour = 0;
        }

        private void OnDestroy () {
            // Unregister from the manager.
            CharacterNeedsManager.Instance.Remove (this);
        }

        /// <summary>
        /// Restores every need to its default value with a rate of minus its decrease rate, on top
        /// of the base reset.
        /// </summary>
        public override void ResetStates () {
            base.ResetStates ();
            for (int needCtr = 0; needCtr < needs.Count; needCtr++) {
                needs[needCtr].ResetRateOfChange ();
            }
            ResetAll ();
        }

        // Use this for initialization
        private void Start () {
            // Both are read in Start, so ExecuteUpdate stays idle until then because it bails out
            // on the null timeline.
            secondsPerGameMinute = QuerySystem.Query<float> ("GetSecondsPerGameMinute");
            timeReference = TimeReferencePool.GetInstance ().Get ("WorldTimeline");

            // Only rates that are about zero are reset, so a nonzero rate that was already set is
            // kept; a rate of 0 becomes -decreaseRate, for example -0.1.
            ResetRateOfChangeToAll ();
        }

        private void ResetRateOfChangeToAll () {
            for (int needCtr = 0; needCtr < needs.Count; needCtr++) {
                if (Comparison.TolerantEquals (needs[needCtr].RateOfChange, 0f)) {
                    needs[needCtr].ResetRateOfChange ();
                }
            }
        }

        public void ExecuteUpdate () {
            if (timeReference == null) {
                return;
            }

            // Example: with 0.5 s per game minute, a carried 0.3 s plus a 0.8 s delta gives 1.1 s,
            // so the loop runs two updates and leaves 0.1 s carried.
            polledTime += timeReference.DeltaTime;

            // A long frame catches up by running several minute updates in one call instead of
            // dropping any.
            while (polledTime >= secondsPerGameMinute) {
                polledTime -= secondsPerGameMinute;
                UpdateNeeds ();
            }
        }

        private void UpdateNeeds () {
            for (int needCtr = 0; needCtr < needs.Count; needCtr++) {
                needs[needCtr].Update ();
            }
        }

        public Need GetNeed (string name) {
            // Callers such as Deserialize and the danger-level resolver assert that the result is
            // not null, so an unknown name fails there.
            return needsMap.Find (name);
        }

        /// <summary>
        /// Resets all the needs to default.
        /// </summary>
        public void ResetAll () {
            for (int needCtr = 0; needCtr < needs.Count; needCtr++) {
                needs[needCtr].Reset ();
            }
        }

        /// <summary>
        /// Sets all to zero.
        /// </summary>
        public void SetAllToZero () {
            for (int needCtr = 0; needCtr < needs.Count; needCtr++) {
                // Goes through the Value setter, which clamps the value and records the previous
                // one, so Increasing reflects this change.
                needs[needCtr].Value = 0;
            }
        }

        public int Count {
            get { return needs.Count; }
        }

        public Need GetNeedAt (int index) {
            return needs[index];
        }

        #region Serialized Data Access
        [Persist]
        public bool Eating {
            get { return eating; }
            set { eating = value; }
        }

        [Persist]
        public float EatingPolledTime {
            get { return eatingPolledTime; }
            set { eatingPolledTime = value; }
        }

        [Persist (false)]
        public bool Sleeping {
            get { return sleeping; }
            set { sleeping = value; }
        }

        [Persist (0)]
        public float SleepPolledTime {
            get { return sleepPolledTime; }
            set { sleepPolledTime = value; }
        }

        [Persist (0)]
        public float SleepDuration {
            get { return sleepDuration; }
            set { sleepDuration = value; }
        }

        /// <summary>
        /// Gets or sets the last time this character drank.
        /// </summary>
        /// <value>
        /// The last drink hour.
        /// </value>
        [Persist (6)]
        public int LastDrinkHour {
            get { return lastDrinkHour; }
            set { lastDrinkHour = value; }
        }

        #endregion Serialized Data Access

        /// <summary>
        /// Restarts the sleep timer from zero; the assertion runs after the assignment and requires
        /// a positive duration.
        /// </summary>
        public void MarkAsSleeping (float duration) {
            Sleeping = true;
            sleepPolledTime = 0f;
            sleepDuration = duration;

            Assertion.Assert (sleepDuration > 0f);
        }

        public void EndSleeping () {
            // Only clears the flag; the sleep timer and duration keep their last values.
            Sleeping = false;
        }

        #region Serializable Methods
        /// <summary>
        /// Serializes the state of this instance through the given parameter <paramref name="writer"/>.
        /// </summary>
        /// <param name="writer">The writer to use for writing the state of this instance.</param>
        public override void Serialize (XmlWriter writer) {
            // Need elements are written between Start and End, which gives the nested layout that
            // Deserialize expects.
            characterNeedsWriter.Start (writer);
            characterNeedsWriter.WriteProperties (writer, this);

            for (int needCtr = 0; needCtr < needs.Count; needCtr++) {
                needWriter.Write (writer, needs[needCtr]);
            }
            characterNeedsWriter.End (writer);
        }

        /// <summary>
        /// Deserializes the state of this instance from the given parameter <paramref name="node"/>.
        /// This assumes that the XML is compliant with the specified node representation:
        /// <code>
        /// &lt;CharacterNeeds Eating=...&gt;
        ///    &lt;Need/&gt;
        /// &lt;/CharacterNeeds&gt;
        /// </code>
        /// </summary>
        /// <param name="node">The node holding the serialized state of this instance.</param>
        public override void Deserialize (SimpleXmlNode node) {
            // The node must be this component's own element, not one of its Need children.
            Assertion.Assert (node.TagName.Equals ("CharacterNeeds"));

            // Loads this component's own persisted attributes before the child needs.
            characterNeedLoader.Load (node, this);

            for (int childCtr = 0; childCtr < node.Children.Count; childCtr++) {
                SimpleXmlNode childNode = node.Children[childCtr];

                // Children with any other tag are ignored, and the order of Need children does not
                // matter.
                if (childNode.TagName.Equals ("Need")) {
                    // The need must already exist in the map, so saved data can only update
                    // configured needs, never add new ones.
                    Need need = GetNeed (childNode.GetAttribute ("Name"));
                    Assertion.AssertNotNull (need);

                    needLoader.Load (childNode, need);
                }

            }
        }
        #endregion Serializable Methods
    }
}
