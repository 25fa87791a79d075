/*
 * Holds the running average of one stat across a set of students. AddToComputation adds one
 * student's value to a total and count, and UpdateNormalizedValue turns the average into a 0–1
 * value by dividing by 100. It also keeps the value of the pass completed before, so callers can
 * compare the current and previous results.
 */
using UnityEngine;
using UniRx;

namespace Game
{
	public class StudentSetInfoStat
	{
		public delegate float ValueResolver( Student student, string statId );

		private readonly string id;

		private readonly StudentSetInfoStat.ValueResolver valueResolver;

		private float total;

		private int count;

		/// <summary>
		/// Observable holder for the current normalized value; Reset sets it to 0 until the next
		/// pass is finalized.
		/// </summary>
		private UniRx.ReactiveProperty<float> normalizedValue = new UniRx.ReactiveProperty<float>();

		private float previousNormalizedValue;

		/// <summary>
		/// The last finalized value, kept apart from normalizedValue so that a Reset mid-pass does
		/// not erase what becomes the previous value.
		/// </summary>
		private float lastCompletedNormalizedValue;

		public StudentSetInfoStat( string id, StudentSetInfoStat.ValueResolver valueResolver )
		{
			this.id = id;
			Assertion.AssertNotEmpty( this.id );
			this.valueResolver = valueResolver;
		}

		public void Reset()
		{
			this.total = 0f;
			this.count = 0;
			this.normalizedValue.Value = 0f;
		}

		public void AddToComputation( Student student )
		{
			this.total += this.valueResolver( student, this.id );
			this.count++;
		}

		public float Average
		{
			get
			{
				// With no students added since Reset, count is 0 and this float division gives
				// NaN.
				return this.total / ( float )this.count;
			}
		}

		public float TentativeNormalizedValue
		{
			get
			{
				return this.Average / 100f;
			}
		}

		public float NormalizedValue
		{
			get
			{
				return this.normalizedValue.Value;
			}
		}

		public string Id
		{
			get
			{
				return this.id;
			}
		}

		public float PreviousNormalizedValue
		{
			get
			{
				return this.previousNormalizedValue;
			}
			set
			{
				this.previousNormalizedValue = value;
			}
		}

		public void UpdateNormalizedValue()
		{
			// The previous value is taken from the last finished pass, not from normalizedValue,
			// which may have been zeroed by Reset. Example: values 80 and 60 give total 140, count
			// 2, average 70, normalized 0.7.
			this.previousNormalizedValue = this.lastCompletedNormalizedValue;
			this.lastCompletedNormalizedValue = this.Average / 100f;
			this.normalizedValue.Value = this.lastCompletedNormalizedValue;
		}
	}
}
