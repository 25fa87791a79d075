/*
 * Holds a character's discipline score: a base value, which Add and Deduct keep between 0 and
 * MaxValue, and a computed value derived from it by the condition effects. Every change to the
 * base value or to the effect set calls Recompute, and loading does too, so ComputedValue stays in
 * step with them. Value and MaxValue are persisted through the static writer and loader.
 */
using System;
using System.Xml;
using Common;
using Common.Xml;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Game {
	public class Discipline : AcademiaComponent {
		private static readonly InstanceWriter DISCIPLINE_WRITER = new InstanceWriter(typeof(Discipline));
		private static readonly InstanceLoader DISCIPLINE_LOADER = new InstanceLoader(typeof(Discipline));
		#region inspector
		[SerializeField]
		private int value = 75;
		/// <summary>
		/// Cache of effectManager.Compute(value); it is serialized for inspection and refreshed
		/// only by Recompute.
		/// </summary>
		[SerializeField]
		private int computedValue;
		[SerializeField]
		private int maxValue = 100;
		#endregion

		#region data
		private ConditionEffectManager effectManager = new ConditionEffectManager();
		#endregion

		public override void ResetStates() {
			base.ResetStates();
			maxValue = 100;
			value = 75;
			effectManager.Clear();
		}

		[Persist]
		public int Value {
			get {
				return value;
			}
			// Setting Value directly skips the 0 to MaxValue clamp that Add and Deduct apply.
			set {
				this.value = value;
				Recompute();
			}
		}
		
		public int ComputedValue {
			get {
				return computedValue;
			}
		}

		public bool DisciplineCheck {
			get {
				// The integer Random.Range excludes 101, so the roll is 1 to 100. A computed value
				// of 50 passes on rolls up to 75, and a value of 67 or more always passes.
				return Random.Range(1, 101) <= ComputedValue * 1.5f;
			}
		}

		[Persist(100)]
		public int MaxValue {
			get {
				// A non-positive maximum is treated as unset and reset to 100 on read.
				if(maxValue <= 0) {
					maxValue = 100;
				}
				return maxValue;
			}
			set {
				maxValue = value;
			}
		}

		public void Add(int amount) {
			Assertion.Assert(amount >= 0);

			value += amount;

			if(value > MaxValue) {
				value = MaxValue;
			}
			Recompute();
		}

		public void Deduct(int amount) {
			Assertion.Assert(amount >= 0);

			value -= amount;

			if(value < 0) {
				value = 0;
			}
			Recompute();
		}

		public void AddEffect(ConditionEffect effect) {
			effectManager.Add(effect);
			Recompute();
		}

		public void RemoveEffect(string id) {
			effectManager.Remove(id);
			Recompute();
		}

		public void Recompute() {
			computedValue = effectManager.Compute(value);
		}

		#region saving
		public override void Serialize(XmlWriter writer) {
			DISCIPLINE_WRITER.Write(writer, this);
		}

		public override void Deserialize(SimpleXmlNode node) {
			DISCIPLINE_LOADER.Load(node, this);
			// Recompute after loading so ComputedValue matches the loaded base value.
			Recompute();
		}
		#endregion
	}
}
