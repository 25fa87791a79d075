/*
 * Shows the total staff count without teachers. It is recounted from each type's count query
 * whenever a managed character is added or removed, and it reads zero until the first such signal.
 */
using UnityEngine;
using UnityEngine.UI;
using Common.Signal;
using Common;

namespace Game
{

	public class StaffCountDisplay : AcademiaComponent
	{
		[SerializeField] private Text countLabel;

		private void Awake()
		{
			Assertion.AssertNotNull(countLabel);

			countLabel.text = "0";
			GameSignals.MANAGED_CHARACTER_ADDED.AddListener(UpdateDisplay);
			GameSignals.MANAGED_CHARACTER_REMOVED.AddListener(UpdateDisplay);
		}

		private void OnDestroy()
		{
			GameSignals.MANAGED_CHARACTER_ADDED.RemoveListener(UpdateDisplay);
			GameSignals.MANAGED_CHARACTER_REMOVED.RemoveListener(UpdateDisplay);
		}

		private void UpdateDisplay(ISignalParameters parameters)
		{
			int count = 0;

			foreach(StaffType staffType in StaffType.All())
			{
				if(staffType == StaffType.TEACHER)
				{
					continue;
				}

				count += staffType.Count;
			}
		
			// Example: 2 cooks, 3 janitors and 1 nurse give 6, whatever the number of teachers.
			countLabel.text = count.AsCommaSeparated();
		}

	}

}
