/*
 * Staff roster panel limited to characters carrying a Nurse component.
 */
namespace Game
{

	public class NursePopulationDisplay : StaffPopulationDisplay<Nurse>
	{

	}

}
