/*
 * Fixed set of four year levels. Each ties a level number and description key to game variables
 * for per-student subsidy and tuition, and to a query id that counts its students. Properties read
 * these values live on every access.
 */
using Common;
using System;
using UnityEngine;

namespace Game
{
	public class YearLevel
	{
		private readonly int level;
		private readonly string description;
		private readonly string countQueryId;

		private readonly IntGameVariable subsidy;
		private readonly IntGameVariable tuition;

		private YearLevel(
			int level,
			string description,
			string subsidyGameVariable,
			string tuitionGameVariable,
			string countQueryId)
		{
			this.level = level;
			this.description = description;
			this.subsidy = new IntGameVariable(subsidyGameVariable);
			this.tuition = new IntGameVariable(tuitionGameVariable);
			this.countQueryId = countQueryId;
		}

		public static readonly YearLevel FRESHMEN =
			new YearLevel(1, "Freshmen", "FreshmenSubsidyPerStudent", "FreshmenTuitionPerStudent", "GetFreshmenCount");

		public static readonly YearLevel SOPHOMORE =
			new YearLevel(2, "Sophomore", "SophomoreSubsidyPerStudent", "SophomoreTuitionPerStudent", "GetSophomoreCount");

		public static readonly YearLevel JUNIOR =
			new YearLevel(3, "Junior", "JuniorSubsidyPerStudent", "JuniorTuitionPerStudent", "GetJuniorCount");

		public static readonly YearLevel SENIOR =
			new YearLevel(4, "Senior", "SeniorSubsidyPerStudent", "SeniorTuitionPerStudent", "GetSeniorCount");

		/// <summary>
		/// The order must match the level numbers, since Convert indexes by level minus one.
		/// </summary>
		public static readonly YearLevel[] ALL = new YearLevel[4] { FRESHMEN, SOPHOMORE, JUNIOR, SENIOR };

		public static YearLevel Convert(int yearLevel)
		{
			// Out-of-range input is clamped before indexing, so 0 or a negative maps to FRESHMEN,
			// 7 maps to SENIOR, and 2 maps to SOPHOMORE.
			return ALL[Mathf.Clamp(yearLevel, 1, 4) - 1];
		}

		public int Level
		{
			get { return level; }
		}

		public string LocalizedDescription
		{
			get { return LocalizationCenter.GetTranslation(description); }
		}

		public int SubsidyPerYear
		{
			get { return subsidy.Value; }
		}

		public int Tuition
		{
			get { return tuition.Value; }
		}

		public int StudentCount
		{
			get { return Common.Query.QuerySystem.Query<int>(countQueryId); }
		}
	}
}
