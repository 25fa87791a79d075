/*
 * Marks a character as staff and resolves its inspector-set type id into a StaffType once, in
 * Awake. An unknown id makes the dictionary lookup throw.
 */
using UnityEngine;

namespace Game
{
	
	public class Staff : AcademiaComponent
	{
		[SerializeField] private string staffTypeId;

		private StaffType staffType;

		private void Awake()
		{
			Assertion.AssertNotEmpty(staffTypeId);
			staffType = StaffType.ConvertFromId(staffTypeId);
		}

		public StaffType StaffType
		{
			get { return staffType; }
		}
	}

}
