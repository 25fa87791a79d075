/*
 * Tracks averages of student stats over a changing group of students. The stats are motivation,
 * health, discipline and five needs. The constructor registers one StudentSetInfoStat per stat,
 * and each one reads its value from a student through a resolver delegate. Update spreads the work
 * over frames: each call feeds ten student slots into every stat and walks the list round-robin. A
 * pass is reset when it reaches index 0 and finalized at the last index, where the optional
 * callback fires. ComputeStatsInstantly runs a whole pass at once instead.
 */
using System.Collections.Generic;
using Common;
using UnityEngine;

namespace Game
{
	public class StudentSetInfo
	{
		public const string MOTIVATION = "Motivation";

		public const string HEALTH = "Health";

		public const string DISCIPLINE = "Discipline";

		public const string FOOD = "Food";

		public const string FUN = "Fun";

		public const string ENERGY = "Energy";

		public const string BLADDER = "Bladder";

		public const string HYGIENE = "Hygiene";

		/// <summary>
		/// How many student slots Update processes per call. It counts repeats, so a group smaller
		/// than this is walked several times in one call.
		/// </summary>
		private const int PROCESS_COUNT_PER_FRAME = 10;

		public delegate void NormalizedValueChangedCallback();

		/// <summary>
		/// The three static resolvers wrap static methods and are cached across all instances; the
		/// need resolvers wrap instance methods and are made anew for each instance.
		/// </summary>
		private static StudentSetInfoStat.ValueResolver motivationResolver;

		private static StudentSetInfoStat.ValueResolver healthResolver;

		private static StudentSetInfoStat.ValueResolver disciplineResolver;

		private Common.Utils.SimpleList<Student> students = new Common.Utils.SimpleList<Student>(50);
		private Dictionary<string, StudentSetInfoStat> statMap = new Dictionary<string, StudentSetInfoStat>();
		private StudentSetInfo.NormalizedValueChangedCallback normalizedValueChangedCallback;
		/// <summary>
		/// Index of the next student that Update feeds into the stats; it wraps back to 0 after the
		/// last student.
		/// </summary>
		private int currentIndex;

		public StudentSetInfo()
		{
			if ( StudentSetInfo.motivationResolver == null )
			{
				StudentSetInfo.motivationResolver = new StudentSetInfoStat.ValueResolver( GetMotivation );
			}

			AddStat( new StudentSetInfoStat( MOTIVATION, StudentSetInfo.motivationResolver ) );

			if ( StudentSetInfo.healthResolver == null )
			{
				StudentSetInfo.healthResolver = new StudentSetInfoStat.ValueResolver( GetHealth );
			}

			AddStat( new StudentSetInfoStat( HEALTH, StudentSetInfo.healthResolver ) );

			if ( StudentSetInfo.disciplineResolver == null )
			{
				StudentSetInfo.disciplineResolver = new StudentSetInfoStat.ValueResolver( GetDiscipline );
			}

			AddStat( new StudentSetInfoStat( DISCIPLINE, StudentSetInfo.disciplineResolver ) );
			AddStat( new StudentSetInfoStat( FOOD, new StudentSetInfoStat.ValueResolver( GetFood ) ) );
			AddStat( new StudentSetInfoStat( FUN, new StudentSetInfoStat.ValueResolver( GetFun ) ) );
			AddStat( new StudentSetInfoStat( ENERGY, new StudentSetInfoStat.ValueResolver( GetEnergy ) ) );
			AddStat( new StudentSetInfoStat( BLADDER, new StudentSetInfoStat.ValueResolver( GetBladder ) ) );
			AddStat( new StudentSetInfoStat( HYGIENE, new StudentSetInfoStat.ValueResolver( GetHygiene ) ) );
		}

		private float GetNeedValue( Student student, string need )
		{
			return student.Needs.GetNeed( need ).Value;
		}

		public void AddStat( StudentSetInfoStat stat )
		{
			// Stat IDs must be unique; adding a duplicate fails this assertion.
			Assertion.Assert( !this.statMap.ContainsKey( stat.Id ) );
			this.statMap[stat.Id] = stat;
		}

		public bool ContainsStat( string id )
		{
			return this.statMap.ContainsKey( id );
		}

		public void Add( Student student )
		{
			this.students.Add( student );
		}

		public void Remove( Student student )
		{
			this.students.Remove( student );
		}

		public void SetNormalizedValueChangedCallback( StudentSetInfo.NormalizedValueChangedCallback callback )
		{
			this.normalizedValueChangedCallback = callback;
		}

		public void ClearNormalizedValueChangedCallback()
		{
			this.normalizedValueChangedCallback = null;
		}

		public void Update()
		{
			// With no students there is nothing to average, and the modulo below would divide by
			// zero.
			if ( this.students.Count == 0 )
			{
				return;
			}

			// Example with 25 students starting at 0: calls cover indices 0–9, 10–19, then 20–24
			// and 0–4. The callback fires once, at index 24, and index 0 starts a new pass.
			for ( int i = 0; i < PROCESS_COUNT_PER_FRAME; i++ )
			{
				UpdateStats( this.currentIndex );

				if ( this.currentIndex == this.students.Count - 1 && this.normalizedValueChangedCallback != null )
				{
					this.normalizedValueChangedCallback();
				}

				// After a Remove, currentIndex can be past the end. UpdateStats then does nothing
				// for that slot, and this modulo brings the index back into range.
				this.currentIndex = ( this.currentIndex + 1 ) % this.students.Count;
			}
		}

		/// <summary>
		/// Index 0 resets every stat, each index adds one student, and the last index finalizes the
		/// normalized values. The order of calls therefore matters: a pass must start at 0 for the
		/// averages to cover the whole group exactly once.
		/// </summary>
		private void UpdateStats( int index )
		{
			if ( index >= this.students.Count )
			{
				return;
			}

			foreach ( KeyValuePair<string, StudentSetInfoStat> keyValuePair in this.statMap )
			{
				StudentSetInfoStat value = keyValuePair.Value;

				if ( index == 0 )
				{
					value.Reset();
				}

				value.AddToComputation( this.students[ index ] );

				if ( index == this.students.Count - 1 )
				{
					value.UpdateNormalizedValue();
				}
			}
		}

		/// <summary>
		/// ResetAll already fires the callback once with zeroed values, and this method fires it
		/// again after the full pass. A listener therefore sees two calls.
		/// </summary>
		public void ComputeStatsInstantly()
		{
			ResetAll();

			for ( int i = 0; i < this.students.Count; i++ )
			{
				UpdateStats( i );
			}

			if ( this.normalizedValueChangedCallback != null )
			{
				this.normalizedValueChangedCallback();
			}
		}

		public float GetNormalizedStat( string id )
		{
			return ResolveStat( id ).NormalizedValue;
		}

		public float GetPreviousNormalizedStat( string id )
		{
			return ResolveStat( id ).PreviousNormalizedValue;
		}

		public float GetTentativeNormalizedStat( string id )
		{
			return ResolveStat( id ).TentativeNormalizedValue;
		}

		/// <summary>
		/// An unknown ID fails the assertion, with the ID as its message.
		/// </summary>
		private StudentSetInfoStat ResolveStat( string id )
		{
			StudentSetInfoStat stat = this.statMap.Find( id );
			Assertion.AssertNotNull( stat, id );
			return stat;
		}

		/// <summary>
		/// Reset sets the normalized value to zero at the start of each pass. When it reads zero,
		/// this method falls back to the running average of the current pass, so readers do not see
		/// a momentary drop to zero.
		/// </summary>
		public float ResolveStatValue( string id )
		{
			float normalizedStat = GetNormalizedStat( id );

			if ( Comparison.IsZero( normalizedStat ) )
			{
				return GetTentativeNormalizedStat( id );
			}

			return normalizedStat;
		}

		public int StudentCount
		{
			get
			{
				return this.students.Count;
			}
		}

		public Student GetStudentAt( int index )
		{
			return this.students[ index ];
		}

		/// <summary>
		/// Clears every stat's running total, count and normalized value, then notifies the
		/// listener.
		/// </summary>
		public void ResetAll()
		{
			foreach ( KeyValuePair<string, StudentSetInfoStat> keyValuePair in this.statMap )
			{
				keyValuePair.Value.Reset();
			}

			if ( this.normalizedValueChangedCallback != null )
			{
				this.normalizedValueChangedCallback();
			}
		}

		private static float GetMotivation( Student student, string statId )
		{
			return student.Motivation.Value;
		}

		private static float GetHealth( Student student, string statId )
		{
			return student.Health.ConditionValue;
		}

		private static float GetDiscipline( Student student, string statId )
		{
			return student.Discipline.ComputedValue;
		}

		/// <summary>
		/// The need getters look up the need by its fixed name, so the stat ID passed in is
		/// ignored.
		/// </summary>
		private float GetFood( Student student, string statId )
		{
			return this.GetNeedValue( student, FOOD );
		}

		private float GetFun( Student student, string statId )
		{
			return this.GetNeedValue( student, FUN );
		}

		private float GetEnergy( Student student, string statId )
		{
			return this.GetNeedValue( student, ENERGY );
		}

		private float GetBladder( Student student, string statId )
		{
			return this.GetNeedValue( student, BLADDER );
		}

		private float GetHygiene( Student student, string statId )
		{
			return this.GetNeedValue( student, HYGIENE );
		}
	}
}
