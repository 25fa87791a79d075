using Common.Query;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Answers GetSubjectData ("ID" parameter) with the subject of that id from the curriculum
	/// that CurriculumManager reads from Curriculum.xml, or null when there is none.
	/// </summary>
	internal class SubjectDataPool : MonoBehaviour
	{
		[SerializeField]
		private CurriculumManager curriculum;

		private void Awake()
		{
			Assertion.AssertNotNull(curriculum);
			QuerySystem.RegisterResolver("GetSubjectData", (IQueryRequest request) =>
			{
				return curriculum.Find(request.GetParameter("ID") as string);
			});
		}

		private void OnDestroy()
		{
			QuerySystem.RemoveResolver("GetSubjectData");
		}
	}
}
