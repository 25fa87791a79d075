/*
 * Derives an integer condition score for a character from its needs. Each config set maps one
 * need's current value to a band that carries a signed effect. The score is a base plus the
 * effects of every matching band; the base is the fixed defaultValue, or the carried internalValue
 * when resetting is off. The result is held in a reactive property that observers and the
 * serialized finalConditionValue follow. Recomputes are driven by changes to one observed need,
 * but run only after more than 3 or 4 seconds have built up since the last one. Effect records are
 * taken from a shared pool, cached by need name and overwritten on each recompute.
 */
using System.Collections.Generic;

using UnityEngine;

using UniRx;

using Common.Utils;
using Common;

namespace Game {

    /// <summary>
    /// Awake fetches CharacterNeeds from the same object, so Unity is made to add it alongside this
    /// component.
    /// </summary>
    [RequireComponent(typeof(CharacterNeeds))]
    public abstract class CharacterCondition : AcademiaComponent{

        #region Members
        [SerializeField]
        private string needToObserve;

        [SerializeField]
        private int defaultValue = 50;

        [SerializeField]
        private int finalConditionValue;

        /// <summary>
        /// Written only by the ConditionValue setter, and read by Increasing for its comparison.
        /// </summary>
        private int previousConditionValue;

        /// <summary>
        /// When true, each recompute starts from defaultValue. When false, it starts from
        /// internalValue, which UpdateInternalValue carries forward between recomputes.
        /// </summary>
        [SerializeField]
        private bool useResettingValue = true;

        #region Amortized Computation Members (For Performance Improvement)
        /// <summary>
        /// Elapsed time summed from the gaps between need-change notifications since the last
        /// recompute.
        /// </summary>
        private float polledTime;
        /// <summary>
        /// Holds the Time.time of the previous notification, so the next notification can add the
        /// gap to polledTime.
        /// </summary>
        private float timeSinceLastCheck;

        // In seconds.
        private float computeDuration;
        #endregion

        /// <summary>
        /// Base for the non-resetting computation; it starts at MAX_VALUE.
        /// </summary>
        [SerializeField]
        private int internalValue = MAX_VALUE;

        [SerializeField]
        private NeedConditionEffectConfigSet[] configSets;

        /// <summary>
        /// Every effect created by ResolveEffect, in creation order, kept alongside effectMap.
        /// </summary>
        [SerializeField]
        private List<ConditionEffect> activeEffects = new List<ConditionEffect>();

        private CharacterNeeds needs;

        private UniRx.ReactiveProperty<int> conditionValue =
            new UniRx.ReactiveProperty<int>();

        private Dictionary<string, ConditionEffect> effectMap =
            new Dictionary<string, ConditionEffect>();
        #endregion

        public const int MAX_VALUE = 100;

        /// <summary>
        /// Static pool shared by all CharacterCondition instances, from which ResolveEffect takes
        /// new effect records.
        /// </summary>
        private static readonly Pool<ConditionEffect> POOL =
            new Pool<ConditionEffect>();

        #region Constructors

        protected CharacterCondition() {

        }

        protected virtual void Awake() {

            needs = GetComponent<CharacterNeeds>();
            Assertion.AssertNotNull(needs);
        }

        protected virtual void OnDestroy() {

        }

        protected virtual void Start() {

            // Seeds the timestamp so that the first need notification measures elapsed time from
            // Start.
            timeSinceLastCheck = Time.time;

            // Keeps the serialized finalConditionValue in step with the reactive value, including
            // the current value emitted at subscription.
            conditionValue.Subscribe((int value) => {
                finalConditionValue = value;
            });

            ResetComputeDuration();

            // Computes an initial score straight away instead of waiting for the first amortized
            // recompute.
            conditionValue.Value = ComputeConditionValue();

            // With no observed need configured, the score is never recomputed automatically; only
            // UpdateInternalValue changes it afterwards.
            if (!string.IsNullOrEmpty(needToObserve)) {
                Need need = needs.GetNeed(this.needToObserve);
                Assertion.AssertNotNull(need);
                need.AddObserver(OnNeedChanged);
            }
        }

        private void ResetComputeDuration() {
            // The int overload of Random.Range excludes its upper bound, so each interval is
            // either 3 or 4 seconds, picked again after every recompute.
            computeDuration = Random.Range(3, 5);
        }

        private void OnNeedChanged(float needValue) {

            // Example: with computeDuration 3 and the last check at t=10, notifications at 11.5
            // and 13.2 give polledTime 1.5 and then 3.2. The second exceeds 3, so it triggers a
            // recompute, zeroes the sum and picks a new duration.
            this.polledTime += Time.time - timeSinceLastCheck;
            this.timeSinceLastCheck = Time.time;

            if (this.polledTime > this.computeDuration) {
                conditionValue.Value = ComputeConditionValue();
                this.polledTime = 0f;
                ResetComputeDuration();
            }
        }

        #endregion

        #region Properties

        public int ConditionValue {
            get { return this.conditionValue.Value; }
            private set {
                // Stores the old value before overwriting it, so Increasing has a value to compare
                // against.
                previousConditionValue = conditionValue.Value;
                conditionValue.Value = value;
            }
        }

        public bool Increasing {
            get { return conditionValue.Value > previousConditionValue; }
        }

        [Persist(MAX_VALUE)]
        public int InternalValue {
            get { return internalValue; }
            set { internalValue = value; }
        }
        #endregion

        #region Methods

        protected virtual int ComputeConditionValue() {
            return useResettingValue ? ComputeResettingConditionValue() : ComputeNonResettingConditionValue();
        }

        protected virtual int ComputeResettingConditionValue() {

            // Example: defaultValue 50 with two sets whose matching bands carry -10 and +5 gives
            // 45. A set with no matching band adds nothing, and no clamping happens here.
            int value = this.defaultValue;

            for (int a = 0; a < this.configSets.Length; a++) {

                NeedConditionEffectConfigSet set = this.configSets[a];
                // The need named by each set must exist on CharacterNeeds, because its value is
                // read directly; that value selects at most one band.
                Need need = needs.GetNeed(set.NeedName);
                NeedConditionEffectConfig config = set.Resolve(need.Value);

                if (config != null) {

                    // One effect record per need is reused across recomputes and overwritten with
                    // the matching band's description and effect.
                    ConditionEffect effect = ResolveEffect(set.NeedName);
                    effect.Description = config.Description;
                    effect.Effect = config.Effect;

                    value += effect.Effect;
                }
            }

            return value;
        }

        protected virtual int ComputeNonResettingConditionValue() {

            // Same accumulation as the resetting variant, but starting from the carried
            // internalValue; for example, 70 plus effects -10 and +5 gives 65.
            int value = this.internalValue;

            for (int a = 0; a < this.configSets.Length; a++) {

                NeedConditionEffectConfigSet set = this.configSets[a];
                Need need = needs.GetNeed(set.NeedName);
                NeedConditionEffectConfig config = set.Resolve(need.Value);

                if (config != null) {

                    ConditionEffect effect = ResolveEffect(set.NeedName);
                    effect.Description = config.Description;
                    effect.Effect = config.Effect;

                    value += effect.Effect;
                }
            }

            return value;
        }

        #region Methods (Internal)

        /// <summary>
        /// Recomputes the score, clamps it to 0..100 and publishes it. It then stores the score
        /// plus recoveryValue, clamped again, as the base for the next non-resetting compute.
        /// Example: a raw score of 108 is published as 100, and with recoveryValue -15
        /// internalValue becomes 85.
        /// </summary>
        public void UpdateInternalValue(int recoveryValue) {

            conditionValue.Value = Mathf.Clamp(ComputeConditionValue(), 0, CharacterCondition.MAX_VALUE);
            internalValue = conditionValue.Value;

            internalValue += recoveryValue;
            internalValue = Mathf.Clamp(internalValue, 0, CharacterCondition.MAX_VALUE);
        }

        /// <summary>
        /// Restores the full base only; the published score stays as it is until the next
        /// recompute.
        /// </summary>
        public void ResetInternalValue() {
            internalValue = MAX_VALUE;
        }
        #endregion

        /// <summary>
        /// Returns the single effect record for a need name, taking one from the pool and
        /// registering it in both collections on first use. Later calls with the same id return
        /// that same instance.
        /// </summary>
        private ConditionEffect ResolveEffect(string id) {

            // <Optimization>
            ConditionEffect effect = effectMap.Find(id);
            if (effect != null) {
                return effect;
            }
            // </Optimization>

            effect = POOL.Request();
            effect.Id = id;

            effectMap[id] = effect;
            activeEffects.Add(effect);

            return effect;
        }

        /// <summary>
        /// Per UniRx ReactiveProperty, an observer also receives the current value when it
        /// subscribes.
        /// </summary>
        protected void AddConditionValueObserver(System.Action<int> observer) {
            conditionValue.Subscribe(observer);
        }
        #endregion
    }

    /// <summary>
    /// Per-need record of the description and the signed amount that a condition band contributes
    /// to the score.
    /// </summary>
    [System.Serializable]
    public class ConditionEffect {

        #region Members
        [SerializeField]
        private string id;

        [SerializeField]
        private string description;

        [SerializeField]
        private object[] descriptionParams;

        [SerializeField]
        private int effect;
        #endregion

        #region Constructors

        public ConditionEffect() {

        }

        public ConditionEffect(string id, string description, int effect, object[] descriptionParams) {
            this.id = id;
            this.description = description;
            this.effect = effect;
            this.descriptionParams = descriptionParams;
        }
        #endregion

        #region Properties

        public string Id {
            get { return id; }
            set { id = value; }
        }

        public string Description {
            get { return description; }
            set { description = value; }
        }

        public int Effect {
            get { return effect; }
            set { effect = value; }
        }

        public object[] DescriptionParams {
            get { return descriptionParams; }
            set { descriptionParams = value; }
        }
        #endregion
    }

    /// <summary>
    /// Keyed collection of effects whose sum over a base value gives a score. The map is used for
    /// lookup and summing, and the list mirrors it as a field Unity can serialize.
    /// </summary>
    [System.Serializable]
    public class ConditionEffectManager {

        #region Members
        [SerializeField]
        private List<ConditionEffect> effectList = new List<ConditionEffect>();

        private Dictionary<string, ConditionEffect> effectMap =
            new Dictionary<string, ConditionEffect>();
        #endregion

        #region Constructors

        public void Add(ConditionEffect effect) {

            // A duplicate id fails the assertion instead of replacing the existing effect.
            Assertion.Assert(!this.effectMap.ContainsKey(effect.Id));

            this.effectMap[effect.Id] = effect;
            this.effectList.Add(effect);
        }

        public ConditionEffect Get(string id) {
            return this.effectMap.Find(id);
        }

        public void Remove(string id) {

            // Removing an unknown id changes neither collection.
            ConditionEffect effect = Get(id);

            if (effect != null) {
                this.effectList.Remove(effect);
            }

            this.effectMap.Remove(id);
        }

        /// <summary>
        /// Example: base 50 with effects -10 and +20 returns 60, and an empty manager returns the
        /// base unchanged.
        /// </summary>
        public int Compute(int baseValue) {

            int value = baseValue;

            foreach (KeyValuePair<string, ConditionEffect> pair in this.effectMap) {
                value += pair.Value.Effect;
            }

            return value;
        }

        public IEnumerable<ConditionEffect> Effects {
            get { return effectMap.Values; }
        }

        public void Clear() {

            this.effectMap.Clear();
            this.effectList.Clear();
        }
        #endregion
    }

    /// <summary>
    /// One band of a need's value range, inclusive at both ends, together with the signed effect it
    /// applies to the condition score.
    /// </summary>
    [System.Serializable]
    public class NeedConditionEffectConfig {

        [SerializeField]
        private float minValue;

        [SerializeField]
        private float maxValue;

        [SerializeField]
        private string description;

        [SerializeField]
        [Tooltip("Specify negative for negative effect to motivation.")]
        private int effect;

        #region Properties
        public float MinValue {
            get {
                return minValue;
            }
        }

        public float MaxValue {
            get {
                return maxValue;
            }
        }

        public string Description {
            get {
                return description;
            }
        }

        public int Effect {
            get {
                return effect;
            }
        }
        #endregion
    }

    [System.Serializable]
    public class NeedConditionEffectConfigSet {

        #region Members
        [SerializeField]
        private string need;

        [SerializeField]
        private NeedConditionEffectConfig[] configList;
        #endregion

        #region Properties

        public string NeedName {
            get { return need; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Returns the first band whose inclusive range contains the value, using the tolerant
        /// comparisons, so overlapping bands resolve in list order; returns null when none match.
        /// Example: bands 0-30 and 30-60 both contain 30, and the first one is returned.
        /// </summary>
        public NeedConditionEffectConfig Resolve(float needValue) {

            for (int a = 0; a < configList.Length; a++) {

                NeedConditionEffectConfig config = configList[a];

                if (Comparison.TolerantLesserThanOrEquals(config.MinValue, needValue) &&
                    Comparison.TolerantLesserThanOrEquals(needValue, config.MaxValue)) {
                    return config;
                }
            }

            return null;
        }
        #endregion
    }
}
