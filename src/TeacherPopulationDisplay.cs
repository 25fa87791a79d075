/*
 * Teacher roster panel whose thumbnails, after the shared setup, also show the teacher's medals. A
 * thumbnail without a medals display asserts.
 */
using UnityEngine;

namespace Game
{

	public class TeacherPopulationDisplay : StaffPopulationDisplay<Teacher>
	{
		protected override void PrepareDisplay(Teacher teacher, GameObject display)
		{
			base.PrepareDisplay(teacher, display);

			TeacherMedalsDisplay medalsDisplay = display.GetComponent<TeacherMedalsDisplay>();
			Assertion.AssertNotNull(medalsDisplay);
			medalsDisplay.UpdateDisplay(teacher);
		}
	}

}
