/*
 * Holds per-sickness settings and lets other code fetch them by id. While SicknessDataSet exists,
 * it answers the GetSickness query by looking up the request's ID parameter in its pool. Health
 * uses the result for the motivation thought text and the length of home healing.
 */
using UnityEngine;
using Common;
using Common.Utils;
using Common.Query;

namespace Game
{
	[System.Serializable]
	public class SicknessData : Identifiable
	{
		[SerializeField] private string id = null;
		[SerializeField] private bool contagious = false;
		[SerializeField] private bool needsConfinement = false;
		[SerializeField] private string thoughtDescription = "IAmSick";
		/// <summary>
		/// The default of one healing day means two day changes of home recovery, since Health
		/// waits for HealingDayCount plus one.
		/// </summary>
		[SerializeField] private int healingDayCount = 1; 

		public string Id
		{
			get { return id; }
			set { id = value; }
		}

		public int HealingDayCount
		{
			get { return healingDayCount; }
			set { healingDayCount = value; }
		}

		public bool Contagious
		{
			get { return contagious; }
			set { contagious = value; }
		}

		public bool NeedsConfinement
		{
			get { return needsConfinement; }
			set { needsConfinement = value; }
		}

		public string ThoughtDescription
		{
			get { return thoughtDescription; }
			set { thoughtDescription = value; }
		}
	}

	public class SicknessDataSet : DataClassPool<SicknessData>
	{
		public override void Awake()
		{
			base.Awake();

			QuerySystem.RegisterResolver("GetSickness", (request) =>
			{
				string id = request.GetParameter("ID") as string;
				return Find(id);
			});
		}

		private void OnDestroy()
		{
			QuerySystem.RemoveResolver("GetSickness");
		}
	}
}
