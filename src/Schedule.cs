/*
 * Holds one character's timed entries and answers questions about the current hour. The hour lives
 * in a reactive property that starts at -1. Each change of the hour recomputes the cached current
 * entry through the subscription made in Awake. Query methods fetch the hour from GetHour while it
 * is still negative. Each instance registers with ScheduleManager in Awake and unregisters in
 * OnDestroy, and its entries are saved and loaded as XML.
 */
using Common;
using Common.Query;
using Common.Xml;
using System.Collections.Generic;
using System.Xml;
using UniRx;
using UnityEngine;

namespace Game
{
	public class Schedule : AcademiaComponent
	{
		private static readonly InstanceWriter SCHEDULE_WRITER = new InstanceWriter(typeof(Schedule));
		private static readonly InstanceWriter SCHEDULE_ENTRY_WRITER = new InstanceWriter(typeof(ScheduleEntry));
		private static readonly InstanceLoader SCHEDULE_LOADER = new InstanceLoader(typeof(Schedule));
		private static readonly InstanceLoader SCHEDULE_ENTRY_LOADER = new InstanceLoader(typeof(ScheduleEntry));

		[SerializeField] private List<ScheduleEntry> entries = new List<ScheduleEntry>();

		/// <summary>
		/// -1 means the hour is unknown; any read that sees a negative value calls QueryHour.
		/// </summary>
		[SerializeField] private ReactiveProperty<int> currentHour = new ReactiveProperty<int>(-1);
		[SerializeField] private bool inSchool = false;
		private ScheduleEntry currentSchedule = null;
		/// <summary>
		/// Cache key for ResolveSchedule; int.MinValue forces a search on the first call.
		/// </summary>
		private int previousHourQuery = int.MinValue;
		private ScheduleEntry resolvedResult = null;

		private void Awake()
		{
			ScheduleManager.Instance.Add(this);

			// Each change of hour, including ForgetTime's -1, recomputes currentSchedule, which
			// ResolveCurrentSchedule returns without searching.
			currentHour.Subscribe(hour =>
			{
				currentSchedule = FindEntry(hour);
			});
		}

		private void OnDestroy()
		{
			ScheduleManager.Instance.Remove(this);
		}

		public override void ResetStates()
		{
			base.ResetStates();
			Clear();
			ForgetTime();
			inSchool = false;
			currentSchedule = null;
			previousHourQuery = int.MinValue;
			resolvedResult = null;
		}

		public void Clear()
		{
			entries.Clear();
		}

		public void Add(ScheduleEntry entry)
		{
			// Entries are unique by start hour: a new entry whose TimeFrom falls inside an
			// existing entry's range is dropped without notice. With 8-10 held, adding 9-11 does
			// nothing, but 10-12 is added.
			if (ContainsEntry(entry))
			{
				return;
			}

			entries.Add(entry);
		}

		private bool ContainsEntry(ScheduleEntry entry)
		{
			return FindEntry(entry.TimeFrom) != null;
		}

		public void Add(Classroom classroom, int timeFrom, int timeTo, string subjectId)
		{
			var entry = new ScheduleEntry();
			// A null classroom stores zone id -1, which IsClass treats as having no classroom.
			if (classroom == null)
			{
				entry.ClassroomZoneId = -1;
			}
			else
			{
				entry.ClassroomZoneId = classroom.ZoneId;
			}
			entry.SubjectId = subjectId;
			entry.TimeFrom = timeFrom;
			entry.TimeTo = timeTo;
			Add(entry);
		}

		public void SetAllEntriesAt(Classroom classroom)
		{
			for (int i = 0; i < entries.Count; ++i)
			{
				if (classroom == null)
				{
					entries[i].ClassroomZoneId = -1;
				}
				else
				{
					entries[i].ClassroomZoneId = classroom.ZoneId;
				}
			}
		}

		// sorts by time
		public void Sort()
		{
			entries.Sort(SortAscending);
		}

		private static int SortAscending(ScheduleEntry a, ScheduleEntry b)
		{
			return a.TimeFrom - b.TimeFrom;
		}

		public ScheduleEntry ResolveSchedule(int hour)
		{
			// Searches again only when the hour differs or the last search found nothing. A hit
			// for the same hour is returned without searching.
			if (resolvedResult == null || previousHourQuery != hour)
			{
				resolvedResult = FindEntry(hour);
				previousHourQuery = hour;
			}

			return resolvedResult;
		}

		private ScheduleEntry FindEntry(int hour)
		{
			// Returns the first entry in list order whose half-open range holds the hour: an 8-10
			// entry matches 8 and 9 but not 10.
			for (int i = 0; i < entries.Count; ++i)
			{
				if (entries[i].TimeFrom <= hour && hour < entries[i].TimeTo)
				{
					return entries[i];
				}
			}
			return null;
		}

		public ScheduleEntry FirstEntry
		{
			get
			{
				Assertion.Assert(entries.Count > 0);
				return entries[0];
			}
		}

		public ScheduleEntry LastEntry
		{
			get
			{
				Assertion.Assert(entries.Count > 0);
				return entries[entries.Count - 1];
			}
		}

		public ScheduleEntry ResolveCurrentSchedule()
		{
			return currentSchedule;
		}

		public ScheduleEntry GetAt(int index)
		{
			return entries[index];
		}

		public int Count
		{
			get { return entries.Count; }
		}

		public ScheduleEntry GetEarliestScheduleEntry()
		{
			if (entries.Count == 0)
			{
				return null;
			}

			return GetAt(0);
		}

		public ScheduleEntry GetLatestScheduleEntry()
		{
			if (entries.Count == 0)
			{
				return null;
			}

			return GetAt(Count - 1);
		}

		public void RememberTime(int hour)
		{
			currentHour.Value = hour;
		}

		public void ForgetTime()
		{
			currentHour.Value = -1;
		}

		/// <summary>
		/// Returns false during home time. An empty schedule already counts as home time, so it
		/// also gives false. Otherwise the window opens one hour before the first listed entry
		/// starts, and without allowLate it closes three hours after that start. With a first entry
		/// at 8, hours 7 to 11 are true; with allowLate, every hour from 7 until home time is true.
		/// </summary>
		public bool ShouldBeInSchool(bool allowLate)
		{
			if (currentHour.Value < 0)
			{
				QueryHour();
			}

			if (IsHomeTime())
			{
				return false;
			}

			if (entries.Count == 0) // No schedule
			{
				return currentHour.Value >= 7;
			}

			var startEntry = GetEarliestScheduleEntry();

			if (allowLate)
			{
				return startEntry.TimeFrom - 1 <= currentHour.Value;
			}

			return startEntry.TimeFrom - 1 <= currentHour.Value && currentHour.Value <= startEntry.TimeFrom + 3;
		}

		/// <summary>
		/// Home time begins one hour after the last listed entry ends: if that entry ends at 15,
		/// hour 15 is not home time but 16 onward is. An empty schedule is always home time.
		/// </summary>
		public bool IsHomeTime()
		{
			if (entries.Count == 0) // No schedule
			{
				return true;
			}

			if (currentHour.Value < 0)
			{
				QueryHour();
			}

			var endEntry = GetLatestScheduleEntry();

			return currentHour.Value >= endEntry.TimeTo + 1;
		}

		private void QueryHour()
		{
			// Assigning the queried hour also fires the subscription, so currentSchedule is filled
			// before callers read it.
			currentHour.Value = QuerySystem.Query<int>("GetHour");
			Assertion.Assert(currentHour.Value >= 0);
		}

		public bool IsCurrentScheduleRequiresClass()
		{
			if (currentHour.Value < 0)
			{
				QueryHour();
			}

			var schedule = currentSchedule;
			if (schedule == null)
			{
				return false;
			}
			return schedule.IsClass;
		}

		public bool IsCurrentScheduleMealTime()
		{
			if (currentHour.Value < 0)
			{
				QueryHour();
			}

			var schedule = currentSchedule;
			if (schedule == null)
			{
				return false;
			}

			return schedule.Subject.MealTime;
		}

		[Persist]
		public bool IsInSchool
		{
			get { return inSchool; }
			set { inSchool = value; }
		}

		public int CurrentHour
		{
			get
			{
				if (currentHour.Value < 0)
				{
					QueryHour();
				}

				return currentHour.Value;
			}
		}

		public void MarkAsInSchool()
		{
			inSchool = true;
		}

		public void UnmarkAsInSchool()
		{
			inSchool = false;
		}

		public void InvalidateClassroom(int classroomZoneId)
		{
			for (int i = 0; i < entries.Count; ++i)
			{
				var entry = entries[i];
				// Every entry that points at this zone gets -1, so IsClass becomes false for those
				// entries.
				if (entry.ClassroomZoneId == classroomZoneId)
				{
					entry.ClassroomZoneId = -1;
				}
			}
		}

		#region Persistence

		/// <inheritdoc/>
		public override void Serialize(XmlWriter writer)
		{
			SCHEDULE_WRITER.Start(writer);
			SCHEDULE_WRITER.WriteProperties(writer, this);

			// Writes each entry as its own child element after the schedule's properties, between
			// Start and End.
			for (int i = 0; i < entries.Count; ++i)
			{
				SCHEDULE_ENTRY_WRITER.Write(writer, entries[i]);
			}

			SCHEDULE_WRITER.End(writer);
		}

		/// <inheritdoc/>
		public override void Deserialize(SimpleXmlNode node)
		{
			Assertion.Assert(node.TagName == "Schedule");
			SCHEDULE_LOADER.Load(node, this);
			foreach (var childNode in node.Children)
			{
				if (childNode.TagName == "ScheduleEntry")
				{
					var entry = new ScheduleEntry();
					SCHEDULE_ENTRY_LOADER.Load(childNode, entry);
					// Loaded entries go through Add, so an entry whose start hour falls inside one
					// already held is skipped. Existing entries are not cleared first.
					Add(entry);
				}
			}
		}

		#endregion
	}
}
