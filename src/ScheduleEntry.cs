/*
 * One timed slot holding a subject id, an hour range and a classroom zone id. The subject and
 * classroom are looked up on demand and cached. IsClass needs a subject that is neither free time
 * nor outdoor, and a classroom whose zone is usable.
 */
using Common.Query;
using System;
using UnityEngine;

namespace Game
{
	[Serializable]
	public class ScheduleEntry
	{
		private SubjectData subject;

		[SerializeField] private string subjectId;
		[SerializeField] private int timeFrom;
		[SerializeField] private int timeTo;
		[SerializeField] private int classroomZoneId;

		private Classroom classroom = null;

		public SubjectData Subject
		{
			get
			{
				// Fetched once by id through the GetSubjectData query and then kept; the setter
				// replaces both the object and the id.
				if (subject == null)
				{
					Assertion.AssertNotEmpty(subjectId);
					var request = QuerySystem.Start("GetSubjectData");
					request.AddParameter("ID", subjectId);
					subject = QuerySystem.Complete<SubjectData>(request);
				}

				return subject;
			}

			set
			{
				subject = value;
				subjectId = subject.Id;
			}
		}

		[Persist]
		public int TimeFrom
		{
			get { return timeFrom; }
			set { timeFrom = value; }
		}

		[Persist]
		public int TimeTo
		{
			get { return timeTo; }
			set { timeTo = value; }
		}

		[Persist]
		public string SubjectId
		{
			get { return subjectId; }
			set { subjectId = value; }
		}

		[Persist]
		public int ClassroomZoneId
		{
			get { return classroomZoneId; }
			set { classroomZoneId = value; }
		}

		public bool IsClass
		{
			get
			{
				return ((!Subject.FreeTime && !Subject.Outdoor) &&
						ClassroomZoneId >= 0 &&
						Classroom != null && Classroom.Zone.IsUsable);
			}
		}

		public Classroom Classroom
		{
			get
			{
				// Looks the classroom up again when none is cached or the zone id no longer
				// matches. If no classroom has that id, the id is reset to -1 and null is
				// returned.
				if (classroom == null || classroom.ZoneId != classroomZoneId)
				{
					classroom = ClassroomManager.GetClassroomWithZoneId(classroomZoneId);
					if (classroom == null)
					{
						classroomZoneId = -1;
						return null;
					}
				}

				return classroom;
			}
		}
	}
}
