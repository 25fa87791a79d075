/*
 * Fixed set of six staff kinds. Each kind ties an id to its count query, fire signal, salary game
 * variable and description key. The static constructor builds them and the id map that All and
 * ConvertFromId read, and an unknown id throws from the dictionary. Count and both salaries are
 * read live on every access.
 */
using System.Collections.Generic;

using Common.Query;
using Common.Signal;
using Common;

namespace Game
{
	
	public class StaffType
	{
		public static readonly StaffType TEACHER;
		public static readonly StaffType WORKER;
		public static readonly StaffType COOK;
		public static readonly StaffType JANITOR;
		public static readonly StaffType NURSE;
		public static readonly StaffType PRINCIPAL;
		/// <summary>
		/// Keys are each type's Id; a new type must be added here as well, or All and ConvertFromId
		/// will not see it.
		/// </summary>
		public static readonly Dictionary<string, StaffType> ALL_MAP;

		static StaffType()
		{
			TEACHER	= new StaffType("Teacher", "GetTeacherCount", GameSignals.FIRE_TEACHER, "TeacherSalary", "Teacher.Description");
			WORKER	= new StaffType("Worker", "GetWorkerCount", GameSignals.FIRE_WORKER, "WorkerSalary", "Worker.Description");
			COOK	= new StaffType("Cook", "GetCookCount", GameSignals.FIRE_COOK, "CookSalary", "Cook.Description");
			JANITOR	= new StaffType("Janitor", "GetJanitorCount", GameSignals.FIRE_JANITOR, "JanitorSalary", "Janitor.Description");
			NURSE	= new StaffType("Nurse", "GetNursesCount", GameSignals.FIRE_NURSE, "NurseSalary", "Nurse.Description");
			PRINCIPAL = new StaffType("Principal", "GetPrincipalCount", GameSignals.FIRE_PRINCIPAL, "PrincipalSalary", "Principal.Description");

			ALL_MAP = new Dictionary<string, StaffType>();
			ALL_MAP.Add(TEACHER.Id, TEACHER);
			ALL_MAP.Add(WORKER.Id, WORKER);
			ALL_MAP.Add(COOK.Id, COOK);
			ALL_MAP.Add(JANITOR.Id, JANITOR);
			ALL_MAP.Add(NURSE.Id, NURSE);
			ALL_MAP.Add(PRINCIPAL.Id, PRINCIPAL);

			DAYS_PER_YEAR = new IntGameVariable("DaysPerYear");
		}

		public static IEnumerable<StaffType> All()
		{
			// Order follows the dictionary's enumeration, which is not guaranteed to match
			// insertion order.
			foreach(KeyValuePair<string, StaffType> entry in ALL_MAP)
			{
				yield return entry.Value;
			}
		}

		public static StaffType ConvertFromId(string id)
		{
			return ALL_MAP[id];
		}

		private readonly string id;
		private readonly string countQueryId;
		private readonly Signal fireSignal;
		private readonly IntGameVariable salary;
		private readonly string descriptionId;

		private static readonly IntGameVariable DAYS_PER_YEAR;

		private StaffType(string id, string countQueryId, Signal fireSignal, string salaryGameVariable, string descriptionId)
		{
			this.id = id;
			this.countQueryId = countQueryId;
			this.fireSignal = fireSignal;
			salary = new IntGameVariable(salaryGameVariable);
			this.descriptionId = descriptionId;
		}

		public string Id 
		{
			get { return id; }
		}

		public string LocalizedTypeName
		{
			// The id itself serves as the translation key.
			get { return LocalizationCenter.GetTranslation(id); }
		}

		public int Count
		{
			get { return QuerySystem.Query<int>(countQueryId); }
		}

		public Signal FireSignal
		{
			get { return fireSignal; }
		}

		public int YearlySalary
		{
			get { return salary.Value; }
		}

		/// <summary>
		/// Integer division drops the remainder: 36500 over 365 days gives 100 a day, and so does
		/// 36600. A DaysPerYear of zero throws.
		/// </summary>
		public int DailySalary
		{
			get { return salary.Value / DAYS_PER_YEAR.Value; }
		}

		public string LocalizedDescription
		{
			// The key is prefixed, so Cook.Description becomes StaffDescription/Cook.Description.
			get { return LocalizationCenter.GetTranslation("StaffDescription/" + descriptionId); }
		}
	}

}
