namespace Game {
    using Common;
    using UnityEngine;
    using System;
    using UniRx;

    /// <summary>
    /// An object that represents a need for a <see cref="Character"/>.
    /// </summary>
    [Serializable]
    public class Need {
        public const string FOOD = "Food";
        public const string BLADDER = "Bladder";
        public const string FUN = "Fun";
        public const string ENERGY = "Energy";
        public const string HYGIENE = "Hygiene";

        #region Serialized Data
        /// <summary>
        /// Key used by CharacterNeeds.GetNeed and to match saved Need elements.
        /// </summary>
        [SerializeField]
        private string name;
        [SerializeField]
        private float rateOfChange;
        [Tooltip ("Given two needs that have equal value, priority will break the equality. The need that has higher priority wins.")]
        [SerializeField]
        private int priority;
        [SerializeField]
        private float defaultValue = 100f;
        [SerializeField]
        private float decreaseRate = 0.1f;
        [Tooltip ("When the need reaches this point, the character requires to satisfy the need on free time.")]
        [SerializeField]
        private float lowLevel = 40f;
        [Tooltip ("When the need reaches this point, the character might require to satisfy this need.")]
        [SerializeField]
        private float dangerLevel = 20f;

        /// <summary>
        /// Reactive so that observers added by AddObserver hear every change.
        /// </summary>
        [SerializeField]
        private ReactiveProperty<float> needValue = new ReactiveProperty<float> ();
        #endregion Serialized Data

        /// <summary>
        /// Value before the most recent set through Value, used by Increasing.
        /// </summary>
        private float previousValue;

        public void Reset () {
            // Writes the backing property directly, so there is no clamp and previousValue is left
            // unchanged.
            needValue.Value = defaultValue;
            this.ResetRateOfChange ();
        }

        public void ResetRateOfChange () {
            // Stored as a negative number so that Update drains the need.
            rateOfChange = -decreaseRate;
        }

        /// <summary>
        /// Causes the rate of change of this need to take action. This needs to be called constantly.
        /// </summary>
        public void Update () {
            // Called once per game minute. Example: the default 0.1 drain takes a full 100 to 0 in
            // 1000 game minutes.
            Value += rateOfChange;
        }

        #region Serialized Data Properties
        /// <summary>
        /// Gets or sets the name of this instance.
        /// </summary>
        /// <value>The name of this instance.</value>
        [Persist]
        public string Name {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Gets or sets the value of this instance.
        /// </summary>
        /// <value>The value.</value>
        [Persist]
        public float Value {
            get { return needValue.Value; }
            set {
                // Recorded before the clamp so Increasing compares against the stored value.
                previousValue = needValue.Value;
                // Every write through Value stays within 0..100, whatever amount was added or
                // deducted.
                needValue.Value = Mathf.Clamp (value, 0f, 100f);
            }
        }

        public bool Increasing {
            // An unchanged value, such as one held at a clamp limit, reads as not increasing.
            get { return needValue.Value > previousValue; }
        }

        /// <summary>
        /// Gets or sets the rate of change of this instance.
        /// </summary>
        /// <value>
        /// The rate of change of this instance.
        /// </value>
        [Persist]
        public float RateOfChange {
            get { return rateOfChange; }
            set { rateOfChange = value; }
        }

        /// <summary>
        /// Gets or sets the default value of this need.
        /// </summary>
        /// <value>
        /// The default value.
        /// </value>
        [Persist]
        public float DefaultValue {
            get { return defaultValue; }
            set { defaultValue = value; }
        }

        /// <summary>
        /// Gets or sets the low level value of this instance.
        /// </summary>
        /// <value>
        /// The low level value.
        /// </value>
        [Persist]
        public float LowLevel {
            get { return lowLevel; }
            set { lowLevel = value; }
        }

        /// <summary>
        /// Gets or sets the danger level value of this instance.
        /// </summary>
        /// <value>
        /// The danger level.
        /// </value>
        [Persist]
        public float DangerLevel {
            get { return dangerLevel; }
            set { dangerLevel = value; }
        }

        /// <summary>
        /// Gets or sets the default priority to use when comparing other needs that have equal values.
        /// </summary>
        /// <value>
        /// The priority.
        /// </value>
        [Persist]
        public int Priority {
            get { return priority; }
            set { priority = value; }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="Need"/> is low in value.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is low level; otherwise, <c>false</c>.
        /// </value>
        public bool IsLowLevel {
            get {
                // Inclusive and tolerant, so a value equal to the threshold counts as low.
                return Comparison.TolerantLesserThanOrEquals (Value, lowLevel);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="Need"/> is in danger.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is danger level; otherwise, <c>false</c>.
        /// </value>
        public bool IsDangerLevel {
            get {
                return Comparison.TolerantLesserThanOrEquals (Value, dangerLevel);
            }
        }

        /// <summary>
        /// Gets or sets the decrease rate.
        /// </summary>
        /// <value>The decrease rate.</value>
        [Persist]
        public float DecreaseRate {
            get { return decreaseRate; }
            set { decreaseRate = value; }
        }
        #endregion Serialized Data Properties

        /// <summary>
        /// Adds the specified <paramref name="amount"/>.
        /// </summary>
        /// <param name="amount">The amount to add.</param>
        public void Add (float amount) {
            // The direction comes from the method, so the amount must never be negative.
            Assertion.Assert (amount >= 0);
            Value += amount;
        }

        /// <summary>
        /// Deduct the specified <paramref name="amount"/>.
        /// </summary>
        /// <param name="amount">The amount to deduct.</param>
        public void Deduct (float amount) {
            Assertion.Assert (amount >= 0);
            Value -= amount;
        }

        public void AddObserver (Action<float> observer) {
            // The returned subscription is not kept, so the observer stays attached for the life
            // of the property. UniRx sends the current value at once on subscribe.
            needValue.Subscribe (observer);
        }
    }
}
